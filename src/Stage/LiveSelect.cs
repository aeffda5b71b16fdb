using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage {
	/// <summary>
	/// The base-class overrides AddLoadResource, FinishLoad, StartViewProcess, PrepareEndView and
	/// OnPushOsBackKey are the entry points. Several handlers and callbacks are bound through
	/// EventDelegate instances that name the method as a string, so renaming those methods silently
	/// breaks the wiring.
	/// </summary>
	public class LiveSelect : LiveSelectViewBase {
		/// <summary>
		/// Number of difficulty button slots. Indexes 0 to 3 are the ordinary difficulties, index 4
		/// (DIFFICULTY_NUM - 2) is the master plus slot, which the Normal frame hides, and index 5
		/// (DIFFICULTY_NUM - 1) is the MV button. _difficultyButtonList and both position arrays
		/// are indexed by this layout.
		/// </summary>
		private const int DIFFICULTY_NUM = 6;
		private const string DIFFICULTY_ANIME_NAME = "debut_on";
		/// <summary>
		/// Paused frame of the difficulty animation per difficulty. The frame index is not the
		/// button index: MV pauses at frame 4 but sits on slot 5, while master plus pauses at frame
		/// 5 but sits on slot 4, as SetDifficultyType pairs them.
		/// </summary>
		private const int DIFFICULTY_ANIME_FRAME_DEBUT = 0;
		private const int DIFFICULTY_ANIME_FRAME_REGULAR = 1;
		private const int DIFFICULTY_ANIME_FRAME_PRO = 2;
		private const int DIFFICULTY_ANIME_FRAME_MASTER = 3;
		private const int DIFFICULTY_ANIME_FRAME_MV = 4;
		private const int DIFFICULTY_ANIME_FRAME_MASTER_PLUS = 5;
		/// <summary>
		/// Offset added to a daily bonus id to form _nowEventId, so a bonus with id 3 is remembered
		/// as 1003; SetEventSprite reloads the icon only when this sum changes.
		/// </summary>
		private const int ADD_BONUS_DROP_ID = 1000;

		/// <summary>
		/// Motion names used by SetDifficultyAnimation: the four typ layers below are paused at the
		/// difficulty's frame, the light layer is played, and the root motion is played last with
		/// DIFFICULTY_ANIME_NAME.
		/// </summary>
		private const string DIFFICULTY_ANIME_ROOT_NAME = "MOT_root";
		private const string DIFFICULTY_ANIME_TYPE_NAME = "MOT_typ_txt";		// 「難易度名」
		private const string DIFFICULTY_ANIME_STAR_NAME = "MOT_typ_star";		// 「星多い・少ない」
		private const string DIFFICULTY_ANIME_ONPU_NAME = "MOT_typ_onpu";		// 「音符数」
		private const string DIFFICULTY_ANIME_BUTTON_NAME = "MOT_typ_btn";		// 「難易度ボタン」
		private const string DIFFICULTY_ANIME_LIGHT_NAME = "MOT_gr_btn_light_w";	// 「光」

		/// <summary>
		/// Light animation played on the selected button; SetDifficultyAnimation picks the MV
		/// variant when the MV button is chosen.
		/// </summary>
		private const string ANIME_NAME_DIFFICULTY = "btn_light";
		private const string ANIME_NAME_MV = "btn_light_mv";

		/// <summary>
		/// Path format of a song's sound file, so music id 12 formats as l/song_0012.acb.
		/// ResourcesManager.ExistsSoundFile on this path decides whether the song counts as
		/// downloaded, which switches the start button between starting the live and opening the
		/// download popup.
		/// </summary>
		private const string ASSET_MUSIC_NAME = "l/song_{0:0000}.acb";
		private const string EVENT_TITLE_FRAME_NAME = "ev_101_text_plate_001";
		private const string MASTER_PLUS_TITLE_FRAME_NAME = "text_plate_133";
		private const int ANIME_SORT_ORDER = 1500;
		private const float FRAME_IN_WAIT_TIME = 0.2f;

		private const int SOUND_FADE_TIME = 1000;

		/// <summary>
		/// Scale applied to the instantiated difficulty animation; it is an instance field because
		/// a Vector3 cannot be a C# const.
		/// </summary>
		private Vector3 ANIME_SCALE = Vector3.one;
		private const string ANIME_DIFFICULTY_PATH = "Anime/LiveSelect/pf_fl_lis_difficultybutton_00";

		/// <summary>
		/// Sprite names for enabled difficulty buttons, indexed like _difficultyButtonList;
		/// SetDifficultyButtonImage swaps in DEFAULT_BUTTON_NAME or DEFAULT_MV_BUTTON_NAME when a
		/// slot is empty.
		/// </summary>
		private string[] DIFFICULTY_BUTTON_NAME = {
			"button_live_01_off",
			"button_live_02_off",
			"button_live_03_off",
			"button_live_04_off",
			"button_live_07_off",
			"button_live_06_off"
		};

		//「ボーナスアイコン」
		private const string BONUS_ICON_IMAGE_NAME = "DailyBonus/{0:D4}/icon_live_bonus_{0:D4}_1_2";
		private const string DEFAULT_BUTTON_NAME = "button_live_00";
		private const string DEFAULT_MV_BUTTON_NAME = "button_live_05";

		/// <summary>
		/// Horizontal shift applied in Init to buttons 0 to 3 for the event master plus layout,
		/// where all six buttons are visible; buttons 4 and 5 keep their places.
		/// </summary>
		private const float MASTER_PLUS_DIFFICULTY_BUTTON_OFFSET = -78f;

		/// <summary>
		/// Popup heights handed to _staminaHealClass just before it opens from PushLiveStartButton.
		/// </summary>
		private const int USE_STAMINA_POPUP_HEIGHT = 476;
		private const int BUY_STAMINA_POPUP_HEIGHT = 516;

		/// <summary>
		/// Guerrilla frame sprites: UpdateGuerrillaInfo uses the NOW sprite while a guerrilla
		/// schedule is running and the BY sprite while one is only scheduled ahead.
		/// </summary>
		private const string NOW_GUERRILLA_FRAME_NAME = "frame_69";
		private const string BY_GUERRILLA_FRAME_NAME = "frame_68";

		private const StaticText.TextId STATIC_TEXT_DECIDE = StaticText.TextId.Common0003;// 決定
		private const StaticText.TextId STATIC_TEXT_DOWNLOAD = StaticText.TextId.LiveSelect0050;// ダウンロード
		private const StaticText.TextId STATIC_TEXT_BY_GUERRILLA_END = StaticText.TextId.LiveSelect0086; // ゲリラライブ開催中		
		private const StaticText.TextId STATIC_TEXT_BY_GUERRILLA_START = StaticText.TextId.LiveSelect0087; // ゲリラライブ開催予定		

		private const StaticText.TextId	STATIC_REHEARSAL_ON			= StaticText.TextId.LiveSelect0101;// リハーサルモード
		private const StaticText.TextId	STATIC_REHEARSAL_OFF			= StaticText.TextId.LiveSelect0102;// 本番モード
		private const StaticText.TextId	STATIC_REHEARSAL_TICKET_COUNT= StaticText.TextId.LiveSelect0109;// リハーサルモードに使用するチケットの残量
		private const StaticText.TextId	STATIC_REHEARSAL_TICKET_COUNT_NONE_BB= StaticText.TextId.LiveSelect0110;// リハーサルモードに使用するチケットが無いとき


		/// <summary>
		/// Top-button icons per event status, each looked up in that event's own atlas by
		/// SetEventBanner.
		/// </summary>
		private const string ATAPON_EVENT_BUTTON_ICON = "ev_101_title_02";
		private const string CARAVAN_EVENT_BUTTON_ICON = "ev_201_title_02";
		private const string MEDLEY_EVENT_BUTTON_ICON = "ev_301_title_02";
		private const string PARTY_EVENT_BUTTON_ICON = "ev_400_title_2";
		private const string TOUR_EVENT_BUTTON_ICON = "ev_501_title_02";

		/// <summary>
		/// Indexes into MasterString categories: the atapon item and top texts use EventAtapon, the
		/// caravan, medley and party tops use their own categories, and the master plus category
		/// label uses LiveCommon.
		/// </summary>
		private const int INDEX_STR_EVENT_ITEM = 29;
		private const int INDEX_STR_EVENT_TOP = 68;

		private const int	INDEX_STR_CARAVAN_EVENT_TOP = 7;	// キャラバンイベントTOP
		private const int	INDEX_STR_MEDLEY_EVENT_TOP = 61;	// メドレーイベントTOP

		private const int INDEX_STR_PARTY_EVENT_TOP = 33;

		private const int	INDEX_STR_CATEGORY_MASTER_PLUS	= 17;

		/// <summary>
		/// Update refreshes when its counter exceeds this value and then resets the counter to 0,
		/// so the refresh runs once every 31 frames.
		/// </summary>
		private const int UPDATE_FRAME = 30;

		/// <summary>
		/// Last daily bonus id plus ADD_BONUS_DROP_ID whose icon is loaded; Init resets it to 0 so
		/// the first SetEventSprite call loads the icon.
		/// </summary>
		private int _nowEventId;
		/// <summary>
		/// True when the selected song's sound file exists, or for a pinya request live. While it
		/// is false, PushLiveStartButton opens the download popup, and the ranking and reward
		/// buttons stay disabled.
		/// </summary>
		private bool _alreadyDownload;
		/// <summary>
		/// Set while a category change animation runs, from ExecCategoryChange until
		/// FinishDataChangeAnime; IsNotPushButton rejects input meanwhile and SetDifficultyType
		/// leaves the rehearsal button disabled.
		/// </summary>
		private bool _isPlayingAnime;
		/// <summary>
		/// Set by PrepareEndView; once true, the Push handlers and SelectedJacket return
		/// immediately, so the outgoing view is not changed during its out animation.
		/// </summary>
		private bool _isChangeScene;
		/// <summary>
		/// When true, the next SelectedJacket restarts the preview even if the same song is already
		/// playing. It starts true when no view preceded this one, and is set again after an empty
		/// list, an undownloaded song or a pinya request live.
		/// </summary>
		private bool _isForcePlaySong;

		/// <summary>
		/// Rehearsal choice remembered while MV or an empty list forces rehearsal off;
		/// SetDifficultyType passes it back to SetRehearsalMode when an ordinary difficulty is
		/// chosen again.
		/// </summary>
		private bool _bBackupRehearsalMode			= false;
		/// <summary>
		/// Set when selecting a pinya request live turned rehearsal off; the next other selection
		/// calls SetRehearsalMode with the current TempData flag and clears this.
		/// </summary>
		private bool _bBackupReharsalModePinyaRequest = false;
		
		/// <summary>
		/// Current selection shared by the whole view. _selectLiveData is null when the current
		/// list is empty; _selectLiveDetailData is also null in MV mode, so code that reads it must
		/// check the difficulty first.
		/// </summary>
		private WorkLiveData.LiveData _selectLiveData;
		private WorkLiveDetailData.LiveDetailData _selectLiveDetailData;
		/// <summary>
		/// Single difficulty animation instance created in Init and moved onto the selected button
		/// by SetDifficultyAnimation.
		/// </summary>
		private MelvefenPlayer _difficultyAnime;
		/// <summary>
		/// Category list the jacket manager is showing; it decides which list supplies selections
		/// and whether the master plus layout and rules apply.
		/// </summary>
		private LiveSelectJacketManager.eDataType _nowDataType;
		private LiveDefine.eLiveDifficulty _selectDifficultyType;
		/// <summary>
		/// Difficulty before the last SetDifficultyType call; SetDifficultyType reads it to find
		/// the button to show again, treating MV as button number 6.
		/// </summary>
		private LiveDefine.eLiveDifficulty _preSelectDifficultyType;
		private SwitchButton _switchButtonClass;
		/// <summary>
		/// True when any event live has a master plus detail; in the Event list this switches to
		/// the six-button layout with shifted positions.
		/// </summary>
		private bool _isExistEventMasterPlus;
		/// <summary>
		/// True when a non-event live has master plus open while GameDefine.MASTER_PLUS_ENABLE is
		/// on. It gates the master plus tutorial, ticket checks and event item in/out animation,
		/// and only Init sets it.
		/// </summary>
		private bool _isExistMasterPlus;
		/// <summary>
		/// True while the stamina heal sequence opened from PushLiveStartButton is showing;
		/// CloseStaminaPopup clears it, and IsNotPushButton and the back key check it.
		/// </summary>
		private bool _isActiveStaminaPopup;

		/// <summary>
		/// Playable lives from WorkDataUtil, or from the tutorial class in tutorial_type_2. Init
		/// partitions them into the four lists below, and a live whose status is All can sit in
		/// both the normal or SP list and the master plus list.
		/// </summary>
		private List<WorkLiveData.LiveData> _playableDatas;
		private List<WorkLiveData.LiveData> _normalDataList;
		private List<WorkLiveData.LiveData> _spDataList;
		private List<WorkLiveData.LiveData> _eventDataList;
		private List<WorkLiveData.LiveData> _masterPlusDataList;
		private LiveSelectTutorial _tutorialClass;
		private MasterDataManager _masterDataManager;
		/// <summary>
		/// Which categories the category popup may offer: Normal is enabled unconditionally, the
		/// others only when their list was non-empty in Init.
		/// </summary>
		private Dictionary<LiveSelectJacketManager.eDataType, bool> _dataTypeEnableDic;

		/// <summary>
		/// _difficultyButtonList and _difficultyButtonColliderList are parallel lists: the same
		/// index names the same button in both, and SetButtonEnable and SelectedJacket index one
		/// list by the other's count.
		/// </summary>
		[SerializeField]
		private List<StageButton2D> _difficultyButtonList;
		[SerializeField]
		private List<BoxCollider> _difficultyButtonColliderList;
		[SerializeField]
		private GameObject _difficultyButtonParent;

		[SerializeField]
		private StageButton2D _liveCategoryButton;
		[SerializeField]
		private BoxCollider _liveCategoryButtonColider;
		[SerializeField]
		private UILabel _liveCategoryButtonText;

		[SerializeField]
		private StageButton2D _liveFilterButton;
		[SerializeField]
		private BoxCollider _liveFilterButtonColider;
		[SerializeField]
		private UILabel _liveFilterButtonText;
		[SerializeField]
		private GameObject _prpObject;
		[SerializeField]
		private GameObject _eventItemObject;
		[SerializeField]
		private UISprite _eventItemTitleSprite;
		[SerializeField]
		private UILabel _eventItemText;
		[SerializeField]
		private UITexture _eventBonusTexture;
		[SerializeField]
		private StageButton2D _liveSwitchButton;
		[SerializeField]
		private BoxCollider _liveSwitchButtonCollider;
		[SerializeField]
		private UISprite _liveSwitchButtonIcon;
		[SerializeField]
		private UISprite _liveSwitchButtonText;
		[SerializeField]
		private StageButton2D _rewardButton;
		[SerializeField]
		private BoxCollider _rewardButtonCollider;
		[SerializeField]
		private StageButton2D _rankingButton;
		[SerializeField]
		private BoxCollider _rankingButtonCollider;
		[SerializeField]
		private StageButton2D _musicInfoButton;
		[SerializeField]
		private BoxCollider _musicInfoButtonCollider;
		[SerializeField]
		private StageButton2D _eventTopButton;
		[SerializeField]
		private UISprite _eventTopIcon;
		[SerializeField]
		private UILabel _eventTopText;
		[SerializeField]
		private BoxCollider _eventTopButtonCollider;
		[SerializeField]
		private UISprite _sprNameLine;
		[SerializeField]
		private BoxCollider _prpButtonCollider;

		[SerializeField]
		private StageButton2D				_rehearsalButton				= null;
		[SerializeField]
		private BoxCollider					_rehearsalButtonCollider		= null;
		[SerializeField]
		private UILabel						_rehearsalButtonStatus			= null;
		[SerializeField]
		private UILabel						_lbRehearsalTicketFrom			= null;
		[SerializeField]
		private UISprite					_sprIconRightArrow				= null;
		[SerializeField]
		private UILabel						_lbRehearsalTicketTo			= null;
		[SerializeField]
		private UILabel						_lbRemainedRehearsalTicket		= null;

		[SerializeField]
		private StageButton2D _liveStartButton;
		[SerializeField]
		private BoxCollider _liveStartButtonCollider;
		[SerializeField]
		private UILabel _liveStartButtonText;

		[SerializeField]
		private UILabel _prpText;
		
		[SerializeField]
		private ViewInOutAnime _viewInOutAnime;
		[SerializeField]
		private LiveSelectPopupManager _popupManager;
		[SerializeField]
		private LiveSelectJacketManager _liveSelectJacketManager;
		[SerializeField]
		private LiveSelectMusicFrameManager _liveSelectMusicFrameManager;
		[SerializeField]
		private GameObject _tutorialObject;

		[SerializeField]
		private StageButton2D _autoPlayDebugButton;

		[SerializeField]
		private UISprite _guerrillaFrame;
		[SerializeField]
		private UILabel _textGuerrillaMain;
		[SerializeField]
		private UILabel _textGuerrillaTime;

		[SerializeField]
		private StageButton2D _noticeGuerrillaOnButton;
		[SerializeField]
		private StageButton2D _noticeGuerrillaOffButton;

		private bool _isNoticeGuerrilla;

		private int _updateFrame;

		[SerializeField]
		private ShopHealStaminaSequence _staminaHealClass;
		[SerializeField]
		private ShopBuyJewelSeqence _jewelBuyClass;

		[SerializeField]
		private UIAnchor _upAnchor;
		[SerializeField]
		private UIAnchor _centerAnchor;

		[SerializeField]
		private ViewInOutAnime _eventItemInfoInOutAnime;
		[SerializeField]
		private Transform _masterPlusAnimeTransform;
		/// <summary>
		/// Last in/out animation played on the event item info, letting PlayEventItemInAnime and
		/// PlayEventItemOutAnime skip a repeat unless forced.
		/// </summary>
		private enum eEventItemObjPosStatus {
			None,
			In,
			Out,
		}
		private eEventItemObjPosStatus _eventItemPosState;
		/// <summary>
		/// Button positions captured in Init: the plain layout, and the event master plus layout
		/// with buttons 0 to 3 shifted by MASTER_PLUS_DIFFICULTY_BUTTON_OFFSET.
		/// </summary>
		private Vector3[] _difficultyButtonPos;
		private Vector3[] _difficultyButtonInMasterPlusPos;

		[SerializeField]
		private GameObject	_prefabTutorialTextureManager;
		private TutorialTextureManager	_tutorialTextureManager;
		/// <summary>
		/// True while a tutorial started by CheckTutorial is in progress; OnPushOsBackKey ignores
		/// the back key then.
		/// </summary>
		private bool		_isTutorial;

		/// <summary>
		/// Binds both anchors to the scene's main camera and the live select base object, so
		/// anchored widgets lay out against them.
		/// </summary>
		private void Awake() {
			_upAnchor.uiCamera     = SingletonMonoBehaviour<SceneManager>.instance.mainCamera;
			_centerAnchor.uiCamera = SingletonMonoBehaviour<SceneManager>.instance.mainCamera;

			_upAnchor.container     = SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetBaseObject();
			_centerAnchor.container = SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetBaseObject();
		}

		private void Start() {
			_viewInOutAnime.Init(false, true);
		}

		/// <summary>
		/// Throttled refresh: the guerrilla remaining-time label and the master plus data update
		/// every 31 frames rather than every frame. Passing false keeps a guerrilla frame that
		/// SetCampaignDataActive hid from reappearing.
		/// </summary>
		private void Update() {
			_updateFrame++;
			if (_updateFrame > UPDATE_FRAME) {
				UpdateGuerrillaInfo(false);

				if (_liveSelectMusicFrameManager != null) {
					_liveSelectMusicFrameManager.UpdateMasterPlusData();
				}

				_updateFrame = 0;
			}
		}

		/// <summary>
		/// First loading stage. It resets per-visit TempData and event state and chooses the
		/// playable lives. For each live it queues the jacket bundle with the scene manager and the
		/// background and cyalume background with the download manager, then starts the download;
		/// FinishBgDownload continues once the download completes.
		/// </summary>
		public override void AddLoadResource() {
			//================================================================
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

			_autoPlayDebugButton.gameObject.SetActive(false);	// DEBUG
			// The stamina ratio starts at 0 on each visit; PushLiveStartButton multiplies stamina
			// by it only on the pass that returns from the multi stamina popup.
			SingletonMonoBehaviour<TempData>.instance.liveTemp._selectStaminaRatio = 0;
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.ResetEventStatus();
			LiveUtils.ResetPinyaRequestStatus();

			//================================================================
			_liveStartButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0003);// 決定
			NGUISurpport.SetTextFormat(_liveStartButtonText, TextDefine.eFontSize.Size_30,
			                           TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
			
			_liveStartButton._seId = SoundDefine.eSeId.Live_Select_Enter;

			//================================================================

			if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2) {
				// Tutorial mode: the tutorial object is attached under this view, the start button
				// is handed to it, and the navigation controls are hidden so only the scripted
				// live can be picked.
				GameObject obj = Object.Instantiate(_tutorialObject);
				obj.transform.parent     = gameObject.transform;
				obj.transform.localScale = Vector3.one;
				_tutorialClass           = obj.GetComponent<LiveSelectTutorial>();
				_tutorialClass.Init();
				_tutorialClass.SetObject(_liveStartButton);

				_prpObject.SetActive(false);
				_liveSelectJacketManager.SetArrowsActive(false);
				_liveCategoryButton.gameObject.SetActive(false);
				_liveFilterButton.gameObject.SetActive(false);
				_liveSwitchButton.gameObject.SetActive(false);
				_rewardButton.gameObject.SetActive(false);
				_rankingButton.gameObject.SetActive(false);
				_musicInfoButton.gameObject.SetActive(false);
				_eventBonusTexture.gameObject.SetActive(false);

				_liveSelectJacketManager.notPlayAnimeFlag = true;

				// The tutorial supplies its own playable list; Init later puts only its first
				// entry into the normal list.
				_playableDatas = _tutorialClass.GetPlayableData();
			} else {
				//================================================================
				_playableDatas = WorkDataUtil.GetAndUpdatePlayableLiveList();

			}

			// EventDelegate finds the method by its string name, so FinishSceneOutAnime must keep
			// that name; it runs when the out animation started by PrepareEndView ends.
			EventDelegate inCallBack = new EventDelegate(this, "FinishSceneOutAnime");
			_viewInOutAnime.SetOutCallBack(inCallBack);
			//================================================================
			var downloadManager = SingletonMonoBehaviour<LiveSelectDownloadManager>.instance;

			// Per live, the jacket goes through the scene manager's load while backgrounds go
			// through the download manager. For example, jacket id 5 becomes jacket_0005.unity3d
			// and cyalume 3 becomes live_bg2d_bg_live_cl_03.unity3d.
			for (var i = 0; i < _playableDatas.Count; i++) {
				SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData(string.Format("jacket_{0:D4}.unity3d", _playableDatas[i].GetJacketId()), false);

				var bgName    = string.Format("live_bg2d_bg_live_{0:D4}.unity3d",    _playableDatas[i].GetLiveBg());
				var cyalumeBg = string.Format("live_bg2d_bg_live_cl_{0:D2}.unity3d", _playableDatas[i].GetCyalume());
				downloadManager.AddDownloadData(bgName);
				downloadManager.AddDownloadData(cyalumeBg);
			}
			// ライブ選曲のデフォルトのライブ背景
			string deafaultLiveBg     = string.Format("live_bg2d_bg_live_{0:D4}.unity3d",   0);
			// Background id 0 is downloaded as well, because ChangeBg shows it in rehearsal mode.
			downloadManager.AddDownloadData(deafaultLiveBg);

			// 楽曲ごとのライブ背景
			var liveSeasonData = _masterDataManager.masterLiveSeasonData.GetNowLiveSeasonData();
			// Season background replacements are fetched ahead so ChangeBg can switch to them.
			// Entries with afterBgId 0 carry no replacement and are skipped, and tutorial_type_2
			// skips this step, as ChangeBg does.
			if (liveSeasonData != null && SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode != TempData.LiveTempData.eLivePlayMode.tutorial_type_2) {
				var liveBgList = _masterDataManager.masterLiveBgReplace.GetLiveBgReplaceList((int)liveSeasonData.id);
				for (int i = 0; i < liveBgList.Count; ++i) {
					if ((int)liveBgList[i].afterBgId == 0) {
						continue;
					}
					string bgName = string.Format("live_bg2d_bg_live_{0:D4}.unity3d", liveBgList[i].afterBgId);
					downloadManager.AddDownloadData(bgName);
				}
			}

			//================================================================
			// PINYA Request
			if( LiveUtils.IsPinyaRandomSelectEnabled() ) {
				// The pinya request BGM is downloaded from the b/ folder, matching the /b/ path
				// SelectedJacket passes when it plays that BGM.
				var bgmData	= SoundDefine.GetBgmData( SoundDefine.eBgmId.PinyaRequest );
				downloadManager.AddDownloadData( "b/" + bgmData._acbName + ".acb" );
			}

			//================================================================
			downloadManager.DownloadData(FinishBgDownload);
		}

		/// <summary>
		/// Second loading stage, run after the background downloads finish. It queues the daily
		/// bonus and campaign icon bundles, the caravan jacket text animation while that event is
		/// on, and the animation bundles this view uses, then starts the scene manager's load.
		/// </summary>
		private void FinishBgDownload() {
			var bonusdrop = _masterDataManager.masterLiveDailyBonusDrop.GetImageIdList();
			for (int i = 0; i < bonusdrop.Count; i++) {
				SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData(string.Format("dailybonus_{0:D4}.unity3d", bonusdrop[i]), false);
			}
			var campaign = _masterDataManager.masterCampaign.GetActiveDailyCampaignData();
			if (campaign != null) {
				SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData(string.Format("dailybonus_{0:D4}.unity3d", campaign.imageId), false);
			}

			if (SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetEventStatus() == LiveSelectSceneManager.eEventStatus.Caravan ){
				SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData("anime_fl_eve_selectjackettext_00.unity3d", false);
			}

			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData("anime_fl_lis_difficultybutton_00.unity3d", false);
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData("anime_fl_lir_rewardfront_00.unity3d", false);
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData("anime_fl_lis_listchange_00.unity3d", false);
			if( LiveUtils.IsPinyaRandomSelectEnabled() ) {
				SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData("anime_fl_lis_randomselect_00.unity3d", false);
			}
			//================================================================

			
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.LoadData();
		}

		public override void FinishLoad() {
			// Init builds the view state before PreparedSceneStart is scheduled through
			// NGUISurpport.Timer with 0.5 seconds.
			Init();
			NGUISurpport.Timer(this, 0.5f, SingletonMonoBehaviour<LiveSelectSceneManager>.instance.PreparedSceneStart);

			// PINYA RANDOM にきたときは、最初から検索できるように
			if( ( bool )SingletonMonoBehaviour<TempData>.instance.liveTemp._isPinyaRandomSelect ){
				// Arriving with a pinya random select in progress enables the whole footer at
				// once, so the player can search immediately.
				SingletonMonoBehaviour<SceneManager>.instance.SetFooterAllEnable();
			}
		}

		public override void StartViewProcess() {
			// Deactivating and reactivating the object re-runs OnDisable and OnEnable on its
			// components before the in animation starts.
			gameObject.SetActive(false);
			gameObject.SetActive(true);

			TempData.LiveTempData widgetTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			EventDelegate inCallBack = new EventDelegate(this, "FinishSceneInAnime");
			_viewInOutAnime.SetInCallBack(inCallBack);
			_viewInOutAnime.PlayInAnimation(true);
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneInAnimation();

			// The tutorial_type_2 flow skips CheckTutorial because FinishSceneInAnime starts its
			// own tutorial.
			if (widgetTemp._playMode != TempData.LiveTempData.eLivePlayMode.tutorial_type_2) {
				CheckTutorial();
			}
		}

		/// <summary>
		/// Picks at most one tutorial per call, in priority order: the live select help, the master
		/// plus help when master plus lives exist, the term-limited live tutorial, and then the
		/// pinya request help. When none is due, it moves on to the mission reward check.
		/// CheckTutorial is handed to each TutorialTextureManager.Open, and each branch records its
		/// tutorial as done before opening, so a repeated call falls through to the next pending
		/// one.
		/// </summary>
		private void CheckTutorial() {
			MasterDataManager	masterDataManager	= SingletonMonoBehaviour<MasterDataManager>.instance;
			LocalData.LivePlayData	livePlayData	= SingletonMonoBehaviour<LocalData>.instance.livePlay;
			var	tutorialId	= ( int )livePlayData.liveTutorialId;
			var	masterData	= masterDataManager.masterLiveTutorial.GetItem();

			// The screen mask is lifted by default and raised again by whichever branch starts a
			// tutorial.
			SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive( false );

			bool	bNeedsLiveTutorial	= false;
			// The live tutorial is due when the saved tutorial id is below the master id and the
			// server time is inside its term; for example, a saved id of 2 against master id 3
			// inside the term makes it due.
			if( masterData != null && tutorialId < ( int )masterData.id && TimeUtil.IsTermTime( masterData.startDate, masterData.endDate, TimeUtil.GetServerTimeStamp() )){
				bNeedsLiveTutorial	= true;
			}

			// 新規機能のチュートリアル
			if( !SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish( TutorialDefine.eTutorialHelp.LiveSelect )){
				// NGUITools.AddChild instantiates the prefab under this view; the mask stays up
				// until FinishOpenTutorial lifts it.
				_isTutorial	= true;
				_tutorialTextureManager	= NGUITools.AddChild( gameObject, _prefabTutorialTextureManager ).GetComponent< TutorialTextureManager >();
				_tutorialTextureManager.Create();
				_tutorialTextureManager.Init( TutorialTextureView.TutorialId.Live_SELECT );
				_tutorialTextureManager.StartLoad( FinishLoadTutorial );
				SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive( true );

				// This is recorded as finished immediately, before the tutorial has loaded, so
				// this branch is not taken again.
				SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish( TutorialDefine.eTutorialHelp.LiveSelect, true );
				SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();
			}
			// ライブチュートリアル
			else if( _isExistMasterPlus && !SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish( TutorialDefine.eTutorialHelp.LiveSelectMasterPlus )) {
				_isTutorial	= true;
				SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive( true );
				CreateMasterPlusTutorial();
			}
			else if( bNeedsLiveTutorial ){
				_isTutorial	= true;
				SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);
				CreateTutorial( ( int )masterData.id );
			}
			// PINYA Request
			else if( LiveUtils.IsPinyaRandomSelectEnabled() && !SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish( TutorialDefine.eTutorialHelp.PinyaRequest )){
				SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive( true );
				_isTutorial	= true;
				CreatePinyaRequestTutorial();
			}
			else{
				_isTutorial	= false;
				CheckMissionReward(OnCloseMissionPopup);
			}
		}

		private void FinishLoadTutorial() {
			_tutorialTextureManager.FinishLoad();
			// FinishOpenTutorial lifts the mask once the tutorial is shown, and OnCloseTutorial
			// raises it again on close.
			_tutorialTextureManager.Open( CheckTutorial, FinishOpenTutorial, OnCloseTutorial );
		}

		private void CreatePinyaRequestTutorial() {
			_tutorialTextureManager	= NGUITools.AddChild( gameObject, _prefabTutorialTextureManager ).GetComponent< TutorialTextureManager >();
			_tutorialTextureManager.Create();
			_tutorialTextureManager.Init( TutorialTextureView.TutorialId.Live_SELECT_PINYA_REQUEST );
			_tutorialTextureManager.StartLoad( FinishLoadPinyaRequestTutorial );

			SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish( TutorialDefine.eTutorialHelp.PinyaRequest, true );
			SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();
		}

		private void FinishLoadPinyaRequestTutorial() {
			_tutorialTextureManager.FinishLoad();
			// Opens with no open or close callbacks, so FinishOpenTutorial and OnCloseTutorial do
			// not toggle the mask for this tutorial.
			_tutorialTextureManager.Open( CheckTutorial, null, null );
			_isTutorial	= true;
		}

		private void CreateMasterPlusTutorial() {
			_tutorialTextureManager	= NGUITools.AddChild( gameObject, _prefabTutorialTextureManager ).GetComponent< TutorialTextureManager >();
			_tutorialTextureManager.Create();
			_tutorialTextureManager.Init( TutorialTextureView.TutorialId.Live_SELECT_MASTER_PLUS );
			_tutorialTextureManager.StartLoad( FinishLoadMasterPlusTutorial );

			SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish( TutorialDefine.eTutorialHelp.LiveSelectMasterPlus, true );
			SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();
		}

		private void FinishLoadMasterPlusTutorial() {
			_tutorialTextureManager.FinishLoad();
			_tutorialTextureManager.Open( CheckTutorial, FinishOpenTutorial, OnCloseTutorial );
		}

		/// <summary>
		/// The tutorial id is captured by the lambda and saved only in FinishTutorial, after the
		/// texture load completes.
		/// </summary>
		private void CreateTutorial( int tutorialId ) {
			_tutorialTextureManager	= NGUITools.AddChild( gameObject, _prefabTutorialTextureManager ).GetComponent< TutorialTextureManager >();
			_tutorialTextureManager.Create();
			_tutorialTextureManager.Init( TutorialTextureView.TutorialId.LiveSelectTutorial );
			_tutorialTextureManager.StartLoad( () => {
				FinishTutorial( tutorialId );
			});
		}

		private void FinishTutorial( int tutorialId ) {
			LocalData.LivePlayData	livePlayData	= SingletonMonoBehaviour<LocalData>.instance.livePlay;
			// Saving the id before Open means the next CheckTutorial finds the saved id equal to
			// the master id and skips this tutorial.
			livePlayData.liveTutorialId	= tutorialId;
			livePlayData.Save();

			_tutorialTextureManager.FinishLoad();
			_tutorialTextureManager.Open( CheckTutorial, FinishOpenTutorial, OnCloseTutorial );
		}

		private void OnCloseTutorial() {
			// Closing a tutorial raises the mask again, ready for the next CheckTutorial pass.
			SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive( true );
		}

		private void FinishOpenTutorial() {
			SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive( false );
		}

		/// <summary>
		/// Builds the whole selection state once loading is done. It resets flags and wires the
		/// popup callbacks and difficulty buttons. It then partitions _playableDatas into the four
		/// category lists, restores the previous live and difficulty from TempData, and creates the
		/// difficulty animation. Finally it hands the lists to the jacket manager, selects the
		/// restored jacket and settles rehearsal. The steps run in this order because later ones
		/// read fields set by earlier ones, such as _isExistMasterPlus and the button positions.
		/// </summary>
		public void Init() {
			var tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			tempData._supporterList.Clear();
			_isPlayingAnime = false;
			_isChangeScene = false;
			_isActiveStaminaPopup = false;
			_staminaHealClass.Init();
			_staminaHealClass.gameObject.SetActive(false);
			_nowEventId = 0;
			// Coming from no previous view forces the first preview to start even if the same song
			// is already playing.
			if ((int)SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetPreViewId() == (int)LiveSelectSceneManager.eViewId.None) {
				_isForcePlaySong = true;
			} else {
				_isForcePlaySong = false;
			}

			_difficultyButtonPos = new Vector3[DIFFICULTY_NUM];
			_difficultyButtonInMasterPlusPos = new Vector3[DIFFICULTY_NUM];

			_popupManager.Init();
			// Popup callbacks re-enter PushLiveStartButton. The event item popup passes
			// staminaCallBackFlag so the chosen item ratio is applied. The multi stamina popup
			// passes backFromMultiStamina so the stamina ratio is applied and that popup is not
			// reopened.
			_popupManager._finishDownload = () => {
				FinishMusicDownload();
			};
			_popupManager._pushPrpPlateCallBack = (detailId) => {
				PushPrpPlate(detailId);
			};
			_popupManager._pushUseEventItem = () => {
				PushLiveStartButton(true, false);
			};
			_popupManager._pushMultiStamina = () => {
				PushLiveStartButton(false, true);
			};
			_popupManager.SetCategorySortCallback(ExecCategoryChange);
			_popupManager.SetConditionSortCallback(ExecConditionSort);

			var userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
			_prpText.text = userData.totalPrp.ToString();

			// Button i is bound to INT_TO_LIVE_DEFFICULTY[i + 1], except the last button, which is
			// bound to MV; the callback is located by its string method name.
			for (var i = 0; i < _difficultyButtonList.Count; i++) {
				EventDelegate difficultyCallback = new EventDelegate(this, "PushLiveDifficultyButton");
				if (i == _difficultyButtonList.Count - 1) {
					difficultyCallback.parameters[0].value = LiveDefine.eLiveDifficulty.MV;
				} else {
					difficultyCallback.parameters[0].value = LiveDefine.INT_TO_LIVE_DEFFICULTY[i + 1];
				}
				_difficultyButtonList[i]._seId = SoundDefine.eSeId.Live_Select_Dselect;
				_difficultyButtonList[i].onClick.Add(difficultyCallback);

				// Records each button's plain position and its master plus layout position. Only
				// buttons 0 to 3 move, so a button at x = 100 becomes x = 22, while buttons 4 and
				// 5 stay put.
				_difficultyButtonPos[i] = _difficultyButtonList[i].gameObject.transform.localPosition;
				var masterPlusPos = _difficultyButtonPos[i];
				if (i < DIFFICULTY_NUM - 2) {
					masterPlusPos.x += MASTER_PLUS_DIFFICULTY_BUTTON_OFFSET;
				}
				_difficultyButtonInMasterPlusPos[i] = masterPlusPos;
			}

			// Defaults when nothing restorable is found: no live, index 0, difficulty type 1 and
			// the Normal category.
			var liveDetailId = (int)tempData._liveDetailId;
			var liveId = 0;
			var dataIndex = 0;
			var difficultyType = 1;
			_nowDataType = LiveSelectJacketManager.eDataType.Normal;
			_normalDataList = new List<WorkLiveData.LiveData>();
			_spDataList = new List<WorkLiveData.LiveData>();
			_eventDataList = new List<WorkLiveData.LiveData>();
			_masterPlusDataList = new List<WorkLiveData.LiveData>();

			var workLiveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData;
			var workLiveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData;
			// In MV mode the stored live is kept if it still exists, and when the stored detail id
			// is unknown the live's Debut detail is used instead; difficultyType stays 1 on this
			// path.
			if (tempData.isMV) {
				if (workLiveData.dicitionary.ContainsKey((int)tempData._liveId)) {
					liveId = (int)tempData._liveId;
					if (!workLiveDetailData.dicitionary.ContainsKey(liveDetailId)) {
						var mvLiveData = workLiveData.dicitionary[(int)tempData._liveId];
						liveDetailId = (int)mvLiveData.GetDifficulty(LiveDefine.eLiveDifficulty.Debut);
					}
				}
			} else if (workLiveDetailData.dicitionary.ContainsKey(liveDetailId)) {
				// Otherwise the stored detail decides the live and difficulty type; a nonzero
				// pinya request live id overrides the live, so returning from that selection lands
				// on it.
				var detailData = workLiveDetailData.dicitionary[liveDetailId];
				// ピニャリクエストの曲から戻ってきたときはその曲を選択する
				if ((int)tempData._pinyaRequestCurrentSelectedLiveId != 0) {
					liveId = (int)tempData._pinyaRequestCurrentSelectedLiveId;
				} else {
					liveId = (int)detailData.GetLiveDataId();
				}
				difficultyType = (int)detailData.GetDifficultyType();
			}

			_isExistEventMasterPlus = false;
			var isFound = false;
			// In tutorial_type_2 only the first playable live is offered.
			if (tempData._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2) {
				_normalDataList.Add(_playableDatas[0]);
			} else {
				for (var i = 0; i < _playableDatas.Count; i++) {
					var playableData = _playableDatas[i];
					var playableId = (int)playableData.GetId();
					// Event lives go to the event list whatever their playable status or
					// difficulty, and match the stored live on id alone.
					if (playableData.GetEventType() != WorkLiveData.EventType.None) {
						// イベント
						if ((int)playableData.GetDifficulty(LiveDefine.eLiveDifficulty.MasterPlus) > 0) {
							// A single event live with a master plus detail is enough to switch
							// the event list to the master plus layout.
							_isExistEventMasterPlus = true;
						}
						if (liveId == playableId) {
							isFound = true;
							dataIndex = _eventDataList.Count;
							_nowDataType = LiveSelectJacketManager.eDataType.Event;
						}
						_eventDataList.Add(playableData);
					} else if (playableData.GetSpType() == WorkLiveData.SpType.None) {
						// 通常
						if ((int)playableData.playableStatus == 0 || playableData.playableStatus == LiveDefine.eLivePlayableStatus.All) {
							// A normal live joins the normal list only when its status is 0 or All
							// and not only master plus is open. It matches the stored live only
							// when the stored difficulty was not master plus, so a return from
							// master plus lands in the master plus list instead.
							if (!workLiveData.IsOnlyMasterPlusOpen(playableId)) {
								if (liveId == playableId && difficultyType != (int)WorkLiveDetailData.DifficultyType.MasterPlus) {
									isFound = true;
									dataIndex = _normalDataList.Count;
									_nowDataType = LiveSelectJacketManager.eDataType.Normal;
								}
								_normalDataList.Add(playableData);
							}
						}
					} else if ((int)playableData.playableStatus == 0 || playableData.playableStatus == LiveDefine.eLivePlayableStatus.All) {
						// SP
						if (!workLiveData.IsOnlyMasterPlusOpen(playableId)) {
							// SP lives follow the same rule as normal ones but go to the SP list.
							if (liveId == playableId && difficultyType != (int)WorkLiveDetailData.DifficultyType.MasterPlus) {
								isFound = true;
								dataIndex = _spDataList.Count;
								_nowDataType = LiveSelectJacketManager.eDataType.Sp;
							}
							_spDataList.Add(playableData);
						}
					}

					// With master plus disabled, nothing further is added for this live.
					if (!GameDefine.MASTER_PLUS_ENABLE) {
						continue;
					}
					// マスタープラス
					if (playableData.GetEventType() == WorkLiveData.EventType.None) {
						// Non-event lives whose status is MasterPlusOnly or All also join the
						// master plus list once master plus is open for them, so a live can appear
						// twice. Example: a status All live last played at master plus is added to
						// both lists, and the selection lands on its master plus entry.
						if (playableData.playableStatus == LiveDefine.eLivePlayableStatus.MasterPlusOnly || playableData.playableStatus == LiveDefine.eLivePlayableStatus.All) {
							if (!workLiveData.IsOpenMasterPlus(playableId)) {
								continue;
							}
							if (liveId == playableId && difficultyType == (int)WorkLiveDetailData.DifficultyType.MasterPlus) {
								isFound = true;
								dataIndex = _masterPlusDataList.Count;
								_nowDataType = LiveSelectJacketManager.eDataType.MasterPlus;
							}
							_isExistMasterPlus = true;
							_masterPlusDataList.Add(playableData);
						}
					}
				}
			}

			_liveSelectJacketManager.selectFilterType = tempData._songFilterType;
			_liveSelectJacketManager.selectSortType = tempData._songSortType;
			// The stored difficulty is kept so it can be restored if the restored category turns
			// out empty after filtering.
			var orgDifficulty = tempData._selectDifficulty;

			// With no stored live, the first normal live at Debut is selected, which needs
			// _normalDataList to be non-empty.
			if (liveId == 0) {
				_selectDifficultyType = LiveDefine.eLiveDifficulty.Debut;
				_selectLiveData = _normalDataList[0];
				_selectLiveDetailData = WorkDataUtil.GetWorkLiveDetailDataFromLiveId(_selectLiveData.GetId(), _selectDifficultyType);
			} else {
				// Only the chosen category's index takes dataIndex; the other categories start at
				// 0. When the stored live was not found, the category is still Normal and
				// dataIndex is 0, so the first normal live is shown with the stored detail's
				// difficulty.
				if (_nowDataType == LiveSelectJacketManager.eDataType.Normal) {
					_liveSelectJacketManager.selectNormalDataIndex = dataIndex;
					_liveSelectJacketManager.selectSpDataIndex = 0;
					_liveSelectJacketManager.selectEventDataIndex = 0;
					_liveSelectJacketManager.selectMasterPlusDataIndex = 0;
					_selectLiveData = _normalDataList[dataIndex];
				} else if (_nowDataType == LiveSelectJacketManager.eDataType.Sp) {
					_liveSelectJacketManager.selectNormalDataIndex = 0;
					_liveSelectJacketManager.selectSpDataIndex = dataIndex;
					_liveSelectJacketManager.selectEventDataIndex = 0;
					_liveSelectJacketManager.selectMasterPlusDataIndex = 0;
					_selectLiveData = _spDataList[dataIndex];
				} else if (_nowDataType == LiveSelectJacketManager.eDataType.Event) {
					_liveSelectJacketManager.selectNormalDataIndex = 0;
					_liveSelectJacketManager.selectSpDataIndex = 0;
					_liveSelectJacketManager.selectEventDataIndex = dataIndex;
					_liveSelectJacketManager.selectMasterPlusDataIndex = 0;
					_selectLiveData = _eventDataList[dataIndex];
				} else if (_nowDataType == LiveSelectJacketManager.eDataType.MasterPlus) {
					_liveSelectJacketManager.selectNormalDataIndex = 0;
					_liveSelectJacketManager.selectSpDataIndex = 0;
					_liveSelectJacketManager.selectEventDataIndex = 0;
					_liveSelectJacketManager.selectMasterPlusDataIndex = dataIndex;
					_selectLiveData = _masterPlusDataList[dataIndex];
				}
				_selectLiveDetailData = workLiveDetailData.dicitionary[liveDetailId];
				_selectDifficultyType = LiveDefine.INT_TO_LIVE_DEFFICULTY[(int)_selectLiveDetailData.GetDifficultyType()];
			}
			// A master plus difficulty is kept only when its live was found; otherwise it falls
			// back to Master.
			if (!isFound && _selectDifficultyType == LiveDefine.eLiveDifficulty.MasterPlus) {
				_selectDifficultyType = LiveDefine.eLiveDifficulty.Master;
			}
			if (tempData.isMV) {
				_selectDifficultyType = LiveDefine.eLiveDifficulty.MV;
			}
			// The resolved selection is written back, so TempData agrees with what is shown.
			_preSelectDifficultyType = _selectDifficultyType;
			tempData._selectDifficulty = _selectDifficultyType;
			tempData._liveId = _selectLiveData.GetId();
			tempData._liveDetailId = _selectLiveDetailData.GetId();

			// 難易度アニメ
			var animeObject = Object.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_DIFFICULTY_PATH)) as GameObject;
			// The prefab may lack a MelvefenPlayer; one is then added and set to loop rather than
			// play once.
			_difficultyAnime = animeObject.GetComponent<MelvefenPlayer>();
			if (_difficultyAnime == null) {
				_difficultyAnime = animeObject.AddComponent<MelvefenPlayer>();
				_difficultyAnime.isOneShot = false;
			}
			_difficultyAnime.sortOffset = ANIME_SORT_ORDER;
			GameObjectUtility.SetTransformParent(_difficultyAnime.gameObject, _difficultyButtonParent.transform);
			_difficultyAnime.SetScale(ANIME_SCALE);
			_difficultyAnime.gameObject.SetActive(false);

			_liveSelectJacketManager.dataType = _nowDataType;
			_liveSelectJacketManager.selectDifficulty = _selectDifficultyType;
			_liveSelectJacketManager.datas = _normalDataList;
			_liveSelectJacketManager.spDatas = _spDataList;
			_liveSelectJacketManager.eventDatas = _eventDataList;
			_liveSelectJacketManager.masterPlusDatas = _masterPlusDataList;
			_liveSelectJacketManager.Init(7, null, 5, 3, true);
			// The jacket manager reports selections and the end of a category change through these
			// callbacks.
			_liveSelectJacketManager._selectJacket = (index, changeDataTypeFlag, liveDifficultyButtonFlag) => {
				SelectedJacket(index, changeDataTypeFlag, liveDifficultyButtonFlag);
			};
			_liveSelectJacketManager._finishDataChangeAnime = () => {
				FinishDataChangeAnime();
			};
			_liveSelectJacketManager.SetCallBackJacketEvent(OnJacketAnimeEvent);

			// If the restored category is empty after filtering, the difficulty stored in TempData
			// is used again instead of the derived one.
			if (_liveSelectJacketManager.selectDataList.Count == 0) {
				_selectDifficultyType = orgDifficulty;
				tempData._selectDifficulty = _selectDifficultyType;
			}
			// SetDataIndex returns the index that SelectedJacket receives below.
			dataIndex = _liveSelectJacketManager.SetDataIndex(false, false, false);

			EventDelegate categoryCallback = new EventDelegate(this, "PushLiveCategoryButton");
			_liveCategoryButton.onClick.Add(categoryCallback);
			SetCategoryButton(_nowDataType);

			EventDelegate filterCallback = new EventDelegate(this, "PushLiveFilterButton");
			_liveFilterButton.onClick.Add(filterCallback);
			SetFilterButton(tempData._songFilterType);

			_dataTypeEnableDic = new Dictionary<LiveSelectJacketManager.eDataType, bool>();
			_dataTypeEnableDic.Add(LiveSelectJacketManager.eDataType.Normal, true);
			_dataTypeEnableDic.Add(LiveSelectJacketManager.eDataType.Sp, _spDataList.Count > 0);
			_dataTypeEnableDic.Add(LiveSelectJacketManager.eDataType.Event, _eventDataList.Count > 0);
			_dataTypeEnableDic.Add(LiveSelectJacketManager.eDataType.MasterPlus, _masterPlusDataList.Count > 0);

			_liveSelectJacketManager.CreateListChangeAnime();
			// Arrows are only useful when the current list holds more than one live.
			_liveSelectJacketManager.SetArrowsActive(_liveSelectJacketManager.selectDataList.Count > 1);

			_liveSelectMusicFrameManager.Init(_isExistMasterPlus);
			_liveSelectMusicFrameManager.SetFrameState(_nowDataType, _isExistEventMasterPlus);
			// SetDifficultyButtonPos moves buttons only when the music frame's state changed, so
			// it must follow SetFrameState.
			SetDifficultyButtonPos();

			tempData._checkHealStamina = false;
			SetEventSprite();
			UpdateGuerrillaInfo(false);

			_isNoticeGuerrilla = SingletonMonoBehaviour<LocalData>.instance.option.isNoticeGuerrilla;
			SetGuerrillaButton(_isNoticeGuerrilla);

			SelectedJacket(dataIndex);
			SetQualityButtonImage();

			// The TempData rehearsal flag is kept as the backup before MV, an empty selection or a
			// pinya request live can force rehearsal off.
			_bBackupRehearsalMode = tempData._isRehearsal;
			if (_selectDifficultyType == LiveDefine.eLiveDifficulty.MV || _selectLiveData == null || LiveUtils.IsPinyaRequestLiveId((int)_selectLiveData.GetId())) {
				SetRehearsalButtonEnable(false);
				SetRehearsalMode(false);
			} else {
				SetRehearsalButtonEnable(true);
				SetRehearsalMode(tempData._isRehearsal);
			}

			if (tempData._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2) {
				_rehearsalButton.gameObject.SetActive(false);
				// The tutorial hides the rehearsal button and shortens the name line fill to 0.8.
				_sprNameLine.fillAmount = 0.8f;
			}

			// With master plus lives present, the event item info gets its initial in/out
			// animation state and the master plus detail button is wired. Starting inside the
			// master plus list hides the guerrilla, bonus and campaign info.
			if (_isExistMasterPlus) {
				_eventItemInfoInOutAnime.Init(false, false);
				EventDelegate masterPlusCallback = new EventDelegate(this, "PushMasterPlusButton");
				_liveSelectMusicFrameManager.SetMasterPlusDetailButtonCallback(masterPlusCallback);
				if (_nowDataType == LiveSelectJacketManager.eDataType.MasterPlus) {
					SetCampaignDataActive(false);
				}
			}
		}

		/// <summary>
		/// Runs after the mission reward popup closes, or straight from CheckMissionReward when
		/// there is no reward.
		/// </summary>
		public void OnCloseMissionPopup() {
			SingletonMonoBehaviour<SceneManager>.instance.CheckRankSSSInfoOpen(null);
		}

		/// <summary>
		/// Runs from the in animation's callback; tutorial_type_2 starts its scripted tutorial only
		/// now, after the view is fully shown.
		/// </summary>
		private void FinishSceneInAnime() {
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.FinishSceneInAnime();

			if( SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2 ) {
				_tutorialClass.StartTutorial();
			}
		}

		/// <summary>
		/// Shows the daily bonus icon when a bonus drop is active, otherwise the active daily
		/// campaign's icon, otherwise hides the icon, and then refreshes the event banner. The
		/// bonus icon is reloaded only when the first bonus's id changes. For example, bonus id 3
		/// with image 7 stores 1003 and loads DailyBonus/0007/icon_live_bonus_0007_1_2, and a later
		/// call with the same id loads nothing.
		/// </summary>
		private void SetEventSprite() {
			// ボーナスをもらうアイコンセット
			var bonus = _masterDataManager.masterLiveDailyBonusDrop.GetNowBonusData();
			if (bonus.Count > 0) {
				_eventBonusTexture.gameObject.SetActive(true);
				// IDが変わった時のみ画像を変更する
				if (_nowEventId != (int)bonus[0].id + ADD_BONUS_DROP_ID) {
					_nowEventId = (int)bonus[0].id + ADD_BONUS_DROP_ID;
					var bonusTexture = (Texture2D)SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(BONUS_ICON_IMAGE_NAME, bonus[0].imgId));
					_eventBonusTexture.mainTexture = bonusTexture;
				}
			} else {
				// キャンペーン開催中ならキャンペーンアイコンセット
				var campaign = _masterDataManager.masterCampaign.GetActiveDailyCampaignData();
				if (campaign != null) {
					_eventBonusTexture.gameObject.SetActive(true);
					var bonusTexture = (Texture2D)SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(BONUS_ICON_IMAGE_NAME, campaign.imageId));
					_eventBonusTexture.mainTexture = bonusTexture;
				} else if (_eventBonusTexture.gameObject.activeSelf == true) {
					_eventBonusTexture.gameObject.SetActive(false);
				}
			}

			SetEventBanner();
		}

		/// <summary>
		/// Sets the event item info and the event top button for the current event status. Each
		/// case clears onClick before adding PushEventTopButton, so repeated calls leave exactly
		/// one handler. Tour shares the default case, so any status without its own case gets the
		/// tour icon and leaves the top text unchanged, while None and Normal hide the top button.
		/// </summary>
		private void SetEventBanner() {
			switch (SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetEventStatus()) {
				case LiveSelectSceneManager.eEventStatus.Atapon:
					var isMasterPlus = _nowDataType == LiveSelectJacketManager.eDataType.MasterPlus;
					// In the master plus list, the item info shows the master plus ticket count
					// framed from the LiveSelect atlas; elsewhere it shows the player's battle
					// point count.
					if (isMasterPlus) {
						// マスタープラス
						var atlas = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas("Atlas/Scene/LiveSelect/LiveSelect");
						_eventItemTitleSprite.atlas      = atlas;
						_eventItemTitleSprite.spriteName = MASTER_PLUS_TITLE_FRAME_NAME;
						// チケット所持数を表示
						var masterItem = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData;
						_eventItemText.text = WorkDataUtil.GetMasterPlusTicketCount() + masterItem.GetAddTextData(40011);
					} else {
						// バトルポイント所持数を表示
						var userData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
						_eventItemText.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_EVENT_ITEM), userData.eventItemNum);
					}

					var ataponBanter = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas("Atlas/Atapon/AtaponCommon");
					if (ataponBanter != null) {
						_eventTopIcon.atlas      = ataponBanter;
						_eventTopIcon.spriteName = ATAPON_EVENT_BUTTON_ICON;

						// The atapon title frame replaces the master plus frame only outside the
						// master plus list.
						if (!isMasterPlus) {
							_eventItemTitleSprite.atlas      = ataponBanter;
							_eventItemTitleSprite.spriteName = EVENT_TITLE_FRAME_NAME;
						}
					}
					// Switching the item info off and on re-runs OnDisable and OnEnable after its
					// sprite and text change.
					_eventItemObject.SetActive(false);
					_eventItemObject.SetActive(true);
					_eventTopText.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_EVENT_TOP);
					_eventTopButton.gameObject.SetActive(true);
					EventDelegate atapontopCallback = new EventDelegate(this, "PushEventTopButton");
					_eventTopButton.onClick.Clear();
					_eventTopButton.onClick.Add(atapontopCallback);
					break;
				case LiveSelectSceneManager.eEventStatus.Medley:
					SetEventItemObject();
					_eventTopButton.gameObject.SetActive(true);
					var medleyBanter = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas("Atlas/Medley/MedleyCommon");
					if (medleyBanter != null) {
						_eventTopIcon.atlas      = medleyBanter;
						_eventTopIcon.spriteName = MEDLEY_EVENT_BUTTON_ICON;
					}
					_eventTopText.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_MEDLEY_EVENT_TOP);
					EventDelegate medleytopCallback = new EventDelegate(this, "PushEventTopButton");
					_eventTopButton.onClick.Clear();
					_eventTopButton.onClick.Add(medleytopCallback);
					break;
				case LiveSelectSceneManager.eEventStatus.Caravan:
					SetEventItemObject();
					_eventTopButton.gameObject.SetActive(true);
					var caravanBanner = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas("Atlas/Caravan/CaravanCommon");
					if (caravanBanner != null) {
						_eventTopIcon.atlas      = caravanBanner;
						_eventTopIcon.spriteName = CARAVAN_EVENT_BUTTON_ICON;
					}
					_eventTopText.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventCaravan, INDEX_STR_CARAVAN_EVENT_TOP);
					EventDelegate callbackCaravan = new EventDelegate(this, "PushEventTopButton");
					_eventTopButton.onClick.Clear();
					_eventTopButton.onClick.Add(callbackCaravan);
					break;
				case LiveSelectSceneManager.eEventStatus.Party:
					SetEventItemObject();
					_eventTopButton.gameObject.SetActive(true);
					var partyBanter = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas("Atlas/Party/PartyCommon");
					if (partyBanter != null) {
						_eventTopIcon.atlas      = partyBanter;
						_eventTopIcon.spriteName = PARTY_EVENT_BUTTON_ICON;
					}
					_eventTopText.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventMulti, INDEX_STR_PARTY_EVENT_TOP);
					EventDelegate partytopCallback = new EventDelegate(this, "PushEventTopButton");
					_eventTopButton.onClick.Clear();
					_eventTopButton.onClick.Add(partytopCallback);
					break;
				case LiveSelectSceneManager.eEventStatus.Tour:
				default:
					SetEventItemObject();
					_eventTopButton.gameObject.SetActive(true);
					var tourBanter = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas("Atlas/Tour/Tour");
					if (tourBanter != null) {
						_eventTopIcon.atlas      = tourBanter;
						_eventTopIcon.spriteName = TOUR_EVENT_BUTTON_ICON;
					}
					EventDelegate itemCallback = new EventDelegate(this, "PushEventTopButton");
					_eventTopButton.onClick.Clear();
					_eventTopButton.onClick.Add(itemCallback);
					break;
				case LiveSelectSceneManager.eEventStatus.None:
				case LiveSelectSceneManager.eEventStatus.Normal:
					SetEventItemObject();
					_eventTopButton.gameObject.SetActive(false);
					return;
			}
		}

		/// <summary>
		/// Outside the master plus list, the item info is hidden and its position state set to In;
		/// inside it, the info shows the master plus ticket count. Returns whether the info is
		/// shown.
		/// </summary>
		private bool SetEventItemObject() {
			if (_nowDataType == LiveSelectJacketManager.eDataType.MasterPlus) {
				// マスタープラス
				var atlas = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas("Atlas/Scene/LiveSelect/LiveSelect");
				_eventItemTitleSprite.atlas      = atlas;
				_eventItemTitleSprite.spriteName = MASTER_PLUS_TITLE_FRAME_NAME;
				// チケット所持数を表示
				_eventItemText.text			= WorkDataUtil.GetMasterPlusTicketCount().ToString();
				_eventItemObject.SetActive(false);
				_eventItemObject.SetActive(true);
				return true;
			} else {
				_eventItemObject.SetActive(false);
				_eventItemPosState	= eEventItemObjPosStatus.In;
                return false;
			}
		}
		
		/// <summary>
		/// Chooses the background. Rehearsal shows background 0 with no sub background. Otherwise
		/// it uses the selected live's background and cyalume, or master live 1's when nothing is
		/// selected, with the season replacement applied to the main background outside
		/// tutorial_type_2.
		/// </summary>
		private void ChangeBg() {
			var tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			if (tempData._isRehearsal) {
				StartCoroutine(StartBgLoad(0, -1));
			} else {
				var bgId = 0;
				var subBgId = 0;
				if (_selectLiveData == null) {
					var liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.Get(1);
					bgId    = liveData.liveBg;
					subBgId = liveData.cyalume;
				} else {
					bgId    = _selectLiveData.GetLiveBg();
					subBgId = _selectLiveData.GetCyalume();
				}
				var liveSeasonData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveSeasonData.GetNowLiveSeasonData(); 
				if (liveSeasonData != null && _selectLiveData != null && SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode != TempData.LiveTempData.eLivePlayMode.tutorial_type_2) {
					bgId = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveBgReplace.GetLiveBg((int)liveSeasonData.id, (int)_selectLiveData.GetId(), _selectLiveData.GetLiveBg());
				}
				StartCoroutine(StartBgLoad(bgId, subBgId));
			}
		}

		/// <summary>
		/// Waits until the download manager is idle, queues only non-negative ids, loads them and
		/// applies them through SetBg; a negative id means that layer is not loaded.
		/// </summary>
		private IEnumerator StartBgLoad(int bgId = -1, int subBgId = -1) {
			var liveDownloadManager = SingletonMonoBehaviour<LiveSelectDownloadManager>.instance;
			while (liveDownloadManager.IsLoading()) {
				yield return null;
			}
			if (bgId >= 0) {
				var bgName = string.Format("live_bg2d_bg_live_{0:D4}.unity3d", bgId);
				liveDownloadManager.AddLoadData(bgName, false);
			}
			if (subBgId >= 0) {
				var subBgName = string.Format("live_bg2d_bg_live_cl_{0:D2}.unity3d", subBgId);
				liveDownloadManager.AddLoadData(subBgName, false);
			}
			liveDownloadManager.LoadData(() => {
				SetBg(bgId, subBgId);
			}, false);
		}

		private void SetBg(int bgId = -1, int subBgId = -1) {
			var liveDownloadManager = SingletonMonoBehaviour<LiveSelectDownloadManager>.instance;
			var sceneManager        = SingletonMonoBehaviour<SceneManager>.instance;
			if (bgId >= 0) {
				sceneManager.SetBg(liveDownloadManager.GetTextureById(LiveSelectDownloadManager.eTextureType.Live_Bg, bgId));
			}
			if (subBgId >= 0) {
				sceneManager.SetSubBg(liveDownloadManager.GetTextureById(LiveSelectDownloadManager.eTextureType.Live_Sub_Bg, subBgId), true);
			} else {
				// A negative sub background id clears the sub background instead of leaving the
				// previous one showing.
				sceneManager.SetSubBg(null, false);
			}
		}
		
		/// <summary>
		/// Ignores the current difficulty. Otherwise it applies the new difficulty, rebuilds the
		/// jacket data for it and reindexes, then updates the frame. The ranking and reward buttons
		/// need a downloaded, non pinya request live and are off in MV; ranking is also off for
		/// EventType.One lives.
		/// </summary>
		public void PushLiveDifficultyButton(LiveDefine.eLiveDifficulty selectDifficulty) {
			if (selectDifficulty == _selectDifficultyType || IsNotPushButton()) {
				return;
			}
			SetDifficultyType(selectDifficulty);
			SetDifficultyData();
			SetQualityButtonImage();
			_liveSelectJacketManager.SetJacketData(true, false);
			_liveSelectJacketManager.SetDataIndex(false, true, true);

			if (_selectLiveData == null) {
				return;
			}
			if (_selectDifficultyType == LiveDefine.eLiveDifficulty.MV) {
				_liveSelectJacketManager.SetJacketFrameDataWithInOutAnime(_selectLiveDetailData, _selectLiveData);
				_rankingButton.isEnabled = false;
				_rewardButton.isEnabled = false;
			} else {
				if (_alreadyDownload && LiveUtils.IsPinyaRequestLiveId( ( int )_selectLiveData.GetId() ) == false) {
					_rankingButton.isEnabled = _selectLiveData.GetEventType() != WorkLiveData.EventType.One ;
					_rewardButton.isEnabled = true;
				}
				_liveSelectJacketManager.SetJacketFrameDataWithInOutAnime(_selectLiveDetailData);
			}
			var dataAvailable = _liveSelectJacketManager.selectDataList.Count > 1;
			_liveSelectJacketManager.SetArrowsActive(dataAvailable);
		}

		/// <summary>
		/// Locks the buttons while a jacket animation runs and unlocks them when it ends.
		/// </summary>
		public void OnJacketAnimeEvent(LiveSelectJacketManager.eAnimeEventType eventType) {
			if (eventType == LiveSelectJacketManager.eAnimeEventType.Start) {
				SetButtonEnable(false);
			} else if (eventType == LiveSelectJacketManager.eAnimeEventType.Finish) {
				SetButtonEnable(true);
			}
		}

		
		/// <summary>
		/// Returns the enabled state actually applied: with no rehearsal tickets or in MV, the
		/// button is disabled whatever bSwitch asks.
		/// </summary>
		private bool	SetRehearsalButtonEnable( bool bSwitch )
		{
			int	rehearsalTicketCount	= ( int )WorkDataUtil.GetRehearsalTicketCount();

			if( (  rehearsalTicketCount == 0 ) || ( _selectDifficultyType == LiveDefine.eLiveDifficulty.MV ) ){
				bSwitch = false;

				_rehearsalButton.isEnabled = false;
			}
			else {
				_rehearsalButton.isEnabled = bSwitch;
			}

			return	bSwitch;
		}

		/// <summary>
		/// Applies rehearsal on or off, stores it in TempData and reloads the background. Zero
		/// tickets force it off. On shows the ticket change, so 3 tickets show 3 and the formatted
		/// text with 2; off shows the remaining count instead.
		/// </summary>
		private void SetRehearsalMode( bool bSwitch )
		{
			MasterDataManager	masterDataManager		= SingletonMonoBehaviour<MasterDataManager>.instance;
			int					rehearsalTicketCount	= ( int )WorkDataUtil.GetRehearsalTicketCount();

			if( ( rehearsalTicketCount == 0 ) ){
				bSwitch	= false;
				_rehearsalButton.isEnabled = false;
			}

			if( ( bSwitch ) ){
				_rehearsalButtonStatus.text	= masterDataManager.GetStaticText( STATIC_REHEARSAL_ON );
				_lbRehearsalTicketFrom.gameObject.SetActive( true );
				_sprIconRightArrow.gameObject.SetActive( true );
				_lbRehearsalTicketTo.gameObject.SetActive( true );
				// Rehearsal can start even in the master plus list without tickets, so the start
				// button is enabled here.
				_liveStartButton.isEnabled = true;
				_lbRemainedRehearsalTicket.gameObject.SetActive(false);

				_lbRehearsalTicketFrom.text	= rehearsalTicketCount.ToString();
				_lbRehearsalTicketTo.text	= string.Format( masterDataManager.GetStaticText( STATIC_REHEARSAL_TICKET_COUNT ), ( rehearsalTicketCount - 1 ) );
			}
			else{
				_rehearsalButtonStatus.text	= masterDataManager.GetStaticText( STATIC_REHEARSAL_OFF );
				_lbRehearsalTicketFrom.gameObject.SetActive( false );
				_sprIconRightArrow.gameObject.SetActive( false );
				_lbRehearsalTicketTo.gameObject.SetActive( false );

				if( _isExistMasterPlus && _nowDataType == LiveSelectJacketManager.eDataType.MasterPlus ) {	// マスタープラス
					// Off in the master plus list with no tickets: a downloaded song cannot be
					// started, so the button is disabled, while an undownloaded song keeps it
					// enabled so pressing it opens the download popup.
					if( ( int )WorkDataUtil.GetMasterPlusTicketCount() <= 0 && _selectLiveData != null ) {	// チケットが0のとき

						if( SingletonMonoBehaviour<ResourcesManager>.instance.ExistsSoundFile( string.Format( ASSET_MUSIC_NAME, _selectLiveData.GetMusicId() ))){// ダウンロード済みのとき
							_liveStartButton.isEnabled	= false;
						} else {
							_liveStartButton.isEnabled	= true;
						}
					}
				}

				_lbRemainedRehearsalTicket.gameObject.SetActive(true);
				_lbRemainedRehearsalTicket.text	= string.Format( masterDataManager.GetStaticText( STATIC_REHEARSAL_TICKET_COUNT_NONE_BB ), rehearsalTicketCount );
			}

			if( _liveSelectMusicFrameManager != null )
			{
				_liveSelectMusicFrameManager.SetRehearsalMode( bSwitch );
			}

			TempData.LiveTempData	tempData	= SingletonMonoBehaviour<TempData>.instance.liveTemp;
			tempData._isRehearsal	= bSwitch;

			// The background changes with the mode because rehearsal uses background 0.
			ChangeBg();
		}

		public void PushRehearsalButton( ){
			if (_isChangeScene || IsNotPushButton()){
				return;
			}

			// MV has no rehearsal, so the toggle is ignored there; the new state also becomes the
			// backup restored after leaving MV.
			if( _selectDifficultyType != LiveDefine.eLiveDifficulty.MV){
				var tempData	= SingletonMonoBehaviour<TempData>.instance.liveTemp;
				SetRehearsalMode( !tempData._isRehearsal );
				_bBackupRehearsalMode = tempData._isRehearsal;
			}
		}

		/// <summary>
		/// Starts the live for the current selection, or opens whatever popup must come first.
		/// Popups re-enter it: the event item popup with staminaCallBackFlag, and the multi stamina
		/// popup and the stamina heal sequence with backFromMultiStamina, so the second pass skips
		/// the popup that led back here.
		/// </summary>
		public void PushLiveStartButton(bool staminaCallBackFlag = false, bool backFromMultiStamina = false) {
			if (_isChangeScene || IsNotPushButton()) {
				return;
			}
			if (_alreadyDownload) {
				// MV plays with the Debut detail and goes through party select rather than guest
				// select.
				if (_selectDifficultyType == LiveDefine.eLiveDifficulty.MV) {
					SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId = _selectLiveData.GetId();
					SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId = _selectLiveData.GetLiveDetailData(LiveDefine.eLiveDifficulty.Debut).GetId();
					SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty = LiveDefine.eLiveDifficulty.Debut;

					SingletonMonoBehaviour<LiveSelectSceneManager>.instance.ChangeView(LiveSelectSceneManager.eViewId.Live_Select_Party_Select);
				} else {
					var widgetTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
					widgetTemp._liveId = _selectLiveData.GetId();
					widgetTemp._liveDetailId = _selectLiveDetailData.GetId();
					widgetTemp._liveAttributeType = _selectLiveData.GetType();

					// マスタープラスで、難易度がマスタープラスのとき
					if (_nowDataType == LiveSelectJacketManager.eDataType.MasterPlus&& widgetTemp._selectDifficulty == LiveDefine.eLiveDifficulty.MasterPlus) {
						// Master plus goes straight to guest select with no stamina or item check
						// on this path; the start button's enabled state is what limits it.
						SingletonMonoBehaviour<LiveSelectSceneManager>.instance.ChangeView(LiveSelectSceneManager.eViewId.Live_Select_Guest_Select);
					} else {
						// Atapon event lives of EventType.One cost event items rather than
						// stamina; rehearsal skips the cost entirely.
						if (SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetEventStatus() == LiveSelectSceneManager.eEventStatus.Atapon && _selectLiveData.GetEventType() == WorkLiveData.EventType.One) {
							if (SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal) {
								SingletonMonoBehaviour<LiveSelectSceneManager>.instance.ChangeView(LiveSelectSceneManager.eViewId.Live_Select_Guest_Select);
							} else {
								var userData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
								var eventInfo = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetEventInfo(userData.eventId);

								//================================================================
								var ataponDetailMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponDetail.GetAtaponDetail((int)userData.eventId, (int)_selectLiveDetailData.GetId());
								int costValue = ataponDetailMaster.costValue;
								if (eventInfo.period == WorkEventData.EventPeriod.Second) {
									// In the Second period, the first press only checks the base
									// cost and opens the item popup. The popup re-enters with
									// staminaCallBackFlag, and the cost is multiplied by the
									// chosen ratio rounded half up: ratio 200 gives 200 × 0.01 +
									// 0.5 = 2.5, truncated to 2, and ratio 150 gives 2.0, also 2.
									if (staminaCallBackFlag) {
										// 選択した倍率でアイテム消費量を計算
										costValue *= (int)((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._selectEventItemRatio * 0.01f + 0.5f);
									} else {
										// バトルポイント足りてるかチェック
										if (costValue <= (int)userData.eventItemNum) {
											_popupManager.OpenEventItemPopup(_selectLiveDetailData);
										} else {
											_popupManager.OpenNotHavingEventItemPopup();
										}
										return;
									}
								} else {
									// Other periods reset the item ratio to 100 and use the base
									// cost.
									SingletonMonoBehaviour<TempData>.instance.liveTemp._selectEventItemRatio = 100;
								}

								// If the scaled cost exceeds the items held, the shortage popup
								// opens instead of the next view.
								if (costValue <= (int)userData.eventItemNum) {
									SingletonMonoBehaviour<LiveSelectSceneManager>.instance.ChangeView(LiveSelectSceneManager.eViewId.Live_Select_Guest_Select);
								} else {
									_popupManager.OpenNotHavingEventItemPopup();
								}
							}
						} else {
							// Other lives cost stamina. After the multi stamina popup during
							// atapon, the cost is scaled by the chosen ratio and floored, so 20
							// stamina at ratio 300 needs 60.
							var userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
							var needStamina = (int)_selectLiveDetailData.GetStamina();
							if (backFromMultiStamina && SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetEventStatus() == LiveSelectSceneManager.eEventStatus.Atapon) {
								needStamina = Mathf.FloorToInt(needStamina * ((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._selectStaminaRatio * 0.01f));
							}
							// Enough stamina, or rehearsal mode, leads to one of three results. On
							// a first pass outside rehearsal, the multi stamina popup opens when
							// it offers choices. Otherwise a pinya request live opens the pinya
							// random select popup, and any other live goes to guest select.
							if (needStamina <= userData.GetStamina() || ( SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal )){
								if (IsMultiStaminaAvailable() && !backFromMultiStamina && ( SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal ) == false) {
									_popupManager.OpenStaminaPopup(_selectLiveDetailData);
								} else {
									if( LiveUtils.IsPinyaRequestLiveId(( int )_selectLiveData.GetId() ) ){
										_popupManager.OpenPinyaRandomSelectPopup( _selectLiveDetailData, null, true );
									}
									else{
										// リハーサルモード時にここを通る
										// スタミナ消費量が足りているとき or リハーサルモードのとき
										SingletonMonoBehaviour<LiveSelectSceneManager>.instance.ChangeView(LiveSelectSceneManager.eViewId.Live_Select_Guest_Select);
									}
								}
							} else {
								// Too little stamina offers the multi stamina popup first.
								// Otherwise the stamina heal sequence opens, unless this call came
								// back from a popup, which keeps a popup from reopening right
								// after it closed.
								if (IsMultiStaminaAvailable() && !backFromMultiStamina) {
									_popupManager.OpenStaminaPopup(_selectLiveDetailData);
								} else {
									if (staminaCallBackFlag == true)	return;
									_staminaHealClass.gameObject.SetActive(true);
									_staminaHealClass.buyJewelPopupHeight = BUY_STAMINA_POPUP_HEIGHT;
									_staminaHealClass.useJewelPopupHeight = USE_STAMINA_POPUP_HEIGHT;
									_jewelBuyClass.gameObject.SetActive(true);
									// _isActiveStaminaPopup blocks input and the back key until
									// CloseStaminaPopup clears it.
									_isActiveStaminaPopup = true;
									OpenStaminaPopup();
								}
							}
						}
					}
				}
			} else {
				_popupManager.OpenDownloadPopup();
			}
		}

		//アタポン自動回復マネージャーあるかどうか
		private bool IsMultiStaminaAvailable() {
			// Multi stamina needs atapon user data, multi stamina data, and more than one stamina
			// option for the current atapon event id.
			if (SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData == null) {
				return false;
			}
			if (SingletonMonoBehaviour<WorkDataManager>.instance.multiStaminaData == null) {
				return false;
			}
			if (SingletonMonoBehaviour<WorkDataManager>.instance.multiStaminaData.GetStaminaOptionNum((int)SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData.eventId) <= 1) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// This and the handlers below do nothing while IsNotPushButton reports a popup, animation,
		/// scene change, stamina heal or auto scroll.
		/// </summary>
		public void PushPrpButton() {
			if (IsNotPushButton()) {
				return;
			}
			_popupManager.OpenPrpPopup();
		}

		public void PushRewardButton() {
			if (IsNotPushButton()) {
				return;
			}
			_popupManager.OpenRewardPopup();
		}

		public void PushRankingButton() {
			if (IsNotPushButton()) {
				return;
			}
			_popupManager.OpenRankingPopup();
		}

		public void PushMusicInfoButton() {
			if (IsNotPushButton()) {
				return;
			}
			_popupManager.OpenMusicInfoPopup();
		}

		public void PushMasterPlusButton() {
			if (IsNotPushButton()) {
				return;
			}
			_popupManager.OpenMasterPlusGroupPopup();
		}

		public void PushEventTopButton() {
			if (IsNotPushButton()) {
				return;
			}
			// Leaves for the top view of whichever event is running; statuses without a top view
			// do nothing.
			switch (SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetEventStatus()) {
				case LiveSelectSceneManager.eEventStatus.Atapon:
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Atapon_Top, false);
					break;
				case LiveSelectSceneManager.eEventStatus.Caravan:
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Caravan_Top, false);
					break;
				case LiveSelectSceneManager.eEventStatus.Medley:
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Medley_Top, false);
					break;
				case LiveSelectSceneManager.eEventStatus.Party:
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Party_Top, false);
					break;
				case LiveSelectSceneManager.eEventStatus.Tour:
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tour_Top, false);
					break;
				default:
					break;
			}

		}

		public void PushLiveSwitchButton() {
			if (IsNotPushButton()) {
				return;
			}
			// The quality popup is given SetQualityButtonImage as its callback, so the icon can
			// match the chosen quality.
			SingletonMonoBehaviour<SceneManager>.instance.OpenQualitySettingPopup(SetQualityButtonImage);
		}

		public void PushLiveCategoryButton() {
			if (IsNotPushButton()) {
				return;
			}
			_popupManager.OpenCategorySortPopup(_nowDataType, _dataTypeEnableDic);
		}

		public void PushLiveFilterButton() {
			if (IsNotPushButton()) {
				return;
			}
			_popupManager.OpenConditionSortPopup();
		}

		/// <summary>
		/// Switches category from the category popup. A frame change is needed when the event
		/// master plus layout is involved on either side, and that check takes precedence.
		/// Otherwise one is needed when entering or leaving the master plus list, which also
		/// animates the event item info out and toggles the campaign info. The difficulty is then
		/// adjusted to exist in the new list, and input stays locked until FinishDataChangeAnime.
		/// </summary>
		private void ExecCategoryChange(LiveSelectJacketManager.eDataType dataType) {
			if (_nowDataType == dataType || IsNotPushButton()) {
				return;
			}
			// フレームの変更待ち
			var isChangeFrame = false;
			if (_isExistEventMasterPlus) {
				if (_nowDataType == LiveSelectJacketManager.eDataType.Event || dataType == LiveSelectJacketManager.eDataType.Event) {
					isChangeFrame = true;
					_liveSelectMusicFrameManager.PlayOutAnime();
				}
			}
			if (!isChangeFrame && _isExistMasterPlus){
				if (_nowDataType == LiveSelectJacketManager.eDataType.MasterPlus || dataType == LiveSelectJacketManager.eDataType.MasterPlus) {
					if (_nowDataType == LiveSelectJacketManager.eDataType.MasterPlus) {
						SetCampaignDataActive(true);
					} else {
						SetCampaignDataActive(false);
					}
					isChangeFrame = true;
					_liveSelectMusicFrameManager.PlayOutAnime();
					PlayEventItemOutAnime();
				}
			}

			// Master is the fallback in two cases: leaving Event at master plus for anything but
			// the master plus list, and leaving the master plus list for anything but an Event
			// list with master plus. Entering the master plus list selects master plus. Example:
			// master plus list to Normal gives Master, and master plus list to an Event list with
			// master plus keeps master plus.
			if ((_nowDataType == LiveSelectJacketManager.eDataType.Event&& _selectDifficultyType == LiveDefine.eLiveDifficulty.MasterPlus && dataType != LiveSelectJacketManager.eDataType.MasterPlus) ||
				(_nowDataType == LiveSelectJacketManager.eDataType.MasterPlus && (dataType != LiveSelectJacketManager.eDataType.Event || !_isExistEventMasterPlus))) {
				_selectDifficultyType = LiveDefine.eLiveDifficulty.Master;
				_liveSelectJacketManager.selectDifficulty = _selectDifficultyType;
			} else if (dataType == LiveSelectJacketManager.eDataType.MasterPlus){
				_selectDifficultyType = LiveDefine.eLiveDifficulty.MasterPlus;
				_liveSelectJacketManager.selectDifficulty = _selectDifficultyType;
			}

			_nowDataType = dataType;
			SetCategoryButton(dataType);
			_liveSelectJacketManager.dataType = _nowDataType;
			// Every button is locked here; FinishDataChangeAnime, the jacket manager's callback
			// for the end of the change animation, undoes this.
			OnJacketAnimeEvent(LiveSelectJacketManager.eAnimeEventType.Start);
			_liveStartButton.isEnabled = false;
			SetRehearsalButtonEnable( false );
			_isPlayingAnime = true;
			_liveSelectJacketManager.SetArrowsActive(false);
			_liveSelectJacketManager.ChangeDataType(isChangeFrame);
		}

		/// <summary>
		/// Applies a new filter and sort from the condition popup; identical settings do nothing.
		/// The arrows stay hidden when the jacket data did not change or at most one live remains.
		/// </summary>
		private void ExecConditionSort(LiveDefine.eLiveSelectFliterType filterType, LiveDefine.eLiveSelectSortType sortType) {
			if (_liveSelectJacketManager.selectFilterType == filterType && _liveSelectJacketManager.selectSortType == sortType) {
				return;
			}
			SetFilterButton(filterType);
			_liveSelectJacketManager.selectFilterType = filterType;
			_liveSelectJacketManager.selectSortType = sortType;
			_liveSelectJacketManager.ResetDataIndexWithoutSelectData();
			var jacketChanged = _liveSelectJacketManager.SetJacketData(true);
			var isArrowsActive = true;
			if (!jacketChanged || _liveSelectJacketManager.selectDataList.Count <= 1) {
				isArrowsActive = false;
			}
			_liveSelectJacketManager.SetArrowsActive(isArrowsActive);
			_liveSelectJacketManager.SetDataIndex(false, true);
		}
		
		/// <summary>
		/// Ends the category change lock. With a selection, rehearsal is re-enabled unless it is a
		/// pinya request live, and the arrows return for lists of more than one.
		/// </summary>
		private void FinishDataChangeAnime() {
			_isPlayingAnime = false;
			OnJacketAnimeEvent(LiveSelectJacketManager.eAnimeEventType.Finish);

			if (_selectLiveData == null) {
				_liveCategoryButtonColider.enabled = true;
				_liveFilterButtonColider.enabled = true;
			} else {
				SetRehearsalButtonEnable( LiveUtils.IsPinyaRequestLiveId( ( int )_selectLiveData.GetId() ) == false );

				if (_liveSelectJacketManager.selectDataList.Count > 1) {
					_liveSelectJacketManager.SetArrowsActive(true);
				}
			}
		}

		// ジャケットが変わったタイミングでライブIDと難易度を設定
		private void PushPrpPlate(int liveDetailId) {
			// Jumps to the live of a plate pressed in the prp popup; unknown detail ids or lives
			// are ignored. Event lives go to Event, a master plus detail goes to the master plus
			// list, and the rest go to Normal or SP. That category's index is set to the live's
			// position, or left as it was if the live is not in that list.
			if (!SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary.ContainsKey(liveDetailId)) {
				return;
			}
			var detailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[liveDetailId];
			var liveData = WorkDataUtil.GetWorkLiveDataFromLiveDetailId(liveDetailId);
			if (liveData == null) {
				return;
			}
			SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId = liveData.GetId();

			var orgDataType = _nowDataType;
			for (var i = 0; i < _playableDatas.Count; ++i) {
				if (liveData.GetId() != _playableDatas[i].GetId()) {
					continue;
				}
				if (_playableDatas[i].GetEventType() != WorkLiveData.EventType.None) {
					// イベント
					_nowDataType = LiveSelectJacketManager.eDataType.Event;
					for (var j = 0; j < _eventDataList.Count; ++j) {
						if (_eventDataList[j].GetId() == _playableDatas[i].GetId()) {
							_liveSelectJacketManager.selectEventDataIndex = j;
							break;
						}
					}
				} else if (_playableDatas[i].GetSpType() == WorkLiveData.SpType.None) {
					if (detailData.GetDifficultyType() != WorkLiveDetailData.DifficultyType.MasterPlus) {
						// 通常
						_nowDataType = LiveSelectJacketManager.eDataType.Normal;
						for (var j = 0; j < _normalDataList.Count; ++j) {
							if (_normalDataList[j].GetId() == _playableDatas[i].GetId()) {
								_liveSelectJacketManager.selectNormalDataIndex = j;
								break;
							}
						}
					} else {
						// マスタープラス
						_nowDataType = LiveSelectJacketManager.eDataType.MasterPlus;
						for (var j = 0; j < _masterPlusDataList.Count; ++j) {
							if (_masterPlusDataList[j].GetId() == _playableDatas[i].GetId()) {
								_liveSelectJacketManager.selectMasterPlusDataIndex = j;
								break;
							}
						}
					}
				} else {
					if (detailData.GetDifficultyType() != WorkLiveDetailData.DifficultyType.MasterPlus) {
						// SP
						_nowDataType = LiveSelectJacketManager.eDataType.Sp;
						for (var j = 0; j < _spDataList.Count; ++j) {
							if (_spDataList[j].GetId() == _playableDatas[i].GetId()) {
								_liveSelectJacketManager.selectSpDataIndex = j;
								break;
							}
						}
					} else {
						// マスタープラス
						_nowDataType = LiveSelectJacketManager.eDataType.MasterPlus;
						for (var j = 0; j < _masterPlusDataList.Count; ++j) {
							if (_masterPlusDataList[j].GetId() == _playableDatas[i].GetId()) {
								_liveSelectJacketManager.selectMasterPlusDataIndex = j;
								break;
							}
						}
					}
				}
				// Only the first playable entry with this id is used.
				break;
			}
			SetCategoryButton(_nowDataType);

			// カテゴリ押してないのに変わることを防ぐため、フィルター、並び替えなし設定
			SetFilterButton(LiveDefine.eLiveSelectFliterType.All);
			// Filter and sort are reset so the target live cannot be filtered out of the list it
			// was placed in.
			var tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			tempData._songFilterType = LiveDefine.eLiveSelectFliterType.All;
			tempData._songSortType = LiveDefine.eLiveSelectSortType.Default;
			_popupManager.SetDefaultSortPopup();

			// ライブの難易度変更
			_liveSelectJacketManager.selectDifficulty = LiveDefine.INT_TO_LIVE_DEFFICULTY[(int)detailData.GetDifficultyType()];
			_liveSelectJacketManager.selectFilterType = tempData._songFilterType;
			_liveSelectJacketManager.selectSortType = tempData._songSortType;

			SetDifficultyType(LiveDefine.INT_TO_LIVE_DEFFICULTY[(int) detailData.GetDifficultyType()]);
			// A category change also updates the frame state and button layout. Entering or
			// leaving the master plus list refreshes the banner, toggles the campaign info, and
			// forces the event item info out or in, except during atapon.
			if (orgDataType != _nowDataType) {
				_liveSelectMusicFrameManager.SetFrameState(_nowDataType, _isExistEventMasterPlus);
				SetDifficultyButtonPos();
				if (_isExistMasterPlus) {
					if (orgDataType == LiveSelectJacketManager.eDataType.MasterPlus || _nowDataType == LiveSelectJacketManager.eDataType.MasterPlus) {
						SetEventBanner();
						if (orgDataType == LiveSelectJacketManager.eDataType.MasterPlus) {
							SetCampaignDataActive(true);
							if (SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetEventStatus() != LiveSelectSceneManager.eEventStatus.Atapon) {
								PlayEventItemOutAnime(true);
							}
						} else {
							SetCampaignDataActive(false);
							if (SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetEventStatus() != LiveSelectSceneManager.eEventStatus.Atapon) {
								PlayEventItemInAnime(true);
							}
						}
					}
				}
			}
			// The jacket manager rebuilds its list for the new category and index; switching its
			// object off and on re-runs its OnDisable and OnEnable.
			_liveSelectJacketManager.dataType = _nowDataType;
			_liveSelectJacketManager.SetDataListType();
			_liveSelectJacketManager.SetJacketData();
			_liveSelectJacketManager.SetDataIndex(false, true);
			_liveSelectJacketManager.gameObject.SetActive(false);
			_liveSelectJacketManager.gameObject.SetActive(true);
			var dataAvailable = _liveSelectJacketManager.selectDataList.Count > 1;
			_liveSelectJacketManager.SetArrowsActive(dataAvailable);
		}

		/// <summary>
		/// Handles a jacket selection from the jacket manager or Init. An empty list clears the
		/// selection and disables its buttons. Otherwise it picks the live and lets
		/// SetOpenDifficulty or SetCloseDifficulty settle a playable difficulty; if that difficulty
		/// changed, it rebuilds the jacket data and returns. When the difficulty holds, it updates
		/// the frame, the difficulty animation, the preview song, and the start, ranking and reward
		/// buttons.
		/// </summary>
		private void SelectedJacket(int dataIndex, bool changeDataTypeFlag = false, bool liveDifficultyButtonFlag = false) {
			if (_isChangeScene) {
				return;
			}
			var tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// Empty list: the song stops, the next preview is forced, the background falls back,
			// and the difficulty is reapplied without swapping button visibility.
			if (_liveSelectJacketManager.selectDataList.Count == 0) {
				_selectLiveData = null;
				_selectLiveDetailData = null;

				_rankingButton.isEnabled = false;
				_rewardButton.isEnabled = false;
				_musicInfoButton.isEnabled = false;
				_liveStartButton.isEnabled = false;
				_liveSelectJacketManager.SetArrowsActive(false);

				SingletonMonoBehaviour<AudioManager>.instance.StopSong();
				SingletonMonoBehaviour<AudioManager>.instance.StopFadeBgm(0.5f);

				_isForcePlaySong = true;

				_liveSelectMusicFrameManager.SetLiveData(null);
				ChangeBg();
				SetDifficultyType(_selectDifficultyType, true);
				SetDifficultyData();
				_liveSelectJacketManager.ResetJacketFrameState();
				// Outside the master plus list, the buttons are reset without a live to check: the
				// MV button is empty, the master plus slot is empty in the Normal frame, and the
				// rest are enabled.
				if (_nowDataType != LiveSelectJacketManager.eDataType.MasterPlus) {
					for (var i = 0; i < _difficultyButtonList.Count; i++) {
						if (i == _difficultyButtonColliderList.Count - 1) {
							SetDifficultyButtonImage(i, false, true);
						} else if (i == _difficultyButtonColliderList.Count - 2) {
							if (_liveSelectMusicFrameManager.frameState == LiveSelectMusicFrameManager.eFrameStatus.Normal) {
								_difficultyButtonList[i].gameObject.SetActive(false);
								SetDifficultyButtonImage(i, true);
							} else {
								_difficultyButtonList[i].gameObject.SetActive(true);
								SetDifficultyButtonImage(i, false);
							}
						} else {
							SetDifficultyButtonImage(i, false, false);
						}
						_difficultyButtonList[i].gameObject.SetActive(true);
					}
				}

				// After a category change, the front live is written to TempData, using its Debut
				// detail in MV, and the frame and event item info animate back in.
				if (changeDataTypeFlag) {
					SetDifficultyButtonPos();
					var targetData = _liveSelectJacketManager.GetFrontLiveData();
					if (targetData != null) {
						tempData._liveId = targetData.GetId();
						if (_selectDifficultyType == LiveDefine.eLiveDifficulty.MV) {
							tempData._liveDetailId = targetData.GetDifficulty(LiveDefine.eLiveDifficulty.Debut);
						} else {
							tempData._liveDetailId = targetData.GetDifficulty(_selectDifficultyType);
						}
					}
					_liveSelectMusicFrameManager.PlayInAnime();
					PlayEventItemInAnime();
				}
				return;
			}
			_selectLiveData = _liveSelectJacketManager.selectDataList[dataIndex];
			_musicInfoButton.isEnabled = true;
			SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId = _selectLiveData.GetId();
			ChangeBg();

			var orgDifficulty = _selectDifficultyType;

			// The MV button is enabled only for lives playable in MV mode. Staying in MV keeps the
			// difficulty and only refreshes the button images; otherwise SetOpenDifficulty may
			// move the difficulty to a playable one.
			if ((bool)SingletonMonoBehaviour<WorkDataManager>.instance.liveData.IsPlayableMVMode(_selectLiveData.GetId())) {
				SetDifficultyButtonImage(_difficultyButtonList.Count - 1, false, true);
				if (_selectDifficultyType == LiveDefine.eLiveDifficulty.MV) {
					SetCloseDifficulty();
				} else {
					SetOpenDifficulty();
				}
			} else {
				SetDifficultyButtonImage(_difficultyButtonList.Count - 1, true, true);
				SetOpenDifficulty();
			}
			// A changed difficulty can change which lives the list holds, so the jacket data is
			// rebuilt and reindexed, and the rest of this method does not run for this call.
			if (orgDifficulty != _selectDifficultyType) {
				SetQualityButtonImage();
				_liveSelectJacketManager.selectDifficulty = _selectDifficultyType;
				_liveSelectJacketManager.SetJacketData();
				_liveSelectJacketManager.SetDataIndex(changeDataTypeFlag, true);
				return;
			}
			_liveSelectMusicFrameManager.SetLiveData(_selectLiveData);
			SetDifficultyType(_selectDifficultyType);
			SetDifficultyData();
			// When the call came from a difficulty button, PushLiveDifficultyButton updates the
			// frame itself; in MV the detail stays null.
			if (!liveDifficultyButtonFlag) {
				if (_selectDifficultyType == LiveDefine.eLiveDifficulty.MV) {
					_selectLiveDetailData = null;
					if (changeDataTypeFlag) {
						_liveSelectJacketManager.SetJacketFrameData(_selectLiveDetailData, _selectLiveData);
					} else {
						_liveSelectJacketManager.SetJacketFrameDataWithInAnime(_selectLiveDetailData, _selectLiveData);
					}
				} else {
					_selectLiveDetailData = WorkDataUtil.GetWorkLiveDetailDataFromLiveId(_selectLiveData.GetId(), _selectDifficultyType);
					if (changeDataTypeFlag) {
						_liveSelectJacketManager.SetJacketFrameData(_selectLiveDetailData, null);
					} else {
						_liveSelectJacketManager.SetJacketFrameDataWithInAnime(_selectLiveDetailData);
					}
				}
			}
			if (changeDataTypeFlag) {
				SetButtonEnable(false);
				SetDifficultyButtonPos();
				_liveSelectMusicFrameManager.PlayInAnime();
				PlayEventItemInAnime();
			}
			var dataAvailable = _liveSelectJacketManager.selectDataList.Count > 1;
			_liveSelectJacketManager.SetArrowsActive(dataAvailable);

			// The preview stops when forced or when another song is playing, except for a pinya
			// request live, which keeps its BGM.
			if (_isForcePlaySong || !SingletonMonoBehaviour<AudioManager>.instance.IsMatchPlayingSongName(_selectLiveData.GetMusicId())) {
				if( LiveUtils.IsPinyaRequestLiveId(( int )_selectLiveData.GetId())){
				}
				else{
					SingletonMonoBehaviour<AudioManager>.instance.StopSong();
				}
			}

			// Downloaded song: the start button is enabled, except in the master plus list without
			// tickets, where it needs rehearsal with tickets left. The preview plays from the
			// live's offset for its length with SOUND_FADE_TIME, unless that song is already
			// playing.
			if (SingletonMonoBehaviour<ResourcesManager>.instance.ExistsSoundFile(string.Format(ASSET_MUSIC_NAME, _selectLiveData.GetMusicId()))) {
				_alreadyDownload = true;
				_liveStartButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0003);
				if (_isExistMasterPlus && _nowDataType == LiveSelectJacketManager.eDataType.MasterPlus) {
					if ((int)WorkDataUtil.GetMasterPlusTicketCount() <= 0) {
						// マスタープラスチケットが無いときはリハーサルモードのときだけ開始できる
						if (SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal &&
							(int)WorkDataUtil.GetRehearsalTicketCount() > 0) {
							_liveStartButton.isEnabled = true;
						} else {
							_liveStartButton.isEnabled = false;
						}
					} else {
						_liveStartButton.isEnabled = true;
					}
				} else {
					_liveStartButton.isEnabled = true;
				}
				if (_isForcePlaySong || !SingletonMonoBehaviour<AudioManager>.instance.IsMatchPlayingSongName(_selectLiveData.GetMusicId())) {
					SingletonMonoBehaviour<AudioManager>.instance.AddSongCueSheet(_selectLiveData.GetMusicId(), false);
					SingletonMonoBehaviour<AudioManager>.instance.PlaySongPreview(
						_selectLiveData.GetMusicSoundOffset(),
						_selectLiveData.GetMusicSoundLength(),
						SOUND_FADE_TIME,
						true
						);
				}
				_isForcePlaySong = false;
				_liveSelectJacketManager.SetJacketDownloadRibbon(false);
				if (_selectDifficultyType == LiveDefine.eLiveDifficulty.MV) {
					_rankingButton.isEnabled = false;
					_rewardButton.isEnabled = false;
				} else {
					_rankingButton.isEnabled = _selectLiveData.GetEventType() != WorkLiveData.EventType.One ;
					_rewardButton.isEnabled = true;
				}
			} else if ( LiveUtils.IsPinyaRequestLiveId( ( int )_selectLiveData.GetId() ) ){
				// A pinya request live has no song file of its own; its BGM is started unless it
				// is already the playing song.
				if( !SingletonMonoBehaviour<AudioManager>.instance.IsMatchPlayingSongName( SoundDefine.GetBgmData( SoundDefine.eBgmId.PinyaRequest )._acbName ) || !SingletonMonoBehaviour<AudioManager>.instance.IsPlayingSong() ){
					SingletonMonoBehaviour<AudioManager>.instance.StopSong();
					SingletonMonoBehaviour<AudioManager>.instance.AddSongCueSheet( SoundDefine.GetBgmData( SoundDefine.eBgmId.PinyaRequest )._acbName, "/b/" );

					SingletonMonoBehaviour<AudioManager>.instance.PlaySongPreview(
						_selectLiveData.GetMusicSoundOffset(),
						_selectLiveData.GetMusicSoundLength(),
						SOUND_FADE_TIME,
						true
						);
				}
			}
			else {
				// Not downloaded: the start button stays enabled so pressing it opens the download
				// popup, and the ribbon and forced preview take effect until the download
				// finishes.
				_liveStartButton.isEnabled = true;
				_alreadyDownload = false;
				_isForcePlaySong = true;
				_liveSelectJacketManager.SetJacketDownloadRibbon(true);
				_liveStartButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0050);
				_rankingButton.isEnabled = false;
				_rewardButton.isEnabled = false;
			}

			// A pinya request live turns off rehearsal, ranking, reward and music info, and counts
			// as downloaded so the start button leads to its popup.
			if( LiveUtils.IsPinyaRequestLiveId( ( int )_selectLiveData.GetId() ) ){
				_rankingButton.isEnabled    = false;
				_rewardButton.isEnabled     = false;
				_musicInfoButton.isEnabled  = false;
				_rehearsalButton.isEnabled  = false;

				if( tempData._isRehearsal ){
					SetRehearsalMode( false );
					_bBackupReharsalModePinyaRequest	= true;
				}

				_liveStartButton.isEnabled             = tempData._isRehearsal ? false : true;
				_liveStartButtonText.text              = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0003);
				_alreadyDownload = true;
				_isForcePlaySong = true;
				_liveSelectJacketManager.SetJacketDownloadRibbon(false);
			}
			else if( _bBackupReharsalModePinyaRequest ){
				SetRehearsalMode( tempData._isRehearsal );
				_bBackupReharsalModePinyaRequest	= false;
			}

			// ピニャリクエストの曲を選択状態にするフラグ（ピニャリク選曲から戻ってきたときなど
			tempData._pinyaRequestCurrentSelectedLiveId = 0;
		}

		/// <summary>
		/// In the master plus list the difficulty buttons are hidden, so this does nothing there.
		/// </summary>
		private void SetDifficultyButtonImage(int index, bool isEmpty, bool isMVButton = false) {
			if (_nowDataType == LiveSelectJacketManager.eDataType.MasterPlus) {
				return;
			}
			var spriteName = DIFFICULTY_BUTTON_NAME[index];
			if (isEmpty) {
				_difficultyButtonList[index].isEnabled = false;
				_difficultyButtonColliderList[index].enabled = false;
				if (isMVButton) {
					spriteName = DEFAULT_MV_BUTTON_NAME;
				} else {
					spriteName = DEFAULT_BUTTON_NAME;
				}
			} else {
				_difficultyButtonList[index].isEnabled = true;
				_difficultyButtonColliderList[index].enabled = true;
			}
			// Changing the sprite deactivates the button first, so the reactivation below
			// refreshes it.
			if (_difficultyButtonList[index].normalSprite != spriteName) {
				_difficultyButtonList[index].normalSprite = spriteName;
				_difficultyButtonList[index].gameObject.SetActive(false);
			}
			_difficultyButtonList[index].gameObject.SetActive(true);
		}

		// 入る時動作
		private void SetOpenDifficulty() {
			// Settles a playable difficulty for the selected live. The master plus list forces
			// master plus. Otherwise buttons 0 to 4 get enabled or empty images by their detail's
			// status, with slot 4 used only in the event master plus layout. An unopened selection
			// steps down to the nearest open difficulty, then scans up from the lowest if none
			// below is open.
			if (_isExistMasterPlus && _nowDataType == LiveSelectJacketManager.eDataType.MasterPlus) {// マスタープラス時はdifficultyボタン選択しない
				_selectDifficultyType = LiveDefine.eLiveDifficulty.MasterPlus;
			} else {
				var detaiDatas = _selectLiveData.GetLiveDetailDataList();
				if (_difficultyButtonList[DIFFICULTY_NUM - 2].gameObject.activeSelf) {
					_difficultyButtonList[DIFFICULTY_NUM - 2].gameObject.SetActive(false);
				}
				for (var i = 0; i < DIFFICULTY_NUM - 1; i++) {
					if (i == DIFFICULTY_NUM - 2 && (_nowDataType != LiveSelectJacketManager.eDataType.Event || !_isExistEventMasterPlus)) {
						continue;
					}
					if (detaiDatas[i] == null || detaiDatas[i].status == WorkLiveDetailData.OpenStatus.None) {
						SetDifficultyButtonImage(i, true);
					} else {
						SetDifficultyButtonImage(i, false);
					}
				}
				if (_selectDifficultyType == LiveDefine.eLiveDifficulty.MV) {
					// MV stays selected only while Master is cleared; otherwise the selection
					// moves to Master.
					if (detaiDatas[(int)LiveDefine.eLiveDifficulty.Master - 1].status != WorkLiveDetailData.OpenStatus.Clear) {
						_selectDifficultyType = LiveDefine.eLiveDifficulty.Master;
					}
				}
				// Example: with Master selected, Debut and Regular released, and Pro and Master
				// unopened, the loop steps down to Regular. With Pro selected and only Master
				// open, it reaches i == 1 and then scans upward to Master.
				if (detaiDatas[(int)_selectDifficultyType - 1].status == WorkLiveDetailData.OpenStatus.None) {
					for (var i = (int)_selectDifficultyType; i > 0; i--) {
						if (detaiDatas[i - 1].status == WorkLiveDetailData.OpenStatus.Release
							|| detaiDatas[i - 1].status == WorkLiveDetailData.OpenStatus.Clear) {
							_selectDifficultyType = LiveDefine.INT_TO_LIVE_DEFFICULTY[i];
							break;
						} else if (i == 1) {
							for (var j = 0; j < DIFFICULTY_NUM - 1; j++) {
								if (detaiDatas[j].status == WorkLiveDetailData.OpenStatus.Release
									|| detaiDatas[j].status == WorkLiveDetailData.OpenStatus.Clear) {
									//下位を探してみる
									_selectDifficultyType = LiveDefine.INT_TO_LIVE_DEFFICULTY[(int)detaiDatas[j].GetDifficultyType()];
									break;
								}
							}
						}
					}
				}
			}
		}

		// 帰るときか、ライブがない時
		private void SetCloseDifficulty() {
			// Refreshes button images from the detail statuses like SetOpenDifficulty but never
			// changes the difficulty; with no live, every shown slot is empty.
			if (_isExistMasterPlus && _nowDataType == LiveSelectJacketManager.eDataType.MasterPlus) {// マスタープラス時はdifficultyボタン選択しない
				return;
			}
			if (_difficultyButtonList[DIFFICULTY_NUM-2].gameObject.activeSelf) {
				_difficultyButtonList[DIFFICULTY_NUM-2].gameObject.SetActive(false);
			}
			if (_selectLiveData == null) {
				for (var i = 0; i < DIFFICULTY_NUM - 1; ++i) {
					if (i == DIFFICULTY_NUM - 2 && (_nowDataType != LiveSelectJacketManager.eDataType.Event || !_isExistEventMasterPlus)) {
						continue;
					}
					SetDifficultyButtonImage(i, true);
				}
				return;
			}
			var detaiDatas = _selectLiveData.GetLiveDetailDataList();
			for (var i = 0; i < DIFFICULTY_NUM - 1; ++i) {
				if (i == DIFFICULTY_NUM - 2 && (_nowDataType != LiveSelectJacketManager.eDataType.Event || !_isExistEventMasterPlus)) {
					continue;
				}
				if (detaiDatas[i] == null || detaiDatas[i].status == WorkLiveDetailData.OpenStatus.None) {
					SetDifficultyButtonImage(i, true);
				} else {
					SetDifficultyButtonImage(i, false);
				}
			}
		}

		// 難易度から配置する数を取得
		private void SetDifficultyType(LiveDefine.eLiveDifficulty selectDifficulty, bool allInActiveFlag = false) {
			// Selects a difficulty, sets the rehearsal state for it, and moves the difficulty
			// animation onto it. It then swaps button visibility, hiding the new button under the
			// animation and showing the previous one. In the master plus list the difficulty is
			// forced to master plus and the buttons are left alone; allInActiveFlag, used for an
			// empty list, also leaves them alone.
			var orgType = (int)_selectDifficultyType;
			// MV counts as button number 6, so coming from MV shows button index 5 again.
			if (_preSelectDifficultyType == LiveDefine.eLiveDifficulty.MV) {
				orgType = 6;
			}
			var selectButton = (int)selectDifficulty;
			if (_nowDataType == LiveSelectJacketManager.eDataType.MasterPlus) {
				_selectDifficultyType = LiveDefine.eLiveDifficulty.MasterPlus;
			} else {
				_selectDifficultyType = selectDifficulty;
			}

			// For every difficulty except MV: allInActiveFlag stores the rehearsal backup and
			// turns rehearsal off. Without it, the rehearsal button is re-enabled only when no
			// animation runs and a non pinya request live is selected, and the backup is restored.
			var SetRehearsalButton = new System.Action<bool>((isRehearsal) => {
				if ( isRehearsal ){
					_bBackupRehearsalMode	= SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal;
					SetRehearsalButtonEnable( false );
					SetRehearsalMode( false );
				}
				else {
					if( !_isPlayingAnime && _selectLiveData != null && !LiveUtils.IsPinyaRequestLiveId((int)_selectLiveData.GetId())) {	// MV モードでもなく、コールバック中じゃないとき
						SetRehearsalButtonEnable( true );	// MVモードじゃない=>リハーサルも始められる
					}
					SetRehearsalMode( _bBackupRehearsalMode );
				}
			});
			int	defaultFrame	= 0;
			int	buttonFrame		= 0;
			bool	isMVSelect	= false;

			if (_selectDifficultyType == LiveDefine.eLiveDifficulty.Debut) {
				defaultFrame	= DIFFICULTY_ANIME_FRAME_DEBUT;
				buttonFrame		= DIFFICULTY_ANIME_FRAME_DEBUT;

				SetRehearsalButton.Invoke( allInActiveFlag );
			}
			else if (_selectDifficultyType == LiveDefine.eLiveDifficulty.Regular) {
				defaultFrame	= DIFFICULTY_ANIME_FRAME_REGULAR;
				buttonFrame		= DIFFICULTY_ANIME_FRAME_REGULAR;
				SetRehearsalButton.Invoke( allInActiveFlag );
			}
			else if (_selectDifficultyType == LiveDefine.eLiveDifficulty.Pro) {
				defaultFrame	= DIFFICULTY_ANIME_FRAME_PRO;
				buttonFrame		= DIFFICULTY_ANIME_FRAME_PRO;
				SetRehearsalButton.Invoke( allInActiveFlag );
			}
			else if (_selectDifficultyType == LiveDefine.eLiveDifficulty.Master) {
				defaultFrame	= DIFFICULTY_ANIME_FRAME_MASTER;
				buttonFrame		= DIFFICULTY_ANIME_FRAME_MASTER;
				SetRehearsalButton.Invoke( allInActiveFlag );
			}
			else if (_selectDifficultyType == LiveDefine.eLiveDifficulty.MasterPlus) {
				// Master plus pauses at frame 5 but uses slot 4's position.
				defaultFrame	= DIFFICULTY_ANIME_FRAME_MASTER_PLUS;
				buttonFrame		= DIFFICULTY_NUM - 2;
				SetRehearsalButton.Invoke( allInActiveFlag );
			}
			else {
				// MV uses button 6, frame 4 and slot 5's position, and turns rehearsal off after
				// saving the current state as the backup.
				selectButton	= 6;
				defaultFrame	= DIFFICULTY_ANIME_FRAME_MV;
				buttonFrame		= DIFFICULTY_NUM - 1;
				isMVSelect		= true;

				_bBackupRehearsalMode	= SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal;
				SetRehearsalButtonEnable( false );
				SetRehearsalMode( false );
			}

			// The animation sits at a fixed transform in the master plus list, at the shifted
			// position in the event master plus layout, and at the plain position otherwise.
			if( _nowDataType == LiveSelectJacketManager.eDataType.MasterPlus && _isExistMasterPlus ) {
				allInActiveFlag = true;
				SetDifficultyAnimation( defaultFrame, _masterPlusAnimeTransform.localPosition );
			}else if( _nowDataType == LiveSelectJacketManager.eDataType.Event && _isExistEventMasterPlus) {
				SetDifficultyAnimation( defaultFrame, _difficultyButtonInMasterPlusPos[ buttonFrame ], isMVSelect );
			}
			else {
				SetDifficultyAnimation( defaultFrame, _difficultyButtonPos[ buttonFrame ], isMVSelect );
			}
			_preSelectDifficultyType = _selectDifficultyType;
			if (allInActiveFlag) {
				return;
			}
			// Example: going from difficulty value 2 to value 3 hides button index 2 and shows
			// button index 1.
			_difficultyButtonList[selectButton - 1].gameObject.SetActive(false);
			_difficultyButtonList[orgType - 1].gameObject.SetActive(true);
		}

		/// <summary>
		/// Lays out the buttons for the music frame's state, but only when that state changed
		/// unless forced. Normal hides slot 4 and uses the plain positions, MasterPlus hides every
		/// button, and any other state shows all six at the shifted positions.
		/// </summary>
		private void SetDifficultyButtonPos(bool isForce = false) {
			if (!isForce && _liveSelectMusicFrameManager.preFrameState == _liveSelectMusicFrameManager.frameState) {
				return;
			}
			if (_liveSelectMusicFrameManager.frameState == LiveSelectMusicFrameManager.eFrameStatus.Normal) {
				var sp = 4;
				for (var i = 0; i < _difficultyButtonList.Count; ++i) {
					if (i == sp) {
						_difficultyButtonList[i].gameObject.SetActive(false);
					} else {
						_difficultyButtonList[i].gameObject.SetActive(true);
					}
					_difficultyButtonList[i].transform.localPosition = _difficultyButtonPos[i];
				}
			} else if (_liveSelectMusicFrameManager.frameState == LiveSelectMusicFrameManager.eFrameStatus.MasterPlus) {
				for (var i = 0; i < _difficultyButtonList.Count; ++i) {
					_difficultyButtonList[i].gameObject.SetActive(false);
				}
			} else {
				for (var i = 0; i < _difficultyButtonList.Count; ++i) {
					_difficultyButtonList[i].gameObject.SetActive(true);
					_difficultyButtonList[i].transform.localPosition = _difficultyButtonInMasterPlusPos[i];
				}
			}
		}

		/// <summary>
		/// Pushes the difficulty into TempData and the jacket manager and loads the matching detail
		/// into the music frame. MV switches the play mode to musicvideo and clears the detail;
		/// other difficulties restore normal play mode unless a tutorial mode is active. The event
		/// banner is rebuilt when the frame state changed.
		/// </summary>
		private void SetDifficultyData() {
			SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty = _selectDifficultyType;
			_liveSelectJacketManager.selectDifficulty = _selectDifficultyType;
			if (_selectLiveData == null) {
				_liveSelectMusicFrameManager.SetLiveDetailData(null, _nowDataType, _isExistEventMasterPlus);
				_liveStartButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0003);
				if (_liveSelectMusicFrameManager.preFrameState != _liveSelectMusicFrameManager.frameState) {
					SetEventBanner();
				}
				return;
			}
			if (_alreadyDownload) {
				_liveStartButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0003);
			}
			if (_selectDifficultyType == LiveDefine.eLiveDifficulty.MV) {
				SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.musicvideo;
				_selectLiveDetailData = null;
				_liveSelectMusicFrameManager.SetMVModeData(_selectLiveData, _nowDataType, _isExistEventMasterPlus);
			} else {
				if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode != TempData.LiveTempData.eLivePlayMode.tutorial_type_1 &&
				    SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode != TempData.LiveTempData.eLivePlayMode.tutorial_type_2) {
					SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.normal;
				}
				_selectLiveDetailData = WorkDataUtil.GetWorkLiveDetailDataFromLiveId(_selectLiveData.GetId(), _selectDifficultyType);
				_liveSelectMusicFrameManager.SetLiveDetailData(_selectLiveDetailData, _nowDataType, _isExistEventMasterPlus);
				SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId = _selectLiveDetailData.GetId();
			}
			if (_liveSelectMusicFrameManager.preFrameState != _liveSelectMusicFrameManager.frameState) {
				SetEventBanner();
			}
		}

		/// <summary>
		/// Shows the animation at the given position with the four typ layers paused at frame,
		/// plays the light animation, using the MV variant when mvFlag is set, and finally plays
		/// the root motion.
		/// </summary>
		private void SetDifficultyAnimation(int frame, Vector3 position, bool mvFlag = false) {
			_difficultyAnime.gameObject.SetActive(true);
			_difficultyAnime.gameObject.transform.localPosition = position;
			_difficultyAnime.SetMotionPause(frame, DIFFICULTY_ANIME_TYPE_NAME);
			_difficultyAnime.SetMotionPause(frame, DIFFICULTY_ANIME_STAR_NAME);
			_difficultyAnime.SetMotionPause(frame, DIFFICULTY_ANIME_ONPU_NAME);
			_difficultyAnime.SetMotionPause(frame, DIFFICULTY_ANIME_BUTTON_NAME);
			_difficultyAnime.SetMotion(DIFFICULTY_ANIME_LIGHT_NAME);

			if (mvFlag) {
				_difficultyAnime.Play(ANIME_NAME_MV);
				_difficultyAnime.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
			} else {
				_difficultyAnime.Play(ANIME_NAME_DIFFICULTY);
				_difficultyAnime.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
			}

			_difficultyAnime.SetMotion(DIFFICULTY_ANIME_ROOT_NAME);
			_difficultyAnime.Play(DIFFICULTY_ANIME_NAME);
		}

		/// <summary>
		/// Runs through the popup manager's _finishDownload callback. The master plus start rule is
		/// reapplied first. Once the sound file exists, the song counts as downloaded, the BGM
		/// gives way to the song preview, the ribbon is removed, and the ranking and reward buttons
		/// follow the usual rules.
		/// </summary>
		private void FinishMusicDownload() {
			if (_isExistMasterPlus && _nowDataType == LiveSelectJacketManager.eDataType.MasterPlus) {
				if ((int)WorkDataUtil.GetMasterPlusTicketCount() <= 0) {
					// マスタープラスチケットもリハーサルモードチケットも無くてダウンロードしていないとき
					if (SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal &&
					    (int)WorkDataUtil.GetRehearsalTicketCount() > 0) {
						_liveStartButton.isEnabled = true;
					} else if (!SingletonMonoBehaviour<ResourcesManager>.instance.ExistsSoundFile(string.Format(ASSET_MUSIC_NAME, _selectLiveData.GetMusicId()))) {
						_liveStartButton.isEnabled = true;
					} else {
						_liveStartButton.isEnabled = false;
					}
				}
			}

			// If the sound file is still missing, everything below is skipped and the view stays
			// in its undownloaded state.
			if (!SingletonMonoBehaviour<ResourcesManager>.instance.ExistsSoundFile(string.Format(ASSET_MUSIC_NAME, _selectLiveData.GetMusicId()))) {
				return;
			}
			_alreadyDownload = true;
			_isForcePlaySong = false;
			SingletonMonoBehaviour<AudioManager>.instance.StopBgm();
			SingletonMonoBehaviour<AudioManager>.instance.AddSongCueSheet(_selectLiveData.GetMusicId(), false);
			SingletonMonoBehaviour<AudioManager>.instance.PlaySongPreview(
				_selectLiveData.GetMusicSoundOffset(),
				_selectLiveData.GetMusicSoundLength(),
				SOUND_FADE_TIME,
				true
				);
			_liveSelectJacketManager.SetJacketDownloadRibbon(false);
			if (_selectLiveData.GetEventType() != WorkLiveData.EventType.One) {
                _rankingButton.isEnabled = true;
            } else {
                _rankingButton.isEnabled = false;
            }
			if (_selectDifficultyType == LiveDefine.eLiveDifficulty.MV) {
				_rankingButton.isEnabled = false;
				_rewardButton.isEnabled = false;
			} else {
				_rewardButton.isEnabled = true;
			}
			_liveStartButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0003);
		}

		/// <summary>
		/// MV has its own quality setting, so the icon follows the selected difficulty.
		/// </summary>
		private void SetQualityButtonImage() {
			LocalData.OptionData.eQualityType type;
			if (_selectDifficultyType == LiveDefine.eLiveDifficulty.MV) {
				type = SingletonMonoBehaviour<LocalData>.instance.option.mv_quality;
			} else {
				type = SingletonMonoBehaviour<LocalData>.instance.option.quality;
			}
			LiveUtils.SetQualityButtonSprite(_liveSwitchButtonIcon, _liveSwitchButtonText, type);
		}

		/// <summary>
		/// Sets the category label; a category without a case leaves it empty.
		/// </summary>
		private void SetCategoryButton(LiveSelectJacketManager.eDataType dataType) {
			var masterData = SingletonMonoBehaviour<MasterDataManager>.instance;
			var text = string.Empty;
			switch (dataType) {
				case LiveSelectJacketManager.eDataType.Normal:
					text = masterData.GetStaticText(StaticText.TextId.LiveSelect0019);
					break;
				case LiveSelectJacketManager.eDataType.Sp:
					text = masterData.GetStaticText(StaticText.TextId.LiveSelect0020);
					break;
				case LiveSelectJacketManager.eDataType.Event:
					text = masterData.GetStaticText(StaticText.TextId.LiveSelect0082);
					break;
				case LiveSelectJacketManager.eDataType.MasterPlus:
					text = masterData.masterString.GetText(MasterString.eCategory.LiveCommon,INDEX_STR_CATEGORY_MASTER_PLUS);
					break;
			}
			_liveCategoryButtonText.text = text;
			NGUISurpport.SetTextFormat(_liveCategoryButtonText,TextDefine.eFontSize.Size_20,TextDefine.eFontColor.White,TextDefine.eTextType.Pink_Button);
		}

		private void SetFilterButton(LiveDefine.eLiveSelectFliterType filterType) {
			var masterData = SingletonMonoBehaviour<MasterDataManager>.instance;
			var text = string.Empty;
			switch (filterType) {
				case LiveDefine.eLiveSelectFliterType.AllType:
					text = masterData.GetStaticText(StaticText.TextId.LiveSelect0121);
					break;
				case LiveDefine.eLiveSelectFliterType.CuteType:
					text = masterData.GetStaticText(StaticText.TextId.LiveSelect0122);
					break;
				case LiveDefine.eLiveSelectFliterType.CoolType:
					text = masterData.GetStaticText(StaticText.TextId.LiveSelect0123);
					break;
				case LiveDefine.eLiveSelectFliterType.PassionType:
					text = masterData.GetStaticText(StaticText.TextId.LiveSelect0124);
					break;
				case LiveDefine.eLiveSelectFliterType.NotClear:
					text = masterData.GetStaticText(StaticText.TextId.LiveSelect0125);
					break;
				case LiveDefine.eLiveSelectFliterType.NotScoreS:
					text = masterData.GetStaticText(StaticText.TextId.LiveSelect0126);
					break;
				case LiveDefine.eLiveSelectFliterType.NotComboS:
					text = masterData.GetStaticText(StaticText.TextId.LiveSelect0127);
					break;
				case LiveDefine.eLiveSelectFliterType.NotClearS:
					text = masterData.GetStaticText(StaticText.TextId.LiveSelect0128);
					break;
				case LiveDefine.eLiveSelectFliterType.All:
					text = masterData.GetStaticText(StaticText.TextId.LiveSelect0129);
					break;
			}
			_liveFilterButtonText.text = text;

		}

		/// <summary>
		/// Sets every button collider at once. Difficulty colliders change only for enabled
		/// buttons, so empty slots stay unclickable when input is unlocked.
		/// </summary>
		private void SetButtonEnable(bool enabled) {
			_liveCategoryButtonColider.enabled = enabled;
			_liveFilterButtonColider.enabled = enabled;
			_liveSwitchButtonCollider.enabled = enabled;
			_rewardButtonCollider.enabled = enabled;
			_rankingButtonCollider.enabled = enabled;
			_musicInfoButtonCollider.enabled = enabled;
			_prpButtonCollider.enabled = enabled;
			_liveStartButtonCollider.enabled = enabled;
			_rehearsalButtonCollider.enabled = enabled;
			_eventTopButtonCollider.enabled = enabled;
			_liveSelectMusicFrameManager.SetMasterPlusDetailButtonCollider(enabled);
			for (var i = 0; i < _difficultyButtonColliderList.Count; ++i) {
				if (_difficultyButtonList[i].isEnabled) {
					_difficultyButtonColliderList[i].enabled = enabled;
				}

			}
		}

		/// <summary>
		/// Shared input gate: true while a popup is open, a category change or scene change is
		/// running, the stamina heal is showing or the jacket list is auto scrolling.
		/// </summary>
		private bool IsNotPushButton() {
			if (_popupManager.IsOpen() || _isPlayingAnime || _isChangeScene || _isActiveStaminaPopup || _liveSelectJacketManager.IsAutoScroll()) {
				return true;
			} else {
				return false;
			}
		}

		// スタミナ回復演出画面を閉じた時
		// スタミナ回復演出中もウィジットが閉じれないように
		private void CloseStaminaPopup(){
			// A successful heal sets _checkHealStamina; the start is then retried as a callback
			// pass with backFromMultiStamina, so neither stamina popup opens again.
			_isActiveStaminaPopup = false;
			if( SingletonMonoBehaviour<TempData>.instance.liveTemp._checkHealStamina ){	//	スタミナ増減ウィジットでの回復成功時
				SingletonMonoBehaviour<TempData>.instance.liveTemp._checkHealStamina	= false;
				PushLiveStartButton(true,true);
			}
		}
		
		private void OpenStaminaPopup(){
			_staminaHealClass.Open(ShopHealStaminaSequence.eMode.FINISH_DIRECT_USE_ITEM, CloseStaminaPopup);
		}

		public override void PrepareEndView() {
			// The scene change is marked first, so input and jacket callbacks are ignored during
			// the out animation; FinishSceneOutAnime ends the view when it completes.
			_isChangeScene = true;
			_viewInOutAnime.PlayOutAnimation(true);
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneOutAnimation();
		}

		private void FinishSceneOutAnime() {
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.EndView();
		}

		private void ConnectError(Cute.NetworkTask.ResultCode error)
		{
		}

		public void OnClickNoticeButton()
		{
			// The flag is toggled before the request is sent, and CallbuckConnectPush stores it
			// once the connection calls back.
			_isNoticeGuerrilla = !_isNoticeGuerrilla;
			StartConnectPush();
		}


		public void StartConnectPush() {
			OptionTask task = new OptionTask();
			task.SetParameter(_isNoticeGuerrilla);
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbuckConnectPush));
		}

		/// <summary>
		/// The result code is not read; the option is saved and the buttons refreshed whenever this
		/// callback runs.
		/// </summary>
		private void CallbuckConnectPush(Cute.NetworkTask.ResultCode error) {
			SingletonMonoBehaviour<LocalData>.instance.option.isNoticeGuerrilla = _isNoticeGuerrilla;
			SingletonMonoBehaviour<LocalData>.instance.option.Save();
			SetGuerrillaButton(_isNoticeGuerrilla);
		}
		
		private void SetGuerrillaButton(bool isNotice) {
			if (isNotice) {
				_noticeGuerrillaOnButton.gameObject.SetActive(true);
				_noticeGuerrillaOffButton.gameObject.SetActive(false);
			} else {
				_noticeGuerrillaOnButton.gameObject.SetActive(false);
				_noticeGuerrillaOffButton.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Shows the running guerrilla schedule with the time left until its end, otherwise the
		/// next one with the time left until its start, otherwise hides the frame. setActiveFlag
		/// only decides whether the frame is re-shown, so Update can refresh the texts without
		/// showing a frame that SetCampaignDataActive hid.
		/// </summary>
		private void UpdateGuerrillaInfo(bool setActiveFlag) {
			var scheduleData = SingletonMonoBehaviour<WorkDataManager>.instance.scheduleData;
			// ゲリラライブイベント中
			var scheduleActiveData = scheduleData.GetActiveSchedule(WorkScheduleData.eScheduleType.Guerrilla);
			if (scheduleActiveData != null) {
				if (setActiveFlag) {
					// 再表示する
					_guerrillaFrame.gameObject.SetActive(true);
				}
				_guerrillaFrame.spriteName = NOW_GUERRILLA_FRAME_NAME;
				_textGuerrillaMain.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0086);
				_textGuerrillaTime.text = TimeUtil.GetRestTimeStringDetail(scheduleActiveData.endStamp);
			} else {
				var scheduleNextData = scheduleData.GetNextSchedule(WorkScheduleData.eScheduleType.Guerrilla);
				if (scheduleNextData != null) {
					if (setActiveFlag) {
						// ゲリラライブイベントの開始前なら表示する
						_guerrillaFrame.gameObject.SetActive(true);
					}
					_guerrillaFrame.spriteName = BY_GUERRILLA_FRAME_NAME;
					_textGuerrillaMain.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0087);
					_textGuerrillaTime.text = TimeUtil.GetRestTimeStringDetail(scheduleNextData.startStamp);
				} else {
					_guerrillaFrame.gameObject.SetActive(false);
				}
			}

		}

		/// <summary>
		/// Shows or hides the guerrilla frame, the daily bonus icon and the campaign icon together;
		/// showing rebuilds them from current data.
		/// </summary>
		private void SetCampaignDataActive(bool isActive) {
			if (isActive) {
				// ゲリラライブとデイリーボーナスは、イベントアイコンよりもマスタープラスの時は出るように
				UpdateGuerrillaInfo(true);
				SetEventSprite();
				_liveSelectMusicFrameManager.SetCampaignIconActive(true);
			} else {
				_guerrillaFrame.gameObject.SetActive(false);
				_eventBonusTexture.gameObject.SetActive(false);
				_liveSelectMusicFrameManager.SetCampaignIconActive(false);
			
			}
		}
		/// <summary>
		/// Guards run in order: tutorial, stamina heal, pinya request, downloads, open popup (which
		/// is closed instead of leaving), then locked view change, scene change or tutorial_type_2.
		/// Only when none applies does the cancel sound play and the view change to Home.
		/// </summary>
		public override void OnPushOsBackKey() {
			if (_isTutorial) {
				return;
			}

			if (_isActiveStaminaPopup) {
				// スタミナ回復ウィジット表示中
				return;
			}

			// ピニャリクエスト中
			TempData.LiveTempData liveTempData	= SingletonMonoBehaviour<TempData>.instance.liveTemp;
			if( liveTempData._isPinyaRandomSelect || _popupManager.IsPinyaRequestLotConnect() ) {
				return;
			}

			if( _popupManager.isDownloading() || SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.IsLoading()==true ) {
				// ポップアップウィンドウ処理中
				return;
			}
			if( _popupManager.IsOpen() == true ) {
				_popupManager.Close(true);
				return;
			}

			if (SingletonMonoBehaviour<LiveSelectSceneManager>.instance.isEnableChangeView == false ||
			    _isChangeScene == true ||
			    SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2) {
				return;
			}
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home, false);
		}

		/// <summary>
		/// With a cleared mission, the reward popup is shown with the callback for its close
		/// button, and the flag is cleared so it shows once; otherwise the callback runs at once.
		/// </summary>
		private void CheckMissionReward(System.Action pushCloseButtonCallback = null)
		{
			if (SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear == true)
			{
				SingletonMonoBehaviour<MissionReward>.instance.SetRewardPopupData();
				SingletonMonoBehaviour<MissionReward>.instance.SetOnCloseButtonCallback(pushCloseButtonCallback);

				SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear = false;
			}
			else
			{
				if (pushCloseButtonCallback != null)
				{
					pushCloseButtonCallback();
				}
			}
		}

		/// <summary>
		/// Plays the out animation unless the info is already out; isForce replays it, as
		/// PushPrpPlate does when leaving the master plus list.
		/// </summary>
		public void PlayEventItemOutAnime(bool isForce = false){
			if (_eventItemPosState == eEventItemObjPosStatus.Out && !isForce) {
				return;
			}
			_eventItemPosState = eEventItemObjPosStatus.Out;
			_eventItemInfoInOutAnime.PlayOutAnimation(true);
		}

		/// <summary>
		/// Counterpart of PlayEventItemOutAnime; PushPrpPlate forces it when entering the master
		/// plus list.
		/// </summary>
		public void PlayEventItemInAnime(bool isForce = false){
			if (_eventItemPosState == eEventItemObjPosStatus.In && !isForce) {
				return;
			}
			_eventItemPosState = eEventItemObjPosStatus.In;
			_eventItemInfoInOutAnime.PlayInAnimation(true);
		}
    }

}
