/*
 * Runs the costume shop screen and its list plates. Start builds the layout and tab switch, then
 * requests the shop list from the server. On success LoadDresData collects dress entries from
 * master data, preloads their thumbnails and filters them by the current tab into the wrap scroll
 * list, whose plates are filled by DressShopPlate. Plate taps lead to confirm, detail or shortage
 * popups, each opened only after its assets load. Buying runs a second request whose success
 * refreshes jewels and the list and then shows a result popup. The _isConnect and _isTutorial
 * flags block the back button while a request or the first-time tutorial is in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage {
	/// <summary>
	///     衣装ショップ画面コントローラー.
	///     このクラスを実装している場合、適当な画面を作成した際にAddComponentしてください
	///     Object階層構成と各インスタンスへの参照設定も実施してください
	/// </summary>
	public class DressShopPanel : ViewBaseWithInOut {
        [SerializeField]
        private GameObject _buyObj;

        [SerializeField]
        private UILabel _noListLabel;

        [SerializeField]
        private WrapScrollManager _wrapScrollManager;

        [SerializeField]
        private UIScrollView _scrollView;

        [SerializeField]
        private GameObject _plateBg;

        [SerializeField]
        private DressShopPopupManager _popupManager;

        [SerializeField]
        private GameObject _JewelObj;

        [SerializeField]
        private SwitchButton _switchButton;

        [SerializeField]
        private UILabel _labelUserJewel;

        [SerializeField]
        private GameObject _prefabTutorialTextureManager;

        /// <summary>
        /// Created only on the first visit, when StartViewProcess instantiates
        /// _prefabTutorialTextureManager as a child of this object.
        /// </summary>
        private TutorialTextureManager _tutorialTextureManager;

        /// <summary>
        /// Starts as None and is replaced in InitLayout before any filtering runs. ResetScrollView
        /// filters by this value, so it must be set before the list is rebuilt.
        /// </summary>
        private DressShopDefine.eTabId _currentTabType = DressShopDefine.eTabId.None;

        /// <summary>
        /// Every asset group name requested by this screen. The load methods check it to avoid
        /// requesting the same name twice, StartApi clears it, and FinishLoadFadeIn passes it to
        /// RemoveAssetGroup.
        /// </summary>
        private List<string> _assetList = new List<string>();
        private SceneManager _sceneManager;
        private MasterDataManager _masterDataManager;
        private WorkDataManager _workDataManager;

        /// <summary>
        /// All dress entries with a non-zero id taken from master data. It is rebuilt on each
        /// successful list request and is the source that ResetScrollView filters.
        /// </summary>
        private List<WorkDressData.DressData> _dressList;

        /// <summary>
        /// The subset of _dressList shown under the current tab. SetPlateData indexes it by plate
        /// number, so its count must match what RecreateScrollView was given.
        /// </summary>
        private List<WorkDressData.DressData> _filterdDressList;

        /// <summary>
        /// Set when a plate's confirm tap is handled and read later by CallbackSuccessBuyDress to
        /// fill the result popup.
        /// </summary>
        private WorkDressData.DressData _selectDressData;
        private LocalData _localData;

        /// <summary>
        /// True while the first-time tutorial is loading or open. OnClickBackButton ignores taps
        /// while it is set.
        /// </summary>
        private bool _isTutorial = false;
        /// <summary>
        /// True from the start of a network request until one of its result callbacks runs.
        /// OnClickBackButton ignores taps while it is set.
        /// </summary>
        private bool _isConnect = false;
        /// <summary>
        /// Run once after the first list load finishes. FinishLoad sets it to null, so any later
        /// list load skips it.
        /// </summary>
        private Action _AfterDataLoadCallback = null;

        private void Start() {
            // Init runs before the manager singletons are cached, so nothing in it can use these
            // fields.
            Init();
            this._sceneManager = SceneManager.instance;
            this._masterDataManager = MasterDataManager.instance;
            this._workDataManager = WorkDataManager.instance;
            this._localData = LocalData.instance;
            this._filterdDressList = new List<WorkDressData.DressData>();

            // Registered before InitDressList starts the request whose success path ends in
            // StartLoad.
            SceneManager.instance.AddLoadResource("atlas_dressshop.unity3d");
            this.InitLayout();
            this.InitDressList();
        }

        /// <summary>
        /// レイアウトの初期化
        /// </summary>
        private void InitLayout() {
            // 受け継いだタブインデックス
            this._currentTabType = SceneManager.instance.GetPrevViewId() == StageSceneDefine.eViewId.Member_Edit ?
                DressShopDefine.eTabId.Purchased : DressShopDefine.eTabId.NotPurchased;
            // The switch button index is the eTabId cast to int, so the button order must match
            // the enum values. Coming from Member_Edit opens the Purchased tab; any other previous
            // view opens NotPurchased.
            this._switchButton.defaultActiveIndex = SceneManager.instance.GetPrevViewId() == StageSceneDefine.eViewId.Member_Edit ?
                (int)DressShopDefine.eTabId.Purchased :
                (int)DressShopDefine.eTabId.NotPurchased;

            this._sceneManager.SetLengthType(TitleBar.eLengthType.Short);
            this._sceneManager.SetTitleBarTitle(this._masterDataManager.GetStaticText(StaticText.TextId.DressShop001));
            this._sceneManager.SetTitleBarExplain(this._masterDataManager.GetStaticText(StaticText.TextId.DressShop002));

            this._buyObj.SetActive(true);
            this._JewelObj.SetActive(true);

            this.UpdateUserJewel();
        }

        /// <summary>
        /// タブ切り替えコンポーネントの初期化
        /// </summary>
        private void InitSwitchButton() {
            // Setup is skipped without a switch button, but InitLayout has already written
            // defaultActiveIndex on it.
            if (this._switchButton == null) {
                return;
            }

            this._switchButton.SetText((int)DressShopDefine.eTabId.NotPurchased,
                this._masterDataManager.GetStaticText(StaticText.TextId.DressShop005));
            this._switchButton.SetText((int)DressShopDefine.eTabId.Purchased,
                this._masterDataManager.GetStaticText(StaticText.TextId.DressShop006));
            // Init runs after both labels are set and before the callbacks are attached.
            this._switchButton.Init();

            // One callback per tab, two in all. Each passes its loop index as the int argument of
            // OnClickSwitchButton.
            for (int i = 0; i < 2; ++i) {
                // NGUI's EventDelegate finds the method by this string, so renaming
                // OnClickSwitchButton or changing its single int parameter breaks the binding.
                // parameters[0] exists because the target takes one argument.
                EventDelegate callback = new EventDelegate(this, "OnClickSwitchButton");
                callback.parameters[0].value = i;

                this._switchButton.SetCallbackFunc(i, callback);
            }
        }

        /// <summary>
        /// 衣装リストの初期化
        /// </summary>
        private void InitDressList() {
            // The list starts with zero items and gets its real count later from ResetScrollView.
            // InitPlate and SetPlateData are the wrap list's create and fill callbacks.
            this.InitSwitchButton();

            // スクロールリスト初期化
            this._wrapScrollManager.CreateList(0,
                this.InitPlate, this.SetPlateData);

            // The callback is stored before the request starts, so LoadDresData can call StartLoad
            // once the list is ready.
            this.SetCallbackAfterDataLoad(this._sceneManager.StartLoad);
            this.StartCoroutine(this.StartApi());
        }


        #region PlateCallbackMethod

        /// <summary>
        ///     プレート初期化時のコールバック
        /// </summary>
        /// <param name="obj"></param>
        private void InitPlate(GameObject obj) {
            // Binds the plate's drag area to this screen's scroll view so that dragging a plate
            // scrolls the list.
            DressShopPlate menuPlate = obj.GetComponent<DressShopPlate>();
            menuPlate.Init(_scrollView);
        }

        /// <summary>
        ///     プレート詳細表示時のコールバック
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="index"></param>
        private void SetPlateData(GameObject obj, int index) {
            // プレートの表示
            DressShopPlate menuPlate = obj.GetComponent<DressShopPlate>();
            // The index comes from the wrap list and counts into the filtered list, not the full
            // dress list.
            WorkDressData.DressData dressData = this._filterdDressList[index];

            // Whether the dress is bought is read per plate each time it is filled. After a
            // purchase, redrawing the plate switches its buttons.
            menuPlate.SetDressData(dressData, DressShopUtil.IsDressAlreadyBought(dressData.GetDressId()));
            menuPlate.CallbackConfirmButton = this.OnClickConfirmButton;
            menuPlate.CallbackDetailButton = this.OnClickDetailButton;
            menuPlate.CallbackIdolEditButton = this.OnClickIdolEditButton;
        }

        #endregion

        /// <summary>
        /// API後データ読み込みが終わった時のコールバックセット
        /// </summary>
        /// <param name="callback">コールバック</param>
        private void SetCallbackAfterDataLoad(Action callback) {
            // Any earlier callback is replaced, so at most one action waits for the data load.
            this._AfterDataLoadCallback = null;
            this._AfterDataLoadCallback = callback;
        }

        #region DataInit

        /// <summary>
        /// データ読み込み
        /// </summary>
        private void LoadDresData(Cute.NetworkTask.ResultCode result) {
            // Runs as the success callback of the list request, so the request is over once we get
            // here.
            this._isConnect = false;

            if (this._dressList == null) {
                this._dressList = new List<WorkDressData.DressData>();
            }

            // Clearing first means a repeated load never appends duplicates to the earlier list.
            this._dressList.Clear();
            // マスターデータの取得
            Dictionary<int, MasterExchangeShopItem.ExchangeShopItem> dressDic =
                MasterDataManager.instance.masterExchangeShopItem.GetDressDic();

            foreach (MasterExchangeShopItem.ExchangeShopItem dressItem in dressDic.Values) {
                WorkDressData.DressData dressData = new WorkDressData.DressData((int)dressItem.getId);

                // Shop items whose DressData reports id 0 are left out of the list.
                if (dressData.GetDressId() != 0) {
                    this._dressList.Add(new WorkDressData.DressData((int)dressItem.getId));
                }
            }

            // プリロードが終わった段階でリスト初期化
            AddPreLoadResources(() => {
                // The scroll view is rebuilt only after every thumbnail has loaded, because plates
                // load their thumbnail textures as soon as they are filled.
                ResetScrollView(() => {
                    // Only the first load reaches this block, because FinishLoad clears the
                    // callback. The forced switch to Purchased therefore happens once, after
                    // StartLoad.
                    if (this._AfterDataLoadCallback != null) {
                        this._AfterDataLoadCallback();

                        // 衣装編集から遷移してきたなら購入済みタブ
                        if (SceneManager.instance.GetPrevViewId() == StageSceneDefine.eViewId.Member_Edit) {
                            this.OnClickSwitchButton((int)DressShopDefine.eTabId.Purchased);
                        }
                    }

                    // Switching on and then off leaves the background hidden but fires its enable
                    // and disable handlers once.
                    this._plateBg.SetActive(true);
                    this._plateBg.SetActive(false);
                });
            });
        }

        /// <summary>
        /// スクロールビュー再作成
        /// </summary>
        /// <param name="callback">終了コールバック</param>
        private void ResetScrollView(Action callback = null) {
            // Both lists are passed by ref, and DressShopUtil fills the filtered list from the
            // full list for the given tab.
            DressShopUtil.FilterDressListByTabId(this._currentTabType, ref this._dressList, ref this._filterdDressList);
            // Called after filtering because the label's visibility depends on the new filtered
            // count.
            this.UpdateNoListLabel();

            // The filtered count sets the number of plates, and SetPlateData indexes the same
            // list. The callback is passed on to RecreateScrollView.
            this._wrapScrollManager.RecreateScrollView(this._filterdDressList.Count, true, callback, false);
        }

        /// <summary>
        /// 該当なしラベル表示の更新
        /// </summary>
        private void UpdateNoListLabel() {
            // Shown only when the current tab has no dresses; a None tab leaves the label text
            // unchanged.
            this._noListLabel.gameObject.SetActive(this._filterdDressList.Count <= 0);

            if (this._currentTabType == DressShopDefine.eTabId.NotPurchased) {
                this._noListLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.DressShop003);
            } else if (this._currentTabType == DressShopDefine.eTabId.Purchased) {
                this._noListLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.DressShop004);
            }
        }

        /// <summary>
        /// 衣装アイコンのロードリソース追加
        /// </summary>
        /// <param name="callback">ロード終了後のコールバック</param>
        /// <param name="dressId">衣装ID</param>
        private void AddDressIconResource(Action callback, int dressId) {
            // The same load pattern appears in the three resource methods below: names not yet in
            // _assetList are added and downloaded as one group. The callback runs once, after the
            // download, or at once when nothing new is needed.
            List<string> resourceList = new List<string>();
            WorkDressData.DressData dressData = new WorkDressData.DressData(dressId);

            if (dressData.GetDressId() != 0) {
                // D3 pads to at least three digits: id 7 gives "dressselect_007.unity3d", and id
                // 1234 stays "dressselect_1234.unity3d".
                string assetName = string.Format("dressselect_{0:D3}.unity3d", dressData.GetDressId());

                // Once a name is recorded, later taps on the same dress skip the download and open
                // the popup at once.
                if (!this._assetList.Contains(assetName)) {
                    this._assetList.Add(assetName);
                    resourceList.Add(assetName);
                }
            }

            if (resourceList.Count > 0) {
                StartCoroutine(ResourcesManager.instance.DownloadAssetGroupWithLoadAsset(resourceList, () => {
                    if (callback != null) {
                        callback();
                    }
                }, true, false));
            } else if (callback != null) {
                callback();
            }
        }

        /// <summary>
        /// Loads the detail picture of one dress plus the icon of every character it targets, then
        /// runs the callback.
        /// </summary>
        private void AddDressDetailResource(Action callback, int dressId) {
            List<string> resourceList = new List<string>();
            WorkDressData.DressData dressData = new WorkDressData.DressData(dressId);

            if (dressData.GetDressId() != 0) {
                // 衣装絵
                string assetName = string.Format("dressshop_detail_{0}.unity3d", dressData.GetDressId());

                if (!this._assetList.Contains(assetName)) {
                    this._assetList.Add(assetName);
                    resourceList.Add(assetName);
                }

                // 対象キャラアイコン
                MasterDressTarget.DressTarget data = MasterDataManager.instance.masterDressTarget.dictionary[dressData.GetDressId()];
                for (int i = 0; i < data.targetCharacterList.Count; i++) {
                    int characterId = data.targetCharacterList[i];
                    // Id 12 gives "chara_icon_012.unity3d". Icons already requested by an earlier
                    // dress are not fetched again.
                    string charaIconAssetName = string.Format("chara_icon_{0:D3}.unity3d", characterId);
                    if (!this._assetList.Contains(charaIconAssetName)) {
                        this._assetList.Add(charaIconAssetName);
                        resourceList.Add(charaIconAssetName);
                    }
                }
            }

            if (resourceList.Count > 0) {
                StartCoroutine(ResourcesManager.instance.DownloadAssetGroupWithLoadAsset(resourceList, () => {
                    if (callback != null) {
                        callback();
                    }
                }, true, false));
            } else if (callback != null) {
                callback();
            }
        }

        /// <summary>
        /// プリロードするリソースを追加
        /// </summary>
        private void AddPreLoadResources(Action callback) {
            // Preloads the thumbnail of every shop dress, not just the current tab, so that
            // switching tabs needs no further download.
            List<string> resourceList = new List<string>();
            Dictionary<int, MasterExchangeShopItem.ExchangeShopItem> dressDic =
                MasterDataManager.instance.masterExchangeShopItem.GetDressDic();

            foreach (MasterExchangeShopItem.ExchangeShopItem dressItem in dressDic.Values) {
                WorkDressData.DressData dressData = new WorkDressData.DressData((int)dressItem.getId);

                if (dressData.GetDressId() != 0) {
                    // Id 7 gives "dressshop_thumbnail_7.unity3d".
                    string assetName = string.Format("dressshop_thumbnail_{0}.unity3d", dressData.GetDressId());

                    if (!this._assetList.Contains(assetName)) {
                        this._assetList.Add(assetName);
                        resourceList.Add(assetName);
                    }
                }
            }

            if (resourceList.Count > 0) {
                StartCoroutine(ResourcesManager.instance.DownloadAssetGroupWithLoadAsset(resourceList, () => {
                    if (callback != null) {
                        callback();
                    }
                }, true, false));
            } else if (callback != null) {
                callback();
            }
        }

        #endregion

        #region ButtonDelegate

        /// <summary>
        ///     タブ切り替えボタンを押したときのコールバック
        /// </summary>
        private void OnClickSwitchButton(int index) {
            // The index is cast straight to eTabId. An index that matches neither tab leaves the
            // current tab unchanged, but the list is still rebuilt.
            switch ((DressShopDefine.eTabId)index) {
                case DressShopDefine.eTabId.NotPurchased:
                this._currentTabType = DressShopDefine.eTabId.NotPurchased;
                break;
                case DressShopDefine.eTabId.Purchased:
                this._currentTabType = DressShopDefine.eTabId.Purchased;
                break;
                default:
                break;
            }

            // After the rebuild, each object is switched off and on again, which fires its disable
            // and enable handlers.
            this.ResetScrollView(() => {
                this._scrollView.gameObject.SetActive(false);
                this._scrollView.gameObject.SetActive(true);
                this._wrapScrollManager.gameObject.SetActive(false);
                this._wrapScrollManager.gameObject.SetActive(true);
            });
        }

        /// <summary>
        /// ユーザージュエルの表示更新
        /// </summary>
        private void UpdateUserJewel() {
            // ユーザー情報取得
            WorkUserData.UserData userData = this._workDataManager.userData.userData;
            // The static text receives the free jewel count as argument 0 and the purchased count
            // as argument 1.
            string text = this._masterDataManager.GetStaticText(StaticText.TextId.DressShop034);
            this._labelUserJewel.text = string.Format(text, userData.jewelFree, userData.jewelPurchase);
            // Also refreshes the scene's shared jewel display.
            SceneManager.instance.UpdateDispJewel();
        }

        /// <summary>
        /// 衣装決定ボタンタップ時
        /// </summary>
        /// <param name="dressData">衣装データ</param>
        public void OnClickConfirmButton(WorkDressData.DressData dressData) {
            if (dressData != null) {
                // Stored for the result popup. Only the most recent confirm tap is kept.
                this._selectDressData = dressData;

                MasterExchangeShopItem.ExchangeShopItem data = DressShopUtil.GetDressItemData(this._selectDressData.GetDressId());
                WorkUserData.UserData userData = this._workDataManager.userData.userData;
                int userJewelCount = 0;

                // 所持ジュエル数を取得
                switch (data.costType) {
                    case MasterDefine.eCostType.JEWEL_PURCHASE:
                    userJewelCount = userData.jewelPurchase;
                    break;
                    case MasterDefine.eCostType.JEWEL_FREE:
                    userJewelCount = userData.jewelFree;
                    break;
                    // こっちに来ることはないはず
                    case MasterDefine.eCostType.JEWEL:
                    default:
                    // Plain JEWEL and any other cost type compare against GetJewelCount.
                    userJewelCount = userData.GetJewelCount();
                    break;
                }

                // Having exactly the needed amount counts as enough. For example, with a cost of
                // 50 and a balance of 50, the confirm popup opens; with a balance of 49, the
                // shortage popup opens. Either popup opens only after the dress icon has loaded.
                if (userJewelCount >= DressShopUtil.GetNecessaryJewel(dressData.GetDressId())) {
                    AddDressIconResource(() => {
                        this._popupManager.confirm.SetDressData(dressData);
                        this._popupManager.Open(DressShopPopupManager.ePopupType.Confirm);
                    }, dressData.GetDressId());
                } else {
                    AddDressIconResource(() => {
                        this._popupManager.jewelShortage.SetDressData(dressData);
                        this._popupManager.Open(DressShopPopupManager.ePopupType.JewelShortage);
                    }, dressData.GetDressId());
                }
            }
        }

        /// <summary>
        /// ジュエルボタンタップ時
        /// </summary>
        public void OnClickBuyJewelButton() {
            this._popupManager.ClosePopup();
            // UpdateUserJewel is passed as the completion callback so that the labels show the new
            // balance after buying jewels.
            SceneManager.instance.StartBuyJewel(null, this.UpdateUserJewel);
        }

        /// <summary>
        /// 衣装詳細情報ボタンタップ時
        /// </summary>
        /// <param name="dressData">衣装データ</param> 
        public void OnClickDetailButton(WorkDressData.DressData dressData) {
            if (dressData != null) {
                AddDressDetailResource(() => {
                    this._popupManager.detail.SetDressData(dressData);
                    this._popupManager.Open(DressShopPopupManager.ePopupType.Detail);
                }, dressData.GetDressId());
            }
        }

        /// <summary>
        /// 着せ替えへ行くボタンタップ時
        /// </summary>
        public void OnClickIdolEditButton() {
            // Can be reached from a plate or from the complete popup, so an open popup is closed
            // before leaving.
            if (this._popupManager.IsPopupOpen()) {
                this._popupManager.ClosePopup();
            }
            SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Member_Edit, false);
        }

        /// <summary>
        /// 決定ボタンタップ
        /// </summary>
        /// <param name="confirm">購入確認ポップアップコントローラー</param>
        public void OnClickBuyButton(DressShopBuyConfirmPopup confirm) {
            // The dress comes from the confirm popup itself, not from _selectDressData. Nothing
            // happens if either is null.
            if (confirm != null && confirm.dressData != null) {
                WorkDressData.DressData dressData = confirm.dressData;
                StartCoroutine(this.BuyApi(dressData));
            }
        }

        #endregion

        #region OverrideMethod

        /// <summary>
        /// 外部からのあわせて必要な初期化処理があったらここに書く
        /// </summary>
        public override void FinishLoad() {
            // Cleared first, so a later list load does not run StartLoad again.
            this._AfterDataLoadCallback = null;

            // These NGUI delegates bind by method name. The public methods they name must keep
            // these exact names to stay connected to the popups.
            EventDelegate buyEvent = new EventDelegate(this, "OnClickBuyButton");
            this._popupManager.CreatePopupConfirm(buyEvent);
            EventDelegate jewelEvent = new EventDelegate(this, "OnClickBuyJewelButton");
            this._popupManager.CreatePopupJewelShortage(jewelEvent);
            EventDelegate idolEditEvent = new EventDelegate(this, "OnClickIdolEditButton");
            this._popupManager.CreatePopupComplete(idolEditEvent);
            this._popupManager.CreatePopupDetail();

            //アトラス読み込み
            UIAtlasManager.instance.LoadUIAtlas("Atlas/Item/Item", () => {
                // Switching the object off and on fires the enable handlers again after the item
                // atlas is loaded. base.FinishLoad runs only after the atlas is loaded.
                this.gameObject.SetActive(false);
                this.gameObject.SetActive(true);
                base.FinishLoad();
            }, null, true);
        }

        /// <summary>
        ///     画面表示完了コールバック
        /// </summary>
        public override void FinishLoadFadeIn() {
            // アトラス削除
            UIAtlasManager.instance.UnLoadUIAtlas("Atlas/DressShop/DressShop");

            // Hands every asset name collected on this screen to RemoveAssetGroup, but only if
            // anything was requested.
            if (this._assetList.Count > 0) {
                ResourcesManager.instance.RemoveAssetGroup(this._assetList);
            }

            base.FinishLoadFadeIn();
        }

        /// <summary>
        ///     ViewBaseのInアニメーション呼び出し
        /// </summary>
        public override void StartViewProcess() {
            base.StartViewProcess();
            this._sceneManager.PlayTitleBarSceneInAnimation();

            // リストのポジション初期化
            WrapScrollManager wrapScrollManager = this._wrapScrollManager;

            // チュートリアル
            TutorialDefine.eTutorialHelp tutorialId = TutorialDefine.eTutorialHelp.DressShop;
            TutorialTextureView.TutorialId tutorialResourceId = TutorialTextureView.TutorialId.DressShop;
            // On the first visit the tutorial flag is saved as finished right away, before the
            // tutorial is shown, so it will not appear again even if the screen is left early.
            if (!this._localData.tutorialData.IsTutorialFinish(tutorialId)) {
                // The footer stays disabled until FinishLoadTutorial turns it back on.
                this._sceneManager.SetFooterEnabled(false);

                this._tutorialTextureManager = NGUITools.AddChild(this.gameObject, this._prefabTutorialTextureManager).GetComponent<TutorialTextureManager>();
                this._tutorialTextureManager.Create();
                this._tutorialTextureManager.Init(tutorialResourceId);
                // FinishLoadTutorial runs when the tutorial textures have loaded.
                this._tutorialTextureManager.StartLoad(this.FinishLoadTutorial, false);
                this._isTutorial = true;
                this._localData.tutorialData.SetTutorialFinish(tutorialId, true);
                this._localData.tutorialData.Save();
            } else {
                // Without a tutorial, _isTutorial is cleared straight away.
                this.FinishTutorial();
            }

            // Runs in both cases, after the tutorial branch.
            wrapScrollManager.ResetPlatePosition();
        }

        /// <summary>
        /// チュートリアル読み込み完了
        /// </summary>
        private void FinishLoadTutorial() {
            this._sceneManager.SetFooterEnabled(true);
            this._tutorialTextureManager.FinishLoad();
            // _isTutorial stays true, blocking the back button, until the tutorial view's close
            // callback runs.
            this._tutorialTextureManager.Open(() => {
                this.FinishTutorial();
            });
        }

        /// <summary>
        /// チュートリアル終了
        /// </summary>
        private void FinishTutorial() {
            this._isTutorial = false;
        }

        /// <summary>
        ///     戻るボタンタップ時
        /// </summary>
        public override void OnClickBackButton() {
            // Taps are ignored during a view change, during the tutorial or while a request is
            // running, in that order, and in those cases no sound plays.
            if (this._isViewChange) {
                return;
            }

            if (this._isTutorial) {
                return;
            }

            if (this._isConnect) {
                return;
            }

            // The cancel sound plays both when the tap only closes a popup and when it leaves the
            // screen.
            AudioManager.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);

            // An open popup takes the back tap, so leaving to Shop_Top needs a second tap.
            if (this._popupManager.IsPopupOpen()) {
                this._popupManager.ClosePopup();
                return;
            }

            this._sceneManager.PlayTitleBarSceneOutAnimation();
            StageSceneDefine.eViewId viewId = StageSceneDefine.eViewId.Shop_Top;
            this._sceneManager.ChangeView(viewId, false);
            base.OnClickBackButton();
        }

        #endregion

        #region Api

        /// <summary>
        /// 衣装一覧API
        /// </summary>
        /// <returns></returns>
        private IEnumerator StartApi() {
            // _assetList is cleared here, before a new list request.
            this._isConnect = true;
            this._assetList.Clear();
            DressShopListTask dressShopListTask = new DressShopListTask();
            dressShopListTask.SetParameter(3);
            // Exactly one of the three callbacks clears _isConnect. On success it is LoadDresData,
            // which clears it and loads the list.
            yield return this.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(dressShopListTask, this.LoadDresData, this.CallbackFailureStart, this.CallbackConnectError));
        }

        /// <summary>
        /// API失敗
        /// </summary>
        /// <param name="result">結果</param>
        private void CallbackFailureStart(Cute.NetworkTask.ResultCode result) {
            // A failed list request only ends the busy state. The list stays as it was.
            this._isConnect = false;
        }

        /// <summary>
        /// APIでエラー
        /// </summary>
        /// <param name="error">エラー数値</param>
        private void CallbackConnectError(int error) {
            this._isConnect = false;

            // Error 2231 only clears _isViewChange and shows no popup.
            if (error == 2231) {
                this._isViewChange = false;
                return;
            }

            // These generic system texts are the default title and message; error 3351 replaces
            // both with shop texts.
            string title = this._masterDataManager.GetStaticText(StaticText.TextId.System0005);
            string content = this._masterDataManager.GetStaticText(StaticText.TextId.System0047);
            switch (error) {
                case 3351:
                {
                    title = this._masterDataManager.GetStaticText(StaticText.TextId.DressShop020);
                    content = this._masterDataManager.GetStaticText(StaticText.TextId.DressShop021);
                    break;
                }
            }

            // Every other error opens a popup whose callback resets the software through
            // Cute.ISoftwareReset.
            this._sceneManager.OpenErrorPopup(title, content, Popup.eButtonType.TITLE, null, () => {
                Cute.ISoftwareReset.SoftwareReset();
            }, true);
        }

        /// <summary>
        /// 購入API
        /// </summary>
        /// <param name="dressData">衣装データ</param>
        /// <returns></returns>
        private IEnumerator BuyApi(WorkDressData.DressData dressData) {
            this._isConnect = true;
            // The confirm popup is closed before the request starts; the result popup opens on
            // success.
            this._popupManager.ClosePopup();

            BuyDressTask dressShopListTask = new BuyDressTask();
            // The variable holds a BuyDressTask despite its name, and takes the dress passed from
            // OnClickBuyButton.
            dressShopListTask.SetParameter(dressData);
            yield return this.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(dressShopListTask, this.CallbackSuccessBuyDress, this.CallbackFailureBuy, this.CallbackConnectError));
        }

        /// <summary>
        /// 購入API成功
        /// </summary>
        /// <param name="result">結果</param>
        private void CallbackSuccessBuyDress(Cute.NetworkTask.ResultCode result) {
            this._isConnect = false;
            // The jewel balance is refreshed before the list. ResetScrollView re-filters by the
            // current tab, so the bought dress can move between tabs.
            this.UpdateUserJewel();
            this.ResetScrollView();

            // Uses the dress stored by the last confirm tap.
            this._popupManager.result.SetDressData(this._selectDressData);
            var popupType = DressShopPopupManager.ePopupType.Result;
            this._popupManager.Open(popupType);
        }

        /// <summary>
        /// 購入失敗
        /// </summary>
        /// <param name="result">結果</param>
        private void CallbackFailureBuy(Cute.NetworkTask.ResultCode result) {
            // A failed purchase only ends the busy state. No popup opens here and the list is
            // unchanged.
            this._isConnect = false;
        }

        #endregion
    }

	/// <summary>
	///     プレートスクリプト
	///     WrapContentで使用することを想定して実装しています
	///     WrapContentスクリプトの[On Initialize Item]のEvent Listに登録することでプレートを表示できます
	///     登録した関数には(GameObject 自身, int 表示番号)
	///     の引数が渡されます。
	/// </summary>
	public class DressShopPlate : MonoBehaviour {
		#region SerializeField

		[SerializeField]
		private UIDragScrollView _dragScrollView;

		[SerializeField]
		private StageButton2D _decideButton;

		[SerializeField]
		private UILabel _labelDecideButton;

		[SerializeField]
		private StageButton2D _idolEditButton;

		[SerializeField]
		private UILabel _labelIdolEditButton;

		[SerializeField]
		private UILabel _labelDetailButton;

		[SerializeField]
		private UILabel _necessaryJewelTitleLabel;

		[SerializeField]
		private UILabel _necessaryJewelCountLabel;

		[SerializeField]
		private UILabel _dressNameLabel;

		[SerializeField]
		private UILabel _dressDescriptionLabel;

		[SerializeField]
		private UITexture _thumbDressImage;

		[SerializeField]
		private GameObject _necessaryJewelObj;

        [SerializeField]
        private UILabel _labelFreeOrPurchaseMessage;
        #endregion

        private MasterDataManager _masterDataManager;

        private WorkDressData.DressData _dressData;

        /// <summary>
        /// Defaults to true until SetDressData sets it. OnClickDecideButton reads it to pick
        /// between the idol edit and confirm callbacks.
        /// </summary>
        private bool _isAlreadyBought = true;

        /// <summary>
        /// These three callbacks are set by DressShopPanel.SetPlateData each time a plate is
        /// filled; a null callback makes its button do nothing.
        /// </summary>
        public delegate void CallbackConfirmButtonData(WorkDressData.DressData dressData);
        public CallbackConfirmButtonData CallbackConfirmButton = null;

        public delegate void CallbackDetailButtonData(WorkDressData.DressData dressData);
        public CallbackDetailButtonData CallbackDetailButton = null;

        public delegate void CallbackIdolEditButtonData();
        public CallbackIdolEditButtonData CallbackIdolEditButton = null;

        /// <summary>
        /// 初期化.
        /// </summary>
		public void Init(UIScrollView scrollView) {
			// Must run before the plate is dragged so that drags scroll the shared list; it also
			// caches the master data manager used by SetStaticText.
			this._dragScrollView.scrollView = scrollView;
			this._masterDataManager = MasterDataManager.instance;
		}

        #region LocalizeText

        /// <summary>
        /// 衣装によるテキスト情報
        /// </summary>
        private void SetDressText() {
			if (this._dressData != null) {
				this._dressNameLabel.text = this._dressData.GetDressName();
				// The description passes through StageUtil.ReplaceNewLine before it is shown.
				this._dressDescriptionLabel.text = StageUtil.ReplaceNewLine(this._dressData.GetDressDescription());
			}
		}

		/// <summary>
		/// 静的テキスト表示
		/// </summary>
		private void SetStaticText() {
			this._labelDetailButton.text = this._masterDataManager.GetStaticText(StaticText.TextId.DressShop008);
			this._labelIdolEditButton.text = this._masterDataManager.GetStaticText(StaticText.TextId.DressShop009);
			this._labelDecideButton.text = this._masterDataManager.GetStaticText(StaticText.TextId.DressShop007);
			this._necessaryJewelTitleLabel.text = this._masterDataManager.GetStaticText(StaticText.TextId.DressShop010);

            // アイテムデータの取得
            MasterExchangeShopItem.ExchangeShopItem data = DressShopUtil.GetDressItemData(this._dressData.GetDressId());

            // 会計の種類
            switch (data.costType) {
                case MasterDefine.eCostType.JEWEL_PURCHASE:
                this._labelFreeOrPurchaseMessage.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.DressShop025);
                    break;
                case MasterDefine.eCostType.JEWEL_FREE:
                this._labelFreeOrPurchaseMessage.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.DressShop026);
                    break;
                // こっちに来ることはないはず
                case MasterDefine.eCostType.JEWEL:
                default:
                    // Plain JEWEL and any other cost type show no currency message.
                    this._labelFreeOrPurchaseMessage.text = string.Empty;
                    break;
            }

            int necessaryJewel = this._dressData != null ? DressShopUtil.GetNecessaryJewel(this._dressData.GetDressId()) : 0;
			string tempText = this._masterDataManager.GetStaticText(StaticText.TextId.DressShop014);
			// The count is formatted into the DressShop014 text as argument 0.
			this._necessaryJewelCountLabel.text = string.Format(tempText, necessaryJewel);
		}

		#endregion

		/// <summary>
		/// 衣装画像設定
		/// </summary>
		/// <param name="dressId">衣装ID</param>
		private void SetDressTexture(int dressId) {
			// 0000000 pads to seven digits and the id is used twice. For example, id 7 gives
			// "DressShop/0000007/thumbnail_0000007".
			string objectPath = string.Format("DressShop/{0:0000000}/thumbnail_{0:0000000}", dressId);
			this._thumbDressImage.mainTexture = ResourcesManager.instance.LoadObject<Texture2D>(objectPath, true, false);
		}

        /// <summary>
        /// 衣装データの設定.
        /// </summary>
        /// <param name="dressData">衣装データ</param>
        /// <param name="isAlreadyBought">衣装を購入済みかどうか</param>
        public void SetDressData(WorkDressData.DressData dressData, bool isAlreadyBought) {
            this._dressData = dressData;
            this._isAlreadyBought = isAlreadyBought;

            // Static texts are set first, then the dress name and thumbnail. Button visibility
            // depends only on isAlreadyBought.
            this.SetStaticText();
            this.SetDressText();
            this.SetDressTexture(this._dressData.GetDressId());
            // A bought dress shows the idol edit button, and an unbought one shows the decide
            // button and the jewel cost.
            this._decideButton.gameObject.SetActive(!this._isAlreadyBought);
            this._idolEditButton.gameObject.SetActive(this._isAlreadyBought);
            this._necessaryJewelObj.SetActive(!this._isAlreadyBought);
        }

		#region ButtonDelegate

		/// <summary>
		/// 衣装決定ボタンタップ時
		/// </summary>
		public void OnClickDecideButton() {
            if (this._dressData != null) {
                // Bought dresses go to idol edit. If that callback is missing, or the dress is not
                // bought, the confirm callback runs with this plate's dress.
                if (this._isAlreadyBought && this.CallbackIdolEditButton != null) {
                    this.CallbackIdolEditButton();
                } else if (this.CallbackConfirmButton != null) {
                    this.CallbackConfirmButton(this._dressData);
                }
            }
        }

        /// <summary>
        /// 衣装詳細情報ボタンタップ時
        /// </summary>
        public void OnClickDetailButton() {
            // Does nothing until a dress has been set and the panel has supplied the detail
            // callback.
            if ((this.CallbackDetailButton != null) && (this._dressData != null)) {
                this.CallbackDetailButton(this._dressData);
            }
        }

		#endregion
	}
}
