/*
 * Shows which room a change will move to: the title is fixed, and the detail text names the room
 * after the current one.
 */
using UnityEngine;

namespace Stage
{
	public class RoomPopupRoomChange : MonoBehaviour
	{
		[SerializeField]
		private UILabel _labelTitle;

		[SerializeField]
		private UILabel _labelDetail;

		private MasterDataManager _masterDataManager;

		public void Init()
		{
			RoomDataManager instance = RoomSingleton<RoomDataManager>.instance;
			// The next id wraps to the first room. For example, roomId 3 with roomNumMax 3 gives
			// 4, which exceeds the maximum, so room 1 is named.
			int num = instance.roomId + 1;
			if (instance.roomNumMax < num)
			{
				num = 1;
			}
			this._masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			this._labelTitle.text = this._masterDataManager.GetStaticText(StaticText.TextId.Room0133);
			this._labelDetail.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0134), instance.GetRoomName(num));
		}
	}
}
