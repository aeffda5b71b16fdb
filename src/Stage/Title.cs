/*
 * Runs the title screen. Start builds one Popup for each ePopupType from the _popupData table and
 * fills each with its content prefab. It then lays out the version, ID and group labels and
 * creates the logo, shine and start animations, choosing a lighter variant on low asset quality.
 * Last, it loads the saved custom title settings (BGM, background, title call) and applies the
 * background before the load fade-out. A tap reaches OnClick, which either opens a gating popup or
 * calls StartGame; StartGame runs ClickProcess, which switches to the tutorial or to BootMain,
 * first resending any interrupted live result. Popup buttons reach handlers here by method name,
 * and every table popup shares OnPopupClose, which uses _isGameStart and _nextPopup to chain to
 * the next popup or start the game, while _parentPopupFlag and _childPopupFlag stop duplicate
 * opens.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using Cute;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

//----------------------------------------------------------------------
//!
//!	@brief	タイトル
//!
//----------------------------------------------------------------------
namespace Stage
{
	/// <summary>
	/// Overrides the ViewBase hooks FinishLoad, StartViewProcess, PrepareEndView and
	/// OnPushOsBackKey, and uses the Unity messages Awake, Start, Update, OnApplicationFocus and
	/// OnDestroy. The static members are used without a Title instance.
	/// </summary>
	public class Title : ViewBase
	{
		//----------------------------------------------------------------------
		//!	@brief	ポップアップ ベースタイプ
		//----------------------------------------------------------------------
		public enum ePopupBaseType
		{
			/// <summary>
			/// Chooses which frame prefab Start instantiates: TitleS uses _prefabPopup, NoTitleS
			/// uses _prefabPopupNoTitle and TitleL uses _prefabPopupTitleL. None and NoTitleL reach
			/// the final else branch and also get _prefabPopup.
			/// </summary>
			None = 0,
			TitleL,
			TitleS,
			NoTitleL,
			NoTitleS
		}

		//----------------------------------------------------------------------
		//!	@brief	ポップアップ 種類
		//----------------------------------------------------------------------
		public enum ePopupType
		{
			/// <summary>
			/// None is -1, so Start is 0 and each value from Start to FaqConfirm also serves as an
			/// index into _popupData and _popup. Max (11) is the count. The row order of _popupData
			/// must follow this enum.
			/// </summary>
			None = -1,
			Start,
			Menu,
			DataWarning,
			DataConfirm,
			DataFinish,
			DataFinished,
			CacheConfirm,
			CacheFinish,
			SupportConfirm,
			OfficialConfirm,
			FaqConfirm,
			Max,
		}

		//----------------------------------------------------------------------
		//!	@brief	ポップアップデータ
		//----------------------------------------------------------------------
		private struct PopupData
		{
			/// <summary>
			/// One row of the popup table: frame kind, button layout, height, and the names of
			/// methods on this class that the first and second buttons call. A null name leaves
			/// that button without a callback.
			/// </summary>
			public ePopupBaseType _baseType;
			public Popup.eButtonType _buttonType;
			public int _height;
			public string _callbackFuncNameForButton1;
			public string _callbackFuncNameForButton2;

			public PopupData(
				ePopupBaseType baseType,
				Popup.eButtonType buttonType,
				int height,
				string callbackFuncNameForButton1,
				string callbackFuncNameForButton2)
			{
				_baseType = baseType;
				_buttonType = buttonType;
				_height = height;
				_callbackFuncNameForButton1 = callbackFuncNameForButton1;
				_callbackFuncNameForButton2 = callbackFuncNameForButton2;
			}
		}

		/// <summary>
		/// Equals 11. It sizes _popup and bounds the loops in Start and OnPushOsBackKey.
		/// </summary>
		private const int POPUP_NUM = (int)ePopupType.Max;
		/// <summary>
		/// Heights given to each table Popup through _popupData. The static URL-scheme popups reuse
		/// the DATA_CONFIRM and DATA_FINISH values.
		/// </summary>
		private const int POPUP_HEIGHT_START = 432;
		private const int POPUP_HEIGHT_MENU = 380;
		private const int POPUP_HEIGHT_DATA_WARNING = 320;
		private const int POPUP_HEIGHT_DATA_CONFIRM = 580;
		private const int POPUP_HEIGHT_DATA_FINISH = 340;
		private const int POPUP_HEIGHT_DATA_FINISHED = 320;
		private const int POPUP_HEIGHT_CACHE_CONFIRM = 500;
		private const int POPUP_HEIGHT_CACHE_FINISH = 280;
		private const int POPUP_HEIGHT_SUPPORT_CONFIRM = 280;
		private const int POPUP_HEIGHT_OFFICIAL_CONFIRM = 280;
		private const int POPUP_HEIGHT_FAQ_CONFIRM = 280;
		private const float DATA_HEIGHT = 550.0f;
		private const float DATA_MARGIN_TOP = 80.0f;
		private const float DATA_MARGIN_BOTTOM = 130.0f;
		private const float DATA_MARGIN_LEFT = 20.0f;
		private const float DATA_MARGIN_RIGHT = 20.0f;
		/// <summary>
		/// Static text ids for the labels on the three tabs of the switch button shown with the
		/// news web view.
		/// </summary>
		private const StaticText.TextId STATIC_TEXT_UPDATE_INFOMATION = StaticText.TextId.Common0130;
		private const StaticText.TextId STATIC_TEXT_EVENT_INFOMATION = StaticText.TextId.Common0131;
		private const StaticText.TextId STATIC_TEXT_BUG_INFOMATION = StaticText.TextId.Common0132;
		/// <summary>
		/// Layout of the news web view opened from the menu: view height, the four margins, and
		/// where the tab switch button sits over it.
		/// </summary>
		private const float INFO_HEIGHT = 550.0f;
		private const float INFO_MARGIN_TOP = 80.0f;
		private const float INFO_MARGIN_BOTTOM = 130.0f;
		private const float INFO_MARGIN_LEFT = 20.0f;
		private const float INFO_MARGIN_RIGHT = 20.0f;
		private const float INFO_SWITCH_BUTTON_X = 200.0f;
		private const float INFO_SWITCH_BUTTON_Y = 238.0f;
		/// <summary>
		/// Sort order and depth for the table popups. The URL-scheme popups use far higher values,
		/// so they draw above every popup the title creates.
		/// </summary>
		private const int POPUP_SORT_ORDER = 1000;
		private const int POPUP_SORT_ORDER_URLSCHEME = 10500;
		private const int POPUP_DEPTH = 50;
		private const int POPUP_DEPTH_URLSCHEME = 3000;
		private const float MOVIE_FRAME	= 20.0f;
		
		//! キャラクターコールのacbファイル名パターン
		private const string CHARA_ACB_FILE_NAME = "v/chara_{0:D3}.acb";
		
		//! キャラクターコールのCueSheet名
		private const string CHARA_CUE_SHEET_NAME = "chara_{0:D3}";

		//! 点滅制御フレーム
		private const int TEXT_ANIM_FRAME = 60;

		//! 点滅時間
		private const int BLINK_FRAME = 2;

		//! アニメーションファイル名
		private const string ANIM_FILE_LOGO = "Anime/Top/pf_fl_top_logo_00";
		/// <summary>
		/// Resources paths of the Melvefen animation prefabs, loaded in Start. The shine and start
		/// animations are only loaded above LowerQuality.
		/// </summary>
		private const string ANIM_FILE_SHINE = "Anime/Top/pf_fl_top_glitter_00";
		private const string ANIM_FILE_START = "Anime/Top/pf_fl_top_touch_00";

		//! プレハブサイズ調整用
		private const int ANIME_SORT_ORDER_LOGO = 200;
		/// <summary>
		/// Sort offsets: the shine draws below the logo and start animations, which share the same
		/// offset.
		/// </summary>
		private const int ANIME_SORT_ORDER_SHINE = 100;
		private const int ANIME_SORT_ORDER_START = 200;

		// ユニゾン時にコールに反映させる確率
		private const int UNISON_TITLE_CALL_MAX_RATE = 100;
		/// <summary>
		/// Out of UNISON_TITLE_CALL_MAX_RATE draws (0 to 99), values 0 to 4 pick the fallback call
		/// from PreTitleCallSetup instead of a character call, so the chance is 5 in 100.
		/// </summary>
		private const int UNISON_TITLE_CALL_RATE = 5;

		/// <summary>
		/// Marker BGM name: when _bgmName equals it, PlayBgmWithName plays the built-in title BGM
		/// id and loads no cue sheet. ResetTitleSettings restores it.
		/// </summary>
		private const string DEFAULT_BGM_NAME = "bgm_title_4";
		/// <summary>
		/// Filled from the saved custom title info. For example bgId 12 gives Title/Bg/00012 and
		/// title_bg_00012.unity3d, and voiceIndex 3 gives title_call_03.
		/// </summary>
		private const string TITLE_BG_FILE_PATTERN = "Title/Bg/{0:D5}";
		private const string TITLE_BG_ASSET_NAME_PATTERN = "title_bg_{0:D5}.unity3d";
		private const string TITLE_CALL_FILE_NAME_PATTERN = "v/{0}.acb";
		private const string TITLE_CALL_CUE_NAME_PATTERN = "title_call_{0:D2}";
		/// <summary>
		/// A BGM name x becomes b/x.acb, which GetDirectAssetsPath turns into a local file path.
		/// </summary>
		private const string BGM_FILE_NAME_PATTERN = "b/{0}.acb";

		//----------------------------------------------------------------------
		//!	@brief	インフォメーションウェブ表示切替時の識別子
		//----------------------------------------------------------------------
		public enum eInfoType
		{
			/// <summary>
			/// The values are also the switch-button indices passed to SetText and SetCallbackFunc,
			/// and the argument that OnClickInfoSwitchButton receives.
			/// </summary>
			Update,
			Event,
			Trouble,
		}
		
		/// <summary>
		/// Anchor that the logo, shine and start animations are parented to. The three labels below
		/// are positioned in Start from the viewer id and the group id.
		/// </summary>
		[SerializeField]
		private GameObject _baseBottom;
		[SerializeField]
		private UILabel _textVersion;
		[SerializeField]
		private UILabel _textId;
		[SerializeField]
		private UILabel _textGroup;
		
		/// <summary>
		/// Frame prefabs chosen by ePopupBaseType when Start builds the table popups.
		/// </summary>
		[SerializeField]
		private GameObject _prefabPopup;
		[SerializeField]
		private GameObject _prefabPopupNoTitle;
		[SerializeField]
		private GameObject _prefabPopupTitleL;

		/// <summary>
		/// Row i describes ePopupType i, so the rows must stay in enum order. EventDelegate
		/// resolves the callback names against this component, so each string must name a method of
		/// this class, and renaming a handler means changing its string here.
		/// </summary>
		private readonly PopupData[] _popupData = new PopupData[]
		{
			new PopupData(ePopupBaseType.TitleL, Popup.eButtonType.CLOSE, 			POPUP_HEIGHT_START,				"OnClickStartPopupButton", 				null),
			new PopupData(ePopupBaseType.TitleS, Popup.eButtonType.CLOSE, 			POPUP_HEIGHT_MENU,				"OnClickMenuPopupButton", 				null),
			new PopupData(ePopupBaseType.TitleS, Popup.eButtonType.SET_LATER, 		POPUP_HEIGHT_DATA_WARNING,		"OnClickDataWarningCancelButton", 		"OnClickDataWarningDecideButton"),
			new PopupData(ePopupBaseType.TitleL, Popup.eButtonType.CLOSE_NEXT, 		POPUP_HEIGHT_DATA_CONFIRM,		"OnClickDataConfirmCancelButton", 		"OnClickDataConfirmDecideButton"),
			new PopupData(ePopupBaseType.TitleS, Popup.eButtonType.OK, 				POPUP_HEIGHT_DATA_FINISH,		"OnClickDataFinishCloseButton", 		null),
			new PopupData(ePopupBaseType.NoTitleS, Popup.eButtonType.CLOSE_BNIDSITE,POPUP_HEIGHT_DATA_FINISHED,	"OnClickDataFinishedCloseButton", 			"OnClickDataFinishedBNIDSite"),
			new PopupData(ePopupBaseType.TitleS, Popup.eButtonType.YES_NO, 			POPUP_HEIGHT_CACHE_CONFIRM,		"OnClickCacheConfirmCancelButton", 		"OnClickCacheConfirmDecideButton"),
			new PopupData(ePopupBaseType.NoTitleS, Popup.eButtonType.CLOSE, 		POPUP_HEIGHT_CACHE_FINISH,		"OnClickCacheFinishCloseButton", 		null),
			new PopupData(ePopupBaseType.TitleS, Popup.eButtonType.YES_NO, 			POPUP_HEIGHT_SUPPORT_CONFIRM,	"OnClickSupportConfirmCancelButton", 	"OnClickSupportConfirmDecideButton"),
			new PopupData(ePopupBaseType.TitleS, Popup.eButtonType.YES_NO, 			POPUP_HEIGHT_OFFICIAL_CONFIRM,	"OnClickOfficialConfirmCancelButton", 	"OnClickOfficialConfirmDecideButton"),
			new PopupData(ePopupBaseType.TitleS, Popup.eButtonType.YES_NO, 			POPUP_HEIGHT_FAQ_CONFIRM,		"OnClickFaqConfirmCancelButton", 		"OnClickFaqConfirmDecideButton"),
		};

		/// <summary>
		/// Filled once in Start and indexed by ePopupType everywhere else.
		/// </summary>
		private Popup[] _popup = new Popup[POPUP_NUM];
		/// <summary>
		/// The popup to open after the current one closes. Handlers set it and then call Close, and
		/// OnPopupClose opens it and resets it to None.
		/// </summary>
		private ePopupType _nextPopup = ePopupType.None;

		[SerializeField]
		private GameObject _prefabStart;
		/// <summary>
		/// Content of the Start popup; its buttons are wired in Start.
		/// </summary>
		private TitlePopupStart _popupContentStart;

		[SerializeField]
		private GameObject _prefabMenu;
		private TitlePopupMenu _popupContentMenu;

		[SerializeField]
		private GameObject _prefabData;
		/// <summary>
		/// Multi-page content of the DataConfirm popup. SetPage selects the page tracked by
		/// _dataConfirmPageNo.
		/// </summary>
		private TitlePopupData _popupContentData;
		
		[SerializeField]
		private GameObject _prefabDataWarning;

		[SerializeField]
		private GameObject _prefabDataFinish;

		[SerializeField]
		private GameObject _prefabDataFinished;

		[SerializeField]
		private GameObject _prefabCache;

		[SerializeField]
		private GameObject _prefabCacheFinish;

		[SerializeField]
		private GameObject _prefabSupport;

		[SerializeField]
		private GameObject _prefabOfficial;

		[SerializeField]
		private GameObject _prefabFaq;

		[SerializeField]
		private GameObject _prefabLiveSendLogPopup;

		/// <summary>
		/// Prefab of the three-tab switch shown over the news web view. Each time the view opens, a
		/// new copy is made.
		/// </summary>
		[SerializeField]
		private GameObject _switchButtonS3 = null;

		/// <summary>
		/// Hidden for banned accounts. The data button is also hidden until the tutorial step is
		/// Finish.
		/// </summary>
		[SerializeField]
		private GameObject _buttonMenu;

		[SerializeField]
		private GameObject _buttonData;

		/// <summary>
		/// Static touch prompt shown on low quality in place of the start animation. Update drives
		/// _touchText.alpha.
		/// </summary>
		[SerializeField]
		private UITexture _touchBase;

		[SerializeField]
		private UITexture _touchText;

		/// <summary>
		/// Cleared by StartGame, which makes game start, taps and back-key handling one-shot. Only
		/// the DataWarning branch of OnPushOsBackKey sets it true again.
		/// </summary>
		private bool _isActive = true;
		/// <summary>
		/// True when asset quality is LowerQuality or below. In that case the touch text is faded
		/// by Update instead of the Melvefen start animation.
		/// </summary>
		private bool _isLow;
		/// <summary>
		/// Set by StartGame on low quality. It switches Update from the slow fade to a fast blink.
		/// </summary>
		private bool _isBlink;
		/// <summary>
		/// Frame counter for the low-quality prompt. It wraps at 60 while fading and at 4 while
		/// blinking.
		/// </summary>
		private int _animCounter;
		
		/// <summary>
		/// Page shown in DataConfirm. Decide moves page 0 to 1; decide on page 1 calls CombineStart
		/// and on page 4 calls MigrationStart. The cancel and decide handlers branch on this value.
		/// </summary>
		private int _dataConfirmPageNo;
		/// <summary>
		/// Set by the Start popup and DataWarning handlers before they close their popup.
		/// OnPopupClose then calls StartGame instead of chaining to another popup.
		/// </summary>
		private bool _isGameStart;
		/// <summary>
		/// Animations created in Start. The shine and start ones stay null on low quality.
		/// </summary>
		private MelvefenPlayer _animLogo;
		private MelvefenPlayer _animShine;
		private MelvefenPlayer _animStart;

		private int _customTitleInfoId = 0;
		private bool _isMovieTimer = false;

		/// <summary>
		/// Cue name used for the title call. It comes from saved info, or PreTitleCallSetup and
		/// LotteryTitleCallCharaId overwrite it when they choose a fallback.
		/// </summary>
		private string _titleCallCueSheetName = string.Empty;
		/// <summary>
		/// Lets PlayTitleCall run once after each SetupTitleSettings.
		/// </summary>
		private bool _playTitleCallEnable = true;
		/// <summary>
		/// Holds DEFAULT_BGM_NAME unless saved info supplies a custom BGM.
		/// </summary>
		private string _bgmName = string.Empty;
		/// <summary>
		/// Empty when there is no custom background. SetupTitleSettings then loads nothing and the
		/// stock background is kept.
		/// </summary>
		private string _backgroundFileName = string.Empty;
		private string _backgroundAssetFileName = string.Empty;
		/// <summary>
		/// Asset name of the saved title call, in the form v/&lt;voiceFile&gt;.acb. It is empty
		/// when no custom call was loaded.
		/// </summary>
		private string _titleCallFileName = string.Empty;

		//! 親ポップアップ表示フラグ
		private bool _parentPopupFlag = false;

		//! 子ポップアップ表示フラグ
		private bool _childPopupFlag = false;

		/// <summary>
		/// Static so that the static URLSchemePopUp and CloseURLSchemePopUp can share it. It holds
		/// the last URL-scheme popup opened and is set to null when that popup is closed.
		/// </summary>
		static			Popup							_popupUrlScheme	=	null;

		//----------------------------------------------------------------------
		//!	@brief	初回ロード
		//----------------------------------------------------------------------
		private void Awake()
		{
		}

		//----------------------------------------------------------------------
		//!	@brief	破棄
		//----------------------------------------------------------------------
		private void OnDestroy()
		{
			// Unloads the custom background bundle. LoadCustomTitleSettings and ResetTitleSettings
			// set and clear both background names together.
			if(!string.IsNullOrEmpty(_backgroundFileName))
			{
				Cute.Toolbox.AssetManager.UnloadAssetBundle(_backgroundAssetFileName);
			}
		}
		
		//----------------------------------------------------------------------
		//!	@brief	開始
		//----------------------------------------------------------------------
		private void Start()
		{
			{
				// Builds one Popup per table row. All of them share OnPopupClose as their
				// after-close callback, which is what makes chaining through _nextPopup and
				// _isGameStart work.
				for(int i = 0; i < POPUP_NUM; i++)
				{
					GameObject popup = null;

					if(_popupData[i]._baseType == ePopupBaseType.TitleS)
					{
						popup = Instantiate(_prefabPopup);
					}
					else if(_popupData[i]._baseType == ePopupBaseType.NoTitleS)
					{
						popup = Instantiate(_prefabPopupNoTitle);
					}
					else if(_popupData[i]._baseType == ePopupBaseType.TitleL)
					{
						popup = Instantiate(_prefabPopupTitleL);
					}
					else
					{
						popup = Instantiate(_prefabPopup);
					}

					_popup[i] = popup.GetComponent<Popup>();
					// After the popup is parented under this view, its local scale is set back to
					// one so it keeps the prefab's authored size.
					_popup[i].transform.SetParent(gameObject.transform);
					_popup[i].transform.localScale = Vector3.one;

					// Height and button layout come from the table. Handlers later change
					// buttonType on DataConfirm and call SetButton to apply it.
					_popup[i].height = _popupData[i]._height;
					_popup[i].buttonType = _popupData[i]._buttonType;
					_popup[i].SetSortOrder(POPUP_SORT_ORDER);
					_popup[i].SetDepth(POPUP_DEPTH);
					
					// Rows with a null name leave that button without a callback.
					if(_popupData[i]._callbackFuncNameForButton1 != null)
					{
						EventDelegate callback = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton1);
						_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback);
					}

					if(_popupData[i]._callbackFuncNameForButton2 != null)
					{
						EventDelegate callback = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton2);
						_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callback);
					}

					_popup[i].SetCallbackFuncAfterClosingPopup(OnPopupClose);
				}

				// ゲーム開始ポップアップ
				{
					GameObject popup = Instantiate(_prefabStart);
					// Index 0 is ePopupType.Start.
					_popup[0].AddChild(popup, 0 ,0);

					_popupContentStart = popup.GetComponent<TitlePopupStart>();
				
					// The position in this list is cast to TitlePopupStart.ButtonType, so the
					// order must match that enum.
					string[] callbackFuncNameList = new string[]{
						"OnClickStartStartButton",
						"OnClickStartDataButton",
					};

					for(int i = 0; i < callbackFuncNameList.Length; i++)
					{
						EventDelegate callback = new EventDelegate(this, callbackFuncNameList[i]);
						_popupContentStart.SetCallbackFuncForButton((TitlePopupStart.ButtonType)i, callback);
						_popupContentStart.SetButtonEnable((TitlePopupStart.ButtonType)i, true);
					}
				}

				// メニューポップアップ
				{
					GameObject popup = Instantiate(_prefabMenu);
					// Index 1 is ePopupType.Menu.
					_popup[1].AddChild(popup, 0 ,0);

					_popupContentMenu = popup.GetComponent<TitlePopupMenu>();

					// Each name is bound by position to TitlePopupMenu.ButtonType, so this order
					// must match that enum.
					string[] callbackFuncNameList = new string[]{
						"OnClickMenuDataButton",
						"OnClickMenuCacheButton",
						"OnClickMenuSupportButton",
						"OnClickMenuOfficialButton",
						"OnClickMenuInfoButton",
						"OnClickMenuTutorialSkipButton",
						"OnClickMenuFaqButton",
					};
				
					for(int i = 0; i < callbackFuncNameList.Length; i++)
					{
						EventDelegate callback = new EventDelegate(this, callbackFuncNameList[i]);
						_popupContentMenu.SetCallbackFuncForButton((TitlePopupMenu.ButtonType)i, callback);
						_popupContentMenu.SetButtonEnable((TitlePopupMenu.ButtonType)i, true);
					}
				}
				// ID引き継ぎ設定確認ポップアップ
				{
					// DataConfirm gets the multi-page TitlePopupData, kept in _popupContentData.
					// The warning and finish popups get static content, and no reference to it is
					// kept.
					GameObject popup = Instantiate(_prefabData);
					_popup[(int)ePopupType.DataConfirm].AddChild(popup, 0 ,0);

					_popupContentData = popup.GetComponent<TitlePopupData>();
				
					GameObject popupWarning = Instantiate(_prefabDataWarning);
					_popup[(int)ePopupType.DataWarning].AddChild(popupWarning, 0 ,0);
				
					GameObject popupFinish = Instantiate(_prefabDataFinish);
					_popup[(int)ePopupType.DataFinish].AddChild(popupFinish, 0 ,0);
				
					GameObject popupFinished = Instantiate(_prefabDataFinished);
					_popup[(int)ePopupType.DataFinished].AddChild(popupFinished, 0 ,0);
				}

				// キャッシュ削除ポップアップ
				{
					GameObject popup = Instantiate(_prefabCache);
					_popup[(int)ePopupType.CacheConfirm].AddChild(popup, 0 ,0);

					GameObject popupFinish = Instantiate(_prefabCacheFinish);
					_popup[(int)ePopupType.CacheFinish].AddChild(popupFinish, 0 ,0);
				}
				// サポート確認ポップアップ
				{
					GameObject popupSupport = Instantiate(_prefabSupport);
					_popup[(int)ePopupType.SupportConfirm].AddChild(popupSupport, 0 ,0);

					GameObject popupOfficial = Instantiate(_prefabOfficial);
					_popup[(int)ePopupType.OfficialConfirm].AddChild(popupOfficial, 0 ,0);

					GameObject popupFaq = Instantiate(_prefabFaq);
					_popup[(int)ePopupType.FaqConfirm].AddChild(popupFaq, 0 ,0);
				}
				// ID表示
				int viewerId = Certification.ViewerId;		// ビューワーID
				// A viewer id of zero or less hides the ID label.
				if(viewerId > 0)
				{
					_textId.text = string.Format("ID:{0}", viewerId);
					_textId.gameObject.SetActive(true);
				}
				else
				{
					_textId.gameObject.SetActive(false);
				}
				// バージョン表示
				{
					// Shows the app version name from StageUtil behind the prefix "Ver.".
					_textVersion.text = string.Format("Ver.{0}", StageUtil.GetAppVersionName());
				}
				// アニメーション生成
				{

					// Above LowerQuality, the shine and start animations are built and the static
					// touch base is hidden. At LowerQuality or below, only the static prompt is
					// shown, and _isLow makes Update animate it. Every animation is created
					// inactive; StartViewProcess shows them.
					if(Cute.QualityManager.GetAssetQualityLevel() > Cute.QualityManager.AssetQulityType.LowerQuality)
					{
						//	シャインエフェクト
						GameObject shineAnimeObject = Instantiate(ResourcesManager.instance.LoadObject(ANIM_FILE_SHINE, false)) as GameObject;
						_animShine = shineAnimeObject.GetComponent<MelvefenPlayer>();
						_animShine.sortOffset = ANIME_SORT_ORDER_SHINE;
						_animShine.transform.SetParent(_baseBottom.gameObject.transform);
						_animShine.transform.localScale = SceneManager.instance.GetMelvefenAnimeScale();
						_animShine.transform.localPosition = Vector3.zero + new Vector3(0.0f, 280.0f, 0.0f);
						_animShine.gameObject.SetActive(false);

						GameObject startAnimeObject = Instantiate(ResourcesManager.instance.LoadObject(ANIM_FILE_START, false)) as GameObject;
						_animStart = startAnimeObject.GetComponent<MelvefenPlayer>();
						_animStart.sortOffset = ANIME_SORT_ORDER_START;
						_animStart.transform.SetParent(_baseBottom.gameObject.transform);
						_animStart.transform.localScale = Vector3.one;
						_animStart.transform.localPosition = Vector3.zero + new Vector3(0.0f, 50.0f, 0.0f);
						_animStart.gameObject.SetActive(false);
						
						_touchBase.gameObject.SetActive(false);
						_isLow = false;
					}
					else
					{
						_touchBase.gameObject.SetActive(true);
						_isLow = true;
					}

					// The logo animation is created at every quality level, so _animLogo is set
					// whenever Start has finished.
					GameObject logoAnimeObject = Instantiate(ResourcesManager.instance.LoadObject(ANIM_FILE_LOGO, false)) as GameObject;
					_animLogo = logoAnimeObject.GetComponent<MelvefenPlayer>();
					_animLogo.sortOffset = ANIME_SORT_ORDER_LOGO;
					_animLogo.transform.SetParent(_baseBottom.gameObject.transform);
					_animLogo.transform.localScale = SceneManager.instance.GetMelvefenAnimeScale();
					_animLogo.transform.localPosition = Vector3.zero + new Vector3(0.0f, 340.0f, 0.0f);
					_animLogo.gameObject.SetActive(false);
				}

				// プレイヤーの状態(BAN)
				LocalData.AccountData accountData = LocalData.instance.accountData;
				// For a banned account both buttons are hidden; OnClick then goes straight to
				// StartGame.
				if (accountData.isBan == true)
				{
					_buttonMenu.SetActive(false);
					_buttonData.SetActive(false);
				}
				else
				{
					_buttonMenu.SetActive(true);
					_buttonData.SetActive(true);

					LocalData.TutorialData tutorialData = LocalData.instance.tutorialData;

					// The data button is shown only when the tutorial step is Finish.
					if (tutorialData.step != TutorialDefine.eTutorialStep.Finish)
					{
						_buttonData.SetActive(false);
					}
				}

				// GroupID表示
				_textGroup.gameObject.SetActive(true);
				// groupId 1 to 8 shows Group : A to Group : H. Any other value, including 0, hides
				// the label.
				switch(accountData.groupId)
				{
				case 1:
					_textGroup.text = "Group : A";
					break;
				case 2:
					_textGroup.text = "Group : B";
					break;
				case 3:
					_textGroup.text = "Group : C";
					break;
				case 4:
					_textGroup.text = "Group : D";
					break;
				case 5:
					_textGroup.text = "Group : E";
					break;
				case 6:
					_textGroup.text = "Group : F";
					break;
				case 7:
					_textGroup.text = "Group : G";
					break;
				case 8:
					_textGroup.text = "Group : H";
					break;
				default:
					_textGroup.gameObject.SetActive(false);
					break;
				}

				// 位置調整
				Vector3 posVersion = _textVersion.transform.localPosition;
				Vector3 posId = _textId.transform.localPosition;
				Vector3 posGroup = _textGroup.transform.localPosition;
				// Stacks the labels upward from y 8 in steps of 26. With a positive group id the
				// version, ID and group sit at 60, 34 and 8. With only a viewer id the version
				// sits at 34 and the ID at 8. Otherwise only the version shows, at 8.
				if( accountData.groupId > 0 )
				{
					// グループID表示中
					posVersion.y = 60;
					posId.y = 34;
					posGroup.y = 8;
				}
				else if( viewerId > 0 )
				{
					// ビューワーID表示中
					posVersion.y = 34;
					posId.y = 8;
				}
				else
				{
					posVersion.y = 8;
				}
				_textVersion.transform.localPosition = posVersion;
				_textId.transform.localPosition = posId;
				_textGroup.transform.localPosition = posGroup;
			}
			// Raises the same Certification flag that OnApplicationFocus raises on regaining
			// focus.
			Certification.CheckUrlScheme = true;

			// The panel stays disabled until SetupTitleSettings settles the background; each path
			// of that method turns it back on. LoadCustomTitleSettings must run first, because
			// SetupTitleSettings reads the asset names it fills in.
			SetUIPanelEnabled(false);
			LoadCustomTitleSettings();
			SetupTitleSettings();

			// フラグ初期化
			_parentPopupFlag = false;
			// Both popup guards start cleared, so the first tap or menu press is accepted.
			_childPopupFlag = false;
		}

		//----------------------------------------------------------------------
		//!	@brief	フォーカス
		//!	@param1	(IN) focusStatus フォーカス状態
		//----------------------------------------------------------------------
		private void OnApplicationFocus(bool focusStatus)
		{
			// On regaining focus the URL-scheme check flag is raised again. On losing focus
			// DataConfirm is closed.
			if(focusStatus == true)
			{
				Certification.CheckUrlScheme = true;
			}else{
				_popup[(int)ePopupType.DataConfirm].Close();	//ID引き継ぎ設定確認ポップアップ
			}
		}

		void Update()
		{
			// Only the low-quality prompt is animated here. Before a start the alpha follows 0.5 *
			// (1 + cos(2π·n/60)): n = 0 gives 1, n = 15 gives 0.5 and n = 30 gives 0, a full pulse
			// every 60 frames.
			if(_isLow)
			{
				if(_isBlink)
				{
					_animCounter++;
					// While blinking, the counter runs 0 to 3. Alpha is 0.5 on counts 0 and 1
					// (below BLINK_FRAME) and 1.0 on counts 2 and 3, a four-frame flicker.
					if(_animCounter >= 4)
					{
						_animCounter = 0;
					}

					if(_animCounter < BLINK_FRAME)
					{
						_touchText.alpha = 0.5f;
					}
					else
					{
						_touchText.alpha = 1.0f;
					}
				}
				else
				{
					_animCounter++;
					if(_animCounter >= TEXT_ANIM_FRAME)
					{
						_animCounter = 0;
					}
					float normalized = (float)_animCounter / TEXT_ANIM_FRAME;
					_touchText.alpha	= 0.5f * (1.0f + Mathf.Cos( 2.0f * Mathf.PI * normalized) );
				}
			}
		}

		//----------------------------------------------------------------------
		//!	@brief	読み込み完了
		//----------------------------------------------------------------------
		public override void FinishLoad()
		{
		}

		//----------------------------------------------------------------------
		//!	@brief	ビュー処理の開始前に呼ばれる
		//----------------------------------------------------------------------
		public override void StartViewProcess()
		{
			// Shows the animations created inactive in Start. Shine and start are null on low
			// quality, so each one is checked first.
			if(SceneManager.instance != null)
			{
				SceneManager.instance.SetVisibleSimplePopup(true);
			}
			
			if(_animLogo != null)
			{
				_animLogo.gameObject.SetActive(true);
			}
			if(_animShine != null)
			{
				_animShine.gameObject.SetActive(true);
			}
			if(_animStart != null)
			{
				_animStart.gameObject.SetActive(true);
			}

			// The title call runs before the BGM. When PlayTitleCall falls into its lottery path
			// it resets settings, so _bgmName is the default by the time PlayBgmWithName reads it.
			PlayTitleCall();
			PlayBgmWithName(_bgmName);
		}

		//----------------------------------------------------------------------
		//!	@brief	メニューポップアップを開く
		//----------------------------------------------------------------------
		public void OnClickMenuButton()
		{
			// _parentPopupFlag stops a second top-level popup. Only OnPopupClose clears it, and
			// only when no next popup is queued and no game start is pending.
			if(_parentPopupFlag == true)
			{
				return;
			}
			_popup[1].Open();
			_isMovieTimer		=	false;
			_parentPopupFlag = true;
		}
		//----------------------------------------------------------------------
		//!	@brief	ゲーム開始ボタンを押したとき
		//----------------------------------------------------------------------
		public void OnClick()
		{
			// The flag is set before branching, so even the direct StartGame paths block further
			// taps on the menu and start buttons.
			if(!_isActive || _parentPopupFlag == true)
			{
				return;
			}

			_parentPopupFlag = true;
			LocalData.AccountData accountData = LocalData.instance.accountData;
			// A banned account skips both gating popups. An account not yet combined sees the
			// Start popup when its tutorial step is New and DataWarning when it is Finish.
			// Everything else starts at once.
			if (accountData.isBan == true)
			{
				StartGame();
			}
			else if(
				!Cute.DataMigration.isCombineSucceed()
				&&  LocalData.instance.tutorialData.step == TutorialDefine.eTutorialStep.New)
			{
				// 一度もゲームを始めていないユーザー
				_popup[(int)ePopupType.Start].Open();
				AudioManager.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
			}
			else if(!Cute.DataMigration.isCombineSucceed()
			        && LocalData.instance.tutorialData.step == TutorialDefine.eTutorialStep.Finish)
			{
				// チュートリアルスキップしたが、引き継ぎを行っていないユーザー
				_popup[(int)ePopupType.DataWarning].Open();
				AudioManager.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
			}
			else
			{
				StartGame();
			}
		}

		//----------------------------------------------------------------------
		//!	@brief	ゲームスタート
		//----------------------------------------------------------------------
		public void StartGame()
		{
			// Makes the start one-shot. A repeated tap, or OnPopupClose calling again, returns
			// here with no effect.
			if(!_isActive)
			{
				return;
			}
			_isActive = false;
			
			// Low quality switches the touch prompt to blinking. Otherwise the start animation
			// plays "out", and _animStart exists in exactly that case. FinishAnimation is empty,
			// so the next step is driven by ClickProcess, not by the end of the animation.
			if(_isLow)
			{
				_isBlink = true;
			}
			else
			{
				_animStart.Play("out", FinishAnimation);
			}
			AudioManager.instance.PlaySeFromId(SoundDefine.eSeId.Title, false);

			StartCoroutine(ClickProcess());
		}

		private void FinishAnimation()
		{
		}

		//----------------------------------------------------------------------
		//!	@brief	スタートボタンを押したときの処理
		//----------------------------------------------------------------------
		private IEnumerator ClickProcess()
		{
			// Raises the input mask, then waits half a second before choosing the next view.
			SceneManager.instance.SetMaskActive(true);

			yield return new WaitForSeconds(0.5f);

			LocalData.TutorialData tutorialData = LocalData.instance.tutorialData;
			// Tutorial step New goes to the Tutorial view. Otherwise the saved live-play and
			// producer-rank data are loaded first, plus the downloaded song data when
			// LocalDataManager exists.
			if(tutorialData.step == TutorialDefine.eTutorialStep.New)
			{
				//	チュートリアル開始
				SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Tutorial);
			}
			else
			{
				//	バトル関連データロード。
				LocalData.instance.livePlay.Load();
				LocalData.ProducerRankLocalData producerData = LocalData.instance.producerRankLocalData;
				producerData.Load();
				
				//	楽曲ダウンロードデータロード
				if(!LocalDataManager.IsInstanceEmpty())
				{
					LocalLiveData localLiveData = LocalDataManager.instance.localLiveData;
					localLiveData.Load();
				}

				//	リザルト待ちRESTの実行
				if(tutorialData.step == TutorialDefine.eTutorialStep.Finish && LocalData.instance.livePlay.step != LiveDefine.eLivePlayStep.LIVE_STARTSTEP_END)
				{
					// With the tutorial finished and a live play that did not reach
					// LIVE_STARTSTEP_END, a LiveSendLogTask is sent before any view change. The
					// mask is lifted first, and OnEndLiveSendTaskSuccess then decides between a
					// popup and ChangeScene.
					SceneManager.instance.SetMaskActive(false);
					LiveSendLogTask task = new LiveSendLogTask();
					task.SetParameter();

					// The same method name is passed for both failure callbacks, and overload
					// resolution picks the ResultCode or the int overload to fit each delegate
					// type.
					yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task,OnEndLiveSendTaskSuccess,OnEndLiveSendTaskError,OnEndLiveSendTaskError));
				}
				//または、シーン遷移
				else
				{
					ChangeScene();
				}
			}
			//SNSサインイン
			if(SingletonMonoBehaviour<LocalData>.instance.userSnsData.isSnsAccountLogin)
			{
				// Runs after either branch, including after the send coroutine has finished.
				AchievementImpl.instance.SignIn(null);
			}
		}
		
		//----------------------------------------------------------------------
		//!	@brief	ビュー終了前の処理
		//----------------------------------------------------------------------
		public override void PrepareEndView()
		{
			// Lowers the mask raised by ClickProcess before handing the end of the view to
			// SceneManager.
			SceneManager.instance.SetMaskActive(false);
			
			SceneManager.instance.EndView();
		}
		
		//----------------------------------------------------------------------
		//!	@brief	シーン遷移する
		//----------------------------------------------------------------------
		private void ChangeScene()
		{
			// The single exit to BootMain. Every live send-log popup gets it as its close
			// callback.
			SceneManager.instance.ChangeView(StageSceneDefine.eViewId.BootMain);
		}

		//----------------------------------------------------------------------
		//!	@brief	ジャケットタッチアニメ終了
		//----------------------------------------------------------------------
		private void OnFinishTouchAnim()
		{
		}

		//----------------------------------------------------------------------
		//!	@brief	OSのバックキーを押したときのイベント
		//----------------------------------------------------------------------
		public override void OnPushOsBackKey()
		{			
			// Ignored once StartGame has run. The first active popup in enum order is routed to
			// its cancel handler; DataWarning is closed directly and _isActive is set true again.
			// Any active popup, including the finish popups, which have no branch here, counts as
			// open and suppresses the quit prompt.
			if(!_isActive)
			{
				return;
			}

			base.OnPushOsBackKey();

			bool popupOpend = false;

			for(int i = 0; i < POPUP_NUM; i++)
			{
				if(_popup[i].IsActive())
				{
					if(i == (int)ePopupType.Start)
					{
						OnClickStartPopupButton();
					}
					else if(i == (int)ePopupType.Menu)
					{
						OnClickMenuPopupButton();
					}
					else if(i == (int)ePopupType.DataConfirm)
					{
						OnClickDataConfirmCancelButton();
					}
					else if(i == (int)ePopupType.DataWarning)
					{
						_popup[(int)ePopupType.DataWarning].Close();
						_isActive = true;
						AudioManager.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
					}
					else if(i == (int)ePopupType.CacheConfirm)
					{
						OnClickCacheConfirmCancelButton();
					}
					else if(i == (int)ePopupType.SupportConfirm)
					{
						OnClickSupportConfirmCancelButton();
					}
					else if(i == (int)ePopupType.OfficialConfirm)
					{
						OnClickOfficialConfirmCancelButton();
					}
					else if(i == (int)ePopupType.FaqConfirm)
					{
						OnClickFaqConfirmCancelButton();
					}
					
					popupOpend = true;
					break;
				}
			}

			//ネットワーク接続エラー中はURLスキームで
			//タイトルシーンに再度入って入る時がある
			if( CloseURLSchemePopUp() == true)
			{
				// An open URL-scheme popup is closed first, and closing it ends back-key handling,
				// so it takes priority over the quit prompt.
				return;
			}

			// 終了確認ポップアップ
			if(!popupOpend)
			{
				// The quit confirmation appears only when no table popup was open. Its decide
				// button quits the application.
				SceneManager.instance.OpenSimplePopup(
					"アプリ終了確認",
					"アプリを終了してもよろしいですか？",
					Popup.eButtonType.YES_NO,
					OnFinishConfirmDecideButton,
					OnFinishConfirmCancelButton,
					true
				);
			}
		}

		public void OnFinishConfirmDecideButton()
		{
			Application.Quit();
		}

		public void OnFinishConfirmCancelButton()
		{
		}
		
		//----------------------------------------------------------------------
		//	ゲーム開始ポップアップ
		//----------------------------------------------------------------------
		private void OnClickStartPopupButton()
		{
			// Closes with no flags set, so OnPopupClose finds nothing queued and clears
			// _parentPopupFlag.
			_popup[(int)ePopupType.Start].Close();
		}
		private void OnClickStartStartButton()
		{
			// The flag is set first, then Close runs, so OnPopupClose sees _isGameStart and calls
			// StartGame.
			_isGameStart = true;
			_popup[(int)ePopupType.Start].Close();
		}
		public void OnClickStartDataButton()
		{
			// Queues DataConfirm. OnPopupClose then chooses its page by the same rules as
			// OnClickMenuDataButton.
			_nextPopup = ePopupType.DataConfirm;
			_popup[(int)ePopupType.Start].Close();
		}

		//----------------------------------------------------------------------
		//!	@brief	メニューポップアップを閉じる
		//----------------------------------------------------------------------
		private void OnClickMenuPopupButton()
		{
			_popup[(int)ePopupType.Menu].Close();
		}

		//----------------------------------------------------------------------
		//	メニューポップアップ
		//----------------------------------------------------------------------
		public void OnClickMenuDataButton()
		{
			// Ignored while a top-level popup is open.
			if(_parentPopupFlag == true)
			{
				return;
			}
				
			// If combine is possible and not yet done, DataConfirm opens at page 0 with CLOSE_NEXT
			// buttons. If it is already done, DataFinished opens. If combine is not possible,
			// DataConfirm opens at page 4 with YES_NO buttons. SetButton always follows the change
			// of buttonType so the new layout is applied before Open.
			if (Cute.DataMigration.canCombine()) {
				// combine実行できる条件を満たしている場合
				if (Cute.DataMigration.isCombineSucceed() == false) {
					_dataConfirmPageNo = 0;
					_popup[(int)ePopupType.DataConfirm].buttonType = Popup.eButtonType.CLOSE_NEXT;
					_popupContentData.SetPage(_dataConfirmPageNo);
					_popup[(int)ePopupType.DataConfirm].SetButton();
					_popup[(int)ePopupType.DataConfirm].Open();
				} else {
					_popup[(int)ePopupType.DataFinished].SetButton();
					_popup[(int)ePopupType.DataFinished].Open();
				}
			} else {
				// migrate実行
				_dataConfirmPageNo = 4;
				_popup[(int)ePopupType.DataConfirm].buttonType = Popup.eButtonType.YES_NO;
				_popupContentData.SetPage(_dataConfirmPageNo);
				_popup[(int)ePopupType.DataConfirm].SetButton();
				_popup[(int)ePopupType.DataConfirm].Open();
			}
			
			_isMovieTimer		=	false;
			_parentPopupFlag = true;
		}

		private void OnClickMenuCacheButton()
		{
			// _childPopupFlag stops a second menu item from queueing another popup while the menu
			// closes. The cancel handlers of the confirm popups clear it and queue Menu again.
			if(_childPopupFlag == true)
			{
				return;
			}
			_childPopupFlag = true;

			// Closing the menu triggers OnPopupClose, which opens CacheConfirm.
			_nextPopup = ePopupType.CacheConfirm;
			_popup[(int)ePopupType.Menu].Close();
		}

		private void OnClickMenuSupportButton()
		{
			// Same pattern as the cache item: closing the menu leads OnPopupClose to open
			// SupportConfirm.
			if(_childPopupFlag == true)
			{
				return;
			}
			_childPopupFlag = true;
			
			_nextPopup = ePopupType.SupportConfirm;
			_popup[(int)ePopupType.Menu].Close();
		}

		private void OnClickMenuOfficialButton()
		{
			// Same pattern: the menu closes and OnPopupClose then opens OfficialConfirm.
			if(_childPopupFlag == true)
			{
				return;
			}
			_childPopupFlag = true;
			
			_nextPopup = ePopupType.OfficialConfirm;
			_popup[(int)ePopupType.Menu].Close();
		}

		private void OnClickMenuInfoButton()
		{
			if(_childPopupFlag == true)
			{
				return;
			}

			// When the network is reachable, builds a new three-tab switch with labels from static
			// text and opens the news web view with it. Otherwise an error popup is shown. Either
			// way _childPopupFlag is set; OnClickInfoCloseButton or OnClickErrorCloseButton clears
			// it.
			if (Cute.Toolbox.NetworkManager.IsReachability())
			{
				GameObject buttonObject = Instantiate(_switchButtonS3);
				SwitchButton button = buttonObject.GetComponent<SwitchButton>();
				// Tab 0, Update, starts selected, matching the NEWS page loaded first.
				button.defaultActiveIndex = 0;
				button.SetText((int)eInfoType.Update, MasterDataManager.instance.GetStaticText(STATIC_TEXT_UPDATE_INFOMATION));
				button.SetText((int)eInfoType.Event, MasterDataManager.instance.GetStaticText(STATIC_TEXT_EVENT_INFOMATION));
				button.SetText((int)eInfoType.Trouble, MasterDataManager.instance.GetStaticText(STATIC_TEXT_BUG_INFOMATION));
				button.Init();
				
				// Each tab gets its own EventDelegate, so parameters[0] can carry a different
				// eInfoType into OnClickInfoSwitchButton.
				EventDelegate updateInfoCallback = new EventDelegate(this, "OnClickInfoSwitchButton");
				updateInfoCallback.parameters[0].value = eInfoType.Update;
				button.SetCallbackFunc((int)eInfoType.Update, updateInfoCallback);
				
				EventDelegate eventInfoCallback = new EventDelegate(this, "OnClickInfoSwitchButton");
				eventInfoCallback.parameters[0].value = eInfoType.Event;
				button.SetCallbackFunc((int)eInfoType.Event, eventInfoCallback);
				
				EventDelegate troubleInfoCallback = new EventDelegate(this, "OnClickInfoSwitchButton");
				troubleInfoCallback.parameters[0].value = eInfoType.Trouble;
				button.SetCallbackFunc((int)eInfoType.Trouble, troubleInfoCallback);
				
				SceneManager.instance.OpenWebView(
					StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.NEWS),
					MasterDataManager.instance.GetStaticText(StaticText.TextId.Mail0001),
					INFO_HEIGHT,
					INFO_MARGIN_TOP,
					INFO_MARGIN_BOTTOM,
					INFO_MARGIN_LEFT,
					INFO_MARGIN_RIGHT,
					buttonObject,
					INFO_SWITCH_BUTTON_X,
					INFO_SWITCH_BUTTON_Y);
				// The web view is not one of the table popups, so its close callback is set here.
				SceneManager.instance.SetCallBackAfterClosingWebView(OnClickInfoCloseButton);
				
				_childPopupFlag = true;
			}
			else
			{
				string title = MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0098);
				string message = MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0099);
				SceneManager.instance.OpenErrorPopup(title, message, Popup.eButtonType.CLOSE, null, OnClickErrorCloseButton, true);
				_childPopupFlag = true;
			}
		}

		private void OnClickInfoSwitchButton(eInfoType infoType)
		{
			// Update loads the news page, Event the event page, and any other value (Trouble) the
			// trouble page, all in the same web view.
			if(infoType == eInfoType.Update)
			{
				SceneManager.instance.ChangeWebViewUrl(
					StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.NEWS));
			}
			else if(infoType == eInfoType.Event)
			{
				SceneManager.instance.ChangeWebViewUrl(
					StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.EVENT));
			}
			else
			{
				SceneManager.instance.ChangeWebViewUrl(
					StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.TROUBLE));
			}
		}

		private void OnClickMenuTutorialSkipButton()
		{
		}

		private void OnClickMenuFaqButton()
		{
			// Same pattern as the other menu items: the menu closes and OnPopupClose then opens
			// FaqConfirm.
			if(_childPopupFlag == true)
			{
				return;
			}
			_childPopupFlag = true;
			
			_nextPopup = ePopupType.FaqConfirm;
			_popup[(int)ePopupType.Menu].Close();
		}

		//----------------------------------------------------------------------
		//!	@brief	チュートリアル未完了時 引き続き遊ぶ
		//----------------------------------------------------------------------
		private void OnClickDataWarningCancelButton()
		{
			// Continue playing: the flag is set before Close, so OnPopupClose starts the game.
			_isGameStart = true;
			_popup[(int)ePopupType.DataWarning].Close();
		}
		
		//----------------------------------------------------------------------
		//!	@brief	チュートリアル未完了時 引き継ぎ設定へ
		//----------------------------------------------------------------------
		private void OnClickDataWarningDecideButton()
		{
			// Go to data settings: queues DataConfirm, whose page OnPopupClose chooses when this
			// popup closes.
			_nextPopup = ePopupType.DataConfirm;
			_popup[(int)ePopupType.DataWarning].Close();
		}
		
		//----------------------------------------------------------------------
		//!	@brief	ID引き継ぎ設定 いいえ
		//----------------------------------------------------------------------
		private void OnClickDataConfirmCancelButton()
		{
			// Pages 0, 3 and 4 close the popup. Page 1 steps back to page 0 and restores
			// CLOSE_NEXT. Page 2 closes through the second check; the page 1 branch sets the page
			// to 0 first, so it never reaches that check.
			if(_dataConfirmPageNo == 0 || _dataConfirmPageNo == 3 || _dataConfirmPageNo == 4)
			{
				_popup[(int)ePopupType.DataConfirm].Close();
			}
			else if(_dataConfirmPageNo == 1)
			{
				_dataConfirmPageNo = 0;
				_popupContentData.SetPage(_dataConfirmPageNo);
				_popup[(int)ePopupType.DataConfirm].buttonType = Popup.eButtonType.CLOSE_NEXT;
				_popup[(int)ePopupType.DataConfirm].SetButton();
			}
			
			if(_dataConfirmPageNo == 2)
			{
				_popup[(int)ePopupType.DataConfirm].Close();
			}
		}
		
		//----------------------------------------------------------------------
		//!	@brief	ID引き継ぎ設定 はい
		//----------------------------------------------------------------------
		private void OnClickDataConfirmDecideButton()
		{
			// Page 0 moves to page 1 with OK_RETURN buttons. Page 1 starts combine with a URL
			// built from the UserId. Page 4 starts migration with a URL built from the Udid. Any
			// other page does nothing.
			if(_dataConfirmPageNo == 0)
			{
				_dataConfirmPageNo = 1;
				_popupContentData.SetPage(_dataConfirmPageNo);
				_popup[(int)ePopupType.DataConfirm].buttonType = Popup.eButtonType.OK_RETURN;
				_popup[(int)ePopupType.DataConfirm].SetButton();
			}
			else if(_dataConfirmPageNo == 1)
			{
				Cute.DataMigration.CombineStart(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.COMBINE, Cute.Certification.UserId));
				_popup[(int)ePopupType.DataConfirm].Close();
			}
			else if(_dataConfirmPageNo == 4)
			{
				Cute.DataMigration.MigrationStart(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.MIGRATION, Cute.Certification.Udid));
				_popup[(int)ePopupType.DataConfirm].Close();
			}
		}

		//----------------------------------------------------------------------
		//!	@brief	データ引き継き完了
		//----------------------------------------------------------------------
		private void OnClickDataFinishCloseButton()
		{
			// A successful migration resets the software. Any other result just closes the popup.
			if(URLScheme.IsMigrationOK())
			{
				Cute.ISoftwareReset.SoftwareReset();
			}
			else if (URLScheme.IsMigrationNG())
			{
				_popup[(int)ePopupType.DataFinish].Close();
			}
			else
			{
				_popup[(int)ePopupType.DataFinish].Close();
			}
		}

		//----------------------------------------------------------------------
		//!	@brief	引き継ぎ完了
		//----------------------------------------------------------------------
		private void OnClickDataFinishedCloseButton()
		{
			_popup[(int)ePopupType.DataFinished].Close();
		}
		
		//----------------------------------------------------------------------
		//!	@brief	アカウントサイトへ
		//----------------------------------------------------------------------
		private void OnClickDataFinishedBNIDSite()
		{
			// Opens the external account site in the browser, then closes the popup the same way
			// as the close button.
			Application.OpenURL("https://id.example/");
			OnClickDataFinishedCloseButton();
		}
		
		//----------------------------------------------------------------------
		//!	@brief	キャッシュ削除確認 いいえ
		//----------------------------------------------------------------------
		private void OnClickCacheConfirmCancelButton()
		{
			// Queues Menu again, so closing this popup returns to the menu, and clears
			// _childPopupFlag so another item can be picked.
			_nextPopup = ePopupType.Menu;
			_childPopupFlag = false;
			_popup[(int)ePopupType.CacheConfirm].Close();
		}
		
		//----------------------------------------------------------------------
		//!	@brief	キャッシュ削除確認 はい
		//----------------------------------------------------------------------
		private void OnClickCacheConfirmDecideButton()
		{
			// Clears every asset bundle, then deletes the folder savePath/d and everything in it
			// if it exists. LocalDataManager is unloaded before the folder is removed.
			Cute.Toolbox.AssetManager.ClearAssetBundleAll(true);
			var path = Cute.AssetManager.savePath + "/d";
			if(Directory.Exists(path))
			{
				if (!LocalDataManager.IsInstanceEmpty())
				{
					LocalDataManager.instance.Unload();
				}

				Directory.Delete(path, true);
			}
			
			// Queues CacheFinish, which OnPopupClose opens once this confirmation has closed.
			_childPopupFlag = false;
			_nextPopup = ePopupType.CacheFinish;
			_popup[(int)ePopupType.CacheConfirm].Close();
		}
		
		//----------------------------------------------------------------------
		//!	@brief	キャッシュ削除完了
		//----------------------------------------------------------------------
		private void OnClickCacheFinishCloseButton()
		{
			_popup[(int)ePopupType.CacheFinish].Close();
		}
		
		//----------------------------------------------------------------------
		//!	@brief	問い合わせ はい
		//----------------------------------------------------------------------
		private void OnClickSupportConfirmDecideButton()
		{
			// Opens the support page in the browser. This handler neither closes the popup nor
			// changes any flag.
			Application.OpenURL("http://support.example/contact/note_c/1699");
		}

		//----------------------------------------------------------------------
		//!	@brief	問い合わせ いいえ
		//----------------------------------------------------------------------
		private void OnClickSupportConfirmCancelButton()
		{
			// Same as the cache cancel: queues the menu again and allows another item.
			_nextPopup = ePopupType.Menu;
			_childPopupFlag = false;
			_popup[(int)ePopupType.SupportConfirm].Close();
		}

		//----------------------------------------------------------------------
		//!	@brief	公式サイト へ移動
		//----------------------------------------------------------------------
		private void OnClickOfficialConfirmDecideButton()
		{
			// Opens the official site in the browser. The popup and the flags are left as they
			// are.
			Application.OpenURL("http://official.example/game/");
		}
		
		//----------------------------------------------------------------------
		//!	@brief	公式サイト いいえ
		//----------------------------------------------------------------------
		private void OnClickOfficialConfirmCancelButton()
		{
			// Same as the cache cancel: queues the menu again and allows another item.
			_nextPopup = ePopupType.Menu;
			_childPopupFlag = false;
			_popup[(int)ePopupType.OfficialConfirm].Close();
		}
		
		//----------------------------------------------------------------------
		//!	@brief	よくあるお問い合わせ(サポート) はい
		//----------------------------------------------------------------------
		private void OnClickFaqConfirmDecideButton()
		{
			// Opens the FAQ page in the browser. The popup and the flags are left as they are.
			Application.OpenURL("http://support.example/contact/faq_list/1699");
		}

		//----------------------------------------------------------------------
		//!	@brief	よくあるお問い合わせ(サポート) いいえ
		//----------------------------------------------------------------------
		private void OnClickFaqConfirmCancelButton()
		{
			// Same as the cache cancel: queues the menu again and allows another item.
			_nextPopup = ePopupType.Menu;
			_childPopupFlag = false;
			_popup[(int)ePopupType.FaqConfirm].Close();
		}
		
		//----------------------------------------------------------------------
		//!	@brief	お知らせWeb閉じる
		//----------------------------------------------------------------------
		private void OnClickInfoCloseButton()
		{
			// The web view is not a table popup, so OnPopupClose is called by hand. With nothing
			// queued, it clears _parentPopupFlag.
			_childPopupFlag = false;
			OnPopupClose();
		}

		//----------------------------------------------------------------------
		//!	@brief	エラーポップアップ閉じる
		//----------------------------------------------------------------------
		private void OnClickErrorCloseButton()
		{
			// Same as the info close path: the error popup is not a table popup, so OnPopupClose
			// is called directly.
			_childPopupFlag = false;
			OnPopupClose();
		}

		//----------------------------------------------------------------------
		//!	@brief	ポップアップを閉じたときのコールバックメソッド
		//----------------------------------------------------------------------
		private void OnPopupClose()
		{
			// After-close callback shared by every table popup. A pending game start wins.
			// Otherwise a queued DataConfirm reopens with its page chosen by migration state,
			// another queued popup just opens, and with nothing queued the title goes idle by
			// clearing _parentPopupFlag.
			if(_isGameStart)
			{
				StartGame();
			}
			else
			{
				if(_nextPopup != ePopupType.None)
				{
					if(_nextPopup == ePopupType.DataConfirm)
					{
						if(Cute.DataMigration.canCombine())
						{
							if(Cute.DataMigration.isCombineSucceed() == false)
							{
								_dataConfirmPageNo = 0;
								_popup[(int)ePopupType.DataConfirm].buttonType = Popup.eButtonType.CLOSE_NEXT;
								_popupContentData.SetPage(_dataConfirmPageNo);
								_popup[(int)ePopupType.DataConfirm].SetButton();
								_popup[(int)ePopupType.DataConfirm].Open();
							}
							else
							{
								_popup[(int)ePopupType.DataFinished].SetButton();
								_popup[(int)ePopupType.DataFinished].Open();
							}
						}
						else
						{
							_dataConfirmPageNo = 4;
							_popup[(int)ePopupType.DataConfirm].buttonType = Popup.eButtonType.YES_NO;
							_popupContentData.SetPage(_dataConfirmPageNo);
							_popup[(int)ePopupType.DataConfirm].SetButton();
							_popup[(int)ePopupType.DataConfirm].Open();
						}
					}
					else
					{
						// Safe to use as an index, since None was ruled out above.
						_popup[(int)_nextPopup].Open();
					}
				}
				else
				{
					_isMovieTimer		=	true;
					_parentPopupFlag    =   false;
				}
				
				// Cleared on every path except game start, so a queued popup opens only once.
				_nextPopup = ePopupType.None;
			}
		}

		//======================================================================
		//!	@brief	URLスキーム
		//======================================================================
		//----------------------------------------------------------------------
		//!	@brief	URLスキームポップアップ
		//----------------------------------------------------------------------
		public static void URLSchemePopUp()
		{
			// Static, so it loads its own prefabs from Resources and parents them under
			// SceneManager's uiRoot instead of using _popup. It acts only while a data migration
			// is in progress, and each result branch ends with ProgressOver.
			if(Cute.DataMigration.isProgressing())
			{
				// A successful combine shows page 2 of TitlePopupData in an OK popup. A failed
				// combine, a failed migration and any unknown result show error popups with the
				// URLScheme error text.
				if(Cute.URLScheme.IsCombineOK())
				{
					Popup	l_popup		=	(Instantiate(ResourcesManager.instance.LoadObject("Prefabs/Parts/PopupTitleL", false)) as GameObject).GetComponent<Popup>();

					GameObjectUtility.SetTransformParent(l_popup.gameObject, SceneManager.instance.uiRoot.transform);
					l_popup.buttonType	=	Popup.eButtonType.OK;

					GameObject	l_gmo			=	Instantiate(ResourcesManager.instance.LoadObject("Prefabs/View/Title/TitlePopupData", false) as GameObject);
					TitlePopupData	l_popupDate	=	l_gmo.GetComponent<TitlePopupData>();
					l_popupDate.SetPage(2);
					l_popup.AddChild(l_gmo, 0 ,0);

					// The OK button goes through CloseURLSchemePopUp, so _popupUrlScheme is
					// cleared when the popup closes.
					EventDelegate	l_delegate	=	new EventDelegate(() => {
						CloseURLSchemePopUp();
					});

					l_popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, l_delegate);
					l_popup.height		=		POPUP_HEIGHT_DATA_CONFIRM;
					// Higher sort order and depth than the table popups, so it draws above them.
					l_popup.SetSortOrder(POPUP_SORT_ORDER_URLSCHEME);
					l_popup.SetDepth(POPUP_DEPTH_URLSCHEME);
					l_popup.SetButton();
					l_popup.Open();

					// Stored so that the OK button or the back key can close it later.
					_popupUrlScheme	=	l_popup;
				}
				else if(Cute.URLScheme.IsCombineNG())
				{
					SceneManager.instance.OpenErrorPopup(
						"引き継ぎ設定失敗",
						Cute.URLScheme.getErrorMessage(),
						Popup.eButtonType.CLOSE,
						null,
						null,
						true
						);
				}
				else if(Cute.URLScheme.IsMigrationOK())
				{
					// A successful migration shows the finish content in an OK popup, and its
					// button resets the software.
					Popup	l_popup		=	(Instantiate(ResourcesManager.instance.LoadObject("Prefabs/Parts/PreCommonPopupTitle", false)) as GameObject).GetComponent<Popup>();

					GameObjectUtility.SetTransformParent(l_popup.gameObject, SceneManager.instance.uiRoot.transform);
					l_popup.buttonType	=	Popup.eButtonType.OK;

					GameObject	l_gmo			=	Instantiate(ResourcesManager.instance.LoadObject("Prefabs/View/Title/TitlePopupDataFinish", false) as GameObject);
					l_popup.AddChild(l_gmo, 0 ,0);

					EventDelegate	l_delegate	=	new EventDelegate(() => {
						Cute.ISoftwareReset.SoftwareReset();
					});

					l_popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, l_delegate);
					l_popup.height		=		POPUP_HEIGHT_DATA_FINISH;
					l_popup.SetSortOrder(POPUP_SORT_ORDER_URLSCHEME);
					l_popup.SetDepth(POPUP_DEPTH_URLSCHEME);
					l_popup.SetButton();
					l_popup.Open();

					_popupUrlScheme	=	l_popup;
				}
				else if(Cute.URLScheme.IsMigrationNG())
				{
					// A failed migration that is marked finished resets the software when OK is
					// pressed. Otherwise the error popup simply closes.
					if(Cute.URLScheme.IsMigrationFinished())
					{
						SceneManager.instance.OpenErrorPopup(
							"引き継ぎ入力",
							Cute.URLScheme.getErrorMessage(),
							Popup.eButtonType.OK,
							null,
							() =>
							{
								Cute.ISoftwareReset.SoftwareReset();
							},
							true
							);
					}
					else
					{
						SceneManager.instance.OpenErrorPopup(
							"引き継ぎ入力失敗",
							Cute.URLScheme.getErrorMessage(),
							Popup.eButtonType.CLOSE,
							null,
							null,
							true
							);
					}
				}
				else
				{
					SceneManager.instance.OpenErrorPopup(
						"引き継ぎ",
						Cute.URLScheme.getErrorMessage(),
						Popup.eButtonType.CLOSE,
						null,
						null,
						true
						);
				}

				// Ends the migration progress, so a later call shows nothing until a new migration
				// starts.
				Cute.DataMigration.ProgressOver();
			}
		}

		//----------------------------------------------------------------------
		//!	@brief  URLスキーム関連によるポップアップを閉じる.
		//!		@return 	URLスキーム関連ポップアップを閉じた場合true(終了指示)、なければfalse
		//----------------------------------------------------------------------
		public static bool CloseURLSchemePopUp()
		{
			// Returns true only when a tracked popup existed. The field is set to null, so a
			// second call returns false. Error popups opened by URLSchemePopUp are not tracked
			// here.
			if( _popupUrlScheme != null )
			{
				_popupUrlScheme.Close();
				_popupUrlScheme = null;

				return true;
			}

			return false;
		}

		#region ライブ終了送信処理

		//----------------------------------------------------------------------
		//!	@brief	ライブ終了送信が終了したら
		//!	@note	タイトルからアプリ開始の起動時に発生する
		//----------------------------------------------------------------------
		private void OnEndLiveSendTaskSuccess(Cute.NetworkTask.ResultCode error)
		{
			// Chooses what to show from _liveErrorApiState, the point where an earlier live
			// stopped. Mid-live states (Start, medley steps, RehearsalStart, tour start or break,
			// PinyaRandomLot, MedleyEnd with encore) use Open. End states (End, PartyEnd, TourEnd,
			// MedleyEnd without encore) use OpenEndPopup. RehearsalEnd and unlisted states go
			// straight to ChangeScene. The error argument is not read.
			TempData.LiveTempData tempData = TempData.instance.liveTemp;

			// メドレー遷移は途中シーンなのでフラグチェックは入らない
			if(tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.Start
			   ||  tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.MedleyNext      // ライブ終了時ではなくメドレー遷移時に入る
			   ||  tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.MedleyLiveLot 
			   ||  tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.MedleyStart
			   ||  tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.MedleySetUnit
			   ||  tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.MedleyBreak
			   ||  tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.RehearsalStart)
			{
				if(tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.RehearsalStart)
				{
					// A rehearsal start is flagged in TempData before the popup opens.
					tempData._isRehearsal = true;
				}

				// Each send-log popup is created under this view with ChangeScene as its close
				// callback, so the view changes only after the player closes it.
				GameObject obj = Instantiate(_prefabLiveSendLogPopup);
				obj.transform.SetParent(gameObject.transform);
				obj.transform.localScale = Vector3.one;
				LiveSelectSendLogPopup popup = obj.GetComponent<LiveSelectSendLogPopup>();
				popup.Open(ChangeScene);
			}
			else if(tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.End 
			        || tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.RehearsalEnd
			        ||  tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.PartyEnd)
			{
				// RehearsalEnd changes view at once. End and PartyEnd show the end popup first.
				if( tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.RehearsalEnd )
				{
					ChangeScene();
				}
				else
				{
					GameObject obj = Instantiate(_prefabLiveSendLogPopup);
					obj.transform.SetParent(gameObject.transform);
					obj.transform.localScale = Vector3.one;
					LiveSelectSendLogPopup popup = obj.GetComponent<LiveSelectSendLogPopup>();
					popup.OpenEndPopup(ChangeScene);
				}
			}
			else if((SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.MedleyEnd)
			        &&(SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyEncoreType != Cute.Web.BattleWebApi.EncoreType.NONE))
			{
				// MedleyEnd with an encore type other than NONE uses Open. The next branch catches
				// MedleyEnd without an encore and uses OpenEndPopup, so this branch must come
				// first.
				GameObject obj = Instantiate(_prefabLiveSendLogPopup);
				obj.transform.SetParent(gameObject.transform);
				obj.transform.localScale = Vector3.one;
				LiveSelectSendLogPopup popup = obj.GetComponent<LiveSelectSendLogPopup>();
				popup.Open(ChangeScene);
			}
			else if(SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.MedleyEnd)
			{
				GameObject obj = Instantiate(_prefabLiveSendLogPopup);
				obj.transform.SetParent(gameObject.transform);
				obj.transform.localScale = Vector3.one;
				LiveSelectSendLogPopup popup = obj.GetComponent<LiveSelectSendLogPopup>();
				popup.OpenEndPopup(ChangeScene);
			}
			else if(tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.PartyNodeReset
			        || tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.PartyMatchingExec
			        || tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.PartyPlayingCheck
			        || tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.PartyResult
			        || tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.PartyEndCheck
			        || tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.PartyRedisNoData)
			{
				// The five node states create a SocketIO manager with reconnect off, register
				// OnDisconnectNode and ReceiveNodeState, and emit a send-log; one of those
				// callbacks later changes the view. PartyRedisNoData decides locally from the
				// saved node step.
				switch(tempData._liveErrorApiState)
				{
				case LiveDefine.eLiveErrorApiState.PartyNodeReset:
				case LiveDefine.eLiveErrorApiState.PartyMatchingExec:
				case LiveDefine.eLiveErrorApiState.PartyPlayingCheck:
				case LiveDefine.eLiveErrorApiState.PartyResult:
				case LiveDefine.eLiveErrorApiState.PartyEndCheck:
				//	Nodeサーバー 切断が必ず通す処理

					Cute.Toolbox.NetworkManager.CreateSocketIOManager();
					SocketIOManager socketMgr	=	SocketIOManager.instance;
					socketMgr.SetDisconnectCallback(SocketIODefine.eDisconnectType.TITLE, OnDisconnectNode);
					SocketIOCommonTask task = (SocketIOCommonTask)socketMgr.CreateTask(SocketIODefine.eSocketTaskType.Common);
					
					// Both callbacks are registered before EmitSendLog sends the request.
					socketMgr.SetUriResponseCallback(SocketIODefine.eResponseUri.COMMON_SEND_LOG, ReceiveNodeState);
					socketMgr.SetExecReconnect(false);
					task.EmitSendLog();
					
					break;
				case LiveDefine.eLiveErrorApiState.PartyRedisNoData:
					//	進行度合により、先頭、自動即時放置の場合
					{
						LocalData.LivePlayData livePlay = LocalData.instance.livePlay;
						TempData.LiveTempData tempLiveData	=	TempData.instance.liveTemp;
						// Node steps up to PartyMatchingFullMemberJoin wipe the party state in
						// TempData, LocalData and LocalLiveData, then change view. Steps from
						// PartyMatchingDataRecieve through PartyLiveResultSend keep the live in
						// single mode and show the send-log popup.
						switch(livePlay.nodeStep)
						{
						case LocalData.LivePlayData.eNodeStep.None:
						case LocalData.LivePlayData.eNodeStep.PartyMatchingStart:
						case LocalData.LivePlayData.eNodeStep.PartyMatchingFullMemberJoin:
							//  パーティライブの先頭の場合はデータを削除して
							//	ホーム画面へ自動遷移
							tempLiveData._playMode					=	TempData.LiveTempData.eLivePlayMode.normal;
							tempLiveData._liveId					=	0;
							tempLiveData._liveDetailId				=	0;
							tempLiveData._liveErrorApiState			=	LiveDefine.eLiveErrorApiState.None;
							tempData._liveNodeErrorApiState			=	LiveDefine.eLiveNodeErrorApiState.None;
							
							LocalData.instance.livePlay.ResetPartyPlayData(false);
							LocalData.instance.livePlay.Reset();
							if(!LocalDataManager.IsInstanceEmpty())
							{
								LocalLiveData localLiveData = LocalDataManager.instance.localLiveData;
								localLiveData.ResetPartyPlayData(false);
								localLiveData.Reset();
							}
							ChangeScene();
							break;
						case LocalData.LivePlayData.eNodeStep.PartyMatchingDataRecieve:
						case LocalData.LivePlayData.eNodeStep.PartyLiveStart:
						case LocalData.LivePlayData.eNodeStep.PartyLiveResultSend:
							tempLiveData._isPartySingleMode			=	true;
							//	相手が居ない場合は、自分は演奏プレイ済みとなる( リザルトへ移行するタイミングの為 )
							if(livePlay.nodeStep == LocalData.LivePlayData.eNodeStep.PartyLiveResultSend)
							{
								// At PartyLiveResultSend the player is marked as having already
								// played solo.
								livePlay.isPartySinglePlayed			=	true;
							}

							//  メッセージ表示
							GameObject	obj				=	Instantiate(_prefabLiveSendLogPopup);
							obj.transform.SetParent(gameObject.transform);
							obj.transform.localScale	=	Vector3.one;
							LiveSelectSendLogPopup	popup	=	obj.GetComponent<LiveSelectSendLogPopup>();
							popup.Open(ChangeScene);
							break;
						}
					}
					break;
				}
			}
			else if(tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.TourStart
			        || tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.TourBreak)
			{
				// A tour start or break uses the mid-live popup; TourEnd, next, uses the end
				// popup.
				GameObject	obj				=	Instantiate(_prefabLiveSendLogPopup);
				obj.transform.SetParent(gameObject.transform);
				obj.transform.localScale	=	Vector3.one;
				LiveSelectSendLogPopup	popup	=	obj.GetComponent<LiveSelectSendLogPopup>();
				popup.Open(ChangeScene);
			}
			else if(tempData._liveErrorApiState == LiveDefine.eLiveErrorApiState.TourEnd)
			{
				GameObject	obj				=	Instantiate(_prefabLiveSendLogPopup);
				obj.transform.SetParent(gameObject.transform);
				obj.transform.localScale	=	Vector3.one;
				LiveSelectSendLogPopup	popup	=	obj.GetComponent<LiveSelectSendLogPopup>();
				popup.OpenEndPopup(ChangeScene);
			}			
			else if(SingletonMonoBehaviour<TempData>.instance.liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.PinyaRandomLot)
			{
				GameObject obj = Instantiate(_prefabLiveSendLogPopup);
				obj.transform.SetParent(gameObject.transform);
				obj.transform.localScale = Vector3.one;
				LiveSelectSendLogPopup popup = obj.GetComponent<LiveSelectSendLogPopup>();
				popup.Open(ChangeScene);
			}
			else
			{
				// Any state not matched above has nothing to report and goes straight to BootMain.
				ChangeScene();
			}
		}

		//----------------------------------------------------------------------
		//!	@brief		ライブ終了送信失敗時
		//!	@param1	(IN) error 結果
		//----------------------------------------------------------------------
		private void OnEndLiveSendTaskError(Cute.NetworkTask.ResultCode error)
		{
		}
		
		//----------------------------------------------------------------------
		//!	@brief		ライブ終了送信失敗時
		//!	@param1	(IN) error 結果
		//----------------------------------------------------------------------
		private void OnEndLiveSendTaskError(int error)
		{
		}
		
		//----------------------------------------------------------------------
		//!	@brief	ソケットIO受信処理
		//!	@param[in]	userId		発生元ユーザーID
		//!	@param[in]	responseObj	返ってきたデータ
		//!	@note	タイトルからアプリ開始の起動時に発生する
		//----------------------------------------------------------------------
		public void ReceiveNodeState(int userId, JsonData responseObj )
		{
			// Handles the reply to the send-log emit. userId and responseObj are not read; only
			// the stored node error state decides the path.
			TempData.LiveTempData tempData = TempData.instance.liveTemp;
			
			switch(tempData._liveNodeErrorApiState)
			{
			// For these five states disconnect handling is turned off, reconnect is enabled again
			// and the send-log popup is shown.
			case LiveDefine.eLiveNodeErrorApiState.PartyWaitPhpConnect:
			case LiveDefine.eLiveNodeErrorApiState.PartyGetMatchingInfo:
			case LiveDefine.eLiveNodeErrorApiState.PartyReturnChat:
			case LiveDefine.eLiveNodeErrorApiState.PartyReturnLive:
			case LiveDefine.eLiveNodeErrorApiState.PartyReturnLiveResult:
				//  切断イベントは無効とする
				SocketIOManager.instance.RemoveAllDisconnectResponseCallback();
				SocketIOManager.instance.SetDisconnectCallback( SocketIODefine.eDisconnectType.EVENT_PARTY, null);

				SocketIOManager.instance.SetExecReconnect(true);
				GameObject	obj				=	Instantiate(_prefabLiveSendLogPopup);
				obj.transform.SetParent(gameObject.transform);
				obj.transform.localScale	=	Vector3.one;
				LiveSelectSendLogPopup	popup	=	obj.GetComponent<LiveSelectSendLogPopup>();
				popup.Open(ChangeScene);
				break;
			case LiveDefine.eLiveNodeErrorApiState.None:
			default:
				// None and every other state clear both error states, reset the party data in
				// LocalData and LocalLiveData, tear down the socket manager and change view.
				tempData._liveErrorApiState		=	LiveDefine.eLiveErrorApiState.None;
				tempData._liveNodeErrorApiState	=	LiveDefine.eLiveNodeErrorApiState.None;

				LocalData.instance.livePlay.ResetPartyPlayData(false);
				LocalData.instance.livePlay.Reset();
				if(!LocalDataManager.IsInstanceEmpty())
				{
					LocalLiveData localLiveData = LocalDataManager.instance.localLiveData;
					localLiveData.ResetPartyPlayData(false);
					localLiveData.Reset();
				}
				SocketIOManager.instance.RemoveAllDisconnectResponseCallback();
				Cute.Toolbox.NetworkManager.DestroySocketIOManager();
				ChangeScene();
				break;
			}
		}

		//----------------------------------------------------------------------
		//!	@brief	ソケットIO切断処理
		//!	@note	タイトルからアプリ開始の起動時に発生する
		//----------------------------------------------------------------------
		public void OnDisconnectNode()
		{
			// Same cleanup as the default path of ReceiveNodeState. Each singleton is checked with
			// IsInstanceEmpty before use, and ChangeScene runs only when a SceneManager exists.
			if(!SingletonMonoBehaviour<TempData>.IsInstanceEmpty())
			{
				TempData.LiveTempData tempData = TempData.instance.liveTemp;
				tempData._liveErrorApiState		=	LiveDefine.eLiveErrorApiState.None;
				tempData._liveNodeErrorApiState	=	LiveDefine.eLiveNodeErrorApiState.None;
			}

			if(!SingletonMonoBehaviour<LocalData>.IsInstanceEmpty())
			{
				LocalData.instance.livePlay.ResetPartyPlayData(false);
				LocalData.instance.livePlay.Reset();
				if(!LocalDataManager.IsInstanceEmpty())
				{
					LocalLiveData localLiveData = LocalDataManager.instance.localLiveData;
					localLiveData.ResetPartyPlayData(false);
					localLiveData.Reset();
				}
			}

			if(!SingletonMonoBehaviour<SocketIOManager>.IsInstanceEmpty())
			{
				SocketIOManager.instance.RemoveAllDisconnectResponseCallback();
			}
			// Called unconditionally, outside the SocketIOManager check above.
			Cute.Toolbox.NetworkManager.DestroySocketIOManager();

			if(!SingletonMonoBehaviour<SceneManager>.IsInstanceEmpty())
			{
				ChangeScene();
			}
		}

		#endregion

		#region タイトル演出設定

		/// <summary>
		/// タイトルBGM演奏処理
		/// </summary>
		/// <param name="bgmName">BGM名</param>
		public void PlayBgmWithName(string bgmName)
		{
			// The default name plays the built-in title BGM. Any other name is looked for as
			// b/<name>.acb in local asset storage: if the file exists its cue sheet is added under
			// the BGM name and played; if not, the built-in BGM plays.
			var sound = AudioManager.instance;

			if(bgmName == DEFAULT_BGM_NAME)
			{
				sound.PlayBgmFromId(SoundDefine.eBgmId.Title, true);
			}
			else
			{
				var filePath = GetDirectAssetsPath(string.Format(BGM_FILE_NAME_PATTERN, bgmName));
				if(System.IO.File.Exists(filePath))
				{
					CriAtom.AddCueSheet(bgmName, filePath, string.Empty);
					sound.PlayBgmFromNameWithoutAddCueSheet(bgmName, true);
				}
				else
				{
					sound.PlayBgmFromId(SoundDefine.eBgmId.Title, true);
				}
			}
		}

		/// <summary>
		/// タイトルコール演奏処理
		/// </summary>
		public void PlayTitleCall()
		{
			// One-shot per SetupTitleSettings, guarded by _playTitleCallEnable.
			if(_playTitleCallEnable == false)
			{
				return;
			}
			
			_playTitleCallEnable = false;
			
			var filePath = GetDirectAssetsPath(_titleCallFileName);
			CriAtomEx.CueInfo cueInfo = new CriAtomEx.CueInfo();
			// If the saved call file exists, it is registered and the saved cue plays when that
			// ACB contains it; otherwise the PreTitleCallSetup fallback plays. If no file was
			// found, an empty _titleCallFileName leads to the lottery below, and a saved but
			// missing file leads to the fallback.
			if(System.IO.File.Exists(filePath) == true)
			{
				CriAtom.AddCueSheet(_titleCallFileName, filePath, string.Empty);
				
				if(CriAtom.GetAcb(_titleCallFileName).GetCueInfo(_titleCallCueSheetName, out cueInfo))
				{
					AudioManager.instance.PlayVoiceTitleCall(_titleCallCueSheetName);
				}
				else
				{
					AudioManager.instance.PlayVoiceTitleCall(PreTitleCallSetup());
				}
			}
			else
			{
				if(string.IsNullOrEmpty(_titleCallFileName))
				{
					// An empty name gives an empty path, which File.Exists rejects, so a title
					// with no custom call always reaches this branch. The reset also stops any
					// custom BGM and voice and sets _bgmName back to the default.
					ResetTitleSettings();
					int rndCharaid = LotteryTitleCallCharaId();
					AudioManager.instance.PlayVoiceTitleCall(rndCharaid);
				}
				else
				{
					AudioManager.instance.PlayVoiceTitleCall(PreTitleCallSetup());	
				}
			}
		}

		/// <summary>
		/// 仮設定コール交互演奏処理
		/// </summary>
		private int PreTitleCallSetup()
		{
			// Takes the fallback cue name from AudioManager, adds <name>.acb under that name and
			// overwrites _titleCallCueSheetName. The 0 it returns is passed to PlayVoiceTitleCall
			// as the character id.
			_titleCallCueSheetName = AudioManager.instance.GetPreTitleCallCueName();
			var fileName = string.Format("{0}.acb", _titleCallCueSheetName);
			AudioManager.instance.AddCueSheetTitleCall(_titleCallCueSheetName , fileName);
			return 0;
		}

		/// <summary>
		/// キャラクターコール交互演奏処理
		/// </summary>
		private int LotteryTitleCallCharaId()
		{
			int rndCharaId = (int)LocalData.instance.titleCallCharacterSaveData.GetRandomTitleCallCharaId();		
			// Unity's integer Random.Range excludes the maximum, so the roll is 0 to 99.
			var rndPersent = UnityEngine.Random.Range(0, UNISON_TITLE_CALL_MAX_RATE);		//ユニゾン確率　
			
			// A roll below 5, or a character id of -1, returns the fallback call.
			if((rndPersent < UNISON_TITLE_CALL_RATE) || (rndCharaId == -1))		//抽選でユニゾン確率に当選したか取得出来ない場合
			{
				return PreTitleCallSetup();
			}else
			{
				// Id 2 is looked up under file number 0 and mapped back to 2 once the file is
				// found. For example, id 2 checks v/chara_000.acb and, if it exists, returns 2
				// with the cue name from GetCharaTitleCllCueName(2); id 7 checks v/chara_007.acb.
				// A missing file returns the fallback.
				rndCharaId = (rndCharaId == 2) ? 0 : rndCharaId;
				string charaAcbFileName = string.Format(CHARA_ACB_FILE_NAME, rndCharaId);
				var filePath = GetDirectAssetsPath(charaAcbFileName);
				if(System.IO.File.Exists(filePath) == true)
				{
					rndCharaId = (rndCharaId == 0) ? 2 : rndCharaId;
					_titleCallCueSheetName = AudioManager.instance.GetCharaTitleCllCueName(rndCharaId);
					CriAtom.AddCueSheet(_titleCallCueSheetName, filePath, string.Empty);
					return rndCharaId;
				}
				else
				{
					return PreTitleCallSetup();
				}
			}
		}
	
		/// <summary>
		/// タイトル演出設定の前回状態をリセットする
		/// </summary>
		private void ResetTitleSettings()
		{
			// BGM
			if(_bgmName != DEFAULT_BGM_NAME && _bgmName != string.Empty)
			{
				// Undoes only what a custom setting could have changed: it stops a custom BGM,
				// restores the stock title background when a background name was set, and stops
				// the voice when a call was set.
				AudioManager.instance.StopBgm();
			}
			
			// 背景
			if(_backgroundFileName != string.Empty || _backgroundAssetFileName != string.Empty)
			{
				SceneManager.instance.SetBgId(StageSceneDefine.eBgId.Title);
			}

			// コール
			if(_titleCallFileName != string.Empty || _titleCallCueSheetName != string.Empty)
			{
				AudioManager.instance.StopVoice();
			}

			// Sets every name back to its default, so later calls see no custom setting.
			_bgmName = DEFAULT_BGM_NAME;
			_backgroundFileName = string.Empty;
			_backgroundAssetFileName = string.Empty;
			_titleCallFileName = string.Empty;
			_titleCallCueSheetName = string.Empty;
		}

		/// <summary>
		/// タイトル演出設定値のロード
		/// </summary>
		private void LoadCustomTitleSettings()
		{
			// Starts from the defaults, so when there is no LocalData, no info, or the info is not
			// initialized, all names stay empty and _bgmName stays the default.
			ResetTitleSettings();
			
			// 設定取得
			LocalData localData = LocalData.instance;
			LocalData.CustomTitleCallSaveData.CustomTitleCallInfo customInfo = null;
			if(localData != null)
			{
				LocalData.CustomTitleCallSaveData custom = localData.customTitleCallSaveData;
				customInfo = custom.GetCustomTitleCallInfo();
			}
			if(customInfo != null && customInfo.IsInitialized())
			{
				_bgmName = customInfo.bgmName;
				// Both background names come from the same bgId, so either both are set or both
				// stay empty.
				_backgroundFileName = string.Format(TITLE_BG_FILE_PATTERN, customInfo.bgId);
				_backgroundAssetFileName = string.Format(TITLE_BG_ASSET_NAME_PATTERN, customInfo.bgId);
				_titleCallFileName = string.Format(TITLE_CALL_FILE_NAME_PATTERN, customInfo.voiceFile);
				_titleCallCueSheetName = string.Format(TITLE_CALL_CUE_NAME_PATTERN, customInfo.voiceIndex);
			}
		}

		/// <summary>
		/// タイトル演出設定値での演出設定を行う
		/// </summary>
		private void SetupTitleSettings()
		{
			// Each path ends by enabling the UI panel, starting the load fade-out and stopping the
			// BGM; StartViewProcess later starts the chosen BGM.
			_playTitleCallEnable = true;

			// With no custom background, the settings are reset and the stock background is kept.
			if(string.IsNullOrEmpty(_backgroundAssetFileName))
			{
				ResetTitleSettings();
				SetUIPanelEnabled(true);
				SceneManager.instance.StartLoadFadeOut();
				AudioManager.instance.StopBgm();
				return;
			}
			AssetHandle handle = AssetHandle.Create(_backgroundAssetFileName);
			if(handle != null) {
				string path = handle.BuildLocalPath();
				// Only a bundle already stored locally is used; a missing file or handle reverts
				// to the defaults.
				if(System.IO.File.Exists(path))
				{
					// The stock background is hidden while the bundle loads. The finishing steps
					// run inside the load callback, so the fade-out waits for the load to finish.
					SceneManager.instance.SetBgVisible(false);
					handle.Load((AssetHandle h) =>
					{
						try
						{
							// If loading throws, the local file is deleted and the stock title
							// background is restored. ResetTitleSettings also drops the custom BGM
							// and call names, so the whole title falls back to defaults. The
							// finishing steps after the try run in both cases.
							Texture2D tex2d = ResourcesManager.instance.LoadObject(_backgroundAssetFileName, _backgroundFileName, true) as Texture2D;
							if(tex2d)
							{
								SceneManager.instance.SetBg(tex2d);
							}
						}
						catch(Exception)
						{
							// 読み込みが出来ない場合は該当ファイルを削除
							System.IO.File.Delete(path);
							ResetTitleSettings();
							SceneManager.instance.SetBgId(StageSceneDefine.eBgId.Title);
						}
						
						SetUIPanelEnabled(true);
						SceneManager.instance.StartLoadFadeOut();
						AudioManager.instance.StopBgm();
					}, null, null);
				}
				else
				{
					ResetTitleSettings();
					SetUIPanelEnabled(true);
					SceneManager.instance.StartLoadFadeOut();
					AudioManager.instance.StopBgm();
				}
			}
			else
			{
				ResetTitleSettings();
				SetUIPanelEnabled(true);
				SceneManager.instance.StartLoadFadeOut();
				AudioManager.instance.StopBgm();
			}

		}
		
		/// <summary>
		/// アセットパスを直接作成して返す
		/// </summary>
		/// <param name="fileName">assetbundle名 or フォルダ名</param>
		private string GetDirectAssetsPath(string fileName)
		{
			// Null or empty input returns an empty string, which File.Exists reports as missing.
			if(string.IsNullOrEmpty(fileName))
			{
				return string.Empty;
			}
			
			AssetHandle assetHandle = AssetHandle.Create(fileName);
			return assetHandle.BuildLocalPath();
		}

		private void SetUIPanelEnabled(bool enabled)
		{
			// This object must carry a UIPanel; otherwise uiPanel is null and the assignment
			// throws.
			UIPanel uiPanel = this.gameObject.GetComponent<UIPanel>();
			uiPanel.enabled = enabled;
		}

		#endregion
	}
}
