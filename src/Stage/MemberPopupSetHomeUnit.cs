/*
 * Holds a label and fills it from static text Idle0151, formatted with a room name passed in by
 * the caller.
 */
using UnityEngine;

namespace Stage
{
	public class MemberPopupSetHomeUnit : MonoBehaviour
	{
		[SerializeField] private UILabel _label;

		public UILabel GetLabel(){return _label;}

		public void SetLabelwithRoomName(string roomName)
		{
			_label.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0151) , roomName);
		}

	}
}
