/*
 * Fills an item detail popup with name, comment and thumbnail, either loading the thumbnail
 * through a download manager or taking one already in hand, and closes on the cancel button.
 */
using UnityEngine;
 
namespace Stage
{
	public class MemberPopupDetailItem : PopupDialog {

		[SerializeField] UILabel _labelCommentItem;
		[SerializeField] UILabel _labelNameItem;
		[SerializeField] UITexture _textureThumbItem;
		System.Action _action;
		
		public void Init(MasterItemData.ItemData item, MemberCardDownloadManager manager, System.Action action = null)
		{
			_labelNameItem.text = item.name;
			_labelCommentItem.text = item.comment2;
			var id = (int)item.id;
			// Only a non-null action replaces the stored one, so an action from an earlier Init
			// survives a later call without one.
			if(action != null)
			{
				_action = action;
			}

			manager.RequestGetTexture(id, (Texture2D texture, int id2)=>{
				// The request returns an id along with the texture, and the texture is applied
				// only when that id matches.
				if(id == id2)
				{	
					_textureThumbItem.mainTexture = texture;
					_textureThumbItem.MakePixelPerfect();
					float ratio = ResourcesManager.TextureScaleRatio;
					// Starts from Vector3.one, so z is reset to 1, whereas the other overload
					// keeps the existing z.
					var size = Vector3.one;
					size.x = ratio;
					size.y = ratio;
					_textureThumbItem.transform.localScale = size;
				}
			});
		}

		public void Init(MasterItemData.ItemData item, Texture2D iconTexture, System.Action action = null)
		{
			_labelNameItem.text = item.name;
			_labelCommentItem.text = item.comment2;
			if(action != null)
			{
				_action = action;
			}

			_textureThumbItem.mainTexture = iconTexture;
			_textureThumbItem.MakePixelPerfect();
			float ratio = ResourcesManager.TextureScaleRatio;
			var size = _textureThumbItem.transform.localScale;
			size.x = ratio;
			size.y = ratio;
			_textureThumbItem.transform.localScale = size;
		}

		public void OnButtonPressed(Object button)
		{
			string name = button.name;
			switch(name)
			{
				case "ButtonCancel":
				if(_action != null)
				{
					CloseDialog(_action);
				}
				else
				{
					CloseDialog(false);
				}
				break;
			}
		}

		public void CloseItemDialog()
		{
			CloseDialog(false);
		}
	}
}
