/*
 * Builds and shows a scrolling list of rewards and unlocks after a live, reusing a pool of five
 * LiveResultReleaseItem rows under an NGUI UIWrapContent. Init must run first: it creates the pool
 * and hooks the wrap callback. Callers then queue entries with AddData, AddSpecialData or
 * AddInfoData, which record a display mode and a texture name and keep any texture passed in.
 * LoadData either downloads the needed asset bundles and loads missing textures (StartLoad, then
 * FinishLoad), or goes straight to SetData when loadFlag is false. SetData binds the first rows,
 * resets the scroll and fires _finishLoad, and ResetData clears the entries so the popup can be
 * filled again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    /// <summary>
    /// ライブ成果の新規解放リスト
    /// </summary>
    public class LiveResultReleasePopup : MonoBehaviour {

        // アイテム情報構造体
        struct ItemInfo
        {
            /// <summary>
            /// Pairs a pooled row object with its LiveResultReleaseItem component, fetched once in
            /// Init so that binding needs no GetComponent call.
            /// </summary>
            private GameObject _itemObj;
            public GameObject itemObj { set { _itemObj = value; } get { return _itemObj; } }

            private LiveResultReleaseItem _itemClass;
            public LiveResultReleaseItem itemClass { set { _itemClass = value; } get { return _itemClass; } }
        }

        // 表示するデータ情報構造体
        struct ItemDataInfo
        {
            /// <summary>
            /// One queued entry. releaseRewardtype selects the LiveResultReleaseItem Set method
            /// that binds it, textureName is its key into _textureList, and rewardType, id and num
            /// are passed through to that method. infoText is read only for Info entries.
            /// </summary>
            private LiveResultReleasePopup.eReleaseRewardType _releaseRewardtype;
            public LiveResultReleasePopup.eReleaseRewardType releaseRewardtype { set { _releaseRewardtype = value; } get { return _releaseRewardtype; } }

            private int _rewardType;
            public int rewardType { set { _rewardType = value; } get { return _rewardType; } }

            private string _textureName;
            public string textureName { set { _textureName = value; } get { return _textureName; } }

            private int _id;
            public int id { set { _id = value; } get { return _id; } }

            private int _num;
            public int num { set { _num = value; } get { return _num; } }
            private string _infoText;

            public string infoText { set { _infoText = value; } get { return _infoText; } }
        }

        // 生成するアイテム数
        private const int CREATE_ITEM_NUMBER = 5;

        // ItemDataInfoに保存するデータ
        public enum eReleaseRewardType
        {
            /// <summary>
            /// AddData maps GameDefine reward types onto the modes from Jacket to Card except Info;
            /// TourArea and TourAreaWithDetail come only from AddSpecialData, and Info comes only
            /// from AddInfoData.
            /// </summary>
            Jacket,	// 0
            Item,	// 1
            NumberItem,	// 2
            ReleaseItem,	// 3
            MusicVideo,	// 4
            Info,	// 5
            Card,	// 6
		TourArea,	// 7
		TourAreaWithDetail,	// 8
        }

        // スクロールビューに表示するアイテム数
        private const int SCROLL_VIEW_ITEM_NUM = 4;
        // アイテム同士の間隔
        private const int ITEM_SPASE = 5;
        // アイテムのサイズ（縦）
        private const int ITEM_SIZE_HIGHT = 88;

        // 文字列ID
        private const StaticText.TextId STATIC_TEXT_TITLE = StaticText.TextId.LiveResult0023;

        // ロード用リスト
        private List<string> _loadList = null;

        /// <summary>
        /// Starts true. Setting it false through loadFlag makes LoadData skip the download, so
        /// every entry's texture must then have been passed to an Add method.
        /// </summary>
        private bool _loadFlag = true;
        /// <summary>
        /// Makes LoadData load and bind only once until Init or ResetData clears it; after that,
        /// further calls only fire _finishLoad.
        /// </summary>
        private bool _isFirstLoad = false;
        /// <summary>
        /// Keeps the wrap callback from binding rows before SetData has run once.
        /// </summary>
        private bool _isFirstDataSet = false;
        private List<ItemInfo> _itemInfoList = null;
        private List<ItemDataInfo> _itemDataList = null;
        /// <summary>
        /// Maps texture names to textures. The first texture stored for a name wins, because the
        /// Add methods and FinishLoad add only missing keys. ResetData does not clear it, so
        /// textures carry over to the next fill.
        /// </summary>
        private Dictionary<string, Texture2D> _textureList = null;
        public delegate void OnEventCallback();
        /// <summary>
        /// Invoked at the end of SetData and on every repeated LoadData call.
        /// </summary>
        public OnEventCallback _finishLoad = null;

        // スクロールビュー移動用
        public Vector3 _setScrollPos;
        /// <summary>
        /// _setScrollPos and _setScrollOffset hold the scroll view's starting position and clip
        /// offset. Init captures them and ResetScrollPosition restores them, aiming this spring at
        /// the same position.
        /// </summary>
        private SpringPanel _springPanel;
        public Vector2 _setScrollOffset;

        //--------------------------------------------------------------------
        [SerializeField] private UILabel _titleText;
        [SerializeField] private GameObject _releaseItem;
        [SerializeField] private UIScrollView _scrollView;
        [SerializeField] private UIPanel _scrollViewPanel;
        [SerializeField] private UIWrapContent _wrapContent;
        [SerializeField] private WrapScrollBar _wrapScrollBar;
        [SerializeField] private GameObject _scrollBar;
        [SerializeField] private UIDragScrollView _scrollViewDraggable;

        /// <summary>
        /// ロードリストの取得
        /// </summary>
        public List<string> loadList { get { return _loadList; } }

        /// <summary>
        /// ロードフラグの設定
        /// </summary>
        public bool loadFlag { set { _loadFlag = value; } }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            // Resetting both flags and _loadFlag means a fresh popup downloads on its first
            // LoadData unless loadFlag is set false afterwards.
            _isFirstLoad = false;
            _isFirstDataSet = false;
            _loadFlag = true;
            _itemInfoList = new List<ItemInfo>();
            _itemDataList = new List<ItemDataInfo>();
            _loadList = new List<string>();
            _textureList = new Dictionary<string, Texture2D>();

            // タイトルテキストを設定する
            _titleText.text = MasterDataManager.instance.GetStaticText(STATIC_TEXT_TITLE);

			// Creates the fixed pool of CREATE_ITEM_NUMBER rows. Longer lists are shown by
			// rebinding these same rows as the wrap content moves them, not by creating more.
			for ( int index = 0; index < CREATE_ITEM_NUMBER; index++ )
			{
                // アイテムが5個になるように生成する
                GameObject newObj = GameObject.Instantiate(_releaseItem);
                newObj.SetActive(true);
                GameObjectUtility.SetTransformParent(newObj, _wrapContent.transform);

				// クラスのデータを記録する
				ItemInfo info = new ItemInfo();
                info.itemObj = newObj;
                info.itemClass = newObj.GetComponent<LiveResultReleaseItem>();
                _itemInfoList.Add(info);
			}

			// Each row step is 88 + 5 = 93 units: the item height plus the gap.
			_wrapContent.itemSize = ITEM_SIZE_HIGHT + ITEM_SPASE;
			// realIndex runs from 0 downward, because maxIndex is 0 and SetData makes minIndex
			// negative. Negating it gives the data index, e.g. realIndex -6 binds entry 6. inIndex
			// is used as the index into _itemInfoList.
			_wrapContent.onInitializeItem = delegate(GameObject obj, int inIndex, int realIndex)
			{
				if ( ! _isFirstDataSet )
				{
					return;
				}

				SetItemData(inIndex, realIndex * -1);
			};

            // スクロールビューの初期位置を保存しておく
            _setScrollPos = _scrollView.transform.localPosition;
            _setScrollOffset = _scrollViewPanel.clipOffset;

            _springPanel = _scrollView.gameObject.GetComponent<SpringPanel>();
            // An existing SpringPanel is reused, or one is added, so ResetScrollPosition always
            // has a target to overwrite.
            if (_springPanel == null)
            {
                _springPanel = _scrollView.gameObject.AddComponent<SpringPanel>();
            }

            // Together with the minIndex set in SetData, this limits wrapping to real indices 0
            // down to -(count - 1).
            _wrapContent.maxIndex = 0;
        }

        /// <summary>
        /// タイトル文字を設定する
        /// </summary>
        public void SetTitleText(string str)
        {
			_titleText.text = str;
        }

        /// <summary>
        /// データを追加
        /// </summary>
        public void AddData(int type, int num, int value, Texture2D texture = null)
        {
            // データを作成
            ItemDataInfo data = new ItemDataInfo();

            // 渡されたargType別にデータを記録する
            data.rewardType = type;
            data.num = num;
            data.id = value;
            // textureName is the key later used to find this entry's texture in _textureList.
            data.textureName = StageUtil.GetRewardIconTexturePath(data.rewardType, data.id);
            
            // Maps the reward type to a display mode. None and any unlisted type return without
            // adding an entry or storing the texture.
            switch ((GameDefine.eRewardType)type)
            {
                case GameDefine.eRewardType.Item:
                    data.releaseRewardtype = eReleaseRewardType.Item;
                    break;
                case GameDefine.eRewardType.Money:
                    data.releaseRewardtype = eReleaseRewardType.NumberItem;
                    break;
                case GameDefine.eRewardType.FriendPoint:
                    data.releaseRewardtype = eReleaseRewardType.NumberItem;
                    break;
                case GameDefine.eRewardType.ChargeJewel:
                case GameDefine.eRewardType.FreeJewel:
                    data.releaseRewardtype = eReleaseRewardType.NumberItem;
                    break;
                case GameDefine.eRewardType.LiveDetail:
                    data.releaseRewardtype = eReleaseRewardType.Jacket;
                    break;
                case GameDefine.eRewardType.Community:
                    data.releaseRewardtype = eReleaseRewardType.ReleaseItem;
                    break;
                case GameDefine.eRewardType.RoomItem:
                    data.releaseRewardtype = eReleaseRewardType.Item;
					break;
                case GameDefine.eRewardType.LiveData:
                    // liveリストの取得は、別途取得するようにする
                    List<ObscuredInt> allLiveIdList = WorkDataManager.instance.liveData.GetOpenLiveData(data.id, num);
                    for (int i = 0; i < allLiveIdList.Count; ++i)
                    {
                        // これにより再起的に呼ばれるのでライブ情報は格納しない
                        AddData((int)GameDefine.eRewardType.LiveDetail, num, (int)allLiveIdList[i], texture);
                    }
                    return;
                case GameDefine.eRewardType.MusicVideo:
                    data.releaseRewardtype = eReleaseRewardType.MusicVideo;
                    break;
                case GameDefine.eRewardType.Card:
                    data.releaseRewardtype = eReleaseRewardType.Card;
                    break;
		case GameDefine.eRewardType.Emblem:
                    data.releaseRewardtype = eReleaseRewardType.Item;
                    break;
                case GameDefine.eRewardType.None:
                    return;
                default:
                    return;
            }

            _itemDataList.Add(data);

            // A passed texture is stored under the entry's name unless one is already there, so
            // FinishLoad will not load that name again.
            if (texture != null
                    && !_textureList.ContainsKey(data.textureName)) {
                _textureList.Add(data.textureName, texture);
            }
        }

	/// <summary>
	/// Queues a tour-area entry that has no GameDefine reward type, so rewardType is 0 and the icon
	/// name is built from value, e.g. value 3 gives "Icon/icon_map_03". Release types other than
	/// the two tour types are ignored.
	/// </summary>
	public void AddSpecialData(LiveResultReleasePopup.eReleaseRewardType releaseRewardType, int num, int value, Texture2D texture = null)
	{
		ItemDataInfo	data	= new ItemDataInfo();

		data.rewardType					= 0;
		data.num						= num;
		data.id							= value;
		data.releaseRewardtype	= releaseRewardType;

		switch (releaseRewardType) {
		case eReleaseRewardType.TourArea:
		case eReleaseRewardType.TourAreaWithDetail:
			data.textureName	= string.Format("Icon/icon_map_{0:D2}", value);
			break;

		default:
			return;
		}

		_itemDataList.Add(data);

		if (!_textureList.ContainsKey(data.textureName)
				&& texture != null) {
			_textureList.Add(data.textureName, texture);
		}
	}

	/// <summary>
	/// Queues a text-only row. textureName stays null, so FinishLoad skips it and the Info branch
	/// of SetItemData never reads _textureList.
	/// </summary>
	public void AddInfoData(string infoText)
	{
		ItemDataInfo	data		= new ItemDataInfo();

		data.rewardType		= 0;
		data.num			= 0;
		data.id				= 0;
		data.releaseRewardtype	= eReleaseRewardType.Info;
		data.infoText		= infoText;
		_itemDataList.Add(data);
	}

        /// <summary>
        /// 表示要素数を取得する
        /// </summary>
        public int GetVisibleItemNum()
        {
            // Caps the count at the four visible slots: 6 entries give 4, 2 entries give 2, and no
            // entries give 0.
            int result = _itemDataList.Count;
            if (result > SCROLL_VIEW_ITEM_NUM) result = SCROLL_VIEW_ITEM_NUM;
            return result;
        }

        /// <summary>
        /// 委譲させる初期化を終わらせる
        /// </summary>
        public void ResetData()
        {
            // Clears the entries and both flags so the next LoadData loads and binds again. The
            // row pool, _textureList and _loadList are kept.
            _isFirstLoad = false;
            _isFirstDataSet = false;
            _itemDataList.Clear();
        }

        /// <summary>
        /// テクスチャをロードする
        /// </summary>
        public void LoadData()
        {
            // After the first load only the callback fires; rows are not bound again.
            if (_isFirstLoad)
            {
                if (_finishLoad != null)
                {
                    _finishLoad();
                }
            }
            else
            {
                _isFirstLoad = true;
                // Asset情報を取得する
                if (_loadFlag)
                {
                    // The coroutine is started by its name, so this string must match the
                    // StartLoad method name exactly.
                    StartCoroutine("StartLoad");
                }
                else
                {
                    SetData();
                }
            }
        }

        /// <summary>
        /// 上下にアイテムを継ぎ足すための値を修正する
        /// </summary>
        public void SetBaseHeight(int baseHeight)
        {
            // Moves the saved panel position up and the clip offset down by three times
            // baseHeight, e.g. baseHeight 20 changes them by +60 and -60, so their sum stays the
            // same. It edits the values Init captured, so it must be called after Init, and
            // repeated calls add up.
            _setScrollPos.y += baseHeight * 3;
            _setScrollOffset.y -= baseHeight * 3;
        }

        /// <summary>
        /// ロードを開始する
        /// </summary>
        private IEnumerator StartLoad()
        {
            // ロードリストを初期化しておく
            _loadList.Clear();
            // Collects each distinct, non-empty asset bundle path for the queued entries; info and
            // tour entries pass rewardType 0 to the path lookup.
            for (int infoIndex = 0; infoIndex < _itemDataList.Count; infoIndex++)
            {
                string loadAssetName = StageUtil.GetRewardIconAssetBundlePath(_itemDataList[infoIndex].rewardType, _itemDataList[infoIndex].id);
                if (!_loadList.Contains(loadAssetName)
                        && loadAssetName != string.Empty) {
                    _loadList.Add(loadAssetName);
                }
            }

            if ( _loadList.Count == 0 )
            {
                // ロードするアセットがない場合はdownloadAssetGroupWithLoadAssetコールバックが呼ばれないため直接SetDataを読んでしまう
                SetData();
            }
            else
            {
                // FinishLoad is passed as the completion callback, and this coroutine waits until
                // the download coroutine ends.
                yield return StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(_loadList, FinishLoad, true, false));
            }
        }

        /// <summary>
        /// ロードを終了する
        /// </summary>
        private void FinishLoad()
        {
            // 追加順に処理する
            for (int infoIndex = 0; infoIndex < _itemDataList.Count; infoIndex++)
            {
                // Dictionaryにアセット情報がない場合は追加する
                if (_itemDataList[infoIndex].textureName != null
                        && !_textureList.ContainsKey(_itemDataList[infoIndex].textureName))
                {
                    // Loads only names that are not already present, so textures passed to the Add
                    // methods take precedence. The as-cast stores null if the loaded object is not
                    // a Texture2D.
                    Texture2D newTexture
                        = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(_itemDataList[infoIndex].textureName, true, false) as Texture2D;
                    _textureList.Add(_itemDataList[infoIndex].textureName, newTexture);
                }
            }

            SetData();
        }

        /// <summary>
        /// 表示更新処理
        /// </summary>
        private void SetData()
        {
            // 4行以下の場合、スクロールバーをオフにする
            if ( SCROLL_VIEW_ITEM_NUM >= _itemDataList.Count )
            {
                // With four or fewer entries (e.g. 4) the list fits, so wrapping, the scroll bar
                // and dragging are turned off; with 5 or more they are turned on.
                _wrapContent.enabled = false;
                _scrollBar.SetActive( false );
                _scrollViewDraggable.gameObject.SetActive(false);
            }
            else
            {
                _wrapContent.enabled = true;
                _scrollBar.SetActive( true );
                _scrollViewDraggable.gameObject.SetActive(true);
            }

            
            // For 7 entries minIndex becomes -6, which allows real indices 0 to -6.
            _wrapContent.minIndex = -1 * (_itemDataList.Count - 1);
            // Repositions the pooled rows before SortList reads their y positions.
            _wrapContent.SortBasedOnScrollMovement();
            _wrapScrollBar.Init();

            // Orders _itemInfoList from top to bottom, so that row i on screen receives data entry
            // i in the loop below.
            SortList();

            ResetScrollPosition();

            // Binds the first min(count, 5) entries directly; later entries are bound by the wrap
            // callback once _isFirstDataSet is true.
            for (int index = 0; index < CREATE_ITEM_NUMBER; index++)
            {
                // 表示要素数以上の場合は消して終了
                if (_itemDataList.Count <= index)
                {
                    _itemInfoList[index].itemObj.SetActive(false);
                    continue;
                }

                _itemInfoList[index].itemObj.SetActive(true);
                SetItemData(index, index);
            }

            _isFirstDataSet = true;

            if (_finishLoad != null)
            {
                _finishLoad();
            }
        }

        /// <summary>
        /// スクロールビューの位置を初期に戻す
        /// </summary>
        public void ResetScrollPosition()
        {
            _scrollView.UpdatePosition();

            // Aiming the spring at the saved position keeps it from pulling the view elsewhere
            // after the transform and clip offset are set back directly.
            _springPanel.target = _setScrollPos;

            _scrollView.transform.localPosition = _setScrollPos;
            _scrollViewPanel.clipOffset = _setScrollOffset;

            _scrollView.ResetPosition();

            // Repeats the visibility pass, so a call from outside SetData also hides rows beyond
            // the entry count.
            for (int index = 0; index < CREATE_ITEM_NUMBER; index++)
            {
                // 表示要素数以上の場合は消して終了
                if (_itemDataList.Count <= index)
                {
                    _itemInfoList[index].itemObj.SetActive(false);
                    continue;
                }

                _itemInfoList[index].itemObj.SetActive(true);
            }
        }

        /// <summary>
        /// アイテムに表示するデータを設定する
        /// </summary>
        private void SetItemData(int infoIndex, int dataIndex)
        {
            // Out-of-range indices are ignored; e.g. dataIndex 5 with 5 entries binds nothing.
            if (_itemDataList.Count <= dataIndex ||
                    dataIndex < 0) {
                return;
            }

            // Every branch except Info indexes _textureList with the entry's textureName. That
            // name must have been stored by an Add method or by FinishLoad, or the indexer throws.
            if (_itemDataList[dataIndex].releaseRewardtype == eReleaseRewardType.Item)
            {
                // アイテム情報の場合、アイテム情報のセットを行う
                _itemInfoList[infoIndex].itemClass.SetItemData(_textureList[_itemDataList[dataIndex].textureName],
                    _itemDataList[dataIndex].rewardType, _itemDataList[dataIndex].id, _itemDataList[dataIndex].num);
            }
            else if (_itemDataList[dataIndex].releaseRewardtype == eReleaseRewardType.Jacket)
            {
                // ジャケット情報のセット
                _itemInfoList[infoIndex].itemClass.SetJacketData(_textureList[_itemDataList[dataIndex].textureName], _itemDataList[dataIndex].id);
            }
            else if (_itemDataList[dataIndex].releaseRewardtype == eReleaseRewardType.MusicVideo)
            {
                // ジャケット情報のセット
                _itemInfoList[infoIndex].itemClass.SetJacketData(_textureList[_itemDataList[dataIndex].textureName], _itemDataList[dataIndex].id, true);
            }
            else if (_itemDataList[dataIndex].releaseRewardtype == eReleaseRewardType.NumberItem)
            {
                // 数値アイテム情報のセット
                _itemInfoList[infoIndex].itemClass.SetNumberData(_textureList[_itemDataList[dataIndex].textureName],
                    _itemDataList[dataIndex].rewardType, _itemDataList[dataIndex].num);
            }
            else if (_itemDataList[dataIndex].releaseRewardtype == eReleaseRewardType.ReleaseItem)
            {
                // ストーリーなどの解放情報
                _itemInfoList[infoIndex].itemClass.SetReleaseData(_itemDataList[dataIndex].rewardType, _itemDataList[dataIndex].id);
            }
            else if (_itemDataList[dataIndex].releaseRewardtype == eReleaseRewardType.Info)
            {
                _itemInfoList[infoIndex].itemClass.SetInfoData(_itemDataList[dataIndex].infoText);
            }
            else if (_itemDataList[dataIndex].releaseRewardtype == eReleaseRewardType.Card)
            {
                // カード情報の場合、カード情報のセットを行う
                _itemInfoList[infoIndex].itemClass.SetCardData(_textureList[_itemDataList[dataIndex].textureName], _itemDataList[dataIndex].id);
            } else if ( _itemDataList[dataIndex].releaseRewardtype == eReleaseRewardType.TourArea ||
				_itemDataList[dataIndex].releaseRewardtype == eReleaseRewardType.TourAreaWithDetail) {
                // ツアーエリア情報の場合、ツアーエリア情報のセットを行う
                _itemInfoList[infoIndex].itemClass.SetSpecialData(_itemDataList[dataIndex].releaseRewardtype, _textureList[_itemDataList[dataIndex].textureName], _itemDataList[dataIndex].id);
            }
        }

        /// <summary>
        /// リストを並び替える
        /// </summary>
        private void SortList()
        {
			// Sorts by local y, highest first, so the topmost row comes first.
			_itemInfoList.Sort((ItemInfo x, ItemInfo y)=>{
				if (x.itemObj.transform.localPosition.y > y.itemObj.transform.localPosition.y)
				{
					return -1;
				}
				return 1;
			});
        }

        /// <summary>
        /// Set on application quit so that OnDestroy skips the asset release then.
        /// </summary>
        private bool _quitting = false;

        void OnApplicationQuit()
        {
            _quitting = true;
        }

        /// <summary>
        /// 解放処理
        /// </summary>
        private void OnDestroy()
        {
            /// OnDestroyはアプリケーション終了時にも呼ばれるのだが
            /// その時にはResourceManageなどのインスタンスが副生成されロック状態のまま終了しないのでここで止める
            if (_quitting) { return; }

            // Releases the bundles named in _loadList only while the ResourcesManager singleton
            // still exists, so destroying the popup does not create one.
            if (!SingletonMonoBehaviour<ResourcesManager>.IsInstanceEmpty())
			{
                SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_loadList);
            }
        }
    }
}
