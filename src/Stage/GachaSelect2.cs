/*
 * Runs the gacha selection screen: its popups, its tab choice, its tutorials and its server
 * requests. Start builds one Popup for each ePopupType from the base prefabs and the _popupData
 * table, fills each with a content prefab, and starts the gacha data request. FinishGetData queues
 * banner and gacha bundles from TempData. FinishLoad then picks the tab to show and passes it to
 * SetGachaType, which fills the select plate and may prepare a tutorial. Public OnClick handlers
 * act only in the expected State, and popup callbacks plus OnPopupClose move _state back. Draw,
 * ticket purchase and scout requests share _targetGachaId, _targetDrawNum and _ticketIdNumDic, and
 * end by changing view or closing the popup.
 */
using UnityEngine;
using Cute;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Stage.GachaSelectDefine;

namespace Stage
{
    /// <summary>
    /// View for gacha selection. Nearly every handler checks _state before acting, so a second tap
    /// while a popup or request is in progress does nothing. The ViewBase overrides below are the
    /// hooks for loading, fade-in, view start, leaving and the OS back key.
    /// </summary>
    public class GachaSelect2 : ViewBase
    {
        //POPUPの種類
        public enum ePopupBaseType
        {
            None        = -1,
            TitleL      = 0,
            TitleS      = 1,
            NoTitleL    = 2,
            NoTitleS    = 3,
            Max         = 4,
        }

        /// <summary>
        /// One row of popup settings, read once by Start. The callback names are turned into
        /// EventDelegates on this component, so each must exactly match a method name in this
        /// class. A null name leaves that button without a callback.
        /// </summary>
        struct PopupData
        {
            public ePopupBaseType _baseType;
            public Popup.eButtonType _buttonType;
            public int _height;
            /// <summary>
            /// Start wires this name to the FIRST button when it is not null.
            /// </summary>
            public string _callbackFuncNameForButton1;
            public string _callbackFuncNameForButton2;
            /// <summary>
            /// Start does not read this field; only the first two button names are wired there.
            /// </summary>
            public string _callbackFuncNameForButton3;

            public PopupData(ePopupBaseType baseType, Popup.eButtonType buttonType, int height, string callbackFuncNameForButton1, string callbackFuncNameForButton2, string callbackFuncNameForButton3)
            {
                _baseType                  = baseType;
                _buttonType                = buttonType;
                _height                    = height;
                _callbackFuncNameForButton1 = callbackFuncNameForButton1;
                _callbackFuncNameForButton2 = callbackFuncNameForButton2;
                _callbackFuncNameForButton3 = callbackFuncNameForButton3;
            }
        }

        const int POPUP_BASE_TYPE_NUM = 4;

        /// <summary>
        /// Each value is an index into both _popup and _popupData, so the row order of _popupData
        /// must follow this enum exactly.
        /// </summary>
        public enum ePopupType
        {
            None            =-1,
            Confirm         = 0,
            Idol            = 1,
            ScList          = 2,
            ScIdol          = 3,
            ScConfirm       = 4,
            ScSort          = 5,
            ScResult        = 6,
            RateList        = 7,
            Max             = 8,
        }

        /// <summary>
        /// Says which screen part owns input. Wait is the idle tab view. The Popup* values mark
        /// which popup is open, Exe and Buy mark a request in progress, and TutorialLoad and
        /// Tutorial block the normal buttons.
        /// </summary>
        public enum State
        {
            FadeIn = 0,
            TutorialLoad,
            Tutorial,
            Wait,
            PopupConfirm,
            PopupIdol,
            PopupInfo,
            Exe,
            FadeOut,
            Buy,
            PopupScList,    //---Sc ここから
            PopupScIdol,
            PopupScConfirm,
            PopupScSort,
            PopupScResult,  //--Sc ここまで
            PopupScRateList,
        }

        /// <summary>
        /// Length of _popup, one slot per ePopupType.
        /// </summary>
        private const int POPUP_NUM = (int)ePopupType.Max;

        /// <summary>
        /// Start gives this sort order to every popup. ScConfirm and ScSort are then raised by 800
        /// so they draw above the others.
        /// </summary>
        private const int POPUP_SORT_ORDER = 10500;

        /// <summary>
        /// Start gives this depth to every popup. ScSort then gets 40 more, and ScConfirm is given
        /// its own depth.
        /// </summary>
        private const int POPUP_DEPTH = 1120;

        /// <summary>
        /// Texture tutorial shown for the local and platinum tabs. SetTypeTutorial overwrites it
        /// only for those two tabs; the ticket tab loads its tutorial by an integer id instead.
        /// </summary>
        TutorialTextureView.TutorialId _tutorialId = TutorialTextureView.TutorialId.GachaPratinum;

        [SerializeField] UIAtlas     _atlasGachaCommon;
        [SerializeField] GachaCategorySelectPlate _categorySelectPlate;
        [SerializeField] GachaSelectPlate _gachaSelectPlate;
        [SerializeField] GameObject _prefabSwitchButton;
        [SerializeField] ViewInOutAnime _viewInOut;
        [SerializeField] GameObject _prefabTutorialTextureManager;
        /// <summary>
        /// Created again through NGUITools.AddChild each time a tutorial is prepared: in
        /// SetTypeTutorial, CheckTicketTutorial and OnClickScTicketHelpButton.
        /// </summary>
        private TutorialTextureManager _tutorialTextureManager;
        /// <summary>
        /// Which tutorial the current tab uses. StartViewProcess and SetGachaType read it to choose
        /// between StartLoad and StartLoadFromIntId.
        /// </summary>
        private TutorialDefine.eTutorialHelp _tutorialHelp;

        //コンファームポップアップ
        [SerializeField] GameObject _prefabConfirmPopup;
        /// <summary>
        /// Content of the Confirm popup. It picks the button type and height that
        /// SetConfirmPopupButtonHeight then applies.
        /// </summary>
        private GachaSelectConfirmPopup _popupConfirm;
        //アイドル一覧ポップアップ
        [SerializeField] GameObject _prefabIdolPopup;
        private GachaSelectIdolPopup _popupIdol;
        //アイドルスカウト一覧ポップアップ
        [SerializeField] GameObject _prefabScList;
        private GachaSelectPopupScList _PopupScList;
        //アイドルスカウト詳細ポップアップ
        [SerializeField] GameObject _prefabScIdol;
        private GachaSelectPopupScDetail _popupScDetail;
        /// <summary>
        /// Not assigned or read in the shown methods.
        /// </summary>
        private MemberPopupIdolDetail _memberPopupIdolDetailClass;
        //アイドルスカウト並び替えポップアップ
        [SerializeField] GameObject _prefabScSort;
        private GachaSelectPopupScSort _PopupScSort;
        //レート表ポップアップ
        [SerializeField] GameObject _prefabRateList;
        private GachaRateList _popupRateList;
        //スカウトコンファーム
        [SerializeField] GameObject _prefabScResult;
        private GachaScResultPopup _PopupScResult;
        [SerializeField] MemberCardDownloadManager _memberCardDownloadManager;
        /// <summary>
        /// Base popup prefabs, indexed by ePopupBaseType. Start looks them up through the _baseType
        /// of each _popupData row.
        /// </summary>
        [SerializeField] GameObject[] _prefabPopup = new GameObject[(int)ePopupBaseType.Max];

        /// <summary>
        /// A second instance of the confirm prefab, placed in the ScConfirm popup so the scout
        /// confirm keeps its own content separate from the draw confirm.
        /// </summary>
        private GachaSelectConfirmPopup _popupConfirmSc;
        private bool _isExistCardInfoPopup;
        /// <summary>
        /// Saved by OnClickScIdolListButton so the album-load callback can replay that call, and so
        /// OpenCardInfoPopup can pick the detail popup's buttons.
        /// </summary>
        private bool _isHaveTicket;
        /// <summary>
        /// True from the moment a tutorial is prepared until FinishTutorial. While it is set,
        /// CheckTicketTutorial does nothing and SetGachaType starts loading the tutorial at once.
        /// </summary>
        private bool _tutorialFlag;

        /// <summary>
        /// Bundle paths for the idol popup. The whole group is released and cleared at the start of
        /// each OnClickIdolButton.
        /// </summary>
        private List<string> _idolLoadList = new List<string>();
        /// <summary>
        /// Small icon bundles for the scout list. They are released when a different gacha's list
        /// is loaded and in FinishLoadFadeIn.
        /// </summary>
        private List<string> _scIdolList = new List<string>();
        /// <summary>
        /// Held scout ticket items whose limit time is still ahead of server time, collected by
        /// CheckHaveScT without duplicates.
        /// </summary>
        private List<WorkItemData.ItemData> _scTList = new List<WorkItemData.ItemData>();
        private List<MasterJewelShop.JewelShop> _openJewelShopList = new List<MasterJewelShop.JewelShop>();

        /// <summary>
        /// Maps a scout ticket item id to its count. Only the first count seen for each id is
        /// stored, so later CheckHaveScT calls do not update an existing entry.
        /// </summary>
        private Dictionary<int, int> _ticketIdNumDic = new Dictionary<int, int>();

        /// <summary>
        /// Gacha id whose detail web view or idol list is open. OnClickIdolButton may replace it
        /// with _nowPlatinumGachaId.
        /// </summary>
        private int _infoGachaId;
        /// <summary>
        /// Gacha or scout ticket id that the next draw, purchase or scout request is about.
        /// </summary>
        private int _targetGachaId;
        private int _targetDrawNum;
        /// <summary>
        /// Card id chosen for scouting, matched to a premium scout list entry in StartConnectScExe.
        /// </summary>
        private int _scIdolId;
        /// <summary>
        /// True once the scout list scroll view has been built, which lets later openings recreate
        /// or reuse it instead of initialising it.
        /// </summary>
        private bool _isLoadScList;
        /// <summary>
        /// Card shown in the scout detail popup. OnPopupScConfirm reuses it to open the scout
        /// confirm.
        /// </summary>
        private MasterCardData.CardData _scCardData;

        /// <summary>
        /// Held as an ObscuredInt from the anti-cheat library. It takes the count of the last
        /// ticket newly added by CheckHaveScT, and FinishGetData treats a positive value as scout
        /// content being available.
        /// </summary>
        private ObscuredInt _scTicketCurrentNum = 0;
        /// <summary>
        /// First platinum gacha id met by SetGachaType, kept for as long as the view lives.
        /// OnClickIdolButton uses it when a clicked id has no availability list.
        /// </summary>
        private int _nowPlatinumGachaId;
        /// <summary>
        /// Local draws affordable with friend points, worked out in FinishGetData.
        /// </summary>
        private int _normalDrawCount;
        /// <summary>
        /// Set by FinishGetData and IsUseSc. When true, FinishLoad ignores a remembered ticket tab
        /// and chooses platinum or local instead.
        /// </summary>
        private bool _isUseSc;
        /// <summary>
        /// Set while the scout result popup opened on return from the animation is showing, so
        /// FinishTutorial keeps _state at PopupScResult.
        /// </summary>
        private bool _isScResultActive;

        private State _state;
        /// <summary>
        /// Records whether the scout confirm was opened from the list or from the detail popup.
        /// OnPopupClose sets it back to PopupScList after each use, which makes the list the
        /// default.
        /// </summary>
        private State _prevState = State.PopupScList;
        private MasterDataManager _masterDataManager;
        private WorkDataManager _workDataManager;
        private TempData _tempData;

        /// <summary>
        /// Banner ids already handled by FinishGetData, used to skip scout ticket banners that have
        /// been seen before.
        /// </summary>
        private List<int> _jewelShopBannerIdList = new List<int>();

        /// <summary>
        /// While true, OnPushOsBackKey does nothing. FinishDownLoadCardInfo and
        /// OnClickScTicketButton clear it, and outside code can set it through the property.
        /// </summary>
        private bool _isButtonPushed;
        /// <summary>
        /// Read through the isInit property. It records whether the last SetGachaType call was the
        /// initial one.
        /// </summary>
        private bool _isInit;

        /// <summary>
        /// Rows in ePopupType order. The Confirm row names no callbacks because
        /// SetConfirmPopupButtonHeight attaches them for each button type before the popup opens.
        /// </summary>
        private readonly PopupData[] _popupData =
        {
            new PopupData(ePopupBaseType.TitleS,        Popup.eButtonType.GACHA_CANCEL,      420, null,                 null,                 null),
            new PopupData(ePopupBaseType.TitleL,        Popup.eButtonType.CLOSE,             600, "OnPopupIdolCancel",  null,                 null),
            new PopupData(ePopupBaseType.TitleL,        Popup.eButtonType.CLOSE,             600, "OnPopupScListClose", null,                 null),
            new PopupData(ePopupBaseType.TitleL,        Popup.eButtonType.SCOUT_CANCEL,      600, "OnPopupScIdolClose", "OnPopupScConfirm",   null),
            new PopupData(ePopupBaseType.TitleS,        Popup.eButtonType.SCOUT_CANCEL,      350, "OnPopupScConfirmClose", "OnPopupScExe",    null),
            new PopupData(ePopupBaseType.TitleL,        Popup.eButtonType.DECIDE_CANCEL,     520, "OnPopupScSortClose", "OnPopupScSortDecide",null),
            new PopupData(ePopupBaseType.NoTitleS,      Popup.eButtonType.CLOSE,             380, "OnPopupScResultClose", null, null),
            new PopupData(ePopupBaseType.TitleL,        Popup.eButtonType.CLOSE,             600, "OnPopupRateListClose", null, null),
        };

