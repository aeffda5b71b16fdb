/*
 * Popup whose only changing content is the detail label, formatted from static text with the given
 * room name.
 */
using UnityEngine;

namespace Stage
{
	public class RoomPopupReplaceItemConfirm : PopupLabelOnly
	{
		public const float POPUP_HEIGHT_REPLACE_CONFIRM = 390f;

		[SerializeField]
		private UILabel _labelDetail;

		public void SetBeforeSettingRoomName(string roomName)
		{
			this._labelDetail.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0151), roomName);
		}
	}
}
