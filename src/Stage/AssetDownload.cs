/*
 * Shows a download screen with a swipeable carousel of three character profiles while a group of
 * asset files is fetched, then decides which view to open next. Start queues one character bundle
 * per profile, and Init, run from FinishLoad, builds the labels and the carousel parts from the
 * loaded textures. StartViewProcess builds the download list and starts the group download. It
 * then arms a progress gauge that Update redraws whenever the loading object's finished-file count
 * changes. When the download completes, FinishLoadCommonData reads the saved tutorial, live-error,
 * discard and login-bonus state and either changes view directly or resumes an interrupted server
 * request through a coroutine started by name; that request's success handler picks the
 * destination view. Party recoveries go through a socket status check whose response callbacks
 * choose the next step, and a bit array of task flags stops the guarded requests from being
 * started twice while one is in flight.
 */
using UnityEngine;
using Cute;
using LitJson;

namespace Stage
{
    using static Cute.Toolbox;
    public class AssetDownload : ViewBase
    {
        /// <summary>
        /// Each value is an index into _taskRequestFlags. Max is not a task but the bit count, so
        /// the array holds four bits, one each for the live start, live end, medley break and tour
        /// load requests.
        /// </summary>
        public enum eTaskFlag
        {
            liveStart,
            liveEnd,
            medleyBreak,
            load,
            Max,
        }

        /// <summary>
        /// Direction of one carousel move. Left advances _selectIndex and slides the new profile in
        /// from the right; Right steps it back and slides the new profile in from the left.
        /// </summary>
        public enum eDirection
        {
            Right,
            Left
        }

        /// <summary>
        /// One carousel entry: the character id used for bundle, resource and texture key names,
        /// the card id used for the petit texture key, layout offsets, an attribute value and
        /// twelve static text ids for the profile lines. As a struct it is copied on every read
        /// from _idleInfoList, so changing a copy never changes the list entry.
        /// </summary>
        public struct IdleInfo
        {
            int _cardId;
            int _charaId;
            int _charaOffsetX;
            int _petitOffsetX;
            int _petitOffsetY;
            int _attribute;
            /// <summary>
            /// The text ids are public fields and are also exposed through properties of the same
            /// names without the underscore; both forms read and write the same storage.
            /// </summary>
            public StaticText.TextId _name;
            public StaticText.TextId _extention;
            public StaticText.TextId _age;
            public StaticText.TextId _weight;
            public StaticText.TextId _birthDay;
            public StaticText.TextId _bloodType;
            public StaticText.TextId _handedness;
            public StaticText.TextId _threeSize;
            public StaticText.TextId _constellation;
            public StaticText.TextId _home;
            public StaticText.TextId _taste;
            public StaticText.TextId _cv;

            /// <summary>
            /// The parameter order differs from the field order: attribute comes fourth, before the
            /// petit offsets. Call sites must pass charaId, charaOffsetX, attribute, then
            /// petitOffsetX and petitOffsetY; the first list entry passes attribute 1, then petit
            /// offsets -6 and -2.
            /// </summary>
            public IdleInfo(int cardId, int charaId, int charaOffsetX, int attribute, int petitOffsetX, int petitOffsetY,
                StaticText.TextId name, StaticText.TextId extention, StaticText.TextId age, StaticText.TextId weight, StaticText.TextId birthDay, StaticText.TextId bloodType, StaticText.TextId handedness, StaticText.TextId threeSize, StaticText.TextId constellation,
                StaticText.TextId home, StaticText.TextId taste, StaticText.TextId cv)
            {
                _cardId = cardId;
                _charaId = charaId;
                _charaOffsetX = charaOffsetX;
                _attribute = attribute;
                _petitOffsetX = petitOffsetX;
                _petitOffsetY = petitOffsetY;
                _name = name;
                _extention = extention;
                _age = age;
                _weight = weight;
                _birthDay = birthDay;
                _bloodType = bloodType;
                _handedness = handedness;
                _threeSize = threeSize;
                _constellation = constellation;
                _home = home;
                _taste = taste;
                _cv = cv;
            }

            /// <summary>
            /// Plain read/write wrappers. Because IdleInfo is a struct, assigning a property
            /// through _idleInfoList[i] does not compile; a change must be made on a local copy and
            /// then stored back into the list.
            /// </summary>
            public int cardId { get { return _cardId; } set { _cardId = value; } }
            public int charaId { get { return _charaId; } set { _charaId = value; } }
            public int charaOffsetX { get { return _charaOffsetX; } set { _charaOffsetX = value; } }
            public int petitOffsetX { get { return _petitOffsetX; } set { _petitOffsetX = value; } }
            public int petitOffsetY { get { return _petitOffsetY; } set { _petitOffsetY = value; } }
            public int attribute { get { return _attribute; } set { _attribute = value; } }
            public StaticText.TextId name { get { return _name; } set { _name = value; } }
            public StaticText.TextId extention { get { return _extention; } set { _extention = value; } }
            public StaticText.TextId age { get { return _age; } set { _age = value; } }
            public StaticText.TextId weight { get { return _weight; } set { _weight = value; } }
            public StaticText.TextId birthDay { get { return _birthDay; } set { _birthDay = value; } }
            public StaticText.TextId bloodType { get { return _bloodType; } set { _bloodType = value; } }
            public StaticText.TextId handedness { get { return _handedness; } set { _handedness = value; } }
            public StaticText.TextId threeSize { get { return _threeSize; } set { _threeSize = value; } }
            public StaticText.TextId constellation { get { return _constellation; } set { _constellation = value; } }
            public StaticText.TextId home { get { return _home; } set { _home = value; } }
            public StaticText.TextId taste { get { return _taste; } set { _taste = value; } }
            public StaticText.TextId cv { get { return _cv; } set { _cv = value; } }
        }

        /// <summary>
        /// Keys into _textureList, and for petit textures also the resource names given to
        /// LoadObject. {0:D3} pads the character id to three digits, so charaId 101 gives
        /// AssetDL/pre_chara_101_02_base; {0:d6} pads the card id to six digits, so 100002 gives
        /// AssetDL/pre_petit_100002.
        /// </summary>
        private const string CHARA_TEXTURE_PATH = "AssetDL/pre_chara_{0:D3}_02_base";
        /// <summary>
        /// Init picks the half variants whenever the quality level is not Level_1. Init's second
        /// loop looks textures up by whichever key this choice produces, so the key must equal the
        /// one its first loop stored, or the dictionary indexer throws KeyNotFoundException.
        /// </summary>
        private const string CHARA_HALF_TEXTURE_PATH = "AssetDL/pre_chara_{0:D3}_02_base";
        private const string PETIT_CHARA_TEXTURE_PATH = "AssetDL/pre_petit_{0:d6}";
        private const string PETIT_HALF_CHARA_TEXTURE_PATH = "AssetDL/pre_petit_{0:d6}";
        /// <summary>
        /// Accumulated horizontal drag that triggers one carousel move. A sum of -100 or less moves
        /// left; a sum of +100 or more moves right.
        /// </summary>
        private const int MOVE_DIST = 100;
        private const StaticText.TextId STATIC_TEXT_INFORMATION = StaticText.TextId.AssetDownload0001;
        private const StaticText.TextId STATIC_TEXT_EXPLAIN = StaticText.TextId.AssetDownload0002;
        private const StaticText.TextId STATIC_TEXT_ATTENTION = StaticText.TextId.AssetDownload0003;
        private const StaticText.TextId STATIC_TEXT_PERCENT = StaticText.TextId.AssetDownload0004;
        /// <summary>
        /// Pose number formatted with {0:D2} into both the bundle name in Start and the resource
        /// path in Init, giving the 02 part of each name.
        /// </summary>
        private const int POSE_ID = 2;

        [SerializeField]
        private UILabel _explainText = null;
        [SerializeField]
        private UILabel _percentText = null;
        [SerializeField]
        private UILabel _attentionText = null;
        [SerializeField]
        private UILabel _buttonText = null;
        [SerializeField]
        private UISprite _gaugeSprite = null;
        [SerializeField]
        private StageButton2D _arrowLButton = null;
        [SerializeField]
        private StageButton2D _arrowRButton = null;
        [SerializeField]
        private StageButton2D _infomationButton = null;
        [SerializeField]
        private UIAnchor _upAnchor = null;
        [SerializeField]
        private UIAnchor _downAnchor = null;
        [SerializeField]
        private GameObject _assetDownloadCharaParts = null;
        [SerializeField]
        private GameObject _assetDownloadCharaParent = null;
        /// <summary>
        /// Source of the drag start, drag and drag end callbacks that Init wires to OnTouchStart,
        /// OnTouchMoved and OnTouchEnded.
        /// </summary>
        [SerializeField]
        private AssetDownloadTouch _assetDownloadTouch = null;
        [SerializeField]
        private LiveSelectPartyIndicators _indicators = null;

