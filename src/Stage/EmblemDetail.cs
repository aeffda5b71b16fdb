/*
 * Shows one emblem through an EmblemIcon instantiated from a card prefab, together with a name
 * label, a button that switches to the emblem view and a button that opens a detail popup. Awake
 * builds the icon and binds the detail button. Start records the label's original spacing, binds
 * the view button and builds the popup beside this object. ChangeEmblem is the main entry point:
 * it resolves the master entry, updates the icon and name, and writes the emblem id and usability
 * into the detail button's delegate. OnClickEmblemDetailButton later receives those values to fill
 * and open the popup.
 */
using UnityEngine;

namespace Stage
{
    public class EmblemDetail : MonoBehaviour {

        private const TextDefine.eFontSize NORMAL_SMALL_FONT_SIZE = TextDefine.eFontSize.Size_18;
        private const TextDefine.eFontSize PROFILE_LARGE_FONT_SIZE = TextDefine.eFontSize.Size_22;
        private const TextDefine.eFontSize PROFILE_SMALL_FONT_SIZE = TextDefine.eFontSize.Size_20;

        private const int SMALL_TEXT_SPACING_X = -2;
        private const int POPUP_HEIGHT = 360;

        private static readonly StaticText.TextId TEXT_EMBLEM_BUTTON = StaticText.TextId.Emblem0013;
        private static readonly StaticText.TextId TEXT_EMBLEM_GET_BUTTON = StaticText.TextId.Emblem0014;

        [SerializeField]
        private GameObject _prefabEmblemCard;
        [SerializeField]
        private TextDefine.eFontSize _fontSize = TextDefine.eFontSize.Size_20;
        [SerializeField]
        private UILabel _emblemNameLabel;

        [SerializeField]
        private StageButton2D _GoEmblemButton;
        [SerializeField]
        private UILabel _emblemButtonLabel;

        [SerializeField]
        private StageButton2D _emblemDetailButton;
        [SerializeField]
        private UILabel _emblemDetailLabel;

        [SerializeField]
        private GameObject _prefabPopupNoTitleS;
        [SerializeField]
        private GameObject _prefabPopupEmblemDetail;
        [SerializeField]
        private TextDefine.eFontColor _fontColor = TextDefine.eFontColor.White;

        private EmblemIcon _emblemIcon = null;
    	/// <summary>
    	/// Created once in SetupEmblemDetailButton; ChangeEmblem overwrites its two parameters, so
    	/// a click carries the emblem shown most recently.
    	/// </summary>
    	private EventDelegate _emblemDetailButtonDelegate;

        private EmblemDetailPopup _emblemDetailPopup = null;
        private Popup _popup = null;

        /// <summary>
        /// Label spacing captured in Start and restored for names that are not small text.
        /// </summary>
        private int _startNameSpacingX;

        /// <summary>
        /// _selfFlag and _rank keep the last ChangeEmblem arguments for the detail popup; _rank
        /// holds the rank as passed in, before any override from the user's emblem data.
        /// </summary>
        private bool _selfFlag;
    	private int _rank;

    	/// <summary>
    	/// When set, OnClickEmblemDetailButton returns at once, so this instance does not open its
    	/// detail popup.
    	/// </summary>
    	private bool _profilePopupFlag;
        public bool profilePopupFlag
        {
            get { return _profilePopupFlag; }
            set { _profilePopupFlag = value; }
        }

        public TextDefine.eFontColor nameFontColor
        {
            set { _fontColor = value; }
        }
        
        // Use this for initialization
        void Awake ()
        {
            if (_prefabEmblemCard != null)
            {
                // The card is parented to this object with zero position and unit scale, so it
                // follows this object's placement.
                var goEmblem = GameObject.Instantiate(_prefabEmblemCard) as GameObject;
                goEmblem.transform.SetParent(transform);
                goEmblem.transform.localPosition = Vector3.zero;
                goEmblem.transform.localScale = Vector3.one;
                _emblemIcon = goEmblem.GetComponent<EmblemIcon>();
            }
            // Bound in Awake, ahead of Start, so the delegate already exists for ChangeEmblem to
            // fill; the guard inside keeps a second call from adding it twice.
            SetupEmblemDetailButton();
        }

