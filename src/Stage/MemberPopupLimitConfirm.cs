/*
 * Shows a confirmation popup with up to 20 selected cards, a label counting them against a
 * remaining number, and, in Star mode, a caution text plus a check toggle. CreatePopupConfirm must
 * run first, because it fills the icon slots that SetCardDataList indexes directly. SetStatus
 * should come before SetCardDataList, since the layout branch reads _status when filling.
 * OnClickCheckButton flips the toggle's sprite pair and reports the new state through
 * CallbackCheckButton. SetCardDataList sets that state back to off.
 */
using UnityEngine;

namespace Stage 
{
	public class MemberPopupLimitConfirm : MonoBehaviour
	{
        public delegate void CallbackCheckFunc(bool flag);
        /// <summary>
        /// OnClickCheckButton calls this with the new toggle state, after the sprites have been
        /// swapped; while it is null, clicks only change the sprites.
        /// </summary>
        public CallbackCheckFunc CallbackCheckButton = null;
        
        public enum ePopupType
        {
            Normal,
            Star,
        }
        [SerializeField] private GameObject _cardGrid;
        [SerializeField] private GameObject _cardIcon;
        [SerializeField] private GameObject _limitLabelObject;
        [SerializeField] private GameObject _cautionLabelObject;
        [SerializeField] private GameObject _cautionSpriteObject;
        [SerializeField] private GameObject _checkLabelObject;
        [SerializeField] private GameObject _checkSpriteObject;
        [SerializeField] private UILabel _useCountLabel;

		/// <summary>
		/// Each slot holds one cloned icon, and slot i shows selectedList[i]; the array stays empty
		/// until CreatePopupConfirm fills it.
		/// </summary>
		private GameObject[] _cardIconList = new GameObject[CARD_ICON_MAX];
		/// <summary>
		/// Stays Normal, the first enum value, until SetStatus is called.
		/// </summary>
		private ePopupType _status;
		/// <summary>
		/// Holds the check toggle state; each SetCardDataList call sets it back to false.
		/// </summary>
		private bool _checkButtonFlag;
		private StageButton2D _checkButtonSprite;

		const int CARD_ICON_MAX = 20;
		const float HEAD_NORMAL_Y_POSITION = 166.0f;
		const float HEAD_STAR_Y_POSITION = 228.0f;
		const float TEXT_NORMAL_Y_POSITION = 205.0f;
		const float TEXT_STAR_Y_POSITION = 215.0f;
        const string CHECK_BUTTON_ON_PATH = "button_check_on";
        const string CHECK_BUTTON_OFF_PATH = "button_check_off";
        const string CHECK_BUTTON_ON_PATH_BLACK = "button_check_on_black";
        const string CHECK_BUTTON_OFF_PATH_BLACK = "button_check_off_black";
        const string CARD_THUMB_PATH = "Card/{0:000000}/card/card_{0:000000}_s";

        public void CreatePopupConfirm()
        {
            // Makes exactly CARD_ICON_MAX clones under the grid, each with all its parts hidden,
            // so no slot shows stale content before data is set.
            for (int i = 0; i < CARD_ICON_MAX; i++)
            {
                GameObject clone = Instantiate(_cardIcon);
                clone.transform.parent = _cardGrid.transform;
				clone.transform.localPosition = Vector3.zero;
                CardIcon icon = clone.GetComponent<CardIcon>();
				icon.SetActiveAll(false);
                _cardIconList[i] = clone;
            }
        }

        /// <summary>
        /// selectedList must hold at least CARD_ICON_MAX entries, one serial per slot. For example,
        /// serials in slots 0 and 3 with zeros elsewhere show two icons, give setCount 2, and the
        /// count label is formatted with 2 and restNum.
        /// </summary>
        public void SetCardDataList(int[] selectedList,int selectedNum,int restNum)
        {
			MasterDataManager masterManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            
			// The component is fetched lazily here and in OnClickCheckButton, so whichever of the
			// two runs first caches it.
			if(_checkButtonSprite == null)
			{
				_checkButtonSprite = _checkSpriteObject.GetComponent<StageButton2D>();
			}
			_checkButtonFlag = false;

            int setCount = 0;
            for (int i = 0; i < CARD_ICON_MAX; i++)
            {
                // A serial of zero or below marks an empty slot, and that icon is hidden.
                if (selectedList[i] > 0)
                {
                    _cardIconList[i].SetActive(true);
                    WorkCardData.CardData data = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(selectedList[i]);
                    CardIcon icon = _cardIconList[i].GetComponent<CardIcon>();
                    icon.SetCardData(data, CARD_THUMB_PATH); // アイコン
                    ++setCount;
                    continue;
                }

                _cardIconList[i].SetActive(false);
            }

			// Only y is replaced below; x and z keep the label's current position.
			Vector3 limitLabelVec = _limitLabelObject.transform.localPosition;
			// Normal mode hides the caution and check parts. Star mode shows them, fills the
			// caution text and moves the limit label to a different height.
			if(_status == ePopupType.Normal)
			{
				limitLabelVec.y = TEXT_NORMAL_Y_POSITION;
				_cautionLabelObject.SetActive(false);
				_cautionSpriteObject.SetActive(false);
				_checkLabelObject.SetActive(false);
				_checkSpriteObject.SetActive(false);
			}
			else
			{
				limitLabelVec.y = TEXT_STAR_Y_POSITION;
				_cautionLabelObject.SetActive(true);
				UILabel cautionLabel = _cautionLabelObject.GetComponent<UILabel>();
				cautionLabel.text = masterManager.GetStaticText(StaticText.TextId.Idle0075);
				_cautionSpriteObject.SetActive(true);
				_checkLabelObject.SetActive(true);
				_checkSpriteObject.SetActive(true);
			}
			UILabel limitLabel = _limitLabelObject.GetComponent<UILabel>();
			limitLabel.text = masterManager.GetStaticText(StaticText.TextId.Idle0070);
			
			_limitLabelObject.transform.localPosition = limitLabelVec;
			// The format gets the number of visible icons first and restNum second.
			_useCountLabel.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0080), setCount,restNum);
        }

		public void SetStatus(ePopupType status)
		{
			_status = status;
		}
		
		public void OnClickCheckButton()
		{
			
			if(_checkButtonSprite == null)
			{
				_checkButtonSprite = _checkSpriteObject.GetComponent<StageButton2D>();
			}
			// Each state sets a pair of sprites, one for normal and one for pressed, so a press
			// shows the darker variant of the current state.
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
	}
}