        /// <summary>
        /// Index into both _idleInfoList and _charaLists of the profile now on screen. ChangeIndex
        /// wraps it, so it always stays between 0 and Count-1.
        /// </summary>
        private int _selectIndex = 0;
        /// <summary>
        /// Profile shown before the latest move; PlayAnimation plays its exit animation while the
        /// new selection enters.
        /// </summary>
        private int _preIndex = 0;
        /// <summary>
        /// Sum of horizontal drag deltas since the current touch started. Only x is used;
        /// OnTouchStart resets it.
        /// </summary>
        private Vector2 _dragDist = Vector2.zero;
        /// <summary>
        /// One bit per eTaskFlag. A guarded coroutine sets its bit before connecting and both of
        /// its callbacks clear it, so starting the same kind of request again while one is in
        /// flight returns at once. The live start and live end bits are each shared by several
        /// request kinds.
        /// </summary>
        private System.Collections.BitArray _taskRequestFlags = new System.Collections.BitArray((int)eTaskFlag.Max);
        /// <summary>
        /// Carousel parts created in Init, one per _idleInfoList entry and in the same order, so
        /// the two lists share indices and _selectIndex addresses both.
        /// </summary>
        private System.Collections.Generic.List<AssetDownloadChara> _charaLists = null;
        System.Collections.Generic.List<string> _textureAssetList = null;
        /// <summary>
        /// The three profiles shown in the carousel. Its count drives the bundle loads in Start,
        /// the texture loads and part creation in Init, and the wrap-around in ChangeIndex. Entries
        /// need distinct charaId and cardId values, because Init adds one dictionary key per id and
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        private System.Collections.Generic.List<IdleInfo> _idleInfoList = new System.Collections.Generic.List<IdleInfo>()
        {
            new IdleInfo( 100002, 101, 0, 1, -6, -2,
                StaticText.TextId.AssetDownload0016, StaticText.TextId.AssetDownload0017, StaticText.TextId.AssetDownload0018, StaticText.TextId.AssetDownload0019,
                StaticText.TextId.AssetDownload0020, StaticText.TextId.AssetDownload0021, StaticText.TextId.AssetDownload0022, StaticText.TextId.AssetDownload0023,
                StaticText.TextId.AssetDownload0024, StaticText.TextId.AssetDownload0025, StaticText.TextId.AssetDownload0026, StaticText.TextId.AssetDownload0027 ),
            new IdleInfo( 200002, 167, 0, 2, -6, -2,
                StaticText.TextId.AssetDownload0028, StaticText.TextId.AssetDownload0029, StaticText.TextId.AssetDownload0030, StaticText.TextId.AssetDownload0031,
                StaticText.TextId.AssetDownload0032, StaticText.TextId.AssetDownload0033, StaticText.TextId.AssetDownload0034, StaticText.TextId.AssetDownload0035,
                StaticText.TextId.AssetDownload0036, StaticText.TextId.AssetDownload0037, StaticText.TextId.AssetDownload0038, StaticText.TextId.AssetDownload0039 ),
            new IdleInfo( 300002, 234, 0, 3, 4, -4,
                StaticText.TextId.AssetDownload0040, StaticText.TextId.AssetDownload0041, StaticText.TextId.AssetDownload0042, StaticText.TextId.AssetDownload0043,
                StaticText.TextId.AssetDownload0044, StaticText.TextId.AssetDownload0045, StaticText.TextId.AssetDownload0046, StaticText.TextId.AssetDownload0047,
                StaticText.TextId.AssetDownload0048, StaticText.TextId.AssetDownload0049, StaticText.TextId.AssetDownload0050, StaticText.TextId.AssetDownload0051 )
        };
        /// <summary>
        /// Maps the formatted AssetDL keys to textures. Init's first loop fills it and the second
        /// loop reads it back with the same keys.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, Texture2D> _textureList = null;
        /// <summary>
        /// Set for the length of one touch, so a repeated drag start before OnTouchEnded does not
        /// reset the drag sum halfway through.
        /// </summary>
        private bool _onTouchFlag = false;
        /// <summary>
        /// Set once a drag has triggered a move, so the rest of that drag cannot trigger a second
        /// one.
        /// </summary>
        private bool _isMoved = false;
        /// <summary>
        /// True from the start of a move until OnFinishAnime sees the incoming profile finish.
        /// LeftMove and RightMove ignore input while it is set.
        /// </summary>
        private bool _isPlayAnime = false;
        /// <summary>
        /// Arrow colliders are cached in Init, so PlayAnimation can disable arrow hits together
        /// with the buttons and OnFinishAnime can enable them again.
        /// </summary>
        private BoxCollider _allowLBoxCollider = null;
        private BoxCollider _arrowRBoxCollider = null;
        /// <summary>
        /// Format string read from static text. Init fills it with 0, and SetLoadingGauge fills it
        /// with an integer from 0 to 100.
        /// </summary>
        private string _percentStr = string.Empty;

        /// <summary>
        /// Update polls progress only while both flags are true. The timer in StartViewProcess sets
        /// them together, and the download's completion callback clears _setLoadGaugeFlag to stop
        /// polling.
        /// </summary>
        private bool _isStartLoad = false;
        private bool _setLoadGaugeFlag = false;
        /// <summary>
        /// The last finished-file count that Update saw, and the total read once shortly after the
        /// download starts. SetLoadingGauge divides the first by the second.
        /// </summary>
        private int _nowDownloadCount = 0;
        private int _totalDownloadCount = 0;

        /// <summary>
        /// UIAnchor positions its children against the camera it is given, so both anchor groups
        /// are tied to the scene's main camera before any other setup runs.
        /// </summary>
        private void Awake()
        {
            _upAnchor.uiCamera = SceneManager.instance.mainCamera;
            _downAnchor.uiCamera = SceneManager.instance.mainCamera;
        }

        private void Start()
        {
            // Clears every task bit, so no request counts as in flight when this view begins.
            _taskRequestFlags.SetAll(false);
			
			// Keeps Update from polling progress until the timer in StartViewProcess has read the
			// total.
			_isStartLoad = false;

            _textureAssetList = new System.Collections.Generic.List<string>();
            // Queues one character bundle per profile and then starts the load. For example,
            // charaId 234 with POSE_ID 2 gives chara_234_02_base.unity3d. Init later loads the
            // character textures by resource path, expecting these bundles to be available.
            for ( int ii = 0; ii < _idleInfoList.Count; ii++ )
            {
                SceneManager.instance.AddLoadResource(string.Format("chara_{0:D3}_{1:D2}_base.unity3d", _idleInfoList[ii].charaId, POSE_ID));         // 通常キャラ
            }
            SceneManager.instance.StartLoad();
        }

        /// <summary>
        /// Order matters: Init fills the labels and creates the carousel parts before the loading
        /// fade-out starts.
        /// </summary>
        public override void FinishLoad()
        {
            Init();
            SceneManager.instance.StartLoadFadeOut();
        }

        /// <summary>
        /// Builds the list of files to fetch, starts the group download and arms the progress
        /// gauge. FinishStatusCheck also calls it again after resetting party state; that call
        /// rebuilds the list, starts a new download and routes afresh.
        /// </summary>
        public override void StartViewProcess()
        {
            System.Collections.Generic.List<string> array = new System.Collections.Generic.List<string>();

            LocalData.TutorialData tutorialData = LocalData.instance.tutorialData;

            // Before the tutorial is finished, the tutorial list is used and the first live's song
            // and score file are appended; score id 1 formats as musicscores_m001.bdb. Afterwards
            // the regular pre-download list is used instead. Reading dictionary[1] throws if the
            // master live data has no entry for key 1.
            if( tutorialData.step != TutorialDefine.eTutorialStep.Finish )
            {
                array = AssetManager.GetTutorialDownloadList(StageUtil.GetResourcesVersionName());

                MasterLiveData.LiveData liveData = MasterDataManager.instance.masterLiveData.dictionary[1];
                array.Add(string.Format("l/song_{0:D4}.acb", liveData.musicDataId));
                array.Add(string.Format("musicscores_m{0:D3}.bdb", 1));
            }
            else
            {
                array = AssetManager.GetPreDownloadList(StageUtil.GetResourcesVersionName());
            }

            // Custom title bundles are appended in both cases, after the tutorial or pre-download
            // entries.
            LocalData.CustomTitleCallSaveData customTitleCallSaveData = LocalData.instance.customTitleCallSaveData;

            array.AddRange(customTitleCallSaveData.GetCustomTitleAssetBundlesList());

            LocalData.CustomTitleCallSaveData.CustomTitleCallInfo customTitleCallInfo = customTitleCallSaveData.GetCustomTitleCallInfo();
            // The title logo bundle is added only for title group 1 at quality Level_1, and only
            // if it is not already stored locally.
            if (customTitleCallInfo.groupId == 1 && QualityManager.GetAssetQualityLevel() == QualityManager.AssetQualityLevel.Level_1)
            {
                string titleLogoFName = "title_logo_01.unity3d";
                //１回ダウンロードしていればダウンロードしない
                if (!SingletonMonoBehaviour<ResourcesManager>.instance.ExistsAssetBundle(titleLogoFName))
                {
                    array.Add(titleLogoFName);
                }
            }

            // The completion callback first clears _setLoadGaugeFlag so Update stops redrawing the
            // gauge, and then routes to the next view through FinishLoadCommonData.
            StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroup(array,
                () => { _setLoadGaugeFlag = false; FinishLoadCommonData(); }, true));

            // 送信割合のパーセント表示を初期化する
            SceneManager.instance.GetLoadingObject().SetProgressActive(false);

