/*
 * Drives a popup in which the player picks a multiplier for spending event items on a live. Init
 * sets the labels, shows the item count held, places the attention icon and selects the first
 * radio button. SetData must follow before any button press: it loads the base cost and the list
 * of bet rates, labels and shows up to six buttons, and refreshes the cost text. OnPushRadioButton
 * shows the base cost times the chosen multiplier, and SetRate writes the chosen raw bet rate into
 * TempData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Stage
{
	public class LiveSelectEventItemPopup : MonoBehaviour
	{
		private const int RADIO_BUTTON_MAX_NUM = 6;
		/// <summary>
		/// With RADIO_BUTTON_UP_NUM or more rates the button group sits at y 120 instead of 87,
		/// because the extra rows need more room above.
		/// </summary>
		private readonly Vector3 RADIO_BUTTON_UP_POS = new Vector3(0.0f, 120.0f, 0.0f);
		private readonly Vector3 RADIO_BUTTON_POS    = new Vector3(0.0f, 87.0f, 0.0f);
		private const int RADIO_BUTTON_UP_NUM = 4;
		private const float ICON_OFFSET_X = -20.0f;

		private const int INDEX_STR_TITLE		 = 14;
		private const int INDEX_STR_HAVING_ITEM  = 29;
		private const int INDEX_STR_USE_ITEM	 = 66;

		private const int INDEX_STR_RATIO		 = 60;
		private const int INDEX_STR_ATTENTION_1	 = 61;
		private const int INDEX_STR_ATTENTION_2	 = 62;

		[SerializeField] private UILabel _titleText;
		[SerializeField] private UILabel _havingItemText;
		[SerializeField] private UILabel _useItemText;
		[SerializeField] private RadioButton _radioButton;
		[SerializeField] private GameObject _attentionIcon;
		[SerializeField] private UILabel _attentionText1;
		[SerializeField] private UILabel _attentionText2;

		private int _baseUseItem;
		private int _selectIndex;
		private List<MasterAtaponBetRate.AtaponBetRate> _betRateList;

		private string _ratioBaseStr = string.Empty;
		private string _useItemBaseStr = string.Empty;

		public void Init()
		{
			//text設定
			_titleText.text	= SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon , INDEX_STR_TITLE);
			_attentionText1.text	= SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon , INDEX_STR_ATTENTION_1);
			_attentionText2.text	= SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon , INDEX_STR_ATTENTION_2);

			WorkAtaponUserData.AtaponUserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
			string havingItemTextBase = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon , INDEX_STR_HAVING_ITEM);
			_havingItemText.text = string.Format(havingItemTextBase , userData.eventItemNum);

			//icon位置
			Vector3 iconPosition = _attentionIcon.transform.localPosition;
			// Moves the icon left by half the first attention label's width plus 20; a width of
			// 300 moves it by 170 in total.
			iconPosition.x -= (_attentionText1.width / 2);
			iconPosition.x += ICON_OFFSET_X;
			_attentionIcon.transform.localPosition = iconPosition;

			//ボタン設定
			_selectIndex = 0;
			_radioButton.Init(_selectIndex);
			_radioButton.SetCallback(OnPushRadioButton);

			_baseUseItem = 0;

			_ratioBaseStr = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon , INDEX_STR_RATIO);
			_useItemBaseStr = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon , INDEX_STR_USE_ITEM);
		}

		public void SetData(WorkLiveDetailData.LiveDetailData liveDetailData)
		{
			WorkAtaponUserData.AtaponUserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
			MasterAtaponDetail.AtaponDetail ataponDetailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponDetail.GetAtaponDetail((int)userData.eventId , (int)liveDetailData.GetId());
			// The base item cost is looked up from the user's current event id and this live
			// detail's id.
			_baseUseItem = (int)ataponDetailData.costValue;

			_betRateList = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponBetRate.MaybeListWithBetTypeId((int)(ataponDetailData.betType));

			for (int i = 0 ; i < RADIO_BUTTON_MAX_NUM ; ++i)
			{
				if (i < _betRateList.Count)
				{
					// A betRate is in hundredths and is rounded to the nearest whole multiplier:
					// 250 gives 2.5 + 0.5, which truncates to 3, and 149 gives 1.99, which
					// truncates to 1.
					int ratio = (int)(((float)_betRateList[i].betRate * 0.01f) + 0.5f);
					_radioButton.SetTextByIndex(i , string.Format(_ratioBaseStr , ratio));
					_radioButton.SetActiveByIndex(i , true);
				}
				else
				{
					// Buttons beyond the number of rates are hidden, so no more than
					// RADIO_BUTTON_MAX_NUM (6) rates are offered.
					_radioButton.SetActiveByIndex(i , false);
				}
			}

			if (_betRateList.Count >= RADIO_BUTTON_UP_NUM)
			{
				_radioButton.gameObject.transform.localPosition = RADIO_BUTTON_UP_POS;
			}
			else
			{
				_radioButton.gameObject.transform.localPosition = RADIO_BUTTON_POS;
			}

			// Refreshes the cost text for the current selection without any input from the user.
			OnPushRadioButton(_selectIndex);
		}

		private void OnPushRadioButton(int index)
		{
			_selectIndex = index;
			int ratio = (int)((((float)_betRateList[index].betRate * 0.01f) + 0.5f));
			// Shows the rounded multiplier times the base cost; a multiplier of 3 on a base of 20
			// shows 60.
			_useItemText.text = string.Format(_useItemBaseStr , ratio * _baseUseItem);
		}

		public void SetRate()
		{
			// Stores the raw betRate, in hundredths, not the rounded multiplier shown on the
			// buttons.
			SingletonMonoBehaviour<TempData>.instance.liveTemp._selectEventItemRatio = _betRateList[_selectIndex].betRate;
		}
	}
}
