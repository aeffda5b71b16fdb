/*
 * Shows the cards of one card storage, the one whose id is in TempData's
 * cardStorageTempData.selectedId, as a sortable list in the member stage scene. Start queues asset
 * bundles, FinishLoad loads UI atlases and sends the storage card list request, and
 * CallbackSuccess fetches missing card thumbnails before InitViewing builds the list, popups and
 * title bar. StartViewProcess then plays the in animation, whose callback lifts the _changingView
 * lock on back input. Sort attribute, parameter and order live in LocalData's
 * memberSortOrderLocalUserData, are applied through MemberCardListLong.SortList and are saved in
 * PrepareEndView. Tap lock, popup and download state (_tapOnFlag, _popup, _downloadManager) come
 * from MemberBase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using System.Linq;

namespace Stage
{
    public class MemberCardStorageList : MemberBase
    {
        /// <summary>
        /// Prefab cloned once per InitViewing call; its clone must carry a MemberCardListLong
        /// component, which InitViewing fetches and uses for every later sort and icon update.
        /// </summary>
        public GameObject CardList;
        [SerializeField]
        private int _xNum = 0;
        [SerializeField]
        private GameObject _viewInOutObject = null;
        [SerializeField]
        private ViewInOutAnime _viewInOutAnime = null;

        /// <summary>
        /// Null until InitViewing runs, so StartViewProcess, the sort and order handlers and
        /// CallbackProtect depend on InitViewing having completed first.
        /// </summary>
        private MemberCardListLong _memberCardList = null;

        private GameObject _cardList = null;

        /// <summary>
        /// Filled in FinishLoad and reused in FinishLoadFadeIn to unload exactly the same atlases.
        /// </summary>
        private List<string> _atlasList = new List<string>();

        private Popup _sortPopup = null;
        private MemberPopupSort _baseMemberSortScript = null;
        /// <summary>
        /// Both radio buttons are reassigned on every CreateSortPopup call from the freshly cloned
        /// sort popup, so they always point at the current popup's controls.
        /// </summary>
        private RadioButton _baseAttributeRadioButton = null;
        private RadioButton _baseParameterRadioButton = null;

        // 左右イン終わるまで操作禁止
        private bool _changingView = true;

        /// <summary>
        /// Initializes the in/out animation, then registers four bundles with
        /// MemberResourceController; RegistLoadResourceList must come after every
        /// AddLoadResourceList call so the whole set is part of the load that StartLoad begins.
        /// </summary>
        void Start()
        {
            _viewInOutAnime.Init(false, true);

            CheckEventUnitOpen();

            // ダウンロード
            MemberResourceController memberResourceController = MemberResourceController.Instance;
            memberResourceController.AddLoadResourceList("room_spine_common.unity3d");
            memberResourceController.AddLoadResourceList("atlas_detail.unity3d");
            memberResourceController.AddLoadResourceList("atlas_cardiconcommon.unity3d");
            memberResourceController.AddLoadResourceList("atlas_member.unity3d");
            memberResourceController.RegistLoadResourceList();

            SceneManager.instance.StartLoad();
        }

        // アセットバンドルロード完了
        public override void FinishLoad()
        {
            // アトラス呼び出し
            _atlasList.Add("Atlas/Member/Member");
            _atlasList.Add("Atlas/Detail/Detail");
            _atlasList.Add("Atlas/CardIconCommon/CardIconCommon");
            // Everything in the callback runs only after all three atlases are loaded, because the
            // popups and list created later draw sprites from them.
            UIAtlasManager.instance.LoadUIAtlasList(_atlasList, () =>
            {
                // アトラスロード後の処理
                //リスト用データ・ポップアップの生成
                SetMemberSortPopup(_viewInOutObject);

                // Turning the object off and on again makes Unity run OnDisable and then OnEnable
                // on this object's components before the card list request starts.
                gameObject.SetActive(false);
                gameObject.SetActive(true);

                StartCoroutine(StartCardStorageCardListTask());
            });
        }

        /// <summary>
        /// Coroutine that sends the card storage list request for the selected storage;
        /// NetworkManager.Connect calls CallbackSuccess on success and CallbackLoad otherwise.
        /// </summary>
        private IEnumerator StartCardStorageCardListTask()
        {
            var cardListTask = new MemberCardStorageCardListTask();
            cardListTask.SetParameter(SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.selectedId);
            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(cardListTask,
                CallbackSuccess,
                CallbackLoad));
        }

        /// <summary>
        /// Works out which card thumbnails are not yet loaded, downloads only those, and then
        /// builds the view; either branch ends by fading the load screen out 0.5 seconds after
        /// InitViewing finishes.
        /// </summary>
        private void CallbackSuccess(NetworkTask.ResultCode resultCode)
        {
            var tempData = SingletonMonoBehaviour<TempData>.instance;
            TempData.MemberTempData memberTempData = tempData.memberTemp;

            // Serial numbers of the cards held in the selected storage, read from the work data
            // the request just refreshed.
            List<int> workCardIndex = SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage.GetCardStorage(tempData.cardStorageTempData.selectedId).memberIndexList;
            var requestList = new List<int>();
            if (_downloadManager != null)
            {
                if (MemberSingleton<MemberTextureManager>.instance != null)
                {
                    // Texture entries whose Texture2D has become null are collected first and
                    // removed afterwards, since removing keys while enumerating the dictionary
                    // would throw; the matching TempData index is dropped too so those cards are
                    // requested again below.
                    var removeList = new List<int>();
                    Dictionary<int, Texture2D> textureDic = MemberSingleton<MemberTextureManager>.instance.textureDic;
                    foreach (var item in textureDic)
                    {
                        if (item.Value == null)
                        {
                            removeList.Add(item.Key);
                        }
                    }

                    for (int i = 0; i < removeList.Count; ++i)
                    {
                        MemberSingleton<MemberTextureManager>.instance.textureDic.Remove(removeList[i]);
                        SingletonMonoBehaviour<TempData>.instance.memberTemp.RemoveIndex(removeList[i]);
                    }
                }

                for (int i = 0; i < workCardIndex.Count; ++i)
                {
                    WorkCardData.CardData cardData = _workCardData.GetCardDataWithSerial(workCardIndex[i]);

                    // Several serials can share one card id; the Contains check requests each id
                    // once, so two copies of card 100123 produce a single entry.
                    if (!requestList.Contains((int)cardData.GetCardId()))
                    {
                        // The same value 6 is passed to SetDownloadAndLoadTextureList below, so
                        // index lookup and texture loading must keep using matching values.
                        int tempDataIndex = _downloadManager.CalcIndex((int)cardData.GetCardId(), 6);    //sm

                        // Only cards whose computed index is not yet marked in memberTempData are
                        // added, so thumbnails already in memory are not fetched again.
                        if (!(bool)memberTempData.CheckIndexList(tempDataIndex))
                        {
                            requestList.Add((int)cardData.GetCardId());
                        }
                    }
                }
            }

            if (requestList.Count > 0)
            {
                var loadResourceList = new List<string>();
                for (int i = 0; i < requestList.Count; ++i)
                {
                    // D6 pads the id to six digits: card id 123 becomes "card_000123_sm.unity3d".
                    string fileName = string.Format("card_{0:D6}_sm.unity3d", requestList[i]);
                    loadResourceList.Add(fileName);
                }

                // Bundles are downloaded first, then the textures are loaded from them, and only
                // then is the list built, so the first drawn plates can find their thumbnails.
                StartCoroutine(ResourcesManager.instance.DownloadAssetGroupWithLoadAsset(loadResourceList, () =>
                {
                    _downloadManager.SetDownloadAndLoadTextureList(requestList, () =>
                    {
                        InitViewing(() =>
                        {
                            NGUISurpport.Timer(this, 0.5f, SceneManager.instance.StartLoadFadeOut);
                        });
                    }, 6);
                }, true));
            }
            else
            {
                InitViewing(() =>
                {
                    NGUISurpport.Timer(this, 0.5f, SceneManager.instance.StartLoadFadeOut);
                });
            }
        }

        private void CallbackLoad(NetworkTask.ResultCode error)
        {
        }

        // 画面の初期化に必要なことをやる
        public override void StartViewProcess()
        {
            //ソート初期化値のラベル作成
            MemberSingleton<MemberListManager>.instance.SetSortLabel(_baseSortLabel, _baseParameterRadioButton.selectIndex);

            // NGUI resolves the target by method name string, so renaming CallbackRightIn breaks
            // the in-animation callback without a compile error.
            EventDelegate eventDelegate = new EventDelegate(this, "CallbackRightIn");
            _viewInOutAnime.SetInCallBack(eventDelegate);
            _viewInOutAnime.PlayInAnimation(true);

            SceneManager.instance.PlayTitleBarSceneInAnimation();

            LocalData.MemberSortOrderData memberSortOrderLocalUserData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
            SetBaseOrderLabel(memberSortOrderLocalUserData.memberCardStorageListOrder);

            _memberCardList.wrapScrollManager.ResetPlatePosition();
        }

        // 左右インが終わったことを知らせるデリゲートに登録するメソッド
        public void CallbackRightIn()
        {
            _changingView = false;
        }

        /// <summary>
        /// Builds the card list under _viewInOutObject, sets the title bar, creates the detail and
        /// sort popups, applies the stored sort, and then invokes callback if it is not null.
        /// </summary>
        public void InitViewing(System.Action callback)
        {
            _sortButton.SetActive(true);
            _orderButton.SetActive(true);

            // カードリストのキャラクター描画を生成
            _cardList = Instantiate(CardList);
            // Setting parent keeps the clone's world transform, so local position and scale are
            // reset afterwards to sit exactly at the parent's origin at unit scale.
            _cardList.transform.parent = _viewInOutObject.transform;
            _cardList.transform.localPosition = Vector3.zero;
            _cardList.transform.localScale = Vector3.one;

            MemberSingleton<MemberListManager>.instance.listType = 10;
            MemberSingleton<MemberListManager>.instance.SetResetSetting();
            _memberCardList = _cardList.GetComponent<MemberCardListLong>();
            _memberCardList.CallbackOnPress = this.CallbackOnClickPress;
            _memberCardList.CallbackSerial = CallbackOnClick;
            _memberCardList.SetCardDownLoadManager(_downloadManager);

            int storageNumber = SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.selectedId;
            _memberCardList.CreateCardDataList(this._xNum, storageNumber);

            WorkCardStorage.CardStorage workCardStorage = SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage.GetCardStorage(storageNumber);

            // A storage found in the work data supplies its own name as the title; otherwise a
            // fixed static text is shown.
            if (workCardStorage != null)
            {
                SceneManager.instance.SetTitleBarTitle(workCardStorage.name);
            }
            else
            {
                SceneManager.instance.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0007));
            }

            SceneManager.instance.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0023));

            // ポップアップ生成
            CreatePopup();

            // Protect toggles made in the idol popup are forwarded to CallbackProtect so the
            // list's protect icon follows them.
            _memberPopupIdolScript.CallbackProtect = this.CallbackProtect;

            CreateSortPopup();

            // CreateSortPopupのあと
            MemberSingleton<MemberListManager>.instance.listType = 10;
            MemberSingleton<MemberListManager>.instance.SetResetSetting();
            LocalData.MemberSortOrderData memberSortOrderLocalUserData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
            MemberSingleton<MemberListManager>.instance.SetSortLabel(_baseSortLabel, memberSortOrderLocalUserData.sortMemberListParameter);
            // The list is first sorted with the stored attribute, parameter and order for card
            // storage lists, so the view opens in the last saved arrangement.
            _memberCardList.SortList(memberSortOrderLocalUserData.sortMemberCardStorageListAttribute, memberSortOrderLocalUserData.sortMemberCardStorageListParameter, memberSortOrderLocalUserData.memberCardStorageListOrder, workCardStorage.id);

            // Name-based delegate like the in callback; FinishSceneOutAnime releases resources
            // when the out animation ends.
            EventDelegate onFinished = new EventDelegate(this, "FinishSceneOutAnime");
            _viewInOutAnime.SetOutCallBack(onFinished);

            //オーダーラベル
            _baseOrderLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0040);

            if (callback != null)
            {
                callback();
            }
        }

        private void CallbackOnClick(int cardIndex, int serialId)
        {
            CallbackOnClickPress(cardIndex, serialId);
        }

        /// <summary>
        /// Rebuilds the sort popup on each open, so its radio buttons start from the stored sort
        /// values rather than from any choice cancelled earlier; taps stay locked for
        /// ORDER_TAP_WAIT seconds.
        /// </summary>
        public void OnClickBaseSortButton()
        {
            if (_tapOnFlag)
            {
                _tapOnFlag = false;

                CreateSortPopup();

                _sortPopup.Open();
                _popup = _sortPopup;

                NGUISurpport.Timer(this, ORDER_TAP_WAIT, SetTapOn);
            }
        }

        /// <summary>
        /// Toggles the order value between 1 and 2 and re-sorts at once: a stored 1 becomes 2, and
        /// any other value, including 0, becomes 1.
        /// </summary>
        public void OnClickBaseOrderButton()
        {
            int storageNumber = SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.selectedId;
            WorkCardStorage.CardStorage workCardStorage = SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage.GetCardStorage(storageNumber);

            LocalData.MemberSortOrderData memberSortOrderLocalUserData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;

            // Taps are locked for ORDER_TAP_WAIT seconds after each toggle, so rapid presses
            // cannot flip the order several times in a row.
            if (_tapOnFlag)
            {
                _tapOnFlag = false;

                if (memberSortOrderLocalUserData.memberCardStorageListOrder == 1)
                {
                    memberSortOrderLocalUserData.memberCardStorageListOrder = 2;
                }
                else
                {
                    memberSortOrderLocalUserData.memberCardStorageListOrder = 1;
                }

                SetBaseOrderLabel(memberSortOrderLocalUserData.memberCardStorageListOrder);
                _memberCardList.SortList(memberSortOrderLocalUserData.sortMemberCardStorageListAttribute, memberSortOrderLocalUserData.sortMemberCardStorageListParameter, memberSortOrderLocalUserData.memberCardStorageListOrder, workCardStorage.id);

                NGUISurpport.Timer(this, ORDER_TAP_WAIT, SetTapOn);
            }
        }

        /// <summary>
        /// Order 1 shows Common0040; every other value shows Common0039.
        /// </summary>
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
        /// Replaces the popup's content with a fresh active clone of basePopup at (posX, posY),
        /// keeping its z. With sortFlag set, it also configures the clone as a sort popup and loads
        /// the stored attribute and parameter into its radio buttons.
        /// </summary>
        private GameObject setInnerDataOfPopup(Popup popup, GameObject basePopup, float posX, float posY, bool sortFlag)
        {
            // Old content is removed first so repeated calls do not stack several popup bodies.
            popup.RemoveChild();

            GameObject popupObj = Instantiate(basePopup);
            popupObj.SetActive(true);

            Vector3 localPos = popupObj.transform.localPosition;
            localPos.x = posX;
            localPos.y = posY;
            popupObj.transform.localPosition = localPos;

            if (sortFlag)
            {
                _baseMemberSortScript = popupObj.GetComponent<MemberPopupSort>();
                _baseMemberSortScript.sortType = 7;
                _baseMemberSortScript.CreatePopupColumn();

                _baseParameterRadioButton = _baseMemberSortScript.GetParameterRadioButton();
                _baseAttributeRadioButton = _baseMemberSortScript.GetAttributeRadioButton();

                LocalData.MemberSortOrderData memberSortOrderLocalUserData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
                _baseAttributeRadioButton.Init(memberSortOrderLocalUserData.sortMemberCardStorageListAttribute);
                _baseParameterRadioButton.Init(memberSortOrderLocalUserData.sortMemberCardStorageListParameter);
            }

            popup.AddChild(popupObj, 0, 0);
            return popupObj;
        }

        // ソートポップアップ生成
        public void CreateSortPopup()
        {
            // The sort popup reuses the Popup on _popupTitleL, so its height, button type and
            // callbacks are reset on every call.
            _sortPopup = _popupTitleL.GetComponent<Popup>();
            _sortPopup.height = 600;
            _sortPopup.buttonType = Popup.eButtonType.DECIDE_CANCEL;

            setInnerDataOfPopup(_sortPopup, _baseMemberSortPopup, 0, 0, true);

            //CallbackFunc再登録
            EventDelegate onClickCancel = new EventDelegate(this, "OnClickCancelButton");
            // The first parameter of each handler receives this popup, matching the Popup argument
            // of OnClickCancelButton and OnClickSortDecideButton.
            onClickCancel.parameters[0].value = _sortPopup;
            _sortPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, onClickCancel);

            EventDelegate onClickDecide = new EventDelegate(this, "OnClickSortDecideButton");
            onClickDecide.parameters[0].value = _sortPopup;
            _sortPopup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, onClickDecide);

            LocalData.MemberSortOrderData memberSortOrderLocalUserData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
            MemberSingleton<MemberListManager>.instance.SetSortLabel(_baseSortLabel, memberSortOrderLocalUserData.sortMemberCardStorageListParameter);

            StageButton2D button = _sortButton.GetComponent<StageButton2D>();
            // Wires the sort and order buttons; CreateSortPopup runs both from InitViewing and
            // from OnClickBaseSortButton.
            EventDelegate.Add(button.onClick, new EventDelegate.Callback(this.OnClickBaseSortButton));

            StageButton2D orderButton = _orderButton.GetComponent<StageButton2D>();
            EventDelegate.Add(orderButton.onClick, new EventDelegate.Callback(this.OnClickBaseOrderButton));
        }

        /// <summary>
        /// Applies the radio selections, keeping the current order, and only then writes them to
        /// local data; they reach storage when PrepareEndView calls Save.
        /// </summary>
        public void OnClickSortDecideButton(Popup popup)
        {
            int storageNumber = SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.selectedId;
            WorkCardStorage.CardStorage workCardStorage = SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage.GetCardStorage(storageNumber);

            popup.Close();
            _popup = null;

            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1, false);

            MemberSingleton<MemberListManager>.instance.SetSortLabel(_baseSortLabel, _baseParameterRadioButton.selectIndex);

            LocalData.MemberSortOrderData memberSortOrderLocalUserData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;

            _memberCardList.SortList(_baseAttributeRadioButton.selectIndex, _baseParameterRadioButton.selectIndex, memberSortOrderLocalUserData.memberCardStorageListOrder, workCardStorage.id);
            memberSortOrderLocalUserData.sortMemberCardStorageListAttribute = _baseAttributeRadioButton.selectIndex;
            memberSortOrderLocalUserData.sortMemberCardStorageListParameter = _baseParameterRadioButton.selectIndex;
        }

        /// <summary>
        /// Leaves local sort data untouched, so the next CreateSortPopup restores the previous
        /// selection in the radio buttons.
        /// </summary>
        public void OnClickCancelButton(Popup popup)
        {
            _popup = null;
            popup.Close();
        }

        // 戻るボタンを押したら呼ばれるメソッド
        public override void OnClickBackButton()
        {
            // インアウトアニメーション中は操作不可
            if (_changingView)
            {
                return;
            }
            if (_tapOnFlag)
            {
                // The lock is set only when the view really changes, so a back press made while
                // taps are blocked leaves later back presses working.
                _changingView = true;
                // dataFlag is set in member temp data before switching back to the storage view.
                TempData.MemberTempData memberTempData = SingletonMonoBehaviour<TempData>.instance.memberTemp;
                memberTempData.dataFlag = true;
                SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Member_Card_Storage, false);
            }
        }

        /// <summary>
        /// Saves the sort and order choices made in this view, then starts the out animations for
        /// the view and title bar.
        /// </summary>
        public override void PrepareEndView()
        {
            LocalData.MemberSortOrderData memberSortOrderLocalUserData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;

            // カードソート情報を保存する
            memberSortOrderLocalUserData.Save();

            _viewInOutAnime.PlayOutAnimation(true);
            SceneManager.instance.PlayTitleBarSceneOutAnimation();
        }

        /// <summary>
        /// Unloads the atlases listed in FinishLoad before the base fade-in handling runs.
        /// </summary>
        public override void FinishLoadFadeIn()
        {
            //アトラス消す
            UIAtlasManager.instance.UnLoadUIAtlasList(_atlasList);

            //ロード画面フェードイン
            base.FinishLoadFadeIn();
        }

        /// <summary>
        /// Runs when the out animation ends, through the delegate set in InitViewing.
        /// </summary>
        private void FinishSceneOutAnime()
        {
            ReleaseUnloadResourceList();
        }

        /// <summary>
        /// Handles the OS back key only while taps are allowed: it closes an open popup first (the
        /// detail popup through OnClickCloseButton), and with no popup open it follows the
        /// on-screen back button path.
        /// </summary>
        public override void OnPushOsBackKey()
        {
            if (_tapOnFlag)
            {
                base.OnPushOsBackKey();
                if (_popup != null)
                {
                    if (_detailPopupOnFlag)
                    {
                        OnClickCloseButton(_popup);
                    }
                    else
                    {
                        _popup.Close();
                        _popup = null;
                    }
                }
                else
                {
                    OnClickBackButton();
                }
            }
        }

        /// <summary>
        /// Updates the protect icon of the plate with this serial to match flag.
        /// </summary>
        public void CallbackProtect(int serialId, bool flag)
        {
            _memberCardList.SetProtectIcon(serialId, flag, false);
        }

        // カードをクリックしたときにポップアップを出す
        public override void CallbackOnClickPress(int cardIndex, int serialId)
        {
            // Opens a detail only when popups are enabled and taps are free; the tap lock is taken
            // immediately so a second press cannot open another popup.
            if (_popupOnOffFlag && _tapOnFlag)
            {
                _tapOnFlag = false;

                if (CallbackSetFlag != null)
                {
                    CallbackSetFlag(false);
                }

                SetDetailPopup(cardIndex, serialId);
            }
        }

        /// <summary>
        /// Stores the scroll view's current enabled state in defaultEnabledScrollView and disables
        /// scrolling while the detail popup is open; the after-close callback re-enables it. The
        /// callback is registered before base.SetDetailPopup opens the popup.
        /// </summary>
        public override void SetDetailPopup(int cardIndex, int serialId)
        {
            _detailPopup.SetCallbackFuncAfterClosingPopup(() =>
            {
                SetEnabledScrollView(_memberCardList, true);
            });

            _memberCardList.defaultEnabledScrollView = _memberCardList.scrollView.enabled;
            SetEnabledScrollView(_memberCardList, false);

            base.SetDetailPopup(cardIndex, serialId);
        }
    }
}
