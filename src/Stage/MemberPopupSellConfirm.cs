/*
 * Builds a confirmation popup shown before transferring up to 20 cards. CreateConfirmPopup makes
 * 20 hidden icon slots and caches two labels. SetConfirmPopup shows the chosen cards, their count,
 * and the money after the sale, capped at 9999999. SetMaxRarity either shows a plain caution, or
 * shows a rarity-prefixed caution with a check toggle. It also caches the button component that
 * OnClickCheckButton uses, so it must run before any click. Toggle changes go out through
 * CallbackCheckButton.
 */
using UnityEngine;

namespace Stage
{
	public class MemberPopupSellConfirm : MonoBehaviour
	{
        public delegate void CallbackCheckFunc(bool flag);
        public CallbackCheckFunc CallbackCheckButton = null;

        const string CHECK_BUTTON_ON_PATH = "button_check_on";
        const string CHECK_BUTTON_OFF_PATH = "button_check_off";
        const string CHECK_BUTTON_ON_PATH_BLACK = "button_check_on_black";
        const string CHECK_BUTTON_OFF_PATH_BLACK = "button_check_off_black";
        const string CARD_THUMB_PATH = "Card/{0:000000}/card/card_{0:000000}_s";

		#region inspector
        [SerializeField] private GameObject _cardGrid;
        [SerializeField] private GameObject _normalCaution;
        [SerializeField] private GameObject _rareCaution;
        [SerializeField] private GameObject _cardIcon;
        [SerializeField] private GameObject _checkButton;
        [SerializeField] private GameObject _checkButtonLabel;

		/// <summary>
		/// SetMaxRarity replaces whatever is assigned here with the component taken from
		/// _checkButton.
		/// </summary>
		[SerializeField] private StageButton2D _checkButtonSprite;
		[SerializeField] private GameObject _afterMoneyObject;
		[SerializeField] private GameObject _selectedObject;
		[SerializeField] private GameObject _overCaution;
		#endregion	

		private UILabel _rareCautionText;
		private UILabel _checkButtonText;
		private bool _checkButtonFlag;

		
		/// <summary>
		/// Sentence body appended after a rarity prefix in SetMaxRarity; the check label gets
		/// _checkText the same way.
		/// </summary>
		private string _cautionText = "アイドルが選択されています。このまま移籍してもよろしいですか？";
		private string _checkText = "アイドルを移籍する";
		/// <summary>
		/// One slot per card, the same count as MAX_CONFIRM.
		/// </summary>
		private GameObject[] _card = new GameObject[20];
		private UILabel _afterMoneyLabel;
		private UILabel _selectedLabel;

        public void CreateConfirmPopup()
        {
            for (int i = 0; i < 20; i++)
            {
                _card[i] = Instantiate(_cardIcon);
                _card[i].transform.parent = _cardGrid.transform;
                // Scale is reset to one after reparenting under the grid.
                _card[i].transform.localScale = Vector3.one;
                _card[i].SetActive(false);
                CardIcon icon = _card[i].GetComponent<CardIcon>();
                icon.SetActiveAll(false);
            }

			_afterMoneyLabel = _afterMoneyObject.GetComponent<UILabel>();
			_selectedLabel = _selectedObject.GetComponent<UILabel>();
        }

        /// <summary>
        /// partnerList needs at least 20 entries; a zero marks an empty slot, which is hidden.
        /// </summary>
        public void SetConfirmPopup(int[] partnerList,int plusMoney)
        {
            int setCount = 0;
            for( var i=0; i<20; ++i )
            {
                if( partnerList[i] != 0 )
                {
                    WorkCardData.CardData data 
                        = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial( partnerList[i] );
                    
					CardIcon icon = _card[i].GetComponent<CardIcon>();
                    icon.SetCardData(data, CARD_THUMB_PATH); // アイコン
                    _card[i].SetActive(true);

					++setCount;
                    continue;
                }

                _card[i].SetActive(false);
            }

			WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
			int moneyAfter = (int)userData.money + plusMoney;
			int getMoney = plusMoney;
			// Example: money 9,990,000 plus 20,000 gives 10,010,000, which is capped to 9,999,999,
			// and the over-limit caution is shown. Reaching exactly 9,999,999 also shows the
			// caution.
			if(moneyAfter >= 9999999)
			{
				moneyAfter = 9999999;
				_overCaution.gameObject.SetActive(true);
			}
			else
			{
				_overCaution.gameObject.SetActive(false);
			}
			
			// The gain is recomputed from the capped total, so in the example above it shows 9,999
			// instead of 20,000.
			getMoney = moneyAfter - (int)userData.money;
			_afterMoneyLabel.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0103),moneyAfter,getMoney);

