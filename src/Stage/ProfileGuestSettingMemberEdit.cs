/*
 * A card picker for the profile's leader or guest (support) slots, built over a long member card
 * list with sort and order controls. Init stores the managers and the shared
 * ProfileGuestSettingData, and DownloadAndLoadCardIcons queues any missing card textures and then
 * builds the view once before calling back. CreateView adds the sort popup object, instantiates
 * the card list, restores the saved sort and order, and wires the sort and order buttons. A tap
 * either sets the leader or opens a confirm popup for a guest slot, and a press opens the card
 * detail popup. The handlers share _tapOnFlag as a gate: each clears it, and it is reopened when
 * its action or popup finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using eSortOrder = Stage.GameDefine.eSortOrder;

namespace Stage
{
    public class ProfileGuestSettingMemberEdit : MonoBehaviour
    {
        /// <summary>
        /// Passed as the first argument, with 0, to CreateCardDataList in CreateBaseCardList.
        /// </summary>
        private const int                               NUM_ICON_X = 8;

#region TEXT
        /// <summary>
        /// The unnumbered pair sets the title bar when StartViewInAnimation runs for a guest slot,
        /// and the "2" pair when it runs for the leader.
        /// </summary>
        private const StaticText.TextId TEXT_TITLE_IDOL = StaticText.TextId.Profile0036;
        private const StaticText.TextId TEXT_TITLE_EXPLANE = StaticText.TextId.Profile0038;
        private const StaticText.TextId TEXT_TITLE_IDOL2 = StaticText.TextId.Profile0037;
        private const StaticText.TextId TEXT_TITLE_EXPLANE2 = StaticText.TextId.Profile0039;

        /// <summary>
        /// Read by SetBaseOrderLabel, which writes the resolved text straight into the order label.
        /// </summary>
        private const StaticText.TextId TEXT_ASC = StaticText.TextId.Common0040;
        private const StaticText.TextId TEXT_DESC = StaticText.TextId.Common0039;

        /// <summary>
        /// Ids handed to the order label's SystemTextLabelSetting in CreateBaseCardList; they name
        /// the same entries as TEXT_ASC and TEXT_DESC, so both ways of setting the label show the
        /// same wording.
        /// </summary>
        private const string ID_TEXT_ASC = "Common0040";
        private const string ID_TEXT_DESC = "Common0039";
#endregion // TEXT

        /// <summary>
        /// Assigned to both ribbon unit ids of the card list when it is built.
        /// </summary>
        private const int NOT_SET_RIBBON = -1;

        /// <summary>
        /// Instantiated once by CreateBaseCardList and placed under _viewRightIn, which also
        /// parents the sort popup object and drives this view's slide animations.
        /// </summary>
        [SerializeField] private GameObject                 _prefabMemberCardListLong = null;
        [SerializeField] private GameObject                 _prefabMemberSortPopup = null;
        [SerializeField] private ViewInOutAnime             _viewRightIn = null;

        /// <summary>
        /// Single input gate: a tap, press, sort or order handler returns at once while it is
        /// false, so only one interaction runs at a time.
        /// </summary>
        private bool                                        _tapOnFlag = true;

        /// <summary>
        /// Both managers are set only by Init, which must run before the other public methods.
        /// </summary>
        private MemberCardDownloadManager                   _memberCardDownloadManager;
        private ProfilePopupManager                         _popupManager;

        private ProfileGuestSettingData                     _guestSettingData;
        private MemberCardListLong                          _memberCardList;
        private UnityEngine.GameObject                      _cardList;
        /// <summary>
        /// Stay null until CreateSortPopup first builds the sort popup; after that they hold the
        /// popup's radio buttons.
        /// </summary>
        private RadioButton                                 _baseAttributeRadioButton;
        private RadioButton                                 _baseParameterRadioButton;
        private UILabel                                     _sortLabel;
        private UILabel                                     _orderLabel;

        /// <summary>
        /// Filled by SetMemberSortPopup; CreateView passes the two labels on to CreateBaseCardList,
        /// which stores them again as _sortLabel and _orderLabel.
        /// </summary>
        private UnityEngine.GameObject                      _baseSortPopupObject;
        private MemberSortObject                            _memberSortObject = null;
        private UnityEngine.GameObject                      _baseMemberSortPopup;

        private UILabel                                     _baseSortLabel;
        private UILabel                                     _baseOrderLabel;

        /// <summary>
        /// Makes CreateView run once, even if DownloadAndLoadCardIcons is called again.
        /// </summary>
        private bool                                        _isCreateView = false;

        /// <summary>
        /// Snapshot of the radio selections taken when the sort popup opens, restored by
        /// RollbackRadioButtonIndex if the popup is cancelled.
        /// </summary>
        private int                                         _tmpAttributeIndex = 0;
        private int                                         _tmpParamIndex     = 0;

        public bool tapOnFlag { get { return _tapOnFlag; } set { _tapOnFlag = value; } }

        /// <summary>
        /// Both callbacks are invoked without a null check, so a caller sets them before a leader
        /// or guest card can be chosen.
        /// </summary>
        private System.Action _callbackChangeLeaderCard = null;
        public System.Action callbackChangeLeaderCard { set { _callbackChangeLeaderCard = value; } }
        private System.Action _callbackChangeGuestCard = null;
        public System.Action callbackChangeGuestCard { set { _callbackChangeGuestCard = value; } }

        /// <summary>
        /// Stores the collaborators and resets the slide animation; call it before
        /// DownloadAndLoadCardIcons.
        /// </summary>
        public void Init( MemberCardDownloadManager dManager, ProfilePopupManager pManager,
                          ProfileGuestSettingData guestSettingData)
        {
            _memberCardDownloadManager = dManager;
            _popupManager = pManager;
            _guestSettingData = guestSettingData;

            _viewRightIn.Init(false, true);
        }

        /// <summary>
        /// Collects each distinct card id in the member list that the temp data does not already
        /// list, requests those textures at LOW priority, then builds the view and calls back.
        /// Example: members with ids 100, 100 and 200, where 200's index is listed, give a request
        /// list of [100]. With no download manager the list stays empty, so the view is built at
        /// once.
        /// </summary>
        public void DownloadAndLoadCardIcons( System.Action callbackFunc )
        {
            TempData.MemberTempData tempDataInstance = SingletonMonoBehaviour<TempData>.instance.memberTemp;

            List<int> downloadCardList = new List<int>();
            if (_memberCardDownloadManager != null) {
                List<WorkCardData.CardData> cardList = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetMemberList();
                int cardCount = cardList.Count;
                for (int i = 0; i < cardCount; ++i) {
                    WorkCardData.CardData cardData = cardList[i];

                    int cardId = (int)cardData.GetCardId();
                    // Several owned cards can share one card id; each id is requested once.
                    if (downloadCardList.Contains(cardId)) {
                        continue;
                    }

                    // The index comes from the card id together with LOW priority; an index
                    // already in the temp member data's index list means the card is skipped.
                    int index = _memberCardDownloadManager.CalcIndex( cardId, (int)MemberCardDownloadManager.eDownloadPriority.LOW );
                    if (tempDataInstance.CheckIndexList(index)) {
                        continue;
                    }

                    downloadCardList.Add(cardId);
                }
            }

            if (downloadCardList.Count > 0) {
                // The view is built only when the textures finish loading, and only then is the
                // caller told.
                _memberCardDownloadManager.SetDownloadAndLoadTextureList(downloadCardList, delegate() {
                    CreateView();
                    callbackFunc();
                }, (int)MemberCardDownloadManager.eDownloadPriority.LOW );
            } else {
                CreateView();
                callbackFunc();
            }
        }

        /// <summary>
        /// Picks the title and explanation texts by slot kind, slides the view in, and runs
        /// callbackFunc when the slide-in animation ends; the title bar animates at the same time.
        /// </summary>
        public void StartViewInAnimation( System.Action callbackFunc, bool isLeaderCard = false )
        {
            SceneManager         sceneManagerInstance = SingletonMonoBehaviour<SceneManager>.instance;
            MasterDataManager    masterDataManager    = SingletonMonoBehaviour<MasterDataManager>.instance;

            if (isLeaderCard) {
                sceneManagerInstance.SetTitleBarTitle(masterDataManager.GetStaticText(TEXT_TITLE_IDOL2));
                sceneManagerInstance.SetTitleBarExplainWithOutline(masterDataManager.GetStaticText(TEXT_TITLE_EXPLANE2));
            }
            else {
                sceneManagerInstance.SetTitleBarTitle(masterDataManager.GetStaticText(TEXT_TITLE_IDOL));
                sceneManagerInstance.SetTitleBarExplainWithOutline(masterDataManager.GetStaticText(TEXT_TITLE_EXPLANE));
            }

            _viewRightIn.SetInCallBack(new EventDelegate(delegate() {
                callbackFunc();
            }));
            _viewRightIn.PlayInAnimation(true);

            SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();
        }

        /// <summary>
        /// Slides the view and title bar out; callbackFunc runs when the out animation ends.
        /// </summary>
        public void StartViewOutAnimation( System.Action callbackFunc )
        {
            _viewRightIn.SetOutCallBack(new EventDelegate(delegate() {
                callbackFunc();
            }));
            _viewRightIn.PlayOutAnimation(true);

            SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
        }

        /// <summary>
        /// The gate stays closed while the sort popup is open and is reopened by the popup's
        /// after-closing callback set in CreateSortPopup.
        /// </summary>
        public void OnClickBaseSortButton()
        {
            if (_tapOnFlag == false) {
                return;
            }
            _tapOnFlag = false;

            CreateSortPopup();

            // Read after CreateSortPopup because the radio buttons are only assigned there on the
            // first call.
            _tmpAttributeIndex = _baseAttributeRadioButton.selectIndex;
            _tmpParamIndex = _baseParameterRadioButton.selectIndex;

            _popupManager.Open( FriendListPopupManager.ePopupType.GUEST_SETTING_EDIT_SORT );
        }

        /// <summary>
        /// Flips the stored order between ascending and descending, relabels the button and
        /// re-sorts at once; with no popup involved it reopens the gate itself. The change lives in
        /// LocalData memory until SaveSortData runs.
        /// </summary>
        public void OnClickBaseOrderButton()
        {
            if (_tapOnFlag == false) {
                return;
            }
            _tapOnFlag = false;

            LocalData.MemberSortOrderData sortOrderData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;

            // Any stored value other than ASC becomes ASC.
            if (sortOrderData.profileGuestEditOrder == (int)eSortOrder.ASC) {
                sortOrderData.profileGuestEditOrder = (int)eSortOrder.DESC;
            } else {
                sortOrderData.profileGuestEditOrder = (int)eSortOrder.ASC;
            }

            SetBaseOrderLabel(sortOrderData.profileGuestEditOrder);

            _memberCardList.SortList( sortOrderData.sortProfileGuestEditAttribute,
                                      sortOrderData.sortProfileGuestEditParameter,
                                      sortOrderData.profileGuestEditOrder
            );

            _tapOnFlag = true;
        }

        /// <summary>
        /// Assigned as the detail popup's protect callback in SetDetailPopup, so toggling
        /// protection there updates the icon in this list.
        /// </summary>
        public void OnClickIdolDetailCardProtectButton( int serialId, bool tapFlag )
        {
            _memberCardList.SetProtectIcon(serialId, tapFlag);
        }

        /// <summary>
        /// Set as the card list's press callback; the gate is reopened by the detail popup's
        /// after-closing callback.
        /// </summary>
        public void CallbackOnPress( int cardIndex, int serialId )
        {
            if (_tapOnFlag == false) {
                return;
            }
            _tapOnFlag = false;

            SetDetailPopup(cardIndex, serialId);
        }

        /// <summary>
        /// Writes the in-memory sort order data to storage; changes from the order button and the
        /// sort popup are kept only in memory until this runs.
        /// </summary>
        public void SaveSortData()
        {
            LocalData.MemberSortOrderData sortOrderData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;

            sortOrderData.Save();
        }

        /// <summary>
        /// Only returns the wrap scroll plates to their start position; the list contents are not
        /// rebuilt.
        /// </summary>
        public void ResetAllCardIcons()
        {
            ResetScrollView();
        }

        private void ResetScrollView()
        {
            _memberCardList.wrapScrollManager.ResetPlatePosition();
        }

        /// <summary>
        /// SetMemberSortPopup has to run first, because it supplies _memberSortObject and the two
        /// labels that the later calls read.
        /// </summary>
        private void CreateView()
        {
            if (_isCreateView) {
                return;
            }

            _isCreateView = true;

            this.gameObject.SetActive(true);

            SetMemberSortPopup( _viewRightIn.gameObject );

            CreateBaseCardList(_memberCardDownloadManager, _baseSortLabel, _baseOrderLabel);

            SetSortButton(_memberSortObject.GetSortButton(), _memberSortObject.GetOrderButton());

            _memberCardList.wrapScrollManager.ResetPlatePosition();
        }

        /// <summary>
        /// Builds the card list under the sliding view, hooks its tap and press callbacks, and
        /// restores the saved attribute, parameter and order into both labels and the sort.
        /// </summary>
        private void CreateBaseCardList( MemberCardDownloadManager manager, UILabel sortLabel, UILabel orderLabel )
        {
            _sortLabel = sortLabel;
            _orderLabel = orderLabel;

            _cardList = Instantiate(_prefabMemberCardListLong);
            _cardList.transform.parent = _viewRightIn.gameObject.transform;
            _cardList.transform.localPosition = UnityEngine.Vector3.zero;
            _cardList.transform.localScale = UnityEngine.Vector3.one;

            _memberCardList = _cardList.GetComponent<MemberCardListLong>();
            _memberCardList.SetCardDownLoadManager( manager );

            // The shared list manager is switched to this screen's list type before its reset and
            // the card data are built.
            MemberSingleton<MemberListManager>.instance.listType = (int)MemberListManager.eListType.PROFILE_GUEST_EDIT;
            MemberSingleton<MemberListManager>.instance.SetResetSetting();
            _memberCardList.CreateCardDataList(NUM_ICON_X, 0);

            _memberCardList.CallbackSerial = CallbackTouchSelectCard;
            _memberCardList.CallbackOnPress = CallbackOnPress;
            _memberCardList.clickFlag = true;
            _memberCardList.ribbonFlag = true;
            _memberCardList.selectRibbonUnitId = NOT_SET_RIBBON;
            _memberCardList.selectEventRibbonUnitId = NOT_SET_RIBBON;
            _memberCardList.SetNonIdolText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0076));

            LocalData.MemberSortOrderData sortOrderData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;

            // The order label is set twice: as text here, then as a text id on its
            // SystemTextLabelSetting just below; both pick descending for any value other than
            // ASC.
            SetBaseOrderLabel(sortOrderData.profileGuestEditOrder);

            SystemTextLabelSetting systemTextLabelSetting = _orderLabel.gameObject.GetComponent<SystemTextLabelSetting>();
            if (sortOrderData.profileGuestEditOrder == (int)eSortOrder.ASC) {
                systemTextLabelSetting.SetText(ID_TEXT_ASC);
            }
            else {
                systemTextLabelSetting.SetText(ID_TEXT_DESC);
            }

            // The sort label shows the saved parameter index.
            MemberSingleton<MemberListManager>.instance.SetSortLabel(_sortLabel, sortOrderData.sortProfileGuestEditParameter);

            _memberCardList.SortList(
                sortOrderData.sortProfileGuestEditAttribute,
                sortOrderData.sortProfileGuestEditParameter,
                sortOrderData.profileGuestEditOrder
            );
        }

        /// <summary>
        /// Any value other than ASC shows the descending text.
        /// </summary>
        private void SetBaseOrderLabel( int order )
        {
            if (order == (int)eSortOrder.ASC) {
                _orderLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(TEXT_ASC);
            }
            else {
                _orderLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(TEXT_DESC);
            }
        }

        /// <summary>
        /// Adds the click handlers without removing older ones; this is reached only through
        /// CreateView, which runs once, so each button gets one handler.
        /// </summary>
        private void SetSortButton( UnityEngine.GameObject sortButtonObject, UnityEngine.GameObject orderButtonObject )
        {
            StageButton2D sortButtonClickEvent = sortButtonObject.GetComponent<StageButton2D>();
            EventDelegate.Add(sortButtonClickEvent.onClick, new EventDelegate.Callback(OnClickBaseSortButton));

            StageButton2D orderButtonClickEvent = orderButtonObject.GetComponent<StageButton2D>();
            EventDelegate.Add(orderButtonClickEvent.onClick, new EventDelegate.Callback(OnClickBaseOrderButton));
        }

        /// <summary>
        /// Set as the card list's tap callback. For the leader it stores the serial id, loads the
        /// leader card's texture at HIGH priority, calls back once it is loaded, and reopens the
        /// gate at once. For a guest slot it opens a confirm popup comparing the slot's current
        /// card with the tapped one.
        /// </summary>
        public void CallbackTouchSelectCard(int cardIndex, int serialId)
        {
            if (_tapOnFlag == false) {
                return;
            }
            _tapOnFlag = false;

            switch (_guestSettingData.changeType) {
                case ProfileGuestSettingData.eChangeType.Leader:
                    // leaderCardData is read after the serial id is stored, so the texture
                    // requested is the card just chosen.
                    _guestSettingData.leaderSerialId = serialId;

                    int leaderCardId = (int)_guestSettingData.leaderCardData.GetCardId();
                    _memberCardDownloadManager.SetDownloadAndLoadTexture( leaderCardId, delegate() {
                        _callbackChangeLeaderCard();
                    }, (int)MemberCardDownloadManager.eDownloadPriority.HIGH );

                    // The gate is reopened before the texture load finishes.
                    _tapOnFlag = true;
                    break;
                case ProfileGuestSettingData.eChangeType.GuestCute:
                case ProfileGuestSettingData.eChangeType.GuestCool:
                case ProfileGuestSettingData.eChangeType.GuestPassion:
                case ProfileGuestSettingData.eChangeType.GuestAll:
                    // Maps the slot kind to its attribute to find the card now in that slot; the
                    // default case is unreachable under the outer cases.
                    WorkCardData.CardData prevCardData;
                    switch (_guestSettingData.changeType) {
                        case ProfileGuestSettingData.eChangeType.GuestCute:
                            prevCardData = _guestSettingData.GetSupportIdolWorkCardData(GameDefine.eAttributeType.Cute);
                            break;
                        case ProfileGuestSettingData.eChangeType.GuestCool:
                            prevCardData = _guestSettingData.GetSupportIdolWorkCardData(GameDefine.eAttributeType.Cool);
                            break;
                        case ProfileGuestSettingData.eChangeType.GuestPassion:
                            prevCardData = _guestSettingData.GetSupportIdolWorkCardData(GameDefine.eAttributeType.Passion);
                            break;
                        case ProfileGuestSettingData.eChangeType.GuestAll:
                            prevCardData = _guestSettingData.GetSupportIdolWorkCardData(GameDefine.eAttributeType.All);
                            break;
                        default :
                            prevCardData = null;
                            break;
                    }

                    WorkCardData.CardData selectCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(serialId);

                    // First delegate cancels and only closes; second confirms and writes the
                    // serial id into the slot.
                    _popupManager.OpenPopupMemberEditConfirm(
                        new EventDelegate[] { new EventDelegate(delegate() {
                            _popupManager.ClosePopup();
                        }), new EventDelegate(delegate() {
                            _popupManager.ClosePopup();

                            // changeType is read again when confirm is pressed, not when the popup
                            // was opened.
                            switch (_guestSettingData.changeType) {
                                case ProfileGuestSettingData.eChangeType.GuestCute:
                                    _guestSettingData.SetSupportSerialId(GameDefine.eAttributeType.Cute, serialId);
                                    _callbackChangeGuestCard();
                                    break;
                                case ProfileGuestSettingData.eChangeType.GuestCool:
                                    _guestSettingData.SetSupportSerialId(GameDefine.eAttributeType.Cool, serialId);
                                    _callbackChangeGuestCard();
                                    break;
                                case ProfileGuestSettingData.eChangeType.GuestPassion:
                                    _guestSettingData.SetSupportSerialId(GameDefine.eAttributeType.Passion, serialId);
                                    _callbackChangeGuestCard();
                                    break;
                                case ProfileGuestSettingData.eChangeType.GuestAll:
                                    _guestSettingData.SetSupportSerialId(GameDefine.eAttributeType.All, serialId);
                                    _callbackChangeGuestCard();
                                    break;
                            }
                        })}
                        , _memberCardDownloadManager
                        , prevCardData
                        , selectCardData
                    );
                    // Reopening the gate after the popup closes covers both cancel and confirm.
                    _popupManager.popupMemberEditSelectConfirm.SetCallbackFuncAfterClosingPopup(
                        delegate() {
                            _tapOnFlag = true;
                        }
                    );
                    break;
            }
        }

        /// <summary>
        /// Restores the radio selections saved when the sort popup opened; used by the popup's
        /// cancel delegate.
        /// </summary>
        public void RollbackRadioButtonIndex()
        {
            _baseAttributeRadioButton.selectIndex = _tmpAttributeIndex;
            _baseParameterRadioButton.selectIndex = _tmpParamIndex;
        }

        /// <summary>
        /// Builds the sort popup only on its first use, so its delegates and radio buttons are
        /// bound once. The confirm delegate updates the sort label, re-sorts with the chosen
        /// indices and the order stored at that moment, then copies the indices into the sort order
        /// data without saving it.
        /// </summary>
        private void CreateSortPopup()
        {
            if (_popupManager.popupMemberSort == null) {
                LocalData.MemberSortOrderData sortOrderData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;

                _popupManager.CreatePopupMemberSort(
                    new EventDelegate[] { new EventDelegate(delegate() {
                        _popupManager.ClosePopup();

                        RollbackRadioButtonIndex();
                    }), new EventDelegate(delegate() {
                        _popupManager.ClosePopup();

                        MemberSingleton<MemberListManager>.instance.SetSortLabel(_sortLabel, _baseParameterRadioButton.selectIndex);

                        // The list type is set again before sorting because the list manager is
                        // shared through MemberSingleton.
                        MemberSingleton<MemberListManager>.instance.listType = (int)MemberListManager.eListType.PROFILE_GUEST_EDIT;
                        _memberCardList.SortList(_baseAttributeRadioButton.selectIndex, _baseParameterRadioButton.selectIndex, sortOrderData.profileGuestEditOrder);

                        sortOrderData.sortProfileGuestEditAttribute   = _baseAttributeRadioButton.selectIndex;
                        sortOrderData.sortProfileGuestEditParameter   = _baseParameterRadioButton.selectIndex;
                    })}, _memberSortObject.GetPopupSort().GetComponent<MemberPopupSort>());
                _popupManager.popupMemberSort.SetCallbackFuncAfterClosingPopup(
                    delegate() {
                        _tapOnFlag = true;
                    }
                );

                // The radio buttons start from the saved attribute and parameter only here, when
                // the popup is created.
                _baseParameterRadioButton = _popupManager.memberSortPopup.GetParameterRadioButton();
                _baseAttributeRadioButton = _popupManager.memberSortPopup.GetAttributeRadioButton();
                _baseAttributeRadioButton.Init(sortOrderData.sortProfileGuestEditAttribute);
                _baseParameterRadioButton.Init(sortOrderData.sortProfileGuestEditParameter);
            }
        }

        /// <summary>
        /// Adds the sort popup prefab under parent and keeps its popup part hidden until opened.
        /// The sort label's SystemTextLabelSetting is turned off, while the order label's stays on
        /// and gets a text id in CreateBaseCardList.
        /// </summary>
        private void SetMemberSortPopup( UnityEngine.GameObject parent )
        {
            _baseSortPopupObject = NGUITools.AddChild(parent, _prefabMemberSortPopup);
            _memberSortObject = _baseSortPopupObject.GetComponent<MemberSortObject>();

            _baseMemberSortPopup = _memberSortObject.GetPopupSort();
            _baseMemberSortPopup.SetActive(false);

            _baseSortLabel = _memberSortObject.GetSortLabel();
            NGUISurpport.SetTextFormat(_baseSortLabel, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);
            _baseSortLabel.gameObject.GetComponent<SystemTextLabelSetting>().enabled = false;

            _baseOrderLabel = _memberSortObject.GetOrderLabel();
        }

        /// <summary>
        /// Chains loads for one card: its texture at NORMAL priority, then again at ENDURE, then
        /// its voice data, and only then opens the detail popup. The scroll view is frozen at once
        /// and restored by the popup's after-closing callback.
        /// </summary>
        private void SetDetailPopup( int cardIndex, int serialId )
        {
            WorkCardData.CardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(serialId);

            _memberCardDownloadManager.SetDownloadAndLoadTexture( (int)cardData.GetCardId(), delegate() {
                _memberCardDownloadManager.SetDownloadAndLoadTexture( (int)cardData.GetCardId(), delegate() {
                    _memberCardDownloadManager.DownloadVoiceData( (int)cardData.GetCardId(), delegate() {
                        // The popup and its after-opening callback are created once; the closing
                        // and before-opening callbacks are set again on each call because they
                        // capture this card.
                        if (_popupManager.idleDetailPopup == null) {
                            _popupManager.CreatePopupIdleDetail( new EventDelegate(delegate() {
                                _popupManager.ClosePopup();
                            }), _memberCardDownloadManager );
                            _popupManager.popupIdolDetail.SetCallbackFuncAfterOpningPopup(
                                delegate() {
                                    _popupManager.idleDetailPopup.VisibleRightPanel(true);
                                }
                            );
                        }

                        _popupManager.popupIdolDetail.SetCallbackFuncAfterClosingPopup(delegate() {
                            // Voice playing in the detail popup is stopped on close, and the
                            // scroll view is re-enabled and pulled back inside its bounds only if
                            // it was enabled before.
                            if (_popupManager.idleDetailPopup.playVoiceFlag == true) {
                                SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
                            }
                            if (_memberCardList.defaultEnabledScrollView == true) {
                                _memberCardList.scrollView.enabled = true;
                                StageUtil.RestrictWithinBounds(_memberCardList.scrollView);
                            }

                            _tapOnFlag = true;
                        });

                        _popupManager.popupIdolDetail.SetCallbackFuncBeforeOpningPopup(delegate () {
                            _popupManager.idleDetailPopup.SetCardData(cardData, null, null, protectFlag: true);
                            _popupManager.idleDetailPopup.CallbackProtect = OnClickIdolDetailCardProtectButton;
                        });

                        _popupManager.Open( FriendListPopupManager.ePopupType.IDLE_DETAIL_PROFILE );
                    });
                }, (int)MemberCardDownloadManager.eDownloadPriority.ENDURE );
            }, (int)MemberCardDownloadManager.eDownloadPriority.NORMAL );

            // Runs right after the loads are scheduled, before they finish, so the list cannot
            // scroll while the card loads; its earlier state is kept for the close callback.
            _memberCardList.defaultEnabledScrollView = _memberCardList.scrollView.enabled;
            if (_memberCardList.defaultEnabledScrollView) {
                _memberCardList.scrollView.enabled = false;
            }
        }
    }
}
