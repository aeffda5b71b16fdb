/*
 * Shared base for the member screens: it makes hidden copies of four popup prefabs under this
 * view, turns the large untitled one into a card detail popup, and opens that popup when a card is
 * tapped, but only after the card's images and voice have downloaded. Awake must run before
 * CreatePopup, because the detail frame is built with the download manager that Awake caches. A
 * tap clears _tapOnFlag and sends false through CallbackSetFlag. Opening the popup or closing it
 * with its button sets the flag back and sends true. When the view is left, the code releases
 * cached card resources depending on whether the next view is another member screen, and then ends
 * the view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Stage
{
    public class MemberBase : ViewBase
    {

        /// <summary>
        /// Receives false when a detail popup is requested, which the code notes hides the keypad.
        /// Receives true when tapping is allowed again.
        /// </summary>
        public delegate void CallbackSetFunc(bool flag);
        public CallbackSetFunc CallbackSetFlag;

        public delegate void CallbackCloseFunc();
        public CallbackCloseFunc CallbackCloseButton;

        #region SERIALIZE
        [SerializeField]
        protected GameObject _basePopupTitleS;
        protected GameObject _popupTitleS;

        [SerializeField]
        protected GameObject _basePopupNoTitleS;
        protected GameObject _popupNoTitleS;

        [SerializeField]
        protected GameObject _basePopupTitleL;
        protected GameObject _popupTitleL;

        [SerializeField]
        protected GameObject _basePopupNoTitleL;
        protected GameObject _popupNoTitleL;

        [SerializeField]
        protected GameObject _memberPopupDetail;

        [SerializeField]
        protected GameObject _memberSortPopup;

        [SerializeField]
        protected UIAtlas _memberAtlas;

        [SerializeField]
        protected UIAtlas _detailAtlas;

        [SerializeField]
        protected UIAtlas _cardIconAtlas;
        #endregion


        protected WorkCardData _workCardData;

        protected Popup _detailPopup;
        protected MemberPopupIdolDetail _memberPopupIdolScript;

        protected MemberCardDownloadManager _downloadManager;

        /// <summary>
        /// Stays true unless a subclass clears it. When false, card taps and card-id requests open
        /// nothing.
        /// </summary>
        protected bool _popupOnOffFlag = true;

        /// <summary>
        /// Points to the detail popup while it is being opened or is shown. It is set back to null
        /// on close.
        /// </summary>
        protected Popup _popup;

        protected MemberSortObject _memberSortObject;
        protected UILabel _baseSortLabel;
        protected UILabel _baseOrderLabel;

        protected GameObject _sortButton;
        protected GameObject _orderButton;
        protected GameObject _baseSortPopupObject;
        protected GameObject _baseMemberSortPopup;

        protected bool _protectFlag;

        /// <summary>
        /// True from the moment a detail popup is requested until its close button is handled.
        /// </summary>
        protected bool _detailPopupOnFlag;

        /// <summary>
        /// Blocks repeated taps while a detail popup is still downloading or opening. It is cleared
        /// in CallbackOnClickPress and restored by SetTapOn or OnClickCloseButton.
        /// </summary>
        protected bool _tapOnFlag = true;

        protected bool _backInvalidFlag;

        protected TutorialTextureManager _tutorialManager;
        protected TutorialDefine.eTutorialHelp _tutorialHelp = TutorialDefine.eTutorialHelp.None;
        protected List<TutorialDefine.eTutorialHelp> _tutorialList = new List<TutorialDefine.eTutorialHelp>();
        protected List<TutorialTextureView.TutorialId> _tutorialTextureList = new List<TutorialTextureView.TutorialId>();

        protected bool _isStart;
        protected bool _isTutorial;

        protected List<string> _loadResourceList;


        protected static float ORDER_TAP_WAIT = 0.3f;

        /// <summary>
        /// MonoBehaviourクラスのメンバー関数.
        /// </summary>
        protected virtual void Awake()
        {
            // The card list and the download manager are cached here, so CreatePopup and every tap
            // handler depend on Awake having run first.
            _workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
            _downloadManager = GetComponent<MemberCardDownloadManager>();
            _loadResourceList = new List<string>();


        }
        /// <summary>
        /// 終了ロードを完了したときに呼ばれる.
        /// </summary>
        public override void FinishLoad()
        {

        }


        public void SetMemberSortPopup(GameObject parent)
        {
            // Does nothing when no sort prefab is assigned. In that case the sort button, order
            // button and label fields stay null.
            if (_memberSortPopup != null)
            {
                _baseSortPopupObject = NGUITools.AddChild(parent, _memberSortPopup);
                _memberSortObject = _baseSortPopupObject.GetComponent<MemberSortObject>();
                _baseMemberSortPopup = _memberSortObject.GetPopupSort();
                // The sort selection panel starts hidden. The caller shows it when needed.
                _baseMemberSortPopup.SetActive(false);
                _sortButton = _memberSortObject.GetSortButton();
                _orderButton = _memberSortObject.GetOrderButton();
                _baseSortLabel = _memberSortObject.GetSortLabel();
                _baseOrderLabel = _memberSortObject.GetOrderLabel();

            }
        }
        /// <summary>
        /// Every template popup must exist before CreateDetailPopup runs, because it reads the
        /// component from _popupNoTitleL.
        /// </summary>
        protected void CreatePopup()
        {
            CreatePopupTitleS();
            CreatePopupNoTitleS();
            CreatePopupTitleL();
            CreatePopupNoTitleL();

            CreateDetailPopup();
        }


        public override void StartViewProcess()
        {
        }

        private void CreatePopupTitleS()
        {
            GameObject popup = Instantiate(_basePopupTitleS);
            popup.SetActive(false);
            // SetParent keeps the world transform by default, so the local scale is reset to one
            // right after it. Each of the four popup builders does the same.
            popup.transform.SetParent(transform);
            popup.transform.localScale = Vector3.one;
            _popupTitleS = popup;
        }

        private void CreatePopupNoTitleS()
        {
            GameObject popup = Instantiate(_basePopupNoTitleS);
            popup.SetActive(false);
            popup.transform.SetParent(transform);
            popup.transform.localScale = Vector3.one;
            _popupNoTitleS = popup;
        }

        private void CreatePopupTitleL()
        {
            GameObject popup = Instantiate(_basePopupTitleL);
            popup.SetActive(false);
            popup.transform.SetParent(transform);
            popup.transform.localScale = Vector3.one;
            _popupTitleL = popup;
        }

        private void CreatePopupNoTitleL()
        {
            GameObject popup = Instantiate(_basePopupNoTitleL);
            popup.SetActive(false);
            popup.transform.SetParent(transform);
            popup.transform.localScale = Vector3.one;
            _popupNoTitleL = popup;
        }



        public void CreateDetailPopup()
        {
            // Reuses the large untitled popup copy as the detail window: 600 units high with a
            // single OK button.
            _detailPopup = _popupNoTitleL.GetComponent<Popup>();
            _detailPopup.height = 600f;
            _detailPopup.buttonType = Popup.eButtonType.OK;
            GameObject popupObject = setInnerDataOfPopup(_detailPopup, _memberPopupDetail, 0f, 0f);
            _memberPopupIdolScript = popupObject.GetComponent<MemberPopupIdolDetail>();
            // The detail frame uses the same download manager that later loads the card textures
            // and voice.
            _memberPopupIdolScript.CreateDetailFrame(_downloadManager, GameDefine.eLeaderSkillDisplay.Normal);

            // The delegate finds its target by method name, so renaming OnClickCloseButton would
            // break the OK button. Its only parameter is set to the detail popup it closes.
            var cs = new EventDelegate(this, "OnClickCloseButton");
            cs.parameters[0].value = _detailPopup;
            _detailPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, cs);
        }

        public virtual void CallbackOnClickPress(int cardIndex, int serialId)
        {
            // Both gates must be open. _tapOnFlag is cleared at once, so a second tap during the
            // downloads is ignored.
            if (_popupOnOffFlag && _tapOnFlag)
            {
                _tapOnFlag = false;

                // キーパッド表示を消す
                if (CallbackSetFlag != null)
                {
                    CallbackSetFlag(false);
                }

                SetDetailPopup(cardIndex, serialId);
            }
        }

        /// <summary>
        /// ポップアップにセット.
        /// </summary>
        public virtual void SetDetailPopup(int cardIndex, int serialId)
        {

            // The scene mask stays on for the whole download chain and is turned off only in the
            // last callback, just after Open.
            SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);
            WorkCardData.CardData work_cardData = _workCardData.GetCardDataWithSerial(serialId);
            _popup = _detailPopup;

            // Card data is applied just before the popup opens, so SetCardData sees the current
            // _protectFlag value.
            _detailPopup.SetCallbackFuncBeforeOpningPopup(
                () =>
                {
                    _memberPopupIdolScript.SetCardData(work_cardData, null, null, true, _protectFlag);
                }
            );
            _detailPopup.SetCallbackFuncForTimingAction(
                Popup.eCallbackTiming.AFTER_OPEN,
                () =>
                {
                    // The right panel is hidden before Open and shown again after the open
                    // animation. Tapping is re-enabled only at that point.
                    _memberPopupIdolScript.VisibleRightPanel(true);
                    SetTapOn();
                }
            );

            // The outer request passes GROW_IMAGE and the inner one passes BASE_IMAGE. The voice
            // download starts only after both requests have called back, and the popup opens only
            // after the voice download calls back.
            _downloadManager.SetDownloadAndLoadTexture(work_cardData.GetCardId(), () =>
            {
                _downloadManager.SetDownloadAndLoadTexture(work_cardData.GetCardId(), () =>
                {

                    _downloadManager.DownloadVoiceData(work_cardData.GetCardId(), () =>
                    {
                        _memberPopupIdolScript.VisibleRightPanel(false);
                        _detailPopup.Open();
                        SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
						
                    });
                }, MemberCardDownloadManager.LOAD_IMAGE_TYPE.BASE_IMAGE);
            }, MemberCardDownloadManager.LOAD_IMAGE_TYPE.GROW_IMAGE);


            // This is set as soon as the download chain starts, not when the popup opens.
            _detailPopupOnFlag = true;
        }
        /// <summary>
        /// Shows master data for a card id and an extra love value instead of an owned card. Only
        /// _popupOnOffFlag is checked here, and no after-open action is registered, so _tapOnFlag
        /// and CallbackSetFlag are left unchanged.
        /// </summary>
        public void CallbackOnClickCardId(int cardId, int love)
        {
            if (_popupOnOffFlag)
            {
                SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);
                MasterCardData.CardData master_cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(cardId);
                _popup = _detailPopup;

                _detailPopup.SetCallbackFuncBeforeOpningPopup(
                    () =>
                    {
                        // In this path the right panel is made visible in the before-open
                        // callback. It was hidden just before Open was called.
                        _memberPopupIdolScript.VisibleRightPanel(true);

                        	_memberPopupIdolScript.SetMasterCardData(master_cardData, null, null, true, false, null, love);
                    }
                );

                _downloadManager.SetDownloadAndLoadTexture(master_cardData.id, () =>
                {
                    _downloadManager.SetDownloadAndLoadTexture(master_cardData.id, () =>
                    {
                        _downloadManager.DownloadVoiceData(master_cardData.id, () =>
                        {
                            _memberPopupIdolScript.VisibleRightPanel(false);
                            _detailPopup.Open();
                            SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
						
                        });
                    }, MemberCardDownloadManager.LOAD_IMAGE_TYPE.BASE_IMAGE);
                }, MemberCardDownloadManager.LOAD_IMAGE_TYPE.GROW_IMAGE);


                _detailPopupOnFlag = true;
            }
        }



        private GameObject setInnerDataOfPopup(Popup popup, GameObject basePopup, float posX, float posY)
        {
            // Existing children are removed first, so building the popup again replaces the
            // content instead of stacking a second copy.
            popup.RemoveChild();

            GameObject popupChild = Instantiate(basePopup);
            popupChild.SetActive(true);
            Vector3 pos = popupChild.transform.localPosition;
            pos.x = posX;
            pos.y = posY;
            popupChild.transform.localPosition = pos;
            // The copy's local position is set to posX and posY first. AddChild is then given
            // offsets of 0 and 0.
            popup.AddChild(popupChild, 0f, 0f);
			
            return popupChild;
        }

        public virtual void OnClickCloseButton(Popup popup)
        {
            // A voice that started while the popup was shown is stopped so it does not play on
            // after the popup closes.
            if (SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice())
            {
                SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
            }
            // Tapping is re-enabled and listeners are told before the popup closes. Any
            // CallbackCloseButton handler runs while the popup is still open.
            _tapOnFlag = true;
            if (CallbackSetFlag != null)
            {
                CallbackSetFlag(true);
            }
            if (CallbackCloseButton != null)
            {
                CallbackCloseButton();
            }
            popup.Close();
            _detailPopupOnFlag = false;
            _popup = null;
        }


        /// <summary>
        /// Runs as the detail popup's after-open action, so new card taps are accepted only after
        /// the open animation has finished.
        /// </summary>
        public virtual void SetTapOn()
        {
            _tapOnFlag = true;
            if (CallbackSetFlag != null)
            {
                CallbackSetFlag(true);
            }
        }

        public virtual IEnumerator StartMemberIn()
        {
            // Waits 0.1 seconds, then passes StartLoadFadeOut to NGUISurpport.Timer with a
            // 0.5-second delay.
            yield return new WaitForSeconds(0.1f);
            NGUISurpport.Timer(this, 0.5f, SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut);
        }

        protected void CheckEventUnitOpen()
        {
            TempData.EventDeckData eventDeckData = SingletonMonoBehaviour<TempData>.instance.eventDeckData;

            // An eventId of 0 or less leaves eventFlag unchanged. Otherwise the flag is true only
            // while the event is in its First or Second period.
            if (eventDeckData.eventId > 0)
            {
             
                WorkEventData.OpenEventInfo openEventInfo = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetEventInfo(eventDeckData.eventId);

                switch (openEventInfo.period)
                {
                    case WorkEventData.EventPeriod.First:
                    case WorkEventData.EventPeriod.Second:
                        eventDeckData.eventFlag = true;
                        break;
                    default:
                        eventDeckData.eventFlag = false;
                        break;
                }
            }
        }

        protected void OpenTutorial()
        {
            // _tutorialManager and _tutorialHelp must be set before this call. They are not
            // assigned in this class.
            if (IsMemberTutorialView())
            {
                _tutorialManager.FinishLoad();
                _tutorialManager.Open(FinishTutorial);
                // The help entry is marked finished and saved as soon as it opens, so closing the
                // app mid-tutorial does not show it again.
                SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish(_tutorialHelp, true);
                SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();

                _isTutorial = true;
            }
        }

        protected virtual void FinishTutorial()
        {
            _isTutorial = false;
        }

        protected bool IsMemberTutorialView()
        {
            // Returns true while the local tutorial data has no finish mark for _tutorialHelp.
            // With the default None, the result depends on how the tutorial data treats that
            // value.
            return !SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish(_tutorialHelp);
        }

        protected void ReleaseUnloadResourceList()
        {


            StageSceneDefine.eViewId nextViewId = SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId();
            // These fifteen view ids count as staying inside the member screens. Any other next
            // view takes the full release branch below.
            if (!(nextViewId == StageSceneDefine.eViewId.Member_Top
            || nextViewId == StageSceneDefine.eViewId.Member_List
            || nextViewId == StageSceneDefine.eViewId.Member_Sell
            || nextViewId == StageSceneDefine.eViewId.Member_Limit
            || nextViewId == StageSceneDefine.eViewId.Member_Training
            || nextViewId == StageSceneDefine.eViewId.Member_Edit
            || nextViewId == StageSceneDefine.eViewId.Member_Evolution
            || nextViewId == StageSceneDefine.eViewId.Member_Training_Anim
            || nextViewId == StageSceneDefine.eViewId.Member_Evolution_Anim
            || nextViewId == StageSceneDefine.eViewId.Member_Limit_Anim
            || nextViewId == StageSceneDefine.eViewId.Member_Potential
            || nextViewId == StageSceneDefine.eViewId.Member_Potential_Anim
            || nextViewId == StageSceneDefine.eViewId.Member_Card_Storage
            || nextViewId == StageSceneDefine.eViewId.Member_Card_Storage_List
            || nextViewId == StageSceneDefine.eViewId.Member_Card_Storage_Select_List
            ))
            {
                // When leaving the member screens, the temporary resource list is released, member
                // temp data is reset, and both of the download manager's unload lists are cleared.
                MemberResourceController.Instance.ReleaseLoadTemporaryList();

                TempData.MemberTempData memberTempData = SingletonMonoBehaviour<TempData>.instance.memberTemp;
                memberTempData.Reset();

                if (_downloadManager != null)
                {
                    _downloadManager.UnloadDeleteList();
                    _downloadManager.UnloadInstansDeleteLest();
                }
            }
            else if (_downloadManager != null)
            {
                // When moving between member screens, only the instance delete list is unloaded,
                // so loaded card textures stay cached for the next screen.
                _downloadManager.UnloadInstansDeleteLest();
            }

            // EndView is called on both branches, after resources are released.
            SingletonMonoBehaviour<SceneManager>.instance.EndView();
        }

        protected void SetEnabledScrollView(MemberCardListBase cardList, bool enable)
        {
            // Lists that start with their scroll view disabled are left alone.
            if (cardList.defaultEnabledScrollView)
            {
                cardList.scrollView.enabled = enable;
                if (enable)
                {
                    // When scrolling is re-enabled, the content is pulled back within the view's
                    // bounds so an earlier drag does not leave it out of range.
                    StageUtil.RestrictWithinBounds(cardList.scrollView);
                }
            }
        }

        public override void OnPushOsBackKey()
        {
            // Only plays the cancel sound. Subclasses override this to add the real back action.
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);
        }
        protected void ChangeViewMemberTop()
        {
            TempData.MemberTempData memberTempData = SingletonMonoBehaviour<TempData>.instance.memberTemp;
            // dataFlag is set before the view change, so the member top view can read it when it
            // starts.
            memberTempData.dataFlag = true;
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Member_Top,false);
        }
    }
}
