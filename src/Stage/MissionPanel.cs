/*
 * Drives the mission screen. After a mission-load request succeeds, it reads the player's daily,
 * weekly, normal and limited mission states from WorkDataManager and pairs each with its master
 * row. It then shows one tab at a time in a wrapping scroll list. MissionInit runs only from the
 * load callback, so most fields stay null until then; it queues reward icon bundles, and
 * FinishLoad later pools textures, creates the guide characters and builds the list. Tab clicks,
 * reward claims, filtering and SetClearIcon change the per-tab info lists, then re-sort and redraw
 * through SetSort and ChangeList. When the view ends, local save data records seen missions and
 * feeds the NEW flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    /// <summary>
    /// _inOutRightAnimation, _inOutLeftAnimation and _isViewChange are not declared here, so they
    /// come from ViewBaseWithInOut. Most public and override entry points return early while
    /// _isViewChange is set.
    /// </summary>
    public class MissionPanel : ViewBaseWithInOut
    {
        /************************************
		 * セレクタークラス
		 ************************************/

        /**
		 * @enum Filter
		 * @brief 絞り込みに使用するセレクタークラスのListインデックス
		 * */
        public enum Filter
        {
            /// <summary>
            /// ExecSort switches on these values, and all three only ever change the normal tab's
            /// list. Switching tabs always resets the current filter to AllSearch.
            /// </summary>
            NameSearch,		///<キーワードで検索する。
            StatusSearch,    ///<ステータスで絞り込みを行う。
            AllSearch,      ///<すべてのMissionDataを表示する。
        }

        /**
         * @enum StatusFilter
         * @brief ステータスで絞り込みを行うのに使うStatusOptionsを生成するための引数
         * */
        public enum StatusFilter
        {
            /// <summary>
            /// FilterMissionStatus counts a mission as cleared when isClear or isReward is 1, and
            /// as not cleared only when both are 0.
            /// </summary>
            ClearStatus,   ///< クリア済みミッションをリストアップする
            NotClearStatus, ///< クリアしていないミッションをリストアップする
            AllStatus,      ///< すべてのミッションをリストアップする
        }

        // UPデートフレーム数
        private const int UPDATE_FRAME = 30;
        // ScrollViewPanel調整用座標
        private const float SCROLL_VIEW_PANEL_Y = -140;
        // MissionCompNumber調整用座標
        private const float MISSION_COMP_NUM_X = 150;
        /// <summary>
        /// These layout values are applied once at the end of MissionInit. The scroll panel's clip
        /// offset of -140 on Y is set there together with a local position of +140 on Y.
        /// </summary>
        private const float MISSION_COMP_NUM_Y = -174.6f;
        // ListFrameSprite調整用高さ
        private const int LIST_FRAME_SPRITE_HEIGHT = 390;
        // ListFrameSprite調整用座標
        private const float LIST_FRAME_SPRITE_Y = -3;


        // デイリー制限時間
        private long _dailyLimitTime;
        // ウィークリー制限時間
        private long _weeklyLimitTime;
        // ノーマル前回とったDicCount
        private int _normalDicCount;
        // リミDicCount
        private int _limitedDicCout;
        // リミテッド制限時間
        private long _limitedLimitTime;

        // マスターデータ
        private MasterDataManager _masterDataManager;
        /// <summary>
        /// Filled in MissionInit from MasterDataManager. SetMissionDic, the texture loading, the
        /// detail popup and the name filter read mission rows, reward types, condition values and
        /// display order from these.
        /// </summary>
        private MasterDailyMission _masterDailyMission;
        private MasterWeeklyMission _masterWeeklyMission;
        private MasterNormalMission _masterNormalMission;
        private MasterLimitedMission _masterLimitedMission;

        // ワークデータ
        private WorkDataManager _workDataManager;
        // シーンマネージャー
        private SceneManager _sceneManager;
        // タブタイプ
        private MissionDefine.eMissionTabType _missionTabType;
        // ミッションタイプ
        private MissionDefine.eMissionType _missionType = MissionDefine.eMissionType.DAILY;
        // ナビキャラ
        private NaviChara _chihiro;
        /// <summary>
        /// _chihiro and _mishiro are the NaviChara components of _objNaviChara and _objNaviMishiro.
        /// They are assigned in CreateNaviChara, so they stay null until AfterFinishLoad has run.
        /// </summary>
        private NaviChara _mishiro;
        // ミッションデータ
        private Dictionary<int, WorkMissionData.MissionInfoData> _dailyInfoDic;
        /// <summary>
        /// The four info dictionaries come from WorkDataManager's mission data. Most loops index
        /// them as 1..Count, so each must be keyed by consecutive numbers starting at 1; a gap
        /// throws KeyNotFoundException. UpdateMissionDic re-reads only the current tab's
        /// dictionary.
        /// </summary>
        private Dictionary<int, WorkMissionData.MissionInfoData> _weeklyInfoDic;
        private Dictionary<int, WorkMissionData.MissionInfoData> _normalInfoDic;
        private Dictionary<int, WorkMissionData.MissionInfoData> _limitedInfoDic;

        // ミッション達成数
        [SerializeField]
        private UILabel _labelMissionCompleteNum;
        // 左上の表示時間
        [SerializeField]
        private UILabel _labelLimitTime;
        // 注意書き
        [SerializeField]
        private UILabel _labelWarning;
        // 受け取るボタンのテキスト
        [SerializeField]
        private UILabel _labelAllReceive;
        // 表示ミッションゼロのテキスト
        [SerializeField]
        private UILabel _labelNotMission;
        // ミッションスクロールView(デイラとノー)
        [SerializeField]
        private UIScrollView _scrollViewNormal;
        // スクロールバー（デイラとノー）
        [SerializeField]
        private UIScrollBar _scrollBarNormal;
        // ミッションスクロールView（リミ）
        [SerializeField]
        private UIScrollView _scrollViewLimited;
        // スクロールバー（リミ）
        [SerializeField]
        private UIScrollBar _scrollBarLimited;
        // メンバーリストのスクロール管理
        [SerializeField]
        protected WrapScrollManager _scrollManager;
        // リミのメンバーリストのスクロール管理
        [SerializeField]
        private WrapScrollManager _scrollManagerLimited;
        // DragScrollView(ミッション)
        [SerializeField]
        private UIDragScrollView _dragScrollView;
        // タブボタン
        [SerializeField]
        private SwitchButton _switchButtonClass;
        // 全部受け取るボタン
        [SerializeField]
        private StageButton2D _allReceiveButton;
        // 絞り込みボタン
        [SerializeField]
        private StageButton2D _openFilterButton;
        // タブボタン用
        [SerializeField]
        private GameObject _prefabSwitchButton;
        // タブボタン用
        [SerializeField]
        private GameObject _switchButtonParent;
        // ナビキャラのPrefab
        [SerializeField]
        private GameObject _baseNaviChara;
        // ナビキャラのprefab
        private GameObject _objNaviChara;
        // naviキャラ用
        [SerializeField]
        private GameObject _naviCharaParent;
        // mishiro
        [SerializeField]
        private GameObject _mishiroParent;
        // みしろ
        private GameObject _objNaviMishiro;
        // 制限時間表示
        [SerializeField]
        private GameObject _limitObj;
        /// <summary>
        /// Needs Init(this) in MissionInit; its detail, reward and filter popups are created only
        /// in AfterFinishLoad.
        /// </summary>
        [SerializeField]
        private MissionPopupManager _popupManager;
        /// <summary>
        /// This panel, the count object and the frame sprite below are moved and resized at the end
        /// of MissionInit using the layout constants.
        /// </summary>
        [SerializeField]
        private UIPanel _scrollViewPanel;
        [SerializeField]
        private GameObject _missionCompNumber;
        [SerializeField]
        private UISprite _listFrameSprite;
        [SerializeField]
        private GameObject _allReceiveObject;

        // ローカルデータ
        private LocalData _localData;
        /// <summary>
        /// LoadLocalUserData replaces _localNormalIdList and _localLimitedIdList with the lists
        /// taken from local save data, so these empty lists only matter before loading. The _new
        /// lists collect ids in SaveLocalUserData.
        /// </summary>
        private List<ObscuredInt> _localNormalIdList = new List<ObscuredInt>();
        private List<ObscuredInt> _newNormalIdList = new List<ObscuredInt>();
        private List<ObscuredInt> _localLimitedIdList = new List<ObscuredInt>();
        private List<ObscuredInt> _newLimitedIdList = new List<ObscuredInt>();
        private Dictionary<int, ObscuredLong> _limitedLimitTimeList = new Dictionary<int, ObscuredLong>();

        // アイコンの画像
        private List<string> itemIconList = new List<string>();
        /// <summary>
        /// Bundle names collected by AddRewardIconList, kept free of duplicates. AddLoadResouces
        /// queues them, and FinishLoadFadeIn releases them with RemoveAssetGroup.
        /// </summary>
        private List<string> roomThumnailList = new List<string>();

        /// <summary>
        /// Textures loaded by ItemTextureLoad, keyed by Resources path and read back through
        /// GetTexture.
        /// </summary>
        private Dictionary<string, Texture2D> texturePoolDic = new Dictionary<string, Texture2D>();
        /// <summary>
        /// Master row per player mission id, filled in SetMissionDic. InitScrollView uses their
        /// counts for the first list. Dictionary.Add throws if a mission id appears twice.
        /// </summary>
        private Dictionary<int, MasterDailyMission.DailyMission> _viewDailyMissionDic = new Dictionary<int, MasterDailyMission.DailyMission>();
        private Dictionary<int, MasterWeeklyMission.WeeklyMission> _viewWeeklyMissionDic = new Dictionary<int, MasterWeeklyMission.WeeklyMission>();
        private Dictionary<int, MasterNormalMission.NormalMission> _viewNormalMissionDic = new Dictionary<int, MasterNormalMission.NormalMission>();
        private Dictionary<int, MasterLimitedMission.LimitedMission> _viewLimitedMissionDic = new Dictionary<int, MasterLimitedMission.LimitedMission>();
        /// <summary>
        /// Display lists hold the same MissionInfoData objects as the info dictionaries, in
        /// on-screen order. SetPlateData reads row n from index n, and SetSort reorders them in
        /// place.
        /// </summary>
        private List<WorkMissionData.MissionInfoData> _infoDailyList = new List<WorkMissionData.MissionInfoData>();
        private List<WorkMissionData.MissionInfoData> _infoWeeklyList = new List<WorkMissionData.MissionInfoData>();
        private List<WorkMissionData.MissionInfoData> _infoNormaList = new List<WorkMissionData.MissionInfoData>();
        private List<WorkMissionData.MissionInfoData> _infoLimitedList = new List<WorkMissionData.MissionInfoData>();

        /// <summary>
        /// Unfiltered normal list. MissionInit and UpdateMissionDic assign _infoNormaList itself
        /// here, so both fields are one list object until a filter puts a new list into
        /// _infoNormaList. FilterMissionEmpty and OnClickAllReceiveButton read this field.
        /// </summary>
        private List<WorkMissionData.MissionInfoData> _originInfoNormaList = new List<WorkMissionData.MissionInfoData>();

        // チュートリアル画像マネージャー
        private TutorialTextureManager _tutorialTextureManager;
        [SerializeField]
        private GameObject _prefabTutorialTextureManager;

        /// <summary>
        /// Frame counter for Update's countdown refresh.
        /// </summary>
        private int _updateFrame = 0;
        /// <summary>
        /// Creation counters for the shared scroll manager (daily, weekly, normal) and the limited
        /// one. A value of 0 means CreateList must still be called; any other value means the
        /// existing list is rebuilt with RecreateScrollView.
        /// </summary>
        private byte _createView;
        private byte _creatLimitedView;
        /// <summary>
        /// Both start at -1 so OnEndInAnimation plays each guide's voice only once; the first play
        /// raises the count to 0.
        /// </summary>
        private int _voiceCountChihiro = -1;
        private int _voiceCountMishiro = -1;

        private int _viewLimitedMission;

        //絞り込み用文字列
        private string _nowNameFilter;

        // ミッションが全部達成してるかどうか
        private bool _isMissionAllClear;

        // ミッションのリスト絞り前の状態
        private Filter _nowFilter = Filter.AllSearch;
        // ミッションのリスト絞りの状態
        private StatusFilter _nowStatusFilter = StatusFilter.AllStatus;

        // ----------------------------------------------------------
        // アクセサ
        // ----------------------------------------------------------

        // 毎日のリミット時間
        public long dailyLimitTime
        {
            get
            {
                return _dailyLimitTime;
            }
            set
            {
                this._dailyLimitTime = value;
            }
        }

        // 週間のリミット時間
        public long weeklyLimitTime
        {
            get
            {
                return _weeklyLimitTime;
            }
            set
            {
                this._weeklyLimitTime = value;
            }
        }

        // 通常のDictionaryCount
        public int normalDicCount
        {
            get
            {
                return _normalDicCount;
            }
            set
            {
                this._normalDicCount = value;
            }
        }

        // 限定ミッションのDictionaryCount
        public int limitedDicCount
        {
            get
            {
                return _limitedDicCout;
            }
            set
            {
                this._limitedDicCout = value;
            }
        }

        // ローカルの通常ミッションのIDリスト
        public List<ObscuredInt> localNormalIdList
        {
            get
            {
                // Returns the field itself. After LoadLocalUserData this is the object taken from
                // missionLocalUserData.normalMissionIdList.
                return _localNormalIdList;
            }
        }

        // 新しい通常ミッションのIDのリスト
        public List<ObscuredInt> newNormalIdList
        {
            get
            {
                return _newNormalIdList;
            }
            set
            {
                this._newNormalIdList = value;
            }
        }

        // ローカルの限定ミッションのIDのリスト
        public List<ObscuredInt> localLimitedIdList
        {
            get
            {
                return _localLimitedIdList;
            }
        }

        // 新しの限定ミッションのIDのリスト
        public List<ObscuredInt> newLimitedIdList
        {
            get
            {
                return _newLimitedIdList;
            }
            set
            {
                this._newLimitedIdList = value;
            }
        }

        // 限定ミッションのリミット時間
        public long limitedLimitTime
        {
            get
            {
                return _limitedLimitTime;
            }
            set
            {
                this._limitedLimitTime = value;
            }
        }

        // 限定ミッションのリミット時間リスト
        public Dictionary<int, ObscuredLong> limitedLimitTimeList
        {
            get
            {
                return _limitedLimitTimeList;
            }
        }

        /// <summary>
        /// Start
        /// </summary>
        private void Start()
        {
            // Init comes from the base view. The load request runs as a coroutine, and MissionInit
            // runs only when it succeeds, through CallbackStartConnect.
            Init();
            StartCoroutine(StartApi());
        }

        /// <summary>
        /// Update
        /// </summary>
        private void Update()
        {
            // The counter must exceed 30, so frames 1 to 30 pass and frame 31 refreshes the
            // countdown and resets to 0; the refresh happens once every 31 frames. Before
            // MissionInit, UpdateLimitTime returns at once because _workDataManager is still null.
            _updateFrame++;
            if(_updateFrame > UPDATE_FRAME)
            {
                UpdateLimitTime();
                _updateFrame = 0;
            }
        }

        /// <summary>
        /// 作られる前の初期化
        /// </summary>
        private void MissionInit()
        {
            // マスターデータ
            _masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            // ワークデータ
            _workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
            // ローカルデータ
            _localData = SingletonMonoBehaviour<LocalData>.instance;
            // シーンマネージャー
            _sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
            // タブタイプ
            _missionTabType = SingletonMonoBehaviour<TempData>.instance.missionTempData.tab;
            // The singletons and tab type above must be set first: InitSwitchButton reads tab
            // texts from _masterDataManager and picks the default tab from _missionTabType.
            TabTypeFitScrollView();
            //  タブの初期化
            InitSwitchButton();
            // ミッションポップアップマネージャー初期化
            _popupManager.Init(this);
            // ミッションのデイリーのInfoDic
            _dailyInfoDic = _workDataManager.missionData.missionDailyInfoDic;

            // ミッションのウィークリーのInfoDic
            _weeklyInfoDic = _workDataManager.missionData.missionWeeklyInfoDic;

            // ミッションのノーマルのInfoDic
            _normalInfoDic = _workDataManager.missionData.missionNormalInfoDic;
            

            // ミッションのリミテッドのInfoDic
            _limitedInfoDic = _workDataManager.missionData.missionLimitedInfoDic;

            // ミッションデイリーマスター
            _masterDailyMission = _masterDataManager.masterDailyMission;
            // ミッションウィークリーマスター
            _masterWeeklyMission = _masterDataManager.masterWeeklyMission;
            // ミッションノーマルマスター
            _masterNormalMission = _masterDataManager.masterNormalMission;
            //ミッションリミテッドマスター
            _masterLimitedMission = _masterDataManager.masterLimitedMission;

            // MissionDicを生成
            SetMissionDic();

            // Makes the full normal list the unfiltered baseline. The list object is shared, not
            // copied, so sorting one is seen through the other.
            _originInfoNormaList = _infoNormaList;
            

            // タイトル
            SetTitleBar();
            //テキスト
            SetStaticText();

            //ローカルのユーザデータをロード
            LoadLocalUserData();

            // リミットタイムを更新
            UpdateLimitTime();

            // ボタンのActive
            SetIsAllRewardButtonEnable();

            // Derives _missionType from the tab for OnClickAllReceiveButton. SetSort then orders
            // the starting tab's list before any plate is drawn.
            SetMissionType();

            // ソート
            SetSort();

            // アセットを読み込み
            AddLoadResouces();

            // Starts the scene's asset load with the bundles just queued by AddLoadResouces, which
            // leads on to FinishLoad. The remaining lines fit the layout for this screen.
            _sceneManager.StartLoad();
            _allReceiveObject.gameObject.SetActive(false);
            _scrollViewPanel.clipOffset = new Vector2(0, SCROLL_VIEW_PANEL_Y);
            _scrollViewPanel.transform.localPosition = new Vector3(0, 140, 0);
            _missionCompNumber.transform.localPosition = new Vector3(MISSION_COMP_NUM_X, MISSION_COMP_NUM_Y, 0);
            _listFrameSprite.height = LIST_FRAME_SPRITE_HEIGHT;
            _listFrameSprite.transform.localPosition = new Vector3(0, LIST_FRAME_SPRITE_Y, 0);
        }

        /// <summary>
        /// ミッションのDictionaryを生成する
        /// </summary>
        private void SetMissionDic()
        {
            // デイリー
            if (_dailyInfoDic != null)
            {
                // Builds the daily display list in key order 1..Count. Index i - 1 is the element
                // just added, which holds only because this runs once on an empty list. The first
                // master row gives dispOrder and the view entry, and every row for the id queues a
                // reward icon. For example, a mission with three reward rows queues up to three
                // icon pairs.
                for (int i = 1; i <= _dailyInfoDic.Count; i++)
                {
                    int id = (int)_dailyInfoDic[i].id;
                    _infoDailyList.Add(_dailyInfoDic[i]);
                    //ミッションマスターからデータを取得
                    List<MasterDailyMission.DailyMission> masterDailyMission = _masterDailyMission.GetListWithDailyMissionId(id);
                    // Indexing [0] throws ArgumentOutOfRangeException when the master returns no
                    // rows for this id.
                    MasterDailyMission.DailyMission dailyMission = masterDailyMission[0];
                    int rewardDispOrderNum = i - 1;
                    _infoDailyList[rewardDispOrderNum].dispOrder = dailyMission.dispOrder;

                    // 報酬アイコンリスト
                    for (int j = 0; j < masterDailyMission.Count; j++)
                    {
                        MasterDailyMission.DailyMission temp = masterDailyMission[j];
                        AddRewardIconList((int)temp.rewardType, (int)temp.rewardId);
                    }

                    _viewDailyMissionDic.Add((int)dailyMission.dailyMissionId, dailyMission);

                }
            }

            // ウィークリー
            if (_weeklyInfoDic != null)
            {
                // Same steps as the daily block, using the weekly master.
                for (int i = 1; i <= _weeklyInfoDic.Count; i++)
                {
                    int id = (int)_weeklyInfoDic[i].id;
                    _infoWeeklyList.Add(_weeklyInfoDic[i]);
                    //ミッションマスターからデータを取得
                    List<MasterWeeklyMission.WeeklyMission> masterWeeklyMission = _masterWeeklyMission.GetListWithWeeklyMissionId(id);
                    MasterWeeklyMission.WeeklyMission weeklyMission = masterWeeklyMission[0];
                    int rewardDishOederNum = i - 1;
                    _infoWeeklyList[rewardDishOederNum].dispOrder = weeklyMission.dispOrder;

                    // 報酬アイコンリスト
                    for (int j = 0; j < masterWeeklyMission.Count; j++)
                    {
                        MasterWeeklyMission.WeeklyMission temp = masterWeeklyMission[j];
                        AddRewardIconList((int)temp.rewardType, (int)temp.rewardId);
                    }

                    _viewWeeklyMissionDic.Add((int)weeklyMission.weeklyMissionId, weeklyMission);
                }
            }


            // ノーマル
            if (_normalInfoDic != null)
            {
                // Normal missions take dispOrder and view entries per player mission. Reward
                // icons, however, come from every row of the normal master dictionary below, not
                // only from the player's missions.
                for (int i = 1; i <= _normalInfoDic.Count; i++)
                {
                    int id = (int)_normalInfoDic[i].id;
                    _infoNormaList.Add(_normalInfoDic[i]);
                    //ミッションマスターからデータを取得
                    List<MasterNormalMission.NormalMission> masterNormalMission = _masterNormalMission.GetListWithNormalMissionId(id);
                    MasterNormalMission.NormalMission normalMission = masterNormalMission[0];
                    int rewardDishOederNum = i - 1;
                    _infoNormaList[rewardDishOederNum].dispOrder = normalMission.dispOrder;

                    _viewNormalMissionDic.Add((int)normalMission.normalMissionId, normalMission);
                }

                // 報酬アイコンリスト
                foreach (KeyValuePair<int, MasterNormalMission.NormalMission> masterData in _masterNormalMission.dictionary)
                {
                    AddRewardIconList((int)masterData.Value.rewardType, (int)masterData.Value.rewardId);
                }

            }

            // リミテッド
            if (_limitedInfoDic != null)
            {
                // Same steps as the daily block, using the limited master.
                for (int i = 1; i <= _limitedInfoDic.Count; i++)
                {
                    int id = (int)_limitedInfoDic[i].id;
                    _infoLimitedList.Add(_limitedInfoDic[i]);
                    //ミッションマスターからデータを取得
                    List<MasterLimitedMission.LimitedMission> masterLimitedMission = _masterLimitedMission.GetListWithLimitedMissionId(id);
                    MasterLimitedMission.LimitedMission limitedMission = masterLimitedMission[0];
                    int rewardDishOederNum = i - 1;
                    _infoLimitedList[rewardDishOederNum].dispOrder = limitedMission.dispOrder;

                    // 報酬アイコンリスト
                    for (int j = 0; j < masterLimitedMission.Count; j++)
                    {
                        MasterLimitedMission.LimitedMission temp = masterLimitedMission[j];
                        AddRewardIconList((int)temp.rewardType, (int)temp.rewardId);
                    }

                    _viewLimitedMissionDic.Add((int)limitedMission.limitedMissionId, limitedMission);
                }
            }
        }

        // 制限時間の更新
        private void UpdateLimitTime()
        {
            // Guard for frames before MissionInit has set the managers.
            if (_workDataManager == null) { return; }

            // The limit is fetched per tab by passing the tab's int value.
            long limitTime = (long)_workDataManager.missionData.limitTime((int)_missionTabType);
            // Worked values: a limit of 1000 with a server stamp of 1200 gives -200, so the
            // expired text shows; 1000 with 900 gives 100, so the countdown shows. The countdown
            // string is built from the absolute limit, not from this difference.
            long time = limitTime - TimeUtil.GetServerTimeStamp();
            if (time < 0)
            {
                _labelLimitTime.text = _masterDataManager.GetStaticText(StaticText.TextId.Mission0028);
            }
            else
            {
                _labelLimitTime.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Mission0020), TimeUtil.GetRestTimeStringDetail(limitTime));
            }
        }

        // TabTypeに応じてScrollViewをとりつける
        private void TabTypeFitScrollView()
        {
            // Points the drag area at the limited scroll view or at the one shared by the other
            // three tabs, matching the view ChangeList will activate.
            if (_missionTabType == MissionDefine.eMissionTabType.LIMITED)
            {
                _dragScrollView.scrollView = _scrollViewLimited;
            }
            else
            {
                _dragScrollView.scrollView = _scrollViewNormal;
            }
        }


        /// <summary>
        /// Api通信(ミッション読み込み)
        /// </summary>
        /// <returns></returns>
        private IEnumerator StartApi()
        {
            // Connect is given the success callback and two error callbacks. Success leads to
            // MissionInit; a failure leaves the screen unbuilt unless CallbackError handles it.
            var task = new MissionLoadTask();
            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackStartConnect, CallbackConnectError, CallbackError));
        }

        // 報酬受け取りのAPI
        private IEnumerator GetReward(int type, int[] idList)
        {
            // type is the mission type as int and idList the ids to claim. Success goes through
            // CallbackGetRewardConnect to UpdateMissionDic.
            var task = new MissionRewardExeTask();
            task.SetParameter(type, idList);
            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackGetRewardConnect, CallbackConnectError, CallbackError));
        }

        /// <summary>
        /// レスポンスの後のやつ
        /// </summary>
        /// <param name="resultCode"></param>
        private void CallbackStartConnect(Cute.NetworkTask.ResultCode resultCode)
        {
            // All screen setup waits for this response.
            MissionInit();
        }

        /// <summary>
        /// Success callback for GetReward; the result code is not inspected.
        /// </summary>
        private void CallbackGetRewardConnect(Cute.NetworkTask.ResultCode resultCode)
        {
            UpdateMissionDic();
        }

        private void CallbackGetAllRewardConnect(Cute.NetworkTask.ResultCode resultCode)
        {
            //サーバから返ってくるDictionaryを毎回取ってくると他の処理に影響を与えそうなのでMDとInfoを書き換える
            UpdateMissionDic();
        }

        private void UpdateMissionDic()
        {
            // After a claim only the current tab is refreshed. Its dictionary is re-read from
            // WorkDataManager and its display list rebuilt with fresh dispOrder values, while the
            // other tabs keep their earlier data. No reward icons are queued here.
            switch (_missionTabType)
            {
                case MissionDefine.eMissionTabType.DAILY:
                    //デイリー
                    _dailyInfoDic = _workDataManager.missionData.missionDailyInfoDic;
                    // Cleared first so that index i - 1 again points at the element just added.
                    _infoDailyList.Clear();
                    for (int i = 1; i <= _dailyInfoDic.Count; i++)
                    {
                        int id = (int)_dailyInfoDic[i].id;
                        _infoDailyList.Add(_dailyInfoDic[i]);
                        //ミッションマスターからデータを取得
                        List<MasterDailyMission.DailyMission> masterDailyMission = _masterDailyMission.GetListWithDailyMissionId(id);
                        MasterDailyMission.DailyMission dailyMission = masterDailyMission[0];
                        int rewardDispOrderNum = i - 1;
                        _infoDailyList[rewardDispOrderNum].dispOrder = dailyMission.dispOrder;
                    }
                    break;
                case MissionDefine.eMissionTabType.WEEKLY:
                    //ウィークリー
                    _weeklyInfoDic = _workDataManager.missionData.missionWeeklyInfoDic;
                    _infoWeeklyList.Clear();
                    for (int i = 1; i <= _weeklyInfoDic.Count; i++)
                    {
                        int id = (int)_weeklyInfoDic[i].id;
                        _infoWeeklyList.Add(_weeklyInfoDic[i]);
                        //ミッションマスターからデータを取得
                        List<MasterWeeklyMission.WeeklyMission> masterWeeklyMission = _masterWeeklyMission.GetListWithWeeklyMissionId(id);
                        MasterWeeklyMission.WeeklyMission weeklyMission = masterWeeklyMission[0];
                        int rewardDishOederNum = i - 1;
                        _infoWeeklyList[rewardDishOederNum].dispOrder = weeklyMission.dispOrder;
                    }
                    break;
                case MissionDefine.eMissionTabType.NORMAL:
                    //ノーマル
                    _normalInfoDic = _workDataManager.missionData.missionNormalInfoDic;
                    _infoNormaList.Clear();
                    for (int i = 1; i <= _normalInfoDic.Count; i++)
                    {
                        int id = (int)_normalInfoDic[i].id;
                        _infoNormaList.Add(_normalInfoDic[i]);
                        //ミッションマスターからデータを取得
                        List<MasterNormalMission.NormalMission> masterNormalMission = _masterNormalMission.GetListWithNormalMissionId(id);
                        MasterNormalMission.NormalMission normalMission = masterNormalMission[0];
                        int rewardDishOederNum = i - 1;
                        _infoNormaList[rewardDishOederNum].dispOrder = normalMission.dispOrder;
                    }

                    // The refilled list becomes the new unfiltered baseline. The stored filter,
                    // text and status are then applied again, and execSort false means ExecSort
                    // sorts without rebuilding the scroll view.
                    _originInfoNormaList = _infoNormaList;
                    

                    ExecSort(_nowFilter, _nowNameFilter, _nowStatusFilter, false);
                    break;
                case MissionDefine.eMissionTabType.LIMITED:
                    //リミテッド
                    _limitedInfoDic = _workDataManager.missionData.missionLimitedInfoDic;
                    _infoLimitedList.Clear();
                    for (int i = 1; i <= _limitedInfoDic.Count; i++)
                    {
                        int id = (int)_limitedInfoDic[i].id;
                        _infoLimitedList.Add(_limitedInfoDic[i]);
                        //ミッションマスターからデータを取得
                        List<MasterLimitedMission.LimitedMission> masterLimitedMission = _masterLimitedMission.GetListWithLimitedMissionId(id);
                        MasterLimitedMission.LimitedMission limitedMission = masterLimitedMission[0];
                        int rewardDishOederNum = i - 1;
                        _infoLimitedList[rewardDishOederNum].dispOrder = limitedMission.dispOrder;
                    }
                    break;
                default:
                    break;
            }
            // Opens the reward result popup once the list data is current; this method itself does
            // not redraw the list.
            _popupManager.OpenGetReward();
        }


        /// <summary>
        /// ゲーム側でエラーがあった場合の処理
        /// </summary>
        /// <param name="resultCode"></param>
        public void CallbackConnectError(Cute.NetworkTask.ResultCode resultCode)
        {
        }

        /// <summary>
        /// プログラム側でエラーがあった場合の処理
        /// </summary>
        /// <param name="resultCode"></param>
        public void CallbackError(int resultCode)
        {
            // Only result code 3157 is handled: it shows an error popup whose title button runs a
            // software reset. Every other code is ignored here.
            if (resultCode == 3157)
            {
                string titleText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
                string messageText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
                _sceneManager.OpenErrorPopup(titleText, messageText, Popup.eButtonType.TITLE, null, new System.Action(
                    () =>
                    {
                        Cute.ISoftwareReset.SoftwareReset();
                    }));
            }
        }

        /// <summary>
        /// タブの初期化
        /// </summary>
        private void InitSwitchButton()
        {
            //タブの初期化
            GameObject switchButton = GameObject.Instantiate(_prefabSwitchButton);
            // The tab prefab instance is parented under _switchButtonParent at a fixed (0, 235),
            // and its scale is reset to one after parenting.
            switchButton.transform.SetParent(_switchButtonParent.transform);
            switchButton.transform.localScale = Vector3.one;
            switchButton.transform.localPosition = new Vector3(0, 235);
            _switchButtonClass = switchButton.GetComponent<SwitchButton>();
            // The tab type cast to int selects the starting tab, so tab indices 0 to 3 must match
            // eMissionTabType values.
            _switchButtonClass.defaultActiveIndex = (int)_missionTabType;
            _switchButtonClass.SetText(0, _masterDataManager.GetStaticText(StaticText.TextId.Mission0005));
            _switchButtonClass.SetText(1, _masterDataManager.GetStaticText(StaticText.TextId.Mission0006));
            _switchButtonClass.SetText(2, _masterDataManager.GetStaticText(StaticText.TextId.Mission0007));
            _switchButtonClass.SetText(3, _masterDataManager.GetStaticText(StaticText.TextId.Mission0008));
            _switchButtonClass.Init();
            // Each of the four tabs binds OnClickSwitchButton by name, with its index i passed as
            // the argument for the method's tab type parameter. NGUI's EventDelegate finds the
            // method by this string, so renaming the method breaks the binding without a compile
            // error.
            for (int i = 0; i < 4; i++)
            {
                EventDelegate onClick = new EventDelegate(this, "OnClickSwitchButton");
                onClick.parameters[0].value = (object)i;
                _switchButtonClass.SetCallbackFunc(i, onClick);
            }

            //絞り込みをしたときのコールバック
            EventDelegate onPush = new EventDelegate(this, "PushSearchButton");
            // The filter button opens the filter popup through PushSearchButton.
            _openFilterButton.onClick.Add(onPush);
        }

        /// <summary>
        /// タブボタンを押した際に呼ばれるコールバック
        /// </summary>
        /// <param name="type"></param>
        public void OnClickSwitchButton(MissionDefine.eMissionTabType type)
        {
            // Set first because SetSort below sorts the newly selected tab's list. A tab switch
            // always drops a name or status filter: _infoNormaList goes back to the unfiltered
            // list and _nowFilter to AllSearch. The stored name text and status are left as they
            // were.
            _missionTabType = type;
            _infoNormaList = FilterMissionEmpty();
            _nowFilter = Filter.AllSearch;
            SetSort();

            // Any guide voice still playing is stopped before the new tab is shown.
            AudioManager audioManager = SingletonMonoBehaviour<AudioManager>.instance;
            if (audioManager.isPlayingVoice() == true)
            {
                audioManager.StopVoice();
            }

            // The switch re-assigns _missionTabType to the same value and derives _missionType
            // from it. For the normal tab it also resets the filter popup to match the cleared
            // filter. MAX and unknown values leave _missionType unchanged.
            switch (_missionTabType)
            {
                case MissionDefine.eMissionTabType.DAILY:
                    _missionTabType = MissionDefine.eMissionTabType.DAILY;
                    _missionType = MissionDefine.eMissionType.DAILY;
                    break;
                case MissionDefine.eMissionTabType.WEEKLY:
                    _missionTabType = MissionDefine.eMissionTabType.WEEKLY;
                    _missionType = MissionDefine.eMissionType.WEEKLY;
                    break;
                case MissionDefine.eMissionTabType.NORMAL:
                    _missionTabType = MissionDefine.eMissionTabType.NORMAL;
                    _missionType = MissionDefine.eMissionType.NORMAL;
                    //絞り込みポップアップをリセット
                    _popupManager.missionFilterPopup.Reset();
                    break;
                case MissionDefine.eMissionTabType.LIMITED:
                    _missionTabType = MissionDefine.eMissionTabType.LIMITED;
                    _missionType = MissionDefine.eMissionType.LIMITED;
                    break;
                default:
                    break;
            }

            // The list is swapped in ChangeList, which runs when the right-side out animation
            // ends. The countdown is refreshed straight away. Without that animation the list is
            // not rebuilt here.
            if (_inOutRightAnimation != null)
            {
                EventDelegate eventDelegate = new EventDelegate(ChangeList);
                _inOutRightAnimation.SetOutCallBack(eventDelegate);
                _inOutRightAnimation.PlayOutAnimation(true);
                UpdateLimitTime();
            }

            // The guide character is swapped only when naviId is 15, through ChangeNavi once the
            // left out animation ends.
            if (_workDataManager.missionData.naviId == 15 && _inOutLeftAnimation != null)
            {
                EventDelegate eventDelegate = new EventDelegate(ChangeNavi);
                _inOutLeftAnimation.SetOutCallBack(eventDelegate);
                _inOutLeftAnimation.PlayOutAnimation(true);
            }
        }

        /// <summary>
        /// 画面遷移の処理
        /// </summary>
        public override void OnClickBackButton()
        {
            // Ignored while a view change is in progress.
            if (_isViewChange)
            {
                return;
            }

            // Returns to the previous view when it is one of the six top screens listed; any other
            // previous view leads to Home.
            StageSceneDefine.eViewId viewId = SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId();
            switch (viewId)
            {
                case StageSceneDefine.eViewId.Atapon_Top:
                case StageSceneDefine.eViewId.Caravan_Top:
                case StageSceneDefine.eViewId.Medley_Top:
                case StageSceneDefine.eViewId.Party_Top:
                case StageSceneDefine.eViewId.Tour_Top:
                case StageSceneDefine.eViewId.Lottery_Top:
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(viewId, false);
                    break;
                default:
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home, false);
                    break;
            }
            SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
        }

        /// <summary>
        /// OSバック時の処理
        /// </summary>
        public override void OnPushOsBackKey()
        {
            //処理中は抜ける
            if (_isViewChange)
            {
                return;
            }
            // Plays the cancel sound. An open mission popup is closed instead of leaving; only
            // with no popup open does the key go back and call the base handler.
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
            if (_popupManager.IsPopupOpen())
            {
                _popupManager.ClosePopup();
                return;
            }
            OnClickBackButton();
            base.OnPushOsBackKey();
        }

        /// <summary>
        /// 遷移開始時の処理
        /// </summary>
        public override void PrepareEndView()
        {
            //メンテナンス中はセーブせずに終了する
            if (SingletonMonoBehaviour<TempData>.instance.maintenanceData.isMissionMaintenance)
            {
                // In mission maintenance the view ends at once, without SaveLocalUserData and
                // without the base preparation. _isViewChange is cleared before EndView.
                _isViewChange = false;
                EndView();
            }
            else
            {
                //ローカルのユーザデータをセーブ
                SaveLocalUserData();
                base.PrepareEndView();
            }
        }

        /// <summary>
        /// 詳細ボタンを押した際の処理
        /// </summary>
        /// <param name="missionTabType"></param>
        /// <param name="infoData"></param>
        /// <param name="rate"></param>
        /// <param name="musicName"></param>
        /// <param name="musicIcon"></param>
        public void OnPushDetailButtton(MissionDefine.eMissionTabType missionTabType, WorkMissionData.MissionInfoData infoData, float rate, string musicName, string musicIcon)
        {
            // Looks up the mission's condition type in the master for the given tab. For MAX or an
            // unknown tab, conditionType stays 0 and goes through the mapping below like any other
            // value.
            int conditionType = 0;
            switch (missionTabType)
            {
                case MissionDefine.eMissionTabType.DAILY:
                    MasterDailyMission.DailyMission dailyMission = _masterDailyMission.GetWithDailyMissionId((int)infoData.id);
                    conditionType = (int)dailyMission.conditionType;
                    break;
                case MissionDefine.eMissionTabType.WEEKLY:
                    MasterWeeklyMission.WeeklyMission weeklyMission = _masterWeeklyMission.GetWithWeeklyMissionId((int)infoData.id);
                    conditionType = (int)weeklyMission.conditionType;
                    break;
                case MissionDefine.eMissionTabType.NORMAL:
                    MasterNormalMission.NormalMission missionData = _masterNormalMission.GetWithNormalMissionId((int)infoData.id);
                    conditionType = (int)missionData.conditionType;

                    break;
                case MissionDefine.eMissionTabType.LIMITED:
                    MasterLimitedMission.LimitedMission limitedMission = _masterLimitedMission.GetWithLimitedMissionId((int)infoData.id);
                    conditionType = (int)limitedMission.conditionType;
                    break;
                case MissionDefine.eMissionTabType.MAX:
                    break;
                default:
                    break;
            }

            // Detail is only the starting value: every branch of the switch assigns a type, and
            // condition types not listed fall to CLOSE.
            MissionPopupManager.ePopupType popupType = MissionPopupManager.ePopupType.Detail;
            // conditionTypeに紐づくポップアップを開く
            switch ((MissionDefine.eConditionType)conditionType)
            {
                case MissionDefine.eConditionType.LIVE_RANDOM:
                case MissionDefine.eConditionType.LIVE_SPECIFIC:
                case MissionDefine.eConditionType.LIVE_FULLCOMBO:
                case MissionDefine.eConditionType.LIVE_SCORE:
                case MissionDefine.eConditionType.LIVE_MUSIC_LEVEL:
                case MissionDefine.eConditionType.LIVE_SPECIFIC_FULLCOMBO:
                case MissionDefine.eConditionType.LIVE_MASTER_PLUS:
                case MissionDefine.eConditionType.PRODUCER_LEVEL:
                case MissionDefine.eConditionType.PRP:
                case MissionDefine.eConditionType.EVENT_ITEM:
                case MissionDefine.eConditionType.LIVE:
                    popupType = MissionPopupManager.ePopupType.LIVE;
                    break;
                case MissionDefine.eConditionType.IDOL_LOVE_MAX:
                case MissionDefine.eConditionType.ALBUM:
                    popupType = MissionPopupManager.ePopupType.ALBUM;
                    break;
                case MissionDefine.eConditionType.IDOL_FAN_SOLO_TOTAL:
                case MissionDefine.eConditionType.IDOL_FAN_SOLO:
                case MissionDefine.eConditionType.LESSON:
                case MissionDefine.eConditionType.UNIT:
                case MissionDefine.eConditionType.STAR_LESSON:
                case MissionDefine.eConditionType.UNIT_NAME_CHANGE:
                case MissionDefine.eConditionType.IDOL_TRAINING:
                case MissionDefine.eConditionType.UNIT_FAVORITE:
                case MissionDefine.eConditionType.IDOL_LEVEL_MAX:
                case MissionDefine.eConditionType.TRAINER_LESSON:
                    popupType = MissionPopupManager.ePopupType.IDOL;
                    break;
                case MissionDefine.eConditionType.ROOM_BUY_ITEM:
                case MissionDefine.eConditionType.ROOM_LEVELUP_SPECIFIC:
                case MissionDefine.eConditionType.ROOM:
                case MissionDefine.eConditionType.ROOM_LEVEL_UP:
                case MissionDefine.eConditionType.ROOM_LIKE:
                    popupType = MissionPopupManager.ePopupType.ROOM;
                    break;
                case MissionDefine.eConditionType.MEMORY_COMMU_TOTAL:
                case MissionDefine.eConditionType.COMMU:
                case MissionDefine.eConditionType.MEMORY_COMMU:
                    popupType = MissionPopupManager.ePopupType.COMMU;
                    break;
                case MissionDefine.eConditionType.GACHA:
                    popupType = MissionPopupManager.ePopupType.GACHA;
                    break;
                case MissionDefine.eConditionType.INHERITNG:
                    popupType = MissionPopupManager.ePopupType.MENU;
                    break;
                case MissionDefine.eConditionType.IDOL_FAN_CUTE_TOTAL:
                case MissionDefine.eConditionType.IDOL_FAN_COOL_TOTAL:
                case MissionDefine.eConditionType.IDOL_FAN_PASSION_TOTAL:
                case MissionDefine.eConditionType.IDOL_FAN_ALL_TOTAL:
                case MissionDefine.eConditionType.IDOL_FAN_CUTE:
                case MissionDefine.eConditionType.IDOL_FAN_COOL:
                case MissionDefine.eConditionType.IDOL_FAN_PASSION:
                case MissionDefine.eConditionType.IDOL_FAN_ALL:
                case MissionDefine.eConditionType.PROFILE:
                    popupType = MissionPopupManager.ePopupType.PROFILE;
                    break;
                case MissionDefine.eConditionType.MISSION_GOSSIP:
                case MissionDefine.eConditionType.MISSION_COMIC:
                    popupType = MissionPopupManager.ePopupType.UWASA;
                    break;
                case MissionDefine.eConditionType.LOGIN:
                    popupType = MissionPopupManager.ePopupType.CLOSE;
                    break;
                case MissionDefine.eConditionType.MISSION_FRIEND:
                case MissionDefine.eConditionType.FRIEND:
                case MissionDefine.eConditionType.COMMENT:
                    popupType = MissionPopupManager.ePopupType.FRIEND;
                    break;
                case MissionDefine.eConditionType.EVENT_CLEAR:
                case MissionDefine.eConditionType.EVENT_COMBO:
                case MissionDefine.eConditionType.EVENT_FULLCOMBO:
                case MissionDefine.eConditionType.GROOVE_HAKOYURE:
                case MissionDefine.eConditionType.GROOVE_MASTER_PLUS:
                case MissionDefine.eConditionType.PARTY_LIVE:
                case MissionDefine.eConditionType.PARTY_SCORE_POS:
                case MissionDefine.eConditionType.PARTY_SCORE_ALL:
                case MissionDefine.eConditionType.PARTY_FULLCOMBO:
                case MissionDefine.eConditionType.TOUR_LIVE_COUNT_A_DAY:
                case MissionDefine.eConditionType.TOUR_LIVE_COUNT:
                case MissionDefine.eConditionType.TOUR_AREA_CLEAR:
                case MissionDefine.eConditionType.TOUR_MASTER_PLUS:
                case MissionDefine.eConditionType.TOUR_TARGET_COUNT:
                    popupType = MissionPopupManager.ePopupType.EVENT;
                    break;
                case MissionDefine.eConditionType.DAILY_MISSION_COMPLETE:
                    popupType = MissionPopupManager.ePopupType.CLOSE;
                    break;
                case MissionDefine.eConditionType.LOTTERY_EVENT:
                    popupType = MissionPopupManager.ePopupType.LOTTERY;
                    break;
                default:
                    popupType = MissionPopupManager.ePopupType.CLOSE;
                    break;
            }
            // rate, musicName and musicIcon are passed through unchanged.
            _popupManager.OpenDetail(popupType, infoData, rate, musicName, musicIcon);

        }

        /// <summary>
        /// 報酬受け取りAPIを呼ぶ処理
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        public void OnPushGetRewardButton(int type, int id)
        {
            if (_isViewChange)
            {
                return;
            }
            // The single id is wrapped in an array so one-mission and all-mission claims share
            // GetReward.
            int[] idList = {id};
            StartCoroutine(GetReward(type, idList));
        }

        /// <summary>
        /// すべて受け取るボタン
        /// </summary>
        public void OnClickAllReceiveButton()
        {
            if (_isViewChange)
            {
                return;
            }

            List<int> clearMissionId = new List<int>();
            List<WorkMissionData.MissionInfoData> missionList = new List<WorkMissionData.MissionInfoData>();

            // The list is chosen by _missionType, not by the tab. For normal missions it is
            // _originInfoNormaList, so an active name or status filter does not limit what is
            // claimed. An unknown type leaves the list empty, and an empty id array is still sent.
            switch (_missionType)
            {
                case MissionDefine.eMissionType.DAILY:
                    missionList = _infoDailyList;
                    break;
                case MissionDefine.eMissionType.WEEKLY:
                    missionList = _infoWeeklyList;
                    break;
                case MissionDefine.eMissionType.NORMAL:
                    missionList = _originInfoNormaList;
                    break;
                case MissionDefine.eMissionType.LIMITED:
                    missionList = _infoLimitedList;
                    break;
                default:
                    break;
            }

            for (int i = 0; i < missionList.Count; i++)
            {
                WorkMissionData.MissionInfoData missionData = missionList[i];
                if ((int)missionData.isReward == 1)
                {
                    // Ids are added while the list holds 20 or fewer, so at most 21 go into one
                    // request. For example, with 25 missions waiting, the first 21 in list order
                    // are sent.
                    if (clearMissionId.Count <= 20)
                    {
                        clearMissionId.Add((int)missionData.id);
                    }
                }
            }

            int[] idList = clearMissionId.ToArray();
            // The mission type is sent as int along with the ids.
            StartCoroutine(GetReward((int)_missionType, idList));

        }

        // ----------------------------------------------------------
        // フレームワークコールバック
        // ----------------------------------------------------------

        /// <summary>
        /// キャンセル処理
        /// </summary>
        /// <param name="popup"></param>
        private void OnClickCancelButton(Popup popup)
        {
            popup.Close();
        }

        //-------------
        //Private
        //-------------

        /// <summary>
        /// 全部受け取るボタンが押せるかどうか
        /// </summary>
        private void SetIsAllRewardButtonEnable()
        {
            Dictionary<int, WorkMissionData.MissionInfoData> missionInfoDic = null;
            int IsRewardNumb = 0;
            // Picks the current tab's dictionary, which stays null for MAX, unknown tabs or a
            // missing dictionary.
            switch (_missionTabType)
            {
                case MissionDefine.eMissionTabType.DAILY:
                    if (_dailyInfoDic != null) { missionInfoDic = _dailyInfoDic; };
                    break;
                case MissionDefine.eMissionTabType.WEEKLY:
                    if (_weeklyInfoDic != null) { missionInfoDic = _weeklyInfoDic; };
                    break;
                case MissionDefine.eMissionTabType.NORMAL:
                    if (_normalInfoDic != null) { missionInfoDic = _normalInfoDic; };
                    break;
                case MissionDefine.eMissionTabType.LIMITED:
                    if (_limitedInfoDic != null) { missionInfoDic = _limitedInfoDic; };
                    break;
                case MissionDefine.eMissionTabType.MAX:
                    break;
                default:
                    break;
            }
            //dicが取得できたら数えておく
            if (missionInfoDic != null)
            {
                // Counts missions whose isReward is 1, walking keys 1..Count. The button is
                // enabled when at least one is found, and disabled for a null or empty dictionary.
                for (int i = 1; i <= missionInfoDic.Count; i++)
                {
                    int rewardFlag = (int)missionInfoDic[i].isReward;
                    //報酬受け取り取ってなかったら数えとく
                    if (rewardFlag == 1)
                    {
                        IsRewardNumb++;
                    }
                }
            }
          
            //1つでも報酬受け取ってなかったら
            if (IsRewardNumb >= 1)
            {
                _allReceiveButton.isEnabled = true;
            }
            else
            {
                _allReceiveButton.isEnabled = false;
            }

        }

        /// <summary>
        /// ミッションタブの設定をとる
        /// </summary>
        private void SetMissionType()
        {
            // Same tab-to-type mapping as in OnClickSwitchButton. MAX and unknown tabs keep the
            // previous _missionType, which starts as DAILY.
            switch (_missionTabType)
            {
                case MissionDefine.eMissionTabType.DAILY:
                    _missionType = MissionDefine.eMissionType.DAILY;
                    break;
                case MissionDefine.eMissionTabType.WEEKLY:
                    _missionType = MissionDefine.eMissionType.WEEKLY;
                    break;
                case MissionDefine.eMissionTabType.NORMAL:
                    _missionType = MissionDefine.eMissionType.NORMAL;
                    break;
                case MissionDefine.eMissionTabType.LIMITED:
                    _missionType = MissionDefine.eMissionType.LIMITED;
                    break;
                case MissionDefine.eMissionTabType.MAX:
                    break;
                default:
                    break;
            }


        }

        /// <summary>
        /// 絞り込みボタンを押した時に呼ばれるコールバック
        /// </summary>
        private void PushSearchButton()
        {
            // Does nothing during a view change or while any mission popup is already open, so
            // popups never stack.
            if (_isViewChange)
            {
                return;
            }
            if (_popupManager.IsPopupOpen() == true)
            {
                return;
            }
            _popupManager.OpenFilter();
        }

        /// <summary>
        /// ローカルミッションをロード
        /// </summary>
        private void LoadLocalUserData()
        {
            // Load must run before the reads below. The counts and limit times are converted out
            // of their obscured types, and the two id lists are taken as the objects the local
            // data returns.
            _localData.missionLocalUserData.Load();
            _dailyLimitTime = (long)_localData.missionLocalUserData.dailyLimitTime;
            _weeklyLimitTime = (long)_localData.missionLocalUserData.weeklyLimitTime;
            _normalDicCount = (int)_localData.missionLocalUserData.normalDicCount;
            _localNormalIdList = _localData.missionLocalUserData.normalMissionIdList;
            _limitedDicCout = (int)_localData.missionLocalUserData.limitedDicCount;
            _localLimitedIdList = _localData.missionLocalUserData.limitedMissionIdList;
          
        }

        /// <summary>
        /// ローカルのミッションをセーブ
        /// </summary>
        private void SaveLocalUserData()
        {
            // Adds to _newNormalIdList the id of every normal mission that is cleared or has a
            // reward waiting, skipping ids already present. Missions with both flags 0 are not
            // recorded. The keys are copied to an array first, so this loop does not depend on
            // keys running 1..Count.
            if (_normalInfoDic != null)
            {
                //通常ミッションのIDリストを作る
                int[] normalInfoIdList = new int[_normalInfoDic.Count];
                _normalInfoDic.Keys.CopyTo(normalInfoIdList, 0);
                
                for (int j = 0; j < normalInfoIdList.Length; j++)
                {
                    WorkMissionData.MissionInfoData missionInfoData = _normalInfoDic[normalInfoIdList[j]];

                    if ((int)missionInfoData.isClear == 1 || (int)missionInfoData.isReward == 1)
                    {
                        if (!_newNormalIdList.Contains(missionInfoData.id))
                        {
                            _newNormalIdList.Add(missionInfoData.id);
                        }
                    }
                }
            }

            //限定ミッション
            if (_limitedInfoDic != null)
            {
                // Same recording step for limited missions into _newLimitedIdList.
                int[] limitedInfoIdList = new int[_limitedInfoDic.Count];
                _limitedInfoDic.Keys.CopyTo(limitedInfoIdList, 0);

                for (int i = 0; i < limitedInfoIdList.Length; i++)
                {
                    WorkMissionData.MissionInfoData missionInfoData = _limitedInfoDic[limitedInfoIdList[i]];

                    if ((int)missionInfoData.isClear == 1 || (int)missionInfoData.isReward == 1)
                    {
                        if (!_newLimitedIdList.Contains(missionInfoData.id))
                        {
                            _newLimitedIdList.Add(missionInfoData.id);
                        }
                    }
                }
            }

            // 各値をセットする
            _localData.missionLocalUserData.dailyLimitTime = (ObscuredLong)_dailyLimitTime;
            _localData.missionLocalUserData.weeklyLimitTime = (ObscuredLong)_weeklyLimitTime;
            // Unless changed through the public setters, the values written back are the ones read
            // in LoadLocalUserData. Save below persists them.
            _localData.missionLocalUserData.normalDicCount = (ObscuredInt)_normalDicCount;
            _localData.missionLocalUserData.SetNormalMissionIdList(_newNormalIdList);
            _localData.missionLocalUserData.limitedDicCount = (ObscuredInt)_limitedDicCout;
            _localData.missionLocalUserData.SetLimitedMissionIdList(_newLimitedIdList);

            // ローカルミッション保存
            _localData.missionLocalUserData.Save();
            // スタックNEWの保存
            _localData.missionLocalUserData.normalStackNewFlag = (ObscuredInt)0;
            // The stack NEW flag is reset to 0 and saved separately from the main save.
            _localData.missionLocalUserData.NormalStackNewFlagSave();

            // 新しいのがあるかどうか調べる
            int nextNewFlag = 0;
            // The plate NEW flag becomes 1 when any mission in _viewNormalMissionDic is missing
            // from _localNormalIdList. That is the list read at load time, not the one just saved.
            // For example, viewed ids {1, 2, 3} against a loaded list {1, 2} give 1.
            foreach (MasterNormalMission.NormalMission viewData in _viewNormalMissionDic.Values)
            {
                if (!_localNormalIdList.Contains(viewData.normalMissionId))
                {
                    nextNewFlag = 1;
                    break;
                }
            }
            // プレートNEWの保存
            SingletonMonoBehaviour<LocalData>.instance.missionLocalUserData.normalPlateNewFlag = (ObscuredInt)nextNewFlag;
            SingletonMonoBehaviour<LocalData>.instance.missionLocalUserData.NormalPlateNewFlagSave();
        }

        /// <summary>
        /// タイトルのセット
        /// </summary>
        protected void SetTitleBar()
        {
            // Refreshes the clear count and all-clear state for the current tab before setting the
            // title texts.
            SetMissionCompNum(_missionTabType);
            _sceneManager.SetTitleBarTitle(_masterDataManager.GetStaticText(StaticText.TextId.Mission0001));
            _sceneManager.SetTitleBarExplain(_masterDataManager.GetStaticText(StaticText.TextId.Mission0002));
        }

        /// <summary>
        /// スタティックテキストのセット
        /// </summary>
        private void SetStaticText()
        {
            _labelWarning.text = _masterDataManager.GetStaticText(StaticText.TextId.Mission0003);
            _labelAllReceive.text = _masterDataManager.GetStaticText(StaticText.TextId.Present0019);
            _labelNotMission.text = _masterDataManager.GetStaticText(StaticText.TextId.Mission0009);

            // Label texts are assigned above, before their size, colour and style are applied
            // here.
            NGUISurpport.SetTextFormat(_labelAllReceive, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
            NGUISurpport.SetTextFormat(_labelWarning, TextDefine.eFontSize.Size_18, TextDefine.eFontColor.Black, TextDefine.eTextType.Normal);
            NGUISurpport.SetTextFormat(_labelNotMission, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.Black, TextDefine.eTextType.Normal);
        }

        /// <summary>
        /// クリア数のセット
        /// </summary>
        private void SetMissionCompNum(MissionDefine.eMissionTabType type)
        {
            //ミッションクリアの数字の更新
            _isMissionAllClear = false;
            // _isMissionAllClear is reset first, so only a full count below can set it again.
            Dictionary<int, WorkMissionData.MissionInfoData> missionInfoDic = null;
            // 全ミッションの合計値
            int all = 0;
            // 達成してるミッションの合計値
            int complite = 0;
            switch (type)
            {
                 case MissionDefine.eMissionTabType.DAILY:
                    if (_dailyInfoDic != null) { missionInfoDic = _dailyInfoDic; };
                    break;
                case MissionDefine.eMissionTabType.WEEKLY:
                    if (_weeklyInfoDic != null) { missionInfoDic = _weeklyInfoDic; };
                    break;
                case MissionDefine.eMissionTabType.NORMAL:
                    if (_normalInfoDic != null) { missionInfoDic = _normalInfoDic; };
                    break;
                case MissionDefine.eMissionTabType.LIMITED:
                    if (_limitedInfoDic != null) { missionInfoDic = _limitedInfoDic; };
                    break;
                default:
                    all = 0;
                    break;
            }

            if (missionInfoDic != null)
            {
                all = missionInfoDic.Count;
                if (all > 0)
                {
                    for (int i = 1; i <= all; i++)
                    {
                        // Each mission adds isReward plus isClear. For example, three missions
                        // with (1,0), (0,1) and (0,0) give complite 2 and all 3, shown through the
                        // Common0080 format.
                        int isAble = (int)missionInfoDic[i].isReward + (int)missionInfoDic[i].isClear;
                        complite += isAble;
                    }
                }
            }
            //ミッションが0個ならテキスト表示
            if (all <= 0)
            {
                // The no-mission label shows for a null or empty dictionary and for tabs outside
                // the four cases.
                _labelNotMission.gameObject.SetActive(true);
            }
            else
            {
                _labelNotMission.gameObject.SetActive(false);
            }

            //リミテッドを全部達成していたらみしろの吹き出しを変える
            if (type == MissionDefine.eMissionTabType.LIMITED)
            {
                if (_objNaviMishiro != null)
                {
                    // Only for the limited tab, with _objNaviMishiro created and naviId 15: the
                    // bubble text changes when the done count equals the mission count.
                    if (complite == all && _workDataManager.missionData.naviId == 15)
                    {
                        //みしろの吹き出し
                        _mishiro.SetText(_masterDataManager.GetStaticText(StaticText.TextId.Mission0041), 6, 12);
                    }
                }
            }

            // All-clear requires at least one mission and every mission counted. InitScrollView
            // reads this to pick the bubble text.
            if (complite > 0 && all > 0 && complite == all)
            {
                _isMissionAllClear = true;
            }

            _labelMissionCompleteNum.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Common0080), complite, all);
        }

        /// <summary>
        /// Redraws the list for the current tab after a tab change or SetClearIcon. The limit
        /// display defaults to on and the filter button to off; the normal and limited branches
        /// override these.
        /// </summary>
        private void ChangeList()
        {
            SetMissionCompNum(_missionTabType);
            _limitObj.SetActive(true);
            //タブを開いたら絞り込みを消す
            _openFilterButton.gameObject.SetActive(false);
            switch (_missionTabType)
            {
                case MissionDefine.eMissionTabType.DAILY:
                    _scrollViewNormal.gameObject.SetActive(true);
                    _scrollBarNormal.gameObject.SetActive(true);
                    _scrollViewLimited.gameObject.SetActive(false);
                    _scrollBarLimited.gameObject.SetActive(false);
                    if (_dailyInfoDic != null)
                    {
                        // _createView is shared by the daily, weekly and normal tabs because they
                        // use one _scrollManager. The first of them shown creates the list with
                        // the plate callbacks; later ones only rebuild it with a new row count.
                        if (_createView == 0)
                        {
                            _createView++;
                            _scrollManager.CreateList(_dailyInfoDic.Count, InitPlate, SetPlateData);
                        }
                        else
                        {
                            _scrollManager.RecreateScrollView(_dailyInfoDic.Count, true, null, false);
                        }
                    }
                    else
                    {
                        // A null dictionary still rebuilds the list, with zero rows.
                        _scrollManager.RecreateScrollView(0, true, null, false);
                    }
                    _dragScrollView.scrollView = _scrollViewNormal;
                    break;
                case MissionDefine.eMissionTabType.WEEKLY:
                    _scrollViewNormal.gameObject.SetActive(true);
                    _scrollBarNormal.gameObject.SetActive(true);
                    _scrollViewLimited.gameObject.SetActive(false);
                    _scrollBarLimited.gameObject.SetActive(false);
                    if (_weeklyInfoDic != null)
                    {
                        if (_createView == 0)
                        {
                            _createView++;
                            _scrollManager.CreateList(_weeklyInfoDic.Count, InitPlate, SetPlateData);
                        }
                        else
                        {
                            _scrollManager.RecreateScrollView(_weeklyInfoDic.Count, true, null, false);
                        }
                    }
                    else
                    {
                        _scrollManager.RecreateScrollView(0, true, null, false);
                    }
                    _dragScrollView.scrollView = _scrollViewNormal;
                    break;
                case MissionDefine.eMissionTabType.NORMAL:
                    _limitObj.SetActive(false);
                    _openFilterButton.gameObject.SetActive(true);
                    _scrollViewNormal.gameObject.SetActive(true);
                    _scrollBarNormal.gameObject.SetActive(true);
                    _scrollViewLimited.gameObject.SetActive(false);
                    _scrollBarLimited.gameObject.SetActive(false);
                    if (_normalInfoDic != null)
                    {
                        if (_createView == 0)
                        {
                            _createView++;
                            _scrollManager.CreateList(_normalInfoDic.Count, InitPlate, SetPlateData);
                        }
                        else
                        {
                            // Creation uses the full dictionary count, but a rebuild uses
                            // _infoNormaList.Count, which is the filtered count while a filter is
                            // active.
                            _scrollManager.RecreateScrollView(_infoNormaList.Count, true, null, false);
                        }
                    }
                    else
                    {
                        _scrollManager.RecreateScrollView(0, true, null, false);
                    }
                    _dragScrollView.scrollView = _scrollViewNormal;
                    break;
                case MissionDefine.eMissionTabType.LIMITED:
                    _viewLimitedMission++;
                    _limitObj.SetActive(false);
                    _scrollViewNormal.gameObject.SetActive(false);
                    _scrollBarNormal.gameObject.SetActive(false);
                    _scrollViewLimited.gameObject.SetActive(true);
                    _scrollBarLimited.gameObject.SetActive(true);
                    if (_limitedInfoDic != null)
                    {
                        if (_creatLimitedView == 0)
                        {
                            _creatLimitedView++;
                            _scrollManagerLimited.CreateList(_limitedInfoDic.Count, InitPlate, SetPlateData);
                        }
                        else
                        {
                            _scrollManagerLimited.RecreateScrollView(_limitedInfoDic.Count, true, null, false);
                        }
                    }
                    else
                    {
                        // With no limited data and no limited list created yet, the shared scroll
                        // view is shown and emptied instead of the limited one.
                        if (_creatLimitedView == 0)
                        {
                            _scrollViewNormal.gameObject.SetActive(true);
                            _scrollBarNormal.gameObject.SetActive(true);
                            _scrollManager.RecreateScrollView(0, true, null, false);
                        }
                        else
                        {
                            _scrollManagerLimited.RecreateScrollView(0, true, null, false);
                        }
                    }
                    _dragScrollView.scrollView = _scrollViewLimited;
                    break;
                default:
                    break;
            }

            // The reward button state is refreshed for the new tab, then the right-side in
            // animation brings the list back.
            SetIsAllRewardButtonEnable();
            _inOutRightAnimation.PlayInAnimation(true);
        }

        private void ChangeNavi()
        {

            // Runs when the left out animation ends. _objNaviMishiro is shown only on the limited
            // tab and _objNaviChara otherwise; both must already exist from CreateNaviCharaPre.
            if (_missionTabType == MissionDefine.eMissionTabType.LIMITED)
            {
                _objNaviMishiro.gameObject.SetActive(true);
                _objNaviChara.gameObject.SetActive(false);

            }
            else 
            {
                _objNaviMishiro.gameObject.SetActive(false);
                _objNaviChara.gameObject.SetActive(true);
            }

            _inOutLeftAnimation.PlayInAnimation(true);
        }


        /// <summary>
        /// Indexes the pool directly with no fallback, so a path that ItemTextureLoad never loaded
        /// throws KeyNotFoundException.
        /// </summary>
        public Texture2D GetTexture(string texturePath)
        {
            return texturePoolDic[texturePath];
        }

        /// <summary>
        /// アセットバンドルの読み込み
        /// </summary>
        private void AddLoadResouces()
        {
            // アイテムアイコン
            for (int i = 0; i < itemIconList.Count; i++)
            {
                // Every collected icon and room thumbnail bundle is queued, followed by the
                // mission atlas bundle and the resources for both guide characters. MissionInit
                // calls this just before StartLoad.
                _sceneManager.AddLoadResource(itemIconList[i]);
            }

            // ルームサムネイル
            for (int i = 0; i < roomThumnailList.Count; i++)
            {
                _sceneManager.AddLoadResource(roomThumnailList[i]);
            }
            // アトラスバンドル
            _sceneManager.AddLoadResource("atlas_mission.unity3d");

            // ナビキャラ
            NaviChara.AddLoadResourcesToSceneManager();

            // みしろ
            NaviChara.AddLoadResourcesToSceneManagerMishiro();
        }

        /// <summary>
        /// 報酬を見える状態にするかどうか
        /// </summary>
        protected bool IsViewRewardType(int type)
        {
            // Ten reward types count as viewable; every other type returns false.
            bool isViewRewardType = false;
            // チャレンジミッション対応
            switch ((GameDefine.eRewardType)type)
            {
                case GameDefine.eRewardType.Money:
                case GameDefine.eRewardType.FriendPoint:
                case GameDefine.eRewardType.ChargeJewel:
                case GameDefine.eRewardType.FreeJewel:
				case GameDefine.eRewardType.Item:
				case GameDefine.eRewardType.Card:
				case GameDefine.eRewardType.RoomItem:
				case GameDefine.eRewardType.Community:
				case GameDefine.eRewardType.LiveData:
				case GameDefine.eRewardType.Emblem:
					isViewRewardType = true;
                    break;
                default:
                    isViewRewardType = false;
                    break;
            }
            return isViewRewardType;
        }

        /// <summary>
        /// 報酬の画像をロードする用の文字列を作る
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        protected void AddRewardIconList(int type, int id)
        {
            // Builds a normal and a small (_ss) bundle name for each reward type. Both stay empty
            // for unknown types and are then skipped.
            string path = string.Empty;
            string pathSm = string.Empty;
            // チャレンジミッション対応
            switch ((GameDefine.eRewardType)type)
            {
                case GameDefine.eRewardType.Money:
                    path = "item_90001_s.unity3d";
                    pathSm = "item_90001_ss.unity3d";
                    break;
                case GameDefine.eRewardType.FriendPoint:
                    path = "item_90011_s.unity3d";
                    pathSm = "item_90011_ss.unity3d";
                    break;
                case GameDefine.eRewardType.ChargeJewel:
                case GameDefine.eRewardType.FreeJewel:
                    path = "item_90021_s.unity3d";
                    pathSm = "item_90021_ss.unity3d";
                    break;
                case GameDefine.eRewardType.Item:
                    // D5 pads the id to five digits: id 42 gives item_00042_s.unity3d and
                    // item_00042_ss.unity3d.
                    path = string.Format("item_{0:D5}_s.unity3d", id);
                    pathSm = string.Format("item_{0:D5}_ss.unity3d", id);
                    break;
                case GameDefine.eRewardType.Card:
                    // The custom format 000000 pads to six digits like D6: id 123 gives
                    // card_000123_s.unity3d.
                    path = string.Format("card_{0:000000}_s.unity3d", id);
                    pathSm = string.Format("card_{0:000000}_ss.unity3d", id);
                    break;
                case GameDefine.eRewardType.RoomItem:
                    path = string.Format("room_icon_{0:D6}.unity3d", id);
                    pathSm = string.Format("room_icon_{0:D6}_ss.unity3d", id);

                    //ルームアイテムのみサムネイルも読み込む
                    if (!roomThumnailList.Contains(string.Format("room_thumbnail_{0:D6}_{1}.unity3d", id,1)))
                    {
                        roomThumnailList.Add(string.Format("room_thumbnail_{0:D6}_{1}.unity3d", id,1));
                    }
                    
                    break;
				case GameDefine.eRewardType.LiveData:
					// Live data has a single bundle resolved by StageUtil, so pathSm stays empty.
					path = StageUtil.GetRewardIconAssetBundlePath((int)GameDefine.eRewardType.LiveData, id);
					break;
				case GameDefine.eRewardType.Community:
	                // These format strings contain no placeholder, so id is ignored and every
	                // community reward shares one bundle. The same holds for Emblem below.
	                path = string.Format("item_00008_s.unity3d", id);
	                pathSm = string.Format("item_00008_ss.unity3d", id);
	                break;
                case GameDefine.eRewardType.Emblem:
                    path = string.Format("item_00007_s.unity3d", id);
                    pathSm = string.Format("item_00007_ss.unity3d", id);
                    break;
                default:
                    break;
            }
            // リストに含まれていなければ追加する
            if (!itemIconList.Contains(path))
            {
                if (path != string.Empty)
                {
                    itemIconList.Add(path);
                }
            }
            if (!itemIconList.Contains(pathSm))
            {
                if (pathSm != string.Empty)
                {
                    itemIconList.Add(pathSm);
                }
            }
        }

        /// <summary>
        /// アイテムテクスチャ読み込み
        /// </summary>
        protected void ItemTextureLoad(int type, int id)
        {
            // Mirrors AddRewardIconList with Resources paths, loading each texture into
            // texturePoolDic at most once.
            string path = string.Empty;
            string pathSm = string.Empty;

            // チャレンジミッション対応
            switch ((GameDefine.eRewardType)type)
            {
                case GameDefine.eRewardType.Money:
                    path = "Item/item_90001_s";
                    pathSm = "Item/item_90001_ss";
                    break;
                case GameDefine.eRewardType.FriendPoint:
                    path = "Item/item_90011_s";
                    pathSm = "Item/item_90011_ss";
                    break;
                case GameDefine.eRewardType.ChargeJewel:
                case GameDefine.eRewardType.FreeJewel:
                    path = "Item/item_90021_s";
                    pathSm = "Item/item_90021_ss";
                    break;
                case GameDefine.eRewardType.Item:
                    // {0:00000} pads like D5: id 42 gives Item/item_00042_s.
                    path = string.Format("Item/item_{0:00000}_s", id);
                    pathSm = string.Format("Item/item_{0:00000}_ss", id);
                    break;
                case GameDefine.eRewardType.Card:
                    // Card rewards load only the small texture, directly here; path and pathSm
                    // stay empty, so the shared code below skips them. Id 123 gives
                    // Card/000123/card/card_000123_s.
                    string cardPath = string.Format("Card/{0:D6}/card/card_{0:D6}_s", id);
                    if (!texturePoolDic.ContainsKey(cardPath) && cardPath != string.Empty)
                    {
                        Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(cardPath, true);
                        texturePoolDic.Add(cardPath, texture);
                    }
                    break;
                case GameDefine.eRewardType.RoomItem:
                    path = string.Format("Room/Icon/{0:D6}/room_item_{0:D6}_s", id);
                    pathSm = string.Format("Room/Icon/{0:D6}/room_item_{0:D6}_ss", id);
                    break;
				case GameDefine.eRewardType.LiveData:
					path = StageUtil.GetRewardIconTexturePath((int)GameDefine.eRewardType.LiveData, id);
					break;
                case GameDefine.eRewardType.Community:
					path = "Item/item_00008_s";
					pathSm = "Item/item_00008_ss";
					break;
                case GameDefine.eRewardType.Emblem:
                    path = "Item/item_00007_s";
                    pathSm = "Item/item_00007_ss";
                    break;
                default:
                    break;
            }
            // リストになければ追加する
            if (!texturePoolDic.ContainsKey(path) && path != string.Empty)
            {
                Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path, true);
                texturePoolDic.Add(path, texture);
            }
            if (!texturePoolDic.ContainsKey(pathSm) && pathSm != string.Empty)
            {
                Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(pathSm, true);
                texturePoolDic.Add(pathSm, texture);
            }
        }
        //ナビキャラのプレハブを生成
        private void CreateNaviCharaPre()
        {
            // Both guide objects are instances of the same _baseNaviChara prefab under different
            // parents, and both start inactive. CreateNaviChara and ChangeNavi rely on them
            // existing.
            _objNaviChara = GameObject.Instantiate(_baseNaviChara);
            _objNaviChara.transform.SetParent(_naviCharaParent.transform);
            _objNaviChara.transform.localScale = Vector3.one;
            _objNaviChara.SetActive(false);

            _objNaviMishiro = GameObject.Instantiate(_baseNaviChara);
            _objNaviMishiro.transform.SetParent(_mishiroParent.transform);
            _objNaviMishiro.transform.localScale = Vector3.one;
            _objNaviMishiro.SetActive(false);
        }
        //ナビキャラを生成
        private void CreateNaviChara()
        {
            // Both guides are activated and initialised, and each initCallback requests the
            // scene's load fade-out. The first uses Init and the second InitMishiro, each with its
            // own starting bubble text.
            _objNaviChara.SetActive(true);
            _chihiro = _objNaviChara.GetComponent<NaviChara>();
            _chihiro.initCallback = () =>
            {
                SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
            };
            _chihiro.Init(false, false);
            _chihiro.SetText(_masterDataManager.GetStaticText(StaticText.TextId.Mission0021), 1, 32);


            _objNaviMishiro.SetActive(true);
            _mishiro = _objNaviMishiro.GetComponent<NaviChara>();
            _mishiro.initCallback = () =>
            {
                SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
            };
            _mishiro.InitMishiro(false);
            _mishiro.SetText(_masterDataManager.GetStaticText(StaticText.TextId.Mission0037), 6, 10);
        }

        // アセットバンドルのリソースのロード＆適用が完了した際のコールバック
        public override void FinishLoad()
        {
            // The mission atlas is loaded before anything is built. In its callback the object is
            // deactivated and reactivated, which makes Unity run OnDisable and OnEnable on its
            // enabled components, and then AfterFinishLoad builds the screen.
            SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas("Atlas/Mission/MissionCommon",
                () =>
                {
                    gameObject.SetActive(false);
                    gameObject.SetActive(true);
                    AfterFinishLoad();
                });
        }

        protected virtual void AfterFinishLoad()
        {
            // Order matters: the guide objects must exist before InitScrollView, which calls
            // CreateNaviChara, and textures are pooled before the first list is created. Popups
            // are created last. An override that skips this base method loses the whole setup.
            CreateNaviCharaPre();

            // アイテムテクスチャの登録
            SetMissionItemTextureLoad();

            //ミッションのスクロールビューをInitする
            InitScrollView();
            //ミッションの報酬ポップアップを生成する
            _popupManager.CreatePopupMissionDetailReward();
            //報酬受け取りポップアップを生成する
            _popupManager.CreatePopupMissionGetReward();
            //絞り込みポップアップを生成する
            _popupManager.CreatePopupMissionSort();
        }


        //画像の取得
        private void SetMissionItemTextureLoad()
        {
            // デイリー
            if (_masterDailyMission != null && _dailyInfoDic != null)
            {
                // Walks the same missions and reward rows as SetMissionDic but loads textures
                // instead of queuing bundles. Each block needs both its master and its info
                // dictionary.
                for (int i = 1; i <= _dailyInfoDic.Count; i++)
                {
                    int id = (int)_dailyInfoDic[i].id;
                    List<MasterDailyMission.DailyMission> masterDailyMission = _masterDailyMission.GetListWithDailyMissionId(id);
                    for (int j = 0; j < masterDailyMission.Count; j++)
                    {
                        MasterDailyMission.DailyMission temp = masterDailyMission[j];
                        ItemTextureLoad((int)temp.rewardType, (int)temp.rewardId);
                    }
                }
            }

            // ウィークリー
            if (_masterWeeklyMission != null && _weeklyInfoDic != null)
            {
                for (int i = 1; i <= _weeklyInfoDic.Count; i++)
                {
                    int id = (int)_weeklyInfoDic[i].id;
                    List<MasterWeeklyMission.WeeklyMission> masterWeeklyMission = _masterWeeklyMission.GetListWithWeeklyMissionId(id);
                    for (int j = 0; j < masterWeeklyMission.Count; j++)
                    {
                        MasterWeeklyMission.WeeklyMission temp = masterWeeklyMission[j];
                        ItemTextureLoad((int)temp.rewardType, (int)temp.rewardId);
                    }
                }
            }

            // ノーマル
            if (_masterNormalMission != null && _normalInfoDic != null)
            {
                // As in SetMissionDic, normal rewards come from the whole normal master, not only
                // the player's missions.
                foreach (KeyValuePair<int, MasterNormalMission.NormalMission> masterData in _masterNormalMission.dictionary)
                {
                    ItemTextureLoad((int)masterData.Value.rewardType, (int)masterData.Value.rewardId);
                }
                
            }

            // リミテッド
            if (_masterLimitedMission != null && _limitedInfoDic != null)
            {
                for (int i = 1; i <= _limitedInfoDic.Count; i++)
                {
                    int id = (int)_limitedInfoDic[i].id;
                    List<MasterLimitedMission.LimitedMission> masterLimitedMission = _masterLimitedMission.GetListWithLimitedMissionId(id);
                    for (int j = 0; j < masterLimitedMission.Count; j++)
                    {
                        MasterLimitedMission.LimitedMission temp = masterLimitedMission[j];
                        ItemTextureLoad((int)temp.rewardType, (int)temp.rewardId);
                    }
                }
            }
        }

        /// <summary>
        /// On the first visit the mission tutorial opens with the footer disabled. It is marked
        /// finished and saved as soon as loading starts, so the flag is stored before the tutorial
        /// has been seen.
        /// </summary>
        public override void StartViewProcess()
        {
            base.StartViewProcess();
            // タイトルバーインアニメーションをさせる
            SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();

            // チュートリアルをまだ見ていなければ
            if(!_localData.tutorialData.IsTutorialFinish(TutorialDefine.eTutorialHelp.Mission))
            {
                //チュートリアル画像を読み込む
                SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(false);
                _tutorialTextureManager = NGUITools.AddChild(gameObject, _prefabTutorialTextureManager).GetComponent<TutorialTextureManager>();
                _tutorialTextureManager.Create();
                _tutorialTextureManager.Init(TutorialTextureView.TutorialId.MissionTop);
                _tutorialTextureManager.StartLoad(FinishLoadTutorial, false);

                _localData.tutorialData.SetTutorialFinish(TutorialDefine.eTutorialHelp.Mission, true);
                _localData.tutorialData.Save();
            }
            else
            {
                FinishTutorial();
            }


        }

        private void FinishLoadTutorial()
        {
            // The footer is re-enabled once the tutorial images have loaded; FinishTutorial is
            // passed as the close callback.
            SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(true);
            _tutorialTextureManager.FinishLoad();

            _tutorialTextureManager.Open(FinishTutorial);

        }

        private void FinishTutorial()
        {

        }

        public override void OnEndInAnimation()
        {
            // On the limited tab with naviId 15 the second guide speaks once; otherwise the first
            // guide speaks once. Because this is an else-if, a later in animation on the limited
            // tab, after the second guide has spoken, plays the first guide's voice if it has not
            // yet played.
            base.OnEndInAnimation();
            // リミテッドのミッション
            if (_missionTabType == MissionDefine.eMissionTabType.LIMITED && _voiceCountMishiro<0 && _workDataManager.missionData.naviId ==15)
            {
                _mishiro.PlaySound(NaviChara.eNaviChara.MISHIRO);
                _voiceCountMishiro++;
            }
            else if (_voiceCountChihiro < 0)
            {
                _chihiro.PlaySound(NaviChara.eNaviChara.CHIHIRO);
                _voiceCountChihiro++;
            }

           
        }

        public override void FinishLoadFadeIn()
        {
            // Releases the three UI atlases and the bundle groups queued in AddLoadResouces, then
            // runs the base handler.
            List<string> uiList = new List<string>();
            uiList.Add("Atlas/Mission/MissionCommon");
            uiList.Add("Atlas/Room/Common/RoomCommon");
            uiList.Add("Atlas/CardIconCommon/CardIconCommon");

            SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(uiList);

            // ルームサムネイル解放
            SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(roomThumnailList);
            // アイテムアイコン解放
            SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(itemIconList);
            base.FinishLoadFadeIn();
        }

        /// <summary>
        /// スクロールビューのInit
        /// </summary>
        protected virtual void InitScrollView()
        {
            // ナビキャラ　
            CreateNaviChara();

            //タブに応じてナビを切り替える
            if (_missionTabType == MissionDefine.eMissionTabType.LIMITED && _workDataManager.missionData.naviId == 15)
            {
                // Limited tab with naviId 15: the second guide gets its default text, replaced by
                // the all-clear text when SetMissionCompNum (run from MissionInit through
                // SetTitleBar) found every mission done.
                string text = _masterDataManager.GetStaticText(StaticText.TextId.Mission0037);
                _mishiro.SetText(text, 6, 10);

                if (_isMissionAllClear)
                {
                    text = _masterDataManager.GetStaticText(StaticText.TextId.Mission0041);
                    _mishiro.SetText(text, 6, 12);
                }

                _objNaviChara.gameObject.SetActive(false);
                _objNaviMishiro.gameObject.SetActive(true);
                // 時間制限を表示しない
                _limitObj.SetActive(false);
            }
            else if (_missionTabType == MissionDefine.eMissionTabType.LIMITED)
            {
                // The limited tab without naviId 15 keeps the first guide. The limit display is
                // hidden on the limited tab either way.
                _objNaviChara.gameObject.SetActive(true);
                _objNaviMishiro.gameObject.SetActive(false);
                // 時間制限を表示しない
                _limitObj.SetActive(false);
            }
            else
            {
                _objNaviChara.gameObject.SetActive(true);
                _objNaviMishiro.gameObject.SetActive(false);
                // 時間制限を表示する
                _limitObj.SetActive(true);
            }

            // The first list is sized by the view dictionary counts, one entry per player mission.
            // The creation counters are raised so that ChangeList later rebuilds the list instead
            // of creating it again.
            switch (_missionTabType)
            {
                case MissionDefine.eMissionTabType.DAILY:
                    _createView++;
                    _scrollManager.CreateList(_viewDailyMissionDic.Count, InitPlate, SetPlateData);
                    break;
                case MissionDefine.eMissionTabType.WEEKLY:
                    _createView++;
                    _scrollManager.CreateList(_viewWeeklyMissionDic.Count, InitPlate, SetPlateData);
                    break;
                case MissionDefine.eMissionTabType.NORMAL:
                    _createView++;
                    _scrollManager.CreateList(_viewNormalMissionDic.Count, InitPlate, SetPlateData);
                    break;
                case MissionDefine.eMissionTabType.LIMITED:
                    _viewLimitedMission++;
                    _creatLimitedView++;
                    _scrollManagerLimited.CreateList(_viewLimitedMissionDic.Count, InitPlate, SetPlateData);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// スクロールビュー用のPlateをInitする関数
        /// </summary>
        /// <param name="plate"></param>
        private void InitPlate(GameObject plate)
        {
            // Called by the scroll manager for each plate object it creates; gives the plate a
            // reference back to this panel.
            MissionListPlate missionListPlate = plate.GetComponent<MissionListPlate>();
            missionListPlate.Init(this);
        }

        /// <summary>
        /// スクロールビュー用のPlateのデータをセットする関数
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="dataIndex"></param>
        private void SetPlateData(GameObject obj, int dataIndex)
        {
            // dataIndex is zero-based into the current tab's sorted list, and dataNumber is
            // one-based: index 0 shows the first sorted mission as number 1. An index past the
            // list's end throws, so the scroll manager's row count must match the list.
            int dataNumber = dataIndex + 1;
            MissionListPlate missionListPlate = obj.GetComponent<MissionListPlate>();

            switch (_missionTabType)
            {
                case MissionDefine.eMissionTabType.DAILY:
                    missionListPlate.SetMissionData(dataNumber, _infoDailyList[dataIndex]);
                    break;
                case MissionDefine.eMissionTabType.WEEKLY:
                    missionListPlate.SetMissionData(dataNumber, _infoWeeklyList[dataIndex]);
                    break;
                case MissionDefine.eMissionTabType.NORMAL:
                    missionListPlate.SetMissionData(dataNumber, _infoNormaList[dataIndex]);
                    break;
                case MissionDefine.eMissionTabType.LIMITED:
                    missionListPlate.SetMissionData(dataNumber, _infoLimitedList[dataIndex]);
                    break;
                default:
                    break;
            }
        }



        public void SetClearIcon()
        {
            List<WorkMissionReward> rewardList = null;
            WorkMissionData.MissionInfoData missionInfoData = null;
            // For each reward entry, the dictionary for that entry's mission type is chosen, and
            // then every reward entry's individualMissionId is matched against it. Matching
            // missions become cleared with no reward waiting. The edits are made on the shared
            // MissionInfoData objects, so the display lists see them; SetSort and ChangeList then
            // redraw the current tab.
            rewardList = SingletonMonoBehaviour<WorkDataManager>.instance.missionData.rewardList;
            //達成したやつから探してくる
            for (int i = 0; i < rewardList.Count; i++)
            {
                Dictionary<int, WorkMissionData.MissionInfoData> stackInfoDic = null;
                // ミッションタイプに応じたInfoDicを探してくる
                int missionType = (int)rewardList[i].missionType;
                switch ((MissionDefine.eMissionType)missionType)
                {
                    case MissionDefine.eMissionType.DAILY:
                        stackInfoDic = _dailyInfoDic;
                        break;
                    case MissionDefine.eMissionType.WEEKLY:
                        stackInfoDic = _weeklyInfoDic;
                        break;
                    case MissionDefine.eMissionType.NORMAL:
                        stackInfoDic = _normalInfoDic;
                        break;
                    case MissionDefine.eMissionType.LIMITED:
                        stackInfoDic = _limitedInfoDic;
                        break;
                    case MissionDefine.eMissionType.MAX:
                        break;
                    default:
                        break;
                }

                //上で宣言したDictにミッションが入ってたら
                if (stackInfoDic != null)
                {
                    //達成した分の要素数だけ回す
                    for (int j = 0; j < rewardList.Count; j++)
                    {
                        //InformationDicから一致するやつを探してくる
                        foreach (KeyValuePair<int, WorkMissionData.MissionInfoData> missioninfo in stackInfoDic)
                        {
                            if ((int)missioninfo.Value.id == (int)rewardList[j].individualMissionId)
                            {
                               missionInfoData = missioninfo.Value;
                               missionInfoData.isClear = 1;
                               missionInfoData.isReward = 0;
                            }
                        }
                    }
                }
            }
            SetSort();    
            ChangeList();
        }

        ///<summary>　
        ///ソートを行うやつ
        ///</summary>
        private void SetSort()
        {
            // Sort order: missions not cleared come before cleared ones, then missions with a
            // reward waiting before those without, then ascending dispOrder. For example, A
            // (isClear 0, isReward 1, dispOrder 5), B (0, 0, 1) and C (1, 0, 0) sort as A, B, C.
            // The list is sorted in place; for the normal tab this is whatever list _infoNormaList
            // holds, filtered or not.
            List<WorkMissionData.MissionInfoData> sortTarget = null;
            switch (_missionTabType)
            {
                case MissionDefine.eMissionTabType.DAILY:
                    sortTarget = _infoDailyList;
                    break;
                case MissionDefine.eMissionTabType.WEEKLY:
                    sortTarget = _infoWeeklyList;
                    break;
                case MissionDefine.eMissionTabType.NORMAL:
                    sortTarget = _infoNormaList;
                    break;
                case MissionDefine.eMissionTabType.LIMITED:
                    sortTarget = _infoLimitedList;
                    break;
                default:
                    break;
            }
            if (sortTarget != null)
            {
                //大小比較用デリゲートを使う
                sortTarget.Sort((WorkMissionData.MissionInfoData a, WorkMissionData.MissionInfoData b) =>
                {
                    // isClearが(未達成 0 < 達成 1)であること
                    if ((int)a.isClear < (int)b.isClear)
                    {
                        return -1;
                    }
                    else if ((int)a.isClear > (int)b.isClear)
                    {
                        return 1;
                    }
                    else
                    {
                        // isRewardが1のものを先にする
                        if ((int)a.isReward > (int)b.isReward)
                        {
                            return -1;
                        }
                        else if ((int)a.isReward < (int)b.isReward)
                        {
                            return 1;
                        }
                        else
                        {
                            if ((int)a.dispOrder < (int)b.dispOrder)
                            {
                                return -1;
                            }
                            else
                            {
                                return 1;
                            }
                        }
                    }
                });
            }
        }


        ///<summary>　
        ///ミッションを名前で絞る
        /// </summary>
        /// <param name="filterString">絞るための文字列</param>
        private List<WorkMissionData.MissionInfoData> FilterMissionIdolName(string filterString)
        {
            // Groups normal missions by the master's conditionValue2, skipping 0, and treats each
            // key as a chara id in masterCharaData. A group is kept whole when the converted
            // filter occurs in either the chara's converted kana name or name.
            List<WorkMissionData.MissionInfoData> emptyFilter = new List<WorkMissionData.MissionInfoData>();
            //アイドルIDをキーにしてミッションリストを保持する辞書
            Dictionary<int, List<WorkMissionData.MissionInfoData>> infoOfIdol = new Dictionary<int, List<WorkMissionData.MissionInfoData>>();
            

            //通常ミッション辞書から回す
            foreach (KeyValuePair<int, WorkMissionData.MissionInfoData> infoData in _normalInfoDic)
            {
                //コンディションバリュー２をとってきて
                int temp = (int)_masterNormalMission.GetWithNormalMissionId((int)infoData.Value.id).conditionValue2;
                //コンディションバリュー２が0以外だったら
                if (temp != 0)
                {
                    //辞書にそのIDが含まれているか
                    if (infoOfIdol.ContainsKey(temp))
                    {
                        infoOfIdol[temp].Add(infoData.Value);
                    }
                    //新規追加
                    else
                    {
                        infoOfIdol.Add(temp, new List<WorkMissionData.MissionInfoData> { infoData.Value });
                    }
                }
            }
            //ひらがなを半角カタカナに変換して比較する
            string filter = Kana.HiraganaToHankatakana(filterString);
            //　辞書に入れたリストを回す
            foreach (KeyValuePair<int, List<WorkMissionData.MissionInfoData>> temp in infoOfIdol)
            {
                //charaId(key)からキャラデータを取ってくる
                MasterCharaData.CharaData tempMissionData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData.Get(temp.Key);
                //ひらがなからカタカナに変換する
                string nameKana = Kana.HiraganaToHankatakana(tempMissionData.nameKana);
                string name = Kana.HiraganaToHankatakana(tempMissionData.name);

                //そのアイドルが文字列に対応していますか
                if (nameKana.IndexOf(filter) != -1 || name.IndexOf(filter) != -1)
                {
                    // Results come in dictionary iteration order; ExecSort sorts them afterwards.
                    for (int i = 0; i < temp.Value.Count; i++)
                    {
                        //Listにつめまくる
                        emptyFilter.Add(temp.Value[i]);
                    }
                } 
            }
            return emptyFilter;
        }

        ///<summary>　
        ///絞り込み前に戻す
        ///</summary>
        ///<remarks>
        ///絞り混み処理で絞ったミッションリストを元に戻すためのメソッド
        ///</remarks>
        private List<WorkMissionData.MissionInfoData> FilterMissionEmpty()
        {
            // Returns the stored list object itself, so later sorting of _infoNormaList also
            // reorders _originInfoNormaList.
            return _originInfoNormaList;
        }

        ///<summary>　
        ///ミッションを達成状態で絞る
        ///</summary>
        private List<WorkMissionData.MissionInfoData> FilterMissionStatus(StatusFilter status)
        {
            //ノーマルミッションをステータスでしぼる
            List<WorkMissionData.MissionInfoData> filterdInfoNorma = new List<WorkMissionData.MissionInfoData>();
            switch (status)
            {
                // The cleared and not-cleared cases build a new list from _normalInfoDic, so
                // filtering never changes the baseline list.
                case StatusFilter.ClearStatus:
                    //入っているミッションを回す
                    foreach (KeyValuePair<int, WorkMissionData.MissionInfoData> temp in _normalInfoDic)
                    {
                        //報酬受け取り可能もしくはクリアしていれば
                        if ((int)temp.Value.isReward == 1 || (int)temp.Value.isClear == 1)
                        {
                            //Listで返してあげる
                            filterdInfoNorma.Add(temp.Value);
                        }

                    }
                    break;
                case StatusFilter.NotClearStatus:
                    //入っているミッションを回す
                    foreach (KeyValuePair<int, WorkMissionData.MissionInfoData> temp in _normalInfoDic)
                    {
                        //どちらも0ならば
                        if ((int)temp.Value.isReward == 0 && (int)temp.Value.isClear == 0)
                        {
                            filterdInfoNorma.Add(temp.Value);
                        }
                    }
                    break;
                case StatusFilter.AllStatus:
                    //絞り込み前のリストを返してあげる
                    filterdInfoNorma = FilterMissionEmpty();
                    break;
            }
            return filterdInfoNorma;
        }

        ///<summary>　
        ///絞り込みを確定して名前・ステータスで絞り込む
        ///</summary>
        public void ExecSort(Filter filter, string filterString, StatusFilter status = StatusFilter.AllStatus, bool execSort = true)
        {
            // The filter, text and status are stored before filtering so UpdateMissionDic can
            // apply the same filter after a reward claim. status defaults to AllStatus, which
            // matters only for StatusSearch.
            _nowFilter = filter;
            _nowStatusFilter = status;
            _nowNameFilter = filterString;
            // AllSearch restores the full list.
            switch (filter)
            {
                case Filter.AllSearch:
                    _infoNormaList = FilterMissionEmpty();
                    break;
                //アイドル名で絞る場合
                case Filter.NameSearch:
                    _infoNormaList = FilterMissionIdolName(filterString);
                    break;
                //達成ステータスで絞る場合
                case Filter.StatusSearch:
                    _infoNormaList = FilterMissionStatus(status);
                    break;
            }
            SetSort();
            if (execSort)
            {
                // Callers using the default execSort true rebuild the shared scroll view with the
                // filtered count. UpdateMissionDic passes false and skips this step.
                _scrollManager.RecreateScrollView(_infoNormaList.Count, true, null, false);
            }
        }
    }
}
