/*
 * Fills a gacha popup entry with an item's name and comment. It then asks the download manager for
 * the item's thumbnail and plays a tap sound.
 */
using UnityEngine;

namespace Stage
{
	public class GachaPopupItem : MonoBehaviour
	{
		[SerializeField]
		private UILabel _labelCommentItem;

		[SerializeField]
		private UILabel _labelNameItem;

		[SerializeField]
		private UITexture _textureThumbItem;

		/// <summary>
		/// The sound plays right away, without waiting for the texture request to finish.
		/// </summary>
		public void Init(MasterItemData.ItemData item, MemberCardDownloadManager manager)
		{
			this._labelNameItem.text = (string)item.name;
			this._labelCommentItem.text = (string)item.comment;
			int itemId = (int)item.id;
			manager.RequestGetTexture(itemId, delegate(Texture2D texture, int id)
			{
				// A texture is applied only when its id matches this item's id. Results delivered
				// for any other id are ignored.
				if (itemId == id)
				{
					this._textureThumbItem.mainTexture = texture;
					this._textureThumbItem.MakePixelPerfect();
					// After MakePixelPerfect sets the widget to the texture's native size, each
					// side is passed through calcTextureSize.
					this._textureThumbItem.width = ResourcesManager.calcTextureSize(this._textureThumbItem.width);
					this._textureThumbItem.height = ResourcesManager.calcTextureSize(this._textureThumbItem.height);
				}
			}, 5);
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Tap, false);
		}
	}
}
