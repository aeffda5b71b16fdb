/*
 * Fills a popup that shows an item's name and a half refund of its level-up cost beside the
 * player's current money. Init caches the managers and sets the title, and Reset needs Init to
 * have run before it can format the labels.
 */
using UnityEngine;

namespace Stage
{
	public class RoomPopupLevelupCancelConclude : MonoBehaviour
	{
		#region member
		private MasterDataManager _masterDataManager;
		private WorkDataManager _workDataManager;

		#endregion

		#region Serialize
		[SerializeField]
		private UILabel _labelSubText;
		[SerializeField]
		private UILabel _labelMoney;
		[SerializeField]
		private UILabel _labelTitle;
		#endregion

		public void Init()
		{
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;	// マスター
			_workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;		// ワーク

			_labelTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0060);
		}
		public void Reset(int roomItemId, int roomItemLevel)
		{
			var masterRoomItem = RoomUtil.GetRoomItemConsiderationChangeItem(roomItemId);
			var masterRoomItemDetail = _masterDataManager.masterRoomItemDetail.GetDataFromIdLevel(roomItemId, roomItemLevel);

			//サブテキスト
			SetSubText(masterRoomItem.name);
			//金額
			SetMoney((int)masterRoomItemDetail.levelUpItemNum1);
		}

		private void SetSubText(string name)
		{
			_labelSubText.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Room0061), name);
		}
		private void SetMoney(int price)
		{
			var userMoney = (int)_workDataManager.userData.userData.money;
			// Rounds down, so a cost of 1001 refunds 500.
			var reMoney = Mathf.FloorToInt(price * 0.5f);//50%返金
			// Room0005 gets the current money first and the refund second.
			_labelMoney.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Room0005), userMoney, reMoney);
		}
	}
}
