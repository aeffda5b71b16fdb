/*
 * Runs the tour event top screen. Start builds a fixed pool of popups from the _popupData table
 * and the level and unit option lists, then LoadTour fetches tour data over the network.
 * CallbackSuccessLoadTour reads work and master data, queues every asset bundle, and attaches the
 * child popup scripts; FinishLoad loads atlases and hands off to LoadAsync, which fills the screen
 * for the current event period and picks the first popup to show. The _popupState field records
 * which popup is in front, and button handlers, after-close callbacks and the back key all branch
 * on it to open, close or reopen popups. Level, unit and result-flag choices are cached in fields
 * while the settings popup is open and written to local tour data only when it is decided.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;

namespace Stage
{
	/// <summary>
	/// ツアートップ画面のロジック
	/// </summary>
	public class TourTop : ViewBase
	{
		/// <summary>
		/// ポップアップのバリエーション
		/// </summary>
		public enum ePopupBaseType
		{
			/// <summary>
			/// Values 0 to 3 index _prefabPopup, whose declared size POPUP_BASE_TYPE_NUM is also 4;
			/// None and Max are never used as an index in this class.
			/// </summary>
			None = -1,
			TitleL = 0,
			TitleS = 1,	// Title 上部に"×" ボタン付　中身は外部画像
			NoTitleL = 2,
			NoTitleS = 3,
			Max = 4,

		}


		/// <summary>
		/// ポップアップ種別
		/// </summary>
		/// <remarks>最後のMaxにはポップアップの総数を入れる</remarks>
		public enum ePopupType
		{
			/// <summary>
			/// Each value from RewardPopup to TrendListPopup is at once a row of _popupData, a slot
			/// of _popup and the object name Start gives that popup, so the order here must match
			/// the table row for row. Max comes out as 11, the same as POPUP_NUM.
			/// </summary>
			None = -1,
			RewardPopup = 0,
			FinishWarningPopup,
			EventLoginBonus,
			TourSettingPopup,//ツアーのライブレベル選曲
			SelectLevelPlate,// レベル
			TourTitleEditPopup, // ツアータイトル設定
			RehersalMv,   //リハーサルMVの確認のポップアップ画面
			RehersalSelect,   //ツアーのリハーサルのポップアップ画面
			LoginRewardPopup,
			SelectUnitPlate, // ユニット名
			TrendListPopup,  // トレンドライブリスト
			Max,
		}

		public enum ePopupState
		{
			/// <summary>
			/// Records which popup is in front. It matches ePopupType by name, not by number: it
			/// starts at None = 0 and adds StoryRewardPopup, which has no slot in _popup. Every
			/// lookup therefore goes through ePopupType explicitly, never by casting this enum.
			/// </summary>
			None,
			RewardPopup,
			FinishWarningPopup,
			StoryRewardPopup,
			EventLoginBonus,
			TourSettingPopup,//ツアーのライブレベル選曲
			SelectLevelPlate,// レベル
			TourTitleEditPopup, // ツアータイトル設定
			RehersalMv,   //リハーサルMVの確認のポップアップ画面
			RehersalSelect,   //ツアーのリハーサルのポップアップ画面
			LoginRewardPopup,
			SelectUnitPlate,// ユニット名
			TrendListPopup,  // トレンドライブリスト

		}
		
		#region PopupData
		/// <summary>
		/// Layout for one pooled popup: which base prefab to clone, which button set and height to
		/// give it, and the names of methods on this class that Start binds to its buttons through
		/// EventDelegate. A null name leaves that button with no callback bound here.
		/// </summary>
		struct PopupData
		{
			public ePopupBaseType _baseType;
			public Popup.eButtonType _buttonType;
			public int _height;
			/// <summary>
			/// Callbacks are looked up by method name at runtime, so each string in the table must
			/// match a method declared on TourTop; renaming such a method requires changing the
			/// table too.
			/// </summary>
			public string _callbackFuncNameForButton1;
			public string _callbackFuncNameForButton2;
			public string _callbackFuncNameForButton3;
			
			public PopupData(ePopupBaseType baseType, Popup.eButtonType buttonType, int height, string callbackFuncNameForButton1, string callbackFuncNameForButton2, string callbackFuncNameForButton3)
			{
				_baseType = baseType;
				_buttonType = buttonType;
				_height = height;
				_callbackFuncNameForButton1 = callbackFuncNameForButton1;
				_callbackFuncNameForButton2 = callbackFuncNameForButton2;
				_callbackFuncNameForButton3 = callbackFuncNameForButton3;
			}
		}

		/// <summary>
		/// チュートリアルステップ
		/// </summary>
		public enum eTutorialState
		{
			/// <summary>
			/// SetTutorialFinish handles First, Second and All the same way, saving the per-event
			/// tutorial flag; only None leaves it unsaved.
			/// </summary>
			None,
				First,
				Second,
				All
			}
		
		#endregion
		
		/// <summary>
		/// Row i configures _popup[i], so rows must stay in ePopupType order. For example, row 3
		/// (TourSettingPopup) clones the TitleL prefab with DECIDE_CANCEL buttons at height 580,
		/// binds button 1 to OnPopupClose and button 2 to OnDecideMusicTitlePopup.
		/// </summary>
		private readonly PopupData[] _popupData = new PopupData[]
		{
			new PopupData(ePopupBaseType.TitleS, Popup.eButtonType.OK, 400, "OnPopupClose", null, null),  // 報酬ポップアップ
			new PopupData(ePopupBaseType.NoTitleS, Popup.eButtonType.OK, 260, "OnPopupClose", null, null), // 警告ポップアップ
			new PopupData(ePopupBaseType.NoTitleS, Popup.eButtonType.OK, 390, "OnEventLoginPopupClose", null, null), // Event Login Bonus
			new PopupData(ePopupBaseType.TitleL, Popup.eButtonType.DECIDE_CANCEL, 580, "OnPopupClose", "OnDecideMusicTitlePopup", null), // ツアーの設定
			new PopupData(ePopupBaseType.NoTitleS, Popup.eButtonType.DECIDE, 472, "OnDecideButton", null, null),   // レベル選択
			new PopupData(ePopupBaseType.TitleS, Popup.eButtonType.CHANGE_CANCEL, 320, "OnPopupClose", "CallbackChangeTitle", null),// ツアータイトル変更
			new PopupData(ePopupBaseType.TitleL, Popup.eButtonType.DIFFICULTYSELECT_CANCEL, 485, "OnPopupClose", "CallbackRehearsalSelect", null),// リハーサルMV切り替え
			new PopupData(ePopupBaseType.TitleL, Popup.eButtonType.REHEARSAL_CANCEL,   420, "OnPopupClose", "CallbackStartRehearsalLive", null),// リハーサル難易度選択
			new PopupData(ePopupBaseType.NoTitleS, Popup.eButtonType.OK,  340, "OnPopupClose", null, null), // ログインボーナス
			new PopupData(ePopupBaseType.NoTitleS, Popup.eButtonType.DECIDE,   472, "OnDecideUnitButton", null, null), // ユニット選択画面
			new PopupData(ePopupBaseType.NoTitleL, Popup.eButtonType.OK, 580, "OnPopupClose", null, null), // トレンドポップアップ
		};
		
		
		/// <summary>
		/// Height and margins for the help web view that OnClickHelpButton opens.
		/// </summary>
		private const float INFO_HEIGHT = 550f;
		private const float INFO_MARGIN_TOP = 80f;
		private const float INFO_MARGIN_BOTTOM = 130f;
		private const float INFO_MARGIN_LEFT = 20f;
		private const float INFO_MARGIN_RIGHT = 20f;
		
		/// <summary>
		/// Maximum tour title length. The title edit popup disables its change button above it, and
		/// CallbackChangeTitle cuts the text to it before sending.
		/// </summary>
		private const int LIMIT_INPUT_LENGTH_TOUR = 15;
		
		/// <summary>
		/// Depth and sort order for the error popup that CallbackRenameLoadErrorCode opens.
		/// </summary>
		private const int ERR_POPUP_DEPTH = 2500;
		private const int ERR_POPUP_SORT_ORDER = 11500;
		private const StaticText.TextId ERR_POPUP_TITLE = StaticText.TextId.System0005;
		
		// NGワードエラーメッセージ
		private const StaticText.TextId ERR_MESSAG_NG_WORD_ERROR = StaticText.TextId.ServerError0207;
		
		/// <summary>
		/// Format strings for resource paths. {0:00000} pads the id to five digits, so item 123
		/// becomes "Item/item_00123_s"; the room item and card paths put the same id in twice,
		/// padded to six digits.
		/// </summary>
		private const string ITEM_ASSET_PATH = "Item/item_{0:00000}_s";
		private const string ROOMITEM_ASSET_PATH = "Room/Icon/{0:D6}/room_item_{0:D6}_s";
		private const string MONEY_ICON_S_PATH = "Item/item_90001_s";
		private const string JEWEL_ICON_S_PATH = "Item/item_90021_s";
		private const string FRIEND_POINT_S_ICON_PATH = "Item/item_90011_s";
		private const string CARD_S_SIZE_PATH = "Card/{0:000000}/card/card_{0:000000}_s";
		private const string STORY_THUMBNAIL_PATH = "Story/Thumbnail/thumbnail_{0:0000000}";
		/// <summary>
		/// Seconds to wait after opening the tutorial before FinishOpen turns the back key on
		/// again.
		/// </summary>
		private const float WAIT_POPUP_BACK_KEY_TIME = 0.3f;
		/// <summary>
		/// Loaded in SetMissionDataStatus as the badge on the mission button.
		/// </summary>
		private const string FRIEND_BATCH_ANIM_FILE = "Anime/Common/pf_fl_cmn_new_00";
		
		private const string PRESENT_BATCH_ANIM_FILE = "Anime/Common/pf_fl_cmn_fukidashi_00"; 
		/// <summary>
		/// Passed as the badge's sortOffset so it draws above the button.
		/// </summary>
		private const int ANIMATION_SORT_ORDER = 1100;
		
		// MasterStringインデックス（イベント名称）
		const int MASTER_STRING_INDEX_LIVE_BUTTON = 43;
		/// <summary>
		/// Indices into the EventTour category of MasterString; the trailing comments show the text
		/// each entry is expected to hold.
		/// </summary>
		const int MASTER_STRING_INDEX_EVENT_OPEN = 62;
		const int MASTER_STRING_INDEX_ITEM_NUM = 63;			// 「47/100使用中」
		const int MASTER_STRING_INDEX_EVENT_POINT = 64;			// 「イベントポイント:{0}」
		const int MASTER_STRING_INDEX_EVENT_DETAIL = 65;		// 「イベント詳細」
		const int MASTER_STRING_INDEX_COUNTING_TIME = 66;		// 「集計中」
		const int MASTER_STRING_INDEX_OUT_OF_RANK = 67;			// 「圏外」
		const int MASTER_STRING_INDEX_EVENT_RANK = 68;			// 「{0}位」
		/// <summary>
		/// The text at this index becomes _nonString, the placeholder shown when there is no rank
		/// or no next-story point count.
		/// </summary>
		const int MASTER_STRING_IDENX_HYPHEN = 50;				// ハイフン
		const int MASTER_STRING_INDEX_EVENT_RESULT = 69;		// 「結果発表期間」
		const int MASTER_STRING_INDEX_STORY_ANNOUCE = 70;		// ストーリーアナウンス
		const int MASTER_STRING_INDEX_NOTHING = 23;				// なし
		const int MASTER_STRING_INDEX_TERM = 72;				// イベントの専法期間
		
		// ツアー用
		const int MASTER_STRING_PEOPLE_NUM = 52;
		const int MASTER_STRING_INDEX_MAIN = 146;
		
		// ミッションアニメーションの座標指定
		const int MISSION_BATCH_ANIME_X = 26;
		const int MISSION_BATCH_ANIME_Y = 40;
		
		/// <summary>
		/// Its value 99 is also the unit number Start gives to the "main" choice in the unit list,
		/// and GetUnitString maps 99 back to the main text.
		/// </summary>
		const int MISSION_CLEAR_NUM_MAX = 99;					//  曲を遊ぶのMAX値
		
		// ミッション数カウント用テキストアニメ
		const string MISSION_NUM_TEXT_ANIME = "MOT_root/OBJ_dum_num_00/MOT_dum_num_00/TXT_txt_num00";
		
		// 解禁報酬ポップアップのレイアウト
		private const int RELEASE_REWARD_POPUP_BASE_HEIGHT = 200;
		/// <summary>
		/// Used by FinishLoadReleaseRewardPopup: with 3 visible rewards the popup height is 200 + 3
		/// × 93 = 479 and the content is shifted up 3 × 50 = 150.
		/// </summary>
		private const int REWARD_ITEM_POS_HEIGHT = 50;
		private const int REWARD_ITEM_HEIGHT = 93;
		
		#region popupenum
		
		// 作るポップアップの数
		private const int POPUP_BASE_TYPE_NUM = 4;
		
		// ポップアップ数
		private const int POPUP_NUM = 11;
		
		// Popupのソートオーダー
		private const int POPUP_SORT_ORDER = 11100;
		// Popupのdepth
		private const int POPUP_DEPTH = 1120;
		// Popup上のPopupのdepth
		private const int POPUP_ON_POPUP = 1140;
		
		/// <summary>
		/// Four base prefabs set in the inspector, indexed by ePopupBaseType. Every pooled popup
		/// gets sort order 11100 and depth 1120, and the level list, unit list and title edit
		/// popups are raised to depth 1140 so they draw over the settings popup they open from.
		/// </summary>
		[SerializeField]
		private GameObject[] _prefabPopup = new GameObject[POPUP_BASE_TYPE_NUM];
		/// <summary>
		/// Pooled popups created once in Start, one slot for each ePopupType value.
		/// </summary>
		private Popup[] _popup = new Popup[POPUP_NUM];
		/// <summary>
		/// Local position the story reward popup had when it was created;
		/// FinishLoadReleaseRewardPopup moves it back here after it was parked off-screen.
		/// </summary>
		private Vector3 _popupPos = Vector3.zero;
		/// <summary>
		/// Twice the screen width to the right, computed when the component is constructed; the
		/// story reward popup waits here while its contents load.
		/// </summary>
		private readonly Vector3 POPUP_SCREEN_OUT_POS = new Vector3(Screen.width * 2f, 0f, 0f);
		#endregion
		// ポップアップ表示用変数 End
		
		[SerializeField]
		private GameObject _releaseRewardPopup;                                            
		
		/// <summary>
		/// Asset bundle names queued in CallbackSuccessLoadTour and removed again in
		/// FinishLoadFadeIn, so each field must hold the same string at both times.
		/// </summary>
		private string _assetRewardName = string.Empty;
		private string _assetAttendanceRewardName = string.Empty;
		private string _assetStoryName = string.Empty;
		
		/// <summary>
		/// Not part of the pool: CreateReleaseRewardPopup makes a new one on each showing, and
		/// OnFinishClose destroys it and clears the field 0.1 s after it closes.
		/// </summary>
		private Popup _storyRewardPopupClass;																			// ポップアップの種類
		private LiveResultReleasePopup _releaseRewardPopupClass;

		/// <summary>
		/// Local position of the release reward content before FinishLoadReleaseRewardPopup shifts
		/// it by the number of rewards.
		/// </summary>
		private Vector3 _releaseRewardPopupPosition = Vector3.zero;
		
		/// <summary>
		/// Badge animation on the mission button; it exists only if SetMissionDataStatus ran.
		/// </summary>
		private MelvefenPlayer _missionNewBatchAnim;
		
		/// <summary>
		/// Each prefab in this group is instantiated once in CallbackSuccessLoadTour and parented
		/// into its pooled popup, and the field beside it keeps the component for later calls.
		/// </summary>
		[SerializeField]
		private GameObject _musicLevelSettingPopup;//ツアーのライブレベル選曲
		TourTopMusicLevelSetting _musicLevelSettingScript;

		[SerializeField]
		private GameObject _selectLevelPlatePopup;	//ツアーのライブレベル選曲ポップアップ
		TourPopupListDialog _tourPopupDialogScript;
		[SerializeField]
		private GameObject _tourTitleEditPopup;	//ツアータイトル設定
		TourTitleEditPopup _tourTitleEditPopupScript;

		[SerializeField]
		private GameObject _tourReharsalMvPopup;   //リハーサルMVの確認のポップアップ画面
		TourRehearsalMvPopup _tourRehearsalMvScript;
		[SerializeField]
		private GameObject _rehearsalSelectPopup;   //ツアーのリハーサルのポップアップ画面
		TourRehearsalSelectPopup _rehearsalPopupClass;//ツアーのリハーサルのポップアップ画面クラス

		[SerializeField]
		private GameObject _tourLoginRewardPopup;
		TourTopLoginRewardPopup _loginRewardPopup;
		
		[SerializeField]
		private GameObject _selectUnitPlatePopup;	//ユニット選択ポップアップ
		TourPopupUnitListDialog _tourPopupUnitDialogScript;

		/// <summary>
		/// Buttons whose active and enabled state LoadAsync sets per event period.
		/// </summary>
		[SerializeField]
		private StageButton2D _helpButton;			// ヘルプボタン
		[SerializeField]
		private StageButton2D _liveButton;			// Liveボタン
		[SerializeField]
		private StageButton2D _rankingButton;		// ランキングボタン
		[SerializeField]
		private StageButton2D _rehearsalButton;		// リハーサルボタン
		[SerializeField]
		private StageButton2D _settingButton;		// 設定ボタン
		[SerializeField]
		private StageButton2D _trendButton;			// トレンドボタン
		[SerializeField]
		private GameObject    _storyAnnounceObject;
		[SerializeField]
		private UILabel     _storyAnnounceLabel;
		
		/// <summary>
		/// Next-story panel widgets, filled by SetStoryInfo and LoadStoryTexture.
		/// </summary>
		[SerializeField]
		private UITexture _nextStoryTexture;		// 次話texture
		[SerializeField]
		private UILabel _storyNumLabel;				// 話ラベル
		[SerializeField]
		private UILabel _storyTitleLabel;			// 話題描き
		[SerializeField]
		private UILabel _nextStoryPointLabel;		// 必要ポイント数ラベル
		[SerializeField]
		private UILabel _totalPointLabel;			// 現在のポイント数
		[SerializeField]
		private UILabel _totalAudienceLabel;		// 現在の解禁された観客の数
		[SerializeField]
		private UILabel _highScoreRankingLabel;		// 自分の過去最高の点数ランキング
		[SerializeField]
		private UILabel _periodLabel;				// 期間ラベル
		
		[SerializeField]
		private GameObject _trendListPopup;  // トレンドライブリストポップアップ
		TourTopTrendPopup _tourTopTrendScript;

		/// <summary>
		/// Frames shown or hidden by LoadAsync depending on the event period and the tour's
		/// storyFlag.
		/// </summary>
		[SerializeField]
		private GameObject _storyFrameObject;
		[SerializeField]
		private GameObject _scoreFrameObject;
		[SerializeField]
		private GameObject _storyNextFrameObject;
		[SerializeField]
		private StageButton2D _nextDetailButton;

		
		/// <summary>
		/// Next point reward, next audience reward and the story shown in the next-story panel.
		/// Each stays null when the master data gives no entry, and later code checks that before
		/// use.
		/// </summary>
		private MasterTourPointReward.TourPointReward  _tourPointReward;
		private MasterTourAudienceReward.TourAudienceReward _tourAttendanceReward;
		private MasterTourStoryDetail.TourStoryDetail _tourPointStoryDetail;
		/// <summary>
		/// Set in CallbackSuccessLoadTour; most methods below dereference it, so they are only
		/// reached after loading succeeds.
		/// </summary>
		private WorkTourUserData.TourUserData _tourUserData;
		private WorkStoryData.StoryDetailData _storyDetailData;
		
		
		/// <summary>
		/// Type and id of both upcoming rewards, copied out so LoadRewardTexture can build texture
		/// paths from them.
		/// </summary>
		private int _rewardType;
		private int _rewardId;
		private int _rewardAttendanceType;
		private int _rewardAttendanceId;
		/// <summary>
		/// Loaded by LoadRewardTexture and passed to the reward popup in LoadAsync; they stay null
		/// in periods that skip SetRewardInfo.
		/// </summary>
		private Texture2D _nextRewardTexture;
		private Texture2D _nextAttendanceTexture;
		
		private TourTopRewardPopup _tourRewardPopupScript;
		private TutorialTextureManager _tutorialManager;
		
		[SerializeField]
		private GameObject _tutorialManagerPrefab;
		

		/// <summary>
		/// Working copy of the live level range. It is read from local data at load, changed by
		/// CallbackLevelList, written back by OnDecideMusicTitlePopup, and reloaded from local data
		/// when the settings popup is cancelled.
		/// </summary>
		private int _minLevel;
		private int _maxLevel;
		/// <summary>
		/// Total audience count, read once at load and shown with the people-count suffix.
		/// </summary>
		private int _attendanceNum;
		/// <summary>
		/// Working copy of the result flag; CallbackResultFlag toggles it and
		/// OnDecideMusicTitlePopup saves it.
		/// </summary>
		private bool _resultFlag;
		
		/// <summary>
		/// Popup currently in front; see OnCallbackPopupClose for how it moves back when a popup
		/// closes.
		/// </summary>
		private ePopupState _popupState = ePopupState.None;
		/// <summary>
		/// True while a tutorial opened by this class is showing; in the default back-key case the
		/// tutorial is closed only when this is set.
		/// </summary>
		private bool _isTutorial = false;
		
		/// <summary>
		/// Once true, the tap handlers that check it ignore further taps so a second view change
		/// cannot start.
		/// </summary>
		private bool _isChangingView = false;
		/// <summary>
		/// Starts at First and becomes All in FinishDownload; it is only passed to
		/// SetTutorialFinish.
		/// </summary>
		private eTutorialState _tutorialState = eTutorialState.First;
		
		
		/// <summary>
		/// Input field of the title edit popup, fetched in OnTourTitleEditButton. OnChangeNameInput
		/// is hooked to the field at load but returns early until the state is TourTitleEditPopup,
		/// which is set only after this field is assigned.
		/// </summary>
		private UIInput _mInput;
		private int _inputNum;
		/// <summary>
		/// Parallel level lists: entry i's text goes with entry i's number. Start fills 27 entries,
		/// the "none" text with 0 and then 5 to 30.
		/// </summary>
		private List<string> _stringSettingList = new List<string>();
		private List<int> _numberSettingList = new List<int>();
		/// <summary>
		/// Parallel unit lists: "none" with 98, "main" with 99, then one entry for each unit the
		/// player has.
		/// </summary>
		private List<string> _stringUnitSettingList = new List<string>();
		private List<int> _numberUnitSettingList = new List<int>();
		private bool _isReharsalSelect = false;
		private TourPopupListDialog.eSettingType _settingType;
		
		/// <summary>
		/// Atlases loaded in FinishLoad and released in FinishLoadFadeIn with the same list.
		/// </summary>
		private List<string> _atlasList = new List<string>();
		/// <summary>
		/// Three parallel slots, unit number and display name, rebuilt from local data by
		/// SetUnitStringList.
		/// </summary>
		private List<int> _unitIntList = new List<int>();
		private List<string> _unitStringList = new List<string>();
		
		/// <summary>
		/// Live ids for the trend popup, built in CallbackSuccessLoadTour.
		/// </summary>
		private List<int> _trendList = new List<int>();
		
		/// <summary>
		/// Title as it was when the edit popup opened; OnChangeNameInput keeps the change button
		/// disabled while the input equals it.
		/// </summary>
		private string _beforeName = string.Empty;
		
		/// <summary>
		/// _pointString is a format string with one {0} slot for a point value; _nonString is the
		/// hyphen placeholder.
		/// </summary>
		private string _pointString = string.Empty;
		private string _nonString = string.Empty;
		
		#region from:Thoth

		/// <summary>
		/// Instantiated in LoadAsync, after the reward textures exist, rather than during loading.
		/// </summary>
		[SerializeField]
		private GameObject _rewardPopup;
		[SerializeField]
		private GameObject _warningPopup;
		
		[SerializeField]
		private UISprite _newIcon;
		[SerializeField]
		private StageButton2D _missionButton;

		[SerializeField]
		private UILabel _periodTitleLabel;				// 期間タイトルラベル
		[SerializeField]
		private UILabel _liveLabel;						// ライブボタンラベル
		[SerializeField]
		private UILabel _detailLabel;					// イベント詳細ラベル
		
		#endregion
		
		
		private void Awake()
		{
		}
		
		
		/// <summary>
		/// Runs as a coroutine: it builds the popup pool and the option lists without any network
		/// data, then waits on LoadTour. Everything from CallbackSuccessLoadTour onward relies on
		/// _popup being filled here.
		/// </summary>
		private IEnumerator Start( )
		{
			// OnPushOsBackKey acts only while _backKeyFlag is true; it stays false until
			// StartViewProcess sets it.
			_backKeyFlag = false;
			
			// マスターデータ情報を表示する
			MasterString textMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			
			// One pooled popup for each row of _popupData.
			for (int i = 0; i < POPUP_NUM; i++)
			{
				GameObject baseObj = null;
				// The row's base type picks the prefab; for row 0, TitleS selects _prefabPopup[1].
				baseObj = Instantiate(_prefabPopup[(int)_popupData[i]._baseType]);
				Popup popup = baseObj.GetComponent<Popup>();
				
				// レイアウトを設定する
				popup.transform.SetParent(gameObject.transform);
				popup.transform.localScale = Vector3.one;
				popup.height = _popupData[i]._height;
				popup.buttonType = _popupData[i]._buttonType;
				popup.SetSortOrder(POPUP_SORT_ORDER);
				popup.SetDepth(POPUP_DEPTH);
				// Below, each pooled popup also gets OnCallbackPopupClose as its after-close
				// callback. OpenInitialRewardPopup and CreateEventLoginBonusPopup later set that
				// callback again on their own slots.
				_popup[i] = popup;
				// The name comes from the enum, so slot 3 is named "TourSettingPopup".
				_popup[i].name = ((ePopupType)i).ToString();
				
				// ポップアップで利用するボタン1のコールバックを設定する
				if (_popupData[i]._callbackFuncNameForButton1 != null)
				{
					EventDelegate callback = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton1);
					_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback);
				}
				// ポップアップで利用するボタン2のコールバックを設定する
				if (_popupData[i]._callbackFuncNameForButton2 != null)
				{
					EventDelegate callback = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton2);
					_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callback);
				}
				
				// ポップアップが閉じる時のコールバックを設定する
				_popup[i].SetCallbackFuncAfterClosingPopup(OnCallbackPopupClose);
			}
			
			// リワードが発生しなかった時用のポップアップ
			GameObject warningPopup = Instantiate(_warningPopup);
			// Content shown when the FinishWarningPopup slot opens, placed at offset 0,0.
			_popup[(int)ePopupType.FinishWarningPopup].AddChild(warningPopup, 0, 0);
			
			// ライブレベル
			_stringSettingList.Add(textMaster.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_NOTHING)); // なし
			// Index 0 pairs the "none" text with level 0.
			_numberSettingList.Add(0);
			// Levels 5 through 30 inclusive, adding 26 entries after "none".
			for (int i = 5; i <= 30; i++)
			{
				_stringSettingList.Add(i.ToString());
				_numberSettingList.Add(i);
			}
			
			// ユニットのリスト
			_stringUnitSettingList.Add(textMaster.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_NOTHING)); // なし
			_stringUnitSettingList.Add(textMaster.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_MAIN));    // メイン
			// 98 stands for "none" and 99 for "main", the same numbers GetUnitString and
			// SetUnitStringList use.
			_numberUnitSettingList.Add(98);
			_numberUnitSettingList.Add(MISSION_CLEAR_NUM_MAX);
			
			WorkUnitData workUnitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData;
			// Only units that exist and are in the dictionary are offered, so the list length
			// depends on the player.
			for (int unitInt = 1; unitInt <= StageUtil.GetUnitMaxNum(); unitInt++)
			{
				bool isUnit = workUnitData.IsUnitExist(unitInt);
				if (isUnit == true && workUnitData.dictionary.ContainsKey(unitInt) == true)
				{
					WorkUnitData.UnitData unitData = workUnitData.dictionary[unitInt];
					_stringUnitSettingList.Add(unitData.unitName);
					_numberUnitSettingList.Add(unitInt);
				}
			}
			
			// Setup continues in CallbackSuccessLoadTour when the request succeeds.
			yield return StartCoroutine(LoadTour());
		}
		
		private IEnumerator LoadTour()
		{
			TourTopLoadTask task = new TourTopLoadTask();
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessLoadTour, CallbackFail, CallbackError));
		}
		
		/// <summary>
		/// Runs once the tour data arrives. It reads work and master data, queues every asset
		/// bundle the screen needs with AddLoadResource, and creates the child popups; its last
		/// step, StartLoad, begins loading what was queued.
		/// </summary>
		private void CallbackSuccessLoadTour(NetworkTask.ResultCode result)
		{
			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			MasterString textMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			
			_tourUserData = workDataManager.tourUserData.tourUserData;
			MasterTourData.TourData tourData = masterDataManager.masterTourData.Get((int)_tourUserData.eventId);
			
			SingletonMonoBehaviour<TempData>.instance.liveTemp.SetTourWorkLiveData();				// Tourは観客の配置変化も含むので、頭で1回呼び出す
			
			_attendanceNum = workDataManager.tourUserData.GetTotalAttendance();						// 観客の数
			_tourPointReward = masterDataManager.masterTourPointReward.GetNextPointReward((int)_tourUserData.userEventPoint, true, 0);	// 「次のMile」
			_tourAttendanceReward = masterDataManager.masterTourAudienceReward.GetNextAttendanceReward(_attendanceNum, true, 0);		// 「次の観客報酬」
			
			// 前に表示させたストーリー番号を検索する
			int eventId = (int)workDataManager.storyData.GetEventStoryCategoryID((int)_tourUserData.eventId);
			List<WorkStoryData.StoryDetailData> list = workDataManager.storyData.GetReleasedEventStoryDataList(eventId, true);
			_newIcon.gameObject.SetActive(false);
			if (list != null)
			{
				_storyDetailData = null;
				int id = 0;
				int minId = 0;
				for (int j = 0; j < list.Count; j++)
				{
					if (list[j].id > id)
					{
						if (list[j].status == StoryDefine.STATUS.OPEN || list[j].status == StoryDefine.STATUS.FINISH)
						{
							id = list[j].id;
							_storyDetailData = list[j];
						}
					}
					if (minId == 0 || minId > list[j].id)
					{
						minId = list[j].id;
					}
				}
				if (_storyDetailData != null && _storyDetailData.status == StoryDefine.STATUS.OPEN)
				{
					_newIcon.gameObject.SetActive(true);
				}
				if (id == 0)
				{
					id = minId;
				}
				// If the tour story master has no entry for the id, _tourPointStoryDetail keeps
				// its previous value.
				MasterTourStoryDetail.TourStoryDetail tourStoryDetail = masterDataManager.masterTourStoryDetail.Get(id);
				if( tourStoryDetail != null ){
					_tourPointStoryDetail = tourStoryDetail;
				}
			}
			
			// Maps the reward type to the bundle name of its icon; Item id 123 gives
			// "item_00123_s.unity3d". A type not in the switch keeps the name the field held
			// before.
			if (_tourPointReward != null)
			{
				_rewardType = (int)_tourPointReward.rewardType;
				_rewardId = (int)_tourPointReward.rewardId;
				switch ((GameDefine.eRewardType)_rewardType)
				{
					case GameDefine.eRewardType.Money:
						_assetRewardName = "item_90001_s.unity3d";
						break;
					case GameDefine.eRewardType.FriendPoint:
						_assetRewardName = "item_90011_s.unity3d";
						break;
					case GameDefine.eRewardType.ChargeJewel:
					case GameDefine.eRewardType.FreeJewel:
						_assetRewardName = "item_90021_s.unity3d";
						break;
					case GameDefine.eRewardType.Item:
						_assetRewardName = string.Format("item_{0:D5}_s.unity3d", _rewardId);
						break;
					case GameDefine.eRewardType.Card:
						_assetRewardName = string.Format("card_{0:000000}_s.unity3d", _rewardId);
						break;
					case GameDefine.eRewardType.RoomItem:
						_assetRewardName = string.Format("room_icon_{0:D6}.unity3d", _rewardId);
						break;
					case GameDefine.eRewardType.LiveData:
						_assetRewardName = StageUtil.GetRewardIconAssetBundlePath((int)MasterRewardGroup.eRewardParentType.TOUR, _rewardId, 0, false);
						break;
				}
				sceneManager.AddLoadResource(_assetRewardName);
			}
			
			// Same mapping for the audience reward, into its own field so both bundles can be
			// removed separately later.
			if (_tourAttendanceReward != null)
			{
				_rewardAttendanceType = (int)_tourAttendanceReward.rewardType;
				_rewardAttendanceId = (int)_tourAttendanceReward.rewardId;
				switch ((GameDefine.eRewardType)_rewardAttendanceType)
				{
					case GameDefine.eRewardType.Money:
						_assetAttendanceRewardName = "item_90001_s.unity3d";
						break;
					case GameDefine.eRewardType.FriendPoint:
						_assetAttendanceRewardName = "item_90011_s.unity3d";
						break;
					case GameDefine.eRewardType.ChargeJewel:
					case GameDefine.eRewardType.FreeJewel:
						_assetAttendanceRewardName =  "item_90021_s.unity3d";
						break;
					case GameDefine.eRewardType.Item:
						_assetAttendanceRewardName =  string.Format("item_{0:D5}_s.unity3d", _rewardAttendanceId);
						break;
					case GameDefine.eRewardType.Card:
						_assetAttendanceRewardName =  string.Format("card_{0:000000}_s.unity3d", _rewardAttendanceId);
						break;
					case GameDefine.eRewardType.RoomItem:
						_assetAttendanceRewardName =  string.Format("room_icon_{0:D6}.unity3d", _rewardAttendanceId);
						break;
					case GameDefine.eRewardType.LiveData:
						_assetAttendanceRewardName = StageUtil.GetRewardIconAssetBundlePath((int)MasterRewardGroup.eRewardParentType.TOUR, _rewardAttendanceId, 0, false);
						break;
				}
				sceneManager.AddLoadResource(_assetAttendanceRewardName);
			}
			
			// 次話欄
			if (_tourPointStoryDetail != null)
			{
				MasterStoryDetail storyMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;
				MasterStoryDetail.StoryDetail storyDetail = storyMaster.Get((int)_tourPointStoryDetail.id);
				if (storyDetail != null)
				{
					_assetStoryName = string.Format("story_thumbnail_{0:D7}.unity3d", storyDetail.dialogId);
					sceneManager.AddLoadResource(_assetStoryName);
				}
				_storyAnnounceObject.SetActive(false);
			}
			else
			{
				StageButton2D button = _nextStoryTexture.gameObject.GetComponent<StageButton2D>();
				button.isEnabled = false;
				_storyAnnounceObject.SetActive(true);
				_storyAnnounceLabel.text = textMaster.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_STORY_ANNOUCE);
				_assetStoryName = string.Format("story_thumbnail_{0:D7}.unity3d", 0);
				sceneManager.AddLoadResource(_assetStoryName);
				_storyTitleLabel.gameObject.SetActive(false);
				_storyNumLabel.gameObject.SetActive(false);
			}
			
			//チュートリアル
			_tutorialManager = NGUITools.AddChild(gameObject, _tutorialManagerPrefab).GetComponent<TutorialTextureManager>();
			// 生成
			_tutorialManager.Create();
			// チュートリアル初期化
			_tutorialManager.Init(TutorialTextureView.TutorialId.EventTourTop);
			// 適用可能か判定
			_tutorialManager.StartLoad(null, true);
			
			// 読み込みたい素材
			sceneManager.AddLoadResource("atlas_tourcommon.unity3d");
			
			// Queues the background bundle for bgId; LoadAsync builds the background path from the
			// same bgId.
			MasterEventData.EventData eventMaster = masterDataManager.masterEventData.Get((int)_tourUserData.eventId);
			if (eventMaster != null)
			{
				sceneManager.AddLoadResource(string.Format("card_bg_{0:D6}.unity3d", eventMaster.bgId));
			}
			
			// BGM
			if ((int)_tourUserData.eventId > 0)
			{
				string bgmName = string.Format("b/bgm_event_{0}.acb", _tourUserData.eventId);
				sceneManager.AddLoadResource(bgmName);
			}
			
			// ミュージックレベルの設定
			LocalData.TourLocalUserData tour = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;
			_minLevel = (int)tour.muscisLevelMin;
			_maxLevel = (int)tour.muscisLevelMax;
			_resultFlag = (bool)tour.isResultFlag;

			// Must run before the settings popup is built, because SettingUnitLabel below reads
			// _unitStringList.
			SetUnitStringList();
			
			// The settings popup's callbacks route back into this class, and the Setting calls
			// show the saved values.
			GameObject prefabMusicLevelSetting = Instantiate(_musicLevelSettingPopup);
			_popup[(int)ePopupType.TourSettingPopup].AddChild(prefabMusicLevelSetting, 0, 0);
			_musicLevelSettingScript = prefabMusicLevelSetting.GetComponent<TourTopMusicLevelSetting>();
			_musicLevelSettingScript.Init();
			
			_musicLevelSettingScript.CallbackMinSetting = CallbackMinButton;
			_musicLevelSettingScript.CallbackMaxSetting = CallbackMaxButton;
			_musicLevelSettingScript.CallbackName = OnTourTitleEditButton;
			_musicLevelSettingScript.CallbackUnit = CallbackMusicUnitButton;
			_musicLevelSettingScript.CallbackResult = CallbackResultFlag;
			_musicLevelSettingScript.SettingLevel(_minLevel, _maxLevel);			// ライブレベルの設定
			_musicLevelSettingScript.SettingUnitLabel(_unitStringList);			// ユニット名の設定
			_musicLevelSettingScript.SettingResultFlag(_resultFlag);				// リザルトに入るならtrue

			// Level list popup, raised to POPUP_ON_POPUP depth; once open,
			// OnCallbackAfterListOpening resets its list position.
			GameObject prefab = Instantiate(_selectLevelPlatePopup);
			_popup[(int)ePopupType.SelectLevelPlate].AddChild(prefab, 0, 0);
			_popup[(int)ePopupType.SelectLevelPlate].SetDepth(POPUP_ON_POPUP);
			_tourPopupDialogScript = prefab.GetComponent<TourPopupListDialog>();
			_tourPopupDialogScript.Init(_stringSettingList, _numberSettingList);
			_popup[(int)ePopupType.SelectLevelPlate].SetCallbackFuncAfterOpningPopup(OnCallbackAfterListOpening);
			
			// Title edit popup. OnChangeNameInput is bound by name to the input's onChange so the
			// change button is rechecked on every edit.
			GameObject titleEditPopupObject = Instantiate(_tourTitleEditPopup);
			_popup[(int)ePopupType.TourTitleEditPopup].AddChild(titleEditPopupObject, 0, 0);
			_popup[(int)ePopupType.TourTitleEditPopup].SetDepth(POPUP_ON_POPUP);
			_tourTitleEditPopupScript = titleEditPopupObject.GetComponent<TourTitleEditPopup>();
			_tourTitleEditPopupScript.Init();     // スクリプト初期化

			StageUIInput stageInput = _tourTitleEditPopupScript.GetStageUIInput();
			EventDelegate nameInputCallback = new EventDelegate(this, "OnChangeNameInput");
			stageInput.onChange.Add(nameInputCallback);
			
			// The rehearsal MV script is given its pooled popup so it can act on it.
			GameObject rehearsal = Instantiate(_tourReharsalMvPopup);
			_tourRehearsalMvScript = rehearsal.GetComponent<TourRehearsalMvPopup>();
			_tourRehearsalMvScript.Init(); // スクリプト初期化
			_tourRehearsalMvScript.popup = _popup[(int)ePopupType.RehersalMv];
			_popup[(int)ePopupType.RehersalMv].AddChild(rehearsal, 0, 0);
			
			// The jacket and song are loaded only if LiveMaster is found. The later uses of
			// LiveMaster.musicDataId and SetMusicLevel also run only when it is found.
			MasterLiveData.LiveData LiveMaster = masterDataManager.masterLiveData.Get((int)tourData.eventLiveId);
			if(LiveMaster != null){
				sceneManager.AddLoadResource(string.Format("jacket_{0:D4}.unity3d", LiveMaster.jacketId));

				// BGM
				sceneManager.AddLoadResource(string.Format("l/song_{0:D4}.acb", LiveMaster.musicDataId));
			}


			// Queues a jacket bundle for each trend live found in the master data; ids without a
			// master entry are skipped.
			_trendList = masterDataManager.masterTourTrendLive.CreateTrendList((int)_tourUserData.eventId);
			for(int i = 0;i < _trendList.Count;i++){
				MasterLiveData.LiveData trendLiveMaster = masterDataManager.masterLiveData.Get(_trendList[i]);
				if(trendLiveMaster != null){
					string liveAssetPath = string.Format("jacket_{0:D4}.unity3d", trendLiveMaster.jacketId);
					sceneManager.AddLoadResource(liveAssetPath);
				}
			}

			_tourRehearsalMvScript.InitRehearsal();
			MasterMusicData.MusicData musicData = (LiveMaster != null) ? masterDataManager.masterMusicData.Get((int)LiveMaster.musicDataId) : null;
			if (musicData != null)
			{
				_tourRehearsalMvScript.SetTitle(musicData.name);
			}
			
			// Rehearsal difficulty popup; it gets the live's levels only when the live master
			// exists.
			GameObject rehearsalSelect = Instantiate(_rehearsalSelectPopup);
			_rehearsalPopupClass = rehearsalSelect.GetComponent<TourRehearsalSelectPopup>();
			_rehearsalPopupClass.Init(); // スクリプト初期化
			_popup[(int)ePopupType.RehersalSelect].AddChild(rehearsalSelect, 0, 0);
			if (LiveMaster != null)
			{
				_rehearsalPopupClass.SetMusicLevel(LiveMaster);
			}
			
			// Login reward popup content, used by OpenInitialRewardPopup.
			GameObject prefabLoginReward = Instantiate(_tourLoginRewardPopup);
			_loginRewardPopup = prefabLoginReward.GetComponent<TourTopLoginRewardPopup>();
			_loginRewardPopup.Init(); // スクリプト初期化
			_popup[(int)ePopupType.LoginRewardPopup].AddChild(prefabLoginReward, 0, 0);

			// ユニットリスト
			GameObject prefabPopup = Instantiate(_selectUnitPlatePopup);
			// Unit list popup, raised to POPUP_ON_POPUP depth like the level list.
			_popup[(int)ePopupType.SelectUnitPlate].AddChild(prefabPopup, 0, 0);
			_popup[(int)ePopupType.SelectUnitPlate].SetDepth(POPUP_ON_POPUP);
			_tourPopupUnitDialogScript = prefabPopup.GetComponent<TourPopupUnitListDialog>();
			_tourPopupUnitDialogScript.Init(_stringUnitSettingList, _numberUnitSettingList);
			_popup[(int)ePopupType.SelectUnitPlate].SetCallbackFuncAfterOpningPopup(OnCallbackAfterUnitListOpening);

			// トレンドリスト
			GameObject prefabTrend = Instantiate(_trendListPopup);
			// The trend popup's Init with _trendList runs later, in LoadAsync.
			_tourTopTrendScript = prefabTrend.GetComponent<TourTopTrendPopup>();
			_popup[(int)ePopupType.TrendListPopup].AddChild(prefabTrend, 0, 0);
			
			InitMVParam();
			
			// Must come before StartLoad so the bonus assets it adds are loaded in the same pass.
			InitLoginBonusPopup();
			
			// ミッションアニメーション
			sceneManager.AddLoadResource("anime_fl_cmn_fukidashi_00.unity3d");
			sceneManager.AddLoadResource("anime_fl_cmn_new_00.unity3d");
			
			// Every AddLoadResource call above must come before this line to be part of the load.
			sceneManager.StartLoad();
		}
		
		private void CallbackError(int errorCode)
		{
		}
		
		private void CallbackFail(NetworkTask.ResultCode error)
		{
		}
		
		/// <summary>
		/// Loads the screen's atlases; when they are ready, LoadAsync fills the screen. BGM
		/// switches to the event track right away, by name without the folder prefix or extension.
		/// </summary>
		public override void FinishLoad()
		{
			_atlasList.Add("Atlas/Atapon/AtaponCommon");
			_atlasList.Add("Atlas/Medley/MedleyCommon");
			_atlasList.Add("Atlas/Scene/LiveCommon/LiveCommon");
			_atlasList.Add("Atlas/Tour/Tour");
			_atlasList.Add("Atlas/EventCommon/EventCommon");
			_atlasList.Add("Atlas/CardIconCommon/CardIconCommon");
			
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(_atlasList, () => {
				// Deactivating and reactivating the object runs OnDisable and OnEnable on it and
				// its children before LoadAsync.
				gameObject.SetActive(false);
				gameObject.SetActive(true);
				LoadAsync();
			});
		
			// BGM
			SingletonMonoBehaviour<AudioManager>.instance.StopBgm();
			if ((int)_tourUserData.eventId > 0)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlayBgmFromName(string.Format("bgm_event_{0}", _tourUserData.eventId), false);
			}
		}
		
		/// <summary>
		/// Fills the screen once atlases are ready: background, labels and buttons by event period,
		/// period dates, reward and trend popups, then chooses the first popup to show.
		/// </summary>
		public void LoadAsync()
		{
			SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
			
			gameObject.SetActive(false);
			gameObject.SetActive(true);
			
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			liveTemp.TourDataClear();
			
			MasterString textMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			
			MasterEventData.EventData eventMaster = masterDataManager.masterEventData.Get((int)_tourUserData.eventId);
			MasterTourData.TourData tour = masterDataManager.masterTourData.Get((int)_tourUserData.eventId);
			
			
			// bgId fills both slots, so bgId 12 gives "Card/000012/bg/bg_000012".
			if (eventMaster != null)
			{
				string bgPath = string.Format("Card/{0:D6}/bg/bg_{1:D6}", eventMaster.bgId, eventMaster.bgId);
				SingletonMonoBehaviour<SceneManager>.instance.SetBg(bgPath);
			}

			_periodTitleLabel.text = textMaster.GetText(
				MasterString.eCategory.EventTour, MASTER_STRING_INDEX_EVENT_OPEN);
			_liveLabel.text = textMaster.GetText(
				MasterString.eCategory.EventTour, MASTER_STRING_INDEX_LIVE_BUTTON);		// ライブボタンラベル
			_detailLabel.text = textMaster.GetText(MasterString.eCategory.EventTour,
				MASTER_STRING_INDEX_EVENT_DETAIL);											// イベント詳細ラベル

			NGUISurpport.SetTextFormat(
				_liveLabel, 
				TextDefine.eFontSize.Size_28, 
				TextDefine.eFontColor.White, 
				TextDefine.eTextType.Pink_Button);

			
			_pointString = textMaster.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_EVENT_POINT);
			string peopleNum =  textMaster.GetText(MasterString.eCategory.EventTour, MASTER_STRING_PEOPLE_NUM);
			_nonString = textMaster.GetText(MasterString.eCategory.EventTour, MASTER_STRING_IDENX_HYPHEN);
			
			// Before_Start hides the frames and the live button. The two halves show everything
			// and fill reward, ranking and story info. Counting_Time and Result show the frames
			// but disable most buttons (Result leaves ranking enabled) and mark the tutorial as
			// seen so it will not open on its own. Any other value changes nothing here.
			int periodTypeId = (int)_tourUserData.eventPeriodType;
			switch ((EventDefine.eEventPeriodState)periodTypeId)
			{
				case EventDefine.eEventPeriodState.Before_Start:
					_storyFrameObject.SetActive(false);
					_scoreFrameObject.SetActive(false);
					
					_liveButton.gameObject.SetActive(false);
					_helpButton.isEnabled = false;
					break;
				case EventDefine.eEventPeriodState.First_Half:
				case EventDefine.eEventPeriodState.Second_Half:
					_storyFrameObject.SetActive(true);
					_scoreFrameObject.SetActive(true);
					
					_liveButton.gameObject.SetActive(true);
					_helpButton.isEnabled = true;
					
					// With 1500 points the point format string receives 1500 in its {0} slot.
					_totalPointLabel.text = string.Format(_pointString, _tourUserData.userEventPoint);
					// Audience count followed by the people-count suffix text.
					_totalAudienceLabel.text = _attendanceNum.ToString() + peopleNum;
					SetRewardInfo();
					SetRankingInfo();
					SetStoryInfo();		// ストーリー周り
					break;
				case EventDefine.eEventPeriodState.Counting_Time:
					_storyFrameObject.SetActive(true);
					_scoreFrameObject.SetActive(true);
					
					_liveButton.gameObject.SetActive(true);
					_liveButton.isEnabled = false;
					_nextDetailButton.isEnabled = false;
					_rankingButton.isEnabled = false;
					_rehearsalButton.isEnabled = false;
					_trendButton.isEnabled = false;
					_settingButton.isEnabled = false;
					
					_totalPointLabel.text = string.Format(_pointString, _tourUserData.userEventPoint);
					_highScoreRankingLabel.text = textMaster.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_COUNTING_TIME);
					_totalAudienceLabel.text = _attendanceNum.ToString() + peopleNum;
					SetStoryInfo();
					
					// 次話情報の更新
					_nextStoryPointLabel.text = _nonString;
					_nextStoryPointLabel.alignment = NGUIText.Alignment.Center;
					
					// Saving the flag here makes CheckOpenTutorial skip the tutorial later in this
					// method.
					SetTutorialFinish(eTutorialState.All, true);
					break;
				case EventDefine.eEventPeriodState.Result:
					_totalPointLabel.text = string.Format(_pointString, _tourUserData.userEventPoint);
					_totalAudienceLabel.text = _attendanceNum.ToString() + peopleNum;
					SetStoryInfo();
					_storyNextFrameObject.SetActive(true);
					
					// 次話情報の更新
					_nextStoryPointLabel.text = _nonString;
					_nextStoryPointLabel.alignment = NGUIText.Alignment.Center;
					
					_storyFrameObject.SetActive(true);
					_scoreFrameObject.SetActive(true);
					
					_liveButton.gameObject.SetActive(true);
					_liveButton.isEnabled = false;
					_nextDetailButton.isEnabled = false;
					_rehearsalButton.isEnabled = false;
					_trendButton.isEnabled = false;
					_settingButton.isEnabled = false;
					
					SetRankingInfo();
					
					
					SetTutorialFinish(eTutorialState.All, true);
					break;
				default:
					break;
			}
			
			// 次話情報開閉チェック
			if (masterDataManager.masterTourData.Get((int)_tourUserData.eventId).storyFlag == false)
			{
				_storyNextFrameObject.SetActive(false);
			}
			
			// 期間テキスト
			string termText = textMaster.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_TERM);
			if (eventMaster != null)
			{
				WorkEventData.OpenEventInfo openTourInfo = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetEventInfo((int)_tourUserData.eventId);
				string start = TimeUtil.ToUserTime(eventMaster.eventStart);
				string end = TimeUtil.ToUserTime(eventMaster.eventEnd);
	
				switch (openTourInfo.period)
				{
					case WorkEventData.EventPeriod.Tally:
					case WorkEventData.EventPeriod.Result:
						_periodTitleLabel.text = textMaster.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_EVENT_RESULT);
						start = TimeUtil.ToUserTime(eventMaster.resultStart);
						end = TimeUtil.ToUserTime(eventMaster.resultEnd);
						break;
					default:
						break;
				}
				_periodLabel.text = string.Format(termText, start, end);
				_periodLabel.gameObject.SetActive(true);
			}
			else
			{
				_periodLabel.gameObject.SetActive(false);
			}
			
			
			// Created here because the reward textures only exist after SetRewardInfo; in periods
			// that skip it, Init receives null textures.
			GameObject prefabReward = Instantiate(_rewardPopup);
			_popup[(int)ePopupType.RewardPopup].AddChild(prefabReward, 0, 0);
			_tourRewardPopupScript = prefabReward.GetComponent<TourTopRewardPopup>();
			_tourRewardPopupScript.Init(_nextRewardTexture, _nextAttendanceTexture); // テクスチャ読み込み
			
			// トレンド
			_tourTopTrendScript.Init(_trendList);
			
			// Does nothing unless InitLoginBonusPopup created the bonus popup.
			LoadEventLoginBonusTexture();
			
			// Header and footer are switched off and on again.
			SingletonMonoBehaviour<SceneManager>.instance.SetHeaderActive(false);
			SingletonMonoBehaviour<SceneManager>.instance.SetHeaderActive(true);
			SingletonMonoBehaviour<SceneManager>.instance.SetFooterActive(false);
			SingletonMonoBehaviour<SceneManager>.instance.SetFooterActive(true);
			
			// Startup order: story release rewards first, whose close chain goes on to the login
			// bonus and then the tutorial. Otherwise a pending login bonus is reserved for
			// StartViewProcess, and only when neither applies is the tutorial checked now.
			int presentNum = (int)SingletonMonoBehaviour<TempData>.instance.storyTemp.presentCount;
			if (presentNum > 0)
			{
				// ストーリーの解禁報酬を受け取る
				OpenReleaseRewardPopup();
			}
			else if (SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.isExistBonus())
			{
				// イベントログインボーナスを受け取るならそっち優先
				_isReservedEventLoginBonus = true;
			}
			else
			{
				// チュートリアルを確認する
				CheckOpenTutorial();
			}
			
			// With a limited mission the badge is set up; otherwise the mission button is hidden.
			if( masterDataManager.masterLimitedMission.CheckExistLimitMission((int)_tourUserData.eventId) == true )
			{
				SetMissionDataStatus();
			}
			else
			{
				// ボタン下詰め
				AdjustLayout();
			}
			
			// The jacket and attribute are set only if the master data has the tour live.
			MasterLiveData.LiveData liveMaster = masterDataManager.masterLiveData.Get((int)tour.eventLiveId);
			if (liveMaster != null)
			{
				_tourRehearsalMvScript.SetJacket((int)liveMaster.jacketId);
				_tourRehearsalMvScript.SetAttributeIcon(liveMaster.type);
			}


			// キャッシュのデータ
			_musicLevelSettingScript.SetTourTitle(_tourUserData.eventTourTitle);
			
			// 表示する報酬情報の更新
			_tourRewardPopupScript.SetDataReward(_tourPointReward, _tourAttendanceReward, (int)_tourUserData.userEventPoint, SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.GetTotalAttendance());
		}
		
		/// <summary>
		/// Hides the mission button when the event has no limited mission.
		/// </summary>
		private void AdjustLayout()
		{
			_missionButton.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// データ設定
		/// </summary>
		private void SetMissionDataStatus()
		{
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;
			WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			
			// 新アニメーション
			GameObject newObj = Instantiate(
				SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(FRIEND_BATCH_ANIM_FILE, true, false)) as GameObject;
			_missionNewBatchAnim = newObj.AddComponent<MelvefenPlayer>();
			_missionNewBatchAnim.sortOffset = ANIMATION_SORT_ORDER;
			
			_missionNewBatchAnim.transform.SetParent( _missionButton.gameObject.transform);
			_missionNewBatchAnim.transform.localScale = Vector3.one;
			_missionNewBatchAnim.transform.localPosition = Vector3.zero + new Vector3(22f, 32f, 0f);
			
			bool isNormalDailyNew = localData.missionLocalUserData.isNewDailyFlag();
			bool isNormalWeeklyNew = localData.missionLocalUserData.isNewWeeklyFlag();
			bool isNormalNew = workDataManager.missionData.IsNewNormalMission();
			bool isLimitNew = workDataManager.missionData.IsNewLimitedMission();
			if (isNormalDailyNew == true || isNormalWeeklyNew == true ||  isNormalNew == true || isLimitNew == true)
			{
				_missionNewBatchAnim.gameObject.SetActive( true );
			}
			else
			{
				_missionNewBatchAnim.gameObject.SetActive( false );
			}
		}
		
		/// <summary>
		/// ポップアップ演出完了後
		/// </summary>
		public void OnFinishClose()
		{
			_popupState = ePopupState.None;
			
			// 短い遅延は入れないと次のポップアップを開けないので、メモリ削除呼び出しクラス側での遅延は行わない
			NGUISurpport.Timer(this, 0.1f, () => {
				Destroy(_storyRewardPopupClass);
				_storyRewardPopupClass = null;
			});
			
			OpenEventLoginPopup();
		}
		
		/// <summary>
		/// ポップアップが閉じられる前に行いたい処理
		/// </summary>
		private void OnPushCloseButton()
		{
			_storyRewardPopupClass.Close();
		}
		
		/// <summary>
		/// 解禁報酬ポップアップの作成
		/// </summary>
		public void CreateReleaseRewardPopup()
		{
			// 報酬ポップアップ表示
			GameObject baseObj = Instantiate(_prefabPopup[(int)ePopupBaseType.NoTitleS]);
			baseObj.transform.SetParent(gameObject.transform);
			baseObj.transform.localScale = Vector3.one;
			_storyRewardPopupClass = baseObj.GetComponent<Popup>();
			_popupPos = baseObj.transform.localPosition;
			_storyRewardPopupClass.SetMaskActive(false);
			_storyRewardPopupClass.SetPosition(POPUP_SCREEN_OUT_POS);
			_storyRewardPopupClass.gameObject.SetActive(true);
			
			// ポップアップで利用するボタン1のコールバックを設定する
			EventDelegate callback = new EventDelegate(this, "OnPushCloseButton");
			_storyRewardPopupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback);
			// ポップアップが閉じる時のコールバックを設定する
			_storyRewardPopupClass.SetCallbackFuncAfterClosingPopup(OnFinishClose);
			
			
			#region Release
			// 解禁ポップアップ表示
			GameObject releasePopup = Instantiate(_releaseRewardPopup);
			_releaseRewardPopupClass = releasePopup.GetComponent<LiveResultReleasePopup>();
			_releaseRewardPopupClass.Init();
			_releaseRewardPopupClass.SetBaseHeight( REWARD_ITEM_POS_HEIGHT );								// Y座標分足しこむ
			_releaseRewardPopupPosition = releasePopup.transform.localPosition;
			_releaseRewardPopupClass.SetTitleText(StoryStaticText.GetStaticString (StaticText.TextId.Story0054));	// 「新しいお話が解禁されました」
			
			// Indexing the dictionary throws if storyDetailId is not in it, so TempData must hold
			// a released story id here.
			WorkStoryData.StoryDetailData detailData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryDetail[(int)SingletonMonoBehaviour<TempData>.instance.storyTemp.storyDetailId];
			int presentNum = (int)SingletonMonoBehaviour<TempData>.instance.storyTemp.presentCount;
			if (presentNum != 0)
			{
				WorkPresentData workPresentData = SingletonMonoBehaviour<WorkDataManager>.instance.presentData;
				// Cleared before the rewards are read, so the same rewards are not shown and
				// counted again on a later visit.
				SingletonMonoBehaviour<TempData>.instance.storyTemp.presentCount = 0;
				MasterStoryDetail.StoryRewardData[] rewardData = detailData.data.rewardData;
				int rewardCount = rewardData.Length;
				int visibleCount = 0;       // 実際に表示された報酬の数
				for (int j = 0; j < rewardCount; j++)
				{
					int rewardType = (int)rewardData[j].Type;
					if (rewardType == (int)MasterRewardGroup.eRewardParentType.NOT_REWARD)
					{
						continue;
					}
					_releaseRewardPopupClass.AddData((int)rewardData[j].Type, (int)rewardData[j].Value, (int)rewardData[j].Id, null);
					visibleCount++;
				}
				
				// プレゼント付け
				if (visibleCount > 0)
				{
					workPresentData.AddPresentNumber(visibleCount);
				}
			}
			
			// Called when LoadData finishes; this callback is set before OpenReleaseRewardPopup
			// calls LoadData.
			_releaseRewardPopupClass._finishLoad = FinishLoadReleaseRewardPopup;
			_storyRewardPopupClass.AddChild(2, releasePopup, 0, 0);
			#endregion
		}

		/// <summary>
		/// ロード完了したよ通知
		/// </summary>
		private void FinishLoadReleaseRewardPopup()
		{
			_storyRewardPopupClass.buttonType = Popup.eButtonType.CLOSE;
			_storyRewardPopupClass.height = RELEASE_REWARD_POPUP_BASE_HEIGHT + _releaseRewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_HEIGHT;
			
			// レイアウトの調整
			Vector3 posWork = _releaseRewardPopupPosition;
			float plusHeight = _releaseRewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_POS_HEIGHT;
			posWork.y += plusHeight;
			_releaseRewardPopupClass.transform.localPosition = posWork;
			
			_releaseRewardPopupClass.gameObject.SetActive(false);
			_releaseRewardPopupClass.gameObject.SetActive(true);
			
			// The state becomes StoryRewardPopup only after opening, so the back key cannot act on
			// it midway.
			_storyRewardPopupClass.SetCallbackFuncAfterOpningPopup(() => {
				_popupState = ePopupState.StoryRewardPopup;
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Lv_Up);
			});
			
			_storyRewardPopupClass.SetMaskActive(true);
			_storyRewardPopupClass.SetPosition(_popupPos);
			_storyRewardPopupClass.Open();
		}
		
		/// <summary>
		/// 解禁報酬ポップアップを開く
		/// </summary>
		public void OpenReleaseRewardPopup()
		{
			CreateReleaseRewardPopup();
			_storyRewardPopupClass.SetActiveALLChildren(false);
			_storyRewardPopupClass.SetActiveChild(2, true);
			if (_releaseRewardPopupClass.GetVisibleItemNum() == 0)
			{
				// 表示する報酬がなかった
				OnFinishClose();
				return;
			}
			
			_releaseRewardPopupClass.LoadData();		// 内容を読み込む
		}
		
		/// <summary>
		/// 解禁報酬ポップアップが開かれいるかどうか
		/// </summary>
		/// <returns></returns>
		private bool IsOpenStoryRewardPopup()
		{
			if (_storyRewardPopupClass == null)
			{
				return false;
			}
			
			return _storyRewardPopupClass.IsActive();
		}
		
		/// <summary>
		/// 到達最初期に発生するアイテム
		/// </summary>
		public void OpenInitialRewardPopup()
		{
			WorkTourUserData workTourUserData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData;
			
			//マスターデータからもらえるアイテムを参照
			if ((bool)workTourUserData.tourUserData.eventInitialRewardItemFlag)
			{
				string resourceName = string.Empty;
				resourceName = string.Format(ITEM_ASSET_PATH, workTourUserData.tourUserData.eventItemId);
				
				_backKeyFlag = false;
				
				Texture2D resource = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(resourceName);
				_loginRewardPopup.SetTexture(resource);
				
				_popup[(int)ePopupType.LoginRewardPopup].SetCallbackFuncAfterOpningPopup(() => {
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Lv_Up);
					FinishOpen();
				});
				_popup[(int)ePopupType.LoginRewardPopup].SetCallbackFuncAfterClosingPopup(() => {
					workTourUserData.tourUserData.eventInitialRewardItemFlag = false;
					OnFinishClose();
				});
				_popup[(int)ePopupType.LoginRewardPopup].Open();
				
				_loginRewardPopup.SetDataInitialReward();
				_popupState = ePopupState.LoginRewardPopup;
			}
		}
		
		/// <summary>
		/// ツアートップの時のセッティング
		/// </summary>
		public void OpenMusicLevelSetting()
		{
			
		}
		
		/// <summary>
		/// Saves the tutorial-seen flag for this event for every value except None.
		/// </summary>
		private void SetTutorialFinish(eTutorialState tutorialState, bool flag)
		{
			switch (tutorialState)
			{
				case eTutorialState.First:
				case eTutorialState.Second:
				case eTutorialState.All:
					SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData.SetTourTutorial((int)_tourUserData.eventId);
					SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData.Save();
					break;
				default:
					break;
			}
		}
		
		// チュートリアル確認
		private void CheckOpenTutorial()
		{
			if (_tourUserData == null)
			{
				return;
			}
			
			//ローカルデータを読み込み、開いてなかったら開く
			if (SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData.IsTourTutorial((int)_tourUserData.eventId) == false)
			{
				OpenTutorial();
				SetTutorialFinish(_tutorialState, true);
			}
		}
		
		// チュートリアル報酬を開いたか
		private void CheckOpenInitialRewardPopup()
		{
			if (SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData.eventInitialRewardItemFlag == true)
			{
				OpenInitialRewardPopup();
			}
		}
		
		// 報酬のテクスチャ
		private void LoadRewardTexture()
		{
			string texturePath = string.Empty;

			if (_tourPointReward != null)
			{
				switch ((GameDefine.eRewardType)_rewardType)
				{
					case GameDefine.eRewardType.Money:
						texturePath = MONEY_ICON_S_PATH;
						break;
					case GameDefine.eRewardType.FriendPoint:
						texturePath = FRIEND_POINT_S_ICON_PATH;
						break;
					case GameDefine.eRewardType.ChargeJewel:
					case GameDefine.eRewardType.FreeJewel:
 						texturePath = JEWEL_ICON_S_PATH;
						break;
					case GameDefine.eRewardType.Item:
						texturePath = string.Format(ITEM_ASSET_PATH, _rewardId);
						break;
					case GameDefine.eRewardType.Card:
						texturePath = string.Format(CARD_S_SIZE_PATH, _rewardId);
						break;
					case GameDefine.eRewardType.RoomItem:
						texturePath = string.Format(ROOMITEM_ASSET_PATH, _rewardId);
						break;
					case GameDefine.eRewardType.LiveData:
						texturePath = StageUtil.GetRewardIconTexturePath(_rewardType, _rewardId, 0, false);
						break;
				}
				_nextRewardTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(texturePath);
			}
			
			if (_tourAttendanceReward != null)
			{
				switch ((GameDefine.eRewardType)_rewardAttendanceType)
				{
					case GameDefine.eRewardType.Money:
						texturePath = MONEY_ICON_S_PATH;
						break;
					case GameDefine.eRewardType.FriendPoint:
						texturePath = FRIEND_POINT_S_ICON_PATH;
						break;
					case GameDefine.eRewardType.ChargeJewel:
					case GameDefine.eRewardType.FreeJewel:
 						texturePath = JEWEL_ICON_S_PATH;
						break;
					case GameDefine.eRewardType.Item:
						texturePath = string.Format(ITEM_ASSET_PATH, _rewardAttendanceId);
						break;
					case GameDefine.eRewardType.Card:
						texturePath = string.Format(CARD_S_SIZE_PATH, _rewardAttendanceId);
						break;
					case GameDefine.eRewardType.RoomItem:
						texturePath = string.Format(ROOMITEM_ASSET_PATH, _rewardAttendanceId);
						break;
					case GameDefine.eRewardType.LiveData:
						// This passes _rewardAttendanceType, the audience reward's type.
						texturePath = StageUtil.GetRewardIconTexturePath(_rewardAttendanceType, _rewardAttendanceId, 0, false);
						break;
				}
				_nextAttendanceTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(texturePath);
			}
		}
		
		// next ストーリーのテクスチャ
		private void LoadStoryTexture()
		{
			_nextStoryTexture.mainTexture = null;
			
			if (_tourPointStoryDetail != null)
			{
				MasterStoryDetail storyMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;
				MasterStoryDetail.StoryDetail storyDetail = storyMaster.Get((int)_tourPointStoryDetail.id);
				if (storyDetail != null)
				{
					_nextStoryTexture.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(STORY_THUMBNAIL_PATH, storyDetail.dialogId));
				}
			}
			else
			{
				_nextStoryTexture.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(STORY_THUMBNAIL_PATH, 0));
			}
		}
		
		#region Thoth StartViewProcess

		/// <summary>
		/// Called when the view starts showing: the back key is turned on, then either the reserved
		/// login bonus opens or the mission reward check runs and ends in the SSS check.
		/// </summary>
		public override void StartViewProcess()
		{
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneInAnimation();
			
			_backKeyFlag = true;
			
			if (_isReservedEventLoginBonus == true)
			{
				OpenEventLoginPopup();
			}
			else
			{
				CheckMissionReward(OnCloseMissionPopup);
			}
		}
		
		#endregion Thoth StartViewProcess
		
		/// <summary>
		/// Unless the next view is area select, or a rehearsal or MV was chosen, the play mode goes
		/// back to normal and the BGM stops; going to area select keeps both.
		/// </summary>
		public override void PrepareEndView()
		{
			_isChangingView = true;
			
			// 移動先がオーザー選択以外ならライブデータをクリアする（遷移先で再作成しない場合、次回のツアーライブ開始時の情報となる）
			StageSceneDefine.eViewId nextViewId = SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId();								
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			if(nextViewId != StageSceneDefine.eViewId.Tour_Area_Select 
				&& liveTemp._isRehearsal == false && liveTemp.isMV == false){
				liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.normal;								
			}
			
			// ステージ選択へ遷移する時だけBGMを消し、ステージ選択中はBGMを鳴らし続ける			
			if(SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() != StageSceneDefine.eViewId.Tour_Area_Select){
				SingletonMonoBehaviour<AudioManager>.instance.StopBgm();
			}
			//------------------------------
			
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneOutAnimation();
			base.PrepareEndView();
		}
		
		/// <summary>
		/// Releases the atlases and the reward, story and BGM bundles. Each bundle is removed only
		/// if its texture was loaded, and the BGM only when the next view is not area select.
		/// </summary>
		public override void FinishLoadFadeIn()
		{
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(_atlasList);

			if (_nextRewardTexture != null)
			{
				SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset(_assetRewardName);
			}
			if (_nextAttendanceTexture != null)
			{
				SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset(_assetAttendanceRewardName);
			}
			
			if (_nextStoryTexture.mainTexture != null)
			{
				SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset(_assetStoryName);
			}
			
			// ステージ選択へ遷移する時だけBGMを消し、ステージ選択中はBGMを鳴らし続ける
			if(SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() != StageSceneDefine.eViewId.Tour_Area_Select){ 
				if(_tourUserData != null){
					string bgmName = string.Format("b/bgm_event_{0}.acb", _tourUserData.eventId);
					SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset(bgmName);
				}
			}
			//---------------------------------------
			
			base.FinishLoadFadeIn();
		}
		
		private void CallBackAfterClosingInfoPopup()
		{
			
		}
		
		/// <summary>
		/// ツアー用のMVパラメータの初期化
		/// </summary>
		private void InitMVParam()
		{
			MasterDataManager masterManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			MasterTourData.TourData eventTourData = masterManager.masterTourData.Get((int)_tourUserData.eventId);
			if (eventTourData == null)
			{
				// マスター見つかんなかったら解放しない
				_tourUserData.mvEnable = false;
				return;
			}
			
			MasterLiveData.LiveData eventLiveData = masterManager.masterLiveData.Get((int)eventTourData.eventLiveId);
			
			if (eventLiveData != null)
			{
				// クリア済みか
				int masterLiveDifficulty = (int)eventLiveData.GetDifficulty(LiveDefine.eLiveDifficulty.Master);
				int masterPlusLiveDifficulty = (int)eventLiveData.GetDifficulty(LiveDefine.eLiveDifficulty.MasterPlus);
				WorkLiveDetailData workLiveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData;
				
				MasterLiveDetail.LiveDetail detailMaster = masterManager.masterLiveDetail.Get(masterLiveDifficulty);
				MasterLiveDetail.LiveDetail plusDetailMaster = masterManager.masterLiveDetail.Get(masterPlusLiveDifficulty);
				
				if (detailMaster != null && workLiveData.dicitionary.ContainsKey(detailMaster.id))
				{
					WorkLiveDetailData.LiveDetailData liveData = workLiveData.dicitionary[detailMaster.id];
					if (liveData.clearNumber > 0)
					{
						// クリアしている
						_tourUserData.mvEnable = true;
					}
				}
				
				if (plusDetailMaster != null && workLiveData.dicitionary.ContainsKey(plusDetailMaster.id))
				{
					WorkLiveDetailData.LiveDetailData liveData = workLiveData.dicitionary[plusDetailMaster.id];
					if (liveData.clearNumber > 0)
					{
						// クリアしている
						_tourUserData.mvEnable = true;
					}
				}
			}
		}
		
		/// <summary>
		/// Only loads the reward textures; the reward popup built later in LoadAsync shows them.
		/// </summary>
		private void SetRewardInfo()
		{
			LoadRewardTexture();
		}
		
		/// <summary>
		/// A rank above 0 is put into the rank format string, e.g. 12 in its {0} slot; a rank of 0
		/// or less shows the hyphen.
		/// </summary>
		private void SetRankingInfo()
		{
			MasterString textMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			string rankText = textMaster.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_EVENT_RANK);
			if (_tourUserData.scoreRank > 0)
			{
				_highScoreRankingLabel.text = string.Format(rankText, _tourUserData.scoreRank);
			}
			else
			{
				_highScoreRankingLabel.text = _nonString;
			}
		}
		
		/// <summary>
		/// Points left to the next story are its open point minus the user's points, e.g. 5000 −
		/// 3200 = 1800 shown in the point format; a negative value shows a centred hyphen. The
		/// story number, title and thumbnail are filled only when a next point story exists.
		/// </summary>
		private void SetStoryInfo()
		{
			if (_tourPointStoryDetail != null)
			{
				MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
				MasterStoryDetail storyMaster = masterDataManager.masterStoryDetail;
				
				MasterTourStoryDetail.TourStoryDetail nextTourStoryDetail = masterDataManager.masterTourStoryDetail.GetNextPointStory((int)_tourUserData.userEventPoint, (int)_tourUserData.eventId);
				if (nextTourStoryDetail != null)
				{
					int nextNum = (int)nextTourStoryDetail.openEventPoint - (int)_tourUserData.userEventPoint;
					if (nextNum < 0)
					{
						_nextStoryPointLabel.text = _nonString;
						_nextStoryPointLabel.alignment = NGUIText.Alignment.Center;
					}
					else
					{
						_nextStoryPointLabel.text = string.Format(_pointString, nextNum);
					}
					
					MasterStoryDetail.StoryDetail storyDetail = storyMaster.Get((int)_tourPointStoryDetail.id);
					if (storyDetail != null)
					{
						_storyNumLabel.gameObject.SetActive(true);
						_storyTitleLabel.gameObject.SetActive(true);
						_storyNumLabel.text = storyDetail.title;
						_storyTitleLabel.text = storyDetail.subTitle;
						
						LoadStoryTexture();
					}
					else
					{
						_storyNumLabel.gameObject.SetActive(false);
						_storyTitleLabel.gameObject.SetActive(false);

					}
				}
			}
			else
			{
				LoadStoryTexture();
				_nextStoryPointLabel.text = _nonString;
			}
		}
		
		#region イベントログインボーナス
		
		// イベントログインボーナス
		
		// prefab
		[SerializeField]
		private GameObject _prefabEventLoginBonusPopup;                                    // イベントログインボーナス
		
		// script
		private EventLoginBonusPopup _eventLoginBonusPopupClass;
		
		/// <summary>
		/// Set by LoadAsync when a login bonus exists and no story rewards are pending;
		/// StartViewProcess then opens the bonus.
		/// </summary>
		private bool _isReservedEventLoginBonus = false;

		/// <summary>
		/// Position given to the login bonus popup before its content is added.
		/// </summary>
		private Vector3 EVENT_LOGIN_BONUM_POPUP_POS = new Vector3(0f, 8f, 0f);
		
		/// <summary>
		/// Does nothing without a pending bonus; otherwise builds the popup and adds its assets to
		/// the load that CallbackSuccessLoadTour starts.
		/// </summary>
		private void InitLoginBonusPopup()
		{
			// イベントログインボーナスを受け取るかどうかは報酬ポップアップ後に調べる
			if (SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.isExistBonus() == false)
			{
				return;
			}
			
			CreateEventLoginBonusPopup();
			
			// 一緒にリソース読み込みに入る
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResources((_eventLoginBonusPopupClass.bonusAssetPathList));
		}
		
		/// <summary>
		/// ポップアップの作成
		/// </summary>
		private void CreateEventLoginBonusPopup()
		{
			GameObject popupObject = Instantiate(_prefabEventLoginBonusPopup);
			_eventLoginBonusPopupClass = popupObject.GetComponent<EventLoginBonusPopup>();
			
			Popup popupInstance = _popup[(int)ePopupType.EventLoginBonus];
			
			popupInstance.SetPosition(EVENT_LOGIN_BONUM_POPUP_POS);
			popupInstance.AddChild(2, popupObject, 0, 0);
			
			//ポップアップが開いた時のコールバックを設定
			popupInstance.SetCallbackFuncAfterOpningPopup(() => {
				_popupState = ePopupState.EventLoginBonus;
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Lv_Up);
			});
			
			popupInstance.SetCallbackFuncAfterClosingPopup(() => {
				OnCallbackPopupClose();
				CheckOpenTutorial();
				CheckMissionReward(OnCloseMissionPopup);
			});
			
			_eventLoginBonusPopupClass.Init();
		}
		
		private void LoadEventLoginBonusTexture()
		{
			if (_eventLoginBonusPopupClass == null)
			{
				return;
			}
			_eventLoginBonusPopupClass.LoadTexture();
		}
		
		/// <summary>
		/// Without a bonus, falls through to the tutorial check. Otherwise it opens the popup and
		/// clears the bonus data, so the bonus does not show again.
		/// </summary>
		public void OpenEventLoginPopup()
		{
			if (SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.isExistBonus() == false)
			{
				CheckOpenTutorial();
				return;
			}
			
			_popup[(int)ePopupType.EventLoginBonus].Open();
			SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.Clear();
		}
		
		/// <summary>
		/// Bound through _popupData row 2 as button 1 of the bonus popup.
		/// </summary>
		private void OnEventLoginPopupClose()
		{
			_popup[(int)ePopupType.EventLoginBonus].Close();
		}
		
		#endregion イベントログインボーナス
		
		#region チュートリアル
		/// <summary>
		/// _isTutorial lets the back key close this tutorial.
		/// </summary>
		private void OpenTutorial()
		{
			_tutorialManager.FinishLoad();			// チュートリアルは即開かせる
			_tutorialManager.Open(OnClosedTutorial);
			
			_isTutorial = true;
		}

		/// <summary>
		/// Clears the flag, then opens the initial reward popup if its flag is set.
		/// </summary>
		private void OnClosedTutorial()
		{
			_isTutorial = false;
			
			// チュートリアル報酬が見つかったら開く
			CheckOpenInitialRewardPopup();
		}
		#endregion チュートリアル
		
		#region UIイベント
		/// <summary>
		/// Takes the event BGM bundle off the scene manager's resource list before changing to area
		/// select; _isChangingView is not set in this method.
		/// </summary>
		public void OnClickLiveButton()
		{
			if (_isChangingView == false)
			{
				// BGM
				string removeReservation = string.Format("b/bgm_event_{0}.acb", _tourUserData.eventId);
				SingletonMonoBehaviour<SceneManager>.instance.RemoveResourceList(removeReservation);
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tour_Area_Select);
			}
		}
		
		/// <summary>
		/// Opens the tutorial again as the rules page, with the back key off until
		/// WAIT_POPUP_BACK_KEY_TIME has passed.
		/// </summary>
		public void OnClickRuleButton()
		{
			if (_isChangingView == false)
			{
				_backKeyFlag = false;

				if( _tutorialManager.IsLoadEnd() == false ){
					_tutorialManager.FinishLoad(); // TweenScaleを使って表示しているので開く直前に読み込みが完了していないとサイズ0で開いてしまう
				}
				
				_tutorialManager.Open(OnClosedTutorial);
				_isTutorial = true;
				
				NGUISurpport.Timer(this, WAIT_POPUP_BACK_KEY_TIME, FinishOpen);
			}
		}
		
		private void FinishOpen()
		{
			_backKeyFlag = true;
		}
		
		/// <summary>
		/// Like OpenTutorial, but also sets _tutorialState to All and turns the back key back on
		/// after the wait.
		/// </summary>
		private void FinishDownload()
		{
			_tutorialManager.FinishLoad();			// チュートリアルは即開かせる
			_tutorialManager.Open(OnClosedTutorial);
			
			_isTutorial = true;
			
			_tutorialState = eTutorialState.All;
			
			NGUISurpport.Timer(this, WAIT_POPUP_BACK_KEY_TIME, FinishOpen);
		}
		
		/// <summary>
		/// With network reachability, opens the event help page, whose URL format receives the
		/// event id; otherwise shows the offline error popup.
		/// </summary>
		public void OnClickHelpButton()
		{
			if (_isChangingView == false)
			{
				if (Cute.Toolbox.NetworkManager.IsReachability() == true)
				{
					string url = string.Format(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.EVENT_HELP), _tourUserData.eventId);
					SingletonMonoBehaviour<SceneManager>.instance.OpenWebView(url, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Help0001), INFO_HEIGHT, INFO_MARGIN_TOP, INFO_MARGIN_BOTTOM, INFO_MARGIN_LEFT, INFO_MARGIN_RIGHT);
				}
				else
				{
					string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0098);
					string description = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0099);
					SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(title, description, Popup.eButtonType.CLOSE, null);
				}
			}
		}
		
		/// <summary>
		/// Sets _isChangingView right after requesting the view change so repeated taps are
		/// ignored.
		/// </summary>
		public void OnClickRankingButton()
		{
			if (_isChangingView == false)
			{
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tour_Ranking);
				_isChangingView = true;
			}
		}
		
		public void OnClickRewardListButton()
		{
			if (_isChangingView == false)
			{
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tour_Reward);
				_isChangingView = true;
			}
		}

		// ミッション報酬獲得チェック
		private void CheckMissionReward(System.Action pushCloseButtonCallback = null)
		{
			if (SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear)
			{
				// ミッション報酬のポップアップを開く
				SingletonMonoBehaviour<MissionReward>.instance.SetRewardPopupData();
				SingletonMonoBehaviour<MissionReward>.instance.SetOnCloseButtonCallback(pushCloseButtonCallback);
				SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear = false;
			}
			else if (pushCloseButtonCallback != null)
			{
				// ミッション報酬がない
				pushCloseButtonCallback();
			}
		}

		public void OnCloseMissionPopup()
		{
			// SSS演出
			SingletonMonoBehaviour<SceneManager>.instance.CheckRankSSSInfoOpen();
		}

		// ミッション画面へ遷移
		public void OnclickMissionButton()
		{
			if (_isChangingView == false)
			{
				SingletonMonoBehaviour<TempData>.instance.missionTempData.tab = MissionDefine.eMissionTabType.LIMITED;
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Mission);
			}
		}
		
		/// <summary>
		/// 報酬画面フェーズへ
		/// </summary>
		public void OnClickRewardButton()
		{
			if (_isChangingView == false)
			{
				_backKeyFlag = false;

				_popup[(int)ePopupType.RewardPopup].SetCallbackFuncAfterOpningPopup(FinishOpen);	// ポップアップ表示が終わったら戻るボタンを有効にする
				_popup[(int)ePopupType.RewardPopup].Open();
				_tourRewardPopupScript.SetData();
				_popupState = ePopupState.RewardPopup;
			}
		}
		
		/// <summary>
		/// Stores the event id so the special story view shows this tour's stories.
		/// </summary>
		public void OnClickStoryImage()
		{
			if (_isChangingView == false)
			{
				SingletonMonoBehaviour<TempData>.instance.storyTemp.selectEventId = _tourUserData.eventId;
				
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Story_Select_Special);
				_isChangingView = true;
			}
		}
		
		/// <summary>
		/// Reloads units and the result flag from local data on each open, so choices left unsaved
		/// by a cancel are dropped; the level range comes from local data through OpenSettingPopup.
		/// </summary>
		public void OnClickTourSettingButton()
		{
			// キャッシュしておく
			if (_isChangingView == false)
			{
				SetUnitStringList();
				LocalData.TourLocalUserData tour = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;
				_resultFlag = (bool)tour.isResultFlag;

				// ライブセッティングの状態を初期化する
				_musicLevelSettingScript.OpenSettingPopup((int)tour.muscisLevelMin, (int)tour.muscisLevelMax, _unitStringList, (bool)tour.isResultFlag);
				
				// ポップアップを開く
				_popup[(int)ePopupType.TourSettingPopup].Open();
				_popupState = ePopupState.TourSettingPopup;
			}
			
		}
		
		#endregion
		
		
		#region UIリセット
		/// <summary>
		/// Bound to button 1 of most rows. It closes the popup for the current state; the warning
		/// popup also goes home, and cancelling settings reloads the cached levels from local data.
		/// Other states do nothing.
		/// </summary>
		private void OnPopupClose()
		{
			switch (_popupState)
			{
				case ePopupState.RewardPopup:
					_popup[(int)ePopupType.RewardPopup].Close();
					break;
				case ePopupState.FinishWarningPopup:
					_popup[(int)ePopupType.FinishWarningPopup].Close();
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home);
					_isChangingView = true;
					break;
				case ePopupState.TourSettingPopup:
					// キャッシュを再設定
					LocalData.TourLocalUserData tour = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;
					_minLevel = (int)tour.muscisLevelMin;
					_maxLevel = (int)tour.muscisLevelMax;
					
					_popup[(int)ePopupType.TourSettingPopup].Close();
					break;
				case ePopupState.TourTitleEditPopup:
					_popup[(int)ePopupType.TourTitleEditPopup].Close();
					break;
				case ePopupState.RehersalMv:
					_popup[(int)ePopupType.RehersalMv].Close();
					break;
				case ePopupState.RehersalSelect:
					_popup[(int)ePopupType.RehersalSelect].Close();
					break;
				case ePopupState.LoginRewardPopup:
					_popup[(int)ePopupType.LoginRewardPopup].Close();
					break;
				case ePopupState.TrendListPopup:
					_popup[(int)ePopupType.TrendListPopup].Close();
					break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// 通信エラーダイアログの閉じるボタン押下
		/// - SWリセットさせる
		/// </summary>
		public void CloseErrorPopup()
		{
			Cute.ISoftwareReset.SoftwareReset();
		}
		
		/// <summary>
		/// レベル選曲
		/// - 一つ前のポップアップをもう一度開く
		/// </summary>
		private void OnCallbackPopupClose()
		{
			if (_popupState == ePopupState.SelectLevelPlate ||
				_popupState == ePopupState.SelectUnitPlate)
			{
				// ライブレベルポップアップへ
				_popupState = ePopupState.TourSettingPopup;
			}
			else if (_popupState == ePopupState.TourTitleEditPopup)
			{
				// ツアーセッティングポップアップへ
				_popupState = ePopupState.TourSettingPopup;
			}
			else if (_popupState == ePopupState.RehersalSelect)
			{
				// リハーサルMVのポップアップの時は、リハーサルを戻ったらMVのポップアップに帰る。
				_popupState = ePopupState.RehersalMv;
				_popup[(int)ePopupType.RehersalMv].Open();
				_tourRehearsalMvScript.SetOpenRehearsalPopup();
			}
			else if (_popupState == ePopupState.RehersalMv && _isReharsalSelect == true)
			{
				// リハーサルMVのポップアップの時に、リハーサルから帰ってきたときは、リハーサルのポップアップに帰る
				_popupState = ePopupState.RehersalSelect;
				_popup[(int)ePopupType.RehersalSelect].Open();
			}
			else if (_popupState != ePopupState.None)
			{
				_popupState = ePopupState.None;
			}
			_isReharsalSelect = false;
		}
		
		// レベル選曲最小最大ボタン
		public void CallbackMinButton()
		{
			if (_popupState == ePopupState.TourSettingPopup)
			{
				_settingType = TourPopupListDialog.eSettingType.Min;
				_tourPopupDialogScript.OpenSettingPlatePopup(_minLevel, _settingType, _maxLevel, CallbackLevelList);
				_popupState = ePopupState.SelectLevelPlate;
				_popup[(int)ePopupType.SelectLevelPlate].Open();
			}
		}
		
		/// <summary>
		/// Mirror of CallbackMinButton: current maximum first and the minimum as the other bound.
		/// </summary>
		public void CallbackMaxButton()
		{
			if (_popupState == ePopupState.TourSettingPopup)
			{
				_settingType = TourPopupListDialog.eSettingType.Max;
				_tourPopupDialogScript.OpenSettingPlatePopup(_maxLevel, _settingType, _minLevel, CallbackLevelList);
				_popupState = ePopupState.SelectLevelPlate;
				_popup[(int)ePopupType.SelectLevelPlate].Open();
			}
		}

		/// <summary>
		/// index is the unit slot; an index past _unitIntList is ignored.
		/// </summary>
		public void CallbackMusicUnitButton(int index)
		{
			if( _popupState == ePopupState.TourSettingPopup ){
				if( _unitIntList.Count > index ){
					int unitInt = _unitIntList[index];
						
					_tourPopupUnitDialogScript.OpenSettingPlatePopup(index, unitInt, CallbackUnitList);
					_popupState = ePopupState.SelectUnitPlate;
					_popup[(int)ePopupType.SelectUnitPlate].Open();
				}
			}
		}
		
		
		/// <summary>
		/// Puts the saved title, after ConvertInputText, into the input. The change button needs a
		/// character that is not an ASCII or full-width space and at most 15 characters. The
		/// OnChangeNameInput call at the end also disables it while the text equals _beforeName, so
		/// it opens disabled unless the conversion changed the title.
		/// </summary>
		public void OnTourTitleEditButton()
		{
			// ライブセッティングのライブタイトル
			if (_popupState == ePopupState.TourSettingPopup)
			{
				_mInput = _tourTitleEditPopupScript.GetInput();
				
				WorkTourUserData.TourUserData eventUserData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
				_mInput.value = eventUserData.eventTourTitle;
				_mInput.value = Cute.Utility.ConvertInputText(_mInput.value);
				
				Regex r = new Regex("[ 　]");
				string withOutSpace = r.Replace(_mInput.value, string.Empty);
				
				_inputNum = _mInput.value.Length;
				_beforeName = eventUserData.eventTourTitle;
				
				// 文字列空白チェック
				if (withOutSpace.Length > 0 && _inputNum <= LIMIT_INPUT_LENGTH_TOUR)
				{
					_popup[(int)ePopupType.TourTitleEditPopup].SetEnabledButton(Popup.eButtonIndex.SECOND, true);
				}
				else
				{
					_popup[(int)ePopupType.TourTitleEditPopup].SetEnabledButton(Popup.eButtonIndex.SECOND, false);
				}
				
				_popupState = ePopupState.TourTitleEditPopup;
				_popup[(int)ePopupType.TourTitleEditPopup].Open();
				
				OnChangeNameInput();
			}
		}
		
		/// <summary>
		/// Bound as button 2 of the title edit row; an 18-character title is cut to its first 15
		/// before the rename request.
		/// </summary>
		public void CallbackChangeTitle()
		{
			_mInput.value = Cute.Utility.ConvertInputText(_mInput.value);

			// 文字数が多いと切れる
			if (_mInput.value.Length > LIMIT_INPUT_LENGTH_TOUR)
			{
				_mInput.value = _mInput.value.Substring(0, LIMIT_INPUT_LENGTH_TOUR);
			}
			
			StartCoroutine(StartTitleRenameLoad());
		}
		
		
		/// <summary>
		/// Sends the rename request with the current input text.
		/// </summary>
		private IEnumerator StartTitleRenameLoad()
		{
			TourTitleRenameTask renameTask = new TourTitleRenameTask();
			renameTask.SetParameter(_mInput.value);
			
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(renameTask, CallbackRenameSuccess, CallbackRenameError, CallbackRenameLoadErrorCode));
		}
		
		/// <summary>
		/// Updates the title in the settings popup and closes the editor, which returns the state
		/// to TourSettingPopup.
		/// </summary>
		private void CallbackRenameSuccess(NetworkTask.ResultCode resultCode)
		{
			_musicLevelSettingScript.SetTourTitle(_mInput.value);
			_popup[(int)ePopupType.TourTitleEditPopup].Close();
		}
		
		private void CallbackRenameError(NetworkTask.ResultCode error)
		{
			
		}
		
		/// <summary>
		/// Any error code shows the NG-word message above the popups; the title edit popup stays
		/// open.
		/// </summary>
		private void CallbackRenameLoadErrorCode(int errorCode)
		{
			string titleText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
			string messageText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError0207);;
			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			sceneManager.OpenSimplePopup(titleText, messageText, Popup.eButtonType.CLOSE, ERR_POPUP_DEPTH, ERR_POPUP_SORT_ORDER, null, null);
		}
		
		
		/// <summary>
		/// Run after the list popups open, set in CallbackSuccessLoadTour.
		/// </summary>
		public void OnCallbackAfterListOpening()
		{
			_tourPopupDialogScript.ResetPosition();
		}
		public void OnCallbackAfterUnitListOpening()
		{
			_tourPopupUnitDialogScript.ResetPosition();
		}


		/// <summary>
		/// Bound through the table as the list popup's decide button; the dialog got
		/// CallbackLevelList when it was opened.
		/// </summary>
		public void OnDecideButton()
		{
			_tourPopupDialogScript.OnDecidePopup();
		}

		public void OnDecideUnitButton()
		{
			_tourPopupUnitDialogScript.OnDecidePopup();
		}

		// リハーサルボタン
		public void OnRehearsalMvButton()
		{
			// Opens only when no popup is in front.
			if(_popupState == ePopupState.None){
				_popupState = ePopupState.RehersalMv;
				_popup[(int)ePopupType.RehersalMv].Open();
				_tourRehearsalMvScript.SetOpenRehearsalPopup();
			}
		}
		
		// リハーサルとMVの切り替え
		public void CallbackRehearsalSelect()
		{
			// Choosing rehearsal sets _isReharsalSelect and closes the MV popup, so
			// OnCallbackPopupClose opens rehearsal select next; choosing MV starts it at once.
			if (_popupState == ePopupState.RehersalMv)
			{
				switch (_tourRehearsalMvScript.state)
				{
					case TourRehearsalMvPopup.State.STATE_REHEARSAL:
						_isReharsalSelect = true;
						_popup[(int)ePopupType.RehersalMv].Close();
						break;
					case TourRehearsalMvPopup.State.STATE_MV:
						DecideMV();
						break;
				}
			}
		}
		
		// リハーサル遷移
		public void CallbackStartRehearsalLive()
		{
			// Saves the current play mode, live and detail into the _preSelect fields, sets tour
			// mode and the return view, and marks rehearsal so PrepareEndView keeps the play mode.
			if (_popupState != ePopupState.RehersalSelect) return;
			
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			liveTemp._preSelectPlayMode = liveTemp._playMode;
			liveTemp._preSelectLiveId = liveTemp._liveId;
			liveTemp._preSelectLiveDetailId = liveTemp._liveDetailId;
			
			liveTemp._isCameFromEvent = true;
			liveTemp._returnView = StageSceneDefine.eViewId.Tour_Top;
			liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.tour;
			_rehearsalPopupClass.SetSelectLiveData();
			
			liveTemp._isRehearsal = true;
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Select_Party_Select);
		}
		
		// 入力時チェック
		public void OnChangeNameInput()
		{
			if (_popupState != ePopupState.TourTitleEditPopup)
			{
				return;
			}
			
			_mInput.value = Cute.Utility.ConvertInputText(_mInput.value);
			
			Regex r = new Regex("[ 　]");
			string withOutSpace = r.Replace(_mInput.value, string.Empty);
			
			_inputNum = _mInput.value.Length;
			
			// 文字列空白チェック
			if (withOutSpace.Length > 0 && _inputNum <= LIMIT_INPUT_LENGTH_TOUR && _mInput.value != _beforeName)
			{
				_popup[(int)ePopupType.TourTitleEditPopup].SetEnabledButton(Popup.eButtonIndex.SECOND, true);
			}
			else
			{
				_popup[(int)ePopupType.TourTitleEditPopup].SetEnabledButton(Popup.eButtonIndex.SECOND, false);
			}
		}
		
		// トレンド一覧
		public void OnTrendListButton()
		{
			// Opens only when no popup is in front.
			if(_popupState == ePopupState.None){
				_popupState = ePopupState.TrendListPopup;
				_popup[(int)ePopupType.TrendListPopup].Open();
			}
		}
		#endregion UIリセット
		
		#region 情報設定
		/// <summary>
		/// MVの開始
		/// </summary>
		private void DecideMV()
		{
			// Saves the previous selection and switches to music video mode with the event live at
			// Debut difficulty, then goes to party select; the view change happens only when the
			// tour and live masters are found.
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			liveTemp._preSelectPlayMode = liveTemp._playMode;
			liveTemp._preSelectLiveId = liveTemp._liveId;
			liveTemp._preSelectLiveDetailId = liveTemp._liveDetailId;
			
			liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.musicvideo;
			liveTemp._isCameFromEvent = true;
			liveTemp._returnView = StageSceneDefine.eViewId.Tour_Top;
			
			WorkTourUserData.TourUserData tourUserData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
			MasterTourData.TourData tourMasterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourData.Get((int)tourUserData.eventId);
			
			if (tourMasterData != null)
			{
				MasterDataManager masterManager = SingletonMonoBehaviour<MasterDataManager>.instance;
				MasterLiveData.LiveData liveData = masterManager.masterLiveData.Get((int)tourMasterData.eventLiveId);
				if (liveData != null)
				{
					int debutDifficulty = (int)liveData.GetDifficulty(LiveDefine.eLiveDifficulty.Debut);
					liveTemp._liveId = liveData.id;
					liveTemp._liveDetailId = masterManager.masterLiveDetail.Get(debutDifficulty).id;
					liveTemp._selectDifficulty = LiveDefine.eLiveDifficulty.Debut;
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Select_Party_Select);
				}
			}
		}

		/// <summary>
		/// Stores the picked level in the minimum or maximum by the type chosen when the list
		/// opened; local data is untouched until the settings popup is decided.
		/// </summary>
		public void CallbackLevelList(int level)
		{
			// 一時的にキャッシュ
			if (_settingType == TourPopupListDialog.eSettingType.Min)
			{
				_minLevel = level;
			}
			else
			{
				_maxLevel = level;
			}
			
			// 画面に反映
			_musicLevelSettingScript.SettingLevel(_minLevel, _maxLevel);
			
			_popup[(int)ePopupType.SelectLevelPlate].Close();
		}
		
		/// <summary>
		/// Updates the slot's number and name only when index is within each list, then refreshes
		/// the labels.
		/// </summary>
		public void CallbackUnitList(int index, int unitInt)
		{
			// 一時的にキャッシュ
			if( _unitIntList.Count > index ){
				_unitIntList[index] = unitInt;
			}
			
			if( _unitStringList.Count > index ){
				_unitStringList[index] = GetUnitString(unitInt);
			}
			
			// 画面に反映
			_musicLevelSettingScript.SettingUnitLabel(_unitStringList);			// ユニット名の設定
			
			_popup[(int)ePopupType.SelectUnitPlate].Close();
		}



		
		/// <summary>
		/// Flips the cached result flag; it is saved only by OnDecideMusicTitlePopup.
		/// </summary>
		public void CallbackResultFlag()
		{
			if (_resultFlag == true)
			{
				_resultFlag = false;
			}
			else
			{
				_resultFlag = true;
			}
			// 画面に反映
			_musicLevelSettingScript.SettingResultFlag(_resultFlag);
		}
		
		/// <summary>
		/// 最終的な選択を更新する
		/// </summary>
		public void OnDecideMusicTitlePopup()
		{
			LocalData.TourLocalUserData tour = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;
			tour.muscisLevelMin = _minLevel;
			tour.muscisLevelMax = _maxLevel;

			//条件設定情報を保存する。
			for (int i = 0; i < _unitIntList.Count; i++)
			{
				tour.SetSaveUnit(i,_unitIntList[i]);
			}
			tour.isResultFlag = _resultFlag;
			
			tour.Save();
			
			_popup[(int)ePopupType.TourSettingPopup].Close();
		}
		
		/// <summary>
		/// 98 gives the "none" text and 99 the "main" text, a known unit gives its name, and any
		/// other number also gives "none".
		/// </summary>
		private string GetUnitString(int unitInt)
		{
			string retName = string.Empty;
			
			WorkUnitData workUnitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData;
			MasterString textMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			
			switch (unitInt)
			{
				case 98:
					retName = textMaster.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_NOTHING); // なし
					break;
				case 99:
					retName = textMaster.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_MAIN); // メイン
					break;
				default:
					if (workUnitData.dictionary.ContainsKey(unitInt))
					{
						WorkUnitData.UnitData unitData = workUnitData.dictionary[unitInt];
						retName = unitData.unitName;
					}
					else
					{
						retName = textMaster.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_NOTHING); // なし
					}
					break;
			}
			return retName;
		}
		
		#endregion 情報設定
		
		#region from:Thoth
		
		/// <summary>
		/// Does nothing while the back key is off; otherwise closes the popup in front with the
		/// enter or cancel sound. The story reward popup closes only when it reports it can. With
		/// no popup in front, an open tutorial that this class marked is closed, and with no
		/// tutorial the view goes home; FinishWarningPopup falls into this default case as well.
		/// </summary>
		public override void OnPushOsBackKey()
		{
			if (_backKeyFlag == true)
			{
				base.OnPushOsBackKey();
				switch (_popupState)
				{
					case ePopupState.RewardPopup:                        // ツアー報酬
						_popup[(int)ePopupType.RewardPopup].Close();
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
						break;
					case ePopupState.StoryRewardPopup:
						if (_storyRewardPopupClass.IsCanClose() == true)
						{
							_storyRewardPopupClass.Close();
							SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
						}
						break;
					case ePopupState.EventLoginBonus:                            // イベントログインボーナス
						_popup[(int)ePopupType.EventLoginBonus].Close();
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
						break;
					case ePopupState.SelectLevelPlate:                   // レベル
						_popup[(int)ePopupType.SelectLevelPlate].Close();
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
						break;
					case ePopupState.TourSettingPopup:                       // ツアー設定のセッティング
						_popup[(int)ePopupType.TourSettingPopup].Close();
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
						break;
					case ePopupState.TourTitleEditPopup:                   // ツアータイトル変更
						_popup[(int)ePopupType.TourTitleEditPopup].Close();
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
						break;
					case ePopupState.RehersalMv:                        // リハーサルMVの選択
						_popup[(int)ePopupType.RehersalMv].Close();
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
						break;
					case ePopupState.RehersalSelect:                    // リハーサルのセレクト
						_popup[(int)ePopupType.RehersalSelect].Close();
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
						break;
					case ePopupState.LoginRewardPopup:
						_popup[(int)ePopupType.LoginRewardPopup].Close();
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
						break;
					case ePopupState.SelectUnitPlate:                   // ユニット選択
						_popup[(int)ePopupType.SelectUnitPlate].Close();
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
						break;
					case ePopupState.TrendListPopup:                   // トレンド一覧
						_popup[(int)ePopupType.TrendListPopup].Close();
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
						break;
					default:
							if (_tutorialManager.IsOpen())
							{
								// 最初のチュートリアル中はチュートリアルを閉じるだけにする
								if (_isTutorial == true)
								{
									_tutorialManager.Close();
									SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
									_isTutorial = false;
								}
							}
							else
							{
								SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
								SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home);
								_isChangingView = true;
							}
						break;
				}
			}
		}
		
		/// <summary>
		/// Rebuilds the three unit slots from local data. A saved number below 98 whose unit no
		/// longer exists becomes 98, while 98 and above are kept: saved 5, 99, 7 with unit 7 gone
		/// gives 5, 99, 98 and the names of unit 5, main and none.
		/// </summary>
		private void SetUnitStringList()
		{
			LocalData.TourLocalUserData tour = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;

			_unitIntList.Clear();
			_unitStringList.Clear();
			
			WorkUnitData workUnitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData;

			for(int i = 0;i < 3;i++){
				int unitInt = tour.GetSaveUnit(i);

				string unitInfo = string.Empty;
			
				//保存しているユニットが利用不可だった場合は98にする
				if (unitInt < 98 && ! workUnitData.IsUnitExist(unitInt))
				{
					unitInt = 98;
				}

				unitInfo = GetUnitString(unitInt);

				_unitIntList.Add(unitInt);
				_unitStringList.Add(unitInfo);
			}

		}
		#endregion from:Thoth
	}
}
