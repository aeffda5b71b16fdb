/*
 * Shows a paged fan ranking for the current or the previous season in a wrap-around scroll list,
 * with a strip of rank-range buttons and two season tabs. Start registers the atlas bundles, and
 * InitRanking requests the page that holds the player's rank. Each response passes through
 * AddPreLoadResources (card icons and emblems) and then ResetScrollView, after which the one
 * pending callback stored by SetCallbackAfterDataLoad moves the view. Loaded entries sit in the
 * shared TempData ranking dictionary, keyed by rank, and SetPlateData maps each plate index to a
 * rank counted from nowDicKeyMin, fetching the page above or below as the user scrolls. _isLoading
 * holds off scroll loads, buttons and tabs, and _started stays false until FinishLoad has built
 * the button strip.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

namespace Stage
{
    // 製作ファンランキング
    public class ProducerFanRanking : ViewBaseWithInOut
    {
        /// <summary>
        /// The value is cast to int and sent as a request parameter in CreateRankingTask, so the
        /// order of these members is part of the request and must not change.
        /// </summary>
        public enum eProducerRankingType
        {
            None,            
            NowSeasonRanking,       // 今シーズンランキング
            PreSeasonRanking,       // 過去シーズンランキング
        }

        /// <summary>
        /// Left stands for the current season and Right for the previous one, as OnToggleChanged
        /// maps them.
        /// </summary>
        public enum eToggleButtonType
        {
            None,
            Right,
            Left,
        }

        /// <summary>
        /// Lowest rank the list can show; SetPlateData marks the head page once a plate reaches it.
        /// </summary>
        protected const int MIN_RANKING_NUM = 1;
        /// <summary>
        /// Highest rank the list can show; it is also the open upper bound of the last range
        /// button.
        /// </summary>
        protected const int MAX_RANKING_NUM = 1000000000;
        /// <summary>
        /// Rows per server page; GetPageByRank and the page arithmetic in SetPlateData and
        /// MoveMyRank all depend on it.
        /// </summary>
        protected const int RANKING_MAX_NUM_OF_ONE_PAGE = 10;

        private const float SCROLL_FACTER = 0.035714f;

        /// <summary>
        /// Season currently shown; GetMyRank, the empty-list label text and the request parameter
        /// all branch on it.
        /// </summary>
        private eProducerRankingType _producerRankingType;

        [SerializeField]
        private AtaponRewardPopupManager _popupManager;

        [SerializeField]
        protected WrapScrollManager _wrapScrollManager;

        [SerializeField]
        protected UIWrapContent _wrapContent;

        [SerializeField]
        protected UIGrid _buttonScrollGrid;

        [SerializeField]
        protected UnityEngine.GameObject _prefabRankButton;

        [SerializeField]
        protected UILabel _noRankLabel;

        [SerializeField]
        protected UILabel _myRankLabel;

        [SerializeField]
        protected UIToggle _toggleLeftTab;

        [SerializeField]
        protected UIToggle _toggleRightTab;

        [SerializeField]
        protected UILabel _toggleLeftTabLabel;

        [SerializeField]
        protected UILabel _toggleRightTabLabel;

        [SerializeField]
        protected UILabel _toggleLeftTabPushLabel;

        [SerializeField]
        protected UILabel _toggleRightTabPushLabel;

        [SerializeField]
        protected UnityEngine.GameObject _toggleRightPinkTab;

        /// <summary>
        /// Set only at the end of FinishLoad's atlas callback; before that, tab changes and
        /// scroll-triggered page loads are ignored.
        /// </summary>
        protected bool _started;
        /// <summary>
        /// True from the start of LoadRankingData until the post-load work ends; CheckButtonEnable,
        /// OnToggleChanged and SetPlateData refuse to start anything while it is set.
        /// </summary>
        protected bool _isLoading;
        /// <summary>
        /// Once set, no more pages are requested above the list; only a load with resetDictionary
        /// clears it.
        /// </summary>
        protected bool _isHeadPage;
        /// <summary>
        /// Once set, no more pages are requested below the list; cleared by a reset load or
        /// SetIsEndPage, and MoveMyRank skips loading the next page while it is set.
        /// </summary>
        protected bool _isEndPage;
        /// <summary>
        /// When set, the next successful load and FinishLoad discard the normal flow and restart
        /// from the my-rank button.
        /// </summary>
        protected bool _isReloadMyRank;
        /// <summary>
        /// Index of the last highlighted button, reapplied when RefleshPlayerData rebuilds the
        /// strip.
        /// </summary>
        private int _selectButtonIndex;
        /// <summary>
        /// Raised around a season change so toggle events fired during it are ignored.
        /// </summary>
        protected bool _isActing;
        /// <summary>
        /// Stays false until one frame after the first plate is filled, so that no page loads start
        /// during the scroll view's first layout.
        /// </summary>
        protected bool _isScrollViewInit;
        protected bool _isStartCoroutine;
        /// <summary>
        /// Counts started loads; the reset-position success path compares it before and after the
        /// post-load callback to tell whether that callback began another load.
        /// </summary>
        private int _loadCount;

        /// <summary>
        /// Rank range of the selected button; SetPlateData treats ranks at or beyond these bounds
        /// as the head or end of the list.
        /// </summary>
        public int nowMin = MIN_RANKING_NUM;
        public int nowMax = MAX_RANKING_NUM;

        /// <summary>
        /// Lowest and highest rank keys for the list; the plate at index i shows rank nowDicKeyMin
        /// + i. Within this class they are only ever given these inverted starting values (min at
        /// the largest, max at the smallest).
        /// </summary>
        public int nowDicKeyMin = MAX_RANKING_NUM;
        public int nowDicKeyMax = MIN_RANKING_NUM;

        /// <summary>
        /// The one action to run after the next load has rebuilt the scroll view; the callbacks
        /// stored here clear it themselves, so a later load does not run them again.
        /// </summary>
        protected System.Action _afterDataLoadCallback;

        /// <summary>
        /// Atlases loaded in FinishLoad and unloaded in FinishLoadFadeIn.
        /// </summary>
        private List<string> _atlasList = new List<string>()
        {
            "Atlas/ProducerRank/ProducerRank",
            "Atlas/Member/Member",
            "Atlas/Detail/Detail",
            "Atlas/CardIconCommon/CardIconCommon",
        };

        /// <summary>
        /// Every card icon bundle requested by this view; used to skip requests already made and to
        /// release them all in FinishLoadFadeIn.
        /// </summary>
        private List<string> _cardList = new List<string>();

        /// <summary>
        /// Card IDs reported through AddCardId for the current response; cleared at the start of
        /// each load.
        /// </summary>
        protected List<int> _addCardIdList = new List<int>();
        /// <summary>
        /// Card IDs whose popup assets (large image, petit image, voice) have been downloaded;
        /// FinishLoadFadeIn releases them.
        /// </summary>
        private List<int> _idleDetailList = new List<int>();

        // ランキング切り替えボタン Dictionary
        protected Dictionary<int, StageButton2D> _IndexButtonDictionary = new Dictionary<int, StageButton2D>();

        // 事前ロード用
        private Dictionary<string, UnityEngine.Texture2D> texturePoolDictionary = new Dictionary<string, UnityEngine.Texture2D>();         

        // ランキング切り替えボタンの色用
        private enum eButtonType
        {   
            /// <summary>
            /// Red marks the selected button in ChangeButton; white marks all the others.
            /// </summary>
            RedButton,
            WhiteButton,
        }

        private const string RED_NORMAL_BUTTON_SPRITE = "button_red_star_04";
        private const string RED_PRESSED_BUTTON_SPRITE = "button_red_star_04_black";

        private const string WHITE_NORMAL_BUTTON_SPRITE = "button_white_star_03";
        private const string WHITE_PRESSED_BUTTON_SPRITE = "button_white_star_03_black";

        // 自分の順位に飛ばないランク
        private const int NO_MOVE_MYRANK = 2;

        // 自分の順位に飛んでからロードするランク
        private const int BEFORE_LOAD_MYRANK = 3;

        // 自分の順位に飛んでからロードするランク
        private const int AFTER_LOAD_MYRANK = 7;

        // 自分の順位ボタンのインデックス(一番上に置く)
        private const int MY_RANK_BUTTON_INDEX = 0;

        // ランキングボタンデフォルト値
        private const int RANKING_BUTTON_DEFAULT_MIN_VALUE = 1;
        /// <summary>
        /// Range used for the first range button when the reward master has no row for the month.
        /// </summary>
        private const int RANKING_BUTTON_DEFAULT_MAX_VALUE = 1000;

        #region テキストのインデックス

        private const int INDEX_TXT_TITLE_BAR = 1;
        private const int INDEX_TXT_TAB_LEFT = 2;
        private const int INDEX_TXT_TAB_RIGHT = 3;
        private const int INDEX_TXT_TITLE_BAR_EXPLAIN = 4;
        private const int INDEX_TXT_DATA_COLLECTING = 5;

        private const int INDEX_TXT_BUTTON_RANK_BETWEEN = 13;
        private const int INDEX_TXT_BUTTON_RANK = 14;
        private const int INDEX_TXT_NO_DATA = 15;

        private const int INDEX_TXT_BUTTON_MY_RANK = 8;
        #endregion

        /// <summary>
        /// Read-only from outside in effect except through this setter; changing it directly skips
        /// the reload that ChangeProducerRankingType performs.
        /// </summary>
        public eProducerRankingType producerRankingType
        {
            set { _producerRankingType = value; }
            get { return _producerRankingType; }
        }

        /// <summary>
        /// Lets outside code stop further downward page loads.
        /// </summary>
        public void SetIsEndPage( bool isEndPage )
        {
            _isEndPage = isEndPage;
        }

        /// <summary>
        /// Asks the next completed load, or FinishLoad, to jump back to the player's rank.
        /// </summary>
        public void SetIsReloadMyRank( bool isReloadMyRank )
        { 
            _isReloadMyRank = isReloadMyRank; 
        }

        protected void UpdateTitleBar()
        {
            // Sets the title and explanation text from master strings; called at start and on
            // every season change.
            SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
            MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            sceneManager.SetTitleBarTitle(masterDataManager.masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_TXT_TITLE_BAR));
            sceneManager.SetTitleBarExplain(masterDataManager.masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_TXT_TITLE_BAR_EXPLAIN));
        }

        /// <summary>
        /// 開始時に呼ばれます。
        /// </summary>
        private void Start()
        {
            // Base initialisation runs first, then the four atlas bundles are queued with the
            // scene loader before InitRanking starts the first request.
            Init();

            // 使用するロードアセットの登録
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_cardiconcommon.unity3d");
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_detail.unity3d");
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_member.unity3d");
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_producerrank.unity3d");

            InitRanking();
        }

        // ランキングを初期化する
        protected virtual void InitRanking()
        {
            // Chooses the season, sets up the list, tabs and labels, and requests the page holding
            // the player's rank. The saved season is reused only when returning from Profile_Top
            // and only if one was saved.
            TempData.ProducerFanRankingTempData prodRankingTempData = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp;

            // 前のビューが何かによってランキングタイプの初期値を決める
            _producerRankingType = eProducerRankingType.NowSeasonRanking;
            if(SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId() == StageSceneDefine.eViewId.Profile_Top)
            {
                if(eProducerRankingType.None != prodRankingTempData.saveRankingType)
                {
                    _producerRankingType = prodRankingTempData.saveRankingType;
                }
            }

            // ランキングボタン初期化
            _wrapScrollManager.CreateList(
                0, 
                InitPlate,
                SetPlateData
             );

            // タブ系初期化
            MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
            // Each tab has a normal and a pressed label; both get the same text.
            _toggleLeftTabLabel.text = masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_TXT_TAB_LEFT);
            _toggleLeftTabPushLabel.text = masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_TXT_TAB_LEFT);
            _toggleRightTabLabel.text = masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_TXT_TAB_RIGHT);
            _toggleRightTabPushLabel.text = masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_TXT_TAB_RIGHT);

            // SSSランク達成日と同じ月なら右タブを無効にする
            if (0 <= prodRankingTempData.rankSSSEnableDate)
            {
                // The rank date is compared with the server access time in Japan time; only the
                // year and month have to match for the previous-season tab to be disabled.
                DateTime serverAccessDateTime = TimeUtil.GetJapanDateTimeFromServerAccessTime();
                DateTime sssEnableDateTime = TimeUtil.ToUserDateTimeJapan((int)prodRankingTempData.rankSSSEnableDate);

                if (serverAccessDateTime.Month == sssEnableDateTime.Month && serverAccessDateTime.Year == sssEnableDateTime.Year)
                {
                    _toggleRightTab.enabled = false;
                    // A disabled StageButton2D is added so the tab also looks and acts disabled,
                    // besides turning off the toggle component.
                    StageButton2D button = _toggleRightTab.gameObject.AddComponent<StageButton2D>();
                    button.isEnabled = false;
                    _toggleRightPinkTab.SetActive(false);
                }
            }

            UpdateTitleBar();

            // タブボタン押下時にコールバックを登録
            EventDelegate leftToggleCallback = new EventDelegate(this, "OnPushLeftToggleButton");
            // The handlers are registered before the toggle value is set below; with _started
            // still false they return at once, so setting the initial tab does not trigger a
            // season change.
            _toggleLeftTab.onChange.Add(leftToggleCallback);

            EventDelegate rightToggleCallback = new EventDelegate(this, "OnPushRightToggleButton");
            _toggleRightTab.onChange.Add(rightToggleCallback);

            // 自分の順位をもとにロードすべきページを計算
            int myRank = 0;
            // Both branches read the rank through GetMyRank, which already follows the chosen
            // season; they differ only in the tab turned on and the empty-list message.
            if(_producerRankingType == eProducerRankingType.NowSeasonRanking){
                myRank = GetMyRank();
                _toggleLeftTab.value = true;
                _noRankLabel.text = masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_TXT_NO_DATA);
                _noRankLabel.gameObject.SetActive(true);
            }else{
                myRank = GetMyRank();
                _noRankLabel.text = masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_TXT_DATA_COLLECTING);
                _noRankLabel.gameObject.SetActive(true);
                _toggleRightTab.value = true; 
            }

            int page = 1;
            // Unranked (0) stays on page 1. Otherwise, for example, rank 25 gives page 3.
            if(myRank > 0){
                page = this.GetPageByRank(myRank);
            }

            // The first load covers the whole rank range, and the key bounds are inverted so the
            // response can set them.
            nowMin = MIN_RANKING_NUM;
            nowMax = MAX_RANKING_NUM;
            nowDicKeyMin = MAX_RANKING_NUM;
            nowDicKeyMax = MIN_RANKING_NUM;

            // The scene loader's StartLoad runs as the post-load action, so the view does not
            // carry on loading until the first ranking page is shown.
            SetCallbackAfterDataLoad(SingletonMonoBehaviour<SceneManager>.instance.StartLoad);
           
            StartCoroutine(this.LoadRankingData(page, true));
        }

        /// <summary>
        /// Integer division maps ranks to pages of ten: 1 to 10 give 1, 11 gives 2, 25 gives 3.
        /// Rank 0 gives (-1 / 10) + 1 = 1, because C# division truncates toward zero.
        /// </summary>
        protected int GetPageByRank(int rank)
        {
            return ((rank - 1)/ RANKING_MAX_NUM_OF_ONE_PAGE) + 1 ;
        }

        // 指定したページのランキングデータを上につなげる
        protected virtual void LoadRankingDataUp(int page, bool resetDictionary = false) 
        {
            // 読み込み後にスクロールビューを1ページ分上に移動する
            SetCallbackAfterDataLoad(
                () =>
                {
                    _afterDataLoadCallback = null;
                    // Ten rows are added above the visible ones, so moving the panel up by ten
                    // item heights keeps the same rows on screen (itemSize 100 moves y by 1000).
                    Vector3 pos = _wrapScrollManager.transform.localPosition;
                    pos.y += (float)_wrapContent.itemSize * RANKING_MAX_NUM_OF_ONE_PAGE;
                    MoveScrollViewPos(pos);
                    _wrapScrollManager.GetScrollView().DisableSpring();
                }
            );

            // Loads without a reset, so the success path keeps the current position and then runs
            // the shift above.
            StartCoroutine(this.LoadRankingData( page, resetDictionary )); 
        }

        // ランキングを読み込む
        private IEnumerator LoadRankingData( int page, bool resetDictionary = false )
        {
            // Runs one request for one page. A reset load clears the head and end flags and uses
            // the success path that resets the scroll position; other loads keep the position.
            // After the request coroutine ends, the empty-list label is refreshed again.
            _isLoading = true;
            _loadCount++;
            // Cleared before the request so that only card IDs reported for this response are
            // checked for icon downloads.
            _addCardIdList.Clear(); 

            Cute.NetworkTask task = CreateRankingTask(page, resetDictionary);

            // 一番初めにロードした時には初期位置に設定する
            if( resetDictionary )
            {
                _isHeadPage = false;
                _isEndPage = false;
                yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessPresentLoadResetPos, ConnectError, CallbackConnectError));
            }
            else
            {
                yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessPresentLoad, ConnectError, CallbackConnectError));
            }

            // ランキング表示制御
            MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
            // The success callbacks finish their work after asset downloads, so this label refresh
            // can come before the scroll view is rebuilt; ResetScrollView repeats the same check
            // afterwards.
            if(_producerRankingType == eProducerRankingType.NowSeasonRanking){
                if(0 == GetRankingCount()){
                    _noRankLabel.text = masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_TXT_NO_DATA);
                    _noRankLabel.gameObject.SetActive(true);
                }else{
                    _noRankLabel.gameObject.SetActive(false);
                }
            }else{            
                if(0 == GetRankingCount()){
                    _noRankLabel.text = masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_TXT_DATA_COLLECTING);
                    _noRankLabel.gameObject.SetActive(true);
                }else{
                    _noRankLabel.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The request for one page of the ranking; the tour's ranking sends its own.
        /// </summary>
        protected virtual Cute.NetworkTask CreateRankingTask(int page, bool resetDictionary)
        {
            // Passes this view to the task, the season as an int, the page and the reset flag.
            ProducerRankRankingTask task = new ProducerRankRankingTask(this);
            task.SetParameter((int)_producerRankingType, page, resetDictionary);
            return task;
        }

        /// <summary>
        /// The count of ranks loaded.
        /// </summary>
        protected virtual int GetRankingCount()
        {
            // Also the number of plates the scroll view is rebuilt with; with 20 entries, plate
            // indexes 0 to 19 map to ranks nowDicKeyMin to nowDicKeyMin + 19.
            return SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp._rankingDictionary.Count;
        }

        /// <summary>
        /// The player's own rank in the shown ranking (0 unranked).
        /// </summary>
        protected virtual int GetMyRank()
        {
            // Picks the current-season or previous-season rank from the saved data according to
            // the shown season.
            TempData.ProducerFanRankingTempData tempData = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp;
            return _producerRankingType == eProducerRankingType.NowSeasonRanking ? (int)tempData.myNowFanRank : (int)tempData.myPreFanRank;
        }

        // 取得時にエラーが発生したらここが呼ばれます
        protected void ConnectError(Cute.NetworkTask.ResultCode error)
        {
        }

        /// <summary>
        /// Both error handlers do nothing here; this one can be overridden.
        /// </summary>
        protected virtual void CallbackConnectError(int error)
        {
        }

        // 取得が成功したら呼ばれます
        private void CallbackSuccessPresentLoadResetPos(Cute.NetworkTask.ResultCode result)
        {
            // After the icons and emblems are ready, a pending my-rank reload replaces the normal
            // flow. _isLoading is cleared first because OnButtonPressed refuses to run while it is
            // set. Otherwise the scroll view is rebuilt at its start position and the post-load
            // action runs.
            AddPreLoadResources(
                () =>
                {
                   if (_isReloadMyRank && _started)
                    {
                        _isLoading = false;
                        _isReloadMyRank = false;
                        OnButtonPressed(MY_RANK_BUTTON_INDEX, 0, 0);
                    }
                    else
                    {
                        ResetScrollView(true, () =>
                        {
                            int loadCount = _loadCount;
                            if (_afterDataLoadCallback != null)
                            {
                                _afterDataLoadCallback();
                            }
                            // _isLoading is cleared only after the post-load action has run, so
                            // scroll-driven loads cannot start in the middle of it. It stays set
                            // when that action has started another load.
                            if (loadCount == _loadCount)
                            {
                                _isLoading = false;
                            }
                            _wrapContent.WrapContent();
                        });
                    }
                }
            );
        }

        // 取得が成功したら呼ばれます
        private void CallbackSuccessPresentLoad(Cute.NetworkTask.ResultCode result)
        {
            // Same as the reset-position path, but the scroll view keeps its position, and
            // _isLoading is cleared unconditionally after the post-load action.
            AddPreLoadResources(() =>
            {
                if (_isReloadMyRank && _started)
                {
                    _isLoading = false;
                    _isReloadMyRank = false;
                    OnButtonPressed(MY_RANK_BUTTON_INDEX,0,0);
                }
                else
                {

                    ResetScrollView(false, () =>
                    {
                        if (_afterDataLoadCallback != null)
                        {
                            _afterDataLoadCallback();
                        }
                        _isLoading = false;
                        _wrapContent.WrapContent();
                    });
                }
            });
        }

        //　スクロールビューのロード後の処理を追加する
        protected virtual void SetCallbackAfterDataLoad(System.Action callback)
        {
            // Replaces any action still pending, so only the last caller before a load completes
            // is run.
            _afterDataLoadCallback = null;
            _afterDataLoadCallback = callback;
        }

        // 取得するカードの情報を保存しておく
        public void AddCardId(int id)
        {
            // Collects the card IDs whose small icons AddPreLoadResources should fetch for the
            // current response.
            _addCardIdList.Add(id);
        }

        // 称号画像
        protected virtual void CreateEmblemResourceList()
        {
            // 使用する称号の座像資産のロードリストを作る
            TempData.ProducerFanRankingTempData tempData = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp;
            // Emblems are queued for every entry in the ranking dictionary, not only the newly
            // loaded ones, all at the small icon size.
            EmblemDownloadManager emblemDownloadManager = SingletonMonoBehaviour<EmblemDownloadManager>.instance;
            emblemDownloadManager.prepareLoad(EmblemDefine.IconSize.Size_S);

            // ランキングに出てくる称号の資産だけを読みに行く
            foreach (TempData.ProducerFanRankingTempData.RankingInfo rankingInfo in tempData._rankingDictionary.Values)
            {
                emblemDownloadManager.AddLoadEmblem((int)rankingInfo.emblemId, EmblemDefine.IconSize.Size_S);
            }
        }

        // 事前にロードする資産を決める
        protected void AddPreLoadResources( System.Action callback )
        {
            // Builds the download list from new card icons and queued emblems and downloads it.
            // The callback runs after emblem textures are created, or runs at once when the list
            // is empty (in which case emblem textures are not rebuilt).
            List<string> preLoadList = new List<string>();

            // カード関連取得
            for (int i = 0; i < _addCardIdList.Count; i++)
            {
                // 保持してるリストに追加
                string cardIconPath = string.Format("card_{0:000000}_s.unity3d", _addCardIdList[i]);
                // The ID is zero-padded to six digits: card 42 gives "card_000042_s.unity3d".
                if (!_cardList.Contains(cardIconPath))
                {
                    // 前のビューへ戻ったとき、前のシーンで削除するために別リストで保持しておく
                    _cardList.Add(cardIconPath);
                    preLoadList.Add(cardIconPath);
                }
            }

            CreateEmblemResourceList();
          
            // ランキングに必要なアイコン画像を取得
            preLoadList.AddRange(SingletonMonoBehaviour<EmblemDownloadManager>.instance.loadAssetNameList);

            if (preLoadList.Count > 0)
            {
                StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(preLoadList, 
                    () => 
                    {
                        // 称号のテクスチャ作成
                        SingletonMonoBehaviour<EmblemDownloadManager>.instance.LoadTextureObjects();
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                ));
            }
            else
            {
                if (callback != null)
                { 
                    callback(); 
                }
            }
        }

        // スクロールビューを再生成
        public virtual void ResetScrollView(bool isResetPos = true, System.Action callback = null)
        {
            // Rebuilds the list with one plate per loaded entry, then shows the season's
            // empty-list message only when nothing is loaded.
            int rankingCount = GetRankingCount();

            _wrapScrollManager.RecreateScrollView(rankingCount, isResetPos, callback, false);

            // ランキング表示制御
            MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
            if(_producerRankingType == eProducerRankingType.NowSeasonRanking){
                if(0 == rankingCount){
                    _noRankLabel.text = masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_TXT_NO_DATA);
                    _noRankLabel.gameObject.SetActive(true);
                }else{
                    _noRankLabel.gameObject.SetActive(false);
                }
            }else{            
                if(0 == rankingCount){
                    _noRankLabel.text = masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_TXT_DATA_COLLECTING);
                    _noRankLabel.gameObject.SetActive(true);
                }else{
                    _noRankLabel.gameObject.SetActive(false);
                }
            }
        }

        // プレートを初期化
        protected virtual void InitPlate(UnityEngine.GameObject plate)
        {
            // Gives each new plate the scroll view and this view.
            ProducerFanRankingPlate plateScript = plate.GetComponent<ProducerFanRankingPlate>();
            plateScript.Init(_wrapScrollManager.GetScrollView(), this);
        }

        /// <summary>
        /// 1フレーム待ってからスクロールビューの初期化完了とする
        /// </summary>
        private IEnumerator WaitOneFrame()
        {
            // Started once from the first SetPlateData call; after one frame it allows
            // SetPlateData to request pages.
            yield return null;
            _isScrollViewInit = true;
        }

        // プレートにデータを渡す
        protected virtual void SetPlateData( UnityEngine.GameObject obj, int index)
        {
            // 初回の処理を、1フレーム待ったあとにしてエラー除去
            if(!_isScrollViewInit && !_isStartCoroutine){
                // Called for each plate the wrap list fills. It works out the plate's rank, may
                // ask for the page above or below, then fills the plate from the dictionary. Page
                // requests also need _started and no load in progress, so at most one load is in
                // flight from here.
                _isStartCoroutine = true;
                StartCoroutine("WaitOneFrame");
            }

            // リクエストするページ数を更新
            // レスポンスが返ってきたら、Dicからデータを取り出せる
            int showRank = nowDicKeyMin + index;

            // 上にページがなかったらフラグを立てる
            if (showRank <= nowMin || showRank <= MIN_RANKING_NUM)
            {
                // The plate at index i shows rank nowDicKeyMin + i; with nowDicKeyMin 21, index 4
                // shows rank 25. Reaching the selected range's lower bound or rank 1 marks the
                // head.
                _isHeadPage = true;
            }

            // 上ページを読みに行く
            if (!_isHeadPage && _started && _isScrollViewInit && showRank <= nowDicKeyMin && !_isLoading)
            {
                    // Requests the page just above the lowest loaded rank: nowDicKeyMin 21 gives
                    // (21 - 1) / 10 = page 2, ranks 11 to 20. LoadRankingDataUp then shifts the
                    // view so the rows stay put.
                    int page = (nowDicKeyMin - 1 ) / RANKING_MAX_NUM_OF_ONE_PAGE;                  
                    LoadRankingDataUp( page);
            }


            // 下にページがなかったらフラグを立てる
            if (showRank >= nowMax || showRank >= MAX_RANKING_NUM)
            {
                _isEndPage = true;
            }

            // 下ページを読みに行く
            if (!_isEndPage && _started && _isScrollViewInit && showRank >= nowDicKeyMax && !_isLoading)
            {
                _afterDataLoadCallback = null;
                // Requests the page after the highest loaded rank: nowDicKeyMax 30 gives (31 / 10)
                // + 1 = page 4, ranks 31 to 40. The spring is disabled after loading so the view
                // does not bounce back.
                int page = ((nowDicKeyMax + 1) / RANKING_MAX_NUM_OF_ONE_PAGE) + 1;
                SetCallbackAfterDataLoad(_wrapScrollManager.GetScrollView().DisableSpring);
                StartCoroutine(this.LoadRankingData( page ));           
            }

            SetPlateRankingData(obj, showRank);
        }

        /// <summary>
        /// Sets the plate to the loaded entry of the given rank, if there is one.
        /// </summary>
        protected virtual void SetPlateRankingData(UnityEngine.GameObject obj, int showRank)
        {
            // Plates whose rank is not loaded are left unchanged.
            Dictionary<int, TempData.ProducerFanRankingTempData.RankingInfo> rankingDictionary
                = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp._rankingDictionary;

            // プレートにセットするデータがあったら設定
            if (rankingDictionary.ContainsKey(showRank))
            {
                obj.GetComponent<ProducerFanRankingPlate>().SetData(showRank, _producerRankingType, rankingDictionary[showRank]);
            }
        }

        /// <summary>
        /// 初めからランキング画面へ移動します
        /// ボタン押した時
        /// </summary>
        public override void OnClickBackButton()
        {
            // Switches to the Producer_Rank view and plays the title bar exit before the base
            // handling.
            ChangeView(StageSceneDefine.eViewId.Producer_Rank);
            SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
            base.OnClickBackButton();
        }

        /// <summary>
        /// ビューのロードが完了して表示できるようになったとき
        /// </summary>
        public override void FinishLoad()
        {
            // Clears any pending action, loads the atlases, then resets the object, rebuilds the
            // button strip and popup and marks the view started. Then it either restarts from the
            // my-rank button or scrolls to the player's rank with the data already loaded, and
            // only after that lets the base class finish.
            _afterDataLoadCallback = null;
            SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList( _atlasList, 
                () =>
                {
                    // アトラスが再読み込みされるようにオブジェクトを再作成して回避する
                    // restoreLeftTop などの処理もやっている
                    gameObject.SetActive(false);
                    gameObject.SetActive(true);

                    RefleshPlayerData();
                    _popupManager.CreatePopupIdleInfo();
                    _started = true;

                    // 規定のビューからの復帰だったら自分の順位の計算からやりなおす
                    // そうでない場合(ポップアップから突然画面が移った時)も適用
                    if (_isReloadMyRank)
                    {
                        _isReloadMyRank = false;
                        OnButtonPressed( MY_RANK_BUTTON_INDEX, 0, 0);
                    }
                    else
                    {
                        MoveMyRank();
                        _wrapContent.WrapContent();
                    }
                    
                    base.FinishLoad();
                }
            );
        }

        /// <summary>
        /// Plays the title bar entry animation after the base start.
        /// </summary>
        public override void StartViewProcess()
        {
            base.StartViewProcess();
            //タイトルバーのシーンアニメーション
            SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();
        }

        /// <summary>
        /// 外部依存した暗転Open演出が完了した時
        /// 移行先でアトラスを使用したいViewであった場合は移行先ViewのUIAtlasManagerに該当アトラスの追加処理を書くように
        /// また、FinishLoadFadeOut()でスタートさせた演出が終了してない時は、
        /// 演出終了まで下りてこないようになっているので、BackKeyで戻った時は演出が終了しているように対応が必要
        /// </summary>
        public override void FinishLoadFadeIn()
        {
            // Releases this view's atlases and every asset bundle it requested: three per card
            // opened in the popup plus all card icons.
            SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(_atlasList);

            List<string> deleteCardList = new List<string>();

            // 設置したカードの画像を削除
            for (int i = 0; i < _idleDetailList.Count; i++)
            {
                int cardId = _idleDetailList[i];
                deleteCardList.Add(string.Format("card_{0:D6}_l.unity3d", cardId));
                deleteCardList.Add(string.Format("card_petit_{0:D6}.unity3d", cardId));
                deleteCardList.Add(string.Format("v/card_{0}.acb", cardId));                
            }

            deleteCardList.AddRange(_cardList);

            SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(deleteCardList);

            base.FinishLoadFadeIn();
        }

        // ランキングタイプを変更する
        private void ChangeProducerRankingType(eProducerRankingType changeType)
        { 
            // A change to the season already shown does nothing. Otherwise it rebuilds the button
            // strip for the new season and reloads around the player's rank, with _isActing
            // blocking tab events meanwhile.
            if(_producerRankingType == changeType)
            {
                return;
            }
            _isActing = true;
            _producerRankingType = changeType;
            UpdateTitleBar();
            RefleshPlayerData();

            OnButtonPressed(MY_RANK_BUTTON_INDEX, 0, 0);
            _isActing = false;
        }

        // 読み込みが終わったら自分の順位に移動する
        protected virtual void LoadRankingDataAndMoveMyRank(int page, bool resetDictionary = false) 
        {
            // 読み込み後に自分の順位に移動する
            SetCallbackAfterDataLoad(
                () =>
                {
                    // The action clears itself before MoveMyRank, which may store a new action and
                    // start another load.
                    _afterDataLoadCallback = null;
                    MoveMyRank();
                }
            );

            // Callers pass resetDictionary true, so the reset-position success path runs
            // MoveMyRank after the list is rebuilt.
            StartCoroutine(this.LoadRankingData(page, resetDictionary)); 
        }

        //　自分のランキングに移動します
        protected virtual void MoveMyRank()
        {  
            // 自分の順位を計算
            int myRank = GetMyRank();

            // Unranked players get the first range button highlighted (GetPageByRank(1) is 1, the
            // first range button's index) and no scroll.
            if (myRank == 0)
            {
                // 未ランクなら1位へ移動
                ChangeButton(GetPageByRank(MIN_RANKING_NUM));
                return;
            }

            // ロードしなくても飛べる範囲だった場合
            if (myRank <= NO_MOVE_MYRANK)
            {
                ChangeButton(MY_RANK_BUTTON_INDEX);
                return;
            }

            // 1ページにおける余りを算出
            int remainRank = myRank % (RANKING_MAX_NUM_OF_ONE_PAGE);
            bool isLoadData = false;
            if (0 < remainRank && remainRank <= BEFORE_LOAD_MYRANK)
            {
                // 余りが0<x<=3のときは、自分の順位のページの前のページも読み込む
                int page = GetPageByRank(myRank);
                
                // 1ページ目なら前のページは読み込まない
                if (page > 1)
                {
                    // ページ位置を決める
                    isLoadData = true;
                    int smallPage = page - 1;
                    SetCallbackAfterDataLoad(
                        () =>
                        {
                            _afterDataLoadCallback = null;
                            _wrapScrollManager.GetScrollView().DisableSpring();
                            MoveScrollViewPosMyRank(myRank);
                        }
                  );

                    StartCoroutine(LoadRankingData(smallPage));
                }
            }
            else if (remainRank >= AFTER_LOAD_MYRANK || remainRank == 0)
            {
                // 余りが0か7<=xのときは、自分の順位のページの次のページも読み込む
                int page = GetPageByRank(myRank);
                if (!_isEndPage)
                {
                    isLoadData = true;
                    int bigPage = page + 1;
                    SetCallbackAfterDataLoad(
                        () =>
                        {
                            _afterDataLoadCallback = null;
                            _wrapScrollManager.GetScrollView().DisableSpring();
                            MoveScrollViewPosMyRank(myRank);
                        }
                    );

                    StartCoroutine(LoadRankingData(bigPage));
                }
            }

            // Remainders 4 to 6, and the cases above where no neighbour page is loaded, scroll at
            // once with the data already in the dictionary.
            if (isLoadData == false)
            {
                MoveScrollViewPosMyRank(myRank);
            }
        }

        // スクロールビューの自分の順位を移動する
        protected void MoveScrollViewPosMyRank(int myRank)
        {
            // Puts the player's row near the top by placing the panel at the row offset plus half
            // a row. With nowDicKeyMin 11, rank 25 and itemSize 100: dicRank 14, y = 100 × 14.5 =
            // 1450. The my-rank button is then highlighted.
            int dicRank = myRank - nowDicKeyMin;           
            Vector3 pos = _wrapScrollManager.transform.localPosition;
            pos.y = _wrapContent.itemSize * ((float)dicRank + 0.5f);
            MoveScrollViewPos( pos); 
            ChangeButton(MY_RANK_BUTTON_INDEX);
        }

        // プレイヤー情報再表示
        public virtual void RefleshPlayerData()
        {
            // Rebuilds the fan-count label and the whole button strip. Old buttons are destroyed
            // at once and the index map cleared, then buttons are added in order with the my-rank
            // button slotted before, between or after the two range buttons depending on the
            // player's rank.
            TempData.ProducerFanRankingTempData tempData  = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp;
            MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

            _myRankLabel.text = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.CreateFanCountString((int)tempData.monthGetFanNum, false);

            GameObject[] rankPlateOriginal = _buttonScrollGrid.GetChildren(true);
            for (int i = 0; i < rankPlateOriginal.Length; i++)
            {   
                UnityEngine.Object.DestroyImmediate(rankPlateOriginal[i]);
            }

            _IndexButtonDictionary.Clear();

            MasterRankDisp.RankMinMax rankArray; rankArray = new MasterRankDisp.RankMinMax();

            // The first reward row for the saved month gives the first range button; without a
            // row, 1 to 1000 is used.
            List<MasterMoPRankReward.MoPRankReward> rewardList = SingletonMonoBehaviour<MasterDataManager>.instance.masterMoPRankReward.GetRankRewardByMonth((int)tempData.nowMonth);
            // 抽出結果が0 ⇒ データ取りに失敗した
            if (0 < rewardList.Count)
            {
                rankArray.rankMin = (int)rewardList[0].rankMin;
                rankArray.rankMax = (int)rewardList[0].rankMax;
            }
            else {
                rankArray.rankMin = RANKING_BUTTON_DEFAULT_MIN_VALUE;
                rankArray.rankMax = RANKING_BUTTON_DEFAULT_MAX_VALUE;
            }

            int currentRank = GetMyRank();
            
            Dictionary<int, int> rankingDictionary = new Dictionary<int, int>(); // キーが最小値、値が最大値 

            bool isDisplayCurrentRank = false;
            int prevMaxValue = 0;
            int buttonIndex = 0;

            // 計算・ボタン表示する前に、圏外の場合は即座にボタンを作成
            if (currentRank <= 0)
            {
                isDisplayCurrentRank = true;
            }

            // 検索ロジック
            {
                int min = rankArray.rankMin;
                int max = rankArray.rankMax;

                { // 現在の順位
                    // With a positive rank below the first range's lower bound, the my-rank button
                    // goes first in the strip.
                    if (currentRank < min)
                    {
                        if (!isDisplayCurrentRank)
                        {
                            SetMyRankButton(currentRank);
                            isDisplayCurrentRank = true;
                        }
                    }
                }
                {
                    // 最初の値を保存
                    buttonIndex += 1;

                    // Button index 1 covers min to max; its delegate passes both bounds to
                    // OnButtonPressed.
                    rankingDictionary.Add(min, max);

                    GameObject rankingButtonObj = NGUITools.AddChild(_buttonScrollGrid.gameObject, _prefabRankButton);
                    EventDelegate eventDelegate = new EventDelegate(this, "OnButtonPressed");
                    eventDelegate.parameters[0] = new EventDelegate.Parameter(buttonIndex);
                    eventDelegate.parameters[1] = new EventDelegate.Parameter(min);
                    eventDelegate.parameters[2] = new EventDelegate.Parameter(max);
                    StageButton2D stageButton = rankingButtonObj.GetComponent<StageButton2D>();
                    stageButton.onClick.Add(eventDelegate);
                    _IndexButtonDictionary.Add(buttonIndex, stageButton);
                    string displayText = string.Format(masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_TXT_BUTTON_RANK_BETWEEN), min, max);
                    rankingButtonObj.GetComponentInChildren<UILabel>().text = displayText;

                    // 前の最大値
                    prevMaxValue = max;

                    // 自分の順位の表示判定
                    if (false == isDisplayCurrentRank && currentRank <= prevMaxValue)
                    {
                        SetMyRankButton(currentRank);
                        isDisplayCurrentRank = true;
                    }
                }
                {
                    // 最後の数値ボタン
                    buttonIndex += 1;

                    // Button index 2 is open-ended, from the previous maximum plus one up to
                    // MAX_RANKING_NUM; with 1 to 1000 it starts at 1001.
                    GameObject rankingButtonObj = NGUITools.AddChild(_buttonScrollGrid.gameObject, _prefabRankButton);
                    EventDelegate eventDelegate = new EventDelegate(this, "OnButtonPressed");
                    eventDelegate.parameters[0] = new EventDelegate.Parameter(buttonIndex);
                    eventDelegate.parameters[1] = new EventDelegate.Parameter(prevMaxValue + 1);
                    eventDelegate.parameters[2] = new EventDelegate.Parameter(MAX_RANKING_NUM);
                    StageButton2D stageButton = rankingButtonObj.GetComponent<StageButton2D>();
                    stageButton.onClick.Add(eventDelegate);
                    _IndexButtonDictionary.Add(buttonIndex, stageButton);
                    string displayText = string.Format(masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_TXT_BUTTON_RANK), (prevMaxValue + 1));
                    rankingButtonObj.GetComponentInChildren<UILabel>().text = displayText;

                    // 自分の順位の表示判定
                    if (false == isDisplayCurrentRank)
                    {
                        SetMyRankButton(currentRank);
                        isDisplayCurrentRank = true;
                    }
                }
            }

            _buttonScrollGrid.Reposition();

            // Reapplies the previous highlight to the new buttons.
            ChangeButton(_selectButtonIndex);
        }

        // 自分の順位ボタン
        protected void SetMyRankButton(int myRank)
        {
            // Button index 0 with zero bounds; OnButtonPressed takes index 0 as a jump to the
            // player's rank and ignores the bounds.
            GameObject rankingButtonObj = NGUITools.AddChild(_buttonScrollGrid.gameObject, _prefabRankButton);
            EventDelegate eventDelegate = new EventDelegate(this, "OnButtonPressed");
            eventDelegate.parameters[0] = new EventDelegate.Parameter(MY_RANK_BUTTON_INDEX);
            eventDelegate.parameters[1] = new EventDelegate.Parameter(0);
            eventDelegate.parameters[2] = new EventDelegate.Parameter(0);
            StageButton2D stageButton = rankingButtonObj.GetComponent<StageButton2D>();
            stageButton.onClick.Add(eventDelegate);
            _IndexButtonDictionary.Add(MY_RANK_BUTTON_INDEX, stageButton);
            string displayText = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_TXT_BUTTON_MY_RANK), myRank);
            rankingButtonObj.GetComponentInChildren<UILabel>().text = displayText;
        }

        // ボタン押下時にスクロールしてるとき押せないようにする
        protected virtual bool CheckButtonEnable()
        {
            // 動作中は反応しない
            if (_isLoading)
            {
                // Presses are ignored during a load, while a spring animation is moving a panel,
                // or while the list is being dragged.
                return false;
            }

            // 慣性でスクロールしてる場合は反応しない
            if (SpringPanel.current != null)
            {
                return false;
            }

            // ドラッグ中は反応しない
            if (_wrapScrollManager.GetScrollView().isDragging)
            {
                return false;
            }

            return true;
        }

        // ランキング切り替えボタンたち
        public virtual void OnButtonPressed(int index, int min, int max)
        {
            // A range button sets the selected range, reloads from the page of its lower bound
            // (min 1001 gives page 101) and highlights itself. The my-rank button widens the range
            // to everything and reloads the player's page, scrolling there afterwards. Both reset
            // the key bounds to their inverted values.
            if (!CheckButtonEnable()) 
            {
                return;
            }

            // ボタンによって読み込むページを変える
            int page;

            if (index != MY_RANK_BUTTON_INDEX)
            {
                nowMin = min;
                nowMax = max;
                page = GetPageByRank(nowMin);
                StartCoroutine(this.LoadRankingData(page, true));
                ChangeButton(index);
            }
            // 自分の順位
            else
            {
                int myRank = GetMyRank();
                
                // ロード前に
                nowMin = MIN_RANKING_NUM;
                nowMax = MAX_RANKING_NUM;

                // ページ数を決める
                page = GetPageByRank(myRank);
                LoadRankingDataAndMoveMyRank(page, true);
            }

            nowDicKeyMin = MAX_RANKING_NUM;
            nowDicKeyMax = MIN_RANKING_NUM;
        }

        // ボタンの色を選択中のボタンにあわせて変更する
        protected void ChangeButton(int buttonIndex)
        {
            // Keys are copied to an array first because the loop reads the dictionary while
            // changing buttons. _selectButtonIndex changes only when a button with the given index
            // exists.
            int size = _IndexButtonDictionary.Count;
            int[] indexArray = new int[size];
            _IndexButtonDictionary.Keys.CopyTo(indexArray, 0);

            for (int i = 0; i < size; i++)
            {
                int index = indexArray[i];
                StageButton2D sButton = _IndexButtonDictionary[index];
                UILabel label = sButton.GetComponentInChildren<UILabel>();
                //現在選択中のボタン
                if (index == buttonIndex)
                {
                    //見た目を変更する
                    SetButtonFormat(sButton, label, eButtonType.RedButton);
                    _selectButtonIndex = buttonIndex;
                }
                //それ以外のボタン
                else
                {
                    SetButtonFormat(sButton, label, eButtonType.WhiteButton);
                }    
            }
        }


        /// <summary>
        /// 左タブが押された時
        /// </summary>
        public void OnPushLeftToggleButton()
        {
            // Both tab handlers go to OnToggleChanged with a fixed side.
            OnToggleChanged(eToggleButtonType.Left);
        }

        /// <summary>
        /// 右タブが押された時
        /// </summary>
        public void OnPushRightToggleButton()
        {
            OnToggleChanged(eToggleButtonType.Right);
        }

        /// <summary>
        /// タブが押された時
        /// </summary>
        public void OnToggleChanged(eToggleButtonType toggleButtonType)
        {
            // Tab changes are ignored while loading, before FinishLoad has run, or during a season
            // change. A tab whose season is already shown returns without a sound.
            if (_isLoading || !_started || _isActing)
            {
                return;    
            }

            switch (toggleButtonType)
            {
                case eToggleButtonType.Left:
                    if (_producerRankingType == eProducerRankingType.NowSeasonRanking)
                    {
                        return;
                    }
                    SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
                    ChangeProducerRankingType(eProducerRankingType.NowSeasonRanking);
                    break;


                case eToggleButtonType.Right:
                    if (_producerRankingType == eProducerRankingType.PreSeasonRanking)
                    {
                        return;
                    }
                    SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
                    ChangeProducerRankingType(eProducerRankingType.PreSeasonRanking);
                    break;
            }
        }

        /// <summary>
        /// スクロールビューを移動させる(上下にのみ使用する想定のため横は適当です)
        /// </summary>
        /// <param name="newPos"></param>
        protected virtual void MoveScrollViewPos(Vector3 newPos)
        {
            // Moves the panel and shifts its clip offset back by the same amount, so the clipped
            // area stays fixed on screen while the content moves. Moving y from 0 to 1000 lowers
            // clipOffset.y by 1000.
            UIPanel panel = _wrapScrollManager.GetComponent<UIPanel>();

            Vector3 oldPos = panel.transform.localPosition;

            // 座標移動
            panel.transform.localPosition = newPos;
            Vector3 diff = newPos - oldPos;

            // クリッピング内の表示範囲を調整
            Vector2 clipOffset = panel.clipOffset;
            clipOffset.x -= diff.x;
            clipOffset.y -= diff.y;
            panel.clipOffset = clipOffset;
        }

        // ボタンを配色変更
        private void SetButtonFormat(StageButton2D button, UILabel label, eButtonType type)
        {
            // Sets the normal and pressed sprites and the label style for the selected (red) or
            // unselected (white) look.
            switch (type)
            {
                case eButtonType.RedButton:
                    button.normalSprite = RED_NORMAL_BUTTON_SPRITE;
                    button.pressedSprite = RED_PRESSED_BUTTON_SPRITE;
                    NGUISurpport.SetTextFormat(label, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
                    break;

                case eButtonType.WhiteButton:
                    button.normalSprite = WHITE_NORMAL_BUTTON_SPRITE;
                    button.pressedSprite = WHITE_PRESSED_BUTTON_SPRITE;
                    NGUISurpport.SetTextFormat(label, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);
                    break;
            }
        }

        /// <summary>
        /// アイドル情報ポップアップの表示
        /// </summary>
        /// <param name="key"></param>
        public void OnPressIdleIcon(int key)
        {
            // The key is a rank in the ranking dictionary, which gives the card to show. Scrolling
            // is turned off while the popup is open, and its previous state is handed to the popup
            // manager. The first time a card is opened, its large image, petit image and voice are
            // downloaded before the popup is filled; later opens reuse them.
            WorkCardData.CardData cardData = GetTempWorkCardDataByIndex(key);
            int lastCardId = (int)cardData.GetCardId();
            // Resource paths use the six-digit padded ID twice: card 42 gives
            // "Card/000042/card/card_000042_l".
            string cardIconLPath = string.Format("Card/{0:000000}/card/card_{0:000000}_l", lastCardId);
            string cardIconPetitPath = string.Format("Card/{0:000000}/petit/petit_{0:000000}", lastCardId);
            bool enabled = _wrapScrollManager.enabledScrollView;
            if(enabled){
                _wrapScrollManager.enabledScrollView = false;
            }
            _popupManager.scrollViewEnableData.defaultEnable = enabled; 
            _popupManager.scrollViewEnableData.scrollView = _wrapScrollManager.GetScrollView();

            if (!_idleDetailList.Contains(lastCardId))
            {
                _idleDetailList.Add(lastCardId);
                List<string> preLoadList = new List<string>();
                preLoadList.Add(String.Format("card_{0:D6}_l.unity3d", lastCardId));
                preLoadList.Add(String.Format("card_petit_{0:D6}.unity3d", lastCardId));
                preLoadList.Add(String.Format("v/card_{0}.acb", lastCardId));
                StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(preLoadList, () =>
                {

                    _popupManager.idleInfo.SetCardData(cardData, () =>
                    {
                        _popupManager.Open(AtaponRewardPopupManager.ePopupType.IdleInfo);
                    }, GetTexture(cardIconLPath), true, false, GetTexture(cardIconPetitPath));
                }));
            }
            // プリロードしたものを使って配置
            else
            {
                _popupManager.idleInfo.SetCardData(cardData, () =>
                {
                    _popupManager.Open(AtaponRewardPopupManager.ePopupType.IdleInfo);
                }, GetTexture(cardIconLPath), true, false, GetTexture(cardIconPetitPath));
            }
        }

        // 前回開いた時の情報からidol情報生成
        protected virtual WorkCardData.CardData GetTempWorkCardDataByIndex(int index)
        {
            // Throws if the key is not a loaded rank, because the dictionary indexer is used
            // directly.
            return SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp._rankingDictionary[index].cardData;
        }

        // プリロードしたテクスチャを作る
        private UnityEngine.Texture2D GetTexture(string path)
        {
            // Each path is loaded once and cached for the life of the view; the cache is never
            // cleared here.
            if (!texturePoolDictionary.ContainsKey(path))
            {
                UnityEngine.Texture2D texture2D = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<UnityEngine.Texture2D>(path, true, false);
                texturePoolDictionary.Add(path, texture2D);
            }
            return texturePoolDictionary[path];
        }

        /// <summary>
        /// Ignored during a view change. Otherwise it closes an open popup, or else acts like the
        /// back button, with the cancel sound either way.
        /// </summary>
        public override void OnPushOsBackKey()
        {
            if (_isViewChange)
            {
                return;
            }

            if (_popupManager.IsPopupOpen()) {
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);
                _popupManager.ClosePopup();
            }
            else {
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);
                OnClickBackButton();
                base.OnPushOsBackKey();
            }
        }

        /// <summary>
        /// Destroys the emblem download manager singleton after the base teardown.
        /// </summary>
        protected override void EndView()
        {
            base.EndView();

            Destroy(SingletonMonoBehaviour<EmblemDownloadManager>.instance);
        }

    }
}
