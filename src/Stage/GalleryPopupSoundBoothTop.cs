/*
 * Lists the jackets of the songs one character sings as a grid of four per row inside an NGUI
 * UIWrapContent, which reuses at most three row objects. Init must come first, because it installs
 * the SetData handler that the wrap content calls for each visible row. SetCharaId and then Reset
 * follow: Reset filters GalleryManager's jacket list to that character's songs, works out the row
 * count and builds any missing rows. GetSortLiveDataList reads the jacket ids Reset collected, so
 * it is only meaningful after Reset. A tap on a jacket goes from a row's CallbackDetailOpenLine
 * through CallbackDetailOpen to CallbackDetailOpenTop.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Stage
{
    /// <summary>
    /// ギャラリー画面ポップアップのクラス
    /// </summary>
    public class GalleryPopupSoundBoothTop : MonoBehaviour
    {
        public delegate void CallbackDetailOpenFunc(int index);
        /// <summary>
        /// Set by the owner and called with the index a row reports; the call is skipped while it
        /// is null.
        /// </summary>
        public CallbackDetailOpenFunc CallbackDetailOpenTop;


        private struct GalleryJacketData
        {
            private int _musicDataId;
            private int _jacketId;
            private bool _open;

            public int musicDataId
            {
                set
                {
                    _musicDataId = value;
                }
                get
                {
                    return _musicDataId;
                }
            }

            public int jacketId
            {
                set
                {
                    _jacketId = value;
                }
                get
                {
                    return _jacketId;
                }
            }

            public bool open
            {
                set
                {
                    _open = value;
                }
                get
                {
                    return _open;
                }
            }
        }

        [SerializeField] private UIScrollView _scrollView;
        [SerializeField] private UIScrollBar _scrollBar;
        [SerializeField] private UIWrapContent _wrapContent;
        [SerializeField] private WrapScrollBar _wrapScrollBar;
        [SerializeField] private UILabel _labelTitle;

        [SerializeField] private GameObject _prefabJacketPanelsLine;
        //データ
        private List<GalleryManager.GalleryJacketData> _jacketSortDataList;
        /// <summary>
        /// Height plus offset gives the row pitch of 226 units, used both as the wrap content's
        /// item size and for row y positions.
        /// </summary>
        private const int PLATE_HEIGHT = 194;
        private const int PLATE_OFFSET = 32;
        /// <summary>
        /// Upper bound on the row objects ever created; the wrap content reuses them for the other
        /// rows.
        /// </summary>
        private const int MAX_LINE_NUMBER = 3;
        private const int WIDTH_PANEL_NUMBER = 4;
        /// <summary>
        /// Compared with the jacket count, not the row count: scrolling is enabled only when more
        /// than one jacket is listed.
        /// </summary>
        private const int NO_SCROLL_NUMBER = 1;
        /// <summary>
        /// Position and clip offset applied to the scroll panel on every ResetScrollView, before
        /// ResetPosition.
        /// </summary>
        private readonly UnityEngine.Vector3 SCROLL_VIEW_POSITION = new UnityEngine.Vector3(-10, 98);
        private readonly UnityEngine.Vector2 SCROLL_VEIW_OFFSET = new UnityEngine.Vector2(0, -103);

        private List<WorkLiveData.LiveData> _selectedLiveDataList = new List<WorkLiveData.LiveData>();

        private List<GallerySoundBoothTopJacketsLine> _jacketsLineList = new List<GallerySoundBoothTopJacketsLine>();
        /// <summary>
        /// Fill buffers for full rows: the same three arrays are refilled and passed for every full
        /// row, while a partial row gets new arrays of its own size.
        /// </summary>
        private int[] _jacketIdData = new int[4];
        private bool[] _jacketOpenData = new bool[4];
        private int[] _jacketIndex = new int[4];

        private int _charaId;

        /// <summary>
        /// Filled by GetLiveDataIdListOfBuySoundBooth, which appends without clearing, so each call
        /// adds the ids again.
        /// </summary>
        private List<int> _buyLiveDataIdList = new List<int>();

        /// <summary>
        /// Jacket ids of the filtered list in reverse list order, rebuilt by each Reset.
        /// </summary>
        private List<int> _jacketDataIdList = new List<int>();

        //--------------------------------------------------------


        public void Init()
        {
            //タイトル設定
            _labelTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0064);

            // Holds GalleryManager's list itself until Reset replaces it with a filtered copy.
            _jacketSortDataList = GalleryManager.Instance.jacketDataList;

            InitScrollview();
            ResetScrollView();
        }

        public void SetCharaId(int charaId)
        {
            _charaId = charaId;
        }

        public void Reset()
        {
            GetJacketIdolDataList();

            int maxLineNum;
            if (_jacketSortDataList.Count == 0)
            {
                maxLineNum = 0;
            }
            else
            {
                // Ceiling division by four: 9 jackets give 8/4 + 1 = 3 rows, 8 give 7/4 + 1 = 2.
                // The int division happens before Mathf.Floor.
                maxLineNum = (int)Mathf.Floor((_jacketSortDataList.Count - 1) / WIDTH_PANEL_NUMBER) + 1;
            }

            SetScrollview(maxLineNum);
        }

        public void FinishOpenPopup()
        {
            ResetScrollView();
            // Once the popup is open, room touch handling goes back to its usual state.
            RoomSingleton<RoomTouchEventManager>.instance.state = RoomTouchEventManager.eState.Usually;
        }

        private void GetLiveDataIdListOfBuySoundBooth()
        {
            Dictionary<int, MasterRoomItem.RoomItem> datas = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.GetAllData();
            foreach (var key in datas.Keys)
            {
                // Only room items whose reward is live data give an id.
                if (datas[key].rewardType != GameDefine.eRewardType.LiveData)
                {
                    continue;
                }

                _buyLiveDataIdList.Add((int)datas[key].rewardID);
            }

            return;
        }

        private void GetJacketIdolDataList()
        {
            // Copied so the removals below leave GalleryManager's own list unchanged.
            _jacketSortDataList = new List<GalleryManager.GalleryJacketData>(GalleryManager.Instance.jacketDataList);
            _jacketDataIdList.Clear();

            List<MasterMusicVocalist.MusicVocalist> vocalistListWithCharaId = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicVocalist.GetListWithCharaId(_charaId);
            // Walks backwards so each removal only shifts entries already checked.
            for (int i = _jacketSortDataList.Count - 1; 0 <= i; i--)
            {
                bool isCharcterList = false;
                // There is no break, so the loop keeps going after a match; a jacket is kept if
                // any of the character's vocalist entries has its music id.
                for (int j = 0; j < vocalistListWithCharaId.Count; j++)
                {
                    if ((int)vocalistListWithCharaId[j].musicDataId == _jacketSortDataList[i].musicDataId)
                    {
                        isCharcterList = true;
                    }
                }

                if (!isCharcterList)
                {
                    //キャラの歌ではないジャケットを削除
                    _jacketSortDataList.Remove(_jacketSortDataList[i]);
                }
                else
                {
                    // Added in backward order: kept jackets A, B, C give the id list C, B, A.
                    _jacketDataIdList.Add(_jacketSortDataList[i].jacketId);
                }
            }
        }

        public List<int> GetJacketIdList()
        {
            return _jacketDataIdList;
        }

        public List<WorkLiveData.LiveData> GetSortLiveDataList()
        {
            // The result follows GalleryManager's live data order, and a live is added once for
            // each matching id in _jacketDataIdList. The same list instance is returned and is
            // cleared by the next call.
            List<WorkLiveData.LiveData> _tempLiveDataList = GalleryManager.Instance.liveDataList;

            _selectedLiveDataList.Clear();
            for (int i = 0; i < _tempLiveDataList.Count; i++)
            {
                for (int j = 0; j < _jacketDataIdList.Count; j++)
                {
                    if ((int)_tempLiveDataList[i].GetJacketId() == _jacketDataIdList[j])
                    {
                        _selectedLiveDataList.Add(_tempLiveDataList[i]);
                    }
                }
            }

            return _selectedLiveDataList;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void InitScrollview()
        {
            _wrapContent.itemSize = PLATE_HEIGHT + PLATE_OFFSET;
            _wrapContent.onInitializeItem = (obj, inIndex, realIndex) =>
            {
                // Rows run downward with realIndex 0, -1, -2 (see minIndex in SetScrollview), so
                // negating gives row numbers 0, 1, 2.
                SetData(obj, inIndex, realIndex * -1);
            };
        }

        private void SetScrollview(int maxLineNum)
        {
            _wrapContent.maxIndex = 0;
            // Three rows give minIndex -2 and maxIndex 0; no rows give 0 for both.
            _wrapContent.minIndex = (maxLineNum == 0) ? 0 : -1 * (maxLineNum - 1);

            int temp = _jacketsLineList.Count;

            // Only the missing rows are created, up to three. With none built, 5 rows create 3 and
            // 2 rows create 2; a later Reset needing 5 after 2 adds 1 more. Row objects are never
            // removed when the count drops.
            if (maxLineNum > temp && MAX_LINE_NUMBER > temp)
            {

                int jacketPanelsLlneNum = (maxLineNum >= MAX_LINE_NUMBER) ? MAX_LINE_NUMBER - temp : maxLineNum - temp;
                for (int i = 0; i < jacketPanelsLlneNum; i++)
                {
                    // Each new row is placed 226 units below the previous one, for example at y =
                    // -452 for the third.
                    GameObject obj = GalleryManager.CreatePrefab(_prefabJacketPanelsLine, _wrapContent.gameObject, 0, (temp + i) * -(PLATE_HEIGHT + PLATE_OFFSET));
                    GallerySoundBoothTopJacketsLine panel = obj.GetComponent<GallerySoundBoothTopJacketsLine>();
                    panel.Init(_scrollView);
                    _jacketsLineList.Add(panel);
                }

                ResetPanelsPosition();
            }
            else if (maxLineNum != 0)
            {
                ResetPanelsPosition();
            }

            ResetScrollView();
        }

        private void ResetScrollView()
        {
            _scrollView.enabled = true;
            _scrollBar.foregroundWidget.enabled = true;
            _scrollBar.backgroundWidget.enabled = true;

            // Re-initialises the wrap scroll bar for the current content.
            _wrapScrollBar.Init();

            // Reassigns rows to the current scroll position before the panel is moved back to its
            // start.
            _wrapContent.SortBasedOnScrollMovement();
            _scrollView.panel.transform.localPosition = SCROLL_VIEW_POSITION;
            _scrollView.panel.clipOffset = SCROLL_VEIW_OFFSET;
            _scrollView.ResetPosition();

            int size = _jacketSortDataList.Count;

            if (size > NO_SCROLL_NUMBER)
            {
                _scrollView.enabled = true;
                _scrollBar.foregroundWidget.enabled = true;
                _scrollBar.backgroundWidget.enabled = true;
            }
            else
            {
                _scrollView.enabled = false;
                _scrollBar.foregroundWidget.enabled = false;
                _scrollBar.backgroundWidget.enabled = false;
            }
        }

        private void ResetPanelsPosition()
        {
            int size = _jacketsLineList.Count; //スクロールビューの子の数
            if (size == 0) { return; } //スクロールビューの子がいなければ終了
            // The first row's position is only a template: its x and z are kept and y is set per
            // row.
            UnityEngine.Vector3 position = _jacketsLineList[0].gameObject.transform.localPosition; //子の座標変更用の変数

            //子の座標を設定
            for (int i = 0; i < size; i++)
            {
                position.y = i * (-(PLATE_HEIGHT + PLATE_OFFSET));
                _jacketsLineList[i].gameObject.transform.localPosition = position;
            }
        }

        /// <summary>
        /// データをパネルオブジェクトにセットする
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="inIndex"></param>
        /// <param name="realIndex"></param>
        private void SetData(GameObject obj, int inIndex, int realIndex)
        {
            int jacketSortDataListSize = _jacketSortDataList.Count;

            List<int> NonOpneLiveDataIdList = GalleryManager.Instance.nonOpenLiveDataIdList;
            List<WorkLiveData.LiveData> LiveDataList = GalleryManager.Instance.liveDataList;

            // Last row holds fewer than four jackets: e.g. 9 jackets, row 2 gets 9-8 = 1. A row
            // past the end (fillUpNumber <= 0) is given empty data so its old contents are cleared.
            if (jacketSortDataListSize < realIndex * WIDTH_PANEL_NUMBER + WIDTH_PANEL_NUMBER)
            {
                int fillUpNumber = jacketSortDataListSize - realIndex * WIDTH_PANEL_NUMBER;
                if (fillUpNumber > 0)
                {
                    int[] jacketIdData = new int[fillUpNumber];
                    bool[] jacketOpenData = new bool[fillUpNumber];
                    int[] idJacketIndex = new int[fillUpNumber];

                    int temp = 0;
                    int scaleFactor = realIndex * WIDTH_PANEL_NUMBER;
                    for (temp = 0; temp < fillUpNumber; temp++)
                    {
                        jacketIdData[temp] = _jacketSortDataList[scaleFactor + temp].jacketId;
                        jacketOpenData[temp] = _jacketSortDataList[scaleFactor + temp].open;
                        // Each jacket's position in _jacketSortDataList is sent along with it.
                        idJacketIndex[temp] = scaleFactor + temp;
                    }

                    _jacketsLineList[inIndex].SetJacketDatas(jacketIdData, jacketOpenData, idJacketIndex, LiveDataList, NonOpneLiveDataIdList);
                    // The tap callback is only assigned to rows that have data; an emptied row
                    // keeps whatever it had before.
                    _jacketsLineList[inIndex].CallbackDetailOpenLine = CallbackDetailOpen;
                }
                else
                {
                    // The row is given empty arrays, so its previous jackets are cleared.
                    _jacketsLineList[inIndex].SetJacketDatas(new int[0], new bool[0], new int[0], LiveDataList, NonOpneLiveDataIdList);
                }
            }
            else
            {
                int fillUpNumber = 0;
                int scaleFactor = realIndex * WIDTH_PANEL_NUMBER;
                for (fillUpNumber = 0; fillUpNumber < WIDTH_PANEL_NUMBER; fillUpNumber++)
                {
                    _jacketIdData[fillUpNumber] = _jacketSortDataList[scaleFactor + fillUpNumber].jacketId;
                    _jacketOpenData[fillUpNumber] = _jacketSortDataList[scaleFactor + fillUpNumber].open;
                    _jacketIndex[fillUpNumber] = scaleFactor + fillUpNumber;
                }

                _jacketsLineList[inIndex].SetJacketDatas(_jacketIdData, _jacketOpenData, _jacketIndex, LiveDataList, NonOpneLiveDataIdList);
                _jacketsLineList[inIndex].CallbackDetailOpenLine = CallbackDetailOpen;
            }
        }


        /// <summary>
        /// Called by each row when a jacket is tapped and forwarded unchanged to the owner.
        /// </summary>
        public void CallbackDetailOpen(int index)
        {
            if (CallbackDetailOpenTop != null)
            {
                CallbackDetailOpenTop(index);
            }
        }
    }
}
