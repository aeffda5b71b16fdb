/*
 * Shows a paged, scrollable live ranking list using a pool of four recycled plates under an NGUI
 * UIWrapContent. Init builds the pool and hooks the wrap callback, and LoadData bumps the page and
 * starts a server request. FinishLoad appends the page to _rankingDataList and queues card and
 * emblem downloads; once both finish, AllFinishLoadCardIconData widens the scroll range and, on
 * the first load only, sets visibility and fills the plates. While scrolling, SetData shows row 0
 * as the explanation and row n as entry n-1, and requests the next page near the end of the loaded
 * data. ResetData and ResetScrollView prepare the list for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    //ランキングのクラス
    public class LiveSelectRankingPopup : MonoBehaviour
    {
        /// <summary>
        /// Size of the plate pool; plates are reused as the list wraps, so this bounds the number
        /// of GameObjects, not the number of rows.
        /// </summary>
        private const int CREATE_ITEM_NUMBER = 4;
        private const int SCROLL_ITEM_NUMBER = 3;
        /// <summary>
        /// Entries per server page. A shorter page ends paging, and row 10 × _nowPage is the point
        /// at which the next page is requested.
        /// </summary>
        private const int ONE_PAGE_DATA_NUM = 10;
        private const int PLATE_SPASE = 3;
        private const int PLATE_SIZE_HIGHT = 117;
        private const int MAX_RANKING_NUMBER = 100;
        private const string DIFFICULTY_RIBBON_PATH = "icon_live_difficulty_{0:00}";
        private const string MASTER_PLUS_RIBBON_PATH = "icon_live_difficulty_06";
        private const StaticText.TextId STATIC_TEXT_POPUP_TITLE = StaticText.TextId.LiveSelect0005;
        private const StaticText.TextId STATIC_TEXT_NON_DATA_TEXT = StaticText.TextId.LiveSelect0014;

        /// <summary>
        /// Number of pages requested so far. LoadData increments it before sending, so the first
        /// request asks for page 1.
        /// </summary>
        int _nowPage;
        /// <summary>
        /// Cleared when a page comes back empty or with fewer than ten entries, or when a row index
        /// reaches 100; after that, SetData stops requesting pages.
        /// </summary>
        private bool _nextPageFlag = true;
        bool _isInit;
        /// <summary>
        /// False until AllFinishLoadCardIconData first runs, which also performs the one-time
        /// layout; ResetData sets it back to false.
        /// </summary>
        bool _isFirstLoad;

        /// <summary>
        /// Captured in Init right after the scroll view is reset, and restored by ResetScrollView.
        /// </summary>
        Vector3 _scrollViewInitPos;
        Vector2 _scrollViewOffset;

        List<RankingPlateInfo> _rankingPlateList;
        /// <summary>
        /// Grows page by page in server order. A plate's index points into this list, and row n of
        /// the list shows entry n-1.
        /// </summary>
        List<RankingDataInfo> _rankingDataList;

        public delegate void OnEventCallback();
        public delegate void OnEventCallbackWithUserId(int userId);

        /// <summary>
        /// Invoked once per load cycle, after the first page has been applied, even when that page
        /// is empty.
        /// </summary>
        public OnEventCallback _finishFirstLoad;
        /// <summary>
        /// Receives the userId of the entry behind a tapped plate.
        /// </summary>
        public OnEventCallbackWithUserId _pushRankingPlate;

        SpringPanel _springPanel;

        struct RankingPlateInfo
        {
            GameObject _rankingObj;
            LiveSelectRankingPlate _rankingClass;

            public GameObject rankingObj
            {
                get{ return _rankingObj; }
                set{ _rankingObj = value; }
            }
            public LiveSelectRankingPlate rankingClass
            {
                get{ return _rankingClass; }
                set{ _rankingClass = value; }
            }
        }

        /// <summary>
        /// This is a value type, so changing cardTexture on an element requires writing the copy
        /// back into the list, as FinishLoadCardIconData does.
        /// </summary>
        struct RankingDataInfo
        {
            Texture2D _cardTexture;
            TempData.LiveTempData.RankingInfo _rankingInfo;

            public Texture2D cardTexture
            {
                get{ return _cardTexture; }
                set{ _cardTexture = value; }
            }
            public TempData.LiveTempData.RankingInfo rankingInfo
            {
                get{ return _rankingInfo; }
                set{ _rankingInfo = value; }
            }
        }

        //ランキング1個
        [SerializeField]
        private GameObject _rankingPlate;
        //上段の難易度の帯
        [SerializeField]
        private UISprite _difficultyRibbon;
        //カード名
        [SerializeField]
        private UILabel _musicName;
        //ランキングが無い時に表示する用のテキスト
        [SerializeField]
        private UILabel _nonDataText;

        [SerializeField]
        private UIScrollView _scrollView;
        [SerializeField]
        private UIScrollBar _scrollBar;
        [SerializeField]
        private UIPanel _scrollViewPanel;
        [SerializeField]
        private UIWrapContent _wrapContent;
        [SerializeField]
        private WrapScrollBar _wrapScrollBar;

        public void Init()
        {
            // Runs once per component; later calls return without rebuilding the pool.
            if (_isInit)
            {
                return;
            }
            _isInit = true;
            _nextPageFlag = true;
            _nonDataText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(LiveSelectRankingPopup.STATIC_TEXT_NON_DATA_TEXT);
            _rankingPlateList = new List<RankingPlateInfo>();
            _rankingDataList = new List<RankingDataInfo>();
            for (int i = 0; i < CREATE_ITEM_NUMBER; i++)
            {
                GameObject ojb = GameObject.Instantiate(_rankingPlate);
                GameObjectUtility.SetTransformParent(ojb, _wrapContent.transform);
                RankingPlateInfo rankingPlateData;
                rankingPlateData = new RankingPlateInfo();
                rankingPlateData.rankingObj = ojb;
                rankingPlateData.rankingClass = ojb.GetComponent<LiveSelectRankingPlate>();

                // The handler is bound by method name with the plate as its parameter.
                // PushRankingPlate must keep that name and signature, and it learns which plate
                // was tapped from the parameter.
                EventDelegate eventDelegate = new EventDelegate(this, "PushRankingPlate");
                eventDelegate.parameters[0].value = rankingPlateData.rankingClass;
                rankingPlateData.rankingClass.SetCallBackFunc(eventDelegate);

                _rankingPlateList.Add(rankingPlateData);
                
            }
            //初期位置やラップコンテントのitemSize等の指定
            _wrapContent.itemSize = PLATE_SIZE_HIGHT + PLATE_SPASE;
            //ラップコンテントが回した時に帰ってくるコールバック
            UIWrapContent.OnInitializeItem onCallBack = delegate (GameObject obj, int inIndex, int realIndex)
            {
                //最初の読み込み時はカード画像の読み込みが完了していないのでリターン
                if (!_isFirstLoad)
                {
                    return;
                }
                //何回まわしてもプレートは４つしかないので、余りを求めて、
                //そのプレートとデータをひもづける
                SetData(inIndex, realIndex * -1);
            };
            _wrapContent.onInitializeItem = onCallBack;

            // maxIndex 0 pins the top row to the explanation plate; minIndex is set only after
            // data arrives.
            _wrapContent.maxIndex = 0;
            _nowPage = 0;
            _wrapContent.SortBasedOnScrollMovement();

            _scrollView.ResetPosition();
            // Sorting the pool by y after the reset makes list order match top-to-bottom screen
            // order, which the first fill relies on when plate i gets row i.
            SortList();

            _scrollViewInitPos = _scrollView.transform.localPosition;
            _scrollViewOffset = _scrollViewPanel.clipOffset;

            // ResetScrollView sets this spring's target, so a SpringPanel must exist; an existing
            // one is reused.
            _springPanel = _scrollView.gameObject.GetComponent<SpringPanel>();
            if (_springPanel == null)
            {
                _springPanel = _scrollView.gameObject.AddComponent<SpringPanel>();
            }
        }

        /// <summary>
        /// Clears data and paging state but not the plates or the scroll position. Pair it with
        /// ResetScrollView; the next LoadData then starts again from page 1 and reruns the
        /// first-load layout.
        /// </summary>
        public void ResetData()
        {
            _nowPage = 0;
            _isFirstLoad = false;
            _rankingDataList.Clear();
            _nextPageFlag = true;
        }

        //ポップアップを閉じる時などにスクロールの位置を元に戻す
        public void ResetScrollView()
        {
            _wrapContent.SortBasedOnScrollMovement();
            //ないと１つ数値がくるう
            _scrollView.ResetPosition();
            // Pointing the spring at the start position keeps a running spring from pulling the
            // view back to where it was.
            _springPanel.target = _scrollViewInitPos;
            _scrollView.transform.localPosition = _scrollViewInitPos;
            _scrollViewPanel.clipOffset = _scrollViewOffset;
            SortList();
        }

        //難易度と曲名
        public void SetMusicData()
        {
            WorkLiveData.LiveData liveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[
                (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId];

            WorkLiveDetailData.LiveDetailData liveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[
                (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId];

            _musicName.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_POPUP_TITLE),
                liveData.GetMusicName());
            
            // Difficulties other than MasterPlus use the enum value as the sprite number; for
            // example, value 3 gives "icon_live_difficulty_03".
            int key = (int)liveDetailData.GetDifficultyType();
            if (key == (int)MasterLiveDetailData.DifficultyType.MasterPlus)
            {
                NGUISurpport.ChangeSprite(_difficultyRibbon, MASTER_PLUS_RIBBON_PATH, true);
            }
            else
            {
                NGUISurpport.ChangeSprite(_difficultyRibbon, string.Format(DIFFICULTY_RIBBON_PATH, key), true);
            }
        }

        public void LoadData()
        {
            // Scrolling stays off until the page is applied. FinishLoad re-enables it directly on
            // an empty page, and otherwise only after the card and emblem downloads finish.
            _nowPage++;
            //スクロールを止める
            _scrollView.enabled = false;
            //通信処理
            StartCoroutine("StartConnect");
        }

        private IEnumerator StartConnect()
        {
            //通信設定
            LiveRankingTask liveRankingTask = new LiveRankingTask();
            liveRankingTask.SetParameter(_nowPage);
            //通信
            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(liveRankingTask,
                new System.Action<Cute.NetworkTask.ResultCode>(this.FinishLoad),
                new System.Action<Cute.NetworkTask.ResultCode>(this.ConnectError), null));
        }

        /// <summary>
        /// Reads the page from TempData's _rankingList rather than from the result code, which is
        /// not examined.
        /// </summary>
        private void FinishLoad(Cute.NetworkTask.ResultCode error)
        {
            //リザルトから取れるデータ
            List<TempData.LiveTempData.RankingInfo> dataList =
                SingletonMonoBehaviour<TempData>.instance.liveTemp._rankingList;

            // An empty page ends paging and completes the load without any downloads.
            if (dataList.Count == 0)
            {
                _scrollView.enabled = true;
                _nextPageFlag = false;
                AllFinishLoadCardIconData();
            }
            else
            {
                //一部のみなら２ページ目はないとみなす
                if (dataList.Count < ONE_PAGE_DATA_NUM)
                {
                    _nextPageFlag = false;
                }

                // Entry count before appending, used so the download callback can place textures.
                // On page 2, dataCount is 10, so item i = 3 goes to entry 13.
                int dataCount = _rankingDataList.Count;
                for (int i = 0; i < dataList.Count; i++)
                {
                    RankingDataInfo rankingData;
                    rankingData = new RankingDataInfo();
                    rankingData.rankingInfo = dataList[i];
                    _rankingDataList.Add(rankingData);
                }
        
                EmblemDownloadManager emblemMgr = SingletonMonoBehaviour<EmblemDownloadManager>.instance;
                // Emblem loading is prepared here, filled during the loop, and only started inside
                // the card download callback.
                emblemMgr.prepareLoad(EmblemDefine.IconSize.Size_S);
                //カードの絵をダウンロードマネージャーからとる
                for (int i = 0; i < dataList.Count; i++)
                {
                    SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadDataWithTextureCreate(
                        LiveSelectDownloadManager.eTextureType.Card_Icon_S, (int)dataList[i].cardData.GetCardId());
                    emblemMgr.AddLoadEmblem((int)dataList[i].emblemId, EmblemDefine.IconSize.Size_S);
                }

                // Card textures are copied into the entries first. The emblem load starts only
                // after that, and its callback re-enables scrolling and finishes the load.
                SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.LoadData(() =>
                {
                    for (int i = 0; i < dataList.Count; i++)
                    {
                        FinishLoadCardIconData(SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.
                            GetTextureById(LiveSelectDownloadManager.eTextureType.Card_Icon_S, (int)dataList[i].cardData.GetCardId()), dataCount + i);
                    }

                    SingletonMonoBehaviour<EmblemDownloadManager>.instance.StartLoad(()=> 
                    {
                        _scrollView.enabled = true;
                        AllFinishLoadCardIconData();
                    });
                }, false);
            }
        }

        //カードイラストを読み込み終わったあとに行う処理
        private void FinishLoadCardIconData(Texture2D texture, int dataIndex)
        {
            // Copy, modify, write back: the element is a struct, so setting the field on the copy
            // alone would not change the list.
            RankingDataInfo rankingData;
            rankingData = _rankingDataList[dataIndex];
            rankingData.cardTexture = texture;

            _rankingDataList[dataIndex] = rankingData;
        }

        /// <summary>
        /// Reached through the name-bound EventDelegate from Init. The plate's index was set by
        /// SetData to the entry the plate shows.
        /// </summary>
        private void PushRankingPlate(LiveSelectRankingPlate rankingPlate)
        {
            if (_pushRankingPlate != null)
            {
                //プレートをおしたらそのインデックスから対応するユーザーデータを参照
                _pushRankingPlate((int)_rankingDataList[rankingPlate.index].rankingInfo.userId);
            }
        }

        private void AllFinishLoadCardIconData()
        {
            // For n entries, minIndex is -n, giving rows 0 to n (the explanation plus every
            // entry); with no entries, it stays -1.
            if (_rankingDataList.Count == 0)
            {
                _wrapContent.minIndex = -1;
            }
            else
            {
                //ラップコンテントに最大値と最低値をセットする
                //ダウンロードが終わってからいれないとz軸の指定がうまくいかない
                _wrapContent.minIndex = -1 * _rankingDataList.Count;
            }
            
            _wrapScrollBar.Init();

            //最初の読み込みでのみ行う処理
            if (!_isFirstLoad)
            {
                _isFirstLoad = true;
                // With no entries, the no-data text is shown instead of the bar. Otherwise, the
                // explanation row plus the entries fit without scrolling when their total is at
                // most 3: two entries keep wrapping and the scroll bar off, while three turn them
                // on.
                if (_rankingDataList.Count == 0)
                {
                    _scrollBar.gameObject.SetActive(false);
                    _nonDataText.gameObject.SetActive(true);
                    _wrapContent.enabled = false;
                    _springPanel.enabled = false;
                }
                else if (_rankingDataList.Count + 1 <= SCROLL_ITEM_NUMBER)
                {
                    _nonDataText.gameObject.SetActive(false);
                    _scrollBar.gameObject.SetActive(false);
                    _springPanel.enabled = false;
                    _wrapContent.enabled = false;
                }
                else
                {
                    _nonDataText.gameObject.SetActive(false);
                    _scrollBar.gameObject.SetActive(true);
                    _springPanel.enabled = true;
                    _wrapContent.enabled = true;
                }
                for (int i = 0; i < CREATE_ITEM_NUMBER; i++)
                {
                    // Plate i shows row i when that row exists, that is, when i-1 < count. With 2
                    // entries, plates 0 to 2 show the explanation and both entries, and plate 3 is
                    // hidden.
                    if (_rankingDataList.Count == 0 || i - 1 >= _rankingDataList.Count)
                    {
                        _rankingPlateList[i].rankingObj.SetActive(false);
                    }
                    else
                    {
                        _rankingPlateList[i].rankingObj.SetActive(true);
                        SetData(i, i);
                    }
                }
                if (_finishFirstLoad != null)
                {
                    _finishFirstLoad();
                }
            }
        }
        
        //パネルにデータをセットする
        private void SetData(int inIndex,int realIndex)
        {
            //規定数を超えていたら２ページ目以降へは行かない
            if (realIndex >= MAX_RANKING_NUMBER)
            {
                // At row 100, paging stops. Below that, the next page is requested once a row
                // reaches the last loaded entry: with _nowPage at 1, row 10 (entry 9) triggers
                // page 2. LoadData raises _nowPage at once, so the threshold moves to 20 and the
                // same row does not ask twice.
                _nextPageFlag = false;
            }
            else if (realIndex >= ONE_PAGE_DATA_NUM * _nowPage
                && realIndex - 1 < MAX_RANKING_NUMBER
                && _nextPageFlag)
            {
                //サーバからのデータがなくなるぎりぎりを見極めて追加で取得する
                LoadData();
            }
            
            if (realIndex == 0)
            {
                //説明欄の表示
                _rankingPlateList[inIndex].rankingClass.index = realIndex;
                _rankingPlateList[inIndex].rankingClass.SetExplain();
            }
            else
            {
                //そのプレートがどのデータと対応しているかを保持しとく
                _rankingPlateList[inIndex].rankingClass.index = realIndex - 1;
                _rankingPlateList[inIndex].rankingClass.SetCardData(_rankingDataList[realIndex-1].cardTexture);
                _rankingPlateList[inIndex].rankingClass.SetData(_rankingDataList[realIndex - 1].rankingInfo);
            }
        }

        //プレートを現在の位置のy軸でソートする
        private void SortList()
        {
            // Higher y sorts first, so after sorting, _rankingPlateList[0] is the topmost plate.
            _rankingPlateList.Sort(delegate(RankingPlateInfo x, RankingPlateInfo y)
            {
                if (x.rankingObj.transform.localPosition.y > y.rankingObj.transform.localPosition.y)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            });
        }
        
        private void ConnectError(Cute.NetworkTask.ResultCode error)
        {
        }
    }
}
