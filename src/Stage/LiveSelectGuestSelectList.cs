/*
 * Drives the live-select screen where the player picks a guest supporter card, from fetching the
 * supporter list to handing the chosen supporter on to party selection. AddLoadResource either
 * reuses a cached supporter list or fetches one over the network; both paths reach OnEndConnect,
 * which queues card and emblem downloads in LoadData. When FinishLoad runs, Init builds the
 * plates, sorts the list and binds data, or ReCreate rebinds the existing plates after a reload.
 * The supporter list and reload counters live in TempData.instance.liveTemp and are shared with
 * LiveUtils. Update alternates every plate between two display types with a timed cross-fade, and
 * the _isReload flag suspends that loop and the scroll callbacks while the list is being replaced.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using static Stage.LocalData;

#pragma warning disable 1591
namespace Stage
{
	// ゲストキャラカード選択画面
	public class LiveSelectGuestSelectList : LiveSelectViewBase {

		/// <summary>
		/// Offset added to sortIndex in ExecuteSort so that cards without the selected attribute
		/// sort after every matching card.
		/// </summary>
		public const int		MAX_PLAYER			= 20;
		public const int		PLATE_SPASE			= 3;
		public const int		PLATE_SIZE_HIGHT	= 117;
		private const float		TUTORIAL_BUTTON_OFFSET	= 61f;
		/// <summary>
		/// Delay in seconds before ReCreate runs after a reload finishes loading.
		/// </summary>
		private const float		WAIT_TIME_RELOAD	= 0.1f;
		/// <summary>
		/// Delay in seconds used twice: before PreparedSceneStart after the first load, and before
		/// LocalReload while the connecting plate is shown.
		/// </summary>
		private const float		WAIT_TIME_LOCAL_RELOAD = 0.5f;
		
		//================================================================================
		// 定数宣言
		//================================================================================
		private const string CARD_NAME = "Card/{0}/card/card_{0}_s";
		/// <summary>
		/// Number of plates Create builds when there are at least this many supporters; the wrap
		/// content recycles them while scrolling.
		/// </summary>
		public const int PLATE_NUMBER = 6;
		/// <summary>
		/// With PLATE_NUMBER at 6 this is 4; below this many supporters, Create builds a fixed 3
		/// plates and scrolling is turned off.
		/// </summary>
		public const int SCROLL_NUMBER = PLATE_NUMBER - 2;
		/// <summary>
		/// Seconds each display type stays on screen before Update starts a cross-fade.
		/// </summary>
		private const float	DISPLAY_CHANGE_TIME = 3f;
		/// <summary>
		/// Length in seconds of the cross-fade between the two plate display types.
		/// </summary>
		private const float DISPLAY_FADE_TIME = 0.5f;
		/// <summary>
		/// Fade time passed to PlaySongPreview when the song preview starts in Init.
		/// </summary>
		private const int SOUND_FADE_TIME = 1000;
		private const StaticText.TextId STATIC_TEXT_TITLE_BAR_MAIN = StaticText.TextId.LiveSelect0003;		// タイトルバーメイン(ゲストカードのレベルを強化したいキャラカードを選択してください。)
		private const StaticText.TextId STATIC_TEXT_TITLE_BAR_EXPLAIN = StaticText.TextId.LiveSelect0004;	// タイトルバーの説明
		private const StaticText.TextId STATIC_TEXT_TITLE_BAR_EXPLAIN_REHEARSAL = StaticText.TextId.LiveSelect0113;	// タイトルバーの説明(プレビューモード用)
		private const StaticText.TextId STATIC_TEXT_SORT_LIFE		= StaticText.TextId.Common0083;	// HP
		private const StaticText.TextId STATIC_TEXT_SORT_APPEAL		= StaticText.TextId.Common0084;	// 総合力
		private const StaticText.TextId STATIC_TEXT_SORT_VOCAL		= StaticText.TextId.Common0085;	// Vocal
		private const StaticText.TextId STATIC_TEXT_SORT_VISUAL 	= StaticText.TextId.Common0086;	// Visual
		private const StaticText.TextId STATIC_TEXT_SORT_DANCE		= StaticText.TextId.Common0087;	// Dance
		private const StaticText.TextId STATIC_TEXT_SORT_STAR_RANK	= StaticText.TextId.Common0147;	// スターランク
		private const StaticText.TextId STATIC_TEXT_ERROR_TITLE =  StaticText.TextId.ServerError9997;	// エラー
		private const StaticText.TextId STATIC_TEXT_ERROR_EXPLAIN =  StaticText.TextId.System0046;		// 通信エラー
		
		private readonly Vector3 SORT_BUTTON_OLD_POSITION = new Vector3(284f,263f, 0f);
		//================================================================================
		// 変数宣言
		//================================================================================
		private struct PrefabPlates{
			/// <summary>
			/// The plate instance; its local y position decides its order in SetInitializeData.
			/// </summary>
			public GameObject plateObj;
			public LiveSelectGuestSelectPlate plateClass;
		}

		[SerializeField] private UIScrollView _scrollView;					// Scroll View
		[SerializeField] private UIWrapContent _wrapContent;				// WrapContent
		[SerializeField] private GameObject _guestSelectPlate;				// プレート
		[SerializeField] private WrapScrollBar _wrapScrollBar;				// スクロールバー
		[SerializeField] private StageButton2D _sortButton;					// ソートボタン
		[SerializeField] private UILabel _sortButtonText;					// ソートボタン(テキスト)
		[SerializeField] private StageButton2D _reloadGuestsButton;			// サポーター更新ボタン
		[SerializeField] private StageButton2D _liveSwitchButton;			// ライブ設定切替ボタン
		[SerializeField] private UISprite _liveSwitchButtonIcon;			// ライブ設定切替ボタン(アイコン)
		[SerializeField] private UISprite _liveSwitchButtonText;			// ライブ設定切替ボタン(テキスト)
		[SerializeField] private LiveSelectGuestPopupManager _popupManager;	// ポップアップ管理スクリプト
		[SerializeField] private ViewInOutAnime _viewInOutAnime;			// 画面アニメーション
		[SerializeField] private GameObject _tutorialObject;				// チュートリアルオブジェクト(プレハブ)
		[SerializeField] private UIAnchor _upAnchor;
		/// <summary>
		/// Card textures keyed by card id, so supporters that share a card share one texture.
		/// </summary>
		private Dictionary<int, Texture2D> _textureList;					// テクスチャ・リスト
		/// <summary>
		/// Plates built by Create; SetInitializeData re-sorts it so index 0 is the topmost plate.
		/// </summary>
		private List<PrefabPlates> _prefabPlates;							// プレートのリスト
		/// <summary>
		/// Supporter list that ExecuteSort reorders and that plates and PushPlate index into by
		/// their index value.
		/// </summary>
		private List<TempData.LiveTempData.SupporterInfo> _supporterList;	// サポーター・リスト
		/// <summary>
		/// Reused for every card in GetUpParameter; SetParam overwrites it before the bonuses are
		/// added.
		/// </summary>
		private LiveCharacterParam _characterParam;							// キャラクターの情報
		/// <summary>
		/// Song whose type and attribute drive the bonus in GetUpParameter and whose background and
		/// music Init and SetBg use.
		/// </summary>
		private WorkLiveData.LiveData _selectLiveData;						// 選択した楽曲データ
		private LiveSelectGuestTutorial _tutorialClass;						// チュートリアルスクリプト
		/// <summary>
		/// Set at the end of Init; Update does nothing until then.
		/// </summary>
		private bool _isInit;				// Listが初期化されたか
		private bool _isSceneOutAnime;		// SceneOutならTrue
		/// <summary>
		/// True while Update is cross-fading; false while it counts toward the next change.
		/// </summary>
		private bool _fadeFlag;				// のフェードが有効か？
		/// <summary>
		/// Seconds accumulated toward DISPLAY_CHANGE_TIME.
		/// </summary>
		private float _displayChangeTime;	// 表示の切替え時間
		/// <summary>
		/// Seconds accumulated toward DISPLAY_FADE_TIME during a fade.
		/// </summary>
		private float _displayFadeTime;		// 表示の切替えの時間
		/// <summary>
		/// Set when the supporter list is still empty after a fetch; StartViewProcess then shows an
		/// error popup and PrepareEndView skips the out-animation.
		/// </summary>
		private bool _isError;				// ネットワークエラーがあったならTrue
		/// <summary>
		/// True from the reload button press until ReCreate finishes; Update, the wrap content
		/// callback, the reload button and the OS back key all check it.
		/// </summary>
		private bool _isReload;				// リロード中ならTrue

		//================================================================================
		// 初期化
		//================================================================================
		private void Awake()
		{
			// The anchor is placed against the scene's main camera and the live-select base
			// object.
			_upAnchor.uiCamera = SceneManager.instance.mainCamera;
			_upAnchor.container = LiveSelectSceneManager.instance.GetBaseObject();
			
			// Reload support is read once per screen and stored globally; SetReloadButtonEnable
			// and PushSurpporterReloadButton read it back.
			GameDefine.GUEST_SELECT_RELOAD_ENABLE = LiveUtils.IsGuestReloadEnabled() ;
			if ( GameDefine.GUEST_SELECT_RELOAD_ENABLE == true)
			{
				TempData.instance.liveTemp.guestReloadCurrentCount = 0 ;
				TempData.instance.liveTemp._surpporterListCache.Clear() ;
			}
			// Cleared on each entry so that only a reload made on this screen fills it, from
			// ResetTableViewDataSource.
			TempData.instance.liveTemp._lastDisplaySurpporterList.Clear(); 
			// The local reload count carries over only when the player comes back to the same
			// live; it is reset if no live was recorded yet (id 0) or the live id changed.
			if( TempData.instance.liveTemp._currentHoldLiveId == 0 
			||  TempData.instance.liveTemp._currentHoldLiveId != TempData.instance.liveTemp._liveId )
			{
				TempData.instance.liveTemp._guestLoalReloadCount = 0; 
			}
			// Records the current live so that the next Awake can tell whether the live changed.
			TempData.instance.liveTemp._currentHoldLiveId = TempData.instance.liveTemp._liveId; 
		}
		//================================================================================
		// 初期化
		//================================================================================
		private void Start()
		{
			// Prepares the in/out animation before StartViewProcess plays it.
			_viewInOutAnime.Init(false, true);
		}
		
		//================================================================================
		// データロード登録処理
		//================================================================================
		public override void AddLoadResource()
		{
			// Cleared before each load so that a result from an earlier visit does not show the
			// error popup again.
			_isError = false;
			TempData.LiveTempData liveTempData = TempData.instance.liveTemp;
			// チュートリアルの場合
			if(liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2){
				// In the tutorial the tutorial prefab is parented under this view at unit scale
				// and given guest data, and the reload, live switch and sort buttons are hidden.
				GameObject g = GameObject.Instantiate(_tutorialObject);
				g.transform.parent = gameObject.transform;
				g.transform.localScale = Vector3.one;
				_tutorialClass = g.GetComponent<LiveSelectGuestTutorial>();
				_tutorialClass.Init();
				_tutorialClass.SetGuestData();
				_reloadGuestsButton.gameObject.SetActive(false);
				_liveSwitchButton.gameObject.SetActive(false);			// チュートリアルの時は表示しない
				SetReloadButtonEnable(false);
				_liveSwitchButton.gameObject.SetActive(false);
				_sortButton.gameObject.SetActive(false);
			}
			else
			{
				// Outside the tutorial the reload button follows the setting read in Awake; hiding
				// it also moves the sort button to a fixed position.
				SetReloadButtonEnable(GameDefine.GUEST_SELECT_RELOAD_ENABLE) ;
			}
			// For a random song selection the song's backgrounds, audio and score are queued here
			// too, so that Init can start the preview and SetBg can use the textures.
			if( (bool)liveTempData._isPinyaRandomSelect == true) {
				// 楽曲データの取得
				WorkLiveData.LiveData workdata = WorkDataManager.instance.liveData.dicitionary[(int)TempData.instance.liveTemp._liveId];
				// The song's own background is the default; while a live season is active and this
				// is not the tutorial, the season replacement table can swap it.
				int bgId = (int)workdata.GetLiveBg();
				
				MasterLiveSeasonData.LiveSeasonData seasonData = MasterDataManager.instance.masterLiveSeasonData.GetNowLiveSeasonData();
				if(seasonData != null && TempData.instance.liveTemp._playMode != TempData.LiveTempData.eLivePlayMode.tutorial_type_2) {
					bgId = MasterDataManager.instance.masterLiveBgReplace.GetLiveBg((int)seasonData.id, (int)workdata.GetId(),(int)workdata.GetLiveBg());
				}
				if( liveTempData._isRehearsal == true)
				{
					// A rehearsal always queues background 0, which SetBg also reads in that case.
					LiveSelectSceneManager.instance.AddLoadDataWithCreateTexture(LiveSelectDownloadManager.eTextureType.Live_Bg, 0);
				}
				else{
					LiveSelectSceneManager.instance.AddLoadDataWithCreateTexture(LiveSelectDownloadManager.eTextureType.Live_Bg, bgId);
				}
				LiveSelectSceneManager.instance.AddLoadDataWithCreateTexture(LiveSelectDownloadManager.eTextureType.Live_Sub_Bg, (int)workdata.GetCyalume());
				// The music id is padded to four digits (id 7 gives l/song_0007.acb) and the live
				// id to three digits for the score file.
				LiveSelectDownloadManager.instance.AddLoadData(string.Format("l/song_{0:D4}.acb", workdata.GetMusicId()));
				
                LiveSelectDownloadManager.instance.AddLoadData(string.Format("musicscores_m{0:D3}.bdb", workdata.GetId()));
			}
			
			
			// A supporter list already held in TempData is reused without a network call, which
			// takes the same path as a successful fetch.
			if(liveTempData._supporterList.Count > 0) {
				OnEndConnect(Cute.NetworkTask.ResultCode.Success);
			}else{
				StartCoroutine("StartConnect");
			}
		}
		//================================================================================
		// 下画面通信処理
		//================================================================================
		public System.Collections.IEnumerator StartConnect() {
			// SetParameter(false) marks a normal fetch; UpdateConnect passes true for a reload.
			LiveFriendListTask task = new LiveFriendListTask();
			task.SetParameter(false);
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnEndConnect, ConnectError));
		}
		//================================================================================
		// 通信終了処理
		//================================================================================
		public void OnEndConnect(Cute.NetworkTask.ResultCode error) {
			// Any result code is treated alike; only an empty supporter list marks the screen as
			// failed, and loading continues either way so that the scene can still start.
			if(TempData.instance.liveTemp._supporterList.Count == 0) {
				_isError = true;
			}
			
			// Card and emblem downloads are queued even after an error; with an empty list, only
			// the scene load itself is started.
			LoadData();
		}

		//================================================================================
		// 下画面通信処理
		//================================================================================
		public System.Collections.IEnumerator UpdateConnect() {
			// Reload variant of StartConnect; it finishes through OnEndReload and then follows the
			// same path as the first fetch.
			LiveFriendListTask task = new LiveFriendListTask();
			task.SetParameter(true);
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnEndReload, ConnectError));
		}
		//================================================================================
		// リロード終了処理
		//================================================================================
		public void OnEndReload(Cute.NetworkTask.ResultCode error) {
			// Because _isReload is still true, the FinishLoad reached after this load goes to
			// ReCreate instead of Init.
			OnEndConnect(error);
		}
		//================================================================================
		// 使用カード画像を指定して読み込み追加
		//================================================================================
		private void LoadData() {
			// Several supporters can use the same card, so bundle names are de-duplicated; card id
			// 100001 becomes card_100001_s.unity3d.
			List<string> LoadList = new List<string>();
			
			TempData.LiveTempData liveTempData = TempData.instance.liveTemp;
			EmblemDownloadManager emblemDownloadManager = EmblemDownloadManager.instance;
			// Emblems are registered per supporter at the small icon size, after prepareLoad for
			// that size.
			emblemDownloadManager.prepareLoad(EmblemDefine.IconSize.Size_S);
			for (int i = 0; i < liveTempData._supporterList.Count; i++) {
				string LoadString = string.Format("card_{0:D6}_s.unity3d", liveTempData._supporterList[i].cardData.GetCardId());
				if (!LoadList.Contains(LoadString)) {
					LoadList.Add(LoadString);
				}
				emblemDownloadManager.AddLoadEmblem((int)liveTempData._supporterList[i].emblemId, EmblemDefine.IconSize.Size_S);
			}
			
			for (int i = 0; i < LoadList.Count; i++) {
				LiveSelectSceneManager.instance.AddLoadData(LoadList[i]);
			}
			// Starts the scene manager's load of the queued bundles.
			LiveSelectSceneManager.instance.LoadData();
		}
		
		//================================================================================
		// 通信失敗時の処理
		//================================================================================
		private void ConnectError(Cute.NetworkTask.ResultCode error) {
		}
		
		//================================================================================
		// 読み込んだデータを保存
		//================================================================================
		public override void FinishLoad() {
			// During a reload the old textures are dropped and ReCreate rebinds after a short
			// delay; the first load instead builds everything in Init and then starts the scene.
			if(_isReload) {
				_textureList.Clear();
				NGUISurpport.Timer(this, WAIT_TIME_RELOAD, ReCreate);
			}else{
				Init();
				NGUISurpport.Timer( this, WAIT_TIME_LOCAL_RELOAD, LiveSelectSceneManager.instance.PreparedSceneStart);
			}
		}
		//================================================================================
		// Sceneアニメーション開始
		//================================================================================
		public override void StartViewProcess()
		{
			// Turning the object off and on again fires OnDisable/OnEnable on it and its children
			// before the in-animation plays.
			gameObject.SetActive(false);
			gameObject.SetActive(true);
			_viewInOutAnime.PlayInAnimation(true);
			
			
			
			SceneManager sceneManager = SceneManager.instance;
			sceneManager.PlayTitleBarSceneInAnimation();
			// A failed fetch shows an error popup whose return button ends the scene-in and goes
			// back to the song list.
			if(_isError) {
				MasterDataManager masterData = MasterDataManager.instance;
				string errorTitle = masterData.GetStaticText(STATIC_TEXT_ERROR_TITLE);
				string errorExplain = masterData.GetStaticText(STATIC_TEXT_ERROR_EXPLAIN);
				sceneManager.OpenErrorPopup(errorTitle, errorExplain, Popup.eButtonType.RETURN, null, delegate {
					LiveSelectSceneManager liveSceneManager = LiveSelectSceneManager.instance;
					liveSceneManager.FinishSceneInAnime();	// シーンインアニメーション
					liveSceneManager.ChangeView(LiveSelectSceneManager.eViewId.Live_Select);
				}, true);
			}
		}

		//================================================================================
		// 使用カード画像を指定して読み込み追加
		//================================================================================
		private void LoadCardTexture(ref List<TempData.LiveTempData.SupporterInfo> supporterList) {
			// Called again on reload, so old entries are cleared before the textures for the
			// current list are loaded.
			if( _textureList.Count > 0 ) {
				_textureList.Clear();
			}
			
			ResourcesManager resourcesManager = ResourcesManager.instance;
			for (int i = 0; i < supporterList.Count; i++) {
				// One texture is loaded per distinct card id; two supporters holding the same card
				// share one entry.
				if (!_textureList.ContainsKey((int)supporterList[i].cardData.GetCardId())) {
					Texture2D texture = resourcesManager.LoadObject(String.Format(CARD_NAME, supporterList[i].cardData.GetCardId())) as Texture2D;
					_textureList.Add((int)supporterList[i].cardData.GetCardId(), texture);
				}
			}
		}
		//================================================================================
		// 初期化
		//================================================================================
		private void Init() {
			// The texture dictionary is created here, so LoadCardTexture and ReCreate depend on
			// Init having run first.
			_textureList = new Dictionary<int, Texture2D>();
			List<TempData.LiveTempData.SupporterInfo> supporterList = TempData.instance.liveTemp._supporterList;
			
			// The list passed by ref is the TempData list itself, and _supporterList later points
			// at the same list object.
			LoadCardTexture(ref supporterList);		// カードの情報を読み込む
			//テクスチャの読込
			SetQualityButtonImage();				// 画像状態ボタンの読み込み
			
			// Everything ExecuteSort and GetUpParameter read (_characterParam, _selectLiveData,
			// _supporterList, popup manager) must be set before Create, which sorts and binds the
			// plates.
			_characterParam = new LiveCharacterParam();
			
			WorkLiveData liveData = WorkDataManager.instance.liveData;
			TempData.LiveTempData _tempData = TempData.instance.liveTemp;
			_selectLiveData = liveData.dicitionary[(int)_tempData._liveId];
			
			_supporterList = supporterList;
			// The popup manager is initialised before Create because ExecuteSort reads its
			// selected sort parameter and attribute.
			_popupManager.Init();
			// Confirming the sort popup calls PushDecideSortButton by name through this delegate.
			EventDelegate eventDelegate = new EventDelegate(this, "PushDecideSortButton");
			_popupManager.SetCallBackDecideButton(eventDelegate);
			_popupManager.scrollView = _scrollView;
			_prefabPlates = new List<PrefabPlates>();
			SetTitleBarData();
			// Builds the plates, sorts the list and binds the first data.
			Create();
			//ビューアニメが終了した時に呼ばれるメソッドを登録
			EventDelegate ed = new EventDelegate(this, "FinshSceneInAnimation");
			_viewInOutAnime.SetInCallBack(ed);
			//ビューアニメが終了した時に呼ばれるメソッドを登録
			ed = new EventDelegate(this, "FinishSceneOutAnime");
			_viewInOutAnime.SetOutCallBack(ed);
			
			//プレビューの場合
			if((bool)TempData.instance.liveTemp._isPinyaRandomSelect == true){
				// For a random song selection the title bar and footer are disabled and the song
				// preview starts, unless that song is already playing, so an existing preview is
				// not restarted.
				SceneManager.instance.SetTitleBarButtonEnable(false, true);
				SceneManager.instance.SetFooterAllDisable();
				TempData.LiveTempData tempData = TempData.instance.liveTemp;
				WorkLiveData workLiveData = WorkDataManager.instance.liveData;
				WorkLiveData.LiveData soubgm = workLiveData.dicitionary[(int)tempData._liveId];
				_selectLiveData = soubgm;
				if( AudioManager.instance.IsMatchPlayingSongName((int)_selectLiveData.GetMusicId()) == false) {
					AudioManager.instance.StopBgm();
					AudioManager.instance.StopSong();
					AudioManager.instance.AddSongCueSheet((int)_selectLiveData.GetMusicId() , false);
					AudioManager.instance.PlaySongPreview((int)_selectLiveData.GetMusicSoundOffset(), (int)_selectLiveData.GetMusicSoundLength(),SOUND_FADE_TIME, true);
				}
				SetBg();
			}
			else if(_tempData._playMode != TempData.LiveTempData.eLivePlayMode.tutorial_type_2){
				// Ordinary play enables the back button and footer; the tutorial leaves them as
				// they were.
				SceneManager.instance.SetTitleBarBackButtonActive(true);
				SceneManager.instance.SetFooterAllEnable();
			}
			// Resetting the timers here makes the first cross-fade start DISPLAY_CHANGE_TIME
			// seconds after Init.
			_isInit = true;
			_isSceneOutAnime = false;
			_fadeFlag = false;
			_displayChangeTime = 0f;
			_displayFadeTime = 0f;
			
		}
		//================================================================================
		// プレートの生成
		//================================================================================
		public void Create() {
			// Plate count: 10 supporters give 6 plates, 5 supporters give 5, and 2 supporters give
			// 3, the extra plates being hidden by SetInitializeData.
			int count = PLATE_NUMBER;
			List<TempData.LiveTempData.SupporterInfo> supporterList = TempData.instance.liveTemp._supporterList;
			if (supporterList.Count < PLATE_NUMBER){
				if(supporterList.Count < SCROLL_NUMBER){
					count = 3; //プレートは2枚は表示したいので、数を増やす
				}else{
					count = supporterList.Count;
				}
			}
			
			// Each plate opens party selection when tapped or when its card icon is clicked, and
			// opens card info on a long press of the icon.
			for (int i = 0; i < count; i++) {
				GameObject prefab = GameObject.Instantiate(_guestSelectPlate);
				prefab.SetActive(true);
				prefab.transform.SetParent(_wrapContent.transform);
				
				LiveSelectGuestSelectPlate liveSelectPlate = prefab.GetComponent<LiveSelectGuestSelectPlate>();
				liveSelectPlate.Init();
				liveSelectPlate.SetDisplayType(LiveSelectGuestSelectPlate.eDisplayType.leaderSkill) ;
				// The plate is stored as the delegate's first parameter so that PushPlate receives
				// the plate that was tapped.
				EventDelegate pushPlateEvent = new EventDelegate(this, "PushPlate");
				pushPlateEvent.parameters[0].value = liveSelectPlate ;
				liveSelectPlate.SetCallBackFunc(pushPlateEvent);
				liveSelectPlate.SetCardIconCallbackOnClick(
					(int index) => PushPlate(liveSelectPlate) );
				liveSelectPlate.SetCardIconCallbackOnPress(
					(int index) => PushCardIcon(index) );
				PrefabPlates plates = new PrefabPlates();
				plates.plateObj = prefab;
				plates.plateClass = liveSelectPlate;
				_prefabPlates.Add(plates);
			}
			
			// Runs only here on first build; ReCreate calls UpdateTableViewBaseData directly and
			// keeps these plates.
			UpdateTableViewBaseData(ref supporterList) ;
		}
		
		/// <summary>
		/// Configures the wrap content for the current list, sorts it, binds the visible plates,
		/// and turns scrolling on or off by list size.
		/// </summary>
		private void UpdateTableViewBaseData(ref List<TempData.LiveTempData.SupporterInfo> supporterList) {
			//WrapContentの設定→ここから
			_wrapContent.itemSize = 120;
			
			// Wrap indices run from 0 down to -(count-1), so 10 supporters give minIndex -9; a
			// single supporter gives 0, which is raised to -1.
			_wrapContent.minIndex = -1*(supporterList.Count - 1);
			if (_wrapContent.minIndex == 0) {
				_wrapContent.minIndex = -1;
			}
			_wrapContent.maxIndex = 0;
			_wrapContent.SortBasedOnScrollMovement();
			
			_scrollView.ResetPosition();
			//ここまで
			
			//ソートの設定と初期データへ書換
			ExecuteSort();
			SetInitializeData();
			
			
			// With fewer than SCROLL_NUMBER supporters the plates stay fixed and no item callback
			// is installed.
			bool isPlateMinus = supporterList.Count < SCROLL_NUMBER;
			_scrollView.enabled = !isPlateMinus;
			_wrapContent.enabled = !isPlateMinus;
			
			// In the tutorial the first plate, which is topmost after SetInitializeData, is handed
			// to the tutorial script.
			if( isPlateMinus == true )
			{
				// 要素数がプレートの数を下回る場合はスクロールを無効
				_scrollView.enabled = false ;
				_wrapContent.enabled = false ;
				// チュートリアル用コールバック
				if(TempData.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
					_tutorialClass.SetObject(_prefabPlates[0].plateObj, _prefabPlates[0].plateClass);
			}
			else
			{
				// コールバックを登録
				_wrapContent.onInitializeItem = ( GameObject obj, int inIndex, int realIndex) => {
					// Items recycled during a reload are skipped, since the lists are cleared or
					// being replaced at that time.
					if(_isReload == false)
						SetData(obj,inIndex,realIndex);
				};
				// スクロールバー
				_wrapScrollBar.Init();
			}
		}
		//================================================================================
		// リロード完了
		//================================================================================
		private void ReCreate() {
			// Rebuilds textures and rebinds the existing plates from the refreshed TempData list,
			// then clears _isReload so that Update and scrolling resume.
			List<TempData.LiveTempData.SupporterInfo> supporterList = TempData.instance.liveTemp._supporterList;
			LoadCardTexture(ref supporterList);		// カードの情報を読み込む
			// 新しいリストで書き換える
			UpdateTableViewBaseData(ref supporterList) ;
			
			// リロード終了
			_isReload = false;
		}
		//================================================================================
		// リロードしたらTableViewのDataSourceと再取得して再リロードしないように対策(成功時失敗時)
		//================================================================================
		private void ResetTableViewDataSource(){
			// A copy of the shown supporters is kept in _lastDisplaySurpporterList before the live
			// list is emptied.
			TempData.instance.liveTemp._lastDisplaySurpporterList = new List<TempData.LiveTempData.SupporterInfo>(_supporterList); 
			TempData.instance.liveTemp._supporterList.Clear();
			// ガワの部分もクリアする(NGUIのソートした配列数)
			_supporterList.Clear();
		}
		//================================================================================
		// ビューイン・アニメーション完了コールバック
		//================================================================================
		private void FinshSceneInAnimation() {
			// シーンインアニメーションの終了
			LiveSelectSceneManager.instance.FinishSceneInAnime();
			
			// チュートリアルの場合はここで処理
			if(TempData.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2){
				// The tutorial starts only after the in-animation has finished.
				_tutorialClass.StartTutorial();
			}
			
			// Each plate is reactivated once the in-animation ends.
			for (int i = _prefabPlates.Count, j = 0; j < i; j++) {
				_prefabPlates[j].plateClass.ReActivePlate();
			}
		}
		//================================================================================
		// サポーター情報を更新時に、プレートのIndexと情報を更新
		//================================================================================
		public void SetInitializeData() {
			// Plates are ordered top to bottom by local y, so plate i matches list position i.
			_prefabPlates.Sort(delegate (PrefabPlates x, PrefabPlates y) {
				if (x.plateObj.transform.localPosition.y > y.plateObj.transform.localPosition.y)
					return -1;
				return 1;
			});
			
			// Plate i gets index -i, and SetData negates it back, so a plate ends with index i and
			// shows _supporterList[i]; for example the third plate binds _supporterList[2]. Plates
			// beyond the list length are hidden.
			for (int i = 0, j = _prefabPlates.Count; i < j; i++) {
				if (i >= _supporterList.Count) {
					_prefabPlates[i].plateObj.SetActive(false);
				} else {
					_prefabPlates[i].plateObj.SetActive(true);
					_prefabPlates[i].plateClass.index = -1 * i;
					_prefabPlates[i].plateClass.SetSortType(_popupManager.GetSelectParameter());
					SetData(_prefabPlates[i].plateObj,i,_prefabPlates[i].plateClass.index);
				}
			}
		}
		//================================================================================
		// 更新
		//================================================================================
		private void Update() {
			// The display cycle pauses while a popup is open, during the out-animation or reload,
			// and before Init.
			if (!_isInit || this._popupManager.IsOpen() == true || _isSceneOutAnime == true || _isReload == true)
				return;
			
			//アビリティ画面とパラメータ画面の切り替え
			if (_fadeFlag) {
				// At the end of the fade every plate switches its display type and the change
				// timer starts again.
				_displayFadeTime += Time.deltaTime;
				if(_displayFadeTime >= DISPLAY_FADE_TIME) {
					_fadeFlag = false;
					_displayFadeTime = 0f;
					for (int i = 0; i < _prefabPlates.Count; i++) {
						_prefabPlates[i].plateClass.ChangeDisplayType();
					}
				}else{
					// Fade progress from 0 to 1; at 0.1s of 0.5s, leaderSkillValue is 0.2 and
					// parameterValue 0.8.
					float leaderSkillValue = _displayFadeTime / DISPLAY_FADE_TIME;
					float parameterValue = 1 - leaderSkillValue;
					// Plate 0's current type decides the direction: showing leader skill, that
					// display goes from 1 toward 0 while the parameter display goes from 0 toward
					// 1; otherwise the reverse.
					if (_prefabPlates[0].plateClass.displayType == LiveSelectGuestSelectPlate.eDisplayType.leaderSkill) {
						for (int i = 0; i < _prefabPlates.Count; i++) {
							_prefabPlates[i].plateClass.FadeLeaderSkillDisplay(parameterValue);
							_prefabPlates[i].plateClass.FadeParameterDisplay(leaderSkillValue);
						}
					}else{
						for (int i = 0; i < _prefabPlates.Count; i++) {
							_prefabPlates[i].plateClass.FadeLeaderSkillDisplay(leaderSkillValue);
							_prefabPlates[i].plateClass.FadeParameterDisplay(parameterValue);
						}
					}
				}
			}else{
				// No fade is running, so time accumulates until DISPLAY_CHANGE_TIME (3s) starts
				// one.
				_displayChangeTime += Time.deltaTime;
				if (_displayChangeTime >= DISPLAY_CHANGE_TIME) {
					_displayChangeTime = 0;
					_fadeFlag = true;
				}
			}
			
		}
		//================================================================================
		// ソートボタンをタップした時
		//================================================================================
		public void PushSortButton() {
			_popupManager.OpenSortPopup();
		}
		//================================================================================
		// カード情報を見る
		//================================================================================
		private void PushCardIcon(int index) {
			// The index comes from the plate's card icon callback and is used directly as a
			// position in _supporterList.
			_popupManager.OpenCardInfoPopup(_supporterList[index].cardData);
		}
		//================================================================================
		// ソートボタンをタップした時
		//================================================================================
		public void PushDecideSortButton() {
			// The wrap content and scroll position are reset before the re-sort so that
			// SetInitializeData binds from the top.
			_wrapContent.SortBasedOnScrollMovement();
			_scrollView.ResetPosition();

			ExecuteSort();
			SetInitializeData() ;

			_popupManager.Close(false);
		}
		//================================================================================
		// 楽曲属性を考えてソートする
		//================================================================================
		public void ExecuteSort() {
			// Parameter codes as used by ExecuteSort and GetUpParameter: 0 total of vocal, dance
			// and visual, 1 vocal, 2 dance, 3 visual, 4 HP; any other code leaves the label empty
			// and sorts by 0.
			int sortParameter = _popupManager.GetSelectParameter();
			int selectAttribute = _popupManager.GetSelectAttribute();
			string parameterString = string.Empty;
			
			// ソートキーの名前を書き換えておく
			if ( sortParameter == 4 ) {
				parameterString = MasterDataManager.instance.GetStaticText(STATIC_TEXT_SORT_LIFE);
			} else if (sortParameter == 0) {
				parameterString = MasterDataManager.instance.GetStaticText(STATIC_TEXT_SORT_APPEAL);
			} else if (sortParameter == 2) {
				parameterString = MasterDataManager.instance.GetStaticText(STATIC_TEXT_SORT_DANCE);
			} else if (sortParameter == 1) {
				parameterString = MasterDataManager.instance.GetStaticText(STATIC_TEXT_SORT_VOCAL);
			} else if (sortParameter == 3) {
				parameterString = MasterDataManager.instance.GetStaticText(STATIC_TEXT_SORT_VISUAL);
			}
			
			_sortButtonText.text = parameterString;

			// First pass: descending by the chosen stat with song and room bonuses applied.
			_supporterList.Sort(delegate (TempData.LiveTempData.SupporterInfo x, TempData.LiveTempData.SupporterInfo y) {
				if (GetUpParameter(sortParameter, x.cardData) > GetUpParameter(sortParameter, y.cardData))
					return -1;
				return 1;
			});
			
			for (int i = 0, j = _supporterList.Count; i < j; i++) {
				TempData.LiveTempData.SupporterInfo tempData = _supporterList[i];
				// Second pass: a card whose attribute equals selectAttribute + 1 keeps its
				// position i, and any other gets MAX_PLAYER + i. Attributes [no, yes, no] give 20,
				// 1, 22, so the match moves first and the rest keep their stat order; this relies
				// on the list holding no more than MAX_PLAYER entries.
				if ((int)_supporterList[i].cardData.GetAttribute() == selectAttribute + 1) {
					tempData.sortIndex = (ObscuredInt)i;
					_supporterList[i] = tempData;
				} else {
					tempData.sortIndex = (ObscuredInt)(MAX_PLAYER + i);
					_supporterList[i] = tempData;
				}
			}
			
			// Ascending by sortIndex puts matching cards first, each group still in stat order.
			_supporterList.Sort(delegate (TempData.LiveTempData.SupporterInfo x, TempData.LiveTempData.SupporterInfo y) {
				if (x.sortIndex < y.sortIndex)
					return -1;
				if (x.sortIndex > y.sortIndex)
					return 1;
				return 0;
			});
			
		}
		//================================================================================
		// プレートを押した時の処理
		//================================================================================
		public void PushPlate(LiveSelectGuestSelectPlate liveSelectPlate) {
			if (this._popupManager.IsOpen() == true)
				return;
			
			TempData.LiveTempData liveTemp = TempData.instance.liveTemp;
			
			// The plate's index was set by SetData to its position in _supporterList, so the
			// supporter shown on the plate is stored for party selection.
			liveTemp._selectSupporterInfo = _supporterList[liveSelectPlate.index];
			
			LiveSelectSceneManager.instance.ChangeView(LiveSelectSceneManager.eViewId.Live_Select_Party_Select);
		}
		//================================================================================
		// 画質切り替えボタンを押した
		//================================================================================
		public void PushLiveSwitchButton() {
			// The popup calls SetQualityButtonImage when it closes so that the button shows the
			// new quality.
			SceneManager.instance.OpenQualitySettingPopup(SetQualityButtonImage);
		}
		//================================================================================
		// タイトルバーのデータを設定
		//================================================================================
		private void SetTitleBarData() {
			SceneManager mgr = SceneManager.instance;
			MasterDataManager masterData = MasterDataManager.instance;
			mgr.SetTitleBarTitle(masterData.GetStaticText(STATIC_TEXT_TITLE_BAR_MAIN));
			
			// The tutorial shows an empty explanation; otherwise the rehearsal text or the normal
			// text is chosen.
			if(TempData.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2){
				mgr.SetTitleBarExplain(string.Empty);
				return;
			}
			else{
				var textID = TempData.instance.liveTemp._isRehearsal?  STATIC_TEXT_TITLE_BAR_EXPLAIN_REHEARSAL : STATIC_TEXT_TITLE_BAR_EXPLAIN;
				string explainString = masterData.GetStaticText(textID);
				mgr.SetTitleBarExplainWithOutline(explainString);
			}
		}
		
		/// <summary>サポーター更新押下処理</summary>
		public void PushSurpporterReloadButton() 
		{
			if ( GameDefine.GUEST_SELECT_RELOAD_ENABLE == false ||  _isReload == true )
				return ;
			
			// Set before any work so that a second press, Update and recycled scroll items are
			// blocked until ReCreate.
			_isReload = true ;
			
			// リロードしたらTableViewのDataSourceと再取得して再リロードしないように対策
			ResetTableViewDataSource(); 
			
			// カウント数で回復してるかどうか
			if ( LiveUtils.IsGuestReloadCoolTimeElapsed() == true)
			{
				// Once the cool time has passed, the network reload count starts again from zero.
				TempData.instance.liveTemp.guestReloadCurrentCount = 0 ;
			}
			
			if ( LiveUtils.IsGuestReloadCountInLimitCount() == true)
			{
				// Within the limit the list is fetched from the server; beyond it a local reload
				// runs behind the connecting plate for WAIT_TIME_LOCAL_RELOAD seconds.
				ConnectionReload() ;
				return ;
			}
			SceneManager.instance.StartConnectPlate( true );
			NGUISurpport.Timer( this, WAIT_TIME_LOCAL_RELOAD, LocalReload);
		}
		
		/// <summary> 通信による更新処理 </summary>
		private void ConnectionReload()
		{
			// The first reload of a window records its time stamp, which the cool time check in
			// LiveUtils uses; every reload increments the count.
			StartCoroutine("UpdateConnect");
			if ( TempData.instance.liveTemp.guestReloadCurrentCount == 0)
			{
				// 初回の更新時刻を記録
				TempData.instance.liveTemp.guestReloadLastTime = TimeUtil.GetClientTimeStamp();
			}
			TempData.instance.liveTemp.guestReloadCurrentCount++ ;
		}
		
		/// <summary> ローカルから更新処理 </summary>
		private void LocalReload()
		{
			// The list is rebuilt locally and _supporterList is pointed at TempData's list before
			// FinishLoad, which sees _isReload and calls ReCreate.
			LiveUtils.ReloadSupporterFromLocal();
			_supporterList = TempData.instance.liveTemp._supporterList;
			this.FinishLoad();
			
			// ローカル側のリロード回数を増やす
			TempData.instance.liveTemp._guestLoalReloadCount++ ;
			
			SceneManager.instance.FinishConnectPlate();
		}
		
		/// <summary>サポーター再取得ボタンを表示非表示処理</summary>
		private void SetReloadButtonEnable( bool flag )
		{
			// The reload button's visibility follows the flag; hiding it moves the sort button to
			// SORT_BUTTON_OLD_POSITION.
			_reloadGuestsButton.gameObject.SetActive( flag ) ;
			if ( flag == false )
			{
				_sortButton.transform.localPosition = SORT_BUTTON_OLD_POSITION ;
			}
		}
		
		// プレートのデータ格納
		private void SetData(GameObject obj,int inIndex,int realIndex)
		{
			// realIndex is 0 or negative, so -3 selects _supporterList[3]; the plate keeps that
			// position as its index, and its texture is looked up by card id in _textureList.
			_prefabPlates[inIndex].plateClass.index = -1 * realIndex;
			_prefabPlates[inIndex].plateClass.SetData(_supporterList[-1 * realIndex],_textureList[(int)_supporterList[-1 * realIndex].cardData.GetCardId()]);
		}
		//================================================================================
		// 画質切り替えボタンの状態を更新
		//================================================================================
		private void SetQualityButtonImage() {
			// Updates the live switch icon and text from the stored play quality.
			OptionData.eQualityType qualityType = TempData.instance.liveTemp.playModeQuality;
			LiveUtils.SetQualityButtonSprite( _liveSwitchButtonIcon, _liveSwitchButtonText, qualityType) ;
		}
		//================================================================================
		// 各種パラメータ
		//================================================================================
		private int GetUpParameter(int parameterType, WorkCardData.CardData cardData) {
			// Attribute bonus: a card whose attribute matches the song type, or any card when the
			// type is 4, gets +30 on vocal, dance and visual scales.
			_characterParam.SetParam(cardData);
			
			// お祭り楽曲属性と一致するか全楽曲の場合は3種ボーナス
			if (_characterParam.attribute == (int)_selectLiveData.GetType() ||
			    (int)_selectLiveData.GetType() == 4) {
				_characterParam.vocalScale += 30f;
				_characterParam.danceScale += 30f;
				_characterParam.visualScalel += 30f;
			}
			
			// The room bonuses for the card's attribute are then added to the same three scales.
			TempData.RoomTempData roomTempData = TempData.instance.roomTemp;
			_characterParam.vocalScale += roomTempData.liveParameterArray[_characterParam.attribute].percentVocal;
			_characterParam.danceScale += roomTempData.liveParameterArray[_characterParam.attribute].percentDance;
			_characterParam.visualScalel += roomTempData.liveParameterArray[_characterParam.attribute].percentVisual;
			
			// Returns the stat for the parameter code; code 0 sums vocal, dance and visual, and
			// unknown codes return 0.
			if(parameterType == 0) {
				return _characterParam.vocal + _characterParam.dance + _characterParam.visual;
			} else if (parameterType == 4) {
				return _characterParam.hp;
			} else if(parameterType == 1) {
				return _characterParam.vocal;
			} else if(parameterType == 2) {
				return _characterParam.dance;
			} else if(parameterType == 3) {
				return _characterParam.visual;
			} else {
				return 0;
			}
		}
		//================================================================================
		// 戻るボタンをタップした
		//================================================================================
		public override void OnClickBackButton() {
			LiveSelectSceneManager.instance.ChangeView(LiveSelectSceneManager.eViewId.Live_Select);
		}
		//================================================================================
		// 終了処理開始
		//================================================================================
		public override void PrepareEndView() {
			// Marked first so that Update stops the display cycle during the out-animation.
			_isSceneOutAnime = true;
			
			// With the popup manager initialised and no error, the sort type is saved to TempData
			// and EndView waits for FinishSceneOutAnime; otherwise the view ends immediately.
			if (this._popupManager.isInit && _isError == false) {
				TempData.instance.liveTemp._lastParameterSortType = (ObscuredInt)_popupManager.GetSelectParameter();
				_viewInOutAnime.PlayOutAnimation(true);
				SceneManager.instance.PlayTitleBarSceneOutAnimation();
				return;
			} 
			
			LiveSelectSceneManager.instance.EndView();
		}
		//================================================================================
		// Osの戻るキーが押されたときの処理
		//================================================================================
		public override void OnPushOsBackKey()
		{
			// Order matters: an open popup is closed first (the sort popup as a cancel with
			// sound), and back navigation is refused in the tutorial, during a random song preview
			// and during a reload.
			TempData.LiveTempData liveTempData = TempData.instance.liveTemp;
			
			// ポップアップを開いていた場合はクローズ処理
			if( this._popupManager.IsOpen() == true )
			{
				if( this._popupManager.GetOpenType() == LiveSelectGuestPopupManager.PopupType.SORT )
				{
					AudioManager.instance.PlaySeFromId( SoundDefine.eSeId.Cancel_1 );
					this._popupManager.PushCancelButton();
				}
				else
				{
					this._popupManager.Close(true);
				}
				return;
			}
			
			// チュートリアル中は戻れない
			if(liveTempData._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
				return;
			
			// 試聴が失敗してしまうので抑制
			if((bool)liveTempData._isPinyaRandomSelect == true)
			{
				return;
			}
			
			if ( _isReload == true )
			{
				return;
			}
			
			// Plays the cancel sound, then returns to the song list like the title bar back
			// button.
			AudioManager.instance.PlaySeFromId( SoundDefine.eSeId.Cancel_1 );
			OnClickBackButton();
		}
		//================================================================================
		// 終了処理
		//================================================================================
		private void FinishSceneOutAnime() {
			// Out-animation callback set in Init; EndView runs only once the animation has
			// finished.
			LiveSelectSceneManager.instance.EndView();
		}
		//================================================================================
		// JUKEで設定した背景をJUKE終了時以下に差し替え
		//================================================================================
		private void SetBg(){
			// A rehearsal uses background 0 and clears the sub background; otherwise the song
			// background, with the season replacement when one applies, and the song's cyalume sub
			// background are used, matching the textures AddLoadResource queued.
			TempData.LiveTempData temp = TempData.instance.liveTemp;
			
			if(temp._isRehearsal) {
				SceneManager.instance.SetBg(LiveSelectDownloadManager.instance.GetTextureById(LiveSelectDownloadManager.eTextureType.Live_Bg, 0));
				SceneManager.instance.SetSubBg(null, false);
				
			}
			else{
				int bgId = (int)_selectLiveData.GetLiveBg();
				MasterLiveSeasonData.LiveSeasonData seasonData = MasterDataManager.instance.masterLiveSeasonData.GetNowLiveSeasonData();
				if(seasonData != null && TempData.instance.liveTemp._playMode != TempData.LiveTempData.eLivePlayMode.tutorial_type_2) {
					bgId = MasterDataManager.instance.masterLiveBgReplace.GetLiveBg((int)seasonData.id, (int) _selectLiveData.GetId(),(int)_selectLiveData.GetLiveBg());
				}
				SceneManager.instance.SetBg(LiveSelectDownloadManager.instance.GetTextureById(LiveSelectDownloadManager.eTextureType.Live_Bg, bgId));
				SceneManager.instance.SetSubBg(LiveSelectDownloadManager.instance.GetTextureById(LiveSelectDownloadManager.eTextureType.Live_Sub_Bg, (int)_selectLiveData.GetCyalume()), true);
			}
		}	
	}
}