        void Start()
        {
            if (_emblemNameLabel != null)
            {
                // Until this runs the field is 0, so a normal-size name set by ChangeEmblem before
                // Start gets spacing 0.
                _startNameSpacingX = _emblemNameLabel.spacingX;
            }

            if(_GoEmblemButton != null)
            {
                EventDelegate onPressDelegate = new EventDelegate(this, "OnClickGoEmblemButton");
                _GoEmblemButton.onClick.Add(onPressDelegate);
            }
            // The popup is built in Start, so _popup and _emblemDetailPopup stay null until then,
            // and remain null when either popup prefab is unassigned.
            CreateEmblemDetailPopup();
        }

        public void ChangeEmblem(int emblem_id, bool is_usable, int rank = 0,bool selfFlag = false)
        {
    		_selfFlag = selfFlag;
    		_rank = rank;
    		
            MasterEmblem masterEmblem = SingletonMonoBehaviour<MasterDataManager>.instance.masterEmblem;
            MasterEmblem.Emblem emblem = masterEmblem.Get(emblem_id);
            
            // An id with no master entry is shown as the default emblem, and that replacement id
            // is also what the detail button receives.
            if (emblem == null)
            {
                emblem_id = EmblemDefine.DEFAULT_EMBLEM_ID;
                emblem = masterEmblem.Get(emblem_id);
            }

            if (_emblemIcon != null)
            {
    			WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;

    			// Only for the user's own usable emblems other than the default is the rank read
    			// from haveEmblemDic, and that value replaces the rank argument for the icon
    			// alone.
    			if (is_usable && ((emblem_id != EmblemDefine.DEFAULT_EMBLEM_ID) && _selfFlag))
    			{
    				rank = (int)userData.haveEmblemDic[emblem_id];
    			}

    			_emblemIcon.ChangeEmblem(emblem_id, is_usable, true, rank);
    		}

            if(emblem != null)
            {
                SetEmblemName(emblem.name, emblem.isSmallText);
            }

    		if (_emblemDetailButtonDelegate != null)
    		{
    			// Slots 0 and 1 line up with OnClickEmblemDetailButton's emblem_id and is_usable
    			// parameters.
    			_emblemDetailButtonDelegate.parameters[0].value = emblem_id;
    			_emblemDetailButtonDelegate.parameters[1].value = is_usable;
    		}
        }

        public void SetEmblemName(string emblem_name, bool isSmall)
        {
            if (_emblemNameLabel == null)
            {
                return;
            }

            TextDefine.eFontSize fontSize = _fontSize;
            if(isSmall)
            {
                fontSize = GetNameSmallFontSize(_fontSize);
            }

            _emblemNameLabel.text = emblem_name;
            NGUISurpport.SetTextFormat(_emblemNameLabel, fontSize, _fontColor, TextDefine.eTextType.Normal);

            // Small names get spacing −2, and other names get back the spacing recorded in Start.
            if (isSmall)
            {
                _emblemNameLabel.spacingX = SMALL_TEXT_SPACING_X;
            }
            else
            {
                _emblemNameLabel.spacingX = _startNameSpacingX;
            }
        }

        public TextDefine.eFontSize GetNameSmallFontSize(TextDefine.eFontSize default_size)
        {
            // Size_22 shrinks to Size_20, and every other size, Size_20 included, drops to
            // Size_18.
            if(default_size == TextDefine.eFontSize.Size_22)
            {
                return TextDefine.eFontSize.Size_20;
            }
            else
            {
                return TextDefine.eFontSize.Size_18;
            }
        }