            // The total file count is read from the loading object 0.05 seconds after the download
            // starts, not from array.Count. The polling flags are set only after that, so Update
            // never runs SetLoadingGauge before the total has been read.
            NGUISurpport.Timer(this, 0.05f, () =>
            {
                _nowDownloadCount = 0;
                _totalDownloadCount = SceneManager.instance.GetLoadingObject().GetTotalDownloadFileNum();

                _isStartLoad = true;
                _setLoadGaugeFlag = true;
            });

        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Init()
        {
            // The percent format string must be fetched before the 0 percent text is formatted
            // from it.
            _explainText.text = MasterDataManager.instance.GetStaticText(STATIC_TEXT_EXPLAIN);
            _percentStr = MasterDataManager.instance.GetStaticText(STATIC_TEXT_PERCENT);
            _attentionText.text = MasterDataManager.instance.GetStaticText(STATIC_TEXT_ATTENTION);
            _percentText.text = string.Format(_percentStr, 0);
            _buttonText.text = MasterDataManager.instance.GetStaticText(STATIC_TEXT_INFORMATION);
            NGUISurpport.SetTextFormat(_buttonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);

            _infomationButton.gameObject.SetActive(false);

            _charaLists = new System.Collections.Generic.List<AssetDownloadChara>();
            _textureList = new System.Collections.Generic.Dictionary<string, Texture2D>();
            // First loop: for each profile it loads the character texture by resource path, such
            // as Chara/167/normal/chara_167_02_base, and the petit texture for the card id. Both
            // are stored under their AssetDL keys. The quality check here picks the petit key
            // format, and the second loop repeats the same choice so its lookups hit the stored
            // keys.
            for (int ii = 0; ii < _idleInfoList.Count; ii++)
            {
                string charaPath = string.Format("Chara/{0:D3}/normal/chara_{0:D3}_{1:D2}_base", _idleInfoList[ii].charaId, POSE_ID);         // 通常キャラ
                Texture2D charaTexture = ResourcesManager.instance.LoadObject<Texture2D>(charaPath, true);
                _textureList.Add(string.Format(CHARA_TEXTURE_PATH, _idleInfoList[ii].charaId), charaTexture);

                if (QualityManager.GetAssetQualityLevel() == QualityManager.AssetQualityLevel.Level_1)
                {
                    Texture2D petitTexture = ResourcesManager.instance.LoadObject(string.Format(PETIT_CHARA_TEXTURE_PATH, _idleInfoList[ii].cardId), false) as Texture2D;
                    _textureList.Add(string.Format(PETIT_CHARA_TEXTURE_PATH, _idleInfoList[ii].cardId), petitTexture);
                }
                else
                {
                    Texture2D petitTexture = ResourcesManager.instance.LoadObject(string.Format(PETIT_HALF_CHARA_TEXTURE_PATH, _idleInfoList[ii].cardId), false) as Texture2D;
                    _textureList.Add(string.Format(PETIT_HALF_CHARA_TEXTURE_PATH, _idleInfoList[ii].cardId), petitTexture);
                }

            }

            // Second loop: creates one carousel part per profile, parents it under the carousel
            // root, and gives it its index, profile data and the two textures. The part's index
            // equals ii, which is also its position in _charaLists.
            for( int ii = 0; ii < _idleInfoList.Count; ii++ )
            {
                GameObject charaPartsObj = Instantiate(_assetDownloadCharaParts);
                charaPartsObj.transform.SetParent(_assetDownloadCharaParent.transform);
                AssetDownloadChara charaParts = charaPartsObj.GetComponent<AssetDownloadChara>();
                charaParts.Init();

                string charaPath;
                string petitPath;
                if (QualityManager.GetAssetQualityLevel() == QualityManager.AssetQualityLevel.Level_1)
                {
                    charaPath = string.Format(CHARA_TEXTURE_PATH, _idleInfoList[ii].charaId);
                    petitPath = string.Format(PETIT_CHARA_TEXTURE_PATH, _idleInfoList[ii].cardId);
                }
                else
                {
                    charaPath = string.Format(CHARA_HALF_TEXTURE_PATH, _idleInfoList[ii].charaId);
                    petitPath = string.Format(PETIT_HALF_CHARA_TEXTURE_PATH, _idleInfoList[ii].cardId);
                }

                Texture2D charaTexture = _textureList[charaPath];
                Texture2D petitTexture = _textureList[petitPath];

                charaParts.index = ii;
                charaParts.SetData(_idleInfoList[ii], charaTexture, petitTexture);

                // The delegate binds OnFinishAnime by method name, with its single parameter
                // preset to this part's index, so each part reports which profile finished.
                // Renaming the method or changing its parameter breaks the binding without a
                // compile error.
                EventDelegate EventDelegate = new EventDelegate(this, "OnFinishAnime");
                EventDelegate.parameters[0].value = charaParts.index;
                charaParts.SetAnimeCallBack(EventDelegate);

                // Only the first profile starts on screen; the others wait at the animation start
                // position until a move brings them in.
                if( ii == 0 )
                {
                    charaParts.SetInitScreenPosition();
                }
                else
                {
                    charaParts.SetInitAnimePosition();
                }

                _charaLists.Add(charaParts);
            }

            // 矢印ボタン
            EventDelegate leftEventDelegate = new EventDelegate(this, "PushLeftArrowIcon");
            // The arrows are wired crosswise: the left arrow calls RightMove and steps back, and
            // the right arrow calls LeftMove and advances, matching the swipe directions.
            _arrowLButton.onClick.Add(leftEventDelegate);
            EventDelegate rightEventDelegate = new EventDelegate(this, "PushRightArrowIcon");
            _arrowRButton.onClick.Add(rightEventDelegate);

            // Selection starts at 0, matching the part placed on screen in the loop above, and the
            // indicator is set to the same index.
            _selectIndex = 0;
            _preIndex = 0;
            _indicators.Init(0);
            _indicators.selectIndex = _selectIndex;

            _allowLBoxCollider = _arrowLButton.GetComponent<BoxCollider>();
            _arrowRBoxCollider = _arrowRButton.GetComponent<BoxCollider>();

            // スワイプ
            _assetDownloadTouch._onDragStartCallBack = () => this.OnTouchStart();
            // The touch component drives the carousel through these callbacks: the start resets
            // the drag sum, each drag adds its x delta, and the end allows the next touch to
            // begin.
            _assetDownloadTouch._onDragCallBack = (Vector2 deltaPos) => this.OnTouchMoved(deltaPos);
            _assetDownloadTouch._onDragEndCallBack = () => this.OnTouchEnded();
        }

        /// <summary>
        /// Redraws the gauge only when the finished-file count has changed since the last frame,
        /// rather than every frame.
        /// </summary>
        private void Update()
        {
            if (!_isStartLoad || !_setLoadGaugeFlag)
            {
                return;
            }
            if (_nowDownloadCount != SceneManager.instance.GetLoadingObject().GetDownloadFileNum())
            {
                _nowDownloadCount = SceneManager.instance.GetLoadingObject().GetDownloadFileNum();
                SetLoadingGauge();
            }
        }