			_selectedLabel.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0015),setCount);
        }

		/// <summary>
		/// The toggle is set back to off on each call. Rarity 1–2 shows only the plain caution;
		/// 3–4, 5–6 and 7–8 show the rare caution and toggle with their own prefix. Any other value
		/// leaves visibility as it was before.
		/// </summary>
		public void SetMaxRarity(int rarity)
		{
			_checkButtonSprite = _checkButton.GetComponent<StageButton2D>();
			_rareCautionText = _rareCaution.GetComponent<UILabel>();
			_checkButtonText = _checkButtonLabel.GetComponent<UILabel>();
			
            _checkButtonSprite.normalSprite = CHECK_BUTTON_OFF_PATH;
            _checkButtonSprite.pressedSprite = CHECK_BUTTON_OFF_PATH_BLACK;
			_checkButtonFlag = false;
			
			switch(rarity)
			{
			case 1:
			case 2:
				_checkButton.SetActive(false);
				_checkButtonLabel.SetActive(false);
				_normalCaution.SetActive(true);
				_rareCaution.SetActive(false);
				break;
			case 3:
			case 4:
				_checkButton.SetActive(true);
				_checkButtonLabel.SetActive(true);
				_normalCaution.SetActive(false);
				_rareCaution.SetActive(true);
				_rareCautionText.text = "レア";
				_rareCautionText.text += _cautionText;
				_checkButtonText.text = "レア";
				_checkButtonText.text += _checkText;
				break;
			case 5:
			case 6:
				_checkButton.SetActive(true);
				_checkButtonLabel.SetActive(true);
				_normalCaution.SetActive(false);
				_rareCaution.SetActive(true);
				_rareCautionText.text = "Sレア";
				_rareCautionText.text += _cautionText;
				_checkButtonText.text = "Sレア";
				_checkButtonText.text += _checkText;
				break;
			case 7:
			case 8:
				_checkButton.SetActive(true);
				_checkButtonLabel.SetActive(true);
				_normalCaution.SetActive(false);
				_rareCaution.SetActive(true);
				_rareCautionText.text = "SSレア";
				_rareCautionText.text += _cautionText;
				_checkButtonText.text = "SSレア";
				_checkButtonText.text += _checkText;
				break;
			}
		}
		
		/// <summary>
		/// Uses _checkButtonSprite as cached by SetMaxRarity, and reports the new state after the
		/// sprites are swapped.
		/// </summary>
		public void OnClickCheckButton()
		{
			if(!_checkButtonFlag)
			{
	            _checkButtonSprite.normalSprite = CHECK_BUTTON_ON_PATH;
	            _checkButtonSprite.pressedSprite = CHECK_BUTTON_ON_PATH_BLACK;
				_checkButtonFlag = true;
			}
			else
			{
	            _checkButtonSprite.normalSprite = CHECK_BUTTON_OFF_PATH;
	            _checkButtonSprite.pressedSprite = CHECK_BUTTON_OFF_PATH_BLACK;
				_checkButtonFlag = false;
			}

            if (null != CallbackCheckButton)
            {
                CallbackCheckButton(_checkButtonFlag);
            }
        }

		/// <summary>
		/// 一度に移籍できる人数 (the 20 card slots of the popup)
		/// </summary>
		public const int MAX_CONFIRM = 20;
	}
}