        public void SetActiveGoEmblemButton(bool is_active)
        {
            if(_GoEmblemButton == null || _emblemButtonLabel == null)
            {
                return;
            }

            // The label text and format are refreshed even when the button is being hidden.
            _GoEmblemButton.gameObject.SetActive(is_active);
            _emblemButtonLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.
                                                          GetStaticText(TEXT_EMBLEM_BUTTON);
            NGUISurpport.SetTextFormat(_emblemButtonLabel, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.Black, 
                                                                  TextDefine.eTextType.Normal);
        }

        public void SetActiveOpenDetailButton(bool is_active)
        {
            if (_emblemDetailButton == null || _emblemDetailLabel == null)
            {
                return;
            }

            _emblemDetailButton.gameObject.SetActive(is_active);
            _emblemDetailLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.
                                                         GetStaticText(TEXT_EMBLEM_GET_BUTTON);
            NGUISurpport.SetTextFormat(_emblemDetailLabel, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.Black,
                                                                  TextDefine.eTextType.Normal);
        }

    	private void SetupEmblemDetailButton()
    	{
    		if (_emblemDetailButton == null || _emblemDetailButtonDelegate != null)
    		{
    			return;
    		}
    		_emblemDetailButtonDelegate = new EventDelegate(this, "OnClickEmblemDetailButton");
    		_emblemDetailButton.onClick.Add(_emblemDetailButtonDelegate);
    	}

    	private void CreateEmblemDetailPopup()
        {
            if(_prefabPopupNoTitleS == null || _prefabPopupEmblemDetail == null)
            {
                return;
            }
            
            // The popup goes under this object's parent rather than under this object, starts
            // inactive with height 360 and a single CLOSE button, and is closed once its content
            // is in place.
            GameObject popupObject = NGUITools.AddChild(transform.parent.gameObject, _prefabPopupNoTitleS);
            popupObject.SetActive(false);
            _popup = popupObject.GetComponent<Popup>();
            _popup.height = POPUP_HEIGHT;
            _popup.buttonType = Popup.eButtonType.CLOSE;
            GameObject contentObject = GameObject.Instantiate(_prefabPopupEmblemDetail);
            contentObject.SetActive(true);
            contentObject.transform.localPosition = Vector3.zero;
            _popup.AddChild(contentObject);
            _popup.Close();
            _emblemDetailPopup = contentObject.GetComponent<EmblemDetailPopup>();
            // The close button calls EmblemDetailPopup.OnClickCloseButton with this frame as its
            // argument, which is the same path ClosePopup takes.
            EventDelegate backButton = new EventDelegate(_emblemDetailPopup, "OnClickCloseButton");
            backButton.parameters[0].value = _popup;
            _popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, backButton);
        }

        public bool isPopupActive()
        {
            if(_popup == null)
            {
                return false;
            }
            return _popup.IsActive();
        }

        public void ClosePopup()
        {
            if(_emblemDetailPopup == null)
            {
                return;
            }
            _emblemDetailPopup.OnClickCloseButton(_popup);
        }

        /// <summary>
        /// エンブレム確認ボタン押下処理
        /// </summary>
        public void OnClickGoEmblemButton()
        {
            SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
            // The current view id is stored in TempData before the switch to the emblem view.
            SingletonMonoBehaviour<TempData>.instance.emblemTempData.returnViewId = sceneManager.GetCurrentViewId();
            sceneManager.ChangeView(StageSceneDefine.eViewId.Emblem, false);
        }

        public void OnClickEmblemDetailButton(int emblem_id, bool is_usable)
        {
    		if(_profilePopupFlag)
    		{
    			return;
    		}
            // The content is refreshed with the stored rank and owner flag before the popup opens;
            // both _emblemDetailPopup and _popup are used here, so they must have been built in
            // Start.
            _emblemDetailPopup.ChangeEmblem(emblem_id, is_usable, _rank, _selfFlag);
            _popup.Open();
        }
    }
}
