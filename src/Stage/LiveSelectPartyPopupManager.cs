/*
 * Manages the live-select party screen's popups through three shared container popups. The main
 * container holds the supporter list (slot 0) and card detail (slot 1). The small-title container
 * holds download (2), duplicate (3) and master-plus confirm (4), and the large-title container
 * holds unit select (5). Each Open method records _openPopupType, builds its content the first
 * time, shows only that slot and opens the container. Init must run first. Card info and unit
 * select are also pushed on a pair of stacks that Close pops first, and the shared buttons choose
 * their action from the stack top or _openPopupType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    public class LiveSelectPartyPopupManager : MonoBehaviour
    {
        /// <summary>
        /// Equals the number of ePopupType values and is used only as the initial capacity of the
        /// two stacks.
        /// </summary>
        public const int POPUP_TYPE_NUM = 6;

        /// <summary>
        /// Assigned to the container's height when the matching content is shown. The supporter
        /// list uses 580 normally and 610 when IsNonSupporter is true.
        /// </summary>
        private const int SUPPORTER_POPUP_HEIGHT = 580;
        private const int NON_SUPPORTER_POPUP_HEIGHT = 610;
        private const int IDOL_DETAIL_POPUP_HEIGHT = 600;
        private const int DOWNLOAD_POPUP_HEIGHT = 260;
        private const int DUPLICATE_POPUP_HEIGHT = 420;
        private const int MASTER_PLUS_CONFIRM_POPUP_HEIGHT = 365;
        private const int UNIT_SELECT_POPUP_HEIGHT = 600;

        /// <summary>
        /// Given to both title containers when they are created.
        /// </summary>
        private const int POPUP_SORT_ORDER = 11000;
        private const int POPUP_DEPTH = 1100;

        /// <summary>
        /// Applied to the main container only by OpenCardInfoPopup, giving card detail a higher
        /// sort order than the title containers (12000 against 11000).
        /// </summary>
        private const int CARD_INFO_SORT_ORDER = 12000;
        private const int CARD_INFO_DEPTH = 1200;

        /// <summary>
        /// Passed to the detail content's SetSortingOrder when it is created.
        /// </summary>
        private const int CARD_DETAIL_SORTING_ORDER = 12510;

        /// <summary>
        /// Each value from 0 to 5 is also the child slot that content is added under in its
        /// container.
        /// </summary>
        public enum ePopupType
        {
            Suppoter,
            Card_Info,
            DownLoad,
            Duplicate,
            MasterPlusConfirm,
            UnitSelect,
        }

        /// <summary>
        /// Prefabs cloned by Init and the Create methods.
        /// </summary>
        [SerializeField]
        private GameObject _popup = null;
        [SerializeField]
        private GameObject _supporterPopup = null;
        [SerializeField]
        private GameObject _memberPopupIdolDetail = null;
        [SerializeField]
        private GameObject _popupTitleS = null;
        [SerializeField]
        private GameObject _popupTitleL = null;
        [SerializeField]
        private GameObject _downLoadPopup = null;
        [SerializeField]
        private GameObject _duplicatePopup = null;
        [SerializeField]
        private GameObject _masterPlusConfirmPopup = null;
        [SerializeField]
        private GameObject _unitSelectPopup = null;

        /// <summary>
        /// Let each Create method build its content only once. Unit select is guarded by its
        /// component reference instead.
        /// </summary>
        private bool _isExistSupporterPopup;
        private bool _isExistCardInfoPopup;
        private bool _isExistDownLoadPopup;
        private bool _isExistDuplicatePopup;
        private bool _isExistMasterPlusConfirmPopup;

        /// <summary>
        /// _isActive marks that a popup is shown, and _isOpening covers main-container opens until
        /// OnFinishOpen. _isCanClose blocks Close until the current container has finished opening.
        /// </summary>
        private bool _isActive;
        private bool _isOpening;
        private bool _isCanClose;

        /// <summary>
        /// Type of the latest Open call, used as the current type whenever the type stack is empty.
        /// </summary>
        private ePopupType _openPopupType;
        /// <summary>
        /// Pushed together by StackPopup and popped together by Close, so the two tops describe the
        /// same popup.
        /// </summary>
        private Stack<Popup> _popupStack = new Stack<Popup>(POPUP_TYPE_NUM);
        private Stack<ePopupType> _popupTypeStack = new Stack<ePopupType>(POPUP_TYPE_NUM);

        /// <summary>
        /// Set by OpenDownloadPopup. A value of 0 makes the download button start a solo load, and
        /// any other value goes to StartAnotherVerDataLoad.
        /// </summary>
        private int _soundLiveId;

        /// <summary>
        /// Container components: _popupClass comes from Init, and the two title containers are
        /// created on first need.
        /// </summary>
        private Popup _popupClass;
        private Popup _popupTitleSClass;
        private Popup _popupTitleLClass;
        private LiveSelectSupporterPopup _supporterPopupClass;
        private MemberPopupIdolDetail _memberPopupIdolDetailClass;
        private LiveSelectDownLoadPopup _downLoadPopupClass;
        private LiveSelectDuplicatePopup _duplicatePopupClass;
        private LiveSelectMasterPlusConfirmPopup _masterPlusConfirmPopupClass;
        private LiveSelectUnitSelectPopup _unitSelectPopupClass;

        private Action _finishSoundDownload;//サウンド選択時の終了コールバック
        /// <summary>
        /// Invoked from OnFinishClose only when the master-plus popup was closed through its OK
        /// button, which sets _isMasterPlusConfirm. The flag is reset on each open.
        /// </summary>
        private Action _pushOkMasterPlusConfirm;
        private bool _isMasterPlusConfirm;

        /// <summary>
        /// Copied into the unit-select content only in CreateUnitSelectPopup. Assigning another
        /// dictionary later does not update an existing instance, and the same holds for
        /// _liveStatus.
        /// </summary>
        private Dictionary<int, Texture2D> _cardIconTextures;

        private LiveSelectParty.eLiveStatus _liveStatus;

        /// <summary>
        /// Called by DecideUnit with the chosen id. It is invoked without a null check, so it must
        /// be set before a unit is decided.
        /// </summary>
        private Action<int> _unitSelectAction;
        public Dictionary<int, Texture2D> cardIconTextures
        {
            set { _cardIconTextures = value; }
        }

        public LiveSelectParty.eLiveStatus liveStatus
        {
            set { _liveStatus = value; }
        }

        public Action<int> unitSelectAction
        {
            get { return _unitSelectAction; }
            set { _unitSelectAction = value; }
        }

        /// <summary>
        /// Must run before any Open or Create method, since they all use _popupClass. Builds the
        /// main container under this object, wires its close button and its after-open and
        /// after-close callbacks, and clears the existence flags.
        /// </summary>
        public void Init()
        {
            GameObject popup = GameObject.Instantiate(_popup);
            popup.transform.SetParent(gameObject.transform);
            // SetParent keeps world scale by default, so local scale is set back to one.
            popup.transform.localScale = Vector3.one;

            _popupClass = popup.GetComponent<Popup>();
            _popupClass.buttonType = Popup.eButtonType.CLOSE;

            // EventDelegate finds the handler by method name, so renaming OnPushCloseButton
            // requires changing this string as well.
            var onCloseButtonCallback = new EventDelegate(this, "OnPushCloseButton");
            _popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, onCloseButtonCallback);

            _popupClass.SetCallbackFuncAfterClosingPopup(OnFinishClose);

            _popupClass.SetCallbackFuncAfterOpningPopup(OnFinishOpen);

            _isExistSupporterPopup = false;
            _isExistCardInfoPopup = false;
            _isExistDownLoadPopup = false;
            _isExistDuplicatePopup = false;
            _isExistMasterPlusConfirmPopup = false;

            _isActive = false;
            _isOpening = false;

        }

        /// <summary>
        /// Puts the supporter list in slot 0. Its first-load callback is what finally opens the
        /// container, through FinishLoadSupporterPopup.
        /// </summary>
        public void CreateSupporterPopup()
        {
            if (_isExistSupporterPopup)
            {
                return;
            }
            _isExistSupporterPopup = true;

            GameObject supporterPopup = GameObject.Instantiate(_supporterPopup);

            _supporterPopupClass = supporterPopup.GetComponent<LiveSelectSupporterPopup>();
            _supporterPopupClass.Init();

            _supporterPopupClass._finishFirstLoad = () =>
            {
                FinishLoadSupporterPopup();
            };

            _popupClass.AddChild(0, supporterPopup, 0, 0);
        }

        /// <summary>
        /// Builds the card detail frame in slot 1 with its own sorting order.
        /// </summary>
        public void CreateCardInfoPopup()
        {
            if (_isExistCardInfoPopup)
            {
                return;
            }
            _isExistCardInfoPopup = true;

            GameObject memberPopupIdolDetail = GameObject.Instantiate(_memberPopupIdolDetail);

            _memberPopupIdolDetailClass = memberPopupIdolDetail.GetComponent<MemberPopupIdolDetail>();
            _memberPopupIdolDetailClass.CreateDetailFrame();
            _memberPopupIdolDetailClass.SetSortingOrder(CARD_DETAIL_SORTING_ORDER);

            _popupClass.AddChild(1, memberPopupIdolDetail, 0, 0);

        }

        /// <summary>
        /// Puts the download content in slot 2. When its load finishes, FinishDownloadSoundData
        /// closes the container and notifies the caller.
        /// </summary>
        public void CreateDownLoadPopup()
        {

            if (_isExistDownLoadPopup)
            {
                return;
            }
            _isExistDownLoadPopup = true;

            // Download, duplicate and master-plus content share the small-title container, so each
            // makes sure it exists first.
            CreatePopupTitleS();

            GameObject downLoadPopup = GameObject.Instantiate(_downLoadPopup);

            _downLoadPopupClass = downLoadPopup.GetComponent<LiveSelectDownLoadPopup>();
            _downLoadPopupClass.Init();
            _downLoadPopupClass._finishLoad = () =>
            {
                FinishDownloadSoundData();
            };

            _popupTitleSClass.AddChild(2, downLoadPopup, 0, 0);

        }

        public void CreateDuplicatePopup()
        {
            if (_isExistDuplicatePopup)
            {
                return;
            }

            _isExistDuplicatePopup = true;
            CreatePopupTitleS();

            GameObject duplicatePopup = GameObject.Instantiate(_duplicatePopup);

            _duplicatePopupClass = duplicatePopup.GetComponent<LiveSelectDuplicatePopup>();
            _duplicatePopupClass.Init();

            _popupTitleSClass.AddChild(3, duplicatePopup, 0, 0);

        }

        public void CreateMasterPlusConfirmPopup()
        {
            if (_isExistMasterPlusConfirmPopup)
            {
                return;
            }
            _isExistMasterPlusConfirmPopup = true;
            CreatePopupTitleS();

            GameObject masterPlusConfirmPopup = GameObject.Instantiate(_masterPlusConfirmPopup);

            _masterPlusConfirmPopupClass = masterPlusConfirmPopup.GetComponent<LiveSelectMasterPlusConfirmPopup>();
            _masterPlusConfirmPopupClass.Init();

            _popupTitleSClass.AddChild(4, masterPlusConfirmPopup, 0, 0);

        }

        /// <summary>
        /// Card textures and live status must be assigned before Init, which receives this manager.
        /// </summary>
        public void CreateUnitSelectPopup()
        {

            if (_unitSelectPopupClass != null)
            {
                return;
            }

            GameObject gameObj = GameObject.Instantiate(_unitSelectPopup);
            _unitSelectPopupClass = gameObj.GetComponent<LiveSelectUnitSelectPopup>();
            _unitSelectPopupClass.cardIconTextures = _cardIconTextures;

            _unitSelectPopupClass.Init(this, _liveStatus);

            CreatePopupTitleL();

            _popupTitleLClass.AddChild(5, gameObj, 0, 0);

        }

        /// <summary>
        /// Builds the small-title container once. Its second button (OK) and first button (cancel)
        /// are shared by download, duplicate and master-plus, and dispatch on the current popup
        /// type. Closing is allowed only once it has finished opening.
        /// </summary>
        private void CreatePopupTitleS()
        {
            if (_popupTitleSClass == null)
            {
                GameObject popupTitleS = GameObject.Instantiate(_popupTitleS);
                popupTitleS.transform.SetParent(gameObject.transform);
                popupTitleS.transform.localScale = Vector3.one;

                _popupTitleSClass = popupTitleS.GetComponent<Popup>();
                _popupTitleSClass.SetDepth(POPUP_DEPTH);
                _popupTitleSClass.SetSortOrder(POPUP_SORT_ORDER);
                _popupTitleSClass.SetCallbackFuncAfterClosingPopup(OnFinishClose);

                var onDownloadCallback = new EventDelegate(this, "OnPushDownloadButton");
                _popupTitleSClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, onDownloadCallback);
                var onCancelCallback = new EventDelegate(this, "OnPushDownloadCancelButton");
                _popupTitleSClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, onCancelCallback);

                _popupTitleSClass.SetCallbackFuncAfterOpningPopup(() =>
                {
                    _isCanClose = true;
                });
            }
        }

        /// <summary>
        /// Builds the large-title container once. Its button and after-open callbacks are bound per
        /// open in OpenUnitSelectPopup.
        /// </summary>
        private void CreatePopupTitleL()
        {

            if (_popupTitleLClass != null)
            {
                return;
            }
            GameObject popupTitleL = GameObject.Instantiate(_popupTitleL);
            popupTitleL.transform.SetParent(gameObject.transform);
            popupTitleL.transform.localScale = Vector3.one;

            _popupTitleLClass = popupTitleL.GetComponent<Popup>();
            _popupTitleLClass.SetDepth(POPUP_DEPTH);
            _popupTitleLClass.SetSortOrder(POPUP_SORT_ORDER);
            _popupTitleLClass.SetCallbackFuncAfterClosingPopup(OnFinishClose);

        }


        /// <summary>
        /// True while anything is stacked; otherwise falls back to _isActive, which OnFinishClose
        /// recomputes.
        /// </summary>
        public bool IsOpen()
        {
            if (_popupStack.Count > 0)
            {
                return true;
            }
            return _isActive;
        }

        public bool IsOpening()
        {
            return _isOpening;
        }

        public ePopupType OpenType()
        {
            //積まれたポップアップを優先して返す
            ePopupType openType = _popupTypeStack.Count > 0 ? _popupTypeStack.Peek() : _openPopupType;
            return openType;
        }

        public void SetFinishSoundDownLoadCallback(Action callback)
        {
            _finishSoundDownload = callback;
        }

        public void SetMasterPlusConfirmCallback(Action callback)
        {
            _pushOkMasterPlusConfirm = callback;
        }

        /// <summary>
        /// Not stacked, so Close on this popup closes every container. The container opens only
        /// after LoadData's first load reports back, so _isOpening stays true until OnFinishOpen.
        /// </summary>
        public void OpenSuppoterPopup(bool isMedley = false, List<int> serialIdList = null, int musicType = 0)
        {
            _openPopupType = ePopupType.Suppoter;

            CreateSupporterPopup();

            _isActive = true;
            _isOpening = true;
            _isCanClose = false;

            // Hides every slot and then shows only this one, since the main container also holds
            // card detail.
            _popupClass.SetActiveALLChildren(false);
            _popupClass.SetActiveChild(0, true);

            _supporterPopupClass.ResetData();
            _supporterPopupClass.SetData(isMedley, serialIdList, musicType);
            _supporterPopupClass.SetDefaultPosition();

            _popupClass.height = SUPPORTER_POPUP_HEIGHT;

            // For a non-supporter list, the height grows from 580 to 610 and the content shifts by
            // 15 on Y.
            if (_supporterPopupClass.IsNonSupporter())
            {
                _popupClass.height = NON_SUPPORTER_POPUP_HEIGHT;
                _supporterPopupClass.SetNonMemberPositionY(15);
            }

            _supporterPopupClass.LoadData();
        }

        /// <summary>
        /// Masks the scene and queues the large and petit card icons, plus the voice file when the
        /// card has one. The container opens, and the mask clears, only after all loads finish and
        /// the detail content has taken the card data. The main container's sort order and depth
        /// are raised here.
        /// </summary>
        public void OpenCardInfoPopup(WorkCardData.CardData cardData, bool guestFlag = false, bool protectFlag = true, bool isParty = false)
        {
            SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);

            CreateCardInfoPopup();

            _isActive = true;
            _isOpening = true;

            if (isParty)
            {
                _memberPopupIdolDetailClass.leaderSkillDisplay = GameDefine.eLeaderSkillDisplay.Special;
            }
            else
            {
                _memberPopupIdolDetailClass.leaderSkillDisplay = GameDefine.eLeaderSkillDisplay.Normal;
            }

            _openPopupType = ePopupType.Card_Info;
            _isCanClose = false;

            _popupClass.SetActiveALLChildren(false);
            _popupClass.SetActiveChild(1, true);
            _popupClass.height = IDOL_DETAIL_POPUP_HEIGHT;

            _popupClass.SetSortOrder(CARD_INFO_SORT_ORDER);
            _popupClass.SetDepth(CARD_INFO_DEPTH);

            SingletonMonoBehaviour<LiveSelectDownloadManager>
                .instance.AddLoadDataWithTextureCreate(LiveSelectDownloadManager.eTextureType.Card_Icon_L, (int)cardData.GetCardId());

            SingletonMonoBehaviour<LiveSelectDownloadManager>
                .instance.AddLoadDataWithTextureCreate(LiveSelectDownloadManager.eTextureType.Card_Icon_Petit, (int)cardData.GetCardId());

            // The cue sheet name is built from the card id; for example, card 100001 gives
            // v/card_100001.acb.
            if (SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.IsVoice((int)cardData.GetCardId()))
            {
                SingletonMonoBehaviour<LiveSelectDownloadManager>
                .instance.AddLoadData(string.Format("v/card_{0}.acb", cardData.GetCardId()),false);
            }

            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.LoadData(() =>
            {
                FinishDownloadCardInfo(cardData, guestFlag, protectFlag);
            });

            // Pushed at once, so IsOpen and OpenType report Card_Info while the assets are still
            // downloading.
            StackPopup(_popupClass, ePopupType.Card_Info);
        }

        /// <summary>
        /// Not stacked. The default liveId of 0 means solo data when OK is pressed.
        /// </summary>
        public void OpenDownloadPopup(int liveId = 0)
        {
            _isActive = true;
            _isCanClose = false;
            _soundLiveId = liveId;

            _openPopupType = ePopupType.DownLoad;

            CreateDownLoadPopup();

            _popupTitleSClass.SetActiveALLChildren(false);
            _popupTitleSClass.SetActiveChild(2, true);
            // With OK_CANCEL, the second button starts the download and the first button cancels
            // it.
            _popupTitleSClass.buttonType = Popup.eButtonType.OK_CANCEL;
            _popupTitleSClass.height = DOWNLOAD_POPUP_HEIGHT;

            _popupTitleSClass.Open();

        }

        public void OpenDuplicatePopup()
        {
            _isActive = true;
            _isCanClose = false;

            _openPopupType = ePopupType.Duplicate;

            CreateDuplicatePopup();

            _popupTitleSClass.SetActiveALLChildren(false);
            _popupTitleSClass.SetActiveChild(3, true);
            _popupTitleSClass.buttonType = Popup.eButtonType.OK;
            _popupTitleSClass.height = DUPLICATE_POPUP_HEIGHT;

            _popupTitleSClass.Open();

        }

        public void OpenMasterPlusConfirmPopup()
        {
            _isActive = true;
            _isCanClose = false;

            // Reset so that a cancel cannot reuse an earlier OK.
            _isMasterPlusConfirm = false;

            _openPopupType = ePopupType.MasterPlusConfirm;

            CreateMasterPlusConfirmPopup();

            _popupTitleSClass.SetActiveALLChildren(false);
            _popupTitleSClass.SetActiveChild(4, true);
            _popupTitleSClass.buttonType = Popup.eButtonType.OK_CANCEL;
            _popupTitleSClass.height = MASTER_PLUS_CONFIRM_POPUP_HEIGHT;

            _popupTitleSClass.Open();

        }

        /// <summary>
        /// The after-open callback is rebound on every call so it opens the content with this
        /// unitId and only then allows closing. The cancel button is rebound here as well.
        /// </summary>
        public void OpenUnitSelectPopup(int unitId)
        {
            _openPopupType = ePopupType.UnitSelect;
            _isActive = true;
            _isCanClose = false;
            CreateUnitSelectPopup();

            _popupTitleLClass.SetActiveALLChildren(false);
            _popupTitleLClass.SetActiveChild(5, true);
            _popupTitleLClass.buttonType = Popup.eButtonType.CANCEL;
            _popupTitleLClass.height = UNIT_SELECT_POPUP_HEIGHT;

            _popupTitleLClass.Open();

            _unitSelectPopupClass.SetInfo(unitId);

            EventDelegate cancelCallback = new EventDelegate(this, "CancelUnitSelectPopup");

            _popupTitleLClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST,cancelCallback);

            _popupTitleLClass.SetCallbackFuncAfterOpningPopup(() =>
            {
                _isCanClose = true;
                _unitSelectPopupClass.Open(unitId);
            });

            StackPopup(_popupTitleLClass, ePopupType.UnitSelect);

        }

        /// <summary>
        /// Closes first and then reports the unit. The action is still invoked when Close returns
        /// early because data is loading or the open has not finished.
        /// </summary>
        public void DecideUnit( int unitId )
        {
            Close();

            _unitSelectAction.Invoke(unitId);

        }

        private void CancelUnitSelectPopup()
        {
            Close();
        }

        /// <summary>
        /// Does nothing while the download manager is loading or before the current container has
        /// finished opening. With stacked popups, only the top one closes and both stacks pop;
        /// otherwise all three containers close. Closing card info also stops its voice.
        /// </summary>
        public void Close(bool isBackKey = false)
        {
            if (SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.IsLoading() || !_isCanClose)
            {
                return;
            }

            if (isBackKey)
            {
                // The cancel sound plays only for back-key closes.
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
            }

            // With nothing stacked, _openPopupType decides whether voice must stop.
            ePopupType popupType = _openPopupType;

            if (_popupStack.Count > 0)
            {
                //ポップアップが積まれていた場合
                Popup popup = _popupStack.Pop();

                if (popup != null)
                {
                    popup.Close();
                }
                popupType = _popupTypeStack.Pop();
            }
            else
            {
                _popupClass.Close();

                if (_popupTitleSClass != null)
                {
                    _popupTitleSClass.Close();
                }
                if (_popupTitleLClass != null)
                {
                    _popupTitleLClass.Close();
                }
            }

            if (popupType == ePopupType.Card_Info)
            {
                SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
            }

        }

        /// <summary>
        /// Runs after the main container opens. Switching the supporter object off and on re-runs
        /// its components' OnDisable and OnEnable. Card detail shows again the right panel that
        /// FinishDownloadCardInfo hid.
        /// </summary>
        private void OnFinishOpen()
        {
            _isOpening = false;
            //表示の仕方調整
            ePopupType popupType = _popupTypeStack.Count > 0 ? _popupTypeStack.Peek() : _openPopupType;
            if (popupType == ePopupType.Suppoter)
            {
                _supporterPopupClass.gameObject.SetActive(false);
                _supporterPopupClass.gameObject.SetActive(true);
            }
            else if (popupType == ePopupType.Card_Info)
            {
                _memberPopupIdolDetailClass.VisibleRightPanel(true);
            }

            _isCanClose = true;
        }

        /// <summary>
        /// Shared after-close callback of all three containers. Close pops before closing, so the
        /// count here already excludes the closed popup, and _isActive stays true only while others
        /// remain stacked. Only master-plus acts here, firing its callback when OK set the flag.
        /// </summary>
        private void OnFinishClose()
        {
            _isActive = _popupStack.Count > 0 ? true : false;

            ePopupType popupType = _popupTypeStack.Count > 0 ? _popupTypeStack.Peek() : _openPopupType;

            switch (popupType)
            {
                case ePopupType.MasterPlusConfirm:
                    if (_isMasterPlusConfirm && _pushOkMasterPlusConfirm != null)
                    {
                        _pushOkMasterPlusConfirm.Invoke();
                    }
                    break;
                case ePopupType.UnitSelect:
                    break;
                default:
                    break;
            }

        }

        private void OnPushCloseButton()
        {
            Close();
        }

        /// <summary>
        /// Called when the supporter list's first load finishes. Re-enables the object, then opens
        /// the container, whose OnFinishOpen repeats the toggle.
        /// </summary>
        private void FinishLoadSupporterPopup()
        {
            _supporterPopupClass.gameObject.SetActive(false);
            _supporterPopupClass.gameObject.SetActive(true);

            _popupClass.Open();
        }

        /// <summary>
        /// Called after the card assets load. Hands the card data and both loaded icons to the
        /// detail content. The container opens and the mask clears only in its completion callback.
        /// </summary>
        private void FinishDownloadCardInfo(WorkCardData.CardData cardData, bool guestFlag, bool setProtectFlag = true)
        {
            bool protectFlag = false;

            // Protection is honoured only after the tutorial is finished and for non-guest cards.
            // For example, a finished tutorial with guestFlag false and setProtectFlag true gives
            // true, while guestFlag true gives false.
            if (SingletonMonoBehaviour<LocalData>.instance.tutorialData.step == TutorialDefine.eTutorialStep.Finish && !guestFlag)
            {
                protectFlag = setProtectFlag;
            }

            // Hidden while data is being set; OnFinishOpen shows it again.
            _memberPopupIdolDetailClass.VisibleRightPanel(false);

            _memberPopupIdolDetailClass.SetCardData(cardData, () =>
            {
                _popupClass.Open();
                SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
            }, SingletonMonoBehaviour<LiveSelectDownloadManager>.instance
                .GetTextureById(LiveSelectDownloadManager.eTextureType.Card_Icon_L, (int)cardData.GetCardId()), true, protectFlag,
                SingletonMonoBehaviour<LiveSelectDownloadManager>.instance
                .GetTextureById(LiveSelectDownloadManager.eTextureType.Card_Icon_Petit, (int)cardData.GetCardId()));

        }


        /// <summary>
        /// Shared cancel button. It is ignored while the download content is loading, so a running
        /// download stays on screen; every other type simply closes.
        /// </summary>
        private void OnPushDownloadCancelButton()
        {
            ePopupType popupType = _popupTypeStack.Count > 0 ? _popupTypeStack.Peek() : _openPopupType;

            if (popupType == ePopupType.DownLoad)
            {
                if (_downLoadPopupClass != null)
                {
                    if (_downLoadPopupClass.isLoading)
                    {
                        return;
                    }
                }
            }

            Close();

        }

        /// <summary>
        /// Shared OK button. Download starts a load and leaves the container open until
        /// FinishDownloadSoundData. Master-plus records the OK before closing so OnFinishClose
        /// fires its callback, and other types simply close.
        /// </summary>
        private void OnPushDownloadButton()
        {
            ePopupType popupType = _popupTypeStack.Count > 0 ? _popupTypeStack.Peek() : _openPopupType;

            switch (popupType)
            {
                case ePopupType.DownLoad:
                    if(_soundLiveId == 0)
                    {
                        //ソロ
                        _downLoadPopupClass.StartSoloDataLoad();
                    }
                    else
                    {
                        //ユニット
                        _downLoadPopupClass.StartAnotherVerDataLoad(_soundLiveId);
                    }
                    
                    break;
                case ePopupType.MasterPlusConfirm:
                    _isMasterPlusConfirm = true;
                    _popupTitleSClass.Close();
                    break;
                default:
                    _popupTitleSClass.Close();
                    break;

            }
        }

        /// <summary>
        /// Closes the small-title container, then calls the callback from
        /// SetFinishSoundDownLoadCallback if one is set.
        /// </summary>
        private void FinishDownloadSoundData()
        {
            _popupTitleSClass.Close();

            if(_finishSoundDownload != null)
            {
                _finishSoundDownload.Invoke();
            }
        }


        /// <summary>
        /// Pushes both stacks together to keep their tops paired.
        /// </summary>
        private void StackPopup(Popup popup, ePopupType popupType)
        {
            _popupStack.Push(popup);
            _popupTypeStack.Push(popupType);
        }

    }

}