        private Popup[] _popup = new Popup[POPUP_NUM];

        public bool isButtonPushed {
            get {
                return _isButtonPushed;
            }
            set {
                _isButtonPushed = value;
            }
        }

        public bool isInit {
            get {
                return _isInit;
            }
        }

        // Use this for initialization
        void Start() {
            // The managers are cached first because every later method, including the network
            // callbacks, reads them.
            _masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            _workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
            _tempData = SingletonMonoBehaviour<TempData>.instance;
            // AddLoadResource only queues a bundle; the load itself starts with StartLoad at the
            // end of FinishGetData.
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_gacha.unity3d");

            //ダウンロードして取って来ているので、ここでアトラスを登録しなくていい
            
            //ポップアップの作成
            for (int i = 0; i < POPUP_NUM; i++) {
                GameObject popupObj = null;
                // The base prefab comes from the row's base type. For example, row 3 (ScIdol) is
                // TitleL, so it uses _prefabPopup[0].
                popupObj = GameObject.Instantiate(_prefabPopup[(int)(_popupData[i]._baseType)]);
                _popup[i] = popupObj.GetComponent<Popup>();
                _popup[i].transform.SetParent(this.gameObject.transform);
                _popup[i].transform.localScale = Vector3.one;
                _popup[i].height = _popupData[i]._height;
                _popup[i].buttonType = _popupData[i]._buttonType;
                _popup[i].SetSortOrder(POPUP_SORT_ORDER);
                _popup[i].SetDepth(POPUP_DEPTH);
                // The GameObject name is the enum name, for example "ScConfirm".
                _popup[i].name = ((ePopupType)i).ToString();

                if (_popupData[i]._callbackFuncNameForButton1 != null) {
                    EventDelegate callback = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton1);
                    _popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback);
                }
                if (_popupData[i]._callbackFuncNameForButton2 != null) {
                    EventDelegate callback = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton2);
                    _popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callback);
                }
                // Every popup calls OnPopupClose after it closes. That is the one place that moves
                // _state back after a popup is dismissed.
                _popup[i].SetCallbackFuncAfterClosingPopup(OnPopupClose);
            }

            //各ポップアップにプレハブを作成
            GameObject confirmPopupObject = GameObject.Instantiate(_prefabConfirmPopup);
            // Content is attached at local offset 0,0 inside its popup. The Get component calls
            // that follow keep the script of each content part for later calls.
            _popup[(int)(ePopupType.Confirm)].AddChild(confirmPopupObject, 0.0f, 0.0f);
            _popupConfirm = confirmPopupObject.GetComponent<GachaSelectConfirmPopup>();

            GameObject idolPopupObject = GameObject.Instantiate(_prefabIdolPopup);
            _popup[(int)(ePopupType.Idol)].AddChild(idolPopupObject, 0.0f, 0.0f);
            _popupIdol = idolPopupObject.GetComponent<GachaSelectIdolPopup>();

            //---スカウトアイドル一覧ポップアップ
            GameObject scListPopupObject = GameObject.Instantiate(_prefabScList);
            _popup[(int)(ePopupType.ScList)].AddChild(scListPopupObject, 0.0f, 0.0f);
            _PopupScList = scListPopupObject.GetComponent<GachaSelectPopupScList>();                       
            // The list receives this view so it can call back into it, for example
            // OpenCardInfoPopup and the sort getters.
            _PopupScList.Init(this);

            //---スカウトアイドル詳細ポップアップ
            GameObject scDetailPopupObject = GameObject.Instantiate(_prefabScIdol);
            _popup[(int)(ePopupType.ScIdol)].AddChild(scDetailPopupObject, 0.0f, 0.0f);
            _popupScDetail = scDetailPopupObject.GetComponent<GachaSelectPopupScDetail>();          
            _popupScDetail.Init(this);
            // The detail popup is set up with Init and then CreateObj before it is first filled.
            _popupScDetail.CreateObj();

            //---スカウト確認ポップアップ
            GameObject scConfirmPopupObject = GameObject.Instantiate(_prefabConfirmPopup);
            _popup[(int)(ePopupType.ScConfirm)].AddChild(scConfirmPopupObject, 0.0f, 0.0f);
            // This depth and the raised sort order set the scout confirm apart from the shared
            // values, so it can sit over the list or detail popup it was opened from.
            _popup[(int)(ePopupType.ScConfirm)].SetDepth(10005);
            _popup[(int)(ePopupType.ScConfirm)].SetSortOrder(POPUP_SORT_ORDER + 800);
            _popupConfirmSc = scConfirmPopupObject.GetComponent<GachaSelectConfirmPopup>();

            //--スカウト並び替えポップアップ
            GameObject scSortPopupObject = GameObject.Instantiate(_prefabScSort);
            _popup[(int)(ePopupType.ScSort)].AddChild(scSortPopupObject, 0.0f, 0.0f);
            _popup[(int)(ePopupType.ScSort)].SetDepth(POPUP_DEPTH + 40);
            _popup[(int)(ePopupType.ScSort)].SetSortOrder(POPUP_SORT_ORDER + 800);
            _PopupScSort = scSortPopupObject.GetComponent<GachaSelectPopupScSort>();
            // Sort selection state is set up once here. Later openings call SetInitSelectIndex or
            // ResetSelectIndex on it.
            _PopupScSort.Init();

            //--排出確定ポップアップ
            GameObject scResultPopupObject = GameObject.Instantiate(_prefabScResult);
            _popup[(int)(ePopupType.ScResult)].AddChild(scResultPopupObject, 0.0f, 0.0f);
            _PopupScResult = scResultPopupObject.GetComponent<GachaScResultPopup>();
            _PopupScResult.Init();

            //レート表ポップアップ
            GameObject rateListPopupObject = GameObject.Instantiate(_prefabRateList);
            _popup[(int)(ePopupType.RateList)].AddChild(rateListPopupObject, 0.0f, 0.0f);
            _popupRateList = rateListPopupObject.GetComponent<GachaRateList>();
            
            //購入一覧をロード
            LocalData.instance.jewelShopData.Load();

            //接続スタート
            StartConnect();

            // Both plates stay hidden until FinishLoad has chosen the tab to show.
            _categorySelectPlate.gameObject.SetActive(false);
            _gachaSelectPlate.gameObject.SetActive(false);
        }

        /// <summary>
        /// Public so the gacha data can be requested again. FinishGetData is the callback once the
        /// GachaLoadTask connection ends.
        /// </summary>
        public void StartConnect()
        {
            GachaLoadTask task = new GachaLoadTask();
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, FinishGetData));
        }

        /// <summary>
        /// The order matters. The shop and ticket checks must fill _openJewelShopList and _scTList
        /// before the scout list data and banner loops below read them, and every bundle must be
        /// queued before StartLoad at the end.
        /// </summary>
        private void FinishGetData(NetworkTask.ResultCode error)
        {
            //開いているアイテムを確認
            CheckOpenJewelShop();

            //スカウトTの持っているかを確認
            CheckHaveScT();
            
            // The scout list gets its data after CheckHaveScT, so it can see this session's
            // tickets.
            _PopupScList.SetScData();

            //－－－－開催中ガチャ内容を確認
            TempData.GachaSelectTempData tempData = _tempData.gachaSelectTemp;
            List<int> gachaIdList = tempData.gachaIdList;
            List<int> spGachaList = tempData._gachaSpList;
            MasterGachaData gachaMasterData = _masterDataManager.masterGachaData;

            bool isGachaSpExist = false;

            // Stays 0 when no Normal gacha is listed. In that case the friend-point draw count
            // below keeps its previous value.
            int ticketCost = 0;
            //フリーガチャもしくはpリミット or 回数限定ガチャが抽出可能 (プラチナ・チケットもこちらで登録済み)
            for (int i = 0; i < gachaIdList.Count; i++) {

                MasterGachaData.GachaData unitData = gachaMasterData.Get(gachaIdList[i]);
                // Every listed gacha except SpFree queues its banner bundle; id 3001, for example,
                // queues "gachaselect_3001.unity3d".
                if ((GachaSelectDefine.eGachaPlatinumType)(byte)unitData.typeDetail != GachaSelectDefine.eGachaPlatinumType.SpFree) {
                    SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("gachaselect_{0}.unity3d", unitData.id));
                }

                if ((GachaDefine.eGachaType)(byte)unitData.type == GachaDefine.eGachaType.Normal) {
                    // Overwritten by each Normal gacha, so the last one in the list sets the cost.
                    ticketCost = (int)unitData.singleCost;
                }
            }

            //シナリオ購入ガチャバナー
            if (_openJewelShopList.Count > 0) {
                for (int i = 0; i < _openJewelShopList.Count; i++) {
                    // The shop entry's viewValue serves as the banner id. Its bundle is queued
                    // even if the id is already listed, while the id itself is added only once.
                    int bannerId = (int)_openJewelShopList[i].viewValue;
                    SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("gachaselect_{0}.unity3d", bannerId));

                    if (_jewelShopBannerIdList.Contains(bannerId) == false) {
                        _jewelShopBannerIdList.Add(bannerId);
                    }
                }
                isGachaSpExist = true;
            } else {
                isGachaSpExist = false;
            }

            //スカウトアイドルチケットバナー
            if (_scTList.Count > 0) {
                // Unlike the shop loop, a ticket banner is queued only when its id is new to
                // _jewelShopBannerIdList.
                for (int i = 0; i < _scTList.Count; i++) {
                    int scBannerId = (int)_scTList[i].GetId();
                    if (_jewelShopBannerIdList.Contains(scBannerId) == false) {
                        _jewelShopBannerIdList.Add(scBannerId);
                        SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("gachaselect_{0}.unity3d", scBannerId));
                    }
                }
                isGachaSpExist = true;
            }

            //ガチャを引くことが出来なかったら、購入バナーを見れないようにする
            if(isGachaSpExist == false) {
                Dictionary<int, bool> isShopBannerDisplayDic = _tempData.jewelShopTempData.isShopBannerDisplayDic;
                int[] bannerIds = new int[isShopBannerDisplayDic.Keys.Count];
                isShopBannerDisplayDic.Keys.CopyTo(bannerIds, 0);

                if (bannerIds.Length > 0) {
                    for (int i = 0; i < bannerIds.Length; i++) {
                        int bannerId = bannerIds[i];

                        int scItemId = _workDataManager.scData.GetScItemId(bannerId);
                        if (!_workDataManager.itemData.dictionary.ContainsKey(scItemId)) {
                            isShopBannerDisplayDic[bannerId] = false;
                        }
                    }

                    _isUseSc = true;
                }
            }

            // This runs after the banner hiding step. So special gachas turn on the ticket tab
            // even though shop banners may already have been hidden.
            for (int i = 0; i < spGachaList.Count; i++) {
                MasterGachaData.GachaData unitData = gachaMasterData.Get(spGachaList[i]);
                if ((GachaSelectDefine.eGachaPlatinumType)(byte)unitData.typeDetail != GachaSelectDefine.eGachaPlatinumType.SpFree) {
                    SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("gachaselect_{0}.unity3d", unitData.id));
                }
                isGachaSpExist = true;
            }

            //－－－－－－－－－－－－－－－－－

            _categorySelectPlate.SetTabText();
            _categorySelectPlate.SetTicketFlag(isGachaSpExist);

            //プレイヤーの友情ポイントを取得
            WorkUserData.UserData userData = _workDataManager.userData.userData;
            if (ticketCost > 0) {
                // Integer division. For example, 2500 friend points at a cost of 200 gives 12
                // draws.
                _normalDrawCount = (int)userData.friendPoint / ticketCost;
            }
            _categorySelectPlate.SetNormalDrawCount(_normalDrawCount);

            //スカウトチケットがあるか
            if ((int)_scTicketCurrentNum > 0 || _openJewelShopList.Count > 0) {
                _tempData.gachaSelectTemp.isGachaScExist = true;
            }

            //期間ガチャがあるか
            if (isGachaSpExist) {
                _tempData.gachaSelectTemp.isGachaScExist = true;
            }

            //リリースされているアイドルが最後に見ているスカウトアイドル詳細か
            LoadScedIcon();

            // Starts loading every bundle queued above. FinishLoad is the next step.
            SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
        }

        /// <summary>
        /// スカウト券を持っているか
        /// </summary>
        void CheckHaveScT()
        {
            // Looks at every held item and keeps only scout tickets whose limit time from scData
            // is later than the current server timestamp. It is called again after a ticket
            // purchase, which is why each add below is guarded.
            WorkItemData workItemData = _workDataManager.itemData;
           
            foreach (int key in workItemData.dictionary.Keys)
            {
                if ((MasterItemData.Category)(int)workItemData.dictionary[key].GetCategory() == MasterItemData.Category.SCOUT_TICKET)
                {
                    WorkItemData.ItemData scItem = workItemData.dictionary[key];
                    long startTime = _workDataManager.scData.GetScUseLimitTime((int)scItem.GetId());

                    if (TimeUtil.GetServerTimeStamp() < startTime)
                    {
                        // The check stops a repeat call from adding the same ticket twice.
                        if (!_scTList.Contains(scItem))
                        {
                            _scTList.Add(scItem);
                        }

                        if (!_ticketIdNumDic.ContainsKey((int)scItem.GetId()))
                        {
                            // The count is stored only the first time an id is seen, and
                            // _scTicketCurrentNum follows the last newly added ticket.
                            _ticketIdNumDic.Add((int)scItem.GetId(), (int)scItem.num);
                            _scTicketCurrentNum = scItem.num;
                        }

                        TempData.GachaSelectTempData tempData = _tempData.gachaSelectTemp;
                        // Records the ticket id in TempData so SetGachaType can list it on the
                        // ticket tab.
                        tempData.AddScId((int)scItem.GetId());
                    }
                   
                }
            }
        }

        /// <summary>
        /// ガチャのシナリオ購入を確認
        /// </summary>
        void CheckOpenJewelShop()
        {
            // Replaces the list of open gacha shop entries. It runs again each time FinishGetData
            // runs.
            WorkJewelShopData jewelShopData = _workDataManager.jewelShopData;

            //開いているを確認
            _openJewelShopList = jewelShopData.CheckOpenJewelShop(WorkJewelShopData.CategoryType.Gacha);
        }

        /// <summary>
        /// スカウト詳細に設定されているIdのアイコンを読み込む
        /// (解禁していないものもあります)
        /// </summary>
        void LoadScedIcon() {
            // A stored id of 0 means no scout card is remembered, so nothing is queued.
            int scId = _tempData.gachaSelectTemp.scIdolId;

            if (scId == 0) {
                return;
            }

            // For example, card 12345 gives "card_012345_s.unity3d".
            string idolIconPath = string.Format("card_{0:D6}_s.unity3d", scId);
            SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset(idolIconPath);
            // The held asset for this path is removed before the path is queued again for
            // StartLoad.
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(idolIconPath);
        }

        /// <summary>
        /// チュートリアルが用意されている（スカウトアイドル購入）を購入しているかを確認
        /// </summary>
        /// <returns></returns>
        int ScTutorialId() {

            // Returns the first jewel shop id bought through a scenario, or 0 when there is none.
            // Callers treat a positive value as a scenario purchase being present.
            List<int> jewelShopIdlist = _workDataManager.jewelShopData.jewelShopIdList;
            //シナリオで購入していたら、そのシナリオIDを返す
            if (jewelShopIdlist.Count > 0) {
                return jewelShopIdlist[0];
            }

            return 0;
        }

        //スカウトアイドル購入チュートリアル
        int ScTutorialSoloId() {
            // Starts from the scout id selected on the plate and maps it to its shop id.
            int scId = _gachaSelectPlate.GetScId();
            int scItemShopId = _workDataManager.scData.GetScShopId(scId);

            MasterJewelShop.JewelShop unitData = _masterDataManager.masterJewelShop.Get(scItemShopId);
            if (unitData != null) {
                // Shop entries shown as an image return 0, which means no solo tutorial.
                if ((ShopDefine.eItemViewType)(int)unitData.viewType == ShopDefine.eItemViewType.IMAGE) {
                    return 0;
                }
            }

            if (scItemShopId > 0) {
                //ソロガチャ購入のチュートリアルIdは11001～ (シナリオ購入IDの先は1～に戻る可能性があるので指定)
                return 11000 + scItemShopId;
            }
            return 0;
        }

        /// <summary>
        /// Sets _isUseSc from the scout ticket shop entries the player has bought. An entry that is
        /// bought but no longer held, or past its limit time, sets it true. A bought entry that is
        /// held and still valid sets it false. Later entries overwrite earlier ones, and entries
        /// never bought leave the value as it is.
        /// </summary>
        void IsUseSc() {
            MasterItemData.ItemData masterScItem = null;

            for (int i = 0; i < _openJewelShopList.Count; i++) {
                MasterJewelShop.JewelShop displayJewelShop = _openJewelShopList[i];

                MasterItemData.ItemData scItem = null;
                if (_masterDataManager.masterItemData.dictionary.ContainsKey((int)displayJewelShop.viewValue)) {
                    scItem = _masterDataManager.masterItemData.dictionary[(int)displayJewelShop.viewValue];
                }

                if (scItem != null && (MasterItemData.Category)(int)scItem.category == MasterItemData.Category.SCOUT_TICKET) {
                    if (masterScItem == null) {
                        masterScItem = scItem;
                    }

                    int cnt = _workDataManager.jewelShopData.GetUserBuyCount((int)displayJewelShop.id);
                    long startTime = _workDataManager.scData.GetScUseLimitTime((int)scItem.id);
                    if (cnt > 0) {
                        //持っていない。 他にサーキャチがある可能性もあり
                        //もしくは、期間切れ
                        if (_workDataManager.itemData.dictionary.ContainsKey((int)scItem.id) == false) {
                            _isUseSc = true;
                            continue;
                        } else if (TimeUtil.GetServerTimeStamp() > startTime) {
                            _isUseSc = true;
                            continue;
                        }

                        _isUseSc = false;
                    }
                }
            }
        }

        ///<summary> 全ての読み込み後に呼ばれる</summary>
        public override void FinishLoad()
        {
            //  アトラスを読み込む
            SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas("Atlas/Gacha/GachaCommon", () => {
                // Runs only after the GachaCommon atlas has loaded. The view stays inactive until
                // a tab has been chosen.
                TempData.GachaSelectTempData tempData = _tempData.gachaSelectTemp;
                this.gameObject.SetActive(false);

                // Must run before the tab choice below, because _isUseSc changes that choice.
                IsUseSc();

                //フリーガチャが引けるか期間ガチャが引けるか
                if (tempData.isGachaFreeExist || tempData.isGachaPremiumExist || tempData.isGachaScExist) {
                    this.gameObject.SetActive(true);

                    _gachaSelectPlate.CreateInfoPlate();

                    GachaSelectDefine.eGachaType viewType = GachaSelectDefine.eGachaType.None;

                    // The default priority is platinum, then ticket, then local.
                    if (tempData.isGachaPremiumExist)
                    {
                        viewType = GachaSelectDefine.eGachaType.PlatinumGacha;
                    }
                    else if (tempData.isGachaScExist) {
                        viewType = GachaSelectDefine.eGachaType.TicketGacha;
                    }
                    else {
                        viewType = GachaSelectDefine.eGachaType.LocalGacha;
                    }

                    int gachaType = tempData.gachaType;
                    // A positive remembered gachaType is cast straight to eGachaType and replaces
                    // the default. The checks below can still override it.
                    if (gachaType > 0) {

                        viewType = (GachaSelectDefine.eGachaType)(gachaType);

                        // When scout tickets cannot be used, the remembered tab falls back to
                        // platinum if premium exists, and to local otherwise.
                        if (_isUseSc) {
                            if (tempData.isGachaPremiumExist) {
                                viewType = GachaSelectDefine.eGachaType.PlatinumGacha;
                            }
                            else {
                                viewType = GachaSelectDefine.eGachaType.LocalGacha;
                            }
                        }

                        //前に開いていたのがチケットガチャで、スペシャルがあれば、チケットガチャ
                        if (gachaType == (int)GachaSelectDefine.eGachaType.TicketGacha && tempData._gachaSpList.Count > 0) {
                            viewType = GachaSelectDefine.eGachaType.TicketGacha;
                        }

                        //スカウトチケットを購入している
                        if (_tempData.gachaSelectTemp.lastTimeScTId > 0) {
                            int viewValue = _tempData.gachaSelectTemp.lastTimeScTId;
                            MasterJewelShop.JewelShop jewelShopData = _masterDataManager.masterJewelShop.GetWithViewValue(viewValue);

                            if (jewelShopData != null) {
                                WorkItemData.ItemData item = _workDataManager.itemData.dictionary.ContainsKey(viewValue) ? _workDataManager.itemData.dictionary[viewValue] : null;
                                //持っている
                                if (item != null && (int)item.num > 0) {
                                    viewType = GachaSelectDefine.eGachaType.TicketGacha;  //チケットガチャ表示
                                    _tempData.gachaSelectTemp.lastTimeScTId = 0;    //持っている場合は、リセット
                                }
                            }
                        }
                    }

                    // A target gacha left from a draw takes priority over every earlier choice.
                    // Ticket-type gachas and Sp or SpFree variants are shown on the platinum tab.
                    if (tempData.targetGachaId > 0) {
                        MasterGachaData.GachaData gachaData = _masterDataManager.masterGachaData.Get(tempData.targetGachaId);
                        viewType = (GachaSelectDefine.eGachaType)(byte)gachaData.type;
                        
                        if (viewType == GachaSelectDefine.eGachaType.TicketGacha) {
                            viewType = GachaSelectDefine.eGachaType.PlatinumGacha;
                        }

                        GachaSelectDefine.eGachaPlatinumType platinumGachaType = (GachaSelectDefine.eGachaPlatinumType)(byte)gachaData.typeDetail;
                        switch (platinumGachaType) {
                            case GachaSelectDefine.eGachaPlatinumType.SpFree:
                            case GachaSelectDefine.eGachaPlatinumType.Sp:
                                viewType = GachaSelectDefine.eGachaType.PlatinumGacha;
                                break;
                            default:
                                break;
                        }
                    }

                    // Passing true bypasses the Wait check in SetGachaType, since _state is still
                    // FadeIn at this point.
                    SetGachaType(viewType, true);

                    ResourcesManager.resizeUIAtlas(_atlasGachaCommon, gameObject, null);

                    _categorySelectPlate.gameObject.SetActive(true);
                    _gachaSelectPlate.gameObject.SetActive(true);

                    Vector3 sceneViewPosition = transform.localPosition;
                    sceneViewPosition.x = 0.0f;
                    // Only x is reset to 0; y and z keep their values.
                    transform.localPosition = sceneViewPosition;

                    _viewInOut.Init(false, true);
                    // Runs when the in animation ends. OpenScResultPopup does something only when
                    // the player has come back from Gacha_Anim.
                    EventDelegate callback = new EventDelegate(this, "OpenScResultPopup");
                    _viewInOut.SetInCallBack(callback);
                    _viewInOut.PlayInAnimation();
                }
                //何もガチャが開催していない時
                else {
                    //メニュー
                    SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(
                          _masterDataManager.GetStaticText( StaticText.TextId.Gacha0066 )
                        , _masterDataManager.GetStaticText( StaticText.TextId.Gacha0067 )
                        , Popup.eButtonType.HOME
                        , null
                        , CloseButtonToHome
                        );
                }

                // Called in both branches, so the load fade ends whether or not any gacha is
                // running.
                SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
            });
        }

        ///<summary> シーン遷移直前に呼ばれる</summary>
        public override void FinishLoadFadeIn()
        {
            //  アトラスを破棄。(共通以外のシーンで使用しているアトラスがあればここで読み込む)
            SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/Gacha/GachaCommon");
            // Unloads these atlases along with the shared gacha atlas before base.FinishLoadFadeIn
            // runs.
            SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/Detail/Detail");
            SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/CardIconCommon/CardIconCommon");
            SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset("atlas_gacha_common.unity3d");

            //スカウト読み込み分をリリース
            SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_scIdolList);

            // The base call comes after the releases above.
            base.FinishLoadFadeIn();
        }

        //  ゲーム開始(FadeIn後、1回だけ呼ばれる)
        public override void StartViewProcess()
        {
            // When SetGachaType prepared a tutorial during FinishLoad, this starts loading it. The
            // matching finished flag is saved right away, so the tutorial is not shown again even
            // if the player leaves early.
            SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneInAnimation();

            if (_tutorialFlag == true) {
                SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(false);

                //ガチャ(ローカル) と プラチナガチャ
                if (_tutorialHelp == TutorialDefine.eTutorialHelp.GachaPratinum || _tutorialHelp == TutorialDefine.eTutorialHelp.GachaLocal) {
                    _tutorialTextureManager.StartLoad(FinishLoadTutorial);

                    LocalData.instance.tutorialData.SetTutorialFinish(_tutorialHelp, true);
                    LocalData.instance.tutorialData.Save();
                }
                //スカウトアイドル (スカウトアイドル購入)
                else if (_tutorialHelp == TutorialDefine.eTutorialHelp.GachaTicket) {
                    // Ticket tutorials were set up with InitFromIntId, so they load by integer id.
                    _tutorialTextureManager.StartLoadFromIntId(FinishLoadTutorial);

                    //スカウトアイドルスカウト
                    int jewelShopId = ScTutorialId();
                    if (jewelShopId > 0) {
                        LocalData.instance.jewelShopData.SetJewelShopTutorialFinish(jewelShopId);
                        LocalData.instance.jewelShopData.Save();
                    }
                }

                // TutorialLoad blocks every handler that needs Wait until FinishLoadTutorial and
                // then FinishTutorial move the state on.
                _state = State.TutorialLoad;
            }            
        }

        private void SetTypeTutorial(GachaSelectDefine.eGachaType type) {
            // Only the local and platinum cases set a texture tutorial id. The ticket case sets
            // just the help type.
            switch (type) {
                case GachaSelectDefine.eGachaType.LocalGacha:
                    _tutorialHelp = TutorialDefine.eTutorialHelp.GachaLocal;
                    _tutorialId = TutorialTextureView.TutorialId.GachaLocal;
                    break;

                case GachaSelectDefine.eGachaType.PlatinumGacha:
                    _tutorialHelp = TutorialDefine.eTutorialHelp.GachaPratinum;
                    _tutorialId = TutorialTextureView.TutorialId.GachaPratinum;
                    break;

                case GachaSelectDefine.eGachaType.TicketGacha:
                    _tutorialHelp = TutorialDefine.eTutorialHelp.GachaTicket;
                    break;

                default:
                    break;
            }

            //ローカル or プラチナガチャ
            if (type == GachaSelectDefine.eGachaType.PlatinumGacha || type == GachaSelectDefine.eGachaType.LocalGacha) {
                //チュートリアル未処理
                if (
                    LocalData.instance.tutorialData.IsTutorialFinish(_tutorialHelp) == false
                    ){

                    //チュートリアル遷移中はボタン非表示
                    SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(false);

                    //チュートリアル読み込み
                    _tutorialTextureManager = NGUITools.AddChild(this.gameObject, _prefabTutorialTextureManager).GetComponent<TutorialTextureManager>();
                    // Create and Init only prepare the manager. Loading starts later, in
                    // StartViewProcess or in SetGachaType.
                    _tutorialTextureManager.Create();
                    _tutorialTextureManager.Init(_tutorialId);

                    _tutorialFlag = true;
                }
                //そのまま表示系処理へ
                else {
                    // The tutorial has already been seen, so the view goes straight to its normal
                    // state.
                    FinishTutorial();
                }
            }
            //スカウトアイドル購入 or チケット
            else {
                // Every tab other than local or platinum goes through the scenario ticket tutorial
                // check.
                CheckTicketTutorial();
            }
        }

        void FinishLoadTutorial() {
            //カウントプラスとかの処理へ
            _tutorialTextureManager.FinishLoad();
            _tutorialTextureManager.Open(FinishTutorial, null, null);

            _state = State.Tutorial;
        }

        void FinishTutorial() {
            // Footer buttons come back, and _state returns to Wait, or to PopupScResult if the
            // scout result popup opened while the tutorial was loading.
            _tutorialFlag = false;

            //チュートリアル遷移中はボタン非表示
            SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(true);

            if (_isScResultActive) {
                _state = State.PopupScResult;
                _isScResultActive = false;
            }
            else {
                _state = State.Wait;
            }
        }

        public void CheckTicketTutorial(bool afterLoadOpen = false) {
            // Does nothing when no scenario purchase exists or a tutorial is already prepared. In
            // that case _state is left unchanged.
            int jewelShopId = ScTutorialId();
            if (jewelShopId > 0 && _tutorialFlag == false) {
                int jewelShopSoloId = ScTutorialSoloId();
                //シナリオ購入チュートリアル未処理
                if (LocalData.instance.jewelShopData.IsJewelShopTutorial(jewelShopId) == false && jewelShopSoloId > 0) {

                    //チュートリアル遷移中はボタン非表示
                    SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(false);

                    //チュートリアル読み込み
                    _tutorialTextureManager = NGUITools.AddChild(this.gameObject, _prefabTutorialTextureManager).GetComponent<TutorialTextureManager>();
                    _tutorialTextureManager.Create();
                    // Set up by integer id, so StartLoadFromIntId must be used to load it.
                    _tutorialTextureManager.InitFromIntId(jewelShopSoloId);

                    _tutorialFlag = true;

                    //アイドルスカウトのヘルプボタンから来た場合は
                    if (afterLoadOpen) {
                        // No call in the shown code passes true. Without it, the tutorial is
                        // loaded later by StartViewProcess or SetGachaType.
                        OpenTicketTutorial();
                    }
                }
                //そのまま表示系処理へ
                else {
                    // Reached when the scenario tutorial has been seen or no solo tutorial id
                    // exists.
                    FinishTutorial();
                }
            }
        }

        void OpenTicketTutorial() {
            // Loads the prepared ticket tutorial and saves the scenario tutorial as finished if it
            // was not yet.
            int scTutorialId = ScTutorialId();

            _tutorialTextureManager.StartLoadFromIntId(FinishLoadTutorial);

            //シナリオでスカウトを購入していた場合、シナリオチュートリアルで処理
            if (scTutorialId > 0 && LocalData.instance.jewelShopData.IsJewelShopTutorial(scTutorialId) == false) {
                LocalData.instance.jewelShopData.SetJewelShopTutorialFinish(scTutorialId);
                LocalData.instance.jewelShopData.Save();
            }

            _state = State.TutorialLoad;
        }

        ///<summary>更新</summary>
        void Update()
        {
            // Only PopupInfo is polled. The web view does not go through OnPopupClose, so its
            // closing is noticed here and _state returns to Wait.
            switch (_state) {
                case State.FadeIn:
                break;

                case State.PopupInfo:
                    if (SingletonMonoBehaviour<SceneManager>.instance.IsActiveWebView() == false) {
                        _state = State.Wait;
                    }
                break;

                default:
                break;
            }
        }
        
        /// <summary>イベントコールバック</summary>
        public void SetGachaType(GachaSelectDefine.eGachaType type, bool isInit = false)
        {
            // A tab switch from the user is ignored unless the view is idle. Initial calls skip
            // this check.
            if (isInit == false && _state != State.Wait) { return; }
            _isInit = isInit;
            
            // The plate is cleared so each call rebuilds the list from scratch.
            _gachaSelectPlate.ClearGachaList();

            TempData.GachaSelectTempData tempData = _tempData.gachaSelectTemp;

            if (type == GachaSelectDefine.eGachaType.TicketGacha) {
                //シナリオでスカウト購入したIDをプレートに送る
                MasterItemData.ItemData masterScItem = null;

                for (int i = 0; i < _openJewelShopList.Count; i++) {
                    MasterJewelShop.JewelShop displayJewelShop = _openJewelShopList[i];

                    MasterItemData.ItemData scItem = null;
                    if (_masterDataManager.masterItemData.dictionary.ContainsKey((int)displayJewelShop.viewValue)) {
                        scItem = _masterDataManager.masterItemData.dictionary[(int)displayJewelShop.viewValue];
                    }

                    if (scItem != null && (MasterItemData.Category)(int)scItem.category == MasterItemData.Category.SCOUT_TICKET) {
                        masterScItem = scItem;
                        // Each open shop entry whose viewValue is a scout ticket item adds that
                        // item id both as a scout list entry and as a gacha id.
                        _gachaSelectPlate.ScListAdd((int)masterScItem.id);
                        _gachaSelectPlate.AddGachaId((int)masterScItem.id);
                    }
                }

                //単品のスカウト購入IDが優先順位高め
                List<int> scIdList = _tempData.gachaSelectTemp.scIdList;
                WorkItemData.ItemData scItemData = null;

                for (int i = 0; i < scIdList.Count; i++) {
                    int scItemId = scIdList[i];
                    // The ids come from AddScId, which was fed from itemData in CheckHaveScT and
                    // CallbackBuyTicketSuccess, so they are read with the indexer.
                    WorkItemData.ItemData workItemData = _workDataManager.itemData.dictionary[scItemId];

                    if ((MasterItemData.Category)(int)workItemData.GetCategory() == MasterItemData.Category.SCOUT_TICKET) {
                        scItemData = workItemData;
                    }

                    _gachaSelectPlate.ScListAdd((int)scItemData.GetId());
                    _gachaSelectPlate.AddGachaId((int)scItemData.GetId());
                }

                List<int> masterGachaSpList = tempData.gachaSpList;
                // Special gachas are added both as gacha ids and as special bonus ids.
                for (int ii = 0; ii < masterGachaSpList.Count; ii++) {
                    int gachaId = masterGachaSpList[ii];
                    MasterGachaData.GachaData unitData = _masterDataManager.masterGachaData.Get(gachaId);
                    _gachaSelectPlate.AddGachaId((int)unitData.id);
                    _gachaSelectPlate.AddSpecialBonusId((int)unitData.id);
                }

            }

            //通常ガチャ
            else {
                List<int> masterGachaIdList = tempData.gachaIdList;
                MasterGachaData masterData = _masterDataManager.masterGachaData;

                for (int i = 0; i < masterGachaIdList.Count; i++) {
                    int gachaId = masterGachaIdList[i];
                    MasterGachaData.GachaData unitData = masterData.Get(gachaId);

                    // Matches by numeric type, so the GachaSelectDefine.eGachaType values must
                    // equal the master data's type numbers.
                    if ((int)type == unitData.type) {
                        // Paid gachas go on the plate as normal ids, and the first platinum one
                        // met is remembered. SpFree and SpFreeTutorial variants are added as
                        // first-draw bonuses instead.
                        if ((GachaSelectDefine.eGachaPlatinumType)(byte)unitData.typeDetail != GachaSelectDefine.eGachaPlatinumType.SpFree &&  (GachaSelectDefine.eGachaPlatinumType)(byte)unitData.typeDetail != GachaSelectDefine.eGachaPlatinumType.SpFreeTutorial) {
                            _gachaSelectPlate.AddGachaId((int)unitData.id);

                            if (_nowPlatinumGachaId == 0 && (int)unitData.type == (int)GachaDefine.eGachaType.PlatinumGacha) {
                                _nowPlatinumGachaId = (int)unitData.id;
                            }
                        } else {
                            _gachaSelectPlate.AddFirstBonusId((int)unitData.id);
                        }
                    }
                    // With premium available, ticket-type gachas are also listed on the platinum
                    // tab.
                    if ((int)unitData.type == (int)GachaDefine.eGachaType.Ticket && (int)type == (int)GachaDefine.eGachaType.PlatinumGacha && tempData.isGachaPremiumExist) {
                        _gachaSelectPlate.AddGachaId((int)unitData.id);
                    }
                }
            }

            int scId = _gachaSelectPlate.GetScId();
            // A positive focus id from TempData replaces the plate's scout id when the selection
            // is fixed.
            if (tempData.focasId > 0) {
                scId = tempData.focasId;
            }

            _gachaSelectPlate.FixData(type, scId);
            _categorySelectPlate.SetGachaType(type, isInit);

            // May set _tutorialFlag. On a tab switch from the user, StartViewProcess has already
            // run, so the block below starts loading the tutorial itself.
            SetTypeTutorial(type);
            //チュートリアルが既にオープン済（リストのタブからきた場合）
            if (isInit == false && _tutorialFlag == true) {
                //ローカルガチャ or プラチナ
                if ((_tutorialHelp == TutorialDefine.eTutorialHelp.GachaPratinum || _tutorialHelp == TutorialDefine.eTutorialHelp.GachaLocal)) {
                    _tutorialTextureManager.StartLoad(FinishLoadTutorial);

                    LocalData.instance.tutorialData.SetTutorialFinish(_tutorialHelp, true);
                    LocalData.instance.tutorialData.Save();
                }
                //チケット
                else if (_tutorialHelp == TutorialDefine.eTutorialHelp.GachaTicket) {
                    _tutorialTextureManager.StartLoadFromIntId(FinishLoadTutorial);

                    int jewelShopId = ScTutorialId();
                    if (jewelShopId > 0 && LocalData.instance.jewelShopData.IsJewelShopTutorial(jewelShopId) == false) {
                        LocalData.instance.jewelShopData.SetJewelShopTutorialFinish(jewelShopId);
                        LocalData.instance.jewelShopData.Save();
                    }
                }

                // Blocks tab buttons until the tutorial is shown and closed.
                _state = State.TutorialLoad;
            }
        }

        public override void PrepareEndView()
        {
            // The selection is kept only when moving on to the draw animation or result, so
            // FinishLoad can restore the tab when the player comes back.
            StageSceneDefine.eViewId nextView = SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId();
            if(nextView != StageSceneDefine.eViewId.Gacha_Anim && nextView != StageSceneDefine.eViewId.Gacha_Result) {
                TempData.GachaSelectTempData tempData = _tempData.gachaSelectTemp;
                tempData.ClearSelectData();
            }
            // Always cleared, so the remembered tab does not carry over to the next visit.
            _tempData.gachaSelectTemp.gachaType = 0;

            _memberCardDownloadManager.UnloadDeleteList();
            _memberCardDownloadManager.UnloadInstansDeleteLest();

            // ヘッダーアニメーション
            SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneOutAnimation();
           
            _viewInOut.PlayOutAnimation();

            // EndView is called after both out animations have started.
            EndView();
        }

        public override void OnPushOsBackKey()
        {
            // The base handler runs first. After that, a pending move home or a pushed button
            // cancels the rest.
            base.OnPushOsBackKey();

            if(SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() == StageSceneDefine.eViewId.Home) {
                return;
            }
            if(isButtonPushed) {
                return;
            }

            // The cancel sound plays before the state switch, even in states that do nothing.
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);

            switch (_state) {
                case State.Tutorial:
                    if (_tutorialTextureManager.IsOpen()) {
                        _tutorialTextureManager.Close();
                    }
                break;

                case State.Wait:
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home);
                break;

                case State.PopupConfirm:
                    // Closing sets _state through the OnPopupClose callback, so no case here sets
                    // it directly.
                    if (_popup[(int)ePopupType.Confirm].IsActive()) {
                        _popup[(int)ePopupType.Confirm].Close();
                    }
                break;

                case State.PopupIdol:
                    if (_popup[(int)ePopupType.Idol].IsActive()) {
                        _popup[(int)ePopupType.Idol].Close();
                    }
                break;

                case State.PopupScList:
                    if (_popup[(int)ePopupType.ScList].IsActive()) {
                        _popup[(int)ePopupType.ScList].Close();
                    }
                    break;

                case State.PopupScIdol:
                    if (_popup[(int)ePopupType.ScIdol].IsActive()) {
                        _popup[(int)ePopupType.ScIdol].Close();
                        // Going back from the detail popup reopens the list and enables its
                        // scrolling again.
                        _popup[(int)ePopupType.ScList].Open();
                        _PopupScList.ScrollViewEnable();
                    }
                    break;

                case State.PopupScConfirm:
                    if (_popup[(int)ePopupType.ScConfirm].IsActive()) {
                        _popup[(int)ePopupType.ScConfirm].Close();
                        // The scout confirm returns to the popup it was opened from, as recorded
                        // by OnClickScTicketButton.
                        if (_prevState == State.PopupScList) {
                            _popup[(int)ePopupType.ScList].Open();
                        } else {
                            _popup[(int)ePopupType.ScIdol].Open();
                        }
                    }
                    break;

                case State.PopupScSort:
                    if (_popup[(int)ePopupType.ScSort].IsActive()) {
                        _popup[(int)ePopupType.ScSort].Close();
                        // Resetting the sort selection throws away any choices that were not
                        // applied.
                        _PopupScSort.ResetSelectIndex();
                    }
                    break;

                case State.PopupScResult:
                    if (_popup[(int)ePopupType.ScResult].IsActive()) {
                        _popup[(int)ePopupType.ScResult].Close();
                        _isScResultActive = false;
                    }
                    break;

                case State.PopupScRateList:
                    if (_popup[(int)ePopupType.RateList].IsActive()) {
                        _popup[(int)ePopupType.RateList].Close();
                    }
                    break;

                default:
                break;
            }
        }

        /// <summary> 排出アイドル一覧ボタン </summary>
        public void OnClickIdolButton(int gachaId)
        {
            // Works only from Wait. The previous idol bundles are released first.
            if (_state != State.Wait) { return; }

            int idolNum                 = 0;
            bool isSingleTicket         = false;

            _infoGachaId = gachaId;

            SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_idolLoadList);
            _idolLoadList.Clear();

            MasterCardData cardMasterData                 = _masterDataManager.masterCardData;
            MasterGachaAvailable gachaAvailableMasterData = _masterDataManager.masterGachaAvailable;
            List<MasterGachaAvailable.GachaAvailable> gachaAvailableList = gachaAvailableMasterData.MaybeListWithGachaId(gachaId);

            // When the clicked id has no availability list but is a known gacha,
            // _nowPlatinumGachaId is used instead. A draw count of 1 marks it as a single-ticket
            // gacha.
            if (gachaAvailableList == null) {
                MasterGachaData.GachaData gachaData = _masterDataManager.masterGachaData.Get(gachaId);
                if (gachaData != null) {
                    gachaId = _nowPlatinumGachaId;
                    _infoGachaId = gachaId;
                    gachaAvailableList = gachaAvailableMasterData.MaybeListWithGachaId(gachaId);
                    if (gachaData.multiDrawNum == 1) {
                        isSingleTicket = true;
                    }
                }
            }

            _popupIdol.ResetRecommendCardId();
            for (int i = 0; i < gachaAvailableList.Count; i++) {

                MasterGachaAvailable.GachaAvailable unitData = gachaAvailableList[i];

                if (gachaId == (int)unitData.gachaId) {
                    // Entries with a recommend order are featured and need bundles. For reward
                    // 100234, for example, these are "card_100234_l.unity3d" and
                    // "card_petit_100234.unity3d", plus the same pair for its evolved card.
                    if (unitData.recommendOrder > 0) {
                        MasterCardData.CardData cardData = cardMasterData.GetData(unitData.rewardId);

                        _idolLoadList.Add(string.Format("card_{0:D6}_l.unity3d", unitData.rewardId));
                        _idolLoadList.Add(string.Format("card_petit_{0:D6}.unity3d", unitData.rewardId));

                        //進化するアイドル
                        if (cardData.evolutionId > 0) {
                            _idolLoadList.Add(string.Format("card_{0:D6}_l.unity3d", cardData.evolutionId));
                            _idolLoadList.Add(string.Format("card_petit_{0:D6}.unity3d", cardData.evolutionId));
                        }

                        if (unitData.limitedFlag > 0) {
                            _popupIdol.SetRecommendCardId(unitData.recommendOrder, unitData.rewardId, true);
                        } else {
                            _popupIdol.SetRecommendCardId(unitData.recommendOrder, unitData.rewardId, false);
                        }
                    } else {
                        // Counts entries that are not featured.
                        idolNum++;
                    }
                }
            }

            _popupIdol.updateCardListNum();

            // _state is set before the download so other buttons stay blocked while the mask is
            // up.
            _state = State.PopupIdol;

            SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);

            StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(_idolLoadList, () => {
                //MEMO: 記載するのはガチャID
                _popupIdol.SetGachaId(_infoGachaId, isSingleTicket);

                // Featured limited idols are preferred as the first display, then plain featured
                // idols, and then the rate view.
                bool isExistIdol = false;
                bool isExistLimitedIdol = false;
                bool isResultExist = true;
                foreach (MasterGachaAvailable.GachaAvailable unitData in gachaAvailableList) {
                    if (gachaId == (int)unitData.gachaId && unitData.recommendOrder > 0) {
                        if (unitData.limitedFlag > 0) {
                            isExistLimitedIdol = true;
                        } else {
                            isExistIdol = true;
                        }
                    }
                }

                if (isExistLimitedIdol == false && isExistIdol == false) {
                    isResultExist = false;
                }

                _popupIdol.SetSwitchButtonType(isExistLimitedIdol, isExistIdol, isResultExist);
                if (isExistLimitedIdol) {
                    _popupIdol.SetDispType(GachaSelectIdolPopup.eDispType.LimitedIdol, true);
                }else if (isExistIdol) {
                    _popupIdol.SetDispType(GachaSelectIdolPopup.eDispType.Idol, true);
                } else {
                    _popupIdol.SetDispType(GachaSelectIdolPopup.eDispType.Rate, true);
                }

                _popup[(int)ePopupType.Idol].Open();

                SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
            }));

        }

        /// <summary> 説明ボタン </summary>
        public void OnClickInfoButton(int gachaId)
        {
            // Works only from Wait. A gacha id that is not in the gacha master may be a scout
            // ticket item; its shop id then drives the page.
            if (_state != State.Wait) { return; }

            bool isSc = false;
            int scTItemId = 0;
            _infoGachaId = gachaId;

            MasterGachaData.GachaData masterGachaData = _masterDataManager.masterGachaData.Get(gachaId);
            if (masterGachaData == null) {
                MasterItemData.ItemData masterItemData = _masterDataManager.masterItemData.Get(gachaId);
                if (masterItemData != null && (MasterItemData.Category)(int)masterItemData.category == MasterItemData.Category.SCOUT_TICKET) {
                    scTItemId = _workDataManager.scData.GetScShopId((int)masterItemData.id);
                    isSc = true;
                }
            }

            // The web view opens only when the network is reachable. Otherwise an error popup
            // shows and _state stays Wait.
            if (Cute.Toolbox.NetworkManager.IsReachability()) {
                //ウェブビュー
                int viewValue = gachaId;
                StaticText.TextId titleStaticId = StaticText.TextId.Gacha0034;
                string titleText = _masterDataManager.GetStaticText(StaticText.TextId.Gacha0065);
                StageWebViewURl.eWebViewPage viewPage = StageWebViewURl.eWebViewPage.GACHA_INDEX;

                // The two switch buttons reload the web view with either the detail page or the
                // notice page. Each EventDelegate gets parameter 0 set to isSc and parameter 1 set
                // to the page id.
                GameObject buttonObj = GameObject.Instantiate(_prefabSwitchButton);
                SwitchButton buttonClass = buttonObj.GetComponent<SwitchButton>();

                //スカウトチケット
                if (isSc) {
                    // For a scout ticket, the shop page, the shop title and the shop entry name
                    // replace the gacha defaults.
                    MasterJewelShop.JewelShop jewelShopData = _masterDataManager.masterJewelShop.Get(scTItemId);
                    if (jewelShopData != null) {
                        //view
                        viewValue = scTItemId;
                        titleStaticId = StaticText.TextId.Gacha0113;
                        string titleFormat = _masterDataManager.GetStaticText(StaticText.TextId.Gacha0133);
                        titleText = string.Format(titleFormat, jewelShopData.name);
                        viewPage = StageWebViewURl.eWebViewPage.SHOP_INDEX;
                    }
                }

                buttonClass.SetText(0, _masterDataManager.GetStaticText(titleStaticId));
                buttonClass.SetText(1, _masterDataManager.GetStaticText(StaticText.TextId.Gacha0035));

                buttonClass.Init();

                EventDelegate delegateDataSc = new EventDelegate(this, "OnPopupInfoGacha");
                EventDelegate delegateWarningSc = new EventDelegate(this, "OnPopupInfoWarning"); 
                delegateDataSc.parameters[0].value = isSc;
                delegateDataSc.parameters[1].value = viewValue;
                delegateWarningSc.parameters[0].value = isSc;
                delegateWarningSc.parameters[1].value = viewValue;

                buttonClass.SetCallbackFunc(0, delegateDataSc);
                buttonClass.SetCallbackFunc(1, delegateWarningSc);
                buttonClass.SetEnable(true);
                buttonClass.gameObject.SetActive(true);

                SingletonMonoBehaviour<SceneManager>.instance.OpenWebView(StageWebViewURl.GetWebViewURL(viewPage, viewValue), titleText, 550.0f, 80.0f, 130.0f, 20.0f, 20.0f, buttonObj, 321.0f, 242.0f);

                // Update switches back to Wait once the web view is no longer active.
                _state = State.PopupInfo;
            }
            //エラー
            else {
                string headerText = _masterDataManager.GetStaticText(StaticText.TextId.Common0098);
                string messageText = _masterDataManager.GetStaticText(StaticText.TextId.Common0099);
                SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(headerText, messageText, Popup.eButtonType.CLOSE);
            }
        }

        /// <summary> 実行ボタン </summary>
        public void OnClickExeSingleButton(int gachaId)
        {
            if (_state != State.Wait) { return; }

            // Saved now and sent by StartConnectExe if the player confirms.
            _targetGachaId                  = gachaId;
            _targetDrawNum                  = 1;

            _popupConfirm.SetGachaData(gachaId, 1, false, 0);
            // The confirm content decides the button type and height, and this call wires the
            // matching callbacks before Open.
            SetConfirmPopupButtonHeight(_popupConfirm.GetButtonType(), _popupConfirm.GetHeight());
            // Turning the content object off and back on after the popup opens runs its Unity
            // disable and enable callbacks again.
            _popup[(int)ePopupType.Confirm].SetCallbackFuncAfterOpningPopup(() => {
                _popupConfirm.gameObject.SetActive(false);
                _popupConfirm.gameObject.SetActive(true);
            });
            _popup[(int)ePopupType.Confirm].Open();

            _state = State.PopupConfirm;
        }

        public void OnClickExeMultiButton(int gachaId, int drawNum)
        {
            if (_state != State.Wait) { return; }

            _targetGachaId          = gachaId;
            _targetDrawNum          = drawNum;

            // Same flow as the single draw, with the chosen draw count.
            _popupConfirm.SetGachaData(gachaId, drawNum, false, 0);
            SetConfirmPopupButtonHeight(_popupConfirm.GetButtonType(), _popupConfirm.GetHeight());
            _popup[(int)ePopupType.Confirm].SetCallbackFuncAfterOpningPopup(() => {
                _popupConfirm.gameObject.SetActive(false);
                _popupConfirm.gameObject.SetActive(true);
            });
            _popup[(int)ePopupType.Confirm].Open();

            _state = State.PopupConfirm;
        }

        /// <summary> 実行ボタン </summary>
        public void OnClickExeFirstButton(int gachaId)
        {
            if (_state != State.Wait) { return; }

            MasterGachaData gachaMasterData = _masterDataManager.masterGachaData;
            TempData.GachaSelectTempData tempData = _tempData.gachaSelectTemp;
            // The clicked id is a base gacha id. The SpFree variant with that base becomes the
            // target. If none matches, the target stays as it was before.
            for (int i = 0; i < tempData.gachaIdList.Count; i++) {
                MasterGachaData.GachaData unitData = gachaMasterData.Get(tempData.gachaIdList[i]);
                if (gachaId == (int)unitData.baseId && (GachaSelectDefine.eGachaPlatinumType)(byte)unitData.typeDetail == GachaSelectDefine.eGachaPlatinumType.SpFree) {
                    _targetGachaId  = (int)unitData.id;
                    _targetDrawNum  = 1;
                    break;
                }
            }

            bool isPremiumPurchase = false;
            // A positive first-draw cost id marks the draw as a premium purchase.
            int costId = _gachaSelectPlate.GetFirstCost(gachaId);
            if (costId > 0) {
                isPremiumPurchase = true;
            }
            
            _popupConfirm.SetGachaData(gachaId, 1, isPremiumPurchase, costId);
            SetConfirmPopupButtonHeight(_popupConfirm.GetButtonType(), _popupConfirm.GetHeight());
            _popup[(int)ePopupType.Confirm].Open();

            _state = State.PopupConfirm;
        }

        /// <summary> 実行ボタン </summary>
        public void OnClickExeTicketButton(int gachaId)
        {
            if (_state != State.Wait) { return; }

            _targetGachaId = gachaId;
            _targetDrawNum = 1;
            // Fills the confirm with the ticket purchase, which SetConfirmPopupButtonHeight can
            // wire to OnPopupBuyTicket.
            _popupConfirm.BuyTicketInfo(gachaId);
            SetConfirmPopupButtonHeight(_popupConfirm.GetButtonType(), _popupConfirm.GetHeight());
            _popup[(int)ePopupType.Confirm].SetCallbackFuncAfterOpningPopup(() => {
                _popupConfirm.gameObject.SetActive(false);
                _popupConfirm.gameObject.SetActive(true);
            });
            _popup[(int)ePopupType.Confirm].Open();
            _state = State.PopupConfirm;
        }

        /// <summary>
        /// Runs when the confirm closes after a ticket purchase. It shows the purchase result only
        /// when the close has already returned _state to Wait.
        /// </summary>
        private void ResultBuyTicketPopup() {
            if (_state != State.Wait) {
                return;
            }

            _targetDrawNum = 1;
            _popupConfirm.ResultTickeInfo(_targetGachaId);
            SetConfirmPopupButtonHeight(_popupConfirm.GetButtonType(), _popupConfirm.GetHeight());
            _popup[(int)ePopupType.Confirm].SetCallbackFuncAfterOpningPopup(() => {
                _popupConfirm.gameObject.SetActive(false);
                _popupConfirm.gameObject.SetActive(true);
            });
            // Adds an extra after-close action that runs OnPopupClose.
            _popup[(int)ePopupType.Confirm].SetCallbackFuncForTimingAction(Popup.eCallbackTiming.AFTER_CLOSE, () => {
                OnPopupClose();
            });
            _popup[(int)ePopupType.Confirm].Open();
            _state = State.PopupConfirm;
        }

        /// <summary> スカウトアイドル一覧ボタン </summary>
        public void OnClickScIdolListButton(int gachaId, bool isHaveTicket)
        {
            // These are saved before any check so CallbackSuccessLoadAlbum can replay the call
            // with the same arguments.
            _targetGachaId  = gachaId;
            _isHaveTicket   = isHaveTicket;
            _PopupScList.isHaveTicket = isHaveTicket;

            if (_tempData.gachaSelectTemp._isLoadAlbumData == false) {
                // The album data is loaded once per TempData. The success callback sets the flag
                // and calls this method again.
                StartCoroutine(LoadAlbum());
            } else {
                List<MasterCardData.CardData> scIdolList = new List<MasterCardData.CardData>();
                // The Wait check applies only once the album data is present.
                if (_state != State.Wait) { return; }

                //ガチャID
                List<MasterPremiumScList.PremiumScList> scData = _masterDataManager.masterPremiumScList.GetListWithCostId(gachaId);
                MasterCardData cardMasterData = _masterDataManager.masterCardData;
                MasterPremiumScList.PremiumScList unitData = null;
                for (int i = 0; i < scData.Count; i++) {
                    unitData = scData[i];
                    if (unitData != null) {
                        // Each list entry gives a card, and every card appears only once.
                        MasterCardData.CardData cardData = cardMasterData.dictionary[unitData.rewardId];
                        if (scIdolList.Contains(cardData) == false) {
                            scIdolList.Add(cardData);
                        }
                    }
                }

                // When the list is already built for the same gacha, the existing scroll view is
                // reused and its position reset once, and that callback is then removed.
                if (_isLoadScList && _tempData.gachaSelectTemp.lastViewScGachaId == gachaId) {
                    _PopupScList.ChangeList();
                    _popup[(int)ePopupType.ScList].SetCallbackFuncAfterOpningPopup(() => {
                        _PopupScList.ResetPosition();
                        _popup[(int)ePopupType.ScList].RemoveCallbackFuncAfterOpeningPopup();
                    });
                    _popup[(int)ePopupType.ScList].Open();
                    _state = State.PopupScList;
                    SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
                } else {
                    //リリース
                    SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_scIdolList);
                    _scIdolList.Clear();

                    for (int i = 0; i < scIdolList.Count; i++) {
                        _scIdolList.Add(string.Format("card_{0:D6}_s.unity3d", scIdolList[i].id));
                    }

                    SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);

                    StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(_scIdolList, () => {
                        _PopupScList.SetTitleText();

                        // A different gacha from the last one brings back the default sort and the
                        // SSR rarity.
                        if (_tempData.gachaSelectTemp.lastViewScGachaId != gachaId) {
                            _PopupScSort.DefaultSelectIndex();
                            _PopupScList.rareType = GachaSelectPopupScList.eRareType.SSR;
                        }

                        // An existing scroll view is rebuilt. The first one is created and then
                        // sorted once.
                        if (_isLoadScList) {
                            _PopupScList.RecreateScrollView(scIdolList);
                            _popup[(int)ePopupType.ScList].SetCallbackFuncAfterOpningPopup(() => {
                                _PopupScList.ResetPosition();
                            });
                            _popup[(int)ePopupType.ScList].Open();
                        } else {
                            _PopupScList.InitScrollView(scIdolList);
                            _PopupScList.OnClickSortExeButton();
                            _popup[(int)ePopupType.ScList].Open();
                        }

                        _tempData.gachaSelectTemp.lastViewScGachaId = gachaId;
                        _isLoadScList = true;

                        _state = State.PopupScList;
                        SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
                    }));
                }
            }
        }

        public void OnClickRateListButton(int costId)
        {
            if (_state != State.Wait) { return; }

            // Fills the rate table for the given cost id and opens it from Wait.
            _popupRateList.SetScIdolData(costId);
            _popup[(int)ePopupType.RateList].Open();
            _state = State.PopupScRateList;
        }

        public void OpenCardInfoPopup(MasterCardData.CardData cardData)
        {
            // Works only from the list. With a ticket the detail popup gets scout and cancel
            // buttons; without one it gets only close.
            if (_state != State.PopupScList) { return; }

            //スカウトするコンファームがないことを確認 (ロード開始で、ボタンの無効化済み)
            if (_isHaveTicket) {
                _popup[(int)ePopupType.ScIdol].buttonType = Popup.eButtonType.SCOUT_CANCEL;
            }
            else {
                _popup[(int)ePopupType.ScIdol].buttonType = Popup.eButtonType.CLOSE;
            }

            SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);

            // Card texture and voice downloads are chained. The popup is filled with the held
            // ticket count, 0 when the target has no entry, and then the mask is lifted.
            _memberCardDownloadManager.SetDownloadAndLoadTexture((int)cardData.id, () => {
                _memberCardDownloadManager.SetDownloadAndLoadTexture((int)cardData.id, () => {
                    _memberCardDownloadManager.DownloadVoiceData((int)cardData.id, () => {
                        int num = 0;
                        if (_ticketIdNumDic.ContainsKey(_targetGachaId)) {
                            num = _ticketIdNumDic[_targetGachaId];
                        }

                        _popupScDetail.SetInfoData(num);
                        _popupScDetail.SetScIdolData(cardData);
                        SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
                    });
                }, 4);
            }, 2);

            // Saved right away, before the downloads finish, so OnPopupScConfirm can use it.
            _scCardData = cardData;
        }

        public void FinishDownLoadCardInfo()
        {
            // Swaps the list for the detail popup. _state and the button flag change only once the
            // detail popup has finished opening.
            _popup[(int) ePopupType.ScList].Close();
            _popup[(int) ePopupType.ScIdol].Open();
            _popup[(int) ePopupType.ScIdol].SetCallbackFuncAfterOpningPopup(() => {
                _popupScDetail.OnFinishOpenCardInfo();
                _state          = State.PopupScIdol;
                _isButtonPushed = false;
            });
        }

        /// <summary> スカウトボタン </summary>
        public void OnClickScTicketButton(MasterCardData.CardData cardData)
        {
            // Can be opened from either the list or the detail popup. The ticket count for the
            // target decides the buttons: scout plus cancel when positive, close only at 0.
            if (_state == State.PopupScList || _state == State.PopupScIdol) {
                int id              = _gachaSelectPlate.GetScId();
                int num             = 0;

                _targetDrawNum      = 1;
                _scIdolId           = (int)cardData.id;
                if (_ticketIdNumDic.ContainsKey(_targetGachaId)) {
                    num = _ticketIdNumDic[_targetGachaId];
                }

                _popupConfirmSc.ScInfo((int)cardData.id,num,id, 1);
                if (num > 0) {
                    _popup[(int)ePopupType.ScConfirm].buttonType = Popup.eButtonType.SCOUT_CANCEL;
                }
                else {
                    _popup[(int)ePopupType.ScConfirm].buttonType = Popup.eButtonType.CLOSE;
                }

                SetScConfirmPopupButtonHeight(_popupConfirmSc.GetButtonType(), _popupConfirmSc.GetHeight());
                _popup[(int)ePopupType.ScConfirm].SetCallbackFuncAfterOpningPopup(() => {
                    _popupConfirmSc.gameObject.SetActive(false);
                    _popupConfirmSc.gameObject.SetActive(true);
                });
                _popup[(int)ePopupType.ScConfirm].Open();

                // Records where the confirm came from, for the back key and OnPopupClose.
                _prevState = _state;
                _state = State.PopupScConfirm;

                // Clears the pushed flag so the back key works again.
                _isButtonPushed = false;
            } else {
                return;
            }
        }

        /// <summary> スカウト絞込みボタン </summary>
        public void OnClickScSortButton()
        {
            if (_state != State.PopupScList) { return; }

            // Works only from the list, and loads the saved selection before opening.
            _PopupScSort.SetInitSelectIndex();
            _popup[(int)ePopupType.ScSort].Open();
            _state = State.PopupScSort;
        }

        /// <summary> スカウト券ヘルプボタン </summary>
        public void OnClickScTicketHelpButton() {

            // No state check: the help button loads and opens the solo tutorial at once whenever a
            // solo id exists.
            int jewelShopSoloId = ScTutorialSoloId();
            if (jewelShopSoloId > 0) {
                //チュートリアル遷移中はボタン非表示
                SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(false);

                //チュートリアル読み込み
                _tutorialTextureManager = NGUITools.AddChild(this.gameObject, _prefabTutorialTextureManager).GetComponent<TutorialTextureManager>();
                _tutorialTextureManager.Create();
                _tutorialTextureManager.InitFromIntId(jewelShopSoloId);
                _tutorialTextureManager.StartLoadFromIntId(FinishLoadTutorial);

                _state = State.TutorialLoad;
            }
        }

        /// <summary> スカウトチケット </summary>
        private void OpenScResultPopup()
        {
            // Works only when the player has come back from Gacha_Anim with a scouted card id
            // stored by CallBackScExeSuccess.
            StageSceneDefine.eViewId prevView = SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId();
            if (prevView != StageSceneDefine.eViewId.Gacha_Anim) {
                return;
            }

            int messageId = _tempData.gachaSelectTemp.messageId;

            int cardId = _tempData.gachaSelectTemp.scIdolId;
            if (cardId == 0) { return; }
            MasterCardData.CardData cardData = _masterDataManager.masterCardData.GetData(cardId);

            //画像
            string iconBundlePath = string.Format("Card/{0:D6}/card/card_{0:D6}_s", cardId);
            // For card 1234, for example, the path is "Card/001234/card/card_001234_s".
            Texture2D iconBundle = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(iconBundlePath);
            
            _PopupScResult.SetResultData(cardData, iconBundle);
            _PopupScResult.SetPresentMessageData(messageId);

            // The popup takes its height from the content.
            _popup[(int)ePopupType.ScResult].height = _PopupScResult.GetHeight();
            _popup[(int)ePopupType.ScResult].SetCallbackFuncAfterOpningPopup(() => {
                _PopupScResult.gameObject.SetActive(false);
                _PopupScResult.gameObject.SetActive(true);
                // The stored scout data is cleared once the popup has opened, so the result shows
                // only once.
                _tempData.gachaSelectTemp.scIdolId = 0;
                _tempData.gachaSelectTemp.isUseScT = false;
            });
            _popup[(int)ePopupType.ScResult].Open();

            _state = State.PopupScResult;

            // FinishTutorial reads this flag, so a tutorial closing over the result does not drop
            // back to Wait.
            _isScResultActive = true;
        }

        /// <summary> スペシャル実行ボタン </summary>
        public void OnClickExeSpecialButton(int gachaId)
        {
            if (_state != State.Wait) { return; }

            MasterGachaData gachaMasterData = _masterDataManager.masterGachaData;
            TempData.GachaSelectTempData tempData = _tempData.gachaSelectTemp;
            // Finds the Sp gacha with the clicked id and targets it with 10 draws. If none
            // matches, the target is left unchanged.
            for (int i = 0; i < tempData.gachaSpList.Count; i++) {
                MasterGachaData.GachaData unitData = gachaMasterData.Get(tempData.gachaSpList[i]);
                if (gachaId == (int)unitData.id && (GachaSelectDefine.eGachaPlatinumType)(byte)unitData.typeDetail == GachaSelectDefine.eGachaPlatinumType.Sp) {
                    _targetGachaId = (int)unitData.id;
                    _targetDrawNum = 10;
                    break;
                }
            }

            bool isPremiumPurchase = false;
            // A positive special cost id makes the confirm a premium purchase.
            int costId = _gachaSelectPlate.GetSpecialCost(gachaId);
            if (costId > 0) {
                isPremiumPurchase = true;
            }

            _popupConfirm.SetGachaData(gachaId, 10, isPremiumPurchase, costId);
            SetConfirmPopupButtonHeight(_popupConfirm.GetButtonType(), _popupConfirm.GetHeight());
            _popup[(int)ePopupType.Confirm].Open();

            _state = State.PopupConfirm;
        }

        //ポップアップの高さをプレハブの数値に変更
        private void SetConfirmPopupButtonHeight(Popup.eButtonType buttonType, int height)
        {
            // Maps each button type to its callbacks. Other types keep whatever callbacks were set
            // before. The type and height are then applied to the popup.
            if (buttonType == Popup.eButtonType.GACHA_CANCEL) {
                EventDelegate callback1 = new EventDelegate(this, "OnPopupConfirmCancel");
                EventDelegate callback2 = new EventDelegate(this, "OnPopupConfirmExe");
                _popup[(int)ePopupType.Confirm].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback1);
                _popup[(int)ePopupType.Confirm].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callback2);
            } else if(buttonType == Popup.eButtonType.PURCHASE_CANCEL) {
                EventDelegate callback1 = new EventDelegate(this, "OnPopupConfirmCancel");
                EventDelegate callback2 = new EventDelegate(this, "OnPopupConfirmPurchase");
                _popup[(int)ePopupType.Confirm].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback1);
                _popup[(int)ePopupType.Confirm].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callback2);
            } else if(buttonType == Popup.eButtonType.LESSON_CANCEL) {
                EventDelegate callback1 = new EventDelegate(this, "OnPopupConfirmCancel");
                EventDelegate callback2 = new EventDelegate(this, "OnPopupConfirmTraining");
                _popup[(int)ePopupType.Confirm].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback1);
                _popup[(int)ePopupType.Confirm].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callback2);
            } else if(buttonType == Popup.eButtonType.LESSON_EXTEND_CANCEL) {
                EventDelegate callback1 = new EventDelegate(this, "OnPopupConfirmCancel");
                EventDelegate callback2 = new EventDelegate(this, "OnPopupConfirmExpand");
                EventDelegate callback3 = new EventDelegate(this, "OnPopupConfirmTraining");
                _popup[(int)ePopupType.Confirm].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback1);
                _popup[(int)ePopupType.Confirm].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callback2);
                _popup[(int)ePopupType.Confirm].SetCallbackFuncForButton(Popup.eButtonIndex.THIRD, callback3);
            } else if(buttonType == Popup.eButtonType.BUY_CANCEL) {
                EventDelegate callback1 = new EventDelegate(this, "OnPopupConfirmCancel");
                EventDelegate callback2 = new EventDelegate(this, "OnPopupBuyTicket");
                _popup[(int)ePopupType.Confirm].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback1);
                _popup[(int)ePopupType.Confirm].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callback2);
            } else if(buttonType == Popup.eButtonType.OK) {
                EventDelegate callback1 = new EventDelegate(this, "OnPopupConfirmCancel");
                _popup[(int)ePopupType.Confirm].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback1);
            }

            _popup[(int)ePopupType.Confirm].buttonType = buttonType;
            _popup[(int)ePopupType.Confirm].height = height;
        }

        /// <summary>
        /// Scout confirm wiring. SCOUT_CANCEL adds a scout button, and CLOSE leaves only the close
        /// callback.
        /// </summary>
        private void SetScConfirmPopupButtonHeight(Popup.eButtonType buttonType, int height)
        {
            if(buttonType == Popup.eButtonType.SCOUT_CANCEL) {
                EventDelegate callback1 = new EventDelegate(this, "OnPopupScConfirmClose");
                EventDelegate callback2 = new EventDelegate(this, "OnPopupScExe");
                _popup[(int)ePopupType.ScConfirm].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback1);
                _popup[(int)ePopupType.ScConfirm].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callback2);
            } else if(buttonType == Popup.eButtonType.CLOSE) {
                EventDelegate callback1 = new EventDelegate(this, "OnPopupScConfirmClose");
                _popup[(int)ePopupType.ScConfirm].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback1);
            }

            _popup[(int)ePopupType.ScConfirm].buttonType = buttonType;
            _popup[(int)ePopupType.ScConfirm].height = height;
        }

        private void OnPopupConfirmExe()
        {
            // Starts the draw request. _state stays Exe until a callback closes the popup or
            // changes view.
            if (_state != State.PopupConfirm) { return; }
            StartConnectExe();

            _state = State.Exe;
        }

        private void OnPopupConfirmPurchase()
        {
            if (_state != State.PopupConfirm) { return; }

            _popup[(int)ePopupType.Confirm].Close();
            // Closes the confirm and opens the jewel purchase flow, returning to Wait.
            SingletonMonoBehaviour<SceneManager>.instance.StartBuyJewel(null);

            _state = State.Wait;
        }

        private void OnPopupConfirmExpand()
        {
            if (_state != State.PopupConfirm) { return; }

            _popup[(int)ePopupType.Confirm].Close();
            // Leaves the view, so _state becomes FadeOut and every handler that needs Wait is
            // blocked.
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Shop_Top);

            _state = State.FadeOut;
        }

        private void OnPopupConfirmTraining()
        {
            if (_state != State.PopupConfirm) { return; }

            _popup[(int)ePopupType.Confirm].Close();
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Member_Top);
            _state = State.FadeOut;
        }

        private void OnPopupBuyTicket()
        {
            if (_state != State.PopupConfirm) { return; }

            // Purchase request. Buy holds off other input until a callback closes the confirm.
            StartCoroutine(StartConnectBuyTicket());

            _state = State.Buy;
        }

        private void OnPopupConfirmCancel()
        {
            if (_state != State.PopupConfirm) { return; }

            // Returns to Wait directly. OnPopupClose then finds Wait and changes nothing.
            _popup[(int)ePopupType.Confirm].Close();
            _state = State.Wait;
        }

        private void OnPopupIdolCancel()
        {
            if (_state != State.PopupIdol) { return; }

            _popup[(int)ePopupType.Idol].Close();
            _state = State.Wait;
        }

        private void OnPopupInfoGacha(bool isSc, int infoId)
        {
            // Swaps the open web view between the gacha and shop detail pages, using the values
            // set in OnClickInfoButton.
            if (isSc) {
                SingletonMonoBehaviour<SceneManager>.instance.ChangeWebViewUrl(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.SHOP_INDEX, infoId));
            } else {
                SingletonMonoBehaviour<SceneManager>.instance.ChangeWebViewUrl(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.GACHA_INDEX, infoId));
            }
        }

        private void OnPopupInfoWarning(bool isSc, int infoId)
        {
            if (isSc) {
                // Same as above for the notice pages.
                SingletonMonoBehaviour<SceneManager>.instance.ChangeWebViewUrl(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.SHOP_NOTICE, infoId));
            } else {
                SingletonMonoBehaviour<SceneManager>.instance.ChangeWebViewUrl(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.GACHA_NOTICE, infoId));
            }
        }


        private void OnPopupScListClose() {
            if (_state != State.PopupScList) { return; }

            // Closes the list and returns to the tab view.
            _popup[(int)ePopupType.ScList].Close();
            _state = State.Wait;
        }

        private void OnPopupScIdolClose()
        {
            if(_state != State.PopupScIdol) { return; }

            //プレビュー再生中の場合はプレビューを停止
            _popupScDetail.StopPlayVoice();

            // Closes the detail popup and reopens the list. _state becomes PopupScList through
            // OnPopupClose and again when the list has opened.
            _popup[(int)ePopupType.ScIdol].Close();
            _popup[(int)ePopupType.ScList].Open();
            _popup[(int)ePopupType.ScList].SetCallbackFuncAfterOpningPopup(() => {
                _state = State.PopupScList;
                _PopupScList.ScrollViewEnable();
            });
        }

        //-------- スカウトコンファームポップアップ----------//
        private void OnPopupScConfirm()
        {
            // The detail popup's scout button reuses the card saved by OpenCardInfoPopup.
            if (_scCardData != null) {
                OnClickScTicketButton(_scCardData);
            }
        }

        private void OnPopupScConfirmClose()
        {
            if (_state != State.PopupScConfirm) { return; }

            // Only closes the popup. OnPopupClose then brings back the state recorded in
            // _prevState.
            _popup[(int)ePopupType.ScConfirm].Close();
        }

        private void OnPopupScExe()
        {
            if (_state != State.PopupScConfirm) { return; }

            // Starts the scout request and blocks input with Exe.
            StartCoroutine(StartConnectScExe());
            _state = State.Exe;
        }
        //------ここまで------//


        private void OnPopupScSortClose()
        {
            if (_state != State.PopupScSort) { return; }

            // Throws away the unapplied sort choice, then closes the popup. OnPopupClose returns
            // to the list.
            _PopupScSort.ResetSelectIndex();
            _popup[(int)ePopupType.ScSort].Close();
        }

        private void OnPopupScSortDecide()
        {
            if (_state != State.PopupScSort) { return; }

            // Applies the sort to the list, then stores the applied selection as the new starting
            // selection.
            _popup[(int)ePopupType.ScSort].Close();
            _PopupScList.OnClickSortExeButton();
            _PopupScSort.SetInitSelectIndex();
        }

        public int GetSelectAttribute()
        {
            // Lets the list read the current sort filter.
            return _PopupScSort.GetAttributeType();
        }

        public int GetSelectParameter()
        {
            return _PopupScSort.GetParameterType();
        }

        private void OnPopupRateListClose()
        {
            if (_state != State.PopupScRateList) { return; }

            // Closes the rate table and returns to Wait.
            _popup[(int)ePopupType.RateList].Close();
            _state = State.Wait;
        }

        private void OnPopupScResultClose()
        {
            if (_state != State.PopupScResult) { return; }

            // Also clears the result flag so a later tutorial does not reopen this state.
            _popup[(int)ePopupType.ScResult].Close();
            _state = State.Wait;
            _isScResultActive = false;
        }

        private void OnPopupClose()
        {
            // Maps each state to where it goes after a close. Popups on the tab view and failed
            // requests return to Wait, and the sort and detail popups return to the list. The
            // scout confirm returns to its origin, after which _prevState goes back to
            // PopupScList. Any other state is left unchanged.
            if (_state == State.PopupInfo || _state == State.PopupConfirm || _state == State.PopupIdol || _state == State.Exe || _state == State.Buy || _state == State.PopupScRateList
                || _state == State.PopupScList || _state == State.PopupScResult) {
                _state = State.Wait;
            }
            else if (_state == State.PopupScSort || _state == State.PopupScIdol) {
                _state = State.PopupScList;
            }
            else if (_state == State.PopupScConfirm) {
                //from list
                if (_prevState == State.PopupScIdol) {
                    _state = State.PopupScIdol;
                } else if (_prevState == State.PopupScList) {
                    _state = State.PopupScList;
                }
                _prevState = State.PopupScList;
                
            }
        }

        public void StartConnectExe()
        {
            // The id sent starts as the target gacha id. Ticket gachas replace it below.
            int ticketId = _targetGachaId;

            GachaExeTask task           = new GachaExeTask();
            // The use type is 2 by default and 1 for a free local draw.
            int useType                 = 2;
            int haveNum                 = 0;

            TempData.GachaSelectTempData tempData  = _tempData.gachaSelectTemp;
            tempData.targetGachaId       = _targetGachaId;
            tempData.targetDrawNum       = _targetDrawNum;

            int sourceId = 0;

            //master data
            MasterGachaData gachaMasterData = _masterDataManager.masterGachaData;
            if (gachaMasterData.Get(_targetGachaId) != null) {
                MasterGachaData.GachaData unitData = gachaMasterData.Get(_targetGachaId);
                if (unitData.type == (int)GachaDefine.eGachaType.Normal && tempData.isFreeLocalGacha == true) {
                    useType = 1;
                }

                //フレンド
                if (unitData.type == (int)GachaDefine.eGachaType.Normal) {
                    // The owned amount sent depends on the gacha type: friend points, ticket count
                    // or jewels.
                    haveNum = (int)_workDataManager.userData.userData.friendPoint;
                }

                //プレミアム
                else if (unitData.type == (int)GachaDefine.eGachaType.Ticket) {
                    if (_workDataManager.itemData.dictionary.ContainsKey(unitData.id)) {
                        haveNum = (int)_workDataManager.itemData.dictionary[unitData.id].num;
                    }

                }

                //スカウトチケット
                else if (unitData.type == (int)GachaDefine.eGachaType.PlatinumGacha) {
                    haveNum = (int)_workDataManager.userData.userData.GetJewelCount();
                }

                List<int> effectTypeList = new List<int>();

                //ガチャのソースがない場合のみチェック
                if (string.IsNullOrEmpty(unitData.source)) {

                    //購入IDではない期間ガチャ（ひかえめ、すごくひかえめ）が見つかった
                    List<int> gachaIdList = tempData.gachaIdList;
                    // For a gacha without a source, the first listed platinum gacha that is not
                    // SpFree, skipping scout ticket ids, becomes the source id sent. 0 means none.
                    for (int i = 0; i < gachaIdList.Count; i++) {
                        int gachaId = gachaIdList[i];
                        if (_masterDataManager.masterItemData.dictionary.ContainsKey(gachaId)) {
                            MasterItemData.ItemData gachaItem = _masterDataManager.masterItemData.dictionary[gachaId];
                            if ((MasterItemData.Category)(int)gachaItem.category == MasterItemData.Category.SCOUT_TICKET) {
                                continue;
                            }
                        }

                        MasterGachaData.GachaData checkPlatinumGacha = gachaMasterData.Get(gachaId);
                        if ((GachaDefine.eGachaType)(byte)checkPlatinumGacha.type == GachaDefine.eGachaType.PlatinumGacha && (GachaSelectDefine.eGachaPlatinumType)(byte)checkPlatinumGacha.typeDetail != GachaSelectDefine.eGachaPlatinumType.SpFree) {
                            effectTypeList.Add((int)checkPlatinumGacha.id);
                        }
                    }

                    // Cleared before the search, so a stale source from a previous draw is not
                    // kept.
                    tempData.targetSourceId = 0;
                    if (effectTypeList.Count > 0) {
                        sourceId = effectTypeList[0];
                        tempData.targetSourceId = sourceId;
                    }
                }

                //ガチャチケット
                if ((GachaDefine.eGachaType)(byte)unitData.type == GachaDefine.eGachaType.Ticket) {
                    // For ticket gachas, the ticket is picked by limit and its held count replaces
                    // the owned amount.
                    ticketId = StageUtil.GetGachaTicketIdByLimit(_targetGachaId);
                    WorkItemData.ItemData ticketItem = _workDataManager.itemData.dictionary.ContainsKey(ticketId) ? _workDataManager.itemData.dictionary[ticketId] : null;
                    if (ticketItem != null) {
                        haveNum = (int)ticketItem.num;
                    }
                }
            }
                
            task.SetParameter(ticketId, _targetDrawNum, useType, haveNum, sourceId);

            // The success callback changes view. The failure and error callbacks only close the
            // confirm, which OnPopupClose turns back into Wait.
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackExeSuccess, CallbackExeFailure, CallbackExeError));
        }

        public void CallbackExeSuccess(NetworkTask.ResultCode result)
        {
            _popup[(int)ePopupType.Confirm].Close();

            //MEMO: マスタデータではチケットID管理になっているが、
            //レスポンスがガチャIDだった時はなぜか位置が違う時がある （ガチャチケットを表示するメッセージ内 ＆ ランクはガチャ引くウィンドウ）
            MasterGachaData.GachaData gachaData = _masterDataManager.masterGachaData.Get(_targetGachaId);

            // platinumRun is set for platinum and ticket draws and cleared for local ones. Sp and
            // SpFree draws are also recorded as used.
            switch ((GachaDefine.eGachaType)(byte)gachaData.type) {
                //プレミアム有
                case GachaDefine.eGachaType.PlatinumGacha:
                    _tempData.gachaTemp.platinumRun = true;

                    //スペシャルプレミアムか
                    GachaSelectDefine.eGachaPlatinumType platinumGachaType = (GachaSelectDefine.eGachaPlatinumType)(byte)gachaData.typeDetail;
                    switch (platinumGachaType) {
                        //スペシャル
                        case GachaSelectDefine.eGachaPlatinumType.SpFree:
                        case GachaSelectDefine.eGachaPlatinumType.Sp:
                            _tempData.gachaSelectTemp.AddSpecialIdWithDraw((int)gachaData.id, true);
                            break;

                        default:
                        break;
                    }
                break;

                case GachaDefine.eGachaType.Ticket:
                    _tempData.gachaTemp.platinumRun = true;
                    break;

                case GachaDefine.eGachaType.Normal:
                    _tempData.gachaTemp.platinumRun = false;
                    break;

                default:
                break;
            }

            //ローカルガチャは、スキップ設定がオンの状態での場合、演出なし
            if ((byte)gachaData.type == (int)GachaDefine.eGachaType.Normal && (bool)LocalData.instance.option.isSkipGacha) {
                // A local draw with the skip option on goes straight to the result view. Every
                // other draw plays the animation.
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Gacha_Result);
            } else {
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Gacha_Anim);
            }

            // Leaving the view, so no handler that needs Wait can run.
            _state = State.FadeOut;
        }

        public void CallbackExeFailure(NetworkTask.ResultCode result)
        {
            // Closing the confirm lets OnPopupClose return Exe to Wait.
            _popup[(int)ePopupType.Confirm].Close();
        }

        public void CallbackExeError(int errorCode)
        {
            _popup[(int)ePopupType.Confirm].Close();
        }


        //------ここからスカウトチケット購入------//
        private IEnumerator StartConnectBuyTicket()
        {
            ShopJewelTask task  = new ShopJewelTask();
            // Sends the player's jewel count and the shop id for the target ticket. Only a shop id
            // above -1 is sent.
            int myJewelNum      = (int)_workDataManager.userData.userData.GetJewelCount();
            int buyItemId       = _workDataManager.scData.GetScShopId(_targetGachaId);
            if (buyItemId > -1) {
                task.SetParameter(myJewelNum,buyItemId);
                yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackBuyTicketSuccess, CallbackBuyTicketFailure,CallbackBuyTicketError));
            }
        }

        private void CallbackBuyTicketSuccess(NetworkTask.ResultCode result)
        {
            // Closes the confirm. Any new gacha or scout tickets among the bought items are then
            // registered in TempData.
            _popup[(int)ePopupType.Confirm].Close();

            //ガチャが追加されている場合は、サウンドもロードする
            List<int> workGachaIdList = _tempData.gachaSelectTemp.gachaTicketIdList;
            List<string> bundleList = new List<string>();

            for(int i = 0; i < workGachaIdList.Count; i++) {
                WorkItemData.ItemData itemData = _workDataManager.itemData.dictionary[workGachaIdList[i]];
                if ((MasterItemData.Category)(int)itemData.GetCategory() == MasterItemData.Category.GACHA_TICKET) {
                    MasterGachaData.GachaData workGachaData = SingletonMonoBehaviour<MasterDataManager>.instance.masterGachaData.Get((int)itemData.GetId());
                    if (workGachaData != null) {
                        // A bought gacha ticket adds its base gacha to the list, and its banner
                        // bundle is downloaded without a callback.
                        _tempData.gachaSelectTemp.gachaIdListAdd((int)workGachaData.baseId);

                        bundleList.Add(string.Format("gachaselect_{0}.unity3d", workGachaData.baseId));
                    }
                }else if((MasterItemData.Category)(int)itemData.GetCategory() == MasterItemData.Category.SCOUT_TICKET) {
                    _tempData.gachaSelectTemp.AddScId((int)itemData.GetId());
                }
            }

            if (bundleList.Count > 0) {
                StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(bundleList, null));
            }

            // Reading the items again adds the new ticket to _scTList and _ticketIdNumDic. The
            // ticket tab is then rebuilt, bypassing the Wait check.
            CheckHaveScT();
            SetGachaType(GachaSelectDefine.eGachaType.TicketGacha, true);

            //POPUPを閉じた時
            _popup[(int)ePopupType.Confirm].SetCallbackFuncForTimingAction(Popup.eCallbackTiming.AFTER_CLOSE, () => {
                ResultBuyTicketPopup();
            });
        }

        private void CallbackBuyTicketFailure(NetworkTask.ResultCode result)
        {
            _popup[(int)ePopupType.Confirm].Close();
        }

        private void CallbackBuyTicketError(int result)
        {

            //消費ジュエル不足と消費ジュエル不一致
            if (result == (int)Packet.ErrorCode.JEWEL_NOT_ENOUGH || result == (int)Packet.ErrorCode.BUY_COST_ID_MATCH_ERROR) {
                // When jewels are short or the cost does not match, the error popup resets the
                // software once OK is pressed.
                SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(_masterDataManager.GetStaticText(StaticText.TextId.Gacha0137), _masterDataManager.GetStaticText(StaticText.TextId.Gacha0138),
                    Popup.eButtonType.OK
                    , null
                    ,() => {
                        Cute.ISoftwareReset.SoftwareReset(); });
            }
            // Closing the confirm returns Buy to Wait through OnPopupClose.
            _popup[(int)ePopupType.Confirm].Close();
        }

        /// <summary> スカウトコンファームポップアップ処理 </summary>
        private IEnumerator StartConnectScExe()
        {
            ScExExeTask task = new ScExExeTask();
            // Sends the held count for the target ticket, 0 when there is no entry.
            int ownNum  = 0;
            if (_ticketIdNumDic.ContainsKey(_targetGachaId)) {
                ownNum = _ticketIdNumDic[_targetGachaId];
            }
            

            int scId    = 0;
            int costId  = _gachaSelectPlate.GetScId();

            List<MasterPremiumScList.PremiumScList> masterScList = _masterDataManager.masterPremiumScList.GetListWithCostId(costId);
            // Finds the premium scout entry for the chosen card within the plate's cost id. The
            // last match wins, and 0 is sent when none matches.
            foreach (MasterPremiumScList.PremiumScList item in masterScList) {
                if ((int)item.rewardId == _scIdolId) {
                    scId = (int)item.id;
                }
            }

            task.SetParameter(ownNum, scId);

            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallBackScExeSuccess, CallBackScExeFailure, CallBackScExeError));
        }

        private void CallBackScExeSuccess(NetworkTask.ResultCode result)
        {
            // Stores the scouted card and the flags that OpenScResultPopup reads on the return
            // from the animation.
            _popup[(int)ePopupType.ScConfirm].Close();
             
            _tempData.gachaTemp.platinumRun = true;
            _tempData.gachaSelectTemp.isUseScT = true;
            _tempData.gachaSelectTemp.scIdolId = _scIdolId;

            //MEMO: NEW　演出 (ASで判定)
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Gacha_Anim);

            _state = State.FadeOut;
        }

        private void CallBackScExeFailure(NetworkTask.ResultCode result)
        {
            // OnPopupClose sends _state back to the list or the detail popup.
            _popup[(int)ePopupType.ScConfirm].Close();
        }

        private void CallBackScExeError(int result)
        {
            //スカウト券不足
            if (result == (int)Packet.ErrorCode.SCOUTED_SCOUT_NOT_ENOUGH) {
                // When scout tickets run short, the error popup resets the software once OK is
                // pressed.
                SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(_masterDataManager.GetStaticText(StaticText.TextId.Gacha0139), _masterDataManager.GetStaticText(StaticText.TextId.Gacha0140),
                    Popup.eButtonType.OK
                    , null
                    , () => {
                        Cute.ISoftwareReset.SoftwareReset();
                    });
            }
            _popup[(int)ePopupType.ScConfirm].Close();
        }
        //------ここまで------

        private IEnumerator LoadAlbum()
        {
            // Requests album data. Only success continues to the scout list.
            AlbumLoadTask task = new AlbumLoadTask();
            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessLoadAlbum, CallbackFail, CallbackError));
        }

        private void CallbackSuccessLoadAlbum(NetworkTask.ResultCode result)
        {
            // The flag is set before the replay, so the replay takes the list branch instead of
            // loading again.
            _tempData.gachaSelectTemp._isLoadAlbumData = true;
            OnClickScIdolListButton(_targetGachaId, _isHaveTicket);
        }

        /// <summary>
        /// Does nothing. The album flag stays false, so the next list button press tries the load
        /// again.
        /// </summary>
        private void CallbackError(int errorCode)
        {
            //アイドルアルバムの更新を完了出来なかった
        }

        /// <summary>
        /// Does nothing on failure. The same retry applies.
        /// </summary>
        private void CallbackFail(NetworkTask.ResultCode error)
        {
            //ダウンロードに失敗した際に呼ばれます
        }

        /// <summary>
        /// Public because it is the OK callback of the popup shown when no gacha is running.
        /// </summary>
        public void CloseButtonToHome()
        {
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home);
        }
    }
}