        /// <summary>
        /// データ読み込み終了
        /// </summary>
        private void FinishLoadCommonData()
        {
            // The checks run in a fixed order. An unfinished tutorial wins over every saved error
            // state; error states win over a pending discard; a discard wins over the login bonus;
            // Home is the fallback. Rehearsal start is resumed only when no discard is pending,
            // and otherwise the chain goes on to the later checks. Each recovery coroutine is
            // started by its name as a string, so renaming a method breaks the call without a
            // compile error.
            LocalData.TutorialData tutorialData = LocalData.instance.tutorialData;
            TempData.LoginBonusData loginBonusData = TempData.instance.loginBonusData;
            TempData.LiveTempData liveTemp = TempData.instance.liveTemp;

            if (tutorialData.step != TutorialDefine.eTutorialStep.Finish)
            {
                SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Tutorial);
            }
            else if (liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.Start)
            {
                // 通信エラー回復処理
                StartCoroutine("SendLiveStartTask");
            }
            else if (liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.MedleyNext)
            {
                // Each medley recovery first rebuilds the medley TempData from the locally saved
                // play data and only then sends its request.
                SetMedleyTempDataByLocalData();
                StartCoroutine("SendLiveMedleyNextTask");
            }
            else if (liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.MedleyStart)
            {
                SetMedleyTempDataByLocalData();
                // 通信エラー回復処理
                StartCoroutine("SendLiveMedleyStartTask");
            }
            else if (liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.MedleySetUnit)
            {
                SetMedleyTempDataByLocalData();
                // 通信エラー回復処理
                StartCoroutine("SendLiveMedleySetUnitTask");
            }
            else if (liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.MedleyBreak)
            {
                SetMedleyTempDataByLocalData();
                // 通信エラー回復処理
                StartCoroutine("SendLiveMedleyBreakTask");
            }
            else if (liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.MedleyEnd)
            {
                SetMedleyTempDataByLocalData();
                // 通信エラー回復処理
                StartCoroutine("SendLiveMedleyEndTask");
            }
            else if (liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.MedleyLiveLot)
            {
                SetMedleyTempDataByLocalData();
                // 通信エラー回復処理
                StartCoroutine("SendMedleyLiveLotTask");
            }
            else if (liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.RehearsalStart && !liveTemp._sendDiscardStartFlag)
            {
                // 通信エラー回復処理
                StartCoroutine("SendRehearsalStartTask");
            }
            else if (liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.RehearsalEnd)
            {
                // 通信エラー回復処理
                StartCoroutine("SendRehearsalEndTask");
            }
            else if (liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.TourStart)
            {
                // Tour recoveries rebuild the tour TempData and then run the tour load request
                // with a follow-up step: liveStart leads on to the tour start request.
                SetTourTempDataByLocalData();
                // 通信エラー回復処理
                StartCoroutine("SendTourLoadTask", eTaskFlag.liveStart);
            }
            else if (liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.TourBreak)
            {
                // The same path with liveEnd, so the request after the load is the tour end
                // request.
                SetTourTempDataByLocalData();
                // 通信エラー回復処理
                StartCoroutine("SendTourLoadTask", eTaskFlag.liveEnd);
            }
            else if (liveTemp._liveNodeErrorApiState == LiveDefine.eLiveNodeErrorApiState.PartyWaitPhpConnect ||
                     liveTemp._liveNodeErrorApiState == LiveDefine.eLiveNodeErrorApiState.PartyGetMatchingInfo ||
                     liveTemp._liveNodeErrorApiState == LiveDefine.eLiveNodeErrorApiState.PartyReturnChat ||
                     liveTemp._liveNodeErrorApiState == LiveDefine.eLiveNodeErrorApiState.PartyReturnLive ||
                     liveTemp._liveNodeErrorApiState == LiveDefine.eLiveNodeErrorApiState.PartyReturnLiveResult)
            {
                // Entered when a party socket step was interrupted in one of five node states. The
                // case below is chosen by the API error state, not the node state.
                LocalData.LivePlayData livePlay = LocalData.instance.livePlay;

                // PartyMatchingExec and PartyResult resend their request, and its success handler
                // leads into CheckNodeErrorState. The three check states go to CheckNodeErrorState
                // directly. Every listed case reloads the saved party play data and stamp data
                // first.
                switch (liveTemp._liveErrorApiState)
                {
                    case LiveDefine.eLiveErrorApiState.PartyMatchingExec:
                        livePlay.LoadPartyPlayData();
                        // パススタンプのローカルデータを読み込み
                        LocalData.instance.LoadPartyStampData();
                        // LocalDataManager may not exist, so its copy of the party play data is
                        // reloaded only when an instance is present.
                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                        {
                            LocalLiveData localLiveData = LocalDataManager.instance.localLiveData;
                            localLiveData.LoadPartyPlayData();
                        }

                        StartCoroutine("SendPartyMatchingExecTask");
                        break;
                    case LiveDefine.eLiveErrorApiState.PartyResult:
                        livePlay.LoadPartyPlayData();
                        // パススタンプのローカルデータを読み込み
                        LocalData.instance.LoadPartyStampData();
                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                        {
                            LocalLiveData localLiveData = LocalDataManager.instance.localLiveData;
                            localLiveData.LoadPartyPlayData();
                        }

                        StartCoroutine("SendPartyResultTask");
                        break;
                    case LiveDefine.eLiveErrorApiState.PartyNodeReset:
                        livePlay.LoadPartyPlayData();
                        // パススタンプのローカルデータを読み込み
                        LocalData.instance.LoadPartyStampData();
                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                        {
                            LocalLiveData localLiveData = LocalDataManager.instance.localLiveData;
                            localLiveData.LoadPartyPlayData();
                        }

                        CheckNodeErrorState();
                        break;
                    case LiveDefine.eLiveErrorApiState.PartyPlayingCheck:
                        livePlay.LoadPartyPlayData();
                        // パススタンプのローカルデータを読み込み
                        LocalData.instance.LoadPartyStampData();
                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                        {
                            LocalLiveData localLiveData = LocalDataManager.instance.localLiveData;
                            localLiveData.LoadPartyPlayData();
                        }
                        CheckNodeErrorState();
                        break;
                    case LiveDefine.eLiveErrorApiState.PartyEndCheck:
                        livePlay.LoadPartyPlayData();
                        // パススタンプのローカルデータを読み込み
                        LocalData.instance.LoadPartyStampData();
                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                        {
                            LocalLiveData localLiveData = LocalDataManager.instance.localLiveData;
                            localLiveData.LoadPartyPlayData();
                        }
                        CheckNodeErrorState();
                        break;
                    default:
                        // Any other API state drops the recovery: both error states are set to
                        // None and the saved party and play data are reset, here and in
                        // LocalDataManager when it exists. Because both states are now None, the
                        // recursive call skips every error branch and ends at the discard, login
                        // bonus or Home branch.
                        liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
                        liveTemp._liveNodeErrorApiState = LiveDefine.eLiveNodeErrorApiState.None;
                        livePlay.ResetPartyPlayData();

                        livePlay.Reset();
                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                        {
                            LocalLiveData localLiveData = LocalDataManager.instance.localLiveData;
                            localLiveData.ResetPartyPlayData();
                            localLiveData.Reset();
                        }

                        FinishLoadCommonData();
                        break;
                }
            }
            else if (liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.PartyRedisNoData)
            {
                // In this state, the saved node step rather than the error state picks the view to
                // resume. Matching data received reopens matching, live start reopens the live,
                // and result send reopens the party result.
                LocalData.LivePlayData livePlay = LocalData.instance.livePlay;

                switch (livePlay.nodeStep)
                {
                    case LocalData.LivePlayData.eNodeStep.PartyMatchingDataRecieve:
                        livePlay.LoadPartyPlayData();
                        // パススタンプのローカルデータを読み込み
                        LocalData.instance.LoadPartyStampData();
                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                        {
                            LocalLiveData localLiveData = LocalDataManager.instance.localLiveData;
                            localLiveData.LoadPartyPlayData();
                        }

                        SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Party_Matching);
                        break;
                    case LocalData.LivePlayData.eNodeStep.PartyLiveStart:
                        livePlay.LoadPartyPlayData();
                        // パススタンプのローカルデータを読み込み
                        LocalData.instance.LoadPartyStampData();
                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                        {
                            LocalLiveData localLiveData = LocalDataManager.instance.localLiveData;
                            localLiveData.LoadPartyPlayData();
                        }

                        SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Live_Single);
                        break;
                    case LocalData.LivePlayData.eNodeStep.PartyLiveResultSend:
                        livePlay.LoadPartyPlayData();
                        // パススタンプのローカルデータを読み込み
                        LocalData.instance.LoadPartyStampData();
                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                        {
                            LocalLiveData localLiveData = LocalDataManager.instance.localLiveData;
                            localLiveData.LoadPartyPlayData();
                        }

                        SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Party_Result);
                        break;
                    // These steps, and any unlisted step, reset the saved state in the same way as
                    // the party default above and then route again; the second pass cannot return
                    // here because the error state is now None.
                    case LocalData.LivePlayData.eNodeStep.None:
                    case LocalData.LivePlayData.eNodeStep.PartyMatchingStart:
                    case LocalData.LivePlayData.eNodeStep.PartyMatchingFullMemberJoin:
                    default:
                        liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
                        liveTemp._liveNodeErrorApiState = LiveDefine.eLiveNodeErrorApiState.None;
                        livePlay.ResetPartyPlayData();

                        livePlay.Reset();
                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                        {
                            LocalLiveData localLiveData = LocalDataManager.instance.localLiveData;
                            localLiveData.ResetPartyPlayData();
                            localLiveData.Reset();
                        }

