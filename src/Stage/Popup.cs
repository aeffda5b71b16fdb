/*
 * Runs a modal dialog built from a scaled popup node, up to three buttons and a container for
 * extra content. Open fills the buttons from _buttonType through SetButton and applies any
 * one-shot sound overrides. It then fires the BEFORE_OPEN callback, turns the button colliders off
 * and starts a scale-up that Update advances each frame until OnFinishOpen turns the colliders
 * back on and fires AFTER_OPEN. Close is accepted only once the popup is fully open; it plays the
 * same scale in reverse, after which OnFinishClose hides the root and fires AFTER_CLOSE. Callbacks
 * are kept per timing in dictionaries and stay registered across openings until they are replaced
 * or removed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
    /// <summary>
    /// The serialized references below are read by Open, SetButton and the layout code without null
    /// checks, so the prefab has to assign each of them before the first Open.
    /// </summary>
    public class Popup : MonoBehaviour
    {
        /// <summary>
        /// Callback that receives the object array stored beside it in _callbackParamDatas; that
        /// array arrives as the obj parameter, so new object[]{ 3, "a" } is seen as obj[0] == 3 and
        /// obj[1] == "a".
        /// </summary>
        public delegate void CallbackFuncWithParams(params object[] obj);
        /// <summary>
        /// Callback with no arguments; at each timing the invocation code checks this kind first,
        /// before the with-params kind.
        /// </summary>
        public delegate void CallbackFuncWithoutParams();

        /// <summary>
        /// Phase of the scale animation that Update advances; while it is None, Update returns at
        /// once and writes no scale, so the popup keeps whatever scale the last frame left.
        /// </summary>
        private enum eAnimeState
        {
            None,
            Open,
            Close
        }

        // ボタンの位置は中央に配置

        // BUTTON_OFFSET: ボタン同士の距離(複数の場合のみ使用)

        /** ボタンサイズ */
        private const int BUTTON_HEIGHT = 64;
        /// <summary>
        /// BUTTON_WIDTH and BUTTON_OFFSET feed the centring arithmetic in SetButton(ButtonData);
        /// for example, one button on a 536-wide popup starts (536 - 152) / 2 = 192 units from the
        /// left edge.
        /// </summary>
        private const int BUTTON_WIDTH = 152;
        /// <summary>
        /// The width property and the button layout both choose between these two widths from
        /// _popupSize, so changing one value moves both the reported width and the button
        /// positions.
        /// </summary>
        private const int POPUP_L_WIDTH = 904;
        private const int POPUP_S_WIDTH = 536;
        /// <summary>
        /// With two buttons this gap is split evenly around the popup's centre, 8 units on each
        /// side; with three it separates the centred middle button from each neighbour.
        /// </summary>
        private const int BUTTON_OFFSET = 16;

        /// <summary>
        /// Update feeds timer values from 0 up to ANIME_TIME into _animeCurveScale, whose keys run
        /// from time 0 to time 0.1, so this value and the last key time have to change together for
        /// the popup to reach exactly full scale at the end.
        /// </summary>
        private const float ANIME_TIME = 0.1f;

        /// <summary>
        /// Each constant names a StaticText id for a button label. The switch in SetButton writes
        /// ids straight from StaticText.TextId rather than through these names, so editing a
        /// constant here does not change what any button shows.
        /// </summary>
        private const StaticText.TextId OK = StaticText.TextId.Common0006;
        private const StaticText.TextId CLOSE = StaticText.TextId.Common0007;
        private const StaticText.TextId CANCEL = StaticText.TextId.Common0004;
        private const StaticText.TextId YES = StaticText.TextId.Common0001;
        private const StaticText.TextId NO = StaticText.TextId.Common0002;
        private const StaticText.TextId DECIDE = StaticText.TextId.Common0003;
        private const StaticText.TextId RETRY = StaticText.TextId.Common0116;
        private const StaticText.TextId SKIP = StaticText.TextId.Live0029;
        private const StaticText.TextId SEARCH = StaticText.TextId.Common0106;
        private const StaticText.TextId PURCHASE = StaticText.TextId.Common0107;
        private const StaticText.TextId LIVE = StaticText.TextId.Common0108;
        private const StaticText.TextId EVENTLIVE = StaticText.TextId.Common0158;
        private const StaticText.TextId EVENTTOP = StaticText.TextId.Common0159;
        private const StaticText.TextId CONFIRMRELEASE = StaticText.TextId.Story0074;
        private const StaticText.TextId COMMU = StaticText.TextId.Common0142;
        private const StaticText.TextId CHANGE = StaticText.TextId.Common0109;
        private const StaticText.TextId USE = StaticText.TextId.Common0110;
        private const StaticText.TextId ITEM = StaticText.TextId.Common0111;
        private const StaticText.TextId JEWEL = StaticText.TextId.Common0112;
        /// <summary>
        /// Shares its id with PURCHASE, and SetButton(ButtonData) gives this id tighter letter
        /// spacing on its label.
        /// </summary>
        private const StaticText.TextId BUYJEWEL = StaticText.TextId.Common0107;
        private const StaticText.TextId GACHA = StaticText.TextId.Common0113;
        private const StaticText.TextId EXTEND = StaticText.TextId.Shop0004;
        private const StaticText.TextId LESSON = StaticText.TextId.Idle0003;
        private const StaticText.TextId INTERRUPT = StaticText.TextId.Live0005;
        private const StaticText.TextId SUSPEND = StaticText.TextId.Live0003;
        private const StaticText.TextId BACK = StaticText.TextId.Common0008;
        private const StaticText.TextId RETIRE = StaticText.TextId.Live0015;
        private const StaticText.TextId REGIST = StaticText.TextId.Common0114;
        /// <summary>
        /// Same id as BACK.
        /// </summary>
        private const StaticText.TextId RETURN = StaticText.TextId.Common0008;
        private const StaticText.TextId USEREPEAT = StaticText.TextId.Common0115;
        private const StaticText.TextId APPROVAL = StaticText.TextId.Friend0004;
        private const StaticText.TextId DENIAL = StaticText.TextId.Friend0005;
        private const StaticText.TextId NEXT = StaticText.TextId.Common0092;
        private const StaticText.TextId QUIT = StaticText.TextId.Common0117;
        private const StaticText.TextId HOME = StaticText.TextId.Common0118;
        private const StaticText.TextId TITLE = StaticText.TextId.Common0119;
        private const StaticText.TextId DISAGREE = StaticText.TextId.Common0120;
        private const StaticText.TextId AGREE = StaticText.TextId.Common0121;
        private const StaticText.TextId APP_QUIT = StaticText.TextId.Common0122;
        private const StaticText.TextId OFFICIAL_PAGE = StaticText.TextId.Common0123;
        private const StaticText.TextId INFO_WEB = StaticText.TextId.Common0155;
        private const StaticText.TextId EVOLUTION = StaticText.TextId.Story0055;
        private const StaticText.TextId SET = StaticText.TextId.Common0145;
        private const StaticText.TextId LATER = StaticText.TextId.Common0146;
        private const StaticText.TextId LANDALIN_PAGE = StaticText.TextId.Common0148;
        private const StaticText.TextId PLAY_TEASER_1 = StaticText.TextId.Common0153;
        private const StaticText.TextId PLAY_TEASER_2 = StaticText.TextId.Common0154;
        private const StaticText.TextId ALL_SELECT = StaticText.TextId.Menu0023;
        private const StaticText.TextId DELETE = StaticText.TextId.Menu0034;
        private const StaticText.TextId DOWNLOAD = StaticText.TextId.Menu0035;
        private const StaticText.TextId VOICE_OFF = StaticText.TextId.Story0065;
        private const StaticText.TextId VOICE_ON = StaticText.TextId.Story0066;
        private const StaticText.TextId TRADE = StaticText.TextId.Common0156;
        private const StaticText.TextId SCOUT = StaticText.TextId.Common0157;
        private const StaticText.TextId CHALLENGE = StaticText.TextId.Mission0019;
        private const StaticText.TextId BUY = StaticText.TextId.Shop0015;
        private const StaticText.TextId DIFFICULTY_SELECT = StaticText.TextId.LiveSelect0140;
        private const StaticText.TextId REHEARSAL = StaticText.TextId.LiveSelect0141;
        private const StaticText.TextId CONFIRM = StaticText.TextId.Common0160;
        private const StaticText.TextId LIVE_START = StaticText.TextId.LiveSelect0021;
        private const StaticText.TextId PRESENT = StaticText.TextId.Mission0042;
        private const StaticText.TextId P_RANK_PAGE = StaticText.TextId.ProducerRank0004;
        private const StaticText.TextId ROOM_SHOP_BUY = StaticText.TextId.Room0068;
        private const StaticText.TextId ROOM_SHOP_BUY_CONTINUE = StaticText.TextId.Room0177;
        private const StaticText.TextId CARD_STORAGE = StaticText.TextId.Shop0088;
        private const StaticText.TextId SEND = StaticText.TextId.Common0174;
        private const StaticText.TextId CONDITION_DECIDE = StaticText.TextId.LiveSelect0161;
        private const StaticText.TextId MYSET_SAVE = StaticText.TextId.Room0200;
        private const StaticText.TextId MYSET_OVERWRITE = StaticText.TextId.Room0181;
        private const StaticText.TextId ROOMITEM = StaticText.TextId.Room0185;
        private const StaticText.TextId IDOLEDIT = StaticText.TextId.DressShop009;
        private const StaticText.TextId NONE = StaticText.TextId.None;

        /// <summary>
        /// SetButton(ButtonData) assigns these names to a button's normalSprite and pressedSprite
        /// according to its eButtonVisibleType; each normal sprite is paired with its pressed
        /// variant.
        /// </summary>
        private const string WHITE_BUTTON_NORMAL = "button_white_05";
        private const string WHITE_BUTTON_PRESSED = "button_white_05_black";
        private const string WHITE_STAR_BUTTON_NORMAL = "button_white_star_02";
        private const string WHITE_STAR_BUTTON_PRESSED = "button_white_star_02_black";
        private const string RED_BUTTON_NORMAL = "button_red_star_03";
        private const string RED_BUTTON_PRESSED = "button_red_star_03_black";

        /// <summary>
        /// Indexes into _buttons. MAX equals the three slots the array is created with, and the
        /// methods taking an eButtonIndex cast it straight to an array index, so passing MAX itself
        /// falls outside the array.
        /// </summary>
        public enum eButtonIndex
        {
            FIRST,
            SECOND,
            THIRD,
            MAX
        }

        /// <summary>
        /// Chooses the button set that SetButton fills. Names list the labels but not always in
        /// slot order: OK_CANCEL puts the Common0004 text in slot 0 and Common0006 in slot 1. NONE
        /// has no case in SetButton and reaches its default branch.
        /// </summary>
        public enum eButtonType
        {
            NONE,
            MAINTENANCE_CLOSE,
            MAINTENANCE_TITLE,
            MAINTENANCE_HOME,
            MAINTENANCE_CLOSE_INFO,
            MAINTENANCE_TITLE_INFO,
            MAINTENANCE_HOME_INFO,
            OK,
            DECIDE,
            CLOSE,
            CANCEL,
            RETURN,
            TITLE,
            HOME,
            APP_QUIT,
            EVENTTOP,
            OK_CANCEL,
            OK_RETURN,
            YES_NO,
            YES_NO_WHITE_STAR,
            DECIDE_CANCEL,
            RETRY_CANCEL,
            RETRY_TITLE,
            SKIP_CANCEL,
            SEARCH_CANCEL,
            PURCHASE_CANCEL,
            LIVE_OK,
            COMMU_CLOSE,
            CHANGE_CANCEL,
            DISABLECHANGE_CANCEL,
            LIVE_CLOSE,
            LIVE_CANCEL,
            EVENTTOP_CLOSE,
            EVENTLIVE_CLOSE,
            CONFIRMRELEASESTORY_CLOSE,
            USE_CANCEL,
            GACHA_CANCEL,
            INTERRUPT_BACK,
            SUSPEND_BACK,
            RETIRE_NO,
            RETIRE_JEWEL,
            NO_JEWEL,
            BUYJEWEL_CANCEL,
            REGIST_CANCEL,
            USEREPEAT_CLOSE,
            APPROVAL_DENIAL,
            CLOSE_NEXT,
            CANCEL_QUIT,
            TUTORIAL_AGREE,
            EVOLUTION_CLOSE,
            LESSON_CANCEL,
            SET_LATER,
            CLOSE_BNIDSITE,
            TRADE_CANCEL,
            SCOUT_CANCEL,
            CHALLENGE_CLOSE,
            BUY_CANCEL,
            DIFFICULTYSELECT_CANCEL,
            REHEARSAL_CANCEL,
            CONFIRM_CANCEL,
            LIVESTART_CANCEL,
            PRESENT_CLOSE,
            PRANKPAGE_CLOSE,
            TOURSETTING_CLOSE,
            DECIDE_CLOSE,
            CARDSTORAGE_CLOSE,
            SEND_CANCEL,
            CONDITION_DECIDE_CANCEL,
            NONE_NONE,
            MYSET_SAVE_CANCEL,
            MYSET_OVERWRITE_CANCEL,
            ROOMITEM_CANCEL,
            IDOLEDIT_CLOSE,
            ITEM_JEWEL_CANCEL,
            LESSON_EXTEND_CANCEL,
            ATAPON_TEASER,
            CANCEL_SELECT_DELETE,
            CANCEL_SELECT_DOWNLOAD,
            CLOSE_VCOFF_VCON,
            ROOM_ITEM_BUY_CONFIRM
        }

		/// <summary>
		/// Keys for the three callback dictionaries; a timing holds at most one callback, because
		/// every registration first removes the existing entry for its timing.
		/// </summary>
		public enum eCallbackTiming
		{
			AFTER_CLOSE,		// ポップアップを閉じた後に処理を行う時使用
			AFTER_OPEN,			// ポップアップを開いた後に処理を行う時使用
			BEFORE_OPEN,		// ポップアップを開く前に処理を行う時使用
		}
		
		// Popup情報
		[SerializeField]
		private GameObject _popupObject;

		// Popupサイズ定義
		[SerializeField]
		private ePopupSize _popupSize;
		/// <summary>
		/// Picks between POPUP_S_WIDTH and POPUP_L_WIDTH for both the width property and the button
		/// layout.
		/// </summary>
		private enum ePopupSize
		{
			S,
			L
		}
		
        // ボタンの初期化用クラス
        private class ButtonData
        {
            /// <summary>
            /// One entry per button slot, indexed like _buttons; every case in SetButton supplies
            /// three entries, so SetButton(ButtonData) visits all three slots.
            /// </summary>
            private eButtonVisibleType[] _buttonVisibleType;
            public eButtonVisibleType[] buttonVisibleType
            {
                get { return _buttonVisibleType; }
                set { _buttonVisibleType = value; }
            }
            /// <summary>
            /// Label ids for the visible slots only. Cases with one visible button supply a
            /// one-element array, which is enough because SetButton(ButtonData) reads text[i] only
            /// for slots that are not VISIBLE_FALSE, and in every case the hidden slots come after
            /// the visible ones.
            /// </summary>
            private StaticText.TextId[] _text;
            public StaticText.TextId[] text
            {
                get { return _text; }
                set { _text = value; }
            }

            private int _anchorLeft;
            public int anchorLeft
            {
                get { return _anchorLeft; }
                set { _anchorLeft = value; }
            }

            private int _anchorRight;
            public int anchorRight
            {
                get { return _anchorRight; }
                set { _anchorRight = value; }
            }

            private int _anchorBottom;
            public int anchorBottom
            {
                get { return _anchorBottom; }
                set { _anchorBottom = value; }
            }

            /// <summary>
            /// Optional per-slot label scale. When present it needs an entry for each visible slot;
            /// the delete and download cases narrow the third label to 0.95 of its width and leave
            /// the other two at unit scale.
            /// </summary>
            private Vector3[] _labelSize;
            public Vector3[] labelSize
            {
                get { return _labelSize; }
                set { _labelSize = value; }
            }
        }

		// ボタンを表示するか
        private enum eButtonVisibleType
		{
			/// <summary>
			/// VISIBLE_FALSE deactivates the slot's button and keeps it out of the button count and
			/// out of SetEnableAllButton; the other three values pick the sprite pair and the text
			/// style.
			/// </summary>
			VISIBLE_FALSE,		// 非表示
            RED,
            WHITE,
            WHITE_STAR
		}

		/// <summary>
		/// The three button slots. SetButton(ButtonData) finds slot i's label under the path
		/// Popup/Button/Button{i+1}/TextLabel, so the order here has to match those child names:
		/// slot 0 is Button1.
		/// </summary>
		[SerializeField]
		private GameObject[]				_buttons = new GameObject[3];
		// コールバック情報
		private Dictionary<eCallbackTiming, CallbackFuncWithoutParams> _callbackFancWithoutParamsDatas = new Dictionary<eCallbackTiming, CallbackFuncWithoutParams>();
		/// <summary>
		/// With-params callbacks, stored beside their argument arrays in _callbackParamDatas; a
		/// callback here fires only if an argument entry also exists for the same timing.
		/// </summary>
		private Dictionary<eCallbackTiming, CallbackFuncWithParams> _callbackFancWithParamsDatas = new Dictionary<eCallbackTiming, CallbackFuncWithParams>();
		/// <summary>
		/// Argument arrays for the with-params callbacks. RemoveCallbackFunc leaves these entries
		/// in place, and a later with-params registration replaces the array for its timing.
		/// </summary>
		private Dictionary<eCallbackTiming, object[]> _callbackParamDatas = new Dictionary<eCallbackTiming, object[]>();
		
		// 子データ
		private Dictionary<int, GameObject> _childrenDatas = new Dictionary<int, GameObject>();
		
		// ポップアップ用のアニメーションカーブ
		private readonly AnimationCurve _animeCurveScale = new AnimationCurve(
			new Keyframe(0.0f, 0.0f),
			new Keyframe(0.1f, 1f)
		);		// 拡大処理

		// フラグ関連
        private bool _activeFlag = false;	// popupがアクティブかどうか
		/// <summary>
		/// _activeFlag is set at the start of Open and cleared in OnFinishClose, so it refuses a
		/// second Open for the whole span from opening to fully closed. _openFlag is true only
		/// between OnFinishOpen and OnFinishClose, and Close needs it through IsCanClose.
		/// </summary>
		private bool _openFlag = false;	// 開き切っているかどうか

		// タイマー
		private float _animeTimer = 0.0f;
		
        /// <summary>
        /// The node that the scale animation and SetPosition act on, and whose sprite SetHeight
        /// resizes.
        /// </summary>
        public GameObject popupObject {
            get { return this._popupObject; }
        }
		
		// 状態
		private eAnimeState _animeState = eAnimeState.None;

		/// <summary>
		/// Popup height in UI units. SetHeight sizes the background sprite to it, truncated to int
		/// so 300.7 becomes 300, and the button anchor uses it to keep the button row 32 units
		/// above the bottom edge. Set it before Open so both agree.
		/// </summary>
		private float _height;
		public float height {
			get {
				return _height;
			}
			set {
				_height = value;
			}
		}

        /// <summary>
        /// Reports the width for the serialized size, 536 for S and 904 for L; an enum value
        /// outside those two cases would return 0.
        /// </summary>
        public float width
        {
            get
            {
                float width = 0;
                switch (_popupSize)
                {
                    case ePopupSize.S:
                        width = POPUP_S_WIDTH;
                        break;
                    case ePopupSize.L:
                        width = POPUP_L_WIDTH;
                        break;
                }
                return width;
            }
        }


        /// <summary>
        /// Parent for content added with AddChild; RemoveChild and SetActiveALLChildren act on
        /// every child under it, whether or not it was added with a key.
        /// </summary>
        [SerializeField]
        private GameObject _baseNode;

        /// <summary>
        /// Root that Open, OnFinishOpen and OnFinishClose switch on and off; SetDepth and
        /// SetSortOrder change the UIPanel it carries.
        /// </summary>
        [SerializeField]
        private GameObject _popupRoot;

        // Button情報
        [SerializeField]
        private eButtonType _buttonType;

        /// <summary>
        /// SetButton reads this on each Open, so a new value takes effect at the next Open.
        /// </summary>
        public eButtonType buttonType
        {
            get { return _buttonType; }
            set { _buttonType = value; }
        }

        /// <summary>
        /// Only its onFinished list is touched here, and Open and Close both clear it, so listeners
        /// added to it beforehand are dropped; the scale seen here is written by Update through
        /// SetAnimePopupScale.
        /// </summary>
        [SerializeField]
        private TweenScale _popupScale;
        [SerializeField]
        private GameObject _mask;

        /// <summary>
        /// One-shot sound overrides for slots 0 to 2. Open copies a value other than None onto the
        /// slot's button after SetButton has set the default sound, then resets the field to None
        /// so the override covers a single opening.
        /// </summary>
        private SoundDefine.eSeId _firstButtonSeId;
        private SoundDefine.eSeId _secondButtonSeId;
        private SoundDefine.eSeId _thirdButtonSeId;

        public SoundDefine.eSeId firstButtonSeId
        {
            set { this._firstButtonSeId = value; }
        }
        public SoundDefine.eSeId secondButtonSeId
        {
            set { this._secondButtonSeId = value; }
        }
        public SoundDefine.eSeId thirdButtonSeId
        {
            set { this._thirdButtonSeId = value; }
        }

        /// <summary>
        /// Holds the slot layout from the last SetButton call; SetEnableAllButton reads its
        /// buttonVisibleType, so collider toggling follows the most recent layout.
        /// </summary>
        private ButtonData _buttonData = new ButtonData();

        /// <summary>
        /// Advances the scale animation once per frame. Opening samples the curve at the elapsed
        /// time and closing samples it at the time remaining, so closing plays the same curve
        /// backwards. With 0.04-second frames, opening samples 0.04 and 0.08, then at 0.12 clamps
        /// to 0.1 and finishes; closing samples 0.06 and 0.02, then writes 0 and finishes.
        /// </summary>
        private void Update()
        {
            if (_animeState == eAnimeState.None)
            {
                return;
            }

            _animeTimer += Time.deltaTime;

            // アニメーション(大きくなったり小さくなったり)
            if (_animeState == eAnimeState.Open)
            {
                // Clamping to ANIME_TIME on the last frame writes the curve's end value, so the
                // popup lands at full scale even when a long frame overshoots the animation time.
                if (_animeTimer >= ANIME_TIME)
                {
                    SetAnimePopupScale(ANIME_TIME);
                    OnFinishOpen();
                }
                else
                {
                    SetAnimePopupScale(_animeTimer);
                }
            }
            else if (_animeState == eAnimeState.Close)
            {
                // Same test as _animeTimer >= ANIME_TIME; the final frame writes scale 0 before
                // OnFinishClose hides the root.
                if (ANIME_TIME - _animeTimer <= 0)
                {
                    SetAnimePopupScale(0.0f);
                    OnFinishClose();
                }
                else
                {
                    SetAnimePopupScale(ANIME_TIME - _animeTimer);
                }
            }
        }

        /// <summary>
        /// ポップアップを開く
        /// </summary>
        public virtual void Open()
        {
            // A popup that is open, opening or still closing is left as it is;
            // ForceSetActiveFlag(false) clears this guard from outside.
            if (_activeFlag)
            {
                // 既に開いているので処理しない
                return;
            }

            // Set before the BEFORE_OPEN callback runs, so a call to Open from inside that
            // callback is refused by the guard above.
            _activeFlag = true;
            _animeTimer = 0.0f;

            // コールバックを削除
            _popupScale.onFinished.Clear();
            // Deactivating and reactivating the root makes Unity run OnDisable and OnEnable on its
            // components for this opening, and it also shows a root that OnFinishClose left
            // inactive.
            _popupRoot.SetActive(false);
            _popupRoot.SetActive(true);

			SetHeight();
            // SetButton assigns each button's default sound, so the one-shot overrides below must
            // come after it or they would be overwritten.
            SetButton();

            // For example, setting firstButtonSeId before Open gives slot 0 that sound for this
            // opening; the field is then reset, so the next Open keeps whatever SetButton assigns.
            if (_firstButtonSeId != SoundDefine.eSeId.None)
            {
                _buttons[0].GetComponent<StageButton2D>()._seId = _firstButtonSeId;
                _firstButtonSeId = SoundDefine.eSeId.None;
            }
            if (_secondButtonSeId != SoundDefine.eSeId.None)
            {
                _buttons[1].GetComponent<StageButton2D>()._seId = _secondButtonSeId;
                _secondButtonSeId = SoundDefine.eSeId.None;
            }
            if (_thirdButtonSeId != SoundDefine.eSeId.None)
            {
                _buttons[2].GetComponent<StageButton2D>()._seId = _thirdButtonSeId;
                _thirdButtonSeId = SoundDefine.eSeId.None;
            }

            // 開く前の処理コール
			if (_callbackFancWithoutParamsDatas.ContainsKey(eCallbackTiming.BEFORE_OPEN)) {
				// Only one BEFORE_OPEN callback runs: the no-argument kind is checked first, and
				// the with-params kind also needs an argument entry. AFTER_OPEN and AFTER_CLOSE
				// follow the same rule.
				_callbackFancWithoutParamsDatas[eCallbackTiming.BEFORE_OPEN]();
			} else if (_callbackFancWithParamsDatas.ContainsKey(eCallbackTiming.BEFORE_OPEN) && _callbackParamDatas.ContainsKey(eCallbackTiming.BEFORE_OPEN)) {
				_callbackFancWithParamsDatas[eCallbackTiming.BEFORE_OPEN](_callbackParamDatas[eCallbackTiming.BEFORE_OPEN]);
			}
			
            // Colliders stay off for the whole scale-up, so taps on a popup that is still growing
            // do not reach its buttons; OnFinishOpen turns them back on.
            SetEnableAllButton(false);
			
            _animeState = eAnimeState.Open;
            // Writing scale 0 here means the popup does not appear at its previous scale during
            // the frame before Update first runs.
            SetAnimePopupScale(0.0f);
        }
		
		/// <summary>
		/// Called by Update when the open animation ends. Toggling _popupRoot again reruns OnEnable
		/// on its components now that the popup is at full scale, and AFTER_OPEN runs with the
		/// buttons already tappable.
		/// </summary>
		private void OnFinishOpen()
		{
			_animeState = eAnimeState.None;
			_openFlag = true;
			SetEnableAllButton(true);
            _popupRoot.gameObject.SetActive(false);
            _popupRoot.gameObject.SetActive(true);

			// 開き切った時の処理コール
			if (_callbackFancWithoutParamsDatas.ContainsKey(eCallbackTiming.AFTER_OPEN)) {
				_callbackFancWithoutParamsDatas[eCallbackTiming.AFTER_OPEN]();
			} else if (_callbackFancWithParamsDatas.ContainsKey(eCallbackTiming.AFTER_OPEN) && _callbackParamDatas.ContainsKey(eCallbackTiming.AFTER_OPEN)) {
				_callbackFancWithParamsDatas[eCallbackTiming.AFTER_OPEN](_callbackParamDatas[eCallbackTiming.AFTER_OPEN]);
			}
		}

        /// <summary>
        /// ポップアップを閉じれるかどうかをチェック
        /// </summary>
        public bool IsCanClose()
        {
            // Close is refused before Open and during the open animation. During the close
            // animation _openFlag is still true, so a second Close resets the timer and the popup
            // jumps back to full scale before shrinking again.
            if (_activeFlag == false)
                return false;
            if (_openFlag == false)
                return false;
            return true;
        }

        /// <summary>
        /// Starts the reverse animation only; hiding the root and running AFTER_CLOSE happen in
        /// OnFinishClose once Update has counted ANIME_TIME.
        /// </summary>
        public virtual void Close()
        {
			if (IsCanClose() == false) {
				return;
			}

            // コールバックを削除
            _popupScale.onFinished.Clear();

            // Colliders go off at once so no button can fire again while the popup shrinks.
            SetEnableAllButton(false);
            _animeTimer = 0.0f;
            _animeState = eAnimeState.Close;

            
        }

        /// <summary>
        /// Writes the guard that Open and IsCanClose read without touching the animation or the
        /// root; for example, false lets Open run again on a popup that never finished closing.
        /// </summary>
        public void ForceSetActiveFlag(bool isEnable)
        {
            _activeFlag = isEnable;
        }

        /// <summary>
        /// Starts the close animation without the IsCanClose check, so it also runs during opening;
        /// the popup then jumps to full scale and shrinks, and OnFinishClose still fires
        /// AFTER_CLOSE.
        /// </summary>
        public void ForceClose()
        {
            SetEnableAllButton(false);
            _animeTimer = 0.0f;
            _animeState = eAnimeState.Close;
        }

        /// <summary>
        /// Resets both flags so the next Open is accepted, hides the root, and turns the colliders
        /// back on before running AFTER_CLOSE.
        /// </summary>
        private void OnFinishClose()
        {
            _animeState = eAnimeState.None;
            _openFlag = false;
            _activeFlag = false;
            _popupRoot.SetActive(false);
            SetEnableAllButton(true);
			
			// 閉じた後の処理コール
			if (_callbackFancWithoutParamsDatas.ContainsKey(eCallbackTiming.AFTER_CLOSE)) {
				_callbackFancWithoutParamsDatas[eCallbackTiming.AFTER_CLOSE]();
			} else if (_callbackFancWithParamsDatas.ContainsKey(eCallbackTiming.AFTER_CLOSE) && _callbackParamDatas.ContainsKey(eCallbackTiming.AFTER_CLOSE)) {
				_callbackFancWithParamsDatas[eCallbackTiming.AFTER_CLOSE](_callbackParamDatas[eCallbackTiming.AFTER_CLOSE]);
			}
        }

        /// <summary>
        /// ボタンにコールバックメソッドを割り当てる
        /// </summary>
        /// <param name="index">ボタン番号</param>
        /// <param name="callbackDelegate">コールバック</param>
        public void SetCallbackFuncForButton(eButtonIndex index, EventDelegate callbackDelegate)
        {
            // Clearing onClick first makes this a replacement rather than an addition, so each
            // slot holds one delegate at a time.
            var button2D = _buttons[(int)index].GetComponent<StageButton2D>();
            button2D.onClick.Clear ();
			button2D.onClick.Add(callbackDelegate);
        }

        /// <summary>
        /// ポップアップを閉じた後に呼ばれる処理を登録
        /// </summary>
        /// <param name="callbackFunc">コールバック</param>
        public void SetCallbackFuncAfterClosingPopup(CallbackFuncWithoutParams callbackFunc)
        {
            SetCallbackFuncForTimingAction(eCallbackTiming.AFTER_CLOSE, callbackFunc);
        }

        /// <summary>
        /// Removes the AFTER_CLOSE callback of either kind; its stored argument array stays in
        /// _callbackParamDatas.
        /// </summary>
        public void RemoveCallbackFuncAfterClosingPopup()
        {
            RemoveCallbackFunc(eCallbackTiming.AFTER_CLOSE);
        }

        public void RemoveCallbackFuncAfterOpeningPopup()
        {
            RemoveCallbackFunc(eCallbackTiming.AFTER_OPEN);
        }

		/// <summary>
		/// Replaces any AFTER_OPEN callback, including a with-params one.
		/// </summary>
		public void SetCallbackFuncAfterOpningPopup(CallbackFuncWithoutParams callbackFunc)
		{
	        SetCallbackFuncForTimingAction(eCallbackTiming.AFTER_OPEN, callbackFunc);
		}
		
		public void SetCallbackFuncBeforeOpningPopup(CallbackFuncWithoutParams callbackFunc)
		{
	        SetCallbackFuncForTimingAction(eCallbackTiming.BEFORE_OPEN, callbackFunc);
		}
		
		/// <summary>
		/// RemoveCallbackFunc runs first because Dictionary.Add throws on an existing key; because
		/// it clears both dictionaries, the newest registration of either kind becomes the only one
		/// for that timing.
		/// </summary>
		public void SetCallbackFuncForTimingAction(eCallbackTiming timing, CallbackFuncWithoutParams callbackFunc)
		{
            RemoveCallbackFunc(timing);
			
			// コールバックを登録
			_callbackFancWithoutParamsDatas.Add(timing, callbackFunc);
		}

        /// <summary>
        /// Clears the callback of both kinds for one timing; a timing with nothing registered is
        /// ignored.
        /// </summary>
        private void RemoveCallbackFunc(eCallbackTiming timing)
        {
            if (_callbackFancWithoutParamsDatas.ContainsKey(timing))
            {
                _callbackFancWithoutParamsDatas.Remove(timing);
            }
            if (_callbackFancWithParamsDatas.ContainsKey(timing))
            {
                _callbackFancWithParamsDatas.Remove(timing);
            }
        }

        /// <summary>
        /// Button onClick delegates set by SetCallbackFuncForButton are not touched here.
        /// </summary>
        public void RemoveAllCallbackFunc()
        {
            RemoveCallbackFunc(eCallbackTiming.AFTER_CLOSE);
            RemoveCallbackFunc(eCallbackTiming.AFTER_OPEN);
            RemoveCallbackFunc(eCallbackTiming.BEFORE_OPEN);
        }

		/// <summary>
		/// Stores a callback together with its arguments for one timing and replaces whatever was
		/// registered there; when the timing comes, the callback receives this array as its obj
		/// parameter.
		/// </summary>
		public void SetCallbackFuncForTimingAction(eCallbackTiming timing, CallbackFuncWithParams callbackFunc, object[] callbackParams)
		{
            // いったん削除
            if (_callbackFancWithoutParamsDatas.ContainsKey(timing))
            {
                _callbackFancWithoutParamsDatas.Remove(timing);
            }
            if (_callbackFancWithParamsDatas.ContainsKey(timing))
            {
                _callbackFancWithParamsDatas.Remove(timing);
            }

			// コールバックを登録
			_callbackFancWithParamsDatas.Add(timing, callbackFunc);
            // The older argument array is removed before Add, which would throw on an existing
            // key.
            if (_callbackParamDatas.ContainsKey(timing))
            {
                _callbackParamDatas.Remove(timing);
            }
			_callbackParamDatas.Add(timing, callbackParams);
		}
		
        /// <summary>
        /// ポップアップ上のボタンをタップ可能にする
        /// </summary>
        /// <param name="index"></param>
        /// <param name="flg"></param>
        public void SetEnabledButton(eButtonIndex index, bool flg)
        {
            // Acts on the StageButton2D component of the slot; the DISABLECHANGE_CANCEL case in
            // SetButton uses the same property to lock slot 1.
            var button2D = _buttons[(int)index].GetComponent<StageButton2D>();

            button2D.isEnabled = flg;
        }

        /// <summary>
        /// ボタンに掛かれたテキスト情報を取得
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public UILabel GetButtonText(eButtonIndex index)
        {
            // Looks for a child named TextLabel under the slot's button; FindChild returns null
            // when that child is absent, and reading gameObject from null then throws.
            var btn = _buttons[(int)index].transform.FindChild("TextLabel").gameObject;
            return btn.GetComponent<UILabel>();
        }
		
		/// <summary>
		/// ポップアップの大きさを変更する
		/// </summary>
		private void SetAnimePopupScale(float timer)
		{
            // Writes the same curve value to x, y and z, so the popup grows and shrinks uniformly.
            var pScale = _popupObject.transform.localScale;

            float scale = _animeCurveScale.Evaluate(timer);
            pScale.x = scale;
            pScale.y = scale;
            pScale.z = scale;

            _popupObject.transform.localScale = pScale;
		}

        /// <summary>
        /// ポップアップ上の全ボタンのタップ可能を切り替える
        /// </summary>
        /// <param name='enabled'>
        /// true: タップ可能
        /// false: タップ不可
        /// </param>
        private void SetEnableAllButton(bool enabled)
        {
            // Only visible slots are touched, so hidden buttons keep their collider state. Expects
            // SetButton to have filled buttonVisibleType.
            for (int i = 0; i < _buttonData.buttonVisibleType.Length; ++i)
            {
                if (_buttonData.buttonVisibleType[i] != eButtonVisibleType.VISIBLE_FALSE)
                {
                    _buttons[i].GetComponent<Collider>().enabled = enabled;
                }
            }
        }

        public void AddChild(GameObject obj, float posX = 0, float posY = 0)
        {
            // Reparents under _baseNode and resets the scale to 1, then places the object at
            // (posX, posY) and keeps its local z.
            obj.transform.SetParent(_baseNode.transform);
            obj.transform.localScale = Vector3.one;

            Vector3 pos = obj.transform.localPosition;
            pos.x = posX;
            pos.y = posY;
            obj.transform.localPosition = pos;
        }

        /// <summary>
        /// Works like the other overload but also records the object under key for SetActiveChild
        /// and IsExistChild. Dictionary.Add throws when the key is already used, and by then the
        /// object has already been reparented.
        /// </summary>
        public void AddChild(int key, GameObject valueObj, float posX = 0, float posY = 0)
        {
            valueObj.transform.SetParent(_baseNode.transform);
            valueObj.transform.localScale = Vector3.one;

            Vector3 pos = valueObj.transform.localPosition;
            pos.x = posX;
            pos.y = posY;
            valueObj.transform.localPosition = pos;

            _childrenDatas.Add(key, valueObj);
        }

        /// <summary>
        /// Unity defers Destroy to the end of the frame, so the children stay in place and
        /// childCount does not shrink while the loop indexes them. The key map is cleared at once,
        /// so IsExistChild returns false straight away.
        /// </summary>
        public void RemoveChild() {
            for (int i = 0; i < _baseNode.transform.childCount; i++)
            {
                GameObject child = _baseNode.transform.GetChild(i).gameObject;
                GameObject.Destroy(child);
            }

            _childrenDatas.Clear();
        }
		
		/// <summary>
		/// Reaches every child of _baseNode, including objects added without a key.
		/// </summary>
		public void SetActiveALLChildren(bool visibleFlag) {
			for (int i = 0; i < _baseNode.transform.childCount; i++)
			{
				GameObject child = _baseNode.transform.GetChild(i).gameObject;
				child.SetActive(visibleFlag);
			}
		}
		
        /// <summary>
        /// Keys that were never added are ignored.
        /// </summary>
        public void SetActiveChild(int key, bool visibleFlag)
        {
            if (_childrenDatas.ContainsKey(key))
            {
                _childrenDatas[key].SetActive(visibleFlag);
            }
        }
		
        public bool IsExistChild(int key) {
            return _childrenDatas.ContainsKey(key);
        }

        /// <summary>
        /// ポップアップが開くアニメーションで利用する座標を設定する
        /// </summary>
        /// <param name="position"></param>
        public void SetPosition(Vector3 position)
        {
            // Sets the local position of the scaled node; the scale animation changes only its
            // scale, so this position holds through opening and closing.
            _popupObject.transform.localPosition = position;
        }
		
		public void SetPopupObjectActive(bool enable) {
			_popupObject.SetActive(enable);
		}
        public void SetMaskActive(bool enable)
        {
            _mask.SetActive(enable);
        }

        public bool IsActive()
        {
            return _activeFlag;
        }

        public void SetDepth(int depth)
        {
            // Both setters use the UIPanel on _popupRoot; GetComponent returns null when there is
            // none, and the assignment then throws.
            _popupRoot.GetComponent<UIPanel>().depth = depth;
        }

        public void SetSortOrder(int sortOrder)
        {
            _popupRoot.GetComponent<UIPanel>().sortingOrder = sortOrder;
        }

		/// <summary>
		/// The sprite's width comes from its atlas sprite, passed through
		/// ResourcesManager.calcTextureSize, and its height from _height truncated to int, so 420.9
		/// becomes 420.
		/// </summary>
		private void SetHeight() {
			var popupObjectSprite = _popupObject.GetComponent<UISprite> ();
            var spriteData = popupObjectSprite.GetAtlasSprite();
            var size = ResourcesManager.calcTextureSize(spriteData.width);
            popupObjectSprite.SetDimensions(size, (int)_height);
		}

        /// <summary>
        /// Fills _buttonData from _buttonType, sets each button's default sound, and then lays the
        /// buttons out. In most cases slot 0 is passed as the cancel button and slot 1 as the
        /// decide button; single-button cases pass null first when the lone button should sound as
        /// a decide. NONE reaches the default branch, which leaves _buttonData as the previous call
        /// left it.
        /// </summary>
        public void SetButton()
        {
            // Type ※ ボタンを使用する場合はStageButton2Dが必須
            switch (_buttonType) {
                case eButtonType.MAINTENANCE_CLOSE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.VISIBLE_FALSE,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0007
                    };
                    // Slot 1 is hidden in this layout but still gets the decide sound.
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
				break;
				
                case eButtonType.MAINTENANCE_TITLE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.VISIBLE_FALSE,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0119
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
				break;
				
                case eButtonType.MAINTENANCE_HOME:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.VISIBLE_FALSE,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0118
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
				break;
				
                case eButtonType.MAINTENANCE_CLOSE_INFO:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0007,
                        StaticText.TextId.Common0155
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;
				
                case eButtonType.MAINTENANCE_TITLE_INFO:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0119,
                        StaticText.TextId.Common0155
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
				break;
				
                case eButtonType.MAINTENANCE_HOME_INFO:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0118,
                        StaticText.TextId.Common0155
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;
				
                case eButtonType.OK:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.VISIBLE_FALSE,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0006
                    };
                    // Passing slot 0 as the decide argument gives the lone button the decide sound
                    // rather than the cancel sound.
                    CheckButtonLiveCommonSe(null, _buttons[0].GetComponent<StageButton2D>());
                break;

                case eButtonType.DECIDE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0003
                    };
                    CheckButtonLiveCommonSe(null, _buttons[0].GetComponent<StageButton2D>());
                break;
                        
                case eButtonType.CLOSE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.VISIBLE_FALSE,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0007
                    };
                    // Here slot 0 gets the cancel sound.
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), null);
                break;
				
                case eButtonType.CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.VISIBLE_FALSE,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0004
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), null);
                break;
				
                case eButtonType.RETURN:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.VISIBLE_FALSE,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0008
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), null);
                break;
				
                case eButtonType.TITLE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.VISIBLE_FALSE,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0119
                    };
                    CheckButtonLiveCommonSe(null, _buttons[0].GetComponent<StageButton2D>());
                break;
				
                case eButtonType.HOME:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.VISIBLE_FALSE,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0118
                    };
                    CheckButtonLiveCommonSe(null, _buttons[0].GetComponent<StageButton2D>());
                break;
				
                case eButtonType.APP_QUIT:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.VISIBLE_FALSE,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0122
                    };
                    CheckButtonLiveCommonSe(null, _buttons[0].GetComponent<StageButton2D>());
                break;

                case eButtonType.EVENTTOP:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.VISIBLE_FALSE,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0159
                    };
                    CheckButtonLiveCommonSe(null, _buttons[0].GetComponent<StageButton2D>());
                break;

                case eButtonType.RETRY_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0004,
                        StaticText.TextId.Common0116
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.RETRY_TITLE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0119,
                        StaticText.TextId.Common0116
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.OK_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0004,
                        StaticText.TextId.Common0006
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.OK_RETURN:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE, 
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0008,
                        StaticText.TextId.Common0006
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.YES_NO:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0002,
                        StaticText.TextId.Common0001
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.YES_NO_WHITE_STAR:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.WHITE_STAR,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0002,
                        StaticText.TextId.Common0001
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.DECIDE_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0004,
						StaticText.TextId.Common0003
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.SKIP_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0004,
                        StaticText.TextId.Live0029
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;
                
                case eButtonType.SEARCH_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0004,
                        StaticText.TextId.Common0106
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;
                
                case eButtonType.PURCHASE_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0004,
                        StaticText.TextId.Common0107
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.LIVE_OK:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0006,
                        StaticText.TextId.Common0108
                    };
                    // Two calls with null first give both slots the decide sound and no slot the
                    // cancel sound.
                    CheckButtonLiveCommonSe(null, _buttons[0].GetComponent<StageButton2D>());
                    CheckButtonLiveCommonSe(null, _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.COMMU_CLOSE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0007,
                        StaticText.TextId.Common0142
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.CHANGE_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0004,
                        StaticText.TextId.Common0109
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.DISABLECHANGE_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0004,
                        StaticText.TextId.Common0109
                    };

                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());

                    // Slot 1 is shown grey and locked: isEnabled is false and disabledColor is
                    // grey, so it stays grey while locked. These colour and enable settings are
                    // written only in this case.
                    _buttons[1].GetComponent<UISprite>().color = Color.gray;
                    _buttons[1].GetComponent<StageButton2D>().disabledColor = Color.gray;
                    _buttons[1].GetComponent<StageButton2D>().defaultColor = Color.white;
                    _buttons[1].GetComponent<StageButton2D>().isEnabled = false;
                 break;
                 
                case eButtonType.LIVE_CLOSE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0007,
                        StaticText.TextId.Common0108
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                    break;

                case eButtonType.EVENTLIVE_CLOSE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0007,
                        StaticText.TextId.Common0158
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                    break;

                case eButtonType.EVENTTOP_CLOSE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0007,
                        StaticText.TextId.Common0159
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                    break;

                case eButtonType.CONFIRMRELEASESTORY_CLOSE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0007,
                        StaticText.TextId.Story0074
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                    break;

                case eButtonType.LIVE_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0004,
                        StaticText.TextId.Common0108
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.USE_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0004,
                        StaticText.TextId.Common0110
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.GACHA_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0004,
                        StaticText.TextId.Common0113
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                    break;

                case eButtonType.INTERRUPT_BACK:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.WHITE_STAR,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0008,
                        StaticText.TextId.Live0005
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.SUSPEND_BACK:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.WHITE_STAR,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0008,
                        StaticText.TextId.Live0003
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.RETIRE_NO:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.WHITE_STAR,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0002,
                        StaticText.TextId.Live0015
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;
                
                case eButtonType.RETIRE_JEWEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Live0015,
                        StaticText.TextId.Common0112
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.NO_JEWEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0002,
                        StaticText.TextId.Common0112
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;
				
                case eButtonType.BUYJEWEL_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0004,
                        StaticText.TextId.Common0107
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.REGIST_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0004,
                        StaticText.TextId.Common0114
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;
				
                case eButtonType.USEREPEAT_CLOSE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0007,
                        StaticText.TextId.Common0115
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;
				
                case eButtonType.APPROVAL_DENIAL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.WHITE,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Friend0005,
						StaticText.TextId.Friend0004
					};
					// Both slots get the decide sound here.
					CheckButtonLiveCommonSe(null, _buttons[0].GetComponent<StageButton2D>());
					CheckButtonLiveCommonSe(null, _buttons[1].GetComponent<StageButton2D>());
                    break;
					
                case eButtonType.CLOSE_NEXT:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0007,
						StaticText.TextId.Common0092
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;
				
                case eButtonType.CANCEL_QUIT:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0004,
						StaticText.TextId.Common0122
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.TUTORIAL_AGREE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0120,
						StaticText.TextId.Common0121
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;
				
                case eButtonType.EVOLUTION_CLOSE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0007,
						StaticText.TextId.Story0055
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
				break;
				
                case eButtonType.LESSON_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0004,
						StaticText.TextId.Idle0003
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                    break;

                case eButtonType.SET_LATER:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0146,
						StaticText.TextId.Common0145
					};
					// Sounds are set directly here, so this case does not switch to the live
					// common sounds that CheckButtonLiveCommonSe would choose.
					_buttons[0].GetComponent<StageButton2D>()._seId = SoundDefine.eSeId.Cancel_1;
					_buttons[1].GetComponent<StageButton2D>()._seId = SoundDefine.eSeId.Decide_1;

                    break;

                case eButtonType.LIVESTART_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0004,
						StaticText.TextId.LiveSelect0021
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.CLOSE_BNIDSITE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0007,
						StaticText.TextId.Common0148
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.TOURSETTING_CLOSE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    // Slot 1 is visible with the None text id; the label shows whatever
                    // GetStaticText returns for it.
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0007,
                        StaticText.TextId.None
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.DECIDE_CLOSE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0007,
						StaticText.TextId.Common0003
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.NONE_NONE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.WHITE,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    // Both visible slots start with None text; GetButtonText gives access to their
                    // labels for rewriting after Open.
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.None,
						StaticText.TextId.None
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.ITEM_JEWEL_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
                        eButtonVisibleType.RED
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0004,
						StaticText.TextId.Common0112,
                        StaticText.TextId.Common0111
					};
                    // The three-argument overload gives both slot 1 and slot 2 the decide sound.
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>(), _buttons[2].GetComponent<StageButton2D>());
                break;

                case eButtonType.LESSON_EXTEND_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
                        eButtonVisibleType.RED
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0004,
						StaticText.TextId.Shop0004,
                        StaticText.TextId.Idle0003
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>(), _buttons[2].GetComponent<StageButton2D>());
                break;

                case eButtonType.CANCEL_SELECT_DELETE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0004,
						StaticText.TextId.Menu0023,
                        StaticText.TextId.Menu0034
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>(), _buttons[2].GetComponent<StageButton2D>());
                    // Only slot 2's label is narrowed, to 0.95 in x; the other two keep unit
                    // scale.
                    _buttonData.labelSize = new Vector3[] { Vector3.one, Vector3.one, new Vector3(0.95f, 1.0f, 1.0f) };
                break;

                case eButtonType.CANCEL_SELECT_DOWNLOAD:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0004,
						StaticText.TextId.Menu0023,
                        StaticText.TextId.Menu0035
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>(), _buttons[2].GetComponent<StageButton2D>());
                    _buttonData.labelSize = new Vector3[] { Vector3.one, Vector3.one, new Vector3(0.95f, 1.0f, 1.0f) };
                break;

                case eButtonType.CLOSE_VCOFF_VCON:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.WHITE_STAR,
                        eButtonVisibleType.RED
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0007,
						StaticText.TextId.Story0065,
                        StaticText.TextId.Story0066
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>(), _buttons[2].GetComponent<StageButton2D>());
                break;
                    
                case eButtonType.ATAPON_TEASER:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.WHITE_STAR,
                        eButtonVisibleType.WHITE_STAR
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0007,
						StaticText.TextId.Common0153,
                        StaticText.TextId.Common0154
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>(), _buttons[2].GetComponent<StageButton2D>());
                break;
                
                case eButtonType.TRADE_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0004,
						StaticText.TextId.Common0156
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;
                
                case eButtonType.SCOUT_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0004,
						StaticText.TextId.Common0157
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.CHALLENGE_CLOSE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0007,
						StaticText.TextId.Mission0019
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.BUY_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0007,
						StaticText.TextId.Shop0015
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.PRESENT_CLOSE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0007,
						StaticText.TextId.Mission0042
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.PRANKPAGE_CLOSE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0007,
						StaticText.TextId.ProducerRank0004
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                
                case eButtonType.DIFFICULTYSELECT_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0004,
						StaticText.TextId.LiveSelect0140
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;
                case eButtonType.REHEARSAL_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
                        eButtonVisibleType.WHITE,
                        eButtonVisibleType.RED,
                        eButtonVisibleType.VISIBLE_FALSE
                    };
                    _buttonData.text = new StaticText.TextId[] {
                        StaticText.TextId.Common0004,
                        StaticText.TextId.LiveSelect0141
                    };
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                    break;
                    
                case eButtonType.CONFIRM_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0004,
						StaticText.TextId.Common0160
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.ROOM_ITEM_BUY_CONFIRM:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.RED
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0004,
						StaticText.TextId.Room0068,
                        StaticText.TextId.Room0177
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>(), _buttons[2].GetComponent<StageButton2D>());
                break;

                case eButtonType.CARDSTORAGE_CLOSE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0007,
						StaticText.TextId.Shop0088
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;
				
                case eButtonType.SEND_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0004,
						StaticText.TextId.Common0174
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.MYSET_SAVE_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0004,
						StaticText.TextId.Room0200
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.MYSET_OVERWRITE_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0004,
						StaticText.TextId.Room0181
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.ROOMITEM_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0004,
						StaticText.TextId.Room0185
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.CONDITION_DECIDE_CANCEL:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0004,
						StaticText.TextId.LiveSelect0161
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                case eButtonType.IDOLEDIT_CLOSE:
                    _buttonData.buttonVisibleType = new eButtonVisibleType[] {
						eButtonVisibleType.WHITE,
						eButtonVisibleType.RED,
						eButtonVisibleType.VISIBLE_FALSE
					};
                    _buttonData.text = new StaticText.TextId[] {
						StaticText.TextId.Common0007,
						StaticText.TextId.DressShop009
					};
                    CheckButtonLiveCommonSe(_buttons[0].GetComponent<StageButton2D>(), _buttons[1].GetComponent<StageButton2D>());
                break;

                default:
                break;
            }

            // Lays out whatever _buttonData now holds.
            SetButton(_buttonData);
        }

        /// <summary>
        /// Gives cancelButton the cancel sound and decideButton the decide sound, skipping a null
        /// argument. When a LiveController instance exists and its isUseLiveCommonSe is set, the
        /// live common variants replace Cancel_1 and Decide_1.
        /// </summary>
        private void CheckButtonLiveCommonSe(StageButton2D cancelButton = null, StageButton2D decideButton = null)
        {
            if (cancelButton != null)
            {
                // IsInstanceEmpty is tested first, so instance is read only when one exists.
                if (LiveController.IsInstanceEmpty() == false && LiveController.instance.isUseLiveCommonSe)
                {
                    cancelButton._seId = SoundDefine.eSeId.Live_Common_Cancel;
                }
                else
                {
                    cancelButton._seId = SoundDefine.eSeId.Cancel_1;
                }
            }

            if (decideButton != null)
            {
                if (LiveController.IsInstanceEmpty() == false && LiveController.instance.isUseLiveCommonSe)
                {
                    decideButton._seId = SoundDefine.eSeId.Live_Common_Enter;
                }
                else
                {
                    decideButton._seId = SoundDefine.eSeId.Decide_1;
                }
            }
        }
        /// <summary>
        /// Same as the two-argument form plus a second decide button, which the three-button
        /// layouts use.
        /// </summary>
        private void CheckButtonLiveCommonSe(StageButton2D cancelButton, StageButton2D decideButton, StageButton2D decideButton2)
        {
            CheckButtonLiveCommonSe(cancelButton, decideButton);
            if (decideButton2 != null)
            {
                if (LiveController.IsInstanceEmpty() == false && LiveController.instance.isUseLiveCommonSe)
                {
                    decideButton2._seId = SoundDefine.eSeId.Live_Common_Enter;
                }
                else
                {
                    decideButton2._seId = SoundDefine.eSeId.Decide_1;
                }
            }
        }

        /// <summary>
        /// ボタンを個数に応じて自動配置
        /// </summary>
        /// <param name="data">ボタンデータ</param>
        private void SetButton(ButtonData data)
        {
            // Counts the visible slots while filling them, then anchors slot 0 according to that
            // count.
            int buttonNum = 0;
            ///////////////////////////////
            // ボタンにテキストを設定
            for (var i = 0; i < data.buttonVisibleType.Length; ++i)
            {
                // Hidden slots are deactivated and skipped, so neither text[i] nor labelSize[i] is
                // read for them.
                if (data.buttonVisibleType [i] == eButtonVisibleType.VISIBLE_FALSE)
                {
                    _buttons [i].SetActive(false);
                    continue;
                }
				
                buttonNum += 1;
				
                // Visible slots are switched back on, because an earlier layout may have hidden
                // them.
                _buttons[i].SetActive (true);

                // ターゲットとなるオブジェクトを取得
                var obj = gameObject.transform.FindChild(string.Format("Popup/Button/Button{0}/TextLabel", i + 1)).gameObject;
                // 取得したオブジェクトのUILabelコンポーネントを取得
                UILabel label = obj.GetComponent<UILabel>();
                // The label text is looked up in the master data by id, so it shows whatever
                // string MasterDataManager holds for that id.
                label.text = MasterDataManager.instance.GetStaticText(data.text[i]);

                // labelSize is optional; when it is set, it needs an entry for each visible slot.
                if (data.labelSize != null)
                {
                    label.transform.localScale = data.labelSize[i];
                }

                // テキストとボタン色の初期化
                StageButton2D stageButton = _buttons [i].GetComponent<StageButton2D>();
                // Each style sets the sprite pair and the text format, then passes the label
                // colour to the button's children through SetChildrenColors.
                if (data.buttonVisibleType[i] == eButtonVisibleType.WHITE)
                {
                    stageButton.normalSprite = WHITE_BUTTON_NORMAL;
                    stageButton.pressedSprite = WHITE_BUTTON_PRESSED;
					NGUISurpport.SetTextFormat(label, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);
                    stageButton.SetChildrenColors(label.color);
                }
                else if (data.buttonVisibleType[i] == eButtonVisibleType.RED)
                {
                    stageButton.normalSprite = RED_BUTTON_NORMAL;
                    stageButton.pressedSprite = RED_BUTTON_PRESSED;
					NGUISurpport.SetTextFormat(label, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
                    stageButton.SetChildrenColors(label.color);
                }
                else if (data.buttonVisibleType[i] == eButtonVisibleType.WHITE_STAR)
                {
                    stageButton.normalSprite = WHITE_STAR_BUTTON_NORMAL;
                    stageButton.pressedSprite = WHITE_STAR_BUTTON_PRESSED;
                    NGUISurpport.SetTextFormat(label, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);
                    stageButton.SetChildrenColors(label.color);
                }

				// Labels with these ids get letter spacing of -4 horizontally and 0 vertically.
				if (data.text[i] == StaticText.TextId.Common0107 || data.text[i] == StaticText.TextId.Common0112 || data.text[i] == StaticText.TextId.Common0107) { // jewel
					label.spacingX = -4;
					label.spacingY = 0;
				}
            }

            // ボタンの位置設定
            var popupWidth = POPUP_S_WIDTH;
            // Any size other than L uses the S width.
            if (_popupSize == ePopupSize.L)
            {
                popupWidth = POPUP_L_WIDTH;
            }

			// Offsets from the popup's edges: a bottom offset of 32 keeps the button row 32 units
			// above the popup's bottom.
			int anchorBottom = 32;
			int anchorLeft;
			int anchorRight;
			

            // Worked values for S (536): one button gives left 192 and right -192, a centred
            // 152-wide slot; two give left 108 and right -276, so slot 0 ends 8 left of centre;
            // three give left 24 and right -360, so slot 0 ends 16 before a middle button centred
            // at 192 to 344. Zero visible buttons use the one-button values.
            switch (buttonNum) {
                // 最大三つ
                case 2:
                    anchorLeft = ((popupWidth - BUTTON_OFFSET) / 2) - BUTTON_WIDTH;
                    anchorRight = -((popupWidth + BUTTON_OFFSET) / 2);
                break;
                case 3:
                    anchorLeft = ((popupWidth - BUTTON_WIDTH) / 2) - BUTTON_OFFSET - BUTTON_WIDTH;
                    anchorRight = -(((popupWidth + BUTTON_WIDTH) / 2) + BUTTON_OFFSET);
                break;
                // もし変更があれば追加
                default:
                    // 一つ
                    anchorLeft = ((popupWidth - BUTTON_WIDTH) / 2);
                    anchorRight = -(anchorLeft);
                break;
            }

            // 表示位置の調整
			var leftButton = _buttons [0].GetComponent<UISprite> ();
			var leftButtonRect = leftButton.GetComponent<UIRect>();
			// Only slot 0 is anchored here. Its top offset is measured from the popup's top edge
			// as 32 + 64 - height; with height 400 that is -304, so the button spans 32 to 96
			// units above the bottom, exactly BUTTON_HEIGHT tall.
			leftButtonRect.SetAnchor(_popupObject,anchorLeft,anchorBottom,anchorRight,anchorBottom + BUTTON_HEIGHT - (int)_height);
        }
    }
}
