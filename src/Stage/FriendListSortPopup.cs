/*
 * Selects the radio button that matches a friend list sort type. Both date sorts share index 2,
 * and any other sort type, such as NONE, leaves the selection unchanged.
 */
using UnityEngine;

namespace Stage
{
	public class FriendListSortPopup : MonoBehaviour
	{
		public RadioButton _radioButton;

		public void SetRadioButton(FriendListBase.eSortType sortType)
		{
			switch(sortType)
			{
				case FriendListBase.eSortType.USER_LEVEL:
				_radioButton.selectIndex = 0;
				break;

				case FriendListBase.eSortType.LAST_LOGIN:
				_radioButton.selectIndex = 1;
				break;

				case FriendListBase.eSortType.APPRY_DATE:
				case FriendListBase.eSortType.CREATE_DATE:
				_radioButton.selectIndex = 2;
				break;
				
				case FriendListBase.eSortType.PRP:
				_radioButton.selectIndex = 3;
				break;
			}
		}
	}
}
