/*
 * Hosts the live result popups in two frames and drives them through one open and close cycle. The
 * main frame carries the per-tier reward, total reward and release reward pages as children
 * indexed by ePopupType; the titled frame, created on demand, carries the two story pages. Each
 * page is created once, guarded by a bit in _bitFlags, then filled and opened, with the frame
 * height and page position derived from the page's visible row count. Both frames route their
 * buttons and open and close callbacks back here, and OnFinishClose reports the end of a popup to
 * _finishClosePopup unless the OK button has started a scene change.
 */
using UnityEngine;
using System.Collections;

namespace Stage
{
    public class LiveResultRewardPopupManager : MonoBehaviour
    {
        /// <summary>
        /// The Exist bits make each Create method run once, Open spans from an Open call to
        /// OnFinishClose, and ChangeScene, once set by the OK button, stays set until Init clears
        /// all bits.
        /// </summary>
        private enum eBitFlg
        {
            ExistRewardPopup,
            ExistTotalRewardPopup,
            ExistReleaseRewardPopup,
            ExistAtaponStoryPopup,
			ExistAddRoomStoryPopup,
            Open,
            ChangeScene,

            Max,
        };
        System.Collections.BitArray _bitFlags = new System.Collections.BitArray((int)eBitFlg.Max);

        /// <summary>
        /// These values double as child indices: Reward, TotalReward and Release_Reward sit in the
        /// main frame, AtaponStory and AddRoom in the titled frame.
        /// </summary>
        public enum ePopupType
        {
            Reward,
            TotalReward,
			Release_Reward,
            AtaponStory,
			AddRoom,
        };

        public delegate void OnEventCallback();

        /// <summary>
        /// Called from OnFinishClose when a popup has finished closing and no scene change is
        /// pending; it may be left null.
        /// </summary>
        public OnEventCallback _finishClosePopup;

        [SerializeField]
        GameObject _popup;

        [SerializeField]
        GameObject _popupTitleS;

        [SerializeField]
        GameObject _rewardPopup;

        [SerializeField]
        GameObject _totalRewardPopup;

		[SerializeField]
		GameObject _releaseRewardPopup;

		[SerializeField]
		GameObject _ataponStoryPopup;

		[SerializeField]
		GameObject _addRoomStoryPopup;

		/// <summary>
		/// Frame height is a base per page plus 93 per visible row, and the page is raised 50 per
		/// visible row: three visible reward rows give 307 + 3 * 93 = 586 height and a 150 upward
		/// shift.
		/// </summary>
		private const int REWARD_POPUP_BASE_HEIGHT = 307;
		private const int TOTAL_REWARD_POPUP_BASE_HEIGHT = 200;
		private const int RELEASE_REWARD_POPUP_BASE_HEIGHT = 200;
		private const int REWARD_ITEM_POS_HEIGHT = 50;
		private const int REWARD_ITEM_HEIGHT = 93;
		/// <summary>
		/// Fixed height of the titled frame for either story page.
		/// </summary>
		private const int ATAPON_STORY_HEIGHT = 360;
		private const StaticText.TextId STATIC_TEXT_BONUS_TITLE = StaticText.TextId.LiveResult0023;

        /// <summary>
        /// The page most recently opened; it selects which page ResetScrollView and OnFinishOpen
        /// touch and which branch OnPushOkButton takes.
        /// </summary>
        private ePopupType _openPopupType;
        /// <summary>
        /// Local positions of each page right after instantiation; the sizing code offsets from
        /// these, so repeated openings don't pile up shifts.
        /// </summary>
        private Vector3 _rewardPopupPosition;
        private Vector3 _totalRewardPopupPosition;
		private Vector3 _releaseRewardPopupPosition;

        private Popup _popupClass;
        /// <summary>
        /// The titled frame; it stays null until a story page is first created, which Close checks.
        /// </summary>
        private Popup _popupTitleSClass;

        private LiveResultRewardPopup _rewardPopupClass;
        private LiveResultTotalRewardPopup _totalRewardPopupClass;
		private LiveResultReleasePopup _releaseRewardPopupClass;
		private LiveResultAtaponStoryPopup _ataponStoryPopupClass;
		private LiveResultAtaponStoryPopup _addRoomStoryPopupClass;