                        FinishLoadCommonData();
                        break;
                }
            }
            else if (liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.PinyaRandomLot)
            {
                // The saved pinya filter, difficulty and selected live are copied into TempData
                // before the lot request is sent.
                SetPinyaRequestTempDataByLocalData();

                // 通信エラー回復処理
                StartCoroutine("SendPinyaRandomLiveLotTask");
            }
            else if (TempData.instance.liveTemp._sendDiscardStartFlag)
            {
                // 受け取り忘れしたご褒美がある
                StartCoroutine("SendDestructionStartTask");
            }
            else if (loginBonusData.IsExistLoginBonus())
            {
                // Reached only when no tutorial, error state or pending discard applies. The
                // discard request's handler makes this same login bonus or Home choice.
                SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Login_Bonus);
            }
            else if (TempData.instance.liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.PinyaRandomLot)
            {
                SetPinyaRequestTempDataByLocalData();

                LocalData.LivePlayData livePlay = LocalData.instance.livePlay;
                if (livePlay.pinyaRequestCurrentSelectedLiveId != 0)
                {
                    liveTemp._pinyaRandomSelectFilterType = livePlay.pinyaRandomFilterType;
                    liveTemp._pinyaRequestCurrentSelectedLiveId = livePlay.pinyaRequestCurrentSelectedLiveId;
                }

                StartCoroutine("SendLiveStartTask");
                SceneManager.instance.ChangeView(StageSceneDefine.eViewId.BootMain);
            }
            else
            {
                // Fallback when nothing is pending.
                SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Home);
            }
        }

        /// <summary>
        /// タッチ開始
        /// </summary>
        public void OnTouchStart()
        {
            // Ignores a repeated drag start while a touch is active, so the sum and the moved flag
            // are reset only once per touch.
            if (_onTouchFlag)
            {
                return;
            }
            _dragDist = Vector2.zero;
            _isMoved = false;
            _onTouchFlag = true;
        }

        /// <summary>
        /// タッチ中
        /// </summary>
        /// <param name="deltaPos"></param>
        public void OnTouchMoved(Vector2 deltaPos)
        {
            // At most one move per touch: once a move has fired, later deltas are ignored until
            // the next touch start.
            if (_isMoved)
            {
                return;
            }

            // Example: deltas of -40 then -70 sum to -110, which passes -100 and calls LeftMove,
            // advancing the index. Back-and-forth drags whose sum never reaches -100 or +100 move
            // nothing.
            _dragDist.x += deltaPos.x;

            if (_dragDist.x <= -MOVE_DIST)
            {
                LeftMove();
                _isMoved = true;
            }
            else if (_dragDist.x >= MOVE_DIST)
            {
                RightMove();
                _isMoved = true;
            }
        }

        /// <summary>
        /// タッチ終了
        /// </summary>
        public void OnTouchEnded()
        {
            // Only the touch flag is cleared; the drag sum and the moved flag are reset at the
            // next touch start.
            _onTouchFlag = false;
        }

        /// <summary>
        /// 左矢印ボタンを押した
        /// </summary>
        private void PushLeftArrowIcon()
        {
            // Stepping back to the previous profile, the same as a rightward swipe.
            RightMove();
        }

        /// <summary>
        /// 右矢印ボタンを押した
        /// </summary>
        private void PushRightArrowIcon()
        {
            // Advancing to the next profile, the same as a leftward swipe.
            LeftMove();
        }

        /// <summary>
        /// 右移動
        /// </summary>
        private void RightMove()
        {
            // Moves are exclusive: a press or swipe during an animation is dropped, not queued.
            // The index changes before the animation so PlayAnimation can address both the new
            // part and the previous one.
            if (_isPlayAnime)
            {
                return;
            }
            _isPlayAnime = true;

            ChangeIndex(eDirection.Right);
            PlayAnimation(eDirection.Right);
        }

        /// <summary>
        /// 左移動
        /// </summary>
        private void LeftMove()
        {
            // Same guard as RightMove. The flag is set here and cleared only by OnFinishAnime.
            if (_isPlayAnime)
            {
                return;
            }
            _isPlayAnime = true;

            ChangeIndex(eDirection.Left);
            PlayAnimation(eDirection.Left);
        }

        /// <summary>
        /// インデックス変更
        /// </summary>
        /// <param name="direction"></param>
        private void ChangeIndex(eDirection direction)
        {
            // Left increments the index and Right decrements it, each wrapping at the ends. With
            // three profiles, Left from 2 gives 0 and Right from 0 gives 2.
            _preIndex = _selectIndex;

            if (direction == eDirection.Left)
            {
                _selectIndex++;
                if (_selectIndex >= _idleInfoList.Count)
                {
                    _selectIndex = 0;
                }
            }
            else
            {
                _selectIndex--;
                if (_selectIndex < 0)
                {
                    _selectIndex = _idleInfoList.Count - 1;
                }
            }
        }

        /// <summary>
        /// アニメーションを再生
        /// </summary>
        private void PlayAnimation(eDirection direction)
        {
            // Buttons and their colliders stay disabled for the whole animation; only the finish
            // callback of the incoming part turns them back on.
            _arrowLButton.enabled = false;
            _arrowRButton.enabled = false;
            _allowLBoxCollider.enabled = false;
            _arrowRBoxCollider.enabled = false;

            AudioManager.instance.PlaySeFromId(SoundDefine.eSeId.Common_Slide);

            // Left: the new profile enters from the right and the previous one leaves to the left.
            // Right is the mirror image. The slide sound plays once per move.
            if (direction == eDirection.Left)
            {
                _charaLists[_selectIndex].PlayRightInAnimation();
                _charaLists[_preIndex].PlayLeftOutAnimation();
            }
            else
            {
                _charaLists[_selectIndex].PlayLeftInAnimation();
                _charaLists[_preIndex].PlayRightOutAnimation();
            }
        }

        /// <summary>
        /// アニメーション終了コールバック
        /// </summary>
        /// <param name="index"></param>
        private void OnFinishAnime(int index)
        {
            // Both the entering part and the leaving part call back. Only the call for the current
            // selection re-enables input, clears the animation flag and moves the indicator, so
            // the indicator changes when the new profile has finished arriving.
            if (index == _selectIndex)
            {
                _allowLBoxCollider.enabled = true;
                _arrowRBoxCollider.enabled = true;

                _arrowLButton.enabled = true;
                _arrowRButton.enabled = true;

                _isPlayAnime = false;

                _indicators.selectIndex = _selectIndex;
            }
        }

        /// <summary>
        /// ロード進捗バー更新
        /// </summary>
        private void SetLoadingGauge()
        {
            // Fraction of files done, clamped to 1. For example, 7 of 20 gives 0.35 and shows 35.
            // The cast to int truncates, so 199 of 200 shows 99. A zero total with a positive
            // count gives infinity, which the clamp turns into 1.
            float gaugeValue = (float)_nowDownloadCount / (float)_totalDownloadCount;
            if( gaugeValue >= 1.0f)
            {
                gaugeValue = 1.0f;
            }
            _percentText.text = string.Format(_percentStr, (int)(gaugeValue * 100));
            _gaugeSprite.fillAmount = gaugeValue;
        }


        /// <summary>
        /// Guarded by the liveStart bit, which SendLiveStartTask and SendTourStartTask also use, so
        /// only one of these start requests can be in flight at a time. Both callbacks clear the
        /// bit before handing off, which lets a later attempt through.
        /// </summary>
        private System.Collections.IEnumerator SendRehearsalStartTask()
        {
            if (_taskRequestFlags[(int)eTaskFlag.liveStart])
            {
                yield break;
            }
            _taskRequestFlags[(int)eTaskFlag.liveStart] = true;

            System.Action<Cute.NetworkTask.ResultCode> fnEndLiveStartTaskSuccess = (Cute.NetworkTask.ResultCode code) =>
            {
                _taskRequestFlags[(int)eTaskFlag.liveStart] = false;
                OnEndLiveStartTaskSuccess(code);
            };

            // エラー時のコールバック
            System.Action<Cute.NetworkTask.ResultCode> fnEndLiveStartTaskError = (Cute.NetworkTask.ResultCode code) =>
            {
                _taskRequestFlags[(int)eTaskFlag.liveStart] = false;
                OnEndLiveStartTaskError(code);
            };

            // The coroutine only waits on Connect; the callbacks, not this method, decide what
            // happens next.
            LiveStartRehearsalTask task = new LiveStartRehearsalTask();
            task.SetParameter();

            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, fnEndLiveStartTaskSuccess, fnEndLiveStartTaskError));
        }

        /// <summary>
        /// Guarded by the liveEnd bit, which SendTourEndTask also uses.
        /// </summary>
        private System.Collections.IEnumerator SendRehearsalEndTask()
        {
            if (_taskRequestFlags[(int)eTaskFlag.liveEnd])
            {
                yield break;
            }
            _taskRequestFlags[(int)eTaskFlag.liveEnd] = true;

            // 成功時のコールバック
            System.Action<Cute.NetworkTask.ResultCode> fnOnEndRehearsalEndTaskSuccess = (Cute.NetworkTask.ResultCode code) =>
            {
                // A NonUpdate state is consumed: it is reset to None and no view change happens.
                // Otherwise it is also reset, and routing continues to the login bonus or Home.
                // Either way the state ends as None, so the skip applies only once.
                _taskRequestFlags[(int)eTaskFlag.liveEnd] = false;
                // リハーサル終了処理の通信エラー後にアップデートが来た場合の処理(更新時は遷移しない)
                if (TempData.instance.liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
                {
                    TempData.instance.liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
                    return;
                }
                else
                {
                    TempData.instance.liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
                }

                TempData.LoginBonusData loginBonusData = TempData.instance.loginBonusData;
                if (loginBonusData.IsExistLoginBonus())
                {
                    SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Login_Bonus);
                }
                else
                {
                    SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Home);
                }
            };

            // エラー時のコールバック
            System.Action<Cute.NetworkTask.ResultCode> fnOnEndLiveSendTaskError = (Cute.NetworkTask.ResultCode code) =>
            {
                // On error only the bit is cleared; no view change is made, so the screen stays
                // where it is.
                _taskRequestFlags[(int)eTaskFlag.liveEnd] = false;
            };

            LiveEndRehearsalTask task = new LiveEndRehearsalTask();
            task.SetParameter();

            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, fnOnEndRehearsalEndTaskSuccess, fnOnEndLiveSendTaskError));
        }

        /// <summary>
        /// Same guard and callback shape as the rehearsal start, but with the normal live start
        /// request; success opens the single live view.
        /// </summary>
        private System.Collections.IEnumerator SendLiveStartTask()
        {
            if (_taskRequestFlags[(int)eTaskFlag.liveStart])
            {
                yield break;
            }
            _taskRequestFlags[(int)eTaskFlag.liveStart] = true;

            System.Action<Cute.NetworkTask.ResultCode> fnEndLiveStartTaskSuccess = (Cute.NetworkTask.ResultCode code) =>
            {
                _taskRequestFlags[(int)eTaskFlag.liveStart] = false;
                OnEndLiveStartTaskSuccess(code);
            };

            // エラー時のコールバック
            System.Action<Cute.NetworkTask.ResultCode> fnEndLiveStartTaskError = (Cute.NetworkTask.ResultCode code) =>
            {
                _taskRequestFlags[(int)eTaskFlag.liveStart] = false;
                OnEndLiveStartTaskError(code);
            };

            LiveStartTask task = new LiveStartTask();
            task.SetParameter();

            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, fnEndLiveStartTaskSuccess, fnEndLiveStartTaskError));
        }

        /// <summary>
        /// Unlike the guarded requests, this one checks no task bit. Success opens the single live
        /// view, and errors go to the shared OnEndLiveStartTaskError.
        /// </summary>
        private System.Collections.IEnumerator SendLiveMedleyNextTask()
        {
            MedleyNextTask task = new MedleyNextTask();
            task.SetParameter(true);

            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnEndLiveMedleyNextTaskSuccess, OnEndLiveStartTaskError));
        }

        /// <summary>
        /// No task bit is checked. Success opens medley live selection rather than the live itself.
        /// </summary>
        private System.Collections.IEnumerator SendLiveMedleyStartTask()
        {
            MedleyStartTask task = new MedleyStartTask();
            task.SetParameter(true);

            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnEndLiveMedleyStartTaskSuccess, OnEndLiveStartTaskError));
        }

        /// <summary>
        /// No task bit is checked. Success opens the single live view.
        /// </summary>
        private System.Collections.IEnumerator SendLiveMedleySetUnitTask()
        {
            MedleySetUnitTask task = new MedleySetUnitTask();
            task.SetParameter(true);

            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnEndLiveMedleySetUnitTaskSuccess, OnEndLiveStartTaskError));
        }

        /// <summary>
        /// Guarded by its own medleyBreak bit. Success consumes a NonUpdate state without changing
        /// view; otherwise it opens the medley break view.
        /// </summary>
        private System.Collections.IEnumerator SendLiveMedleyBreakTask()
        {
            if (_taskRequestFlags[(int)eTaskFlag.medleyBreak])
            {
                yield break;
            }
            _taskRequestFlags[(int)eTaskFlag.medleyBreak] = true;

            System.Action<Cute.NetworkTask.ResultCode> fnEndLiveMedleyBreakTaskSuccess = (Cute.NetworkTask.ResultCode code) =>
            {
                // The bit is cleared before the NonUpdate check, so it is released even when no
                // view change follows.
                _taskRequestFlags[(int)eTaskFlag.medleyBreak] = false;
                // ブレイク終了処理の通信エラー後にアップデートが来た場合の処理(更新時は遷移しない)
                if (TempData.instance.liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
                {
                    TempData.instance.liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
                    return;
                }
                else
                {
                    TempData.instance.liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
                }

                OnEndLiveMedleyBreakTaskSuccess(code);
            };

            System.Action<Cute.NetworkTask.ResultCode> fnEndLiveStartTaskError = (Cute.NetworkTask.ResultCode code) =>
            {
                _taskRequestFlags[(int)eTaskFlag.medleyBreak] = false;
                OnEndLiveStartTaskError(code);
            };

            MedleyLiveBreakTask task = new MedleyLiveBreakTask();
            task.SetParameter(true);

            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, fnEndLiveMedleyBreakTaskSuccess, fnEndLiveStartTaskError));
        }

        /// <summary>
        /// Unlike the other medley requests, this one passes two arguments to SetParameter. Success
        /// goes to OnEndLiveMedleyEndTaskSuccess, which applies the once-only NonUpdate skip.
        /// </summary>
        private System.Collections.IEnumerator SendLiveMedleyEndTask()
        {
            MedleyEndTask task = new MedleyEndTask();
            task.SetParameter(false, true);

            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnEndLiveMedleyEndTaskSuccess, OnEndLiveStartTaskError));
        }

        /// <summary>
        /// Any successful result opens medley live selection; the result code is not examined.
        /// </summary>
        private System.Collections.IEnumerator SendMedleyLiveLotTask()
        {
            System.Action<Cute.NetworkTask.ResultCode> fnEndConnect = (Cute.NetworkTask.ResultCode result) =>
            {
                SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Medley_Live_Select);
            };

            MedleyLiveLotTask task = new MedleyLiveLotTask();
            task.SetParameter(true, false);

            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, fnEndConnect, OnEndLiveStartTaskError));
        }

        /// <summary>
        /// The same handler is passed for success and for error, so the view moves to the login
        /// bonus or Home whatever the outcome.
        /// </summary>
        private System.Collections.IEnumerator SendDestructionStartTask()
        {
            LiveDiscardStartTask task = new LiveDiscardStartTask();
            task.SetParameter();

            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnEndDestructionStartTaskSuccess, OnEndDestructionStartTaskSuccess));
        }

        /// <summary>
        /// Success leads to CheckNodeErrorState, which starts the socket status check.
        /// </summary>
        private System.Collections.IEnumerator SendPartyMatchingExecTask()
        {
            PartyMatchingExecTask task = new PartyMatchingExecTask();
            task.SetParameter();
            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnEndLivePartyTaskSuccess, OnEndLiveStartTaskError));
        }

        /// <summary>
        /// Success consumes a NonUpdate state before running the status check.
        /// </summary>
        private System.Collections.IEnumerator SendPartyResultTask()
        {
            PartyResultTask task = new PartyResultTask();
            task.SetParameter();
            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnEndLivePartyResultTaskSuccess, OnEndLiveStartTaskError));
        }

        /// <summary>
        /// ツアーロード通信
        /// </summary>
        /// <param name="eNextTask"></param>
        /// <returns></returns>
        private System.Collections.IEnumerator SendTourLoadTask(eTaskFlag eNextTask)
        {
            // Runs the tour top load under the load bit and then chains by name: liveStart starts
            // SendTourStartTask, and any other value starts SendTourEndTask. The load bit is
            // cleared before the next coroutine starts, and that coroutine takes its own bit.
            if (_taskRequestFlags[(int)eTaskFlag.load])
            {
                yield break;
            }
            _taskRequestFlags[(int)eTaskFlag.load] = true;

            System.Action<Cute.NetworkTask.ResultCode> fnEndTourLoadTaskSuccess = (Cute.NetworkTask.ResultCode code) =>
            {
                _taskRequestFlags[(int)eTaskFlag.load] = false;
                if (eNextTask == eTaskFlag.liveStart)
                {
                    StartCoroutine("SendTourStartTask");
                }
                else
                {
                    StartCoroutine("SendTourEndTask");
                }
            };

            // エラー時のコールバック
            System.Action<Cute.NetworkTask.ResultCode> fnEndTourStartTaskError = (Cute.NetworkTask.ResultCode code) =>
            {
                _taskRequestFlags[(int)eTaskFlag.load] = false;
                OnEndLiveStartTaskError(code);
            };

            TourTopLoadTask task = new TourTopLoadTask();
            task.SetParameter(true);

            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, fnEndTourLoadTaskSuccess, fnEndTourStartTaskError));
        }

        /// <summary>
        /// ツアー楽曲開始通信
        /// </summary>
        /// <returns></returns>
        private System.Collections.IEnumerator SendTourStartTask()
        {
            // Shares the liveStart bit with the rehearsal start and the normal start. Success
            // opens the single live view.
            if (_taskRequestFlags[(int)eTaskFlag.liveStart])
            {
                yield break;
            }
            _taskRequestFlags[(int)eTaskFlag.liveStart] = true;

            System.Action<Cute.NetworkTask.ResultCode> fnEndTourStartTaskSuccess = (Cute.NetworkTask.ResultCode code) =>
            {
                _taskRequestFlags[(int)eTaskFlag.liveStart] = false;
                OnEndLiveTourStartTaskSuccess(code);
            };

            // エラー時のコールバック
            System.Action<Cute.NetworkTask.ResultCode> fnEndTourStartTaskError = (Cute.NetworkTask.ResultCode code) =>
            {
                _taskRequestFlags[(int)eTaskFlag.liveStart] = false;
                OnEndLiveStartTaskError(code);
            };

            TourStartTask task = new TourStartTask();
            task.SetParameter(true, false);

            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, fnEndTourStartTaskSuccess, fnEndTourStartTaskError));
        }

        /// <summary>
        /// ツアー楽曲終了通信
        /// </summary>
        /// <returns></returns>
        private System.Collections.IEnumerator SendTourEndTask()
        {
            // Shares the liveEnd bit with the rehearsal end.
            if (_taskRequestFlags[(int)eTaskFlag.liveEnd])
            {
                yield break;
            }
            _taskRequestFlags[(int)eTaskFlag.liveEnd] = true;

            System.Action<Cute.NetworkTask.ResultCode> fnEndTourEndTaskSuccess = (Cute.NetworkTask.ResultCode code) =>
            {
                // The bit is released first. The NonUpdate skip then works as in the other end
                // handlers, and otherwise the tour break view opens.
                _taskRequestFlags[(int)eTaskFlag.liveEnd] = false;
                // ツアー終了処理の通信エラー後にアップデートが来た場合の処理(更新時は遷移しない)
                if (TempData.instance.liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
                {
                    TempData.instance.liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
                    return;
                }
                else
                {
                    TempData.instance.liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
                }

                OnEndLiveTourEndTaskSuccess(code);
            };

            // エラー時のコールバック
            System.Action<Cute.NetworkTask.ResultCode> fnEndTourEndTaskError = (Cute.NetworkTask.ResultCode code) =>
            {
                _taskRequestFlags[(int)eTaskFlag.liveEnd] = false;
                OnEndLiveStartTaskError(code);
            };

            TourEndTask task = new TourEndTask();
            task.SetParameter(true); // 非同期

            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, fnEndTourEndTaskSuccess, fnEndTourEndTaskError));
        }

        /// <summary>
        /// 通常ライブ開始通信成功時
        /// </summary>
        /// <param name="error"></param>
        private void OnEndLiveStartTaskSuccess(Cute.NetworkTask.ResultCode error)
        {
            // Used by both the rehearsal start and the normal start. The result code is ignored.
            SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Live_Single);
        }

        /// <summary>
        /// メドレーライブGETNEXT通信成功時
        /// </summary>
        /// <param name="error"></param>
        private void OnEndLiveMedleyNextTaskSuccess(Cute.NetworkTask.ResultCode error)
        {
            SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Live_Single);
        }

        /// <summary>
        /// メドレーライブ開始通信成功時
        /// </summary>
        /// <param name="error"></param>
        private void OnEndLiveMedleyStartTaskSuccess(Cute.NetworkTask.ResultCode error)
        {
            SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Medley_Live_Select);
        }

        /// <summary>
        /// メドレーライブ開始通信(確認メンバー)成功時
        /// </summary>
        /// <param name="error"></param>
        private void OnEndLiveMedleySetUnitTaskSuccess(Cute.NetworkTask.ResultCode error)
        {
            SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Live_Single);
        }

        /// <summary>
        /// メドレーブレイク終了通信成功時
        /// </summary>
        /// <param name="error"></param>
        private void OnEndLiveMedleyBreakTaskSuccess(Cute.NetworkTask.ResultCode error)
        {
            SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Medley_Break);
        }

        /// <summary>
        /// メドレー終了通信成功時
        /// </summary>
        /// <param name="error"></param>
        private void OnEndLiveMedleyEndTaskSuccess(Cute.NetworkTask.ResultCode error)
        {
            // メドレー終了処理の通信エラー後にアップデートが来た場合の処理(更新時は遷移しない)
            if (TempData.instance.liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
            {
                // Same once-only consumption as the other end handlers: the state is left at None
                // in both branches, and the medley encore opens only in the second.
                TempData.instance.liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
                return;
            }
            else
            {
                TempData.instance.liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
            }

            SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Medley_Encore);
        }

        /// <summary>
        /// パーティ通信成功時
        /// </summary>
        /// <param name="error"></param>
        private void OnEndLivePartyTaskSuccess(Cute.NetworkTask.ResultCode error)
        {
            // Continues the party recovery by emitting the socket status check.
            CheckNodeErrorState();
        }

        /// <summary>
        /// パーティ通信成功時
        /// </summary>
        /// <param name="error"></param>
        private void OnEndLivePartyResultTaskSuccess(Cute.NetworkTask.ResultCode error)
        {
            // パーティ終了処理の通信エラー後にアップデートが来た場合の処理(更新時は遷移しない)
            if (TempData.instance.liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
            {
                TempData.instance.liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
                return;
            }
            else
            {
                TempData.instance.liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
            }

            CheckNodeErrorState();
        }

        /// <summary>
        /// ツアーライブ開始通信成功時
        /// </summary>
        /// <param name="error"></param>
        private void OnEndLiveTourStartTaskSuccess(Cute.NetworkTask.ResultCode error)
        {
            SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Live_Single);
        }

        /// <summary>
        /// ツアーライブ終了通信成功時
        /// </summary>
        /// <param name="error"></param>
        private void OnEndLiveTourEndTaskSuccess(Cute.NetworkTask.ResultCode error)
        {
            // The result-move flag is set before the view change, so it is already in place when
            // the tour break view starts.
            TempData.instance.liveResultTemp._isDisableResultMove = true;
            SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Tour_Break);
        }

        /// <summary>
        /// Socket response handler registered in FinishStatusCheck for the live-finish URI. It
        /// removes that handler and the disconnect callbacks, clears the party-end disconnect
        /// callback and turns automatic reconnect back on before opening the party result view.
        /// </summary>
        public void FinishLivePartyResult(int userId, JsonData responseObj)
        {
            // コールバック削除
            SocketIOManager socket = SocketIOManager.instance;
            socket.RemoveUriResponseCallback(SocketIODefine.eResponseUri.PARTY_LIVE_RESULT_RECV_LIVE_FINISH);
            SocketIOManager.instance.RemoveAllDisconnectResponseCallback();
            SocketIOManager.instance.SetExecReconnect(true);
            SocketIOManager.instance.SetDisconnectCallback(SocketIODefine.eDisconnectType.EVENT_PARTY_END, null);

            SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Party_Result);
        }

        /// <summary>
        /// 各ライブ開始通信失敗時
        /// </summary>
        /// <param name="error"></param>
        private void OnEndLiveStartTaskError(Cute.NetworkTask.ResultCode error)
        {
            // Shared error handler for the recovery requests. It only consumes a NonUpdate state,
            // leaving None in both branches; it changes no view and clears no task bit. The
            // wrapper lambdas clear their bits before calling it.
            TempData.LiveTempData liveTemp = TempData.instance.liveTemp;
            if (liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
            {
                liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
                return;
            }
            else
            {
                liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
            }
        }

        /// <summary>
        /// 受け取り忘れご褒美破棄
        /// </summary>
        /// <param name="error"></param>
        private void OnEndDestructionStartTaskSuccess(Cute.NetworkTask.ResultCode error)
        {
            TempData.LoginBonusData loginBonusData = TempData.instance.loginBonusData;
            if (loginBonusData.IsExistLoginBonus())
            {
                SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Login_Bonus);
            }
            else
            {
                SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Home);
            }
        }

        /// <summary>
        /// Starts the socket status check that resumes a party. The local user's entry, if present,
        /// is marked non-host first. The socket manager is then created, the status-check response
        /// and party disconnect callbacks are registered, and automatic reconnect is turned off,
        /// all before the status check is emitted, so the handlers are in place before any reply.
        /// </summary>
        private void CheckNodeErrorState()
        {
            TempData.LiveTempData liveTemp = TempData.instance.liveTemp;

            // The entry is read, changed and stored back; assigning it back is what puts the
            // change into the list.
            if (liveTemp._partyUserList.ContainsKey(Cute.Certification.ViewerId))
            {
                TempData.LiveTempData.PartyUserInfo info = liveTemp._partyUserList[Cute.Certification.ViewerId];
                info.isHost = false;
                liveTemp._partyUserList[Cute.Certification.ViewerId] = info;
            }
            NetworkManager.CreateSocketIOManager();
            SocketIOManager socket = SocketIOManager.instance;

            SocketIOCommonTask task = (SocketIOCommonTask)socket.CreateTask(SocketIODefine.eSocketTaskType.Common);
            socket.SetUriResponseCallback(SocketIODefine.eResponseUri.COMMON_STATUS_CHECK, FinishStatusCheck);
            socket.SetDisconnectCallback(SocketIODefine.eDisconnectType.EVENT_PARTY, OnDisconnectNode);
            socket.SetReconnectCallback(SocketIODefine.eReconnectType.EVENT_PARTY);
            socket.SetExecReconnect(false);
            task.EmitStatusCheck();
        }

        /// <summary>
        /// Undoes the registration made in CheckNodeErrorState: it removes the callbacks, turns
        /// reconnect back on and clears the party disconnect callback. It then picks the next step
        /// from the node error state.
        /// </summary>
        public void FinishStatusCheck(int userId, JsonData responseObj)
        {
            SocketIOManager socket = SocketIOManager.instance;

            //コールバック削除
            socket.RemoveAllDisconnectResponseCallback();
            socket.RemoveUriResponseCallback(SocketIODefine.eResponseUri.COMMON_STATUS_CHECK);
            socket.SetExecReconnect(true);
            socket.SetDisconnectCallback(SocketIODefine.eDisconnectType.EVENT_PARTY, null);

            TempData.LiveTempData liveTemp = TempData.instance.liveTemp;
            LocalData.LivePlayData livePlay = LocalData.instance.livePlay;

            switch (liveTemp._liveNodeErrorApiState)
            {
                // Both matching states request the matching data again with the same pattern of
                // registering callbacks, disabling reconnect and then emitting;
                // FinishGetMatchingInfo undoes that pattern.
                case LiveDefine.eLiveNodeErrorApiState.PartyWaitPhpConnect:
                case LiveDefine.eLiveNodeErrorApiState.PartyGetMatchingInfo:
                    //--マッチング情報取得--
                    MultiPartyMatchingTask task = (MultiPartyMatchingTask)socket.CreateTask(SocketIODefine.eSocketTaskType.Party_Matching);
                    socket.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_MATCHING_RECONNECT_MATCHING_DATA, FinishGetMatchingInfo);
                    socket.SetDisconnectCallback(SocketIODefine.eDisconnectType.EVENT_PARTY, OnDisconnectNode);
                    socket.SetExecReconnect(false);
                    task.EmitReconnectGetMatchingData();
                    break;
                case LiveDefine.eLiveNodeErrorApiState.PartyReturnChat:
                    SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Party_Matching);
                    break;
                case LiveDefine.eLiveNodeErrorApiState.PartyReturnLive:
                    SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Live_Single);
                    break;
                // In single mode, the result view opens directly. Otherwise the live-finish
                // request is emitted when a socket manager exists, and FinishLivePartyResult opens
                // the result view.
                case LiveDefine.eLiveNodeErrorApiState.PartyReturnLiveResult:
                    if (TempData.instance.liveTemp._isPartySingleMode)
                    {
                        SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Party_Result);
                    }
                    else
                    {
                        if (!SocketIOManager.IsInstanceEmpty())
                        {
                            // 接続成功
                            MultiPartyLiveResultTask resultTask = (MultiPartyLiveResultTask)socket.CreateTask(SocketIODefine.eSocketTaskType.Party_Live_Result);
                            socket.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_LIVE_RESULT_RECV_LIVE_FINISH, FinishLivePartyResult);
                            socket.SetExecReconnect(false);
                            socket.SetDisconnectCallback(SocketIODefine.eDisconnectType.EVENT_PARTY, OnDisconnectNode);
                            resultTask.EmitLiveFinish();
                        }
                    }
                    break;
                // Any other node state resets both error states and the saved party and play data,
                // then runs StartViewProcess again, which downloads and routes afresh. The reset
                // keeps that second routing from re-entering the party branches.
                default:

                    liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
                    liveTemp._liveNodeErrorApiState = LiveDefine.eLiveNodeErrorApiState.None;
                    livePlay.ResetPartyPlayData();

                    livePlay.Reset();
                    if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                    {
                        LocalLiveData localLiveData = LocalDataManager.instance.localLiveData;
                        localLiveData.ResetPartyPlayData();
                        localLiveData.Reset();
                    }

                    StartViewProcess();
                    break;
            }
        }

        /// <summary>
        /// Mirrors the matching request: it removes its callbacks and restores reconnect before
        /// reopening the matching view.
        /// </summary>
        public void FinishGetMatchingInfo(int userId, JsonData responseObj)
        {
            // コールバック削除
            SocketIOManager socket = SocketIOManager.instance;
            socket.RemoveAllDisconnectResponseCallback();
            socket.RemoveUriResponseCallback(SocketIODefine.eResponseUri.PARTY_MATCHING_RECONNECT_MATCHING_DATA);
            SocketIOManager.instance.SetExecReconnect(true);
            socket.SetDisconnectCallback(SocketIODefine.eDisconnectType.EVENT_PARTY, null);

            SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Party_Matching);
        }

        /// <summary>
        /// Registered as the party disconnect callback before each socket request. It clears both
        /// error states so the next start does not retry the recovery, removes the callbacks and
        /// destroys the socket manager.
        /// </summary>
        public void OnDisconnectNode()
        {
            TempData.LiveTempData liveTemp = TempData.instance.liveTemp;
            liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
            liveTemp._liveNodeErrorApiState = LiveDefine.eLiveNodeErrorApiState.None;

            //コールバック削除
            SocketIOManager.instance.RemoveAllDisconnectResponseCallback();

            // The error popup has a single title button, and its callback performs a software
            // reset.
            NetworkManager.DestroySocketIOManager();

            string headerText = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0008);
            string messageText = MasterDataManager.instance.GetStaticText(StaticText.TextId.System0009);
            SceneManager.instance.OpenErrorPopup(headerText, messageText, Popup.eButtonType.TITLE, null, () =>
            {
                Cute.ISoftwareReset.SoftwareReset();
            });
        }

        /// <summary>
        /// The asset group is released before the scene manager is told that this view has ended.
        /// </summary>
        public override void PrepareEndView()
        {
            SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_textureAssetList);
            SceneManager.instance.EndView();
        }

        //ローカルデータの情報をTior情報に移しなおす
        private void SetMedleyTempDataByLocalData()
        {
            // Copies the saved medley play state into TempData: the mode, detail ids, judgement
            // counts, life, combo, score, unit members, supporters, difficulty and bonus
            // percentages.
            TempData.LiveTempData liveTempData = TempData.instance.liveTemp;
            LocalData.LivePlayData livePlay = LocalData.instance.livePlay;

            liveTempData._isAudience = true;
            // メドレー1曲目を選んだタイミングで通信中にスワイプすると通信エラー->復帰処理->ディレイ発生とならないように最初は梱包していた情報を復帰させる
            liveTempData._preSelectPlayMode = TempData.LiveTempData.eLivePlayMode.normal;
            liveTempData._preSelectLiveId = 0;
            liveTempData._preSelectLiveDetailId = 0;

            liveTempData._playMode = TempData.LiveTempData.eLivePlayMode.medley;
            liveTempData._liveDetailId = livePlay.liveDetailId;

            // The live id is filled in only when the master data contains the saved detail id;
            // otherwise the previous _liveId is kept.
            if (MasterDataManager.instance.masterLiveDetail.dictionary.ContainsKey(liveTempData._liveDetailId))
            {
                MasterLiveDetail.LiveDetail liveDetail = MasterDataManager.instance.masterLiveDetail.dictionary[liveTempData._liveDetailId];
                liveTempData._liveId = liveDetail.liveDataId;
            }

            // The list is cleared before the three saved detail ids are added, so repeated calls
            // do not grow it and it always ends with exactly three entries.
            liveTempData._medleyLiveDetailIdList.Clear();
            liveTempData._medleyLiveDetailIdList.Add(livePlay.medleyLiveDetailId1);
            liveTempData._medleyLiveDetailIdList.Add(livePlay.medleyLiveDetailId2);
            liveTempData._medleyLiveDetailIdList.Add(livePlay.medleyLiveDetailId3);

            liveTempData._miss = livePlay.miss;
            liveTempData._bad = livePlay.bad;
            liveTempData._nice = livePlay.nice;
            liveTempData._great = livePlay.great;
            liveTempData._perfect = livePlay.perfect;

            liveTempData._life = livePlay.life;
            liveTempData._lifeMax = livePlay.lifeMax;
            liveTempData._hakoyure = livePlay.hakoyure;
            liveTempData._hakoyureValue = livePlay.hakoyureValue;
            liveTempData._medleyMaxCombo = livePlay.medleyMaxCombo;

            liveTempData._tention = livePlay.tention;
            liveTempData._score = livePlay.score;
            liveTempData._combo = livePlay.combo;
        
            liveTempData._selectUnitId = livePlay.selectUnitId;
            System.Collections.Generic.List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> serialIdArray = livePlay.medleyUnitMemberSerialIdList;
            // Members whose serial is not in the card data are skipped. Slot i is then left
            // unchanged rather than later members shifting down.
            for (int i = 0; i < serialIdArray.Count; i++)
            {
                if (!SingletonMonoBehaviour<WorkDataManager>.instance.cardData.ContainsSerialId(serialIdArray[i]))
                {
                    continue;
                }
                WorkCardData.CardData cardData = WorkDataManager.instance.cardData.GetCardDataWithSerial(serialIdArray[i]);
                liveTempData.SetUnitCardData(i, cardData);
            }

            System.Collections.Generic.List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> idArray = livePlay.medleyUnitMemberCardIdList;

            // Card ids are copied by position, so _unitCardId must have at least as many slots as
            // the saved list has entries.
            for (int i = 0; i < idArray.Count; i++)
            {
                liveTempData._unitCardId[i] = idArray[i];
            }

            liveTempData._supporterSerialIdList = livePlay.supporterMemberSerialIdList;
            // Difficulty is mapped through the INT_TO_LIVE_DEFFICULTY table here, whereas
            // SetPinyaRequestTempDataByLocalData casts the saved int directly.
            liveTempData._selectDifficulty = LiveDefine.INT_TO_LIVE_DEFFICULTY[livePlay.selectDifficulty];
            liveTempData._medleyTotalNotes = livePlay.medleyTotalNotes;
            liveTempData._medleySRankScore = livePlay.medleySRankScore;
            liveTempData._medleyMaxHakoyure = livePlay.medleyMaxHakoyure;
            liveTempData._medleyType = livePlay.medleyType;
            liveTempData._medleyVocalBonusPercent = livePlay.medleyVocalBonusPercent;
            liveTempData._medleyDanceBonusPercent = livePlay.medleyDanceBonusPercent;
            liveTempData._medleyVisualBonusPercent = livePlay.medleyVisualBonusPercent;
        }

        //ローカルデータの情報をTior情報に移しなおす
        private void SetTourTempDataByLocalData()
        {
            // Rebuilds the tour TempData from the saved play data and the stored tour list. An
            // error popup opens if any saved card or tour detail cannot be found.
            TempData.LiveTempData liveTempData = TempData.instance.liveTemp;
            LocalData.LivePlayData livePlay = LocalData.instance.livePlay;

            liveTempData._isAudience = true;
            // 最初の1曲目を選んだタイミングで通信中にスワイプすると通信エラー->復帰処理->ディレイ発生とならないように最初は梱包していた情報を復帰させる
            liveTempData._preSelectPlayMode = TempData.LiveTempData.eLivePlayMode.normal;
            liveTempData._preSelectLiveId = 0;
            liveTempData._preSelectLiveDetailId = 0;

            liveTempData._playMode = TempData.LiveTempData.eLivePlayMode.tour;
            // _tourStep counts from 1, so step 1 reads _tourLiveList[0]; a step of 0 would throw.
            TempData.LiveTempData.TourLiveInfo info = liveTempData._tourLiveList[liveTempData._tourStep - 1];

            liveTempData._liveId = livePlay.liveId;
            liveTempData._liveDetailId = livePlay.liveDetailId;
            liveTempData._selectDifficulty = LiveDefine.INT_TO_LIVE_DEFFICULTY[livePlay.selectDifficulty];
            liveTempData._miss = livePlay.miss;
            liveTempData._bad = livePlay.bad;
            liveTempData._nice = livePlay.nice;
            liveTempData._great = livePlay.great;
            liveTempData._perfect = livePlay.perfect;
            liveTempData._combo = livePlay.combo;
            liveTempData._score = livePlay.score;
            liveTempData._life = livePlay.life;

            liveTempData._tourDetailId = livePlay.tourLiveDetailId;
            liveTempData._tourLiveNum = livePlay.tourStepMax;

            liveTempData._selectUnitId = 0;
            liveTempData._supporterSerialIdList = info.supporterSerialIdList;

            WorkCardData cardData = WorkDataManager.instance.cardData;

            // Exactly five members are restored, by slot, along with their dress ids. A member
            // missing from the card data opens the error popup and returns at once, leaving
            // TempData partly filled.
            for (int i = 0; i < 5; i++)
            {
                if (!cardData.ContainsSerialId(info.liveSerialIdList[i]))
                {
                    OpenErrorPopup();
                    return;
                }

                WorkCardData.CardData card = cardData.GetCardDataWithSerial(info.liveSerialIdList[i]);
                liveTempData.SetUnitCardData(i, card);
                liveTempData._dressID[i] = info.liveDressIdList[i];
            }

            // The tour work data is set before the per-song unit data below is written.
            liveTempData.SetTourWorkLiveData();

            WorkTourLiveDetailData data = WorkDataManager.instance.tourLiveDetailData;

            // For each of the _tourLiveNum songs, the detail entry under _tourDetailId receives
            // that song's detail id and unit setting. The same key is checked on every pass, and a
            // missing key opens the error popup and returns.
            for (int i = 0; i < liveTempData._tourLiveNum; i++)
            {
                if (!data.dictionary.ContainsKey(liveTempData._tourDetailId))
                {
                    OpenErrorPopup();
                    return;
                }
                WorkTourLiveDetailData.TourLiveDetailData td = data.dictionary[liveTempData._tourDetailId];

                td.SetMusicUnitData(
                    i,
                    liveTempData._tourLiveList[i].liveDetailId,
                    liveTempData._tourLiveList[i].settingUnit
                );
            }
        }

        /// <summary>
        /// Opens an error popup whose title button performs a software reset. It is used when saved
        /// tour data cannot be matched to the card or tour detail data.
        /// </summary>
        private void OpenErrorPopup()
        {
            MasterDataManager masterDataManager = MasterDataManager.instance;

            string headerText = masterDataManager.GetStaticText(StaticText.TextId.System0005);
            string messageText = masterDataManager.GetStaticText(StaticText.TextId.System0047);
            SceneManager.instance.OpenErrorPopup(headerText, messageText, Popup.eButtonType.TITLE, null, () =>
            {
                Cute.ISoftwareReset.SoftwareReset();
            });
        }

        /// <summary>
        /// Restores the pinya random filter, difficulty and selected live id from the locally saved
        /// play data.
        /// </summary>
        private void SetPinyaRequestTempDataByLocalData()
        {
            TempData.LiveTempData liveTempData = TempData.instance.liveTemp;
            LocalData.LivePlayData livePlay = LocalData.instance.livePlay;

            liveTempData._pinyaRandomSelectFilterType = livePlay.pinyaRandomFilterType;
            int selectDifficulty = livePlay.selectDifficulty;
            // The saved int is cast straight to the difficulty enum rather than looked up in the
            // difficulty table.
            liveTempData._selectDifficulty = (LiveDefine.eLiveDifficulty)selectDifficulty;
            liveTempData._pinyaRequestCurrentSelectedLiveId = livePlay.pinyaRequestCurrentSelectedLiveId;
        }

        /// <summary>
        /// Any successful result opens guest selection; errors go to the shared
        /// OnEndLiveStartTaskError.
        /// </summary>
        private System.Collections.IEnumerator SendPinyaRandomLiveLotTask()
        {
            System.Action<Cute.NetworkTask.ResultCode> fnEndConnect = (Cute.NetworkTask.ResultCode result) =>
            {
                SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Live_Select_Guest_Select);
            };

            LiveLiveLotTask task = new LiveLiveLotTask();
            task.SetParameter(false);

            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, fnEndConnect, OnEndLiveStartTaskError));
        }
    }
}
