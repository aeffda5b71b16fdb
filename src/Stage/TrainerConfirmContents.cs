/*
 * Shows one item's name, chosen use count and icon in a confirmation list; SetManager must run
 * before CreateConfirmContents.
 */
using UnityEngine;

namespace Stage
{
	public class TrainerConfirmContents : MonoBehaviour {
		
		[SerializeField] GameObject _cardTexture;
		[SerializeField] UILabel _nameLabel;
		[SerializeField] UILabel _useLabel;

		private MemberCardDownloadManager _manager;

		public void SetManager(MemberCardDownloadManager manager)
		{
			// Only the first non-null manager is kept, and later calls are ignored.
			if(_manager == null){
				_manager = manager;
			}
		}

		public void CreateConfirmContents(WorkItemData.ItemData itemData, int useNum)
		{
			_useLabel.text = useNum.ToString();
			_nameLabel.text = itemData.GetName();

			_manager.RequestGetTexture((int)itemData.GetId(), (Texture2D texture, int id)=>{
				// The icon is applied only when the returned id matches this item.
				if((int)itemData.GetId() == id)
				{	
					UITexture iconTexture = _cardTexture.GetComponent<UITexture>();
					iconTexture.mainTexture = texture;
				}
			});
		}
	}
}