        /// <summary>
        /// Must run before any other method: it builds the main frame, wires its buttons and
        /// callbacks, clears all flags, and creates the total and release pages, leaving only the
        /// reward and story pages to be made later. The button handlers are bound by method name,
        /// so renaming OnPushCloseButton or OnPushOkButton breaks those bindings.
        /// </summary>
        public void Init()
        {
            GameObject popup = Instantiate(_popup);
            popup.transform.SetParent(this.gameObject.transform);
            popup.transform.localScale = Vector3.one;
            _popupClass = popup.GetComponent<Popup>();

            EventDelegate closeButtonCallback = new EventDelegate(this, "OnPushCloseButton");
            _popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, closeButtonCallback);

            EventDelegate okButtonCallback = new EventDelegate(this, "OnPushOkButton");
            _popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, okButtonCallback);

            _popupClass.SetCallbackFuncAfterOpningPopup(OnFinishOpen);
            _popupClass.SetCallbackFuncAfterClosingPopup(OnFinishClose);
            _bitFlags.SetAll(false);

            CreateTotalRewardPopup();
            CreateReleaseRewardPopup();
        }

        /// <summary>
        /// Created lazily from SetDataRewardPopup; the Exist bit makes later calls no-ops, so the
        /// page's Init runs once.
        /// </summary>
        public void CreateRewardPopup()
        {
            if(IsBitFlg(eBitFlg.ExistRewardPopup))
            {
                return;
            }
            SetBitFlg(eBitFlg.ExistRewardPopup, true);

            GameObject rewardPopup = Instantiate(_rewardPopup);
            rewardPopup.transform.localScale = Vector3.one;
            _rewardPopupClass = rewardPopup.GetComponent<LiveResultRewardPopup>();
            _rewardPopupClass.Init();
            _rewardPopupPosition = rewardPopup.transform.localPosition;
            _popupClass.AddChild((int)ePopupType.Reward, rewardPopup, 0, 0);
        }

        public void CreateTotalRewardPopup()
        {
            if (IsBitFlg(eBitFlg.ExistTotalRewardPopup))
            {
                return;
            }
            SetBitFlg(eBitFlg.ExistTotalRewardPopup, true);

            GameObject totalRewardPopup = Instantiate(_totalRewardPopup);
            totalRewardPopup.transform.localScale = Vector3.one;
            _totalRewardPopupClass = totalRewardPopup.GetComponent<LiveResultTotalRewardPopup>();
            _totalRewardPopupClass.Init();
            _totalRewardPopupPosition = totalRewardPopup.transform.localPosition;
            _popupClass.AddChild((int)ePopupType.TotalReward, totalRewardPopup, 0, 0);
        }

		/// <summary>
		/// Unlike the other pages, this one opens the frame only after its content loads:
		/// _finishLoad routes to FinishLoadReleaseRewardPopup, which sizes the frame and calls
		/// Open.
		/// </summary>
		public void CreateReleaseRewardPopup()
		{
			if (IsBitFlg(eBitFlg.ExistReleaseRewardPopup))
			{
				return;
			}
			SetBitFlg(eBitFlg.ExistReleaseRewardPopup, true);

			GameObject releaseRewardPopup = Instantiate(_releaseRewardPopup);
			_releaseRewardPopupClass = releaseRewardPopup.GetComponent<LiveResultReleasePopup>();
			_releaseRewardPopupClass.Init();
            _releaseRewardPopupClass.loadFlag = false;
            // The page receives the per-row position step, 50, as its base height.
            _releaseRewardPopupClass.SetBaseHeight(REWARD_ITEM_POS_HEIGHT);
            _releaseRewardPopupPosition = releaseRewardPopup.transform.localPosition;
            _releaseRewardPopupClass._finishLoad = () => FinishLoadReleaseRewardPopup();
            _popupClass.AddChild((int)ePopupType.Release_Reward, releaseRewardPopup, 0, 0);
		}

		/// <summary>
		/// Both story pages store their titled frame in the same _popupTitleSClass. The add-room
		/// page reuses an existing frame, but the event story page always creates its own, so if
		/// it is created later the field holds that frame, and Close reaches only that one.
		/// </summary>
		public void CreateAtaponStoryPopup()
		{
			// A second call returns at once, so the event story page and the frame made here exist
			// at most once per manager.
			if (IsBitFlg(eBitFlg.ExistAtaponStoryPopup))
			{
				return;
			}
			SetBitFlg(eBitFlg.ExistAtaponStoryPopup, true);

			GameObject popupTitleS = Instantiate(_popupTitleS);
			popupTitleS.transform.SetParent(this.gameObject.transform);
			popupTitleS.transform.localScale = Vector3.one;
			_popupTitleSClass = popupTitleS.GetComponent<Popup>();

			EventDelegate closeButtonCallback = new EventDelegate(this, "OnPushCloseButton");
			_popupTitleSClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, closeButtonCallback);

			EventDelegate okButtonCallback = new EventDelegate(this, "OnPushOkButton");
			_popupTitleSClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, okButtonCallback);

			_popupTitleSClass.SetCallbackFuncAfterClosingPopup(OnFinishClose);
			_popupTitleSClass.SetCallbackFuncAfterOpningPopup(OnFinishOpen);

			GameObject ataponStoryPopup = Instantiate(_ataponStoryPopup);
			_ataponStoryPopupClass = ataponStoryPopup.GetComponent<LiveResultAtaponStoryPopup>();
			// false is passed here where the add-room page passes true.
			_ataponStoryPopupClass.Init(false);
			_popupTitleSClass.AddChild((int)ePopupType.AtaponStory, ataponStoryPopup, 0, 0);
		}

        public void CreateAddRoomStoryPopup()
        {
            if (IsBitFlg(eBitFlg.ExistAddRoomStoryPopup))
            {
                return;
            }
            SetBitFlg(eBitFlg.ExistAddRoomStoryPopup, true);

            // A titled frame is built and wired only when none exists yet; otherwise the add-room
            // page joins the frame already held.
            if (_popupTitleSClass == null)
            {
                GameObject popupTitleS = Instantiate(_popupTitleS);
                popupTitleS.transform.SetParent(this.gameObject.transform);
                popupTitleS.transform.localScale = Vector3.one;
                _popupTitleSClass = popupTitleS.GetComponent<Popup>();

                EventDelegate closeButtonCallback = new EventDelegate(this, "OnPushCloseButton");
                _popupTitleSClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, closeButtonCallback);

                EventDelegate okButtonCallback = new EventDelegate(this, "OnPushOkButton");
                _popupTitleSClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, okButtonCallback);

                _popupTitleSClass.SetCallbackFuncAfterClosingPopup(OnFinishClose);
                _popupTitleSClass.SetCallbackFuncAfterOpningPopup(OnFinishOpen);
            }

            GameObject ataponStoryPopup = Instantiate(_addRoomStoryPopup);
            _addRoomStoryPopupClass = ataponStoryPopup.GetComponent<LiveResultAtaponStoryPopup>();
            _addRoomStoryPopupClass.Init(true);
            _popupTitleSClass.AddChild((int)ePopupType.AddRoom, ataponStoryPopup, 0, 0);
        }

        /// <summary>
        /// Creates the reward page if needed, fills it for one tier, then sizes the frame and
        /// raises the page by its visible row count as in the constants above.
        /// </summary>
        public void SetDataRewardPopup(int type, int rank)
        {
            CreateRewardPopup();
            _rewardPopupClass.SetData(type, rank);
            _popupClass.height = REWARD_POPUP_BASE_HEIGHT + _rewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_HEIGHT;
            // Assigned only when different, so an unchanged button type isn't set again.
            if (_popupClass.buttonType != Popup.eButtonType.CLOSE)
                _popupClass.buttonType = Popup.eButtonType.CLOSE;

            Vector3 pos = _rewardPopupPosition;
            pos.y += _rewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_POS_HEIGHT;
            _rewardPopupClass.transform.localPosition = pos;
        }

        /// <summary>
        /// Adds one tier to the total page; call it once per tier before SetDataTotalRewardPopup.
        /// </summary>
        public void AddDataTotalRewardPopup(int type, int rank)
        {
            _totalRewardPopupClass.AddData(type, rank);
        }

        /// <summary>
        /// Builds the total page from the tiers added so far and sizes it like the reward page but
        /// with base height 200: two visible rows give 200 + 186 = 386.
        /// </summary>
        public void SetDataTotalRewardPopup()
        {
            _totalRewardPopupClass.SetData();
            _popupClass.height = TOTAL_REWARD_POPUP_BASE_HEIGHT + _totalRewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_HEIGHT;

            if (_popupClass.buttonType != Popup.eButtonType.CLOSE)
                _popupClass.buttonType = Popup.eButtonType.CLOSE;

            Vector3 pos = _totalRewardPopupPosition;
            pos.y += _totalRewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_POS_HEIGHT;
            _totalRewardPopupClass.transform.localPosition = pos;
        }

        public bool IsOpen()
        {
            return IsBitFlg(eBitFlg.Open);
        }

        public ePopupType OpenType()
        {
            return _openPopupType;
        }

        /// <summary>
        /// Needs SetDataRewardPopup first, which creates the reward child; every other child of the
        /// main frame is hidden so only this page shows.
        /// </summary>
        public void OpenRewardPopup()
        {
            SetBitFlg(eBitFlg.Open, true);
            _popupClass.SetActiveALLChildren(false);
            _openPopupType = ePopupType.Reward;
            _popupClass.SetActiveChild((int)ePopupType.Reward, true);
            _popupClass.Open();

           // Started by name, so the coroutine method must keep the name ResetScrollView.
           StartCoroutine("ResetScrollView");
        }

        public void OpenTotalRewardPopup()
        {
            SetBitFlg(eBitFlg.Open, true);
            _popupClass.SetActiveALLChildren(false);
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Result_Lvup);
            _openPopupType = ePopupType.TotalReward;
            _popupClass.SetActiveChild((int)ePopupType.TotalReward, true);
            _popupClass.Open();

            StartCoroutine("ResetScrollView");
        }

		/// <summary>
		/// Fills the release page from TempData's open list, one entry per unlocked reward, with
		/// its icon texture from the download manager. The frame is not opened here: LoadData
		/// starts the load and the open happens in FinishLoadReleaseRewardPopup.
		/// </summary>
		public void OpenReleaseRewardPopup()
		{
			SetBitFlg(eBitFlg.Open, true);
			_openPopupType = ePopupType.Release_Reward;
			CreateReleaseRewardPopup();
			_releaseRewardPopupClass.ResetData();
			_releaseRewardPopupClass.SetTitleText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveResult0023));
            for (var i = 0; i < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList.Count; ++i)
			{
                string imagePath = StageUtil.GetRewardIconTexturePath((int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList[i].category, (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList[i].value);
                _releaseRewardPopupClass.AddData((int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList[i].category, 0, (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList[i].value, SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureByName(imagePath));
			}
			_popupClass.SetActiveALLChildren(false);
			_popupClass.SetActiveChild((int)ePopupType.Release_Reward, true);

			// With nothing to show, the close path runs directly: Open is cleared and
			// _finishClosePopup fires as if the popup had been shown and closed.
			if (_releaseRewardPopupClass.GetVisibleItemNum() == 0)
			{
				OnFinishClose();
				return;
			}

            _releaseRewardPopupClass.LoadData();
        }

		/// <summary>
		/// csvIndex picks an entry of TempData's event story id list, and that id is passed to the
		/// page; the titled frame gets the COMMU_CLOSE buttons and the fixed story height.
		/// </summary>
		public void OpenAtaponStoryPopup(int csvIndex)
		{
			SetBitFlg(eBitFlg.Open, true);
			CreateAtaponStoryPopup();
			_popupTitleSClass.SetActiveALLChildren(false);
			_popupTitleSClass.SetActiveChild((int)ePopupType.AtaponStory, true);
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Result_Lvup);
			_openPopupType = ePopupType.AtaponStory;
			int ataponStoryId = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAtaponPointStepStoryCsvId[csvIndex];
			_ataponStoryPopupClass.SetData(ataponStoryId);
			_popupTitleSClass.buttonType = Popup.eButtonType.COMMU_CLOSE;
			_popupTitleSClass.height = ATAPON_STORY_HEIGHT;
			_popupTitleSClass.Open();
		}

        /// <summary>
        /// Follows OpenAtaponStoryPopup but reads TempData's add-room story list; _openPopupType
        /// becomes AddRoom, which sends the OK button to the main story branch.
        /// </summary>
        public void OpenAddRoomStoryPopup(int addRoomIndex)
        {
            SetBitFlg(eBitFlg.Open, true);
            CreateAddRoomStoryPopup();
            _popupTitleSClass.SetActiveALLChildren(false);
            _popupTitleSClass.SetActiveChild((int)ePopupType.AddRoom, true);
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Result_Lvup);
            _openPopupType = ePopupType.AddRoom;
            int ataponStoryId = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAddRoomStoryId[addRoomIndex];
            _addRoomStoryPopupClass.SetData(ataponStoryId);
            _popupTitleSClass.buttonType = Popup.eButtonType.COMMU_CLOSE;
            _popupTitleSClass.height = ATAPON_STORY_HEIGHT;
            _popupTitleSClass.Open();
        }

        /// <summary>
        /// True when the release page has any visible row; it relies on the release page created in
        /// Init.
        /// </summary>
        public bool IsReleasePopupVisible()
        {
            if (_releaseRewardPopupClass.GetVisibleItemNum() > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Load-finished callback of the release page. Any ATAPON_POINT entry in the open list
        /// selects the COMMU_CLOSE buttons; then the frame is sized and the page raised as for the
        /// reward page, e.g. two rows give height 386 and a 100 upward shift.
        /// </summary>
        private void FinishLoadReleaseRewardPopup()
		{
            TempData.LiveResultTempData temp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
            bool ataponFlag = false;
            for (var i = 0; i < temp._openList.Count; ++i)
            {
                if (temp._openList[i].category == MasterDataDefineLabel.RewardCategory.ATAPON_POINT)
                {
                    ataponFlag = true;
                    break;
                }
            }
            if (ataponFlag)
            {
                _popupClass.buttonType = Popup.eButtonType.COMMU_CLOSE;
            }
            else
            {
                _popupClass.buttonType = Popup.eButtonType.CLOSE;
            }
            _popupClass.height = RELEASE_REWARD_POPUP_BASE_HEIGHT + _releaseRewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_HEIGHT;
            Vector3 pos = _releaseRewardPopupPosition;
            float visibleItemNum = _releaseRewardPopupClass.GetVisibleItemNum();
            float offsetItemNum = visibleItemNum * REWARD_ITEM_POS_HEIGHT;
            pos.y += offsetItemNum;
            _releaseRewardPopupClass.transform.localPosition = pos;
			// Turning the page off and on again makes its components run OnDisable and OnEnable
			// before the frame opens.
			_releaseRewardPopupClass.gameObject.SetActive(false);
			_releaseRewardPopupClass.gameObject.SetActive(true);
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Result_Lvup);
			_popupClass.Open();

            StartCoroutine("ResetScrollView");
		}

        /// <summary>
        /// Waits one frame after opening, then restores the scroll baseline of the page named by
        /// _openPopupType; story pages have no scroll state and are skipped.
        /// </summary>
        IEnumerator ResetScrollView()
        {
            yield return null;

            if (_openPopupType == ePopupType.Reward)
            {
                _rewardPopupClass.ResetScrollPosition();
            }
            else if (_openPopupType == ePopupType.TotalReward)
            {
                _totalRewardPopupClass.ResetScrollPosition();
            }
            else if (_openPopupType == ePopupType.Release_Reward)
            {
                _releaseRewardPopupClass.ResetScrollPosition();
            }
        }

        private void OpenPopup()
        {
            _popupClass.Open();
        }

        /// <summary>
        /// isBackKey only adds the cancel sound. Both frames are closed whichever one is showing,
        /// the titled frame only if it was ever created.
        /// </summary>
        public void Close(bool isBackKey = false)
        {
            if (isBackKey)
            {
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
            }
            _popupClass.Close();
            if (_popupTitleSClass != null)
            {
                _popupTitleSClass.Close();
            }
        }

        /// <summary>
        /// Applies only to the main frame; the titled frame keeps its own depth and sort order.
        /// </summary>
        public void SetDepthAndSortOrder(int depth, int sortOrder)
        {
            _popupClass.SetDepth(depth);
            _popupClass.SetSortOrder(sortOrder);
        }

        private void OnPushCloseButton()
        {
            Close(false);
        }

        /// <summary>
        /// ChangeScene is set before Close so that OnFinishClose skips _finishClosePopup when the
        /// close completes. Only the event story page leads to the special story view; every other
        /// page, including AddRoom and a release page showing COMMU_CLOSE, leads to the main story
        /// view.
        /// </summary>
        private void OnPushOkButton()
        {
            SetBitFlg(eBitFlg.ChangeScene, true);
            Close(false);
            if (_openPopupType == ePopupType.AtaponStory)
            {
                MasterDataDefine.LiveType resultType = (MasterDataDefine.LiveType)(int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._resultType;
                // Only ATAPON and MEDLEY results set the event id; other result types keep the id
                // already selected.
                switch (resultType)
                {
                    case MasterDataDefine.LiveType.ATAPON:
                        {
                            WorkAtaponUserData.AtaponUserData ataponUserData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
                            SingletonMonoBehaviour<TempData>.instance.storyTemp.selectEventId = ataponUserData.eventId;
                            break;
                        }
                    case MasterDataDefine.LiveType.MEDLEY:
                        {
                            WorkMedleyUserData.MedleyUserData medleyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
                            SingletonMonoBehaviour<TempData>.instance.storyTemp.selectEventId = medleyUserData.eventId;
                            break;
                        }
                }
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Story_Select_Special);
            }
            else
            {
                // アタポン以外の場合はOnlyを開く
                SingletonMonoBehaviour<TempData>.instance.storyTemp.mainStoryViewState = MainStoryConsts.ViewState.Ones;
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Story_Select_MainCommu);
            }
        }

        /// <summary>
        /// After the main frame finishes opening, the active reward-type page is toggled off and on
        /// so its OnDisable and OnEnable run again; story pages are left alone.
        /// </summary>
        private void OnFinishOpen()
        {
            if (_openPopupType == ePopupType.Reward)
            {
                _rewardPopupClass.gameObject.SetActive(false);
                _rewardPopupClass.gameObject.SetActive(true);
            }
            else if (_openPopupType == ePopupType.TotalReward)
            {
                _totalRewardPopupClass.gameObject.SetActive(false);
                _totalRewardPopupClass.gameObject.SetActive(true);
            }
			else if (_openPopupType == ePopupType.Release_Reward)
			{
				_releaseRewardPopupClass.gameObject.SetActive(false);
				_releaseRewardPopupClass.gameObject.SetActive(true);
			}
        }

        /// <summary>
        /// Registered as the after-close callback of both frames, and also called directly when the
        /// release page has no rows.
        /// </summary>
        private void OnFinishClose()
        {
            SetBitFlg(eBitFlg.Open, false);
            if (_finishClosePopup != null && !IsBitFlg(eBitFlg.ChangeScene))
            {
                _finishClosePopup.Invoke();
            }
        }

        /// <summary>
        /// _bitFlags is sized by eBitFlg.Max, so every flag value below Max has its own bit.
        /// </summary>
        private void SetBitFlg(eBitFlg flg, bool value)
        {
            _bitFlags.Set((int)flg, value);
        }

        private bool IsBitFlg(eBitFlg flg)
        {
            return _bitFlags[(int)flg];
        }
    }
}
