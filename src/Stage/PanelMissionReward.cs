/*
 * Fills one reward row: SetContent loads the reward's icon texture, then sets the name and count
 * labels by reward type. Counts are wrapped in NGUI colour markup. Types outside the switch leave
 * both labels as they were.
 */
using UnityEngine;

namespace Stage
{
	public class PanelMissionReward : MonoBehaviour
	{
		[SerializeField] private UITexture _sprIcon;
		[SerializeField] private UILabel _lbName;
		[SerializeField] private UILabel _lbCount;

		public void SetContent( int type, int id, int count )
		{
			// アイコン
			string assetPathIcon = StageUtil.GetRewardIconTexturePath( type, id );
			Texture2D iconTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( assetPathIcon, true );
			_sprIcon.mainTexture = iconTexture;

			// 個数込みの名前
			switch( (GameDefine.eRewardType)type )
			{
			// Live rewards show only the name, and the count label is hidden.
			case GameDefine.eRewardType.LiveDetail:
			case GameDefine.eRewardType.LiveData:
				_lbName.text = StageUtil.GetRewardName( (GameDefine.eRewardType)type, id );
				_lbCount.gameObject.SetActive( false );
				break;
			case GameDefine.eRewardType.ChargeJewel:
			case GameDefine.eRewardType.FreeJewel:
				_lbName.color = Color.white;
				_lbName.text = StageUtil.GetRewardName( (GameDefine.eRewardType)type, id );
				_lbCount.gameObject.SetActive( true );
				_lbCount.color = Color.white;
				// [ff7a7b]…[-] is NGUI colour markup around the number, and {0:0} prints a count
				// of 5 as 5.
				_lbCount.text = string.Format(" [ff7a7b]{0:0}[-]個", count );
				break;
			case GameDefine.eRewardType.Item:
				MasterItemData itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData;
				MasterItemData.ItemData itemDataIndivi = itemData.dictionary[ id ];
				_lbName.color = Color.white;
				_lbName.text = StageUtil.GetRewardName( (GameDefine.eRewardType)type, id );
				_lbCount.gameObject.SetActive( true );
				_lbCount.color = Color.white;
				// Items in the PHOTO_SHOOTINGS category end in 枚, and all other items in 個.
				_lbCount.text = string.Format(" [ff7a7b]{0:0}[-]", count ) + ( (int)itemDataIndivi.category == (int)MasterItemData.eCategoryType.PHOTO_SHOOTINGS ? "枚" : "個" );
				break;
			case GameDefine.eRewardType.RoomItem:
				_lbName.color = Color.white;
				_lbName.text = StageUtil.GetRewardName( (GameDefine.eRewardType)type, id );
				_lbCount.gameObject.SetActive( true );
				_lbCount.color = Color.white;
				_lbCount.text = string.Format(" [ff7a7b]{0:0}[-]個", count );
				break;
			case GameDefine.eRewardType.Money:
			case GameDefine.eRewardType.FriendPoint:
				// For money and friend points the labels swap roles: the amount goes in the name
				// label and the reward name in the count label.
				_lbName.text = string.Format("[ff7a7b]{0:0}[-]", count );
				_lbCount.gameObject.SetActive( true );
				_lbCount.color = Color.white;
				_lbCount.text = StageUtil.GetRewardName( (GameDefine.eRewardType)type, id );
				break;
			}

			// The texts have just changed, so both labels' anchors are recalculated to fit the new
			// sizes.
			_lbName.ResetAndUpdateAnchors();
			_lbCount.ResetAndUpdateAnchors();
			
		}
		
	}
	
}
