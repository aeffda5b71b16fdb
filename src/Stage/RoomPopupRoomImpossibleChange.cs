/*
 * Fills a popup saying the room can't be changed yet, with a fixed title, fixed detail text and a
 * condition text taken from master strings.
 */
using UnityEngine;

namespace Stage
{
	public class RoomPopupRoomImpossibleChange : MonoBehaviour
	{
		private const int MASTER_STRING_INDEX_ROOM_RELEASE_CONDITION = 4;

		[SerializeField]
		private UILabel _labelTitle;

		[SerializeField]
		private UILabel _labelDetail;

		[SerializeField]
		private UILabel _labelConditions;

		private MasterDataManager _masterDataManager;

		public void Init()
		{
			this._masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			this._labelTitle.text = this._masterDataManager.GetStaticText(StaticText.TextId.Room0138);
			this._labelDetail.text = this._masterDataManager.GetStaticText(StaticText.TextId.Room0139);
			// Reads entry 4 of the RoomCommon category, the same value
			// MASTER_STRING_INDEX_ROOM_RELEASE_CONDITION holds.
			this._labelConditions.text = this._masterDataManager.masterString.GetText(MasterString.eCategory.RoomCommon, 4);
		}
	}
}
