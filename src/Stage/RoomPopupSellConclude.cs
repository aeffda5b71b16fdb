/*
 * Fills the popup shown after selling room items. Init must run first, because it caches the
 * managers that SetSellConcludeData uses to read the current money. The sub text names the item
 * and count, and the money label shows the new total and how much it went up.
 */
using UnityEngine;

namespace Stage
{
	public class RoomPopupSellConclude : MonoBehaviour
	{
		private MasterDataManager _masterDataManager;

		private WorkDataManager _workDataManager;

		[SerializeField]
		private UILabel _labelSubText;

		[SerializeField]
		private UILabel _labelMoney;

		[SerializeField]
		private UILabel _labelTitle;

		public void Init()
		{
			this._masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			this._workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			this._labelTitle.text = this._masterDataManager.GetStaticText(StaticText.TextId.Room0037);
		}

		/// <summary>
		/// Expects boxed ints: the room item id at index 0 and the sold count at index 1. Any other
		/// types throw on the casts.
		/// </summary>
		public void SetSellConcludeData(object[] paramerters)
		{
			int roomId = (int)paramerters[0];
			int count = (int)paramerters[1];
			MasterRoomItem.RoomItem roomItemConsiderationChangeItem = RoomUtil.GetRoomItemConsiderationChangeItem(roomId);
			this.SetSubText((string)roomItemConsiderationChangeItem.name, count);
			this.SetMoney((int)this._workDataManager.userData.userData.money, RoomSingleton<RoomDataManager>.instance.oldMoney);
		}

		private void SetSubText(string name, int sellNumber)
		{
			this._labelSubText.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0038), name, sellNumber);
		}

		/// <summary>
		/// The gain is current money minus the amount kept before the sale. For example, 1500 now
		/// and 1000 before shows 1500 with a gain of 500.
		/// </summary>
		private void SetMoney(int userMoney, int oldMoney)
		{
			int num = userMoney - oldMoney;
			this._labelMoney.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0005), userMoney, num);
		}
	}
}
