/*
 * Lets the player pick up to 20 member cards and move them from one card storage to another, with
 * storage id 0 standing for the cards held outside any storage. Start queues asset bundles, and
 * FinishLoad loads the atlases. When the source is a storage, FinishLoad first fetches that
 * storage's card list from the server. CheckDownlowdIcon then downloads any missing small card
 * images before InitViewing builds the scrolling list, sort popup and title bar. Card taps reach
 * CallbackMemberList, which keeps the selection in two parallel 20-slot arrays counted by
 * _selectedNum and refreshes labels, masks and buttons. The decide button opens a confirm popup
 * whose OK sends MemberCardStorageChangeTask; on success the moves are applied to
 * WorkDataManager's storage data, a result popup opens and the selection is cleared.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// Builds on MemberBase, whose fields (_tapOnFlag, _popup, _detailPopup, _popupTitleL,
    /// _downloadManager and others) and SetTapOn timer this class reads and writes; _popup tracks
    /// the popup that the OS back key should close.
    /// </summary>
    public class MemberCardStorageSelectList : MemberBase
    {
        /// <summary>
        /// Prefab instantiated in InitViewing under _frameList; the clone is kept in _cardList and
        /// must carry a MemberCardListLongThin component.
        /// </summary>
        public GameObject CardList;

        /// <summary>
        /// Serialized value handed unchanged as the first argument of
        /// MemberCardListLongThin.CreateCardDataList.
        /// </summary>
        [SerializeField]
        private int _xNum;

        [SerializeField]
        private StageButton2D _clearButton;

        [SerializeField]
        private StageButton2D _decideButton;

        [SerializeField]
        private UILabel _dstStorageMemberCountLabel;

        [SerializeField]
        private UILabel _selectedIdolLabel;

        [SerializeField]
        private GameObject _frameList;

        [SerializeField]
        private GameObject _viewRightObject;

        /// <summary>
        /// Its in-animation callback ends the _changingView block, and its out-animation callback
        /// releases resources through FinishSceneOutAnime.
        /// </summary>
        [SerializeField]
        private ViewInOutAnime _viewRightIn;

        [SerializeField]
        private ViewInOutAnime _viewLeftIn;

        /// <summary>
        /// Selected card indexes, parallel to _selectedSerialList; slots 0 to _selectedNum-1 are in
        /// use and the rest are kept at 0. The size 20 is the selection limit that the labels and
        /// mask checks also hard-code.
        /// </summary>
        private int[] _selectedIndexList = new int[20];

        /// <summary>
        /// Selected serial ids in pick order; 0 marks an empty slot, which is why CallbackSuccess
        /// skips zeros and the whole array can be sent to the server as it is.
        /// </summary>
        private int[] _selectedSerialList = new int[20];

        /// <summary>
        /// Atlas paths added in FinishLoad; the same list is handed to UnLoadUIAtlasList in
        /// FinishLoadFadeIn.
        /// </summary>
        private List<string> _atlasList = new List<string>();

        private MemberCardListLongThin _memberCardList;

        /// <summary>
        /// Starts true, so the OS back key is ignored until the right view's in-animation reports
        /// through CallbackRightIn; OnClickBackButton sets it again while leaving.
        /// </summary>
        private bool _changingView = true;

        private GameObject _cardList;

        private Popup _sortPopup;

        /// <summary>
        /// Taken from the sort popup content each time CreateSortPopup rebuilds it; the two radio
        /// buttons below are read for their selectIndex when a sort is decided.
        /// </summary>
        private MemberPopupSort _baseMemberSortScript;

        private RadioButton _baseAttributeRadioButton;

        private RadioButton _baseParameterRadioButton;

        /// <summary>
        /// Number of selected cards, from 0 to 20; every add, remove and clear changes it together
        /// with the two arrays.
        /// </summary>
        private int _selectedNum;

        private Popup _confirmPopup;

        /// <summary>
        /// Set when the confirm OK is accepted; it blocks a second change request and tells
        /// OnPushOsBackKey to clear the list.
        /// </summary>
        private bool _confirmFlag;

        /// <summary>
        /// True while a server request is in flight and, after a change, until the result popup
        /// finishes opening; OnPushOsBackKey ignores the key meanwhile.
        /// </summary>
        private bool _connecting;

        private const string RESULT_POPUP_PREFAB = "Prefabs/View/Member/MemberCardStorageChangeResultPopup";

        private const string CONFIRM_POPUP_PREFAB = "Prefabs/View/Member/MemberCardStorageEnterExitConfirmPopup";

        private void Start()
        {
            // _protectFlag is raised only when entering cards from id 0, the cards outside any
            // storage; in every other mode it keeps its inherited value.
            if (SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.tmpDataType == TempData.CardStorageTempData.Type.Enter
                && SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.srcStorageId == 0)
            {
                _protectFlag = true;
            }

            _viewRightIn.Init(false, true);
            _viewLeftIn.Init(false, true);
            CheckEventUnitOpen();

            MemberResourceController instance = MemberResourceController.Instance;

            // The four bundles are queued first, and RegistLoadResourceList is called only after
            // the last one and before StartLoad.
            instance.AddLoadResourceList("atlas_detail.unity3d", false);
            instance.AddLoadResourceList("atlas_cardiconcommon.unity3d", false);
            instance.AddLoadResourceList("atlas_member.unity3d", false);
            instance.AddLoadResourceList("atlas_membercardstorage.unity3d", false);
            instance.RegistLoadResourceList();

            SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
        }

        /// <summary>
        /// Once the atlases are loaded, the callback builds the sort popup. For a storage source
        /// (id not 0) it waits for the server card list before checking icons; for id 0 the local
        /// card data is enough, so CheckDownlowdIcon runs at once.
        /// </summary>
        public override void FinishLoad()
        {
            _atlasList.Add("Atlas/Member/Member");
            _atlasList.Add("Atlas/Detail/Detail");
            _atlasList.Add("Atlas/CardIconCommon/CardIconCommon");
            _atlasList.Add("Atlas/MemberCardStorage/MemberCardStorage");
            SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(_atlasList, () =>
            {
                SetMemberSortPopup(_viewRightObject);
                // Deactivating and reactivating cycles OnDisable and OnEnable on this object's
                // components after the sort popup has been set up.
                gameObject.SetActive(false);
                gameObject.SetActive(true);

                if (SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.srcStorageId != 0)
                {
                    StartCoroutine(StartCardStorageCardListTask());
                }
                else
                {
                    CheckDownlowdIcon();
                }
            });
        }

        /// <summary>
        /// Marks _connecting so the OS back key is ignored during the request; success clears it in
        /// CallbackCardListSuccess.
        /// </summary>
        private IEnumerator StartCardStorageCardListTask()
        {
            _connecting = true;

            var cardListTask = new MemberCardStorageCardListTask();
            switch (SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.tmpDataType)
            {
                case TempData.CardStorageTempData.Type.Enter:
                case TempData.CardStorageTempData.Type.Exit:
                    cardListTask.SetParameter(SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.srcStorageId);
                    break;
                default:
                    //ここには来ないはずだけど一応エラーにならないようにしておく
                    cardListTask.SetParameter(SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.selectedId);
                    break;
            }

            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(cardListTask, CallbackCardListSuccess, CallbackCardListError));
        }

        /// <summary>
        /// Works out which small card images are still missing and downloads them before the list
        /// is built; both branches end in InitViewing followed by a 0.5 s timer that starts the
        /// load fade-out.
        /// </summary>
        private void CheckDownlowdIcon()
        {
            TempData instance = SingletonMonoBehaviour<TempData>.instance;
            TempData.MemberTempData memberTemp = instance.memberTemp;

            List<int> serialIdList;
            // For a storage source, the serials come from that storage's member list; for id 0,
            // every owned card whose cardStorageIndex is 0 is taken.
            if (instance.cardStorageTempData.srcStorageId != 0)
            {
                serialIdList = SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage.GetCardStorage(instance.cardStorageTempData.srcStorageId).memberIndexList;
            }
            else
            {
                serialIdList = new List<int>();
                foreach (KeyValuePair<int, WorkCardData.CardData> pair in SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetMemberKeyValuePairList())
                {
                    if (pair.Value.cardStorageIndex != 0)
                    {
                        continue;
                    }
                    serialIdList.Add(pair.Key);
                }
            }

            List<int> requestList = new List<int>();
            // Without a download manager no requests are built, so the list is shown with whatever
            // textures are already cached.
            if (_downloadManager != null)
            {
                if (MemberSingleton<MemberTextureManager>.instance != null)
                {
                    // Keys with a null texture are collected first and removed afterwards, since a
                    // Dictionary cannot be changed while it is enumerated. Dropping them from both
                    // the dictionary and memberTemp makes those cards count as not loaded, so they
                    // are requested again.
                    List<int> normalizeList = new List<int>();
                    Dictionary<int, Texture2D> textureDic = MemberSingleton<MemberTextureManager>.instance.textureDic;
                    foreach (KeyValuePair<int, Texture2D> pair in textureDic)
                    {
                        if (pair.Value == null)
                        {
                            normalizeList.Add(pair.Key);
                        }
                    }
                    for (int i = 0; i < normalizeList.Count; i++)
                    {
                        MemberSingleton<MemberTextureManager>.instance.textureDic.Remove(normalizeList[i]);
                        SingletonMonoBehaviour<TempData>.instance.memberTemp.RemoveIndex(normalizeList[i]);
                    }
                }

                for (int j = 0; j < serialIdList.Count; j++)
                {
                    WorkCardData.CardData cardData = _workCardData.GetCardDataWithSerial(serialIdList[j]);
                    // Several serials can share one card id; each id is requested once.
                    if (requestList.Contains(cardData.GetCardId()))
                    {
                        continue;
                    }
                    // A card whose computed index is already in memberTemp's index list counts as
                    // loaded and is skipped.
                    int index = _downloadManager.CalcIndex(cardData.GetCardId(), 6);
                    if (memberTemp.CheckIndexList(index))
                    {
                        continue;
                    }
                    requestList.Add(cardData.GetCardId());
                }
            }

            if (requestList.Count > 0)
            {
                List<string> assetNames = new List<string>();
                for (int i = 0; i < requestList.Count; i++)
                {
                    // Bundle names zero-pad the card id to six digits; for example, id 123 gives
                    // card_000123_sm.unity3d.
                    string text = string.Format("card_{0:D6}_sm.unity3d", requestList[i]);
                    assetNames.Add(text);
                }
                // Bundles are downloaded first, then textures are loaded for the same ids, then
                // the view is built; each step starts from the previous step's callback.
                StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(assetNames, delegate
                {

                    _downloadManager.SetDownloadAndLoadTextureList(requestList, delegate
                    {
                        InitViewing(delegate
                        {
                            NGUISurpport.Timer(this, 0.5f, SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut);
                        });
                    }, MemberCardImage.ImageFrameType.IMAGE_SMALL);
                }, true, false));
            }
            else
            {
                InitViewing(delegate
                {
                    NGUISurpport.Timer(this, 0.5f, SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut);
                });
                UpdateDstStorageMemberCountLabel(0);
            }
        }

        /// <summary>
        /// Clears the connecting guard and continues with the icon check, so the list is built only
        /// after the server card list has arrived.
        /// </summary>
        private void CallbackCardListSuccess(Cute.NetworkTask.ResultCode resultCode)
        {
            _connecting = false;
            CheckDownlowdIcon();
        }

        private void CallbackCardListError(Cute.NetworkTask.ResultCode error)
        {
        }

        /// <summary>
        /// Reads _baseParameterRadioButton, which only setInnerDataOfPopup assigns (with sortFlag),
        /// so InitViewing must already have run CreateSortPopup.
        /// </summary>
        public override void StartViewProcess()
        {
			MemberSingleton<MemberListManager>.instance.SetSortLabel(_baseSortLabel, _baseParameterRadioButton.selectIndex);

			// EventDelegate binds by method name, so renaming CallbackRightIn would break this
			// link; the same holds for every name-based EventDelegate in this class.
			EventDelegate callback = new EventDelegate(this, "CallbackRightIn");
			_viewRightIn.SetInCallBack(callback);
			_viewRightIn.PlayInAnimation(true);

			_viewLeftIn.PlayInAnimation(true);
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();
			_memberCardList.wrapScrollManager.ResetPlatePosition();

			var sortData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			if (SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.tmpDataType == TempData.CardStorageTempData.Type.Exit)
			{
				SetBaseOrderLabel(sortData.memberCardStorageExitListOrder);
			}
			else
			{
				SetBaseOrderLabel(sortData.memberCardStorageEnterListOrder);
			}
        }

        public void CallbackRightIn()
        {
            _changingView = false;
        }

        /// <summary>
        /// Builds the card list under _frameList, wires the tap and selection callbacks, builds the
        /// sort popup, sets the title bar for the mode and applies the saved sort, then runs
        /// callback. Both buttons start disabled because nothing is selected yet.
        /// </summary>
        public void InitViewing(System.Action callback)
        {
            gameObject.SetActive(true);
            LocalData.MemberSortOrderData memberSortData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;

            _cardList = Instantiate(CardList);
            _cardList.transform.parent = _frameList.transform;
            _cardList.transform.localPosition = Vector3.zero;
            _cardList.transform.localScale = Vector3.one;

            // MemberListManager gets list type 11 and is reset before the card list component is
            // set up.
            MemberSingleton<MemberListManager>.instance.listType = 11;
            MemberSingleton<MemberListManager>.instance.SetResetSetting();

            _memberCardList = _cardList.GetComponent<MemberCardListLongThin>();
            _memberCardList.CallbackOnPress = CallbackOnClickPress;
            _memberCardList.SetCardDownLoadManager(_downloadManager);

            // 複数選択許可
            _memberCardList.editFlag = true;
            // 表示設定
            _memberCardList.CreateCardDataList(_xNum, SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.srcStorageId);
            // Masks are computed as soon as the data list exists, so a destination that is already
            // full shows as masked with nothing selected.
            CheckDstMax();
            _memberCardList.numFlag = true;
            // CallbackOnPress (set above) leads to CallbackOnClickPress and the detail popup,
            // while CallbackSerial drives selection through CallbackMemberList.
            _memberCardList.CallbackSerial = CallbackMemberList;

            CreatePopup();

            switch (SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.tmpDataType)
            {
                case TempData.CardStorageTempData.Type.Enter:
                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0185));
                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0201));
                    break;
                case TempData.CardStorageTempData.Type.Exit:
                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0193));
                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0202));
                    break;
                default:
                    //ここには来ないよ！
                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0186));
                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0189));
                    break;
            }

            CreateSortPopup();

            ResetText();

            _decideButton.isEnabled = false;
            _clearButton.isEnabled = false;

            // FinishSceneOutAnime runs when the right view's out-animation ends and releases the
            // loaded resources.
            EventDelegate outCallback = new EventDelegate(this, "FinishSceneOutAnime");
            _viewRightIn.SetOutCallBack(outCallback);

            // The source storage id is passed to SortList together with the saved attribute,
            // parameter and order for the current mode.
            int serId = SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.srcStorageId;

            if (SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.tmpDataType == TempData.CardStorageTempData.Type.Exit)
            {
                SetBaseOrderLabel(memberSortData.memberCardStorageExitListOrder);
                MemberSingleton<MemberListManager>.instance.SetSortLabel(_baseSortLabel, memberSortData.sortMemberCardStorageExitListParameter);
                _memberCardList.SortList(memberSortData.sortMemberCardStorageExitListAttribute, memberSortData.sortMemberCardStorageExitListParameter, memberSortData.memberCardStorageExitListOrder, serId);
            }
            else
            {
                SetBaseOrderLabel(memberSortData.memberCardStorageEnterListOrder);
                MemberSingleton<MemberListManager>.instance.SetSortLabel(_baseSortLabel, memberSortData.sortMemberCardStorageEnterListParameter);
                _memberCardList.SortList(memberSortData.sortMemberCardStorageEnterListAttribute, memberSortData.sortMemberCardStorageEnterListParameter, memberSortData.memberCardStorageEnterListOrder, serId);
            }

            // Only Enter mode reacts to protect changes from the idol popup. Protecting a selected
            // card removes it from the selection; unprotecting only rechecks the masks.
            if (SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.tmpDataType == TempData.CardStorageTempData.Type.Enter)
            {
                _memberPopupIdolScript.CallbackProtect = delegate(int serialId, bool flag)
                {
                    _memberCardList.SetProtectIcon(serialId, flag);

                    if (_memberCardList.IsSelectedFlag(serialId) && flag)
                    {
                        //つけられたらリストから外す
                        //自分が何群で選択されているか調べて
                        int[] serialList = new int[_selectedSerialList.Length];
                        int[] indexList = new int[_selectedIndexList.Length];
                        for (int i = 0; i < _selectedSerialList.Length; i++)
                        {
                            serialList[i] = _selectedSerialList[i];
                            _selectedSerialList[i] = 0;

                            indexList[i] = _selectedIndexList[i];
                            _selectedIndexList[i] = 0;
                        }

                        int pos = 0;
                        for (int i = 0; i < _selectedSerialList.Length; i++)
                        {
                            if (serialList[i] == serialId)
                            {
                                continue;
                            }
                            _selectedSerialList[pos] = serialList[i];
                            _selectedIndexList[pos] = indexList[i];
                            pos++;
                        }

                        _memberCardList.SetCircleNum(_selectedSerialList);
                        _selectedNum--;

                        SetAfterData();
                        CheckMaskMemberCardList();

                        UpdateButtonEnabled();
                    }
                    else if (!flag)
                    {
                        //外されたらリスト触れるように
                        CheckMaskMemberCardList();
                    }
                };
            }

            // コールバック
            if (callback != null)
            {
                callback();
            }
        }

        // 選択リスト中の挙動
        public void CallbackMemberList(int cardIndex, int serialdId)
        {
            // -1では選択しない
            if (cardIndex < 0)
            {
                return;
            }

            // もう選ばれていたカードなら選ばれてないようにする
            bool bSelected = false;
            int pos = 0;
            // Only the live slots are searched, and pos records where the serial sits. A match is
            // removed by shifting later slots left and zeroing the last one; for example, [4, 8,
            // 6] with 8 tapped becomes [4, 6, 0] and the count goes from 3 to 2.
            for (int i = 0; i < _selectedNum; i++)
            {
                if (serialdId == _selectedSerialList[i])
                {
                    pos = i;
                    bSelected = true;
                    break;
                }
            }

            if (bSelected)
            {
                for (int i = pos; i < _selectedNum; i++)
                {
                    if (i == _selectedNum - 1)
                    {
                        _selectedIndexList[i] = 0;
                        _selectedSerialList[i] = 0;
                    }
                    else
                    {
                        _selectedIndexList[i] = _selectedIndexList[i + 1];
                        _selectedSerialList[i] = _selectedSerialList[i + 1];
                    }
                }
                // Leaving the full state of 20 lifts the all-mask; CheckMaskMemberCardList below
                // applies a mask again if the destination is still full.
                if (_selectedNum == 20)
                {
                    _memberCardList.SetMaskClear();
                }
                _selectedNum--;
                _memberCardList.SetCircleNum(_selectedSerialList);
            }
            else
            {
                // 新規登録
                _selectedIndexList[_selectedNum] = cardIndex;
                // Precondition: _selectedNum is below 20 here; at 20, CheckMaskMemberCardList has
                // already called SetMaskAll on the list.
                _selectedSerialList[_selectedNum] = serialdId;
                _selectedNum++;
            }

            SetAfterData();

            // 丸を描く分だけ回す
            for (int i = 0; i < _selectedNum; i++)
            {
                // Each pass hands SetCircleNum the full array, zero slots included.
                _memberCardList.SetCircleNum(_selectedSerialList);
            }

            CheckMaskMemberCardList();

            UpdateButtonEnabled();
        }

        /// <summary>
        /// The 20-card limit comes first; below it, masking depends on how much room the
        /// destination has left.
        /// </summary>
        private void CheckMaskMemberCardList()
        {
            if (_selectedNum == 20)
            {
                _memberCardList.SetMaskAll(_selectedSerialList);
            }
            else
            {
                CheckDstMax();
            }
        }

        /// <summary>
        /// Clear and decide are enabled together exactly when at least one card is selected.
        /// </summary>
        private void UpdateButtonEnabled()
        {
            // Button管理
            if (_selectedNum > 0)
            {
                _clearButton.isEnabled = true;
                _decideButton.isEnabled = true;
            }
            else
            {
                _clearButton.isEnabled = false;
                _decideButton.isEnabled = false;
            }
        }

        /// <summary>
        /// Masks the list, passing the selected serials, once current destination members plus
        /// selected cards reach capacity. For example, capacity 100 with 97 members and 3 selected
        /// gives 100 &gt;= 100, so the list is masked, while 2 selected clears the mask.
        /// Destination id 0 uses the user's card limit and owned card count instead of storage
        /// figures.
        /// </summary>
        public void CheckDstMax()
        {
            int maxNum = 0;
            int memberCount = 0;

            int dstStorageId = SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.dstStorageId;

            WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;

            if (dstStorageId == 0)
            {
                maxNum = (int)workDataManager.userData.userData.cardMaxNum;
                memberCount = workDataManager.cardData.GetMemberCount();
            }
            else
            {
                WorkCardStorage.CardStorage cardStorage = workDataManager.cardStorage.GetCardStorage(dstStorageId);
                maxNum = cardStorage.maxCardNum;
                memberCount = cardStorage.memberCount;
            }

            if (memberCount + _selectedNum >= maxNum)
            {
                _memberCardList.SetMaskAll(_selectedSerialList);
            }
            else
            {
                _memberCardList.SetMaskClear();
            }
        }

        /// <summary>
        /// Turns the second button of _confirmPopup on or off.
        /// </summary>
        public void ConfirmCheckCallback(bool flag)
        {
            _confirmPopup.SetEnabledButton(Popup.eButtonIndex.SECOND, flag);
        }

        // 詳細な条件を選択するボタンを押す
        public void OnClickBaseSortButton()
        {
            // 画面が出力状態のときだけ
            if (_tapOnFlag)
            {
                // The flag drops at once and comes back after ORDER_TAP_WAIT through SetTapOn, so
                // repeated taps in between do nothing.
                _tapOnFlag = false;

                // The sort content is rebuilt before each open because _popupTitleL's Popup also
                // hosts the confirm popup, and setInnerDataOfPopup removes whatever child it held.
                CreateSortPopup();

                _sortPopup.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
                _sortPopup.Open();
                _popup = _sortPopup;
                NGUISurpport.Timer(this, ORDER_TAP_WAIT, SetTapOn);
            }
        }

        // オーダー
        public void OnClickBaseOrderButton()
        {
			var memberSortData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			if (_tapOnFlag)
            {
                _tapOnFlag = false;

                int memberCardOrderListOrder = 0;
                if (SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.tmpDataType == TempData.CardStorageTempData.Type.Exit)
                {
                    memberCardOrderListOrder = memberSortData.memberCardStorageExitListOrder;
                }
                else
                {
                    memberCardOrderListOrder = memberSortData.memberCardStorageEnterListOrder;
                }

                // The order flips between 1 and 2, and any stored value other than 1 becomes 1: 2
                // gives 1, and 0 also gives 1.
                if (memberCardOrderListOrder == 1)
                {
                    memberCardOrderListOrder = 2;
                }
                else
                {
                    memberCardOrderListOrder = 1;
                }

                int serId = SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.srcStorageId;

                // The new order is written to LocalData only in memory; PrepareEndView saves it.
                if (SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.tmpDataType == TempData.CardStorageTempData.Type.Exit)
                {
                    memberSortData.memberCardStorageExitListOrder = memberCardOrderListOrder;
                    SetBaseOrderLabel(memberSortData.memberCardStorageExitListOrder);
                    _memberCardList.SortList(memberSortData.sortMemberCardStorageExitListAttribute, memberSortData.sortMemberCardStorageExitListParameter, memberSortData.memberCardStorageExitListOrder, serId);
                }
                else
                {
                    memberSortData.memberCardStorageEnterListOrder = memberCardOrderListOrder;
                    SetBaseOrderLabel(memberSortData.memberCardStorageEnterListOrder);
                    _memberCardList.SortList(memberSortData.sortMemberCardStorageEnterListAttribute, memberSortData.sortMemberCardStorageEnterListParameter, memberSortData.memberCardStorageEnterListOrder, serId);
                }

                NGUISurpport.Timer(this, ORDER_TAP_WAIT, SetTapOn);
            }
        }

        private void SetBaseOrderLabel(int order)
        {
            if (order == 1)
            {
                _baseOrderLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0040);
            }
            else
            {
                _baseOrderLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0039);
            }
        }

        /// <summary>
        /// Empties the selection and removes every mask with SetMaskClear; unlike ClearList, it
        /// neither re-sorts nor calls CheckDstMax.
        /// </summary>
        public void OnClickClearButton()
        {
            for (int i = 0; i < _selectedNum; i++)
            {
                _selectedIndexList[i] = 0;
                _selectedSerialList[i] = 0;
            }
            _selectedNum = 0;
            _memberCardList.SetCircleNum(_selectedSerialList);
            _memberCardList.SetMaskClear();
            ResetText();

            _clearButton.isEnabled = false;
            _decideButton.isEnabled = false;
        }

        /// <summary>
        /// Must run before ClearList, since SetData reads _selectedNum as the number of moved
        /// cards. _connecting stays true until this popup has finished opening.
        /// </summary>
        public void OpenResultPopup()
        {
            Popup popupComponent = _popupNoTitleS.GetComponent<Popup>();
            popupComponent.height = 480f;
            popupComponent.buttonType = Popup.eButtonType.OK;

            GameObject original = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(RESULT_POPUP_PREFAB) as GameObject;
            GameObject innerPopup = setInnerDataOfPopup(popupComponent, original, 0f, 0f, false);
            MemberCardStorageChangeResultPopup popupScript = innerPopup.GetComponent<MemberCardStorageChangeResultPopup>();

            EventDelegate closePopup = new EventDelegate(this, "OnClickCloseButton");
            // parameters[0] supplies the Popup argument of OnClickCloseButton, so that method must
            // keep a single Popup parameter.
            closePopup.parameters[0].value = popupComponent;
            popupComponent.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, closePopup);

            _popup = popupComponent;

            TempData.CardStorageTempData instance = SingletonMonoBehaviour<TempData>.instance.cardStorageTempData;
            popupScript.SetData(_selectedNum, instance.srcStorageId, instance.dstStorageId);

            _popup.SetCallbackFuncAfterOpningPopup(delegate
            {
                _connecting = false;
            });

            _popup.Open();
        }

        /// <summary>
        /// The confirm content goes into the same _popupTitleL Popup as the sort popup and replaces
        /// it. Cancel (first button) closes through OnClickCloseButton, which also re-enables the
        /// buttons that OnClickDecideButton disabled; OK (second button) goes to
        /// OnClickConfirmOKButton.
        /// </summary>
        public void OpenConfirmPopup()
        {
            Popup popupComponent = _popupTitleL.GetComponent<Popup>();
            popupComponent.height = 628f;
            popupComponent.buttonType = Popup.eButtonType.OK_CANCEL;

            GameObject original = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(CONFIRM_POPUP_PREFAB) as GameObject;
            GameObject innerPopup = setInnerDataOfPopup(popupComponent, original, 0f, 0f, false);

            MemberCardStorageEnterExitConfirm popupScript = innerPopup.GetComponent<MemberCardStorageEnterExitConfirm>();

            EventDelegate closePopup = new EventDelegate(this, "OnClickCloseButton");
            EventDelegate clickOK = new EventDelegate(this, "OnClickConfirmOKButton");
            closePopup.parameters[0].value = popupComponent;
            clickOK.parameters[0].value = popupComponent;
            popupComponent.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, closePopup);
            popupComponent.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, clickOK);
            _popup = popupComponent;

            popupScript.InitGrid();

            TempData.CardStorageTempData instance = SingletonMonoBehaviour<TempData>.instance.cardStorageTempData;
            popupScript.SetCountData(_selectedNum, instance.srcStorageId, instance.dstStorageId);
            // The full 20-slot serial array is passed, zero slots included.
            popupScript.SetSelectionMemberData(_selectedSerialList);

            _popup.Open();
        }

        // ポップアップの中に中身を入れ込む
        private GameObject setInnerDataOfPopup(Popup popup, GameObject basePopup, float posX, float posY, bool sortFlag)
        {
            // The popup's previous content is removed first, so each Popup holds one inner object
            // at a time.
            popup.RemoveChild();
            GameObject popupInner = Instantiate(basePopup);
            popupInner.SetActive(true);
            Vector3 childPosition = popupInner.transform.localPosition;
            // Only x and y are overwritten; z keeps the prefab's value.
            childPosition.x = posX;
            childPosition.y = posY;
            popupInner.transform.localPosition = childPosition;

            // With sortFlag, the content is a MemberPopupSort: sort type 8 columns are built, and
            // its radio buttons are cached and preset from the saved Enter or Exit settings.
            if (sortFlag)
            {
                _baseMemberSortScript = popupInner.GetComponent<MemberPopupSort>();
                _baseMemberSortScript.sortType = 8;
                _baseMemberSortScript.CreatePopupColumn();
                _baseParameterRadioButton = _baseMemberSortScript.GetParameterRadioButton();
                _baseAttributeRadioButton = _baseMemberSortScript.GetAttributeRadioButton();

                var memberSortData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
                if (SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.tmpDataType == TempData.CardStorageTempData.Type.Exit)
                {
                    _baseAttributeRadioButton.Init(memberSortData.sortMemberCardStorageExitListAttribute);
                    _baseParameterRadioButton.Init(memberSortData.sortMemberCardStorageExitListParameter);
                }
                else
                {
                    _baseAttributeRadioButton.Init(memberSortData.sortMemberCardStorageEnterListAttribute);
                    _baseParameterRadioButton.Init(memberSortData.sortMemberCardStorageEnterListParameter);
                }
            }

            popup.AddChild(popupInner, 0f, 0f);
            return popupInner;
        }

        // ソートポップアップがある場合初期化
        public void CreateSortPopup()
        {
            // Cancel is the first button and decide the second, and both receive this popup as
            // their argument.
            _sortPopup = _popupTitleL.GetComponent<Popup>();
            _sortPopup.height = 600f;
            _sortPopup.buttonType = Popup.eButtonType.DECIDE_CANCEL;
            setInnerDataOfPopup(_sortPopup, _baseMemberSortPopup, 0f, 0f, true);

            EventDelegate cancelButton = new EventDelegate(this, "OnClickCancelButton");
            cancelButton.parameters[0].value = _sortPopup;
            _sortPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, cancelButton);

            EventDelegate decideButton = new EventDelegate(this, "OnClickSortDecideButton");
            decideButton.parameters[0].value = _sortPopup;
            _sortPopup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, decideButton);

            // _sortButton is wired to OnClickBaseSortButton and _orderButton to
            // OnClickBaseOrderButton, whatever the local names say; these handlers are added on
            // every call of this method.
            StageButton2D orderButton = _sortButton.GetComponent<StageButton2D>();
            EventDelegate.Add(orderButton.onClick, new EventDelegate.Callback(OnClickBaseSortButton));

            StageButton2D sortButton = _orderButton.GetComponent<StageButton2D>();
            EventDelegate.Add(sortButton.onClick, new EventDelegate.Callback(OnClickBaseOrderButton));
        }

        /// <summary>
        /// Closes the popup and clears the selection if the attribute changed. It then re-sorts
        /// with the radio choices, stores them for the current mode, and recomputes masks and
        /// buttons.
        /// </summary>
        public void OnClickSortDecideButton(Popup popup)
        {
            popup.Close();

            if (_popup != null)
            {
                _popup = null;
            }

            // リスト内容整理
            var memberSortData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
            int attribute = 0;
            if (SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.tmpDataType == TempData.CardStorageTempData.Type.Exit)
            {
                attribute = memberSortData.sortMemberCardStorageExitListAttribute;
            }
            else
            {
                attribute = memberSortData.sortMemberCardStorageEnterListAttribute;
            }

            // The saved attribute is compared before it is overwritten below. Only an attribute
            // change clears the selection; a parameter-only change keeps it.
            if (attribute != _baseAttributeRadioButton.selectIndex)
            {
                //絞りリストとコストリスト間では選択済みのカードをクリアする
                //選択済みのカードをクリアする
                for (int i = 0; i < _selectedNum; i++)
                {
                    _selectedIndexList[i] = 0;
                    _selectedSerialList[i] = 0;
                }
                _selectedNum = 0;
                _memberCardList.SetCircleNum(_selectedSerialList);
                _memberCardList.SetMaskClear();
                ResetText();

                _clearButton.isEnabled = false;
                _decideButton.isEnabled = false;
            }

            MemberSingleton<MemberListManager>.instance.SetSortLabel(_baseSortLabel, _baseParameterRadioButton.selectIndex);

            int serId = SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.srcStorageId;

            if (SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.tmpDataType == TempData.CardStorageTempData.Type.Exit)
            {
                // SortList reads the radio values directly, so storing them afterwards does not
                // affect this sort.
                _memberCardList.SortList(_baseAttributeRadioButton.selectIndex, _baseParameterRadioButton.selectIndex, memberSortData.memberCardStorageExitListOrder, serId);
                memberSortData.sortMemberCardStorageExitListAttribute = _baseAttributeRadioButton.selectIndex;
                memberSortData.sortMemberCardStorageExitListParameter = _baseParameterRadioButton.selectIndex;
            }
            else
            {
                _memberCardList.SortList(_baseAttributeRadioButton.selectIndex, _baseParameterRadioButton.selectIndex, memberSortData.memberCardStorageEnterListOrder, serId);
                memberSortData.sortMemberCardStorageEnterListAttribute = _baseAttributeRadioButton.selectIndex;
                memberSortData.sortMemberCardStorageEnterListParameter = _baseParameterRadioButton.selectIndex;
            }

            // Same rule as CheckMaskMemberCardList: the 20-card limit first, then destination
            // room.
            if (_selectedNum == 20)
            {
                _memberCardList.SetMaskAll(_selectedSerialList);
            }
            else
            {
                CheckDstMax();
            }

            UpdateButtonEnabled();
        }

        //閉じるだけ
        public override void OnClickCloseButton(Popup popup)
        {
            // Any voice still playing is stopped before the popup closes.
            if (SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice())
            {
                SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
            }

            popup.Close();
            if (_detailPopupOnFlag)
            {
                _detailPopupOnFlag = false;
            }
            if (_popup != null)
            {
                _popup = null;
            }
            // Re-enables clear and decide if cards are still selected, which undoes
            // OnClickDecideButton's disabling when the confirm popup is cancelled.
            UpdateButtonEnabled();
        }

        /// <summary>
        /// Closes the sort popup without storing the radio choices; the next CreateSortPopup
        /// presets them again from the saved settings.
        /// </summary>
        public void OnClickCancelButton(Popup popup)
        {
            popup.Close();
            if (_popup != null)
            {
                _popup = null;
            }
            UpdateButtonEnabled();
        }

        // OK
        public void OnClickDecideButton()
        {
            // Buttons stay disabled while the confirm popup is open, and closing it restores them
            // through UpdateButtonEnabled. _confirmFlag is reset so the next OK is accepted.
            _popup = null;

            // 確認ポップアップを出す
            _confirmFlag = false;

            _decideButton.isEnabled = false;
            _clearButton.isEnabled = false;
            OpenConfirmPopup();
        }

        public void OnClickConfirmOKButton(Popup popup)
        {
            // Guards against a second tap starting another change task. _confirmFlag is set to
            // true here and cleared by ClearList or OnClickDecideButton.
            if (_confirmFlag)
            {
                return;
            }
            _confirmFlag = true;

            // Keeps the confirm popup in _popup so CallbackSuccess can close it before showing the
            // result.
            _popup = popup;
            StartCoroutine(StartChangeCardStorageTask());
        }

        // 選択数表示等
        private void SetAfterData()
        {
            // Formats the selected count against 20 with text Idle0195, or Idle0212 at 20; for
            // example, 7 selected passes 7 and 20. The destination label then counts the selection
            // as if it had already moved.
            MasterDataManager instance = SingletonMonoBehaviour<MasterDataManager>.instance;
            string text;

            text = instance.GetStaticText(StaticText.TextId.Idle0195);

            if (_selectedNum >= 20)
            {
                text = instance.GetStaticText(StaticText.TextId.Idle0212);
            }
            _selectedIdolLabel.text = string.Format(text, _selectedNum, 20);

            UpdateDstStorageMemberCountLabel(_selectedNum);
        }

        private void ResetText()
        {
            MasterDataManager instance = SingletonMonoBehaviour<MasterDataManager>.instance;
            string text = instance.GetStaticText(StaticText.TextId.Idle0195);
            // Uses _selectedNum as it stands: callers zero it first, and InitViewing runs this
            // while the count is still 0.
            _selectedIdolLabel.text = string.Format(text, _selectedNum, 20);

            UpdateDstStorageMemberCountLabel(0);
        }

        /// <summary>
        /// Shows destination members plus addCount against capacity, switching to Idle0212 when
        /// full; for example, a storage at 30 of 50 with 7 selected shows 37 and 50. When
        /// GetCardStorage returns null, the user's card limit and owned card count are used, the
        /// same figures CheckDstMax uses for id 0.
        /// </summary>
        private void UpdateDstStorageMemberCountLabel(int addCount = 0)
        {
            int dstStorageId = SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.dstStorageId;
            WorkCardStorage.CardStorage card = SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage.GetCardStorage(dstStorageId);

            MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

            string text = masterDataManager.GetStaticText(StaticText.TextId.Idle0195);

            if (card != null)
            {
                int maxCardNum = card.maxCardNum;
                int memberCount = card.memberCount + addCount;

                if (memberCount >= maxCardNum)
                {
                    text = masterDataManager.GetStaticText(StaticText.TextId.Idle0212);
                }

                _dstStorageMemberCountLabel.text = string.Format(text, memberCount, maxCardNum);
            }
            else
            {
                int maxCardNum = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.cardMaxNum;
                int memberCount = addCount + SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetMemberCount();

                if (memberCount >= maxCardNum)
                {
                    text = masterDataManager.GetStaticText(StaticText.TextId.Idle0212);
                }

                _dstStorageMemberCountLabel.text = string.Format(text, memberCount, maxCardNum);
            }
        }

        /// <summary>
        /// Sends the destination id and the whole serial array, where zero slots mark unused
        /// places; _connecting blocks the OS back key until OpenResultPopup's open callback.
        /// </summary>
        private IEnumerator StartChangeCardStorageTask()
        {
            _connecting = true;

            MemberCardStorageChangeTask instance = new MemberCardStorageChangeTask();
            instance.SetParameter(SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.dstStorageId, _selectedSerialList);
            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(instance, CallbackSuccess, CallbackLoad));
        }

        /// <summary>
        /// Applies each non-zero serial's move to the local storage data, so the labels and
        /// CheckDstMax see the new counts once ClearList runs. If the confirm popup is still held,
        /// the result popup and ClearList wait until it has closed, and its callbacks are removed
        /// before _popup is pointed at the result popup.
        /// </summary>
        private void CallbackSuccess(Cute.NetworkTask.ResultCode resultCode)
        {
            int srcStorageId = SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.srcStorageId;
            int dstStorageId = SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.dstStorageId;
            WorkCardStorage cardStorage = SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage;
            for (int i = 0; i < _selectedSerialList.Length; i++)
            {
                if (_selectedSerialList[i] == 0)
                {
                    continue;
                }

                cardStorage.MovesStorage(srcStorageId, dstStorageId, _selectedSerialList[i]);
            }

            //確認ポップアップを閉じる
            if (_popup != null)
            {
                _popup.SetCallbackFuncAfterClosingPopup(delegate
                {
                    if (_popup != null)
                    {
                        _popup.RemoveAllCallbackFunc();
                    }
                    OpenResultPopup();
                    ClearList();
                });
                _popup.Close();
            }
            else
            {
                OpenResultPopup();
                ClearList();
            }
        }

        private void CallbackLoad(Cute.NetworkTask.ResultCode error)
        {
            //エラー
        }

        /// <summary>
        /// _changingView blocks further OS back presses while the view changes.
        /// </summary>
        public override void OnClickBackButton()
        {
            _changingView = true;
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Member_Card_Storage, false);
        }

        // 画面出力終了前に必ず実行する処理
        public override void PrepareEndView()
        {
			var memberSortData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			// Every sort and order change made on this screen is persisted only by this Save call,
			// which runs before the out-animations start.
			memberSortData.Save();
			_viewRightIn.PlayOutAnimation(true);
            _viewLeftIn.PlayOutAnimation(true);
            SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
        }

        public override void FinishLoadFadeIn()
        {
            // Releases the atlases loaded in FinishLoad, then runs the base fade-in handling.
            SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(_atlasList);
            base.FinishLoadFadeIn();
        }

        private void FinishSceneOutAnime()
        {
            // Called by name from the right view's out-animation callback set in InitViewing.
            ReleaseUnloadResourceList();
        }

        /// <summary>
        /// Resets the selection after a move. It re-sorts with the saved settings, rechecks
        /// capacity against the updated storage counts and clears _confirmFlag so a new OK is
        /// accepted.
        /// </summary>
        private void ClearList()
        {
            for (int i = 0; i < _selectedNum; i++)
            {
                _selectedIndexList[i] = 0;
                _selectedSerialList[i] = 0;
            }
            _selectedNum = 0;
            _memberCardList.SetCircleNum(_selectedSerialList);

            ResetText();

            var memberSortData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
            int serId = SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.srcStorageId;
            if (SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.tmpDataType == TempData.CardStorageTempData.Type.Exit)
            {
                _memberCardList.SortList(memberSortData.sortMemberCardStorageExitListAttribute, memberSortData.sortMemberCardStorageExitListParameter, memberSortData.memberCardStorageExitListOrder, serId);
            }
            else
            {
                _memberCardList.SortList(memberSortData.sortMemberCardStorageEnterListAttribute, memberSortData.sortMemberCardStorageEnterListParameter, memberSortData.memberCardStorageEnterListOrder, serId);
            }

            CheckDstMax();

            _confirmFlag = false;
        }


        // OSの"戻る"キーが押されたときの動作
        public override void OnPushOsBackKey()
        {
            // The key is ignored while a request runs or the view is animating, and otherwise acts
            // only when taps are allowed.
            if (_connecting)
            {
                return;
            }

            if (_changingView)
            {
                return;
            }

            if (_tapOnFlag)
            {
                // The base handling runs first; this class then decides which popup to close.
                base.OnPushOsBackKey();

                // ポップアップが出ていた場合
                if (_popup != null)
                {
                    // 詳細ポップアップが開いていた場合
                    if (_detailPopupOnFlag)
                    {
                        // 閉じるDelegateを呼ぶ
                        base.OnClickCloseButton(_popup);
                    }
                    else
                    {
                        // If a change was already accepted through the confirm OK, the selection
                        // is cleared as well.
                        if (_confirmFlag)
                        {
                            ClearList();
                        }
                        // Button管理
                        UpdateButtonEnabled();

                        // _popup is cleared only after the close completes, and its callbacks are
                        // removed first.
                        _popup.SetCallbackFuncAfterClosingPopup(delegate
                        {
                            if (_popup != null)
                            {
                                _popup.RemoveAllCallbackFunc();
                                _popup = null;
                            }
                        });
                        _popup.Close();
                    }
                }
                // ポップアップが出ていない場合
                else
                {
                    // 戻るDelegateを呼ぶ
                    OnClickBackButton();
                }
            }
        }

        // カードをタップした時の処理
        public override void CallbackOnClickPress(int cardIndex, int serialId)
        {
            // ポップアップが全て閉じている かつ 今画面出力処理中ではない場合
            if (_popupOnOffFlag && _tapOnFlag)
            {
                _tapOnFlag = false;

                // 他のカード押下不可
                if (CallbackSetFlag != null)
                {
                    CallbackSetFlag(false);
                }

                // 詳細ポップアップを出力
                SetDetailPopup(cardIndex, serialId);
            }
        }

        /// <summary>
        /// Scrolling is turned off while the detail popup shows. The current enabled state is
        /// stored in defaultEnabledScrollView first, and the close callback turns scrolling back
        /// on. The callback is registered before base.SetDetailPopup opens the popup.
        /// </summary>
        public override void SetDetailPopup(int cardIndex, int serialId)
        {
            _detailPopup.SetCallbackFuncAfterClosingPopup(delegate
            {
                if (_popup != null)
                {
                    _popup.RemoveAllCallbackFunc();
                }
                // もう一度スクロール可能にする
                SetEnabledScrollView(_memberCardList, true);
            });

            // スクロール不可にする
            _memberCardList.defaultEnabledScrollView = _memberCardList.scrollView.enabled;
            SetEnabledScrollView(_memberCardList, false);

            base.SetDetailPopup(cardIndex, serialId);
        }
    }
}
