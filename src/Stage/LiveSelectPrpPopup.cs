/*
 * Drives a popup with two views: the user's prp entries as a ranked list, and the master prp
 * reward tiers. Each view scrolls through NGUI wrap content that reuses a pool of plates, four for
 * entries and five for rewards. Init builds the pools and copies the data. LoadJacket queues
 * jacket and reward icon downloads, and OnFinishLoadJacket loads the textures.
 * OnFinishCreateJacket then fills the visible plates and sets _isFirstLoad. Wrap callbacks map a
 * plate that scrolls into view to its entry by realIndex, and they do nothing until that flag is
 * set.
 */
namespace Stage
{
    public class LiveSelectPrpPopup : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Callback signatures the owner supplies: one for a finished load and one for a tapped
        /// plate, which receives its live detail id.
        /// </summary>
        public delegate void OnEventCallback();
        public delegate void OnEventCallbackWithLiveDetailId(int liveDetailId);
        private enum eDisplayType
        {
            Music_Data = 0,
            Reward_Data
        }
        /// <summary>
        /// Pairs a pooled plate object with its component, so sorting and filling need no
        /// GetComponent call.
        /// </summary>
        private struct PrpPlateInfo
        {
            private UnityEngine.GameObject m_prpObj;
            private LiveSelectPrpPlate m_prpClass;
            public UnityEngine.GameObject prpObj
            {
                get
                {
                    return this.m_prpObj;
                }
                set
                {
                    this.m_prpObj = value;
                }
            }
            public LiveSelectPrpPlate prpClass
            {
                get
                {
                    return this.m_prpClass;
                }
                set
                {
                    this.m_prpClass = value;
                }
            }
        }
        private struct PrpRewardPlateInfo
        {
            private UnityEngine.GameObject m_prpRewardObj;
            private LiveSelectPrpRewardPlate m_prpRewardClass;
            public UnityEngine.GameObject prpRewardObj
            {
                get
                {
                    return this.m_prpRewardObj;
                }
                set
                {
                    this.m_prpRewardObj = value;
                }
            }
            public LiveSelectPrpRewardPlate prpRewardClass
            {
                get
                {
                    return this.m_prpRewardClass;
                }
                set
                {
                    this.m_prpRewardClass = value;
                }
            }
        }
        /// <summary>
        /// This is a value type, so changing an element of _prpDataList means copying it out,
        /// setting the field and writing it back.
        /// </summary>
        private struct PrpDataInfo
        {
            private UnityEngine.Texture2D m_jacketTexuture;
            private WorkUserData.UserData.PrpData m_prpInfo;
            public UnityEngine.Texture2D jacketTexuture
            {
                get
                {
                    return this.m_jacketTexuture;
                }
                set
                {
                    this.m_jacketTexuture = value;
                }
            }
            public WorkUserData.UserData.PrpData prpInfo
            {
                get
                {
                    return this.m_prpInfo;
                }
                set
                {
                    this.m_prpInfo = value;
                }
            }
        }
        public void Init()
        {
            // Repeat calls return at once, so the pools and callbacks are created only once per
            // component.
            if(this._isInit == true)
            {
                return;
            }
            this._isInit = true;
            this._selectedType = eDisplayType.Music_Data;
            this._popupTitleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_POPUP_TITLE);
            this._nonDataText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_NON_DATA);
            this._prpPlateList = new System.Collections.Generic.List<PrpPlateInfo>();
            this._prpPlateList = new System.Collections.Generic.List<PrpPlateInfo>();
            this._prpDataList = new System.Collections.Generic.List<PrpDataInfo>();
            this._textureList = new System.Collections.Generic.Dictionary<string, UnityEngine.Texture2D>();
            this._prpRewardPlateList = new System.Collections.Generic.List<PrpRewardPlateInfo>();
            // The same list instance is handed to every plate, and each plate reads it to decide
            // playability.
            this._playableDatas = WorkDataUtil.GetAndUpdatePlayableLiveList();
            this._prpRewardList = SingletonMonoBehaviour<MasterDataManager>.instance.masterPrpReward.GetPrpRewardList();
            for(int i = 0;i < 4;++i)
            {
                UnityEngine.GameObject obj = UnityEngine.Object.Instantiate(this._prpPlate);
                GameObjectUtility.SetTransformParent(obj, this._wrapContent.transform);
                PrpPlateInfo item = new PrpPlateInfo();
                item.prpObj = obj;
                item.prpClass = obj.GetComponent<LiveSelectPrpPlate>();
                item.prpClass.playableData = this._playableDatas;
                // NGUI's EventDelegate binds PushPlate by name. The plate itself is stored as the
                // only parameter, so the handler knows which pooled plate was tapped.
                EventDelegate callBackDelegate = new EventDelegate(this, "PushPlate");
                callBackDelegate.parameters[0].value = item.prpClass;
                item.prpClass.SetCallBackFunc(callBackDelegate);
                this._prpPlateList.Add(item);
            }
            // The wrap content reports realIndex as zero or negative further down the list, so it
            // is negated into a data index; realIndex -5 shows entry 5. Calls before the first
            // load has finished are ignored, because the jacket textures are not loaded yet.
            this._wrapContent.onInitializeItem = delegate (UnityEngine.GameObject obj, int wrapIndex, int realIndex) 
            {
                if(this._isFirstLoad == false)
                {
                    return;
                }
                this.SetData(wrapIndex, -1 * realIndex);
            };
            WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
            System.Collections.Generic.List<WorkUserData.UserData.PrpData> prpList = userData.GetPrpList();
            for(int i = 0;i < prpList.Count;++i)
            {
                PrpDataInfo item = new PrpDataInfo();
                item.prpInfo = prpList[i];
                this._prpDataList.Add(item);
            }
            // The range runs from 0 down to -(count-1), so 10 entries give minIndex -9. An empty
            // list uses -1.
            this._wrapContent.maxIndex = 0;
            if(this._prpDataList.Count == 0)
            {
                this._wrapContent.minIndex = -1;
            }
            else
            {
                this._wrapContent.minIndex = -1 * (this._prpDataList.Count - 1);
            }
            this._totalPrpText.text = userData.totalPrp.ToString();
            // 120 is PLATE_SIZE_HIGHT 117 plus PLATE_SPASE 3.
            this._wrapContent.itemSize = 120;
            this._wrapScrollBar.Init();
            this._wrapContent.SortBasedOnScrollMovement();
            this._scrollView.ResetPosition();
            // Reorders the pool from top to bottom after the wrap content has placed it, so pool
            // index i is the i-th visible plate.
            SortList();
            CreateRewardItem();
            // Saved after the first reset and reused by ResetScrollView to return both lists to
            // the top.
            this._scrollViewInitPos = this._scrollView.transform.localPosition;
            this._scrollViewOffset = this._scrollViewPanel.clipOffset;
            this._prpExplainButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_EXPLAIN_BUTTON);
            EventDelegate explainButtonCallback = new EventDelegate(this, "PushExplainButton");
            this._prpExplainButton.onClick.Add(explainButtonCallback);
            return;
        }
        private void CreateRewardItem()
        {
            // Creates five pooled reward plates, matching CREATE_REWARD_ITEM_NUMBER.
            for(int i = 0;i < 5;++i)
            {
                UnityEngine.GameObject obj = UnityEngine.Object.Instantiate(this._prpRewardPlate);
                GameObjectUtility.SetTransformParent(obj, this._rewardWrapContent.transform);
                PrpRewardPlateInfo item = new PrpRewardPlateInfo();
                item.prpRewardObj = obj;
                item.prpRewardClass = obj.GetComponent<LiveSelectPrpRewardPlate>();
                this._prpRewardPlateList.Add(item);
            }
            // Uses the same negated index mapping as the entry list. Calls are ignored until the
            // first load, because SetRewardData reads icons from _textureList, which only
            // OnFinishLoadJacket fills.
            this._rewardWrapContent.onInitializeItem = delegate (UnityEngine.GameObject obj, int wrapIndex, int realIndex) 
            {
                if(this._isFirstLoad == false)
                {
                    return;
                }
                this.SetRewardData(wrapIndex, -1 * realIndex);
            };
            this._rewardWrapContent.maxIndex = 0;
            if(this._prpRewardList.Count == 0)
            {
                this._rewardWrapContent.minIndex = -1;
            }
            else
            {
                this._rewardWrapContent.minIndex = -1 * (this._prpRewardList.Count - 1);
            }
            // 88 is REWARD_PLATE_SIZE_HIGHT 85 plus REWARD_PLATE_SPASE 3.
            this._rewardWrapContent.itemSize = 88;
            this._rewardWrapScrollBar.Init();
            this._rewardWrapContent.SortBasedOnScrollMovement();
            this._rewardScrollView.ResetPosition();
            SortRewardList();
        }
        public void SetPushExplainButtonCallback(System.Action callback)
        {
            this._pushExplainButton = callback;
        }
        /// <summary>
        /// After the first load, only the scroll views are reset and the plates are refilled from
        /// textures already held; nothing is downloaded again.
        /// </summary>
        public void LoadJacket()
        {
            if(this._isFirstLoad == true)
            {
                ResetScrollView();
                OnFinishCreateJacket();
            }
            else
            {
                var detailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail;
                var liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData;
                for(int i = 0;i < this._prpDataList.Count;++i)
                {
                    // Queues one asset bundle per prp entry; jacket id 12 gives
                    // jacket_0012.unity3d.
                    MasterLiveDetail.LiveDetail liveDetail = detailData.dictionary[this._prpDataList[i].prpInfo.liveDetailId];
                    MasterLiveData.LiveData itemDetail = liveData.dictionary[liveDetail.liveDataId];
                    string path = string.Format("jacket_{0:D4}.unity3d", itemDetail.jacketId);
                    SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData(path, false);
                }
                // Each reward tier queues icon bundles for its first two reward entries, so every
                // rewardData needs at least two items.
                for(int i = 0;i < this._prpRewardList.Count;++i)
                {
                    for(int k = 0;k < 2;++k)
                    {
                        string text = StageUtil.GetRewardIconAssetBundlePath((int)this._prpRewardList[i].rewardData[k].Type, 
                                                                             this._prpRewardList[i].rewardData[k].Id, 
                                                                             0, 
                                                                             false);
                        SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData(text, false);
                    }
                }
                // When the download manager reports nothing to fetch, textures load at once;
                // otherwise OnFinishLoadJacket runs as the download callback.
                if(SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.GetDownloadCount() == 0)
                {
                    OnFinishLoadJacket();
                    return;
                }
                SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.LoadData(new System.Action(OnFinishLoadJacket), false);
            }
        }
        private void OnFinishLoadJacket()
        {
            MasterLiveDetail detailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail;
            MasterLiveData liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData;
            for(int i = 0;i < this._prpDataList.Count;++i)
            {
                MasterLiveDetail.LiveDetail liveDetail = detailData.dictionary[this._prpDataList[i].prpInfo.liveDetailId];
                MasterLiveData.LiveData itemDetail = liveData.dictionary[liveDetail.liveDataId];
                PrpDataInfo item;
                // PrpDataInfo is a struct, so the element is copied, updated and stored back.
                // Assigning to a field of the list indexer's result would not compile.
                item = this._prpDataList[i];
                // Jacket id 12 resolves to Jacket/12/jacket_12_s, following the pattern in
                // JACKET_NAME.
                item.jacketTexuture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format("Jacket/{0}/jacket_{0}_s", itemDetail.jacketId), true, false) as UnityEngine.Texture2D;
                this._prpDataList[i] = item;
            }
            for(int i = 0;i < this._prpRewardList.Count;++i)
            {
                for(int k = 0;k < 2;++k)
                {
                    string path = StageUtil.GetRewardIconTexturePath(
                        (int)this._prpRewardList[i].rewardData[k].Type,
                        this._prpRewardList[i].rewardData[k].Id,
                        0,
                        false
                    );
                    // Empty paths are skipped and each path is loaded only once, so tiers that
                    // share an icon share one cached texture.
                    if(path != string.Empty)
                    {
                        if(!this._textureList.ContainsKey(path))
                        {
                            UnityEngine.Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(path, true, false) as UnityEngine.Texture2D;
                            this._textureList.Add(path, texture);
                        }
                    }
                }
            }
            OnFinishCreateJacket();
        }
        private void OnFinishCreateJacket()
        {
            // Up to three entries fit without scrolling, so the scroll bar and wrapping turn on
            // only from four entries. With no entries, the empty-list text is shown instead.
            if(this._prpDataList.Count == 0)
            {
                this._nonDataText.gameObject.SetActive(true);
                this._scrollBar.gameObject.SetActive(false);
                this._wrapContent.enabled = false;
            }
            else
            {
                if(this._prpDataList.Count <= 3)
                {
                    this._nonDataText.gameObject.SetActive(false);
                    this._scrollBar.gameObject.SetActive(false);
                    this._wrapContent.enabled = false;
                }
                else
                {
                    this._nonDataText.gameObject.SetActive(false);
                    this._scrollBar.gameObject.SetActive(true);
                    this._wrapContent.enabled = true;
                }
            }
            // Pool plates beyond the entry count are hidden. The others receive entries 0 to 3 in
            // the top-to-bottom order that SortList set.
            for(int i = 0;i < 4;++i)
            {
                if(i >= this._prpDataList.Count)
                {
                    this._prpPlateList[i].prpObj.SetActive(false);
                }
                else
                {
                    this._prpPlateList[i].prpObj.SetActive(true);
                    SetData(i, i);
                }
            }
            
            if(this._prpRewardList.Count == 0)
            {
                this._rewardScrollBar.gameObject.SetActive(false);
            }
            else
            {
                // Up to four reward tiers fit, so reward scrolling turns on only from five tiers.
                if(this._prpRewardList.Count <= 4)
                {
                    this._rewardWrapContent.enabled = false;
                    this._rewardScrollBar.gameObject.SetActive(false);
                }
                else
                {
                    this._rewardScrollBar.gameObject.SetActive(true);
                    this._rewardWrapContent.enabled = true;
                }
            }
            for(int i = 0;i < 5;++i)
            {
                if(i >= this._prpRewardList.Count)
                {
                    this._prpRewardPlateList[i].prpRewardObj.SetActive(false);
                }
                else
                {
                    this._prpRewardPlateList[i].prpRewardObj.SetActive(true);
                    SetRewardData(i, i);
                }
            }
            // From this point the wrap callbacks fill plates, and later LoadJacket calls skip
            // downloading.
            this._isFirstLoad = true;
            SetDisplay();
            // _finishLoad is a public field the owner assigns; it runs once the plates have been
            // filled.
            if(this._finishLoad != null)
            {
                this._finishLoad();
            }
            return;
        }
        /// <summary>
        /// The plate's index holds the data index that SetData last gave it, which maps a tapped
        /// pooled plate to its prp entry and live detail id.
        /// </summary>
        private void PushPlate(LiveSelectPrpPlate liveSelectPrpPlate)
        {
            int liveDetailId = (int)this._prpDataList[liveSelectPrpPlate.index].prpInfo.liveDetailId;
            if(this._pushPlate != null)
            {
                this._pushPlate(liveDetailId);
            }
        }
        /// <summary>
        /// Returns both lists to the top using the position and clip offset saved in Init. Each
        /// pool is then re-sorted so pool order matches screen order again.
        /// </summary>
        private void ResetScrollView()
        {
            this._wrapContent.SortBasedOnScrollMovement();
            this._scrollView.ResetPosition();
            this._scrollView.transform.localPosition = this._scrollViewInitPos;
            this._scrollViewPanel.clipOffset = this._scrollViewOffset;
            SortList();
            this._rewardWrapContent.SortBasedOnScrollMovement();
            this._rewardScrollView.ResetPosition();
            this._rewardScrollView.transform.localPosition = this._scrollViewInitPos;
            this._rewardScrollViewPanel.clipOffset = this._scrollViewOffset;
            SortRewardList();
        }
        /// <summary>
        /// inIndex picks the pooled plate and realIndex picks the entry; indexes past the data are
        /// ignored. index is set before SetData because the plate builds its rank label from it.
        /// </summary>
        private void SetData(int inIndex, int realIndex)
        {
            if(realIndex >= this._prpDataList.Count)
            {
                return;
            }
            this._prpPlateList[inIndex].prpClass.index = realIndex;
            this._prpPlateList[inIndex].prpClass.SetJacketData(this._prpDataList[realIndex].jacketTexuture);
            this._prpPlateList[inIndex].prpClass.SetData(this._prpDataList[realIndex].prpInfo);
        }
        private void SetRewardData(int inIndex, int realIndex)
        {
            if(realIndex >= this._prpRewardList.Count)
            {
                return;
            }
            // Both icon paths must already be keys in _textureList, where OnFinishLoadJacket
            // cached them; a missing key throws. An empty second path passes null, and the plate
            // then hides its second icon.
            string rewardIconPath1 = StageUtil.GetRewardIconTexturePath(
                this._prpRewardList[realIndex].rewardType1,
                this._prpRewardList[realIndex].rewardId1,
                0,
                false
            );
            string rewardIconPath2 = StageUtil.GetRewardIconTexturePath(
                this._prpRewardList[realIndex].rewardType2,
                this._prpRewardList[realIndex].rewardId2,
                0,
                false
            );
            this._prpRewardPlateList[inIndex].prpRewardClass.index = realIndex;
            if(rewardIconPath2 == string.Empty)
            {
                this._prpRewardPlateList[inIndex].prpRewardClass.SetItemTextureData(this._textureList[rewardIconPath1], null);
            }
            else
            {
                this._prpRewardPlateList[inIndex].prpRewardClass.SetItemTextureData(this._textureList[rewardIconPath1], this._textureList[rewardIconPath2]);
            }
            this._prpRewardPlateList[inIndex].prpRewardClass.SetData(this._prpRewardList[realIndex]);
        }
        /// <summary>
        /// Orders plates by descending local y, so index 0 is the topmost plate.
        /// </summary>
        private void SortList()
        {
            this._prpPlateList.Sort(delegate (PrpPlateInfo x, PrpPlateInfo y) 
            {
                if(x.prpObj.transform.localPosition.y > y.prpObj.transform.localPosition.y)
                {
                    return -1;
                }
                return 1;
            });
        }
        private void SortRewardList()
        {
            this._prpRewardPlateList.Sort(delegate (PrpRewardPlateInfo x, PrpRewardPlateInfo y) 
            {
                if(x.prpRewardObj.transform.localPosition.y > y.prpRewardObj.transform.localPosition.y)
                {
                    return -1;
                }
                return 1;
            });
        }
        private void PushSwitchButton(eDisplayType displayType)
        {
            this._selectedType = displayType;
            SetDisplay();
        }
        private void PushExplainButton()
        {
            if(this._pushExplainButton != null)
            {
                this._pushExplainButton();
            }
        }
        /// <summary>
        /// Shows exactly one of the two views, chosen by _selectedType.
        /// </summary>
        private void SetDisplay()
        {
            if(this._selectedType == eDisplayType.Music_Data)
            {
                this._musicDataObject.SetActive(true);
                this._rewardDataObject.SetActive(false);
                return;
            }
            this._musicDataObject.SetActive(false);
            this._rewardDataObject.SetActive(true);
        }

        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _prpPlate;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _prpRewardPlate;
        [UnityEngine.SerializeField]
        private UILabel _popupTitleText;
        [UnityEngine.SerializeField]
        private UILabel _nonDataText;
        [UnityEngine.SerializeField]
        private UIScrollView _scrollView;
        [UnityEngine.SerializeField]
        private UIScrollBar _scrollBar;
        [UnityEngine.SerializeField]
        private UIPanel _scrollViewPanel;
        [UnityEngine.SerializeField]
        private UIWrapContent _wrapContent;
        [UnityEngine.SerializeField]
        private WrapScrollBar _wrapScrollBar;
        [UnityEngine.SerializeField]
        private UIScrollView _rewardScrollView;
        [UnityEngine.SerializeField]
        private UIScrollBar _rewardScrollBar;
        [UnityEngine.SerializeField]
        private UIPanel _rewardScrollViewPanel;
        [UnityEngine.SerializeField]
        private UIWrapContent _rewardWrapContent;
        [UnityEngine.SerializeField]
        private WrapScrollBar _rewardWrapScrollBar;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _musicDataObject;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _rewardDataObject;
        [UnityEngine.SerializeField]
        private UILabel _totalPrpText;
        [UnityEngine.SerializeField]
        private StageButton2D _prpExplainButton;
        [UnityEngine.SerializeField]
        private UILabel _prpExplainButtonText;
        public OnEventCallback _finishLoad;
        public OnEventCallbackWithLiveDetailId _pushPlate;
        private bool _isInit;
        /// <summary>
        /// False until OnFinishCreateJacket has run once; it gates the wrap callbacks and the
        /// download path in LoadJacket.
        /// </summary>
        private bool _isFirstLoad;
        private eDisplayType _selectedType;
        private UnityEngine.Vector3 _scrollViewInitPos;
        private UnityEngine.Vector2 _scrollViewOffset;
        private System.Collections.Generic.List<WorkLiveData.LiveData> _playableDatas;
        private System.Collections.Generic.List<PrpPlateInfo> _prpPlateList;
        private System.Collections.Generic.List<PrpDataInfo> _prpDataList;
        /// <summary>
        /// Reward icon textures, keyed by resource path.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, UnityEngine.Texture2D> _textureList;
        private System.Action _pushExplainButton;
        private System.Collections.Generic.List<MasterPrpReward.PrpReward> _prpRewardList;
        private System.Collections.Generic.List<PrpRewardPlateInfo> _prpRewardPlateList;
        /// <summary>
        /// These counts match the literal pool sizes and scroll thresholds used in Init,
        /// CreateRewardItem and OnFinishCreateJacket.
        /// </summary>
        private const int CREATE_ITEM_NUMBER = 4;
        private const int CREATE_REWARD_ITEM_NUMBER = 5;
        private const int SCROLL_ITEM_NUMBER = 3;
        private const int SCROLL_REWARD_ITEM_NUMBER = 4;
        private const string JACKET_NAME = "Jacket/{0}/jacket_{0}_s";
        private const int PLATE_SPASE = 3;
        private const int PLATE_SIZE_HIGHT = 117;
        private const int REWARD_PLATE_SPASE = 3;
        private const int REWARD_PLATE_SIZE_HIGHT = 85;
        private const StaticText.TextId STATIC_TEXT_POPUP_TITLE = StaticText.TextId.LiveSelect0008;
        private const StaticText.TextId STATIC_TEXT_NON_DATA = StaticText.TextId.LiveSelect0014;
        private const StaticText.TextId STATIC_TEXT_SWITCH_BUTTON_MUSIC = StaticText.TextId.LiveSelect0041;
        private const StaticText.TextId STATIC_TEXT_SWITCH_BUTTON_REWARD = StaticText.TextId.LiveSelect0042;
        private const StaticText.TextId STATIC_TEXT_EXPLAIN_BUTTON = StaticText.TextId.LiveSelect0045;
    }
}
