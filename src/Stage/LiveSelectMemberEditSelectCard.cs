/*
 * Lets the player pick one of their cards to fill one slot of a live unit, then sends the change
 * to the server and returns to the previous party screen. Start queues the thumbnail downloads and
 * shared resources. FinishLoad builds the list, sort controls and popups through Init, and
 * StartViewProcess plays the in-animation. Tapping a card opens a confirm popup. Confirming
 * downloads a thumbnail, builds the new five-card lineup, sends it with a network task and, on
 * success, writes it into the local unit data before changing view. The press callback opens a
 * detail popup after a chain of texture and voice downloads. _tapOnFlag gates input across these
 * paths: it is cleared while an action runs and restored by popup callbacks or a short timer.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;

namespace Stage
{
    using static Cute.Toolbox;
    public class LiveSelectMemberEditSelectCard : LiveSelectViewBase
    {
        /// <summary>
        /// Seconds before SetTapFlagOn reopens taps after a sort, order or confirm action, so a
        /// quick second tap cannot start the same action twice.
        /// </summary>
        private const float ORDER_TAP_WAIT = 0.3f;
        // ポップアップサイズ
        private const int POPUP_HEIGHT_SELECT_CONFIRM = 580;
        /// <summary>
        /// Height of the shared titled popup when it holds the sort options; the confirm popup uses
        /// the 580 height above.
        /// </summary>
        private const int POPUP_HEIGHT_SORT = 600;
        /// <summary>
        /// Height of the untitled detail popup, set once in CreateDetailPopup.
        /// </summary>
        private const int POPUP_HEIGHT_DETAIL = 600;

        public SetPopupBack PopupBackSetting;
        /// <summary>
        /// Called with the new value whenever SetTapFlag or SetTapFlagOn changes the tap gate, but
        /// not by SetTapFlagFromEdit or by direct writes to _tapOnFlag; null means no listener.
        /// </summary>
        public CallbackSetFlagFunc CallbackMemberSetFlag;

        [SerializeField]
        private GameObject CardList;

        [SerializeField]
        private int _xNum;

        [SerializeField]
        private GameObject _memberEditSelectConfirmPopup;

        [SerializeField]
        private GameObject _viewRightObject;

        [SerializeField]
        private ViewInOutAnime _viewRightIn;

        [SerializeField]
        protected GameObject _memberSortPopup;

        [SerializeField]
        protected GameObject _basePopupTitleL;
        /// <summary>
        /// Instance built from _basePopupTitleL by CreatePopupTitleL and reused for both the
        /// select-confirm and sort popups; each use replaces its inner content.
        /// </summary>
        protected GameObject _popupTitleL;

        [SerializeField]
        protected GameObject _basePopupNoTitleL;
        /// <summary>
        /// Instance built from _basePopupNoTitleL and used only as the detail popup.
        /// </summary>
        protected GameObject _popupNoTitleL;

        [SerializeField]
        protected GameObject _memberPopupDetail;

        /// <summary>
        /// Component on the instantiated card list; it raises CallbackSerial on a tap and
        /// CallbackOnPress on a press, and is re-sorted whenever sort settings change.
        /// </summary>
        private MemberCardListLong _memberCardList;
        private GameObject _cardList;
        /// <summary>
        /// Replaced each time the sort popup content is built; OnClickSortDecideButton reads the
        /// two radio buttons below, so they describe the most recently built sort popup.
        /// </summary>
        private MemberPopupSort _baseMemberSortScript;
        private RadioButton _baseAttributeRadioButton;
        private RadioButton _baseParameterRadioButton;
        private MemberPopupEditSelectConfirm _memberPopupEditSelect;

        /// <summary>
        /// Fetched in Awake from this GameObject; used for every thumbnail and voice download and
        /// unloaded in FinishSceneOutAnime.
        /// </summary>
        private MemberCardDownloadManager _manager;

        /// <summary>
        /// Serial of the card currently in the slot being edited; zero or less means the slot is
        /// empty, so the confirm popup gets no outgoing card.
        /// </summary>
        private int _editUserCardId;
        /// <summary>
        /// Serial of the card the player tapped; reset to 0 on leaving, which makes
        /// CallbackChangeDecide and SetCardChangeUnit return without changes.
        /// </summary>
        private int _selectedUserCardId;
        /// <summary>
        /// Slot position inside the unit being edited, compared with CENTER_UNIT_INDEX to decide
        /// the leader warning.
        /// </summary>
        private int _editIndex;

        /// <summary>
        /// Unit ids touched by SetCardChangeUnit, keyed by insertion order (0, 1, 2 and so on);
        /// each id is added at most once.
        /// </summary>
        private Dictionary<int,int> _unitDataList = new Dictionary<int, int>();
        /// <summary>
        /// Five card serials in slot order, built by SetEditTempTask and sent by StartLoad as the
        /// new lineup.
        /// </summary>
        private List<int> _unitIdList = new List<int>();

        private GameObject _baseMemberSortPopupObject;
        private UILabel _sortLabel;
        private UILabel _orderLabel;
        private GameObject _baseSortPopupObject;
        private MemberSortObject _memberSortObject;
        private GameObject _baseMemberSortPopup;

        private Popup _detailPopup;
        private UILabel _baseSortLabel;
        private UILabel _baseOrderLabel;

        private MemberPopupIdolDetail _memberPopupIdolScript;

        /// <summary>
        /// True from SetDetailPopup until OnClickCloseButton, so the back key can close the detail
        /// popup through the same path as its button.
        /// </summary>
        private bool _detailPopupOnFlag;

        /// <summary>
        /// Popup currently open, kept so the OS back key can close it; each close handler clears
        /// it.
        /// </summary>
        private Popup _popup;

        private MemberUnitLiveEditTask _memberUnitEditTask;

        /// <summary>
        /// True while the unit change request is in flight; the back button is blocked until
        /// CallbackSuccessUnit clears it.
        /// </summary>
        private bool _isConnect;
        /// <summary>
        /// Input gate: card taps, the order button, the confirm popup and back actions are ignored
        /// while it is false.
        /// </summary>
        private bool _tapOnFlag = true;
        /// <summary>
        /// Set once the view starts leaving, so neither the back button nor a late success callback
        /// can trigger a second view change.
        /// </summary>
        private bool _isChangeScene;
        /// <summary>
        /// Set by StartViewProcess; the back button and the view change after saving both wait for
        /// it.
        /// </summary>
        private bool _isInit;
        /// <summary>
        /// Makes the in-animation and sort label refresh in StartViewProcess run only on the first
        /// call.
        /// </summary>
        private bool _InAnimStarted;

        public delegate void CallbackSetFlagFunc(bool flag);
        public delegate void DelegateFunc();
        public delegate void SetPopupBack(Popup popup);

        protected virtual void Awake()
        {
            // The download manager is looked up here because Start builds its download list from
            // it.
            _manager = GetComponent<MemberCardDownloadManager>();
        }

        private void Start()
        {
            SingletonMonoBehaviour<SceneManager>.instance.SetFooterAllDisable();
            //重複ポップアップの表示判定を常にFalseにする
            SingletonMonoBehaviour<TempData>.instance.liveTemp._isDuplicatePopup = false;

            // Prepares the right-side in/out animation; the in-animation itself starts only in
            // StartViewProcess.
            _viewRightIn.Init(false, true);
            var tempData = SingletonMonoBehaviour<TempData>.instance.memberTemp;
            // Collects each distinct card id from the owned list whose MIDDLE thumbnail index is
            // not yet recorded in memberTemp, so only missing thumbnails are requested. For
            // example, two owned copies of one card id give one entry, and a card whose index
            // CheckIndexList already reports gives none.
            List<int> newResourceList = new List<int>();
            if (_manager != null)
            {
                List<WorkCardData.CardData> memberList = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetMemberList();
                for (int i = 0; i < memberList.Count; ++i)
                {
                    WorkCardData.CardData cardData = memberList[i];
                    if (!newResourceList.Contains(cardData.GetCardId()))
                    {
                        int index = _manager.CalcIndex(cardData.GetCardId(), (int)MemberCardDownloadManager.TUMB_SIZE.MIDDLE);
                        if (!tempData.CheckIndexList(index))
                        {
                            newResourceList.Add(cardData.GetCardId());
                        }
                    }
                }
            }
            // ローカルリソース取得
            if (newResourceList.Count > 0)
            {
                // Requests the missing middle thumbnails with no completion callback.
                _manager.SetDownloadAndLoadTextureList(newResourceList, null,
                    (int)MemberCardDownloadManager.TUMB_SIZE.MIDDLE);
            }

            // Queues three animation bundles and registers them with the resource controller
            // before the scene manager's StartLoad call.
            MemberResourceController resource = MemberResourceController.Instance;
            resource.AddLoadResourceList("anime_fl_cmn_henseicursor_00.unity3d", false);
            resource.AddLoadResourceList("anime_fl_cmn_henseidowncursor_00.unity3d", false);
            resource.AddLoadResourceList("anime_fl_cmn_henseiupcursor_00.unity3d", false);
            resource.RegistLoadResourceList();

            SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
        }

        public override void FinishLoad()
        {
            SingletonMonoBehaviour<SceneManager>.instance.SetFooterAllDisable();

            // Init builds the card list and popups before the 0.5 second timer calls
            // PreparedSceneStart.
            Init();
            NGUISurpport.Timer(this, 0.5f, SingletonMonoBehaviour<LiveSelectSceneManager>.instance.PreparedSceneStart);
        }

        public override void PrepareEndView()
        {
            // EventDelegate binds by method name, so FinishSceneOutAnime must keep this exact
            // name; it runs cleanup once the right-side out-animation finishes.
            EventDelegate viewOutAnim = new EventDelegate(this, "FinishSceneOutAnime");
            _viewRightIn.SetOutCallBack(viewOutAnim);
            _viewRightIn.PlayOutAnimation(true);
            SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
        }

        /// <summary>
        /// 画面初期化
        /// </summary>
        private void Init()
        {
            // Order matters here. SetMemberSortPopup fills _baseMemberSortPopup, the base labels
            // and _memberSortObject, which the next two calls read. CreateBaseCardList then
            // creates the card list and _popupNoTitleL, which SetCardList and CreateDetailPopup
            // need. If _memberSortPopup is unassigned, _memberSortObject stays null and
            // SetSortPopup cannot get its buttons.
            SetMemberSortPopup(_viewRightObject);
            gameObject.SetActive(true);

            CreateBaseCardList(_manager, _baseMemberSortPopup, _baseSortLabel, _baseOrderLabel);
            SetSortPopup(_memberSortObject.GetSortButton(), _memberSortObject.GetOrderButton());

            // ユニット編成情報取得
            int unitId = (int) SingletonMonoBehaviour<TempData>.instance.liveTemp._liveSelectEditUnit;
            int index = (int) SingletonMonoBehaviour<TempData>.instance.liveTemp._liveSelectEditMember;

            // The unit id and slot index come from TempData set by the previous screen; the unit
            // id must exist in the unit dictionary or this lookup throws.
            WorkUnitData.UnitData unitData =
                SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[unitId];

            // Serial currently in the edited slot; SetCardList stores it as _editUserCardId and
            // marks it as selected in the list.
            int _userCardId = unitData.GetUnitSerial(index);
            SetCardList(_userCardId,unitId, index);

            // ヘッダー設定
            SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(
                SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0002));
            SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplainWithOutline(
                SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0085));

            // The detail popup is built once here and only refilled per card in SetDetailPopup.
            CreateDetailPopup();
        }

        /// <summary>
        /// 画面開始処理
        /// </summary>
        public override void StartViewProcess()
        {
            // ヘッダー表示OFF
            SingletonMonoBehaviour<SceneManager>.instance.SetHeaderActive(false);
            // Marks the view as ready, which allows the back button and the view change after
            // saving.
            _isInit = true;

            if (!_InAnimStarted)
            {
                _InAnimStarted = true;
                LocalData.MemberSortOrderData sortData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
                MemberSingleton<MemberListManager>.instance.SetSortLabel(_sortLabel, sortData.sortMemberEditParameter);
                // Scroll plates are reset and the sort label refreshed before the in-animation, so
                // the list appears at its start with the stored sort name.
                _memberCardList.wrapScrollManager.ResetPlatePosition();
                _viewRightIn.PlayInAnimation(true);
                SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();
                SingletonMonoBehaviour<LiveSelectSceneManager>.instance.FinishSceneInAnime();
            }
        }

        /// <summary>
        /// カードリスト生成
        /// </summary>
        public void CreateBaseCardList(MemberCardDownloadManager manager, GameObject memberSortPopup, UILabel sortLabel,
            UILabel orderLabel)
        {
            LocalData.MemberSortOrderData sortData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;

            // Keeps the sort popup template and the two labels for later sort and order changes.
            _baseMemberSortPopupObject = memberSortPopup;
            _sortLabel = sortLabel;
            _orderLabel = orderLabel;

            //カードリストの表示
            _cardList = Instantiate(CardList);
            _cardList.transform.parent = _viewRightObject.transform;
            _cardList.transform.localPosition = Vector3.zero;
            _cardList.transform.localScale = Vector3.one;

            _memberCardList = _cardList.GetComponent<MemberCardListLong>();
            _memberCardList.SetCardDownLoadManager(manager);
            // The list type and reset must be set on the shared list manager before
            // CreateCardDataList builds the cards.
            MemberSingleton<MemberListManager>.instance.listType = (int)GameDefine.eCardListType.Edit_thumb;
            MemberSingleton<MemberListManager>.instance.SetResetSetting();
            _memberCardList.CreateCardDataList(_xNum, 0);
            // A tap goes to the select-confirm popup; a press goes to the detail popup.
            _memberCardList.CallbackSerial = CallbackTouchSelectCard;
            _memberCardList.CallbackOnPress = CallbackOnPress;
            _memberCardList.clickFlag = true;
            _memberCardList.SetNonIdolText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0076));

            CreatePopupTitleL();
            CreatePopupNoTitleL();
            // The order label is set twice: directly from static text here, and through its
            // SystemTextLabelSetting key below. Both choose Common0040 for Increment and
            // Common0039 otherwise.
            SetBaseOrderLabel((int)sortData.memberEditOrder);

            //順序オートローカライズ
            SystemTextLabelSetting textLabelOrder = _orderLabel.gameObject.GetComponent<SystemTextLabelSetting>();
            if ((int)sortData.memberEditOrder == (int)GameDefine.eSortOrder.Increment)
            {
                textLabelOrder.SetText("Common0040", null);
            }
            else
            {
                textLabelOrder.SetText("Common0039", null);
            }

            MemberSingleton<MemberListManager>.instance.SetSortLabel(_sortLabel, sortData.sortMemberEditParameter);
        }

        /// <summary>
        /// Maps the stored order to label text: Increment shows Common0040, any other value shows
        /// Common0039.
        /// </summary>
        private void SetBaseOrderLabel(int order)
        {
            if (order == (int)GameDefine.eSortOrder.Increment)
            {
                _orderLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(
                    StaticText.TextId.Common0040);
            }
            else
            {
                _orderLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(
                    StaticText.TextId.Common0039);
            }
        }

        /// <summary>
        /// Hooks the base sort and order buttons of the sort object to their click handlers.
        /// </summary>
        public void SetSortPopup(GameObject sortButtonObject, GameObject orderButtonObject)
        {
            StageButton2D _stageButton =
                sortButtonObject.GetComponent<StageButton2D>();
            EventDelegate.Add(_stageButton.onClick, OnClickBaseSortButton);

            StageButton2D _stageButton2 =
                orderButtonObject.GetComponent<StageButton2D>();
            EventDelegate.Add(_stageButton2.onClick, OnClickBaseOrderButton);
        }

        /// <summary>
        /// Records the slot being edited and tells the shared list manager and card list which
        /// serial and unit id to mark. It also turns off the list's edit mode and re-sorts with the
        /// stored attribute, parameter and order. The unitNum argument receives a unit id from
        /// Init.
        /// </summary>
        public void SetCardList(int editUserCardId,int unitNum, int unitIndex)
        {
            SetTapFlagOn();
            _editUserCardId = editUserCardId;
            _editIndex = unitIndex;
            MemberSingleton<MemberListManager>.instance.selectSerialId = editUserCardId;
            MemberSingleton<MemberListManager>.instance.unitId = unitNum;
            _memberCardList.selectRibbonUnitId = unitNum;
            _memberCardList.selectEventRibbonUnitId = -1;
            MemberSingleton<MemberListManager>.instance.listType = (int)GameDefine.eCardListType.Edit_thumb;
            _memberCardList.editFlag = false;

            LocalData.MemberSortOrderData sortData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;

            MemberSingleton<MemberListManager>.instance.SetSortLabel(_sortLabel, sortData.sortMemberEditParameter);

            _memberCardList.SortList(sortData.sortMemberEditAttribute, sortData.sortMemberEditParameter, sortData.memberEditOrder, 0);
        }

        /// <summary>
        /// Every card tap routes here; the confirm popup opens only if the tap gate is open.
        /// </summary>
        public void CallbackTouchSelectCard(int cardIndex, int serialId)
        {
            _selectedUserCardId = serialId;
            OnClickSelectedConfirm();
        }

        public MemberCardListLong FrameScript()
        {
            return _memberCardList;
        }

        //並び順変更ボタン
        public void OnClickBaseSortButton()
        {
            // Taps close while the sort popup is built and reopen through the timer after
            // ORDER_TAP_WAIT, whether or not the popup has been closed.
            SetTapFlag(false);
            CreateSortPopup();
            NGUISurpport.Timer(this, ORDER_TAP_WAIT, SetTapFlagOn);
        }

        //昇順・降順ボタン
        public void OnClickBaseOrderButton()
        {
            // Toggles the stored order between Increment and Deferment, updates the label and
            // re-sorts with the unchanged attribute and parameter. The change stays in the
            // in-memory sort data until SaveSortData writes it on leaving.
            LocalData.MemberSortOrderData sortData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
            if (_tapOnFlag)
            {
                SetTapFlag(false);
                if ((int)sortData.memberEditOrder == (int)GameDefine.eSortOrder.Increment)
                {
                    sortData.memberEditOrder = (int)GameDefine.eSortOrder.Deferment;
                }
                else
                {
                    sortData.memberEditOrder = (int)GameDefine.eSortOrder.Increment;
                }
                SetBaseOrderLabel(sortData.memberEditOrder);
                _memberCardList.SortList(sortData.sortMemberEditAttribute, sortData.sortMemberEditParameter, sortData.memberEditOrder, 0);
                NGUISurpport.Timer(this, ORDER_TAP_WAIT, SetTapFlagOn);
            }
        }

        /// <summary>
        /// Builds the select-confirm popup inside the shared titled popup: the first button cancels
        /// and the second commits the change.
        /// </summary>
        public void OnClickSelectedConfirm()
        {
            if (_tapOnFlag)
            {
                var manager = SingletonMonoBehaviour<WorkDataManager>.instance;
                SetTapFlag(false);
                var popupTitleL = _popupTitleL.GetComponent<Popup>();
                popupTitleL.height = POPUP_HEIGHT_SELECT_CONFIRM;
                popupTitleL.buttonType = Popup.eButtonType.OK_CANCEL;
                GameObject simulationPopup = setInnerDataOfPopup(popupTitleL, _memberEditSelectConfirmPopup, 0, 0, false);
                _memberPopupEditSelect = simulationPopup.GetComponent<MemberPopupEditSelectConfirm>();
                _memberPopupEditSelect.CreateEditConfirmPopup(_manager);

                // Each EventDelegate binds by method name and receives the popup as its first
                // parameter, so the handler names and their single Popup parameter must stay as
                // they are.
                var _eventDecide = new EventDelegate(this, "OnClickCancelButton");
                _eventDecide.parameters[0].value = popupTitleL;
                popupTitleL.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, _eventDecide);

                //リーダー交代チェック用
                var changeEvent = new EventDelegate(this, "OnClickChangeDecideButton");
                changeEvent.parameters[0].value = popupTitleL;
                popupTitleL.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, changeEvent);

                //編成リーダー
                bool changeLeaderFrag = false;
                // The leader warning is raised when the edited slot is the center slot. It is also
                // raised further down when the tapped card already sits in this unit's center,
                // because the swap in SetEditTempTask would move it out of that slot.
                if (_editIndex == manager.unitData.CENTER_UNIT_INDEX)
                {
                    changeLeaderFrag = true;
                }

                /// 入れ替えスロットのカードデータ
                WorkCardData.CardData changeCard = null;
                // A slot serial of zero or less counts as empty, so the popup gets a null outgoing
                // card.
                if (_editUserCardId > 0)
                {
                    changeCard = manager.cardData.GetCardDataWithSerial(_editUserCardId);
                }

                /// 入れ替えカードデータ
                WorkCardData.CardData cardData = manager.cardData.GetCardDataWithSerial(_selectedUserCardId);

                // Unit id from the list manager, set by SetCardList; zero or less skips the center
                // check.
                if (MemberSingleton<MemberListManager>.instance.unitId > 0)
                {
                    //編成情報
                    WorkUnitData.UnitData nowData =
                        manager.unitData.dictionary[MemberSingleton<MemberListManager>.instance.unitId];

                    //リーダー判定
                    if ((int)nowData.GetUnitSerial(manager.unitData.CENTER_UNIT_INDEX) == _selectedUserCardId)
                    {
                        changeLeaderFrag = true;
                    }
                }

                //ポップアップでオープンされるマスターデータ系の初期化
                _memberPopupEditSelect.SetEditConfirmPopup(changeCard, cardData, changeLeaderFrag);
                popupTitleL.Open();

                _popup = popupTitleL;
                // Taps reopen after ORDER_TAP_WAIT even while the popup stays open; the popup's
                // own buttons also restore the gate when pressed.
                NGUISurpport.Timer(this, ORDER_TAP_WAIT, SetTapFlagOn);
            }
        }

        /// <summary>
        /// ポップアップ生成
        /// </summary>
        private GameObject setInnerDataOfPopup(Popup popup, GameObject basePopup, float posX, float posY, bool sortFlag)
        {
            // The previous content is removed first because the titled popup is shared between the
            // confirm and sort content.
            popup.RemoveChild();
            //ポップアップの中身の作成
            GameObject obj = GameObject.Instantiate(basePopup);
            obj.SetActive(true);
            Vector3 posi = obj.transform.localPosition;
            posi.x = posX;
            posi.y = posY;
            obj.transform.localPosition = posi;

            //MemberPopupSortスクリプトの取得
            if (sortFlag)
            { //SortPopupであれば
                // With sortFlag set, the new sort component and its radio buttons are cached and
                // initialised from the stored attribute and parameter, so the popup opens showing
                // the current choice.
                _baseMemberSortScript = obj.GetComponent<MemberPopupSort>();

                //並び順ポップアップ設定
                _baseMemberSortScript.sortType = (int)GameDefine.eSortType.CenterChange;
                //並び順ポップアップ作成
                _baseMemberSortScript.CreatePopupColumn();

                _baseParameterRadioButton = _baseMemberSortScript.GetParameterRadioButton();
                _baseAttributeRadioButton = _baseMemberSortScript.GetAttributeRadioButton();

                LocalData.MemberSortOrderData sortData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
                _baseAttributeRadioButton.Init(sortData.sortMemberEditAttribute);
                _baseParameterRadioButton.Init(sortData.sortMemberEditParameter);
            }

            popup.AddChild(obj, 0f, 0f);
            return obj;
        }

        /// <summary>
        /// ポップアップ生成
        /// </summary>
        private GameObject setInnerDataOfPopup(Popup popup, GameObject basePopup, float posX, float posY)
        {
            // Same as the overload above without the sort setup; used for the detail popup
            // content.
            popup.RemoveChild();
            //ポップアップの中身の作成
            GameObject obj = GameObject.Instantiate(basePopup);
            obj.SetActive(true);
            Vector3 posi = obj.transform.localPosition;
            posi.x = posX;
            posi.y = posY;
            obj.transform.localPosition = posi;
            popup.AddChild(obj, 0f, 0f);
            return obj;
        }

        /// <summary>
        /// Builds the sort popup from the template kept by CreateBaseCardList: the first button
        /// cancels and the second applies. _popup points at it so the back key can close it.
        /// </summary>
        public void CreateSortPopup()
        {
            Popup popupTitleL = _popupTitleL.GetComponent<Popup>();
            popupTitleL.height = POPUP_HEIGHT_SORT;
            popupTitleL.buttonType = Popup.eButtonType.DECIDE_CANCEL;
            setInnerDataOfPopup(popupTitleL, _baseMemberSortPopupObject, 0, 0, true);
            {
                EventDelegate _event = new EventDelegate(this, "OnClickCancelButton");
                _event.parameters[0].value = popupTitleL;
                popupTitleL.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, _event);
            }

            {
                EventDelegate _event = new EventDelegate(this, "OnClickSortDecideButton");
                _event.parameters[0].value = popupTitleL;
                popupTitleL.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, _event);
            }

            popupTitleL.Open();
            _popup = popupTitleL;
        }

        /// <summary>
        /// Applies the radio choices from the popup just closed. It updates the label, re-sorts
        /// with the stored order, then copies attribute and parameter into the in-memory sort data,
        /// which SaveSortData writes later. Example: choosing attribute 2 and parameter 1 sorts by
        /// (2, 1, current order) and stores 2 and 1.
        /// </summary>
        public void OnClickSortDecideButton(Popup popup)
        {
            //ポップアップを閉じる
            popup.Close();
            _popup = null;
            //並び順用ラベル変更
            MemberSingleton<MemberListManager>.instance.SetSortLabel(_sortLabel, _baseParameterRadioButton.selectIndex);

            MemberSingleton<MemberListManager>.instance.listType = (int)GameDefine.eCardListType.Edit_thumb;
            LocalData.MemberSortOrderData sortData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;

            //カード一元素材選択画面の並び順変更
            _memberCardList.SortList(_baseAttributeRadioButton.selectIndex, _baseParameterRadioButton.selectIndex, sortData.memberEditOrder, 0);

            //並び順情報の保存
            sortData.sortMemberEditAttribute = _baseAttributeRadioButton.selectIndex;
            sortData.sortMemberEditParameter = _baseParameterRadioButton.selectIndex;
            SetTapFlag(true);
        }

        /// <summary>
        /// Commits the tapped card by downloading its small thumbnail; CallbackChangeDecide builds
        /// and sends the new lineup only from that download's completion callback. Taps reopen
        /// right after the download is requested.
        /// </summary>
        public void OnClickChangeDecideButton(Popup popup)
        {
            //ポップアップを閉じる
            popup.Close();
            _popup = null;

            WorkCardData.CardData cardData =
                SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(
                    _selectedUserCardId);

            _manager.SetDownloadAndLoadTexture(cardData.GetCardId(), () => { CallbackChangeDecide(); },
                (int)MemberCardDownloadManager.TUMB_SIZE.SMALL);

            SetTapFlag(true);
        }

        /// <summary>
        /// Shared cancel handler for the confirm and sort popups; it closes the popup and reopens
        /// taps with listener notification.
        /// </summary>
        public void OnClickCancelButton(Popup popup)
        {
            //ポップアップを閉じる
            popup.Close();
            _popup = null;
            SetTapFlag(true);
        }

        public ViewInOutAnime GetViewRightAnime()
        {
            return _viewRightIn;
        }

        /// <summary>
        /// Opens the detail popup for a pressed card, then closes the gate with listener
        /// notification. The gate reopens when the popup finishes opening (SetTapOn) or is closed.
        /// </summary>
        public void CallbackOnPress(int cardIndex, int serialId)
        {
            if (_tapOnFlag)
            {
                CallbackOnClickPress(cardIndex, serialId);
                SetTapFlag(false);
            }
        }

        /// <summary>
        /// Sets the gate without notifying CallbackMemberSetFlag.
        /// </summary>
        public void SetTapFlagFromEdit(bool flag)
        {
            _tapOnFlag = flag;
        }

        /// <summary>
        /// Sets the gate and reports the new value to CallbackMemberSetFlag when a listener is set.
        /// </summary>
        public void SetTapFlag(bool flag)
        {
            _tapOnFlag = flag;
            if (CallbackMemberSetFlag != null)
            {
                CallbackMemberSetFlag(flag);
            }
        }

        /// <summary>
        /// Parameterless form used by timers: opens the gate and reports true to the listener.
        /// </summary>
        public void SetTapFlagOn()
        {
            _tapOnFlag = true;
            if (CallbackMemberSetFlag != null)
            {
                CallbackMemberSetFlag(true);
            }
        }

        /// <summary>
        /// Writes the in-memory sort order, attribute and parameter to local storage; called on
        /// back and when the out-animation finishes.
        /// </summary>
        public void SaveSortData()
        {
            LocalData.MemberSortOrderData sortData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
            sortData.Save();
        }

        /// <summary>
        /// Instantiates the sort object under the given parent and keeps its hidden popup template
        /// and labels. Init must run this before CreateBaseCardList and SetSortPopup.
        /// </summary>
        public void SetMemberSortPopup(GameObject parent)
        {
            //並び順用ポップアップの生成
            if (_memberSortPopup != null)
            {
                _baseSortPopupObject = NGUITools.AddChild(parent, _memberSortPopup);
                _memberSortObject = _baseSortPopupObject.GetComponent<MemberSortObject>();

                _baseMemberSortPopup = _memberSortObject.GetPopupSort();
                _baseMemberSortPopup.SetActive(false);
                _baseSortLabel = _memberSortObject.GetSortLabel();
                _baseOrderLabel = _memberSortObject.GetOrderLabel();
            }
        }

        /// <summary>
        /// Creates the titled popup once, inactive and parented under this view; later calls keep
        /// the existing instance.
        /// </summary>
        private void CreatePopupTitleL()
        {
            if (_popupTitleL == null)
            {
                GameObject basePopup = Instantiate(_basePopupTitleL);
                basePopup.SetActive(false);
                basePopup.transform.SetParent(this.transform);
                basePopup.transform.localScale = Vector3.one;
                _popupTitleL = basePopup;
            }
        }

        private void CreatePopupNoTitleL()
        {
            if (_popupNoTitleL == null)
            {
                GameObject basePopup = Instantiate(_basePopupNoTitleL);
                basePopup.SetActive(false);
                basePopup.transform.SetParent(this.transform);
                basePopup.transform.localScale = Vector3.one;
                _popupNoTitleL = basePopup;
            }
        }

        /// <summary>
        /// Sets up the detail popup with a single OK button. Its content is created once, and its
        /// protect callback keeps the card list's protect icon in step with changes made in the
        /// popup.
        /// </summary>
        public void CreateDetailPopup()
        {
            _detailPopup = _popupNoTitleL.GetComponent<Popup>();
            _detailPopup.height = POPUP_HEIGHT_DETAIL;
            _detailPopup.buttonType = Popup.eButtonType.OK;

            GameObject simulationPopup = setInnerDataOfPopup(_detailPopup, _memberPopupDetail, 0, 0);
            _memberPopupIdolScript = simulationPopup.GetComponent<MemberPopupIdolDetail>();
            _memberPopupIdolScript.CreateDetailFrame(_manager, GameDefine.eLeaderSkillDisplay.Normal);
            _memberPopupIdolScript.CallbackProtect = (serialId, flag) =>
            {
                _memberCardList.SetProtectIcon(serialId, flag, false);
            };

            var _eventDecide = new EventDelegate(this, "OnClickCloseButton");
            _eventDecide.parameters[0].value = _detailPopup;
            _detailPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, _eventDecide);
        }

        /// <summary>
        /// Clears the gate and then sets it again through SetTapFlagFromEdit, so after this call
        /// the gate is open without a listener notification. CallbackOnPress closes it afterwards.
        /// </summary>
        public void CallbackOnClickPress(int cardIndex, int serialId)
        {
            if (_tapOnFlag)
            {
                _tapOnFlag = false;
                SetTapFlagFromEdit(true);
                SetDetailPopup(cardIndex, serialId);
            }
        }

        /// <summary>
        /// 詳細ポップアップの処理
        /// </summary>
        public void SetDetailPopup(int cardIndex, int serialId)
        {
            // Filling the popup is deferred to callbacks. The before-open callback passes the card
            // to the detail script, the after-open callback shows the right panel and reopens
            // taps, and the after-close callback restores list scrolling.
            WorkCardData.CardData cardData =
                SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(serialId);

            _detailPopup.SetCallbackFuncBeforeOpningPopup(() =>
            {
                Popup popup = _detailPopup;
                MemberPopupIdolDetail memberPopupIdolScript = _memberPopupIdolScript;
                WorkCardData.CardData cardDataFix = cardData;
                memberPopupIdolScript.SetCardData(cardDataFix, null, null, true, true, null);
            });

            _detailPopup.SetCallbackFuncAfterOpningPopup(() =>
            {
                _memberPopupIdolScript.VisibleRightPanel(true);
                SetTapOn();
            });

            _detailPopup.SetCallbackFuncAfterClosingPopup(() =>
            {
                if (_memberCardList.defaultEnabledScrollView)
                {
                    _memberCardList.scrollView.enabled = true;
                    StageUtil.RestrictWithinBounds(_memberCardList.scrollView);
                }
            });

            //先にマスクだけ上げておく
            SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);

            // The chain runs FULL texture, then BIG texture, then voice data, each started in the
            // previous completion callback. The popup opens only after all three, with the right
            // panel hidden until the after-open callback.
            _manager.SetDownloadAndLoadTexture(cardData.GetCardId(), () =>
            {
                _manager.SetDownloadAndLoadTexture(cardData.GetCardId(), () =>
                {
                    _manager.DownloadVoiceData(cardData.GetCardId(), () =>
                    {
                        _memberPopupIdolScript.VisibleRightPanel(false);
                        _detailPopup.Open();
                        SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
                    });
                }, (int)MemberCardDownloadManager.TUMB_SIZE.BIG);
            }, (int)MemberCardDownloadManager.TUMB_SIZE.FULL);

            // Remembers whether the list was scrollable and disables scrolling while the popup is
            // up. The after-close callback re-enables it only if it was enabled, and keeps the
            // list within bounds.
            _memberCardList.defaultEnabledScrollView = _memberCardList.scrollView.enabled;
            if (_memberCardList.defaultEnabledScrollView)
            {
                _memberCardList.scrollView.enabled = false;
            }

            _popup = _detailPopup;
            _detailPopupOnFlag = true;
        }

        /// <summary>
        /// Stops any voice still playing, reopens taps without listener notification, closes the
        /// popup and clears the detail flag.
        /// </summary>
        public virtual void OnClickCloseButton(Popup popup)
        {
            if (SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice())
            {
                SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
            }
            _tapOnFlag = true;
            SetTapFlagFromEdit(true);
            popup.Close();
            _detailPopupOnFlag = false;
        }

        public virtual void SetTapOn()
        {
            _tapOnFlag = true;
            SetTapFlagFromEdit(true);
        }

        /// <summary>
        /// OSの戻るキー操作用
        /// </summary>
        public override void OnPushOsBackKey()
        {
            // The back key does nothing while the gate is closed. With a popup open, the detail
            // popup closes through OnClickCloseButton with the enter sound, and other popups close
            // directly with the cancel sound. With no popup open, it acts as the back button.
            if (_tapOnFlag)
            {
                if (_popup != null)
                {
                    if (_detailPopupOnFlag)
                    {
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
                        OnClickCloseButton(_popup);
                    }
                    else
                    {
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
                        // Closing directly skips the popup's button handlers; the confirm and sort
                        // paths already reopen taps through their ORDER_TAP_WAIT timer.
                        _popup.Close();
                    }
                    _popup = null;
                    return;
                }
                else
                {
                    SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
                    OnClickBackButton();
                }
            }
        }

        /// <summary>
        /// 戻るボタン押下
        /// </summary>
        public override void OnClickBackButton()
        {
            // Leaves only once: the view must have started, no view change may be under way and no
            // save request may be in flight.
            if (_tapOnFlag && _isInit && !_isChangeScene && !_isConnect)
            {
                // Sort settings are saved and the selection cleared before changing view. The
                // target is Tour_Live_Party_Select if that was the previous view, otherwise
                // Live_Select_Party_Select.
                SaveSortData();
                _selectedUserCardId = 0;
                _isChangeScene = true;
                if (SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetPreViewId() ==
                    LiveSelectSceneManager.eViewId.Tour_Live_Party_Select)
                {
                    SingletonMonoBehaviour<LiveSelectSceneManager>.instance.ChangeView(
                        LiveSelectSceneManager.eViewId.Tour_Live_Party_Select);
                }
                else
                {
                    SingletonMonoBehaviour<LiveSelectSceneManager>.instance.ChangeView(
                        LiveSelectSceneManager.eViewId.Live_Select_Party_Select);
                }
                _viewRightIn.PlayOutAnimation(true);
                SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
            }
        }

        /// <summary>
        /// Runs after the small thumbnail arrives; a cleared selection (0) skips both the lineup
        /// build and the request.
        /// </summary>
        public void CallbackChangeDecide()
        {
            if (_selectedUserCardId > 0)
            {
                SetEditTempTask();
                StartCoroutine(StartLoad());
            }
        }

        private IEnumerator StartLoad()
        {
            // Sends the main unit id, the edited unit id and the five-serial lineup from
            // SetEditTempTask; _isConnect stays true until the success callback.
            _memberUnitEditTask = new MemberUnitLiveEditTask();
            var manager = SingletonMonoBehaviour<WorkDataManager>.instance;
            int nowUnitId = manager.unitData.GetMainUnit().unitId;
            var unitId = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveSelectEditUnit;

            _memberUnitEditTask.SetParameter(nowUnitId, unitId, _unitIdList);

            _isConnect = true;

            yield return StartCoroutine(NetworkManager.Connect(_memberUnitEditTask, CallbackSuccessUnit, CallbackLoad, null));
        }

        /// <summary>
        /// On success, first applies the lineup to the local unit data, then changes view once
        /// using the same target rule as the back button. It registers FinishSceneOutAnime to run
        /// when the out-animation ends.
        /// </summary>
        private void CallbackSuccessUnit(NetworkTask.ResultCode resultCode)
        {
            _isConnect = false;
            SetCardChangeUnit();
            if (_isInit && !_isChangeScene)
            {
                _isChangeScene = true;

                if (SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetPreViewId() ==
                    LiveSelectSceneManager.eViewId.Tour_Live_Party_Select)
                {
                    SingletonMonoBehaviour<LiveSelectSceneManager>.instance.ChangeView(
                        LiveSelectSceneManager.eViewId.Tour_Live_Party_Select);
                }
                else
                {
                    SingletonMonoBehaviour<LiveSelectSceneManager>.instance.ChangeView(
                        LiveSelectSceneManager.eViewId.Live_Select_Party_Select);
                }

                SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();

                EventDelegate viewOutAnim = new EventDelegate(this, "FinishSceneOutAnime");
                _viewRightIn.SetOutCallBack(viewOutAnim);
                _viewRightIn.PlayOutAnimation(true);
            }
        }

        private void CallbackLoad(NetworkTask.ResultCode error)
        {
        }

        /// <summary>
        /// Builds the five-serial lineup to send without changing unit data. If the tapped card
        /// already sits in another slot, that slot gets the edited slot's card, so the two swap.
        /// Example: serials [10, 20, 30, 40, 50], editing slot 1 and selecting 40 gives changeId 20
        /// at changeIndex 3 and the list [10, 40, 30, 20, 50]. CostumeSelectManager.ChangeCard is
        /// told about both changed slots.
        /// </summary>
        public void SetEditTempTask()
        {
            var manager = SingletonMonoBehaviour<WorkDataManager>.instance;
            var unitId = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveSelectEditUnit;
            var index = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveSelectEditMember;
            WorkUnitData.UnitData unitData = manager.unitData.dictionary[unitId];
            int changeId = -1;
            int changeIndex = -1;
            _unitIdList.Clear();
            // Both loops assume five slots per unit.
            for (int i = 0; i < 5; i++)
            {
                if (index != i)
                {
                    if (_selectedUserCardId == (int)unitData.GetUnitSerial(i))
                    {
                        changeId = unitData.GetUnitSerial(index);
                        changeIndex = i;
                        CostumeSelectManager.ChangeCard(unitId,i,changeId,false);
                    }
                }
            }

            for (int i = 0; i < 5; i++)
            {
                if (index == i)
                {
                    _unitIdList.Add(_selectedUserCardId);
                }
                else
                {
                    _unitIdList.Add(unitData.GetUnitSerial(i));
                }
            }

            if (changeId >= 0 && changeIndex >= 0)
            {
                _unitIdList[changeIndex] = changeId;
            }
            CostumeSelectManager.ChangeCard(unitId,index,_selectedUserCardId,false);
        }

        /// <summary>
        /// 切り替えたIdol情報セット
        /// </summary>
        public void SetCardChangeUnit()
        {
            // Writes the same swap into the local unit data after the server accepts it, and
            // decides the duplicate popup flag; a cleared selection returns at once.
            if (_selectedUserCardId <= 0)
            {
                return;
            }
            var idolIdList = new List<int>();
            var isDuplicate = false;
            var manager = SingletonMonoBehaviour<WorkDataManager>.instance;
            WorkCardData.CardData cardData = manager.cardData.GetCardDataWithSerial(_selectedUserCardId);
            var unitId = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveSelectEditUnit;
            var index = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveSelectEditMember;
            WorkUnitData.UnitData unitData = manager.unitData.dictionary[unitId];
            // During this loop the edited slot still holds its previous card, because the selected
            // serial is written only after the loop. Each filled slot's character id is collected
            // to detect repeats.
            for (int i = 0; i < 5; i++)
            {
                if (index != i)
                {
                    if (_selectedUserCardId == (int)unitData.GetUnitSerial(i))
                    {
                        int changeId = unitData.GetUnitSerial(index);
                        unitData.SetUnitSerial(i, changeId);
                    }
                }

                if ((int)unitData.GetUnitSerial(i) > 0)
                {
                    WorkCardData.CardData otherCardData = manager.cardData.GetCardDataWithSerial(unitData.GetUnitSerial(i));
                    if (!isDuplicate)
                    {
                        if (idolIdList.Contains(otherCardData.GetCharaId()))
                        {
                            isDuplicate = true;
                        }
                    }
                    idolIdList.Add(otherCardData.GetCharaId());

                    // The duplicate popup flag is raised when another filled slot has the same
                    // character as the selected card.
                    if ((int)otherCardData.GetCharaId() == (int)cardData.GetCharaId() && index != i)
                    {
                        //重複ポップアップ表示フラグをTRUEにする
                        SingletonMonoBehaviour<TempData>.instance.liveTemp._isDuplicatePopup = true;
                    }
                }
            }

            // If the loop found two filled slots sharing a character, the flag is cleared again,
            // so it stays set only when the collected ids had no repeat.
            if (isDuplicate)
            {
                SingletonMonoBehaviour<TempData>.instance.liveTemp._isDuplicatePopup = false;
            }

            unitData.SetUnitSerial(index, _selectedUserCardId);

            // Records the unit id once; with an empty dictionary the first unit gets key 0, and
            // the next new one gets key 1.
            if (!_unitDataList.ContainsValue(unitData.unitId))
            {
                int listIndex = _unitDataList.Count;
                _unitDataList.Add(listIndex,unitData.unitId);
            }
        }

        /// <summary>
        /// Cleanup after the out-animation: saves sort settings, clears the selection, reopens
        /// taps, releases temporary resources, resets memberTemp and unloads pending textures
        /// before ending the view.
        /// </summary>
        private void FinishSceneOutAnime()
        {
            SaveSortData();
            _selectedUserCardId = 0;
            _tapOnFlag = true;
            MemberResourceController.Instance.ReleaseLoadTemporaryList();
            SingletonMonoBehaviour<TempData>.instance.memberTemp.Reset();
            _manager.UnloadDeleteList();
            _manager.UnloadInstansDeleteLest();
            SingletonMonoBehaviour<LiveSelectSceneManager>.instance.EndView();
        }
    }
}
