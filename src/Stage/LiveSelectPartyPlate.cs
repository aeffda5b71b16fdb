/*
 * Runs one party plate on the live select screen. The plate shows five member card icons and a
 * supporter card, adds up the party's vocal, dance and visual appeal with type, room, event and
 * leader-skill bonuses, and draws the parts as a row of gauge segments against the live's required
 * appeal. Init must run first: it builds the icons, loads the selected live and connects the
 * Total/Detail tab switch. SetData then fills the plate for the unit at index, SetSupporterData
 * fills the supporter panel, and MedleyInit restyles the event gauge for medley events. One shared
 * TweenPosition slides the plate in and out, and Update blinks the over-target marker while the
 * plate is in.
 */
namespace Stage
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

    // プレートクラス
    public class LiveSelectPartyPlate : MonoBehaviour
    {
        /// <summary>
        /// Off-screen start points for the slide animations. Init copies them into the
        /// _right/_leftAnimeStartPos fields, so changing these after Init does not move that
        /// plate's animations. As public fields of a MonoBehaviour, values set in the inspector
        /// replace these initializers.
        /// </summary>
        public Vector3 RIGHT_MOVE_POS = new Vector3(2000,  10, 0);
        public Vector3 LEFT_MOVE_POS  = new Vector3(-2000, 10, 0);

        /// <summary>
        /// Resting position. Every in-animation tweens to it, and SetInitScreenPosition jumps
        /// straight to it.
        /// </summary>
        public Vector3 CENTER_POS = new Vector3(0, 10, 0);

        /// <summary>
        /// Length of each slide tween. SetData also multiplies base appeal by this 0.3 when it
        /// computes the type bonus, so changing it also changes the type bonus numbers and the
        /// gauge split.
        /// </summary>
        public const float POS_ANIME_TIME = 0.3f;
        /// <summary>
        /// The card id fills both placeholders, so card id 100 loads "Card/100/card/card_100_s".
        /// </summary>
        public const string CARD_NAME = "Card/{0}/card/card_{0}_s";
        public const int CARD_TEXTURE_DEPTH = 200;
        public const string DEFAULT_CARD_NAME = "Card/Default/icon_card_default_s";


        //演出値用の定数です
        private const string TYPE_BONUS_ICON_NAME = "icon_live_type_{0:D2}";

        private const string ICON_GUEST_RIBBON_NAME = "icon_ribbon_top_09";
        private const string ICON_FRIEND_RIBBON_NAME = "icon_ribbon_top_10";

        /// <summary>
        /// Number of gauge units that one full bar stands for. SetData sizes each segment against
        /// it, and each segment starts this width times the previous segment's fill to the right of
        /// that segment's start.
        /// </summary>
        private const int TARGET_GAUGE_WIDTH = 444;
        private const int PIXEL_TO_SCREEN = 100;


        /// <summary>
        /// Two-digit gauge sprite name. The type and event offsets below are added to a type number
        /// before formatting.
        /// </summary>
        private const string TYPE_GAUGE = "gauge_appeal_{0:D2}";
        /// <summary>
        /// A live of type 1 gets the gauge sprite "gauge_appeal_08" (7 + 1).
        /// </summary>
        private const int TYPE_GAUGE_OFFSET = 7;

        /// <summary>
        /// Two-digit frame icon name, combined with an offset in the same way as the gauge sprite.
        /// </summary>
        private const string TYPE_PARAMETER_FRAME = "icon_gauge_appeal_{0:D2}";
        /// <summary>
        /// A live of type 1 gets the frame "icon_gauge_appeal_04" (3 + 1).
        /// </summary>
        private const int TYPE_PARAMETER_OFFSET = 3;

        /// <summary>
        /// Medley event type 2 gives the gauge "gauge_appeal_13" and the icon
        /// "icon_gauge_appeal_09". These names are looked up in the medley atlas that MedleyInit
        /// assigns.
        /// </summary>
        private const int EVENT_GAUGE_OFFSET = 11;
        private const int EVENT_PARAMETER_OFFSET = 7;
        private const string EVENT_BONUS_NAME = "frame_live_event_{0:D2}_3";

        /// <summary>
        /// The over-target marker fades for this many seconds in each direction, then stays at full
        /// alpha for the wait time. One blink cycle is 0.4 + 0.4 + 1.0 = 1.8 seconds.
        /// </summary>
        private const float PARAMETER_OVER_FADE_TIME = 0.40f;
        private const float PARAMETER_OVER_FADE_WAIT_TIME = 1.00f;

        /// <summary>
        /// The values double as tab indexes on _parameterSwitchButton: Total is 0 and Detail is 1.
        /// </summary>
        public enum eParameterStatus
        {
            Total,
            Detail
        }

        /// <summary>
        /// Blink phases for the over-target marker that Update steps through: Wait, then Fade_Out,
        /// then Fade_In, then back to Wait.
        /// </summary>
        public enum eFadeStatus
        {
            Wait,
            Fade_In,
            Fade_Out
        }

        /// <summary>
        /// Init sets Normal. The only place the type makes a difference is SetEditEffectFadeOut,
        /// which chooses between the delayed not-full fade and showing that text at once.
        /// </summary>
        public enum ePlateType
        {
            Normal,
            Mv
        }

        /// <summary>
        /// Active is another name for In. Any state other than Out lets Update run the blink.
        /// </summary>
        public enum ePlateStatus
        {
            In,
            Out,
            Active = In,
        }

        /// <summary>
        /// Static text ids for the plate's labels. STATIC_TEXT_PARAMETER is a format string that
        /// SetData fills with a total and its bonus portion.
        /// </summary>
        public const StaticText.TextId STATIC_TEXT_SUPPORT_MEMBER = StaticText.TextId.LiveSelect0011;
        public const StaticText.TextId STATIC_TEXT_TOTAL = StaticText.TextId.LiveSelect0055;
        public const StaticText.TextId STATIC_TEXT_DETAIL = StaticText.TextId.LiveSelect0056;
        public const StaticText.TextId STATIC_TEXT_PARAMETER = StaticText.TextId.LiveSelect0057;
        public const StaticText.TextId STATIC_TEXT_UNIT = StaticText.TextId.LiveSelect0058;
        public const StaticText.TextId STATIC_TEXT_SUPPORTER = StaticText.TextId.LiveSelect0059;
        public const StaticText.TextId STATIC_TEXT_TOTAL_BONUS = StaticText.TextId.LiveSelect0060;
        public const StaticText.TextId STATIC_TEXT_TYPE_BONUS = StaticText.TextId.LiveSelect0061;
        public const StaticText.TextId STATIC_TEXT_NOT_FULL_MEMBER = StaticText.TextId.LiveSelect0062;
        public const StaticText.TextId STATIC_TEXT_EDIT_EFFECT = StaticText.TextId.LiveSelect0119;

        /// <summary>
        /// Row indexes into MasterString's EventMedley category, used only by the medley branches.
        /// </summary>
        public const int INDEX_STR_MEDLEY_GUEST_EXPLAIN = 43;
        public const int INDEX_STR_EVENT_BONUS = 44;
        public const int INDEX_STR_EVENT_BONUS_PERCENT = 45;
        public const int INDEX_STR_MEDLEY_RECCOMEND_UNIT = 16;


        /// <summary>
        /// The edit-effect label starts at alpha 1, waits 0.7 seconds, then fades to 0 over 0.65
        /// seconds.
        /// </summary>
        private const float EDIT_EFFECT_VISIABLE = 1.00f;
        private const float EDIT_EFFECT_UNVISIABLE = 0.00f;
        private const float EDIT_EFFECT_FADEOUT_DURATION = 0.65f;
        private const float EDIT_EFFECT_FADEOUT_DELAY = 0.70f;

        /// <summary>
        /// FinishTween fades the not-full text from 0.4 up to 1.0 over 0.35 seconds.
        /// SetParameterTab also uses the 1.0 value as the marker's full alpha.
        /// </summary>
        private const float NOT_FULL_EFFECT_VISIABLE = 1.00f;
        private const float NOT_FULL_EFFECT_UNVISIABLE = 0.40f;
        private const float NOT_FULL_EFFECT_FADEOUT_DURATION = 0.35f;

        /// <summary>
        /// Set from the public move positions in Init. They are protected so a subclass can change
        /// where its slides start and end.
        /// </summary>
        protected Vector3 _rightAnimeStartPos;
        protected Vector3 _leftAnimeStartPos;

        /// <summary>
        /// Local position of the unit bar, recorded in Init. Each SetData places the following
        /// segments starting from it.
        /// </summary>
        private Vector3 _defaultUnitPos;
        /// <summary>
        /// Required appeal for the live detail. It is the denominator for every gauge segment.
        /// </summary>
        private int _targetAppeal;
        
        private eParameterStatus _nowParameterStatus;

        /// <summary>
        /// Six slots: 0 to 4 are the unit members and 5 is the supporter card. Slot 5 is cleared in
        /// medley and with the recommended party.
        /// </summary>
        private LiveCharacterParam[] _characterParams = new LiveCharacterParam[6];

        /// <summary>
        /// Key into WorkDataManager's unit dictionary. SetData and the non-medley supporter lookup
        /// both read it.
        /// </summary>
        private int _index = 0;
        private ePlateStatus _status;

        /// <summary>
        /// SetData sets this to true and clears it for each empty member slot. The
        /// recommended-party path never clears it.
        /// </summary>
        private bool _isMax = false;

        /// <summary>
        /// Set by the owner before SetData. Medley mode drops the supporter and adds event
        /// percentages.
        /// </summary>
        protected LiveSelectParty.eLiveStatus _liveStatus;
        protected bool _isRecommend = false;
        /// <summary>
        /// SetData reads the first five entries when medley mode and isRecommend are both set.
        /// </summary>
        protected List<int> _recommendPartyList;

        public eParameterStatus nowParameterStatus
        {
            get { return _nowParameterStatus; }
        }

        public int index
        {
            get 
            { return _index; }

            set
            { _index = value; }
        }

        public ePlateStatus status
        {
            get { return _status; }
        }
        
        public bool isMax
        {
            get { return _isMax; }
            set { _isMax = value; }
        }
        
        public LiveSelectParty.eLiveStatus liveStatus
        {
            set { _liveStatus = value; }
        }

        public bool isRecommend
        {
            set { _isRecommend = value; }
        }

        public List<int> recommendPartyList
        {
            set
            {
                _recommendPartyList = value;
            }
        }

        [SerializeField]
        protected GameObject _cardIconObject = null;
        [SerializeField]
        protected GameObject[] _userCardIconObject;
        /// <summary>
        /// Filled in Init by instantiating _cardIconObject under each entry of _userCardIconObject,
        /// so that array needs at least five entries.
        /// </summary>
        protected CardIcon[] _userCardIcon = new CardIcon[5]; 

        /// <summary>
        /// Count of party characters per attribute, indexed by eAttributeType. SetData rebuilds it,
        /// and SetParamLeaderSkill checks leader-skill requirements against it.
        /// </summary>
        private int[] _attributeNumArray = new int[5];

        /// <summary>
        /// One icon per member slot, shown only when that member gets the type bonus.
        /// </summary>
        [SerializeField]
        private UISprite[] _appealBonus;
        [SerializeField]
        private UITexture _supporterCard;

        [SerializeField]
        protected UILabel _partyNameLabel;
        [SerializeField]
        private UILabel _hpLabel;
        [SerializeField]
        private UILabel _vocalLabel;
        [SerializeField]
        private UILabel _danceLabel;
        [SerializeField]
        private UILabel _visualLabel;

        [SerializeField]
        private UISprite _unitBar;
        [SerializeField]
        private UISprite _supporterBar;
        [SerializeField]
        private UISprite _totalBonusBar;
        [SerializeField]
        private UISprite _typeBonusBar;
        [SerializeField]
        private UILabel _totalParameterLabel;
        [SerializeField]
        private UILabel _targetParameterLabel;

        [SerializeField]
        protected TweenPosition _tweenPosition;

        [SerializeField]
        private StageButton2D _supportMemberButton;
        [SerializeField]
        private UILabel _supportMemberButtonText;

        [SerializeField]
        private GameObject _centerSkillObject;
        [SerializeField]
        private GameObject _parameterObject;

        [SerializeField]
        private CardIcon _supporterCardIcon;
        [SerializeField]
        private UISprite _supporterRibbonIcon;
        [SerializeField]
        private UILabel _leaderSkillLabel;
        [SerializeField]
        private UILabel _supporterLeaderSkillLabel;

        [SerializeField]
        private SwitchButton _parameterSwitchButton;

        [SerializeField]
        private GameObject _totalParameterGameObject;
        [SerializeField]
        private GameObject _detailParameterGameObject;

        [SerializeField]
        private UISprite _typeBonusFrameContent;

        [SerializeField]
        private GameObject _parameterInfoIcon;

        [SerializeField]
        private UIWidget _parameterOverWidget;

        [SerializeField]
        private UILabel _unitText;

        [SerializeField]
        private UILabel _supporterText;

        [SerializeField]
        private UILabel _totalBonusText;

        [SerializeField]
        private UILabel _typeBonusText;

        [SerializeField]
        protected UILabel _notFullMemberText;

        /// <summary>
        /// Blink state. SetData sets _isOverParameter when total appeal passes the target, and
        /// Update advances _fadeStatus with _animeTimer.
        /// </summary>
        private bool _isOverParameter = false;
        private eFadeStatus _fadeStatus = eFadeStatus.Wait;
        private float _animeTimer = 0.0f;

        [SerializeField]
        private UISprite _eventBonusBar;
        [SerializeField]
        private UISprite _vocalEventBonusSprite;
        [SerializeField]
        private UISprite _danceEventBonusSprite;
        [SerializeField]
        private UISprite _visualEventBonusSprite;
        [SerializeField]
        private UISprite _eventBonusIconSprite;
        [SerializeField]
        private UILabel _eventBonusText;
        [SerializeField]
        private UILabel _vocalEventBonusText;
        [SerializeField]
        private UILabel _danceEventBonusText;
        [SerializeField]
        private UILabel _visualEventBonusText;
        [SerializeField]
        private GameObject _friendLeaderSkillFrame;
        
        [SerializeField]
        private UILabel _editEffect;
        /// <summary>
        /// Cached in Init and fetched again by SetEditEffectFadeOut if it is still null.
        /// </summary>
        private UIWidget _editTexture;

        private UIWidget _notFullTexture;
        /// <summary>
        /// Delegate that calls FinishTween by name. The edit-label fade runs it when it ends.
        /// </summary>
        private EventDelegate _finishTween;
        
        protected ePlateType _plateType;
        protected WorkLiveData.LiveData _selectLiveData;

        /// <summary>
        /// Reusable buffer of the current unit's non-empty serials, used only for medley without a
        /// recommended party.
        /// </summary>
        private List<int> _serialIdList;
        
        /// <summary>
        /// One-time setup before the first SetData. It reads the selected live id and live detail
        /// id from TempData.liveTemp, fills static labels, builds the card icons and connects the
        /// tab switch. Subclasses override it, so an override is expected to call this base version
        /// for the fields it prepares.
        /// </summary>
        public virtual void Init()
        {
            MasterDataManager masterDataManager = MasterDataManager.instance;
            
            _plateType = ePlateType.Normal;

            _supportMemberButtonText.text = masterDataManager.GetStaticText(STATIC_TEXT_SUPPORT_MEMBER);
            _unitText.text = masterDataManager.GetStaticText(STATIC_TEXT_UNIT);
            _supporterText.text = masterDataManager.GetStaticText(STATIC_TEXT_SUPPORTER);
            _totalBonusText.text = masterDataManager.GetStaticText(STATIC_TEXT_TOTAL_BONUS);
            _typeBonusText.text = masterDataManager.GetStaticText(STATIC_TEXT_TYPE_BONUS);
            _notFullMemberText.text = masterDataManager.GetStaticText(STATIC_TEXT_NOT_FULL_MEMBER);

            _index = 0;
            
            // Resets the plate to the parent's origin at unit scale. Slide animations start from
            // here.
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.localPosition = Vector3.zero;

            _isOverParameter = false;
            _fadeStatus = eFadeStatus.Wait;
            _animeTimer = 0.0f;
            
            _rightAnimeStartPos = RIGHT_MOVE_POS;
            _leftAnimeStartPos = LEFT_MOVE_POS;

            _tweenPosition.duration = POS_ANIME_TIME;
            // Gives the slide tweens an ease-in/ease-out curve over the 0.3-second duration.
            _tweenPosition.animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

            // Adds one CardIcon child per member slot. Only slot 0 blinks automatically. Slot 0
            // also has its star-rank icon activated before the shared hide, so every icon ends
            // Init with the star rank hidden until SetData sets it.
            for (int i = 0; i < _userCardIcon.Length; i++)
            {
                GameObject obj = NGUITools.AddChild(_userCardIconObject[i], _cardIconObject);
                _userCardIcon[i] = obj.GetComponent<CardIcon>();
                obj.transform.localPosition = Vector3.zero;
                _userCardIcon[i].SetActiveAll(false);
                if (i == 0)
                {
                    _userCardIcon[i].isAutoBlink = true;
                    _userCardIcon[i].ActiveStarRankIcon();
                }
                else
                {
                    _userCardIcon[i].isAutoBlink = false;
                }
                _userCardIcon[i].HideStarRankIcon();
                gameObject.transform.localScale = Vector3.one;
                _userCardIcon[i].serialId = 1;
                // cardIndex holds the slot number, and the press and click callbacks pass that
                // index on.
                _userCardIcon[i].cardIndex = i;
                _userCardIcon[i].SetTextureDepth(CARD_TEXTURE_DEPTH);
            }

            _supporterCardIcon.isAutoBlink = false;
            _supporterCardIcon.serialId = 1;
            // The supporter icon's index is the member count, 5, so press callbacks can tell it
            // apart from slots 0 to 4.
            _supporterCardIcon.cardIndex = _userCardIcon.Length;

            WorkLiveData workLiveData = WorkDataManager.instance.liveData;

            // A live that is not in the player's work data still gets a LiveData object built with
            // that id, so GetType below keeps working.
            if (workLiveData.dicitionary.ContainsKey((int)TempData.instance.liveTemp._liveId))
            {
                _selectLiveData = workLiveData.dicitionary[(int)TempData.instance.liveTemp._liveId];
            }
            else
            {
                _selectLiveData = new WorkLiveData.LiveData();
                _selectLiveData.SetId((int)TempData.instance.liveTemp._liveId, false, false);
            }

            // Uses the dictionary indexer, so a live detail id that is not present throws
            // KeyNotFoundException. SetSelectData builds a fallback instead.
            WorkLiveDetailData.LiveDetailData liveDetailData = WorkDataManager.instance.liveDetailData.dicitionary[(int)TempData.instance.liveTemp._liveDetailId];

            
            _targetAppeal = (int)liveDetailData.GetNeedParam();
            _targetParameterLabel.text = _targetAppeal.ToString();
            
            // Origin for the chain of gauge segments that SetData lays out.
            _defaultUnitPos = _unitBar.transform.localPosition;
            
            for (int i = 0; i < 6; ++i)
            {
                _characterParams[i] = new LiveCharacterParam();
            }

            _parameterInfoIcon.SetActive(false);

            // Picks the type frame and gauge sprites from the live's type number plus the fixed
            // offsets.
            NGUISurpport.ChangeSprite(_typeBonusFrameContent, string.Format(TYPE_PARAMETER_FRAME, (TYPE_PARAMETER_OFFSET + (int)_selectLiveData.GetType())), true);
            NGUISurpport.ChangeSprite(_typeBonusBar, string.Format(TYPE_GAUGE, (TYPE_GAUGE_OFFSET + (int)_selectLiveData.GetType())), true);

            // Starts on the Total tab, matching defaultActiveIndex 0 and the active total panel.
            _nowParameterStatus = eParameterStatus.Total;

            _parameterSwitchButton.defaultActiveIndex = 0;

            _totalParameterGameObject.SetActive(true);
            _detailParameterGameObject.SetActive(false);

            _parameterSwitchButton.SetText((int)eParameterStatus.Total, masterDataManager.GetStaticText(STATIC_TEXT_TOTAL));
            _parameterSwitchButton.SetText((int)eParameterStatus.Detail, masterDataManager.GetStaticText(STATIC_TEXT_DETAIL));
            _parameterSwitchButton.Init();

            // NGUI's EventDelegate finds PushSwitchButton by name and stores its single argument
            // per tab. The method must keep that name and its single eParameterStatus parameter,
            // or the tabs stop responding.
            EventDelegate totalSwitchDelegate = new EventDelegate(this, "PushSwitchButton");
            totalSwitchDelegate.parameters[0].value = eParameterStatus.Total;
            _parameterSwitchButton.SetCallbackFunc((int)eParameterStatus.Total, totalSwitchDelegate);

            EventDelegate detailSwitchDelegate = new EventDelegate(this, "PushSwitchButton");
            detailSwitchDelegate.parameters[0].value = eParameterStatus.Detail;
            _parameterSwitchButton.SetCallbackFunc((int)eParameterStatus.Detail, detailSwitchDelegate);


            _editEffect.text = masterDataManager.GetStaticText(STATIC_TEXT_EDIT_EFFECT);
            // Widget handles for the two fading labels, cached so the fade methods can set alpha
            // directly.
            _editTexture = _editEffect.GetComponent<UIWidget>();
            _notFullTexture = _notFullMemberText.GetComponent<UIWidget>();
            _finishTween = new EventDelegate(this, "FinishTween");
        }
        /// <summary>
        /// Sets up the event bonus gauge for the current medley event. The medley type comes from
        /// the master medley data of the user's event id. This only sets sprites and texts; SetData
        /// sizes the gauge later.
        /// </summary>
        public void MedleyInit()
        {
            int eventType = 0;
            WorkMedleyUserData.MedleyUserData medleyUserData = WorkDataManager.instance.medleyUserData.medleyUserData;
            MasterMedleyData.MedleyData medleyData = MasterDataManager.instance.masterMedleyData.Get((int)(medleyUserData.eventId));
            eventType = (int)medleyData.medleyType;

            // Moves the five event sprites onto the medley atlas so the sprite names below resolve
            // there.
            UIAtlas uiAtlas = UIAtlasManager.instance.GetUIAtlas("Atlas/Medley/MedleyCommon");
            MasterString masterString = MasterDataManager.instance.masterString;

            _eventBonusBar.atlas = uiAtlas;
            _vocalEventBonusSprite.atlas = uiAtlas;
            _danceEventBonusSprite.atlas = uiAtlas;
            _visualEventBonusSprite.atlas = uiAtlas;
            _eventBonusIconSprite.atlas = uiAtlas;

            _eventBonusText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_EVENT_BONUS);

            _eventBonusBar.gameObject.SetActive(true);
            _eventBonusIconSprite.gameObject.SetActive(true);

            // Types 1 to 3 show the percentage label and sprite for vocal, dance or visual. For
            // type 2 the bonus frame is "frame_live_event_02_3".
            if (eventType != 0)
            {
                NGUISurpport.ChangeSprite(_eventBonusBar, string.Format(TYPE_GAUGE, (EVENT_GAUGE_OFFSET + eventType)), true);
                NGUISurpport.ChangeSprite(_eventBonusIconSprite, string.Format(TYPE_PARAMETER_FRAME, (EVENT_PARAMETER_OFFSET + eventType)), true);

                switch (eventType)
                {
                    // Any non-zero type other than 2 or 3 falls through to the vocal branch.
                    default:
                    case 1:
                        // Fills the EventMedley percentage format with the vocal bonus percent
                        // from TempData.
                        _vocalEventBonusText.text = string.Format(masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_EVENT_BONUS_PERCENT), TempData.instance.liveTemp._medleyVocalBonusPercent);
                        NGUISurpport.ChangeSprite(_vocalEventBonusSprite, string.Format(EVENT_BONUS_NAME, eventType), true);
                        _vocalEventBonusSprite.gameObject.SetActive(true);
                        break;
                    case 2:
                        _danceEventBonusText.text = string.Format(masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_EVENT_BONUS_PERCENT), TempData.instance.liveTemp._medleyDanceBonusPercent);
                        NGUISurpport.ChangeSprite(_danceEventBonusSprite, string.Format(EVENT_BONUS_NAME, eventType), true);
                        _danceEventBonusSprite.gameObject.SetActive(true);
                        break;
                    case 3:
                        _visualEventBonusText.text = string.Format(masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_EVENT_BONUS_PERCENT), TempData.instance.liveTemp._medleyVisualBonusPercent);
                        NGUISurpport.ChangeSprite(_visualEventBonusSprite, string.Format(EVENT_BONUS_NAME, eventType), true);
                        _visualEventBonusSprite.gameObject.SetActive(true);
                        break;
                }
            }
            else
            {
                // Type 0 uses the type-1 gauge and icon but sets no per-parameter percentage text
                // or sprite.
                NGUISurpport.ChangeSprite(_eventBonusBar, string.Format(TYPE_GAUGE, (EVENT_GAUGE_OFFSET + 1)), true);
                NGUISurpport.ChangeSprite(_eventBonusIconSprite, string.Format(TYPE_PARAMETER_FRAME, (EVENT_PARAMETER_OFFSET + 1)), true);
            }
        }
        /// <summary>
        /// Blinks the over-target marker once per frame. This happens only while SetData has found
        /// appeal above the target, the plate is not Out and the Total tab is shown. The timer
        /// stops while the Detail tab is open.
        /// </summary>
        public virtual void Update()
        {
            if (!_isOverParameter || _status == ePlateStatus.Out)
            {
                return;
            }

            if (_nowParameterStatus == eParameterStatus.Total)
            {
                _animeTimer += Time.deltaTime;
                // Fade_Out lowers alpha from 1 to 0 over 0.4 seconds, so at 0.2 seconds alpha is
                // 0.5. When the time is up, alpha is set to exactly 0 and the phase moves to
                // Fade_In.
                if (_fadeStatus == eFadeStatus.Fade_Out)
                {
                    if (_animeTimer >= PARAMETER_OVER_FADE_TIME)
                    {
                        _animeTimer = 0.0f;
                        _fadeStatus = eFadeStatus.Fade_In;

                        SetOverObjectFadeOut(PARAMETER_OVER_FADE_TIME);
                    }
                    else
                    {
                        SetOverObjectFadeOut(_animeTimer);
                    }
                }
                else if (_fadeStatus == eFadeStatus.Wait)
                {
                    // Holds at full alpha for one second before fading out again.
                    if (_animeTimer >= PARAMETER_OVER_FADE_WAIT_TIME)
                    {
                        _animeTimer = 0.0f;
                        _fadeStatus = eFadeStatus.Fade_Out;
                    }
                }
                else
                {
                    // Fade_In raises alpha from 0 to 1. When the time is up, alpha is set to
                    // exactly 1 and the phase goes back to Wait.
                    if (_animeTimer >= PARAMETER_OVER_FADE_TIME)
                    {
                        _animeTimer = 0.0f;
                        _fadeStatus = eFadeStatus.Wait;

                        SetOverObjectFadeIn(PARAMETER_OVER_FADE_TIME);
                    }
                    else
                    {
                        SetOverObjectFadeIn(_animeTimer);
                    }
                }
            }
        }

        /// <summary>
        /// Points the plate at another live and live detail without running Init again. Ids that
        /// are not in work data get fresh objects. Only the target label and type sprites change;
        /// gauges stay stale until the next SetData.
        /// </summary>
        public void SetSelectData(int liveId, int liveDetailId)
        {
            WorkDataManager workDataManager = WorkDataManager.instance;

            if (workDataManager.liveData.dicitionary.ContainsKey(liveId))
            {
                _selectLiveData = workDataManager.liveData.dicitionary[liveId];
            }
            else
            {
                _selectLiveData = new WorkLiveData.LiveData();
                _selectLiveData.SetId(liveId, false, false);
            }

            WorkLiveDetailData.LiveDetailData liveDetailData = null;

            if (workDataManager.liveDetailData.dicitionary.ContainsKey(liveDetailId))
            {
                liveDetailData = workDataManager.liveDetailData.dicitionary[liveDetailId];
            }
            else
            {
                liveDetailData = new WorkLiveDetailData.LiveDetailData();
                liveDetailData.SetId(liveDetailId);
            }

            _targetAppeal = (int)liveDetailData.GetNeedParam();
            _targetParameterLabel.text = _targetAppeal.ToString();

            NGUISurpport.ChangeSprite(_typeBonusFrameContent, string.Format(TYPE_PARAMETER_FRAME, (TYPE_PARAMETER_OFFSET + (int)_selectLiveData.GetType())), true);
            NGUISurpport.ChangeSprite(_typeBonusBar, string.Format(TYPE_GAUGE, (TYPE_GAUGE_OFFSET + (int)_selectLiveData.GetType())), true);
        }

        /// <summary>
        /// Fills the plate for the unit at index, or for the recommended medley party. It loads
        /// icons and params, applies attribute overrides, type, room, event and leader-skill
        /// bonuses, then totals the appeal, splits it into gauge segments and starts the label
        /// fades. textureList must hold every member's card id and, in the normal path, key 0.
        /// </summary>
        public virtual void SetData(Dictionary<int, Texture2D> textureList)
        {
            // Assumes a full unit until an empty slot is found below.
            _isMax = true;

            WorkCardData workCartData = WorkDataManager.instance.cardData;
            // This indexer lookup runs on every path, and the appeal icons and supporter list use
            // it later, so the unit at index must exist even for a recommended party.
            WorkUnitData.UnitData unitData = WorkDataManager.instance.unitData.dictionary[_index];
            
            WorkCardData.CardData leaderCard = null;
            WorkCardData.CardData supportCard = TempData.instance.liveTemp._selectSupporterInfo.cardData;

            TempData.LiveTempData tempData = TempData.instance.liveTemp;

            // Medley parties have no supporter card. Slot 5 params and the supporter leader skill
            // are skipped.
            if (_liveStatus == LiveSelectParty.eLiveStatus.Medley)
            {
                supportCard = null;
            }

            if (_liveStatus == LiveSelectParty.eLiveStatus.Medley && _isRecommend)
            {
                _partyNameLabel.text = MasterDataManager.instance.masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_MEDLEY_RECCOMEND_UNIT);

                // Reads exactly five entries from _recommendPartyList. A shorter list throws, and
                // each serial must resolve to a card with a texture in textureList.
                for (int i = 0; i < 5; ++i)
                {                    
                    int unitSerial = _recommendPartyList[i];
                    WorkCardData.CardData cardData = workCartData.GetCardDataWithSerial(unitSerial);

                    _userCardIcon[i].SetTexture(textureList[(int)cardData.GetCardId()]);
                    _characterParams[i].SetParam(cardData);

                    // Slot 0 is the leader. Its label shows the leader skill's explanation, or the
                    // fallback text when the card has none.
                    if (i == 0)
                    {
                        leaderCard = cardData;
                        if (cardData.leaderSkillData != null)
                        {
                            _leaderSkillLabel.text = (string)cardData.leaderSkillData.GetExplain();
                        }
                        else
                        {
                            _leaderSkillLabel.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0064);
                        }

                        _userCardIcon[i].SetStarRank(cardData, CardIcon.eCardFrameSize.SIZE_XS);
                    }
                }

                // Slot 5 is cleared here, and only the leader's attribute override runs.
                _characterParams[5].SetParam(null);

                SetAttributeLeaderSkill(leaderCard);
            }
            else
            {
                _partyNameLabel.text = (string)unitData.unitName;

                for (int i = 0; i < 5; ++i)
                {
                    int unitSerial = (int)unitData.GetUnitSerial(i);

                    // Serial 0 marks an empty slot. It clears _isMax, hides the star rank, shows
                    // the texture stored under key 0 and leaves that slot's params empty.
                    if (unitSerial == 0)
                    {
                        _isMax = false;
                        _userCardIcon[i].HideStarRankIcon();
                        _userCardIcon[i].SetTexture(textureList[0]);

                        // With an empty leader slot there is no leader skill, so only the
                        // supporter's skills can apply.
                        if (i == 0)
                        {
                            leaderCard = null;
                            _leaderSkillLabel.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0064);
                        }

                        _characterParams[i].SetParam(null);
                    }
                    else
                    {
                        WorkCardData.CardData cardData = workCartData.GetCardDataWithSerial(unitSerial);

                        _userCardIcon[i].SetTexture(textureList[(int)cardData.GetCardId()]);
                        _characterParams[i].SetParam(cardData);

                        if (i == 0)
                        {
                            leaderCard = cardData;
                            if (cardData.leaderSkillData != null)
                            {
                                _leaderSkillLabel.text = (string)cardData.leaderSkillData.GetExplain();
                            }
                            else
                            {
                                _leaderSkillLabel.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0064);
                            }

                            _userCardIcon[i].SetStarRank(cardData, CardIcon.eCardFrameSize.SIZE_XS);
                        }
                    }
                }

                _characterParams[5].SetParam(supportCard);

                // Supporter first, then leader. Where both override attributes, the leader's
                // values stay.
                SetAttributeLeaderSkill(supportCard);
                SetAttributeLeaderSkill(leaderCard);
            }

            int typeBonus = 0;
            int eventBonus = 0;

            int attributeVal = 0;

            // The ALL shortcut applies only outside medley, where the live's own type is the match
            // target.
            bool isAll = false;
            if (_liveStatus == LiveSelectParty.eLiveStatus.Medley)
            {
                attributeVal = (int)tempData._medleyType;
            }
            else
            {
                attributeVal = (int)_selectLiveData.GetType();
                if ((int)_selectLiveData.GetType() == (int)GameDefine.eAttributeType.ALL)
                {
                    isAll = true;
                }
            }

            // Cleared before counting so repeated SetData calls do not add onto earlier counts.
            for (int i = 0; i < _attributeNumArray.Length; ++i)
            {
                _attributeNumArray[i] = 0;
            }

            // Each slot whose attribute matches, including overrides from the leader skills, gets
            // +30 on all three scales. It also adds ceil(base sum × 0.3) to typeBonus: a base sum
            // of 6000 adds 1800.
            for (int i = 0; i < 6; ++i)
            {
                if (_characterParams[i].attribute == attributeVal || isAll)
                {
                    _characterParams[i].vocalScale  += 30;
                    _characterParams[i].danceScale  += 30;
                    _characterParams[i].visualScalel += 30;

                    typeBonus += Mathf.CeilToInt((_characterParams[i].baseVocal + _characterParams[i].baseDance + _characterParams[i].baseVisual) * POS_ANIME_TIME);

                    // The appeal icon is decided by the unit data's serial for that slot, and its
                    // sprite name comes from the character's attribute.
                    if (i < 5)
                    {
                        int unitSerial = (int)unitData.GetUnitSerial(i);

                        if (unitSerial == 0)
                        {
                            _appealBonus[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            _appealBonus[i].gameObject.SetActive(true);
                            NGUISurpport.ChangeSprite(_appealBonus[i], string.Format(TYPE_BONUS_ICON_NAME, _characterParams[i].attribute), true);
                        }
                    }
                }
                else
                {
                    if (i < 5)
                    {
                        _appealBonus[i].gameObject.SetActive(false);
                    }
                }

                // Counts all six slots, supporter included, after the overrides, so leader-skill
                // requirements see the overridden attributes.
                LiveUtils.AddArrayByAttribute((GameDefine.eAttributeType)_characterParams[i].attribute, ref _attributeNumArray);
            }

            TempData.RoomTempData tempRoomData = TempData.instance.roomTemp;

            // Adds room percentages chosen by each slot's attribute. liveParameterArray must have
            // an entry for every attribute value the slots hold.
            for (int i = 0; i < 6; ++i)
            {
                _characterParams[i].vocalScale += tempRoomData.liveParameterArray[_characterParams[i].attribute].percentVocal;
                _characterParams[i].danceScale += tempRoomData.liveParameterArray[_characterParams[i].attribute].percentDance;
                _characterParams[i].visualScalel += tempRoomData.liveParameterArray[_characterParams[i].attribute].percentVisual;
            }

            // Medley percentages go onto every slot's scales. The event bonus portion is counted
            // separately: a base vocal of 5000 at 20 percent adds ceil(1000) = 1000.
            if (_liveStatus == LiveSelectParty.eLiveStatus.Medley)
            {
                for (int i = 0; i < 6; ++i)
                {
                    _characterParams[i].vocalScale += (int)tempData._medleyVocalBonusPercent;
                    _characterParams[i].danceScale += (int)tempData._medleyDanceBonusPercent;
                    _characterParams[i].visualScalel += (int)tempData._medleyVisualBonusPercent;
                    eventBonus += Mathf.CeilToInt((float)(_characterParams[i].baseVocal) * (int)tempData._medleyVocalBonusPercent / 100f);
                    eventBonus += Mathf.CeilToInt((float)(_characterParams[i].baseDance) * (int)tempData._medleyDanceBonusPercent / 100f);
                    eventBonus += Mathf.CeilToInt((float)(_characterParams[i].baseVisual) * (int)tempData._medleyVisualBonusPercent / 100f);
                }
            }

            // Runs after counting because the leader-skill requirements read _attributeNumArray.
            // The supporter's skill goes first, then the leader's, and both add to the scales.
            SetParamLeaderSkill(supportCard);
            SetParamLeaderSkill(leaderCard);
            
            {
                int hp = 0;
                int vocal = 0;
                int dance = 0;
                int visual = 0;
                int supporterVocalUp = 0;
                int supporterDanceUp = 0;
                int supporterVisualUp = 0;

                int baseVocal = 0, baseDance = 0, baseVisual = 0;
                int memberTotalAppeal = 0;
                int supporterTotalAppeal = 0;
                int supporterVocal = 0, supporterDance = 0, supporterVisual = 0;
                // Adds up the six slots' final values, which already include every scale above,
                // along with the unscaled base values.
                for (int i = 0; i < 6; ++i)
                {
                    hp += _characterParams[i].hp;
                    vocal += _characterParams[i].vocal;
                    dance += _characterParams[i].dance;
                    visual += _characterParams[i].visual;

                    baseVocal += _characterParams[i].baseVocal;
                    baseDance += _characterParams[i].baseDance;
                    baseVisual += _characterParams[i].baseVisual;
                }

                memberTotalAppeal = baseVocal + baseDance + baseVisual;

                List<WorkCardData.CardData> supporterList;

                // The supporter list comes from the recommended party, from the current unit's
                // non-empty serials in medley, or from GetSupporterList for the unit and live
                // detail.
                if (_liveStatus == LiveSelectParty.eLiveStatus.Medley)
                {
                    attributeVal = (int)tempData._medleyType;

                    if (_isRecommend)
                    {
                        supporterList = WorkDataUtil.GetSupporterListWithEventBonus(_recommendPartyList, attributeVal, EventDefine.eEventType.Medley);
                    }
                    else
                    {
                        if (_serialIdList == null)
                        {
                            _serialIdList = new List<int>();
                        }

                        _serialIdList.Clear();
                        WorkUnitData.UnitData currentUnitData = WorkDataManager.instance.unitData.dictionary[_index];

                        for (int i = 0; i < 5; ++i)
                        {
                            if ((int)currentUnitData.GetUnitSerial(i) != 0)
                            {
                                _serialIdList.Add((int)currentUnitData.GetUnitSerial(i));
                            }
                        }

                        supporterList = WorkDataUtil.GetSupporterListWithEventBonus(_serialIdList, attributeVal, EventDefine.eEventType.Medley);
                    }
                }
                else
                {
                    attributeVal = (int)_selectLiveData.GetType();
                    supporterList = WorkDataUtil.GetSupporterList(_index, (int)tempData._liveDetailId);
                }

                // Each supporter adds half of its stats. A type match adds +30 percent and half
                // the type bonus: a total of 12000 adds ceil(12000 × 0.3 × 0.5) = 1800.
                for (int i = 0; i < supporterList.Count; ++i)
                {
                    int vocalScale = 0, danceScale = 0, visualScale = 0;

                    if ((int)supporterList[i].GetAttribute() == attributeVal || attributeVal == (int)GameDefine.eAttributeType.ALL)
                    {
                        vocalScale += 30;
                        danceScale += 30;
                        visualScale += 30;

                        typeBonus += Mathf.CeilToInt((int)supporterList[i].GetTotalParam() * POS_ANIME_TIME * 0.5f);
                    }

                    if (_liveStatus == LiveSelectParty.eLiveStatus.Medley)
                    {
                        vocalScale += (int)tempData._medleyVocalBonusPercent;
                        danceScale += (int)tempData._medleyDanceBonusPercent;
                        visualScale += (int)tempData._medleyVisualBonusPercent;

                        // Medley event share for supporters, also halved: a vocal of 4000 at 20
                        // percent adds ceil(400) = 400.
                        eventBonus += Mathf.CeilToInt((float)(int)supporterList[i].GetParam(WorkCardData.eParameter.VOCAL) * (int)tempData._medleyVocalBonusPercent / 100f * 0.5f);
                        eventBonus += Mathf.CeilToInt((float)(int)supporterList[i].GetParam(WorkCardData.eParameter.DANCE) * (int)tempData._medleyDanceBonusPercent / 100f * 0.5f);
                        eventBonus += Mathf.CeilToInt((float)(int)supporterList[i].GetParam(WorkCardData.eParameter.VISUAL) * (int)tempData._medleyVisualBonusPercent / 100f * 0.5f);
                    }

                    // Scaled half, rounded up: a vocal of 4000 with scale 30 gives ceil(4000 × 1.3
                    // × 0.5) = 2600. Of that, 2000 (the truncated raw half on the line below)
                    // counts as supporter appeal.
                    supporterVocalUp += Mathf.CeilToInt(((int)supporterList[i].GetParam(WorkCardData.eParameter.VOCAL)) * ((100f + vocalScale) / 100f) * 0.5f);
                    supporterDanceUp += Mathf.CeilToInt(((int)supporterList[i].GetParam(WorkCardData.eParameter.DANCE)) * ((100f + danceScale) / 100f) * 0.5f);
                    supporterVisualUp += Mathf.CeilToInt(((int)supporterList[i].GetParam(WorkCardData.eParameter.VISUAL)) * ((100f + visualScale) / 100f) * 0.5f);
                    
                    supporterVocal += (int)(((int)supporterList[i].GetParam(WorkCardData.eParameter.VOCAL)) * 0.5f);
                    supporterDance += (int)(((int)supporterList[i].GetParam(WorkCardData.eParameter.DANCE)) * 0.5f);
                    supporterVisual += (int)(((int)supporterList[i].GetParam(WorkCardData.eParameter.VISUAL)) * 0.5f);
                }
                
                vocal += supporterVocalUp;
                dance += supporterDanceUp;
                visual += supporterVisualUp;

                supporterTotalAppeal = supporterVocal + supporterDance + supporterVisual;

                // Adds flat room values for entries 1 to 3 of liveParameterArray. Entry 0 is
                // skipped.
                for (int i = 1;
                    i < 4;
                    ++i )
                {
                    vocal += (int)tempRoomData.liveParameterArray[i].vocal;
                    dance += (int)tempRoomData.liveParameterArray[i].dance;
                    visual += (int)tempRoomData.liveParameterArray[i].visual;
                }

                int totalVal = vocal + dance + visual;
                // Whatever the named parts do not cover becomes the bonus segment. The five
                // segments therefore add up exactly to totalVal.
                int equipVal = totalVal - memberTotalAppeal - typeBonus - supporterTotalAppeal - eventBonus;

                MasterDataManager masterDataManager = MasterDataManager.instance;

                _hpLabel.text = hp.ToString();

                // Each label shows the final value and the part above base members plus raw
                // supporter halves. A vocal of 9000 with a base of 6000 and a supporter half of
                // 2000 shows 9000 and 1000.
                _vocalLabel.text = string.Format(masterDataManager.GetStaticText(STATIC_TEXT_PARAMETER), vocal, vocal - baseVocal - supporterVocal);
                _danceLabel.text = string.Format(masterDataManager.GetStaticText(STATIC_TEXT_PARAMETER), dance, dance - baseDance - supporterDance);
                _visualLabel.text = string.Format(masterDataManager.GetStaticText(STATIC_TEXT_PARAMETER), visual, visual - baseVisual - supporterVisual);

                _totalParameterLabel.text = (vocal + dance + visual).ToString();
                
                // Each rate is the part's share of the target times the gauge width. Dividing by
                // the width again later gives the fill amount.
                float unitRate = (float)memberTotalAppeal / _targetAppeal * TARGET_GAUGE_WIDTH;
                float supporterRate = (float)supporterTotalAppeal / _targetAppeal * TARGET_GAUGE_WIDTH;
                float typeRate = (float)equipVal / _targetAppeal * TARGET_GAUGE_WIDTH;
                float typeBounsRate = (float)typeBonus / _targetAppeal * TARGET_GAUGE_WIDTH;
                float eventBonusRate = (float)eventBonus / _targetAppeal * TARGET_GAUGE_WIDTH;

                // Above the target the segments are scaled by target/total so their fills add up
                // to exactly 1. With a target of 10000 and a total of 12000, a unit share of 8000
                // fills 8000/12000 ≈ 0.667. This is also when the blinking marker is enabled.
                if (totalVal > _targetAppeal)
                {
                    unitRate = unitRate * _targetAppeal / totalVal;
                    supporterRate = supporterRate * _targetAppeal / totalVal;
                    typeRate = typeRate * _targetAppeal / totalVal;
                    typeBounsRate = typeBounsRate * _targetAppeal / totalVal;
                    eventBonusRate = eventBonusRate * _targetAppeal / totalVal;

                    _isOverParameter = true;


                    _parameterOverWidget.gameObject.SetActive(true);
                }
                else
                {
                    _isOverParameter = false;

                    _parameterOverWidget.gameObject.SetActive(false);
                }

                // Restarts the blink timer. _fadeStatus keeps its current phase.
                _animeTimer = 0.0f;

                _unitBar.fillAmount = unitRate / TARGET_GAUGE_WIDTH;
                _supporterBar.fillAmount = supporterRate / TARGET_GAUGE_WIDTH;
                _totalBonusBar.fillAmount = typeRate / TARGET_GAUGE_WIDTH;
                _typeBonusBar.fillAmount = typeBounsRate / TARGET_GAUGE_WIDTH;

                // Each segment starts where the previous one ends. With a unit fill of 0.5, the
                // supporter bar sits 222 units (444 × 0.5) right of the unit bar.
                Vector3 pos = _defaultUnitPos;
                pos.x += (TARGET_GAUGE_WIDTH * _unitBar.fillAmount);
                _supporterBar.transform.localPosition = pos;

                pos = _supporterBar.transform.localPosition;
                pos.x += (TARGET_GAUGE_WIDTH * _supporterBar.fillAmount);
                _totalBonusBar.transform.localPosition = pos;

                pos = _totalBonusBar.transform.localPosition;
                pos.x += (TARGET_GAUGE_WIDTH * _totalBonusBar.fillAmount);
                _typeBonusBar.transform.localPosition = pos;

                // The event segment is placed after the type-bonus segment and is only resized in
                // medley mode.
                if (_liveStatus == LiveSelectParty.eLiveStatus.Medley)
                {
                    _eventBonusBar.fillAmount = eventBonusRate / TARGET_GAUGE_WIDTH;
                    Vector3 eventPos = _typeBonusBar.transform.localPosition;
                    eventPos.x += (TARGET_GAUGE_WIDTH * _typeBonusBar.fillAmount);
                    _eventBonusBar.transform.localPosition = eventPos;
                }
            }

            // In the second tutorial mode and with a recommended medley party, the edit label is
            // hidden and the not-full text is updated at once. Otherwise the not-full text waits
            // for the edit-label fade.
            if (TempData.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2 
                || (_liveStatus == LiveSelectParty.eLiveStatus.Medley && _isRecommend))
            {
                FinishTween();
                _editEffect.gameObject.SetActive(false);
            }
            else
            {
                _notFullMemberText.gameObject.SetActive(false);
                SetEditEffectFadeOut();
            }

            // Switching the plate off and on leaves it active. Unity runs OnDisable and OnEnable
            // on its components.
            gameObject.SetActive(false);

            gameObject.SetActive(true);


        }

        /// <summary>
        /// Fills the supporter panel. In medley and tour modes it shows a guest explanation and the
        /// texture stored under key 0, so callers in those modes must pass a dictionary holding
        /// that key. Other modes read the supporter chosen in TempData.
        /// </summary>
        public void SetSupporterData(Dictionary<int, Texture2D> textureList = null)
        {
            if (_liveStatus == LiveSelectParty.eLiveStatus.Medley || _liveStatus == LiveSelectParty.eLiveStatus.Tour)
            {
                _friendLeaderSkillFrame.SetActive(false);
                _supporterRibbonIcon.gameObject.SetActive(false);
                _supporterCard.mainTexture = textureList[0];
                _supporterLeaderSkillLabel.text = MasterDataManager.instance.masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_MEDLEY_GUEST_EXPLAIN);
            }
            else
            {
                TempData.LiveTempData.SupporterInfo supporterInformation = TempData.instance.liveTemp._selectSupporterInfo;

                // Loads the supporter's card texture through the CARD_NAME path built from its
                // card id.
                _supporterCard.mainTexture = ResourcesManager.instance.LoadObject(string.Format(CARD_NAME, supporterInformation.cardData.GetCardId())) as Texture2D;

                if (supporterInformation.cardData.leaderSkillData != null)
                {
                    _supporterLeaderSkillLabel.text = (string)supporterInformation.cardData.leaderSkillData.GetExplain();
                }
                else
                {
                    _supporterLeaderSkillLabel.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0064);
                }

                // A friend supporter gets the friend ribbon and any other supporter gets the guest
                // ribbon.
                if (supporterInformation.friendFlag)
                {
                    NGUISurpport.ChangeSprite(_supporterRibbonIcon, ICON_FRIEND_RIBBON_NAME, true);
                }
                else
                {
                    NGUISurpport.ChangeSprite(_supporterRibbonIcon, ICON_GUEST_RIBBON_NAME, true);
                }
            }
        }


        /// <summary>
        /// Exposes child controls so the owner can attach handlers or toggle them.
        /// </summary>
        public StageButton2D GetSupporterMemberButton()
        {
            return _supportMemberButton;
        }

        public SwitchButton GetParameterTabButton()
        {
            return _parameterSwitchButton;
        }

        public GameObject GetCenterSkillObject()
        {
            return _centerSkillObject;
        }

        public GameObject GetParameterObject()
        {
            return _parameterObject;
        }

        /// <summary>
        /// Places the plate off-screen on the right without animating. Status Out also stops the
        /// blink in Update.
        /// </summary>
        public void SetInitAnimePosition()
        {
            _status = ePlateStatus.Out;

            gameObject.transform.localPosition = _rightAnimeStartPos;
        }

        /// <summary>
        /// Places the plate at center with status In and restarts the edit-label fade.
        /// </summary>
        public void SetInitScreenPosition()
        {
            _status = ePlateStatus.In;

            gameObject.transform.localPosition = CENTER_POS;

            SetEditEffectFadeOut();
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        /// <summary>
        /// Appends to the button's onClick list, so repeated calls add more handlers.
        /// </summary>
        public void SetCallBackFuncForSupportButton(EventDelegate callBackDelegate)
        {
            _supportMemberButton.onClick.Add(callBackDelegate);
        }

        /// <summary>
        /// Reports presses with the icon's reported index and a flag that is true only for the
        /// supporter icon. The serial id the icon passes is dropped.
        /// </summary>
        public virtual void SetCardIconCallbackOnPress(System.Action<int, bool> callback)
        {
            for (int i = 0; i < _userCardIcon.Length; i++)
            {
                _userCardIcon[i].CallbackOnPress = (index, serialId) =>
                {
                    callback(index, false);
                };
            }
            _supporterCardIcon.CallbackOnPress = (index,serialId) =>
            {
                callback(index, true);
            };
        }
        /// <summary>
        /// Only member icons get a click handler. The supporter icon keeps whatever it had.
        /// </summary>
        public virtual void SetCardIconCallbackOnClick(System.Action<int> callback)
        {
            for (int i = 0; i < _userCardIcon.Length; i++)
            {
                _userCardIcon[i].CallbackOnClickIndex = index =>
                {
                    callback(index);
                };
            }
        }

        /// <summary>
        /// Slides in from the right. The tween is reset before from/to change and the plate is
        /// activated and moved to the start point first, so the first frame does not show it at its
        /// old position.
        /// </summary>
        public void PlayRightInAnimation()
        {
            _status = ePlateStatus.In;

            _tweenPosition.ResetToBeginning();

            gameObject.SetActive(true);

            gameObject.transform.localPosition = _rightAnimeStartPos;

            _tweenPosition.from = _rightAnimeStartPos;
            _tweenPosition.to = CENTER_POS;

            _tweenPosition.PlayForward();

            SetEditEffectFadeOut();
        }

        /// <summary>
        /// Slides out to the right. The plate stays active; the owner can hide it through
        /// SetAnimeCallBack.
        /// </summary>
        public void PlayRightOutAnimation()
        {
            _status = ePlateStatus.Out;

            _tweenPosition.ResetToBeginning();

            _tweenPosition.to = _rightAnimeStartPos;
            _tweenPosition.from = CENTER_POS;

            _tweenPosition.PlayForward();
        }

        /// <summary>
        /// Same as the right-side entry, starting from the left point.
        /// </summary>
        public void PlayLeftInAnimation()
        {
            _status = ePlateStatus.In;

            _tweenPosition.ResetToBeginning();

            gameObject.SetActive(true);

            gameObject.transform.localPosition = _leftAnimeStartPos;

            _tweenPosition.from = _leftAnimeStartPos;
            _tweenPosition.to = CENTER_POS;

            _tweenPosition.PlayForward();

            SetEditEffectFadeOut();
        }

        /// <summary>
        /// Same as the right-side exit, ending at the left point.
        /// </summary>
        public void PlayLeftOutAnimation()
        {
            _status = ePlateStatus.Out;

            _tweenPosition.ResetToBeginning();

            _tweenPosition.to = _leftAnimeStartPos;
            _tweenPosition.from = CENTER_POS;

            _tweenPosition.PlayForward();
        }

        /// <summary>
        /// Sets the finish callback on the single tween that all four slide animations share.
        /// </summary>
        public void SetAnimeCallBack(EventDelegate eventDelegate)
        {
            _tweenPosition.SetOnFinished(eventDelegate);
        }

        /// <summary>
        /// Called from the tab switch. Pressing the tab that is already shown does nothing.
        /// </summary>
        private void PushSwitchButton(eParameterStatus parameterStatus)
        {
            if (_nowParameterStatus == parameterStatus)
            {

                return;
            }

            SetParameterTab(parameterStatus);
        }

        public void SetParameterTab(eParameterStatus parameterStatus)
        {
            // The status field and the switch index are updated together, and only when the switch
            // shows a different index.
            if (_parameterSwitchButton.activeIndex != (int)parameterStatus)
            {
                _nowParameterStatus = parameterStatus;
                _parameterSwitchButton.activeIndex = (int)parameterStatus;
            }

            // Restarts the blink from full alpha so every tab change shows the marker fully at
            // first.
            if (_isOverParameter)
            {
                _animeTimer = 0.0f;
                _fadeStatus = eFadeStatus.Wait;

                Color color = _parameterOverWidget.color;
                color.a = NOT_FULL_EFFECT_VISIABLE;
                _parameterOverWidget.color = color;
            }

            if (parameterStatus == eParameterStatus.Total)
            {
                _totalParameterGameObject.SetActive(true);
                _detailParameterGameObject.SetActive(false);
            }
            else
            {
                _totalParameterGameObject.SetActive(false);
                _detailParameterGameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Alpha is time divided by 0.4, so 0.1 seconds gives 0.25. The object is switched off and
        /// on, which leaves the marker active.
        /// </summary>
        private void SetOverObjectFadeIn(float time)
        {
            Color color = _parameterOverWidget.color;
            color.a = time / PARAMETER_OVER_FADE_TIME;
            _parameterOverWidget.color = color;

            _parameterOverWidget.gameObject.SetActive(false);
            _parameterOverWidget.gameObject.SetActive(true);
        }

        /// <summary>
        /// Alpha is 1 minus time/0.4, so 0.1 seconds gives 0.75.
        /// </summary>
        private void SetOverObjectFadeOut(float time)
        {
            Color color = _parameterOverWidget.color;
            color.a = 1.0f - (time / PARAMETER_OVER_FADE_TIME);
            _parameterOverWidget.color = color;

            _parameterOverWidget.gameObject.SetActive(false);
            _parameterOverWidget.gameObject.SetActive(true);
        }

        /// <summary>
        /// For the two attribute-changing leader skills, the card's attribute replaces the
        /// attribute of the first three slots or of all six. Other skill types, a null card or a
        /// card without a skill leave the slots unchanged.
        /// </summary>
        private void SetAttributeLeaderSkill(WorkCardData.CardData cardData)
        {
            int editTarget = 0;

            if (cardData == null || cardData.leaderSkillData == null)
            {
                return;
            }

            if ((int)cardData.leaderSkillData.GetSkillType() == (int)WorkLeaderData.eSkillType.ATTRIBUTE_HIT_CONDITION_SKILL)
            {
                editTarget = 3;
            }
            else if ((int)cardData.leaderSkillData.GetSkillType() == (int)WorkLeaderData.eSkillType.ATTRIBUTE_ALL_INCREMENT_OF_PARAM_SKILL)
            {
                editTarget = 6;
            }
            else
            {
                return;
            }

            for (int j = 0; j < editTarget; j++)
            {
                _characterParams[j].attribute = (int)cardData.GetAttribute();
            }
        }

        /// <summary>
        /// Applies a ratio leader skill when the party meets its cute, cool and passion counts. The
        /// skill's up value is added to the matching scales of every slot with the target
        /// attribute, or of every slot when the target is ALL.
        /// </summary>
        private void SetParamLeaderSkill(WorkCardData.CardData cardData)
        {
            if (cardData == null || cardData.leaderSkillData == null)
            {
                return;
            }

            int needCute = (int)cardData.leaderSkillData.GetNeedCute();
            int needCool = (int)cardData.leaderSkillData.GetNeedCool();
            int needPassion = (int)cardData.leaderSkillData.GetNeedPassion();

            // When slot 5's attribute is 0, a requirement of exactly 6 is lowered to 5. Only the
            // first one found, in the order cute, cool, passion, is lowered.
            if (_characterParams[5].attribute == 0)
            {
                if (needCute == 6)
                {
                    needCute -= 1;
                }
                else if (needCool == 6)
                {
                    needCool -= 1;
                }
                else if (needPassion == 6)
                {
                    needPassion -= 1;
                }
            }

            // Continues only when every attribute count meets its requirement; otherwise it
            // returns without changes.
            if ((_attributeNumArray[(int)GameDefine.eAttributeType.CUTE] >= needCute) &&
             (_attributeNumArray[(int)GameDefine.eAttributeType.COOL] >= needCool) &&
             (_attributeNumArray[(int)GameDefine.eAttributeType.PASSION] >= needPassion))
            {
            }
            else
            {
                return;
            }

            // Only the all-ratio skill type changes scales. An Hp target changes hpScale alone,
            // and AllParam raises vocal, dance and visual together.
            if ((int)cardData.leaderSkillData.GetSkillType() == (int)WorkLeaderData.eSkillType.ALL_RATIO_INCREMENT_OF_PARAM_SKILL)
            {
                for (int j = 0; j < 6; j++)
                {
                    if (_characterParams[j].attribute == (byte)cardData.leaderSkillData.GetTargetAttribute() || (byte)cardData.leaderSkillData.GetTargetAttribute() == (int)GameDefine.eAttributeType.ALL)
                    {
                        switch ((GameDefine.eLeaderSkillTargetParam)(int)cardData.leaderSkillData.GetTargetParam())
                        {
                            case GameDefine.eLeaderSkillTargetParam.Hp:
                                _characterParams[j].hpScale += (int)cardData.leaderSkillData.GetUpValue();
                                break;
                            case GameDefine.eLeaderSkillTargetParam.Vocal:
                                _characterParams[j].vocalScale += (int)cardData.leaderSkillData.GetUpValue();
                                break;
                            case GameDefine.eLeaderSkillTargetParam.Dance:
                                _characterParams[j].danceScale += (int)cardData.leaderSkillData.GetUpValue();
                                break;
                            case GameDefine.eLeaderSkillTargetParam.Visual:
                                _characterParams[j].visualScalel += (int)cardData.leaderSkillData.GetUpValue();
                                break;
                            case GameDefine.eLeaderSkillTargetParam.AllParam:
                                _characterParams[j].vocalScale += (int)cardData.leaderSkillData.GetUpValue();
                                _characterParams[j].danceScale += (int)cardData.leaderSkillData.GetUpValue();
                                _characterParams[j].visualScalel += (int)cardData.leaderSkillData.GetUpValue();
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the edit-effect label at full alpha and fades it out after a delay. Normal plates
        /// then run FinishTween. Other plate types set the not-full text right away. A recommended
        /// medley party skips the label entirely.
        /// </summary>
        public void SetEditEffectFadeOut()
        {
            if (_liveStatus == LiveSelectParty.eLiveStatus.Medley && _isRecommend)
            {
                FinishTween();
                _editEffect.gameObject.SetActive(false);
            }
            else
            {
                if (_editTexture == null)
                {
                    _editTexture = _editEffect.GetComponent<UIWidget>();
                }

                _editEffect.gameObject.SetActive(true);

                _editTexture.alpha = EDIT_EFFECT_VISIABLE;

                // TweenAlpha.Begin starts a 0.65-second fade to 0. The delay and the explicit from
                // value of 1 are set after it.
                TweenAlpha tween = TweenAlpha.Begin(_editEffect.gameObject, EDIT_EFFECT_FADEOUT_DURATION, EDIT_EFFECT_UNVISIABLE );
                tween.delay = EDIT_EFFECT_FADEOUT_DELAY;
                tween.from = EDIT_EFFECT_VISIABLE;

                if (_plateType == ePlateType.Normal)
                {
                    // Created here if Init has not made it yet. It is passed to NGUI's
                    // SetOnFinished, which calls FinishTween by name.
                    if (_finishTween == null)
                    {
                        _finishTween = new EventDelegate(this, "FinishTween");
                    }
                    tween.SetOnFinished(_finishTween);
                }
                else
                {
                    if (_isMax)
                    {
                        _notFullMemberText.gameObject.SetActive(false);
                    }
                    else
                    {
                        _notFullMemberText.alpha = NOT_FULL_EFFECT_VISIABLE;

                        _notFullMemberText.gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// A zero-length tween, which sets the edit label straight to full alpha.
        /// </summary>
        public void SetEditEffectFadeIn()
        {
            TweenAlpha tween = TweenAlpha.Begin(_editEffect.gameObject, 0, EDIT_EFFECT_VISIABLE);
        }

        /// <summary>
        /// Shown on its own name when the edit-label fade ends, and also called directly. A full
        /// unit hides the not-full text. Otherwise the text is shown and fades up from 0.4 to 1.0.
        /// </summary>
        public void FinishTween()
        {
            if (_isMax)
            {
                _notFullMemberText.gameObject.SetActive(false);
            }
            else
            {
                if (_notFullTexture == null)
                {
                    _notFullTexture = _notFullMemberText.GetComponent<UIWidget>();
                }

                if (_notFullTexture != null)
                {
                    _notFullTexture.alpha = NOT_FULL_EFFECT_UNVISIABLE;

                    TweenAlpha tween = TweenAlpha.Begin(_notFullMemberText.gameObject, NOT_FULL_EFFECT_FADEOUT_DURATION, NOT_FULL_EFFECT_VISIABLE);
                    tween.from = NOT_FULL_EFFECT_UNVISIABLE;
                }

                _notFullMemberText.gameObject.SetActive(true);

            }
        }

        /// <summary>
        /// Shifts the edit-effect label by the given offset for subclasses. It does nothing when no
        /// label is assigned.
        /// </summary>
        protected void MoveEditEffect(Vector3 move)
        {
            if (_editEffect == null)
            {
                return;
            }

            _editEffect.transform.localPosition += move;
        }
    }
}
