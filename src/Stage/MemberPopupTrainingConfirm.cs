/*
 * Shows a confirmation popup with up to 20 selected partner cards and a caution whose wording
 * depends on rarity. CreateConfirmPopup must run first: it stores the download manager,
 * instantiates 20 hidden card icons under the grid and caches the count label. SetConfirmPopup
 * then shows or hides each slot from a serial array and requests the icon textures asynchronously.
 * SetMaxRarity chooses which caution and check button to show and resets the toggle to off.
 * OnClickCheckButton flips that toggle, swaps its sprites and reports the new state through
 * CallbackCheckButton.
 */
using UnityEngine;

namespace Stage
{
	public class MemberPopupTrainingConfirm : MonoBehaviour
	{
        [SerializeField]
        private GameObject _cardGrid;
        [SerializeField]
        private GameObject _normalCaution;
        [SerializeField]
        private GameObject _rareCaution;
        private UILabel _rareCautionText;
        [SerializeField]
        private GameObject _cardIcon;
        [SerializeField]
        private GameObject _checkButton;
        [SerializeField]
        private StageButton2D _checkButtonSprite;
        [SerializeField]
        private GameObject _checkButtonLabel;
        private UILabel _checkButtonText;
        [SerializeField]
        private GameObject _idolFrame;

        [SerializeField]
        private GameObject _selectedLabelObject;
        private UILabel _selectedLabel;

        private bool _checkButtonFlag = false;

        private MemberCardDownloadManager _manager;

        /// <summary>
        /// Appended after a rarity prefix in SetMaxRarity to build both the caution text and the
        /// check button text.
        /// </summary>
        private const string _cautionText = "アイドルが選択されています。このままレッスンしてもよろしいですか？";
        private const string _checkText = "アイドルでレッスンする";

        // チェックボタンの画像
        const string _checkButtonOnPath = "button_check_on";
        const string _checkButtonOffPath = "button_check_off";
        const string _checkButtonOnPathBlack = "button_check_on_black";
        const string _checkButtonOffPathBlack = "button_check_off_black";

        /// <summary>
        /// Slot i mirrors partnerList[i]. The size 20 matches the hard-coded loop bounds in both
        /// setup methods.
        /// </summary>
        private GameObject[] _card = new GameObject[20];

        public delegate void CallbackCheckFunc(bool flag);
        /// <summary>
        /// Called with the toggle state after every click. When null, the click only changes the
        /// sprites.
        /// </summary>
        public CallbackCheckFunc CallbackCheckButton = null;

        public void CreateConfirmPopup(MemberCardDownloadManager manager)
        {
            _manager = manager;
            
			// All slots are created once here and start hidden, so later calls only toggle and
			// texture them.
			for (int i = 0; i < 20; i++)
			{
		    	_card[i] = GameObject.Instantiate(_cardIcon);
		    	_card[i].transform.parent = _cardGrid.transform;
		    	// Assigning transform.parent keeps the world scale, so the local scale is reset to
		    	// match the grid.
		    	_card[i].transform.localScale = Vector3.one;
                _card[i].SetActive(false);

                CardIcon cardIconScript = _card[i].GetComponent<CardIcon>();
                cardIconScript.SetActiveAll(false);
            }

            _selectedLabel = _selectedLabelObject.GetComponent<UILabel>();
		}

		/// <summary>
		/// partnerList needs at least 20 entries. A zero serial marks an empty slot, and count
		/// totals the non-zero ones.
		/// </summary>
		public void SetConfirmPopup(int[] partnerList)
        {
            int count = 0;
			for (int i = 0; i < 20; i++)
			{
                if (partnerList[i] != 0)
				{
                    WorkCardData.CardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(partnerList[i]);
                    CardIcon cardIconScript = _card[i].GetComponent<CardIcon>();

                    // cardData and cardIconScript are declared inside the loop, so each callback
                    // captures its own slot. The id check applies a texture only when the
                    // delivered id matches the card this slot requested.
                    _manager.RequestGetTexture((int)cardData.GetCardId(), (texture, id) => {
                        if ((int)cardData.GetCardId() == id)
                        {
                            cardIconScript.SetTexture(texture);
                        }
                    }, MemberCardDownloadManager.eIconType.SMALL);

                    // The slot is shown at once, before its texture arrives.
                    _card[i].SetActive(true);

                    count++;
				}
                else
				{
                    _card[i].SetActive(false);
				}
            }

            _idolFrame.SetActive(true);

            // The format receives the filled count and the fixed slot total, for example 3 and 20
            // when three partners are set.
            _selectedLabel.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0104), count, 20);
		}

		public void SetMaxRarity(int rarity)
		{
            // This replaces the serialized sprite reference with the component on _checkButton,
            // which OnClickCheckButton then uses.
            _checkButtonSprite = _checkButton.GetComponent<StageButton2D>();
            _rareCautionText = _rareCaution.GetComponent<UILabel>();
            _checkButtonText = _checkButtonLabel.GetComponent<UILabel>();

            _checkButtonSprite.normalSprite = _checkButtonOffPath;
            _checkButtonSprite.pressedSprite = _checkButtonOffPathBlack;
            // The toggle is forced off without invoking CallbackCheckButton. Rarities outside 1–8
            // skip every case, so visibility keeps its previous state.
            _checkButtonFlag = false;
            switch (rarity)
		    {
		    	// Rarity 1–2 shows only the plain caution and hides the check button. Higher pairs
		    	// (3–4, 5–6, 7–8) show the rare caution with a rising prefix.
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

        public void OnClickCheckButton()
        {
            // Each click flips the flag and picks the matching on or off sprite pair for the
            // normal and pressed states.
            if (!_checkButtonFlag)
            {
                _checkButtonSprite.normalSprite = _checkButtonOnPath;
                _checkButtonSprite.pressedSprite = _checkButtonOnPathBlack;
                _checkButtonFlag = true;
            }
            else
            {
                _checkButtonSprite.normalSprite = _checkButtonOffPath;
                _checkButtonSprite.pressedSprite = _checkButtonOffPathBlack;
                _checkButtonFlag = false;
            }
            if (CallbackCheckButton != null)
            {
                CallbackCheckButton(_checkButtonFlag);
            }
        }
    }
}
