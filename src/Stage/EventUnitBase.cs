/*
 * Provides the base view for event unit screens, which shows a card detail popup and handles
 * tutorial and resource cleanup. Awake caches the card work data and the download manager;
 * CreatePopup then clones four hidden popup prefabs under this object and turns the large untitled
 * one into the detail popup, whose OK button calls OnClickCloseButton. A card tap passes the flag
 * checks, then loads the L texture, the UR texture and the voice in turn before the popup opens.
 * Closing the popup re-enables taps and reports through the two callbacks, and
 * ReleaseUnloadResourceList frees resources according to the next view before ending this one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class EventUnitBase : ViewBase
	{
		public delegate void CallbackSetFunc(bool flag);
		public delegate void CallbackCloseFunc();

		/// <summary>
		/// Receives false when a press starts loading a detail popup, and true when taps are
		/// allowed again after the popup opens or closes; it may be null.
		/// </summary>
		public CallbackSetFunc CallbackSetFlag;
		public CallbackCloseFunc CallbackCloseButton;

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

		protected WorkCardData _workCardData = null;

		protected Popup _detailPopup = null;
		protected MemberPopupIdolDetail _memberPopupIdolScript = null;

		protected MemberCardDownloadManager _downloadManager = null;

		protected Popup _popup = null;

		protected MemberSortObject _memberSortObject = null;
		protected UILabel _baseSortLabel;
		protected UILabel _baseOrderLabel;
		protected GameObject _sortButton;
		protected GameObject _orderButton;

		protected GameObject _baseSortPopupObject;
		protected GameObject _baseMemberSortPopup;

		/// <summary>
		/// _popupOnOffFlag gates both tap handlers, while _tapOnFlag gates only
		/// CallbackOnClickPress and blocks repeat presses while a popup loads.
		/// </summary>
		protected bool _popupOnOffFlag = true;
		protected bool _tapOnFlag = true;

		protected bool _protectFlag = false;
		/// <summary>
		/// Set true as soon as a load starts, before the downloads finish, and reset on close.
		/// </summary>
		protected bool _detailPopupOnFlag = false;

		protected bool _backInvalidFlag = false;

		protected TutorialDefine.eTutorialHelp _tutorialHelp = TutorialDefine.eTutorialHelp.None;
		protected TutorialTextureManager _tutorialManager = null;
		protected bool _isStart;

		protected static float ORDER_TAP_WAIT = 0.3f;

		protected List<string> _loadResourceList;
		protected bool _isTutorial = false;

		protected virtual void Awake()
		{
			_workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
			_downloadManager = GetComponent<MemberCardDownloadManager>();
			_loadResourceList = new List<string>();
		}

		override public void FinishLoad()
		{
		}

		public void SetMemberSortPopup(GameObject parent)
		{
			// With no sort prefab assigned, nothing is created and all the sort fields stay null.
			if (_memberSortPopup != null)
			{
				_baseSortPopupObject = NGUITools.AddChild(parent, _memberSortPopup);
				_memberSortObject = _baseSortPopupObject.GetComponent<MemberSortObject>();

				_baseMemberSortPopup = _memberSortObject.GetPopupSort();
				_baseMemberSortPopup.SetActive(false);

				_sortButton = _memberSortObject.GetSortButton();
				_orderButton = _memberSortObject.GetOrderButton();
				_baseSortLabel = _memberSortObject.GetSortLabel();
				_baseOrderLabel = _memberSortObject.GetOrderLabel();
			}
		}

		/// <summary>
		/// The four clones must exist before CreateDetailPopup runs, because it reads
		/// _popupNoTitleL.
		/// </summary>
		protected void CreatePopup()
		{
			CreatePopupTitleS();
			CreatePopupNoTitleS();
			CreatePopupTitleL();
			CreatePopupNoTitleL();
			CreateDetailPopup();
		}

		override public void StartViewProcess()
		{
		}

		private void CreatePopupTitleS()
		{
			GameObject popupObj = GameObject.Instantiate(_basePopupTitleS);
			popupObj.SetActive(false);
			// SetParent keeps the world transform by default, which can change the local scale, so
			// the scale is reset to one.
			popupObj.transform.SetParent(transform);
			popupObj.transform.localScale = Vector3.one;

			_popupTitleS = popupObj;
		}

		private void CreatePopupNoTitleS()
		{
			GameObject popupObj = GameObject.Instantiate(_basePopupNoTitleS);
			popupObj.SetActive(false);
			popupObj.transform.SetParent(transform);
			popupObj.transform.localScale = Vector3.one;

			_popupNoTitleS = popupObj;
		}

		private void CreatePopupTitleL()
		{
			GameObject popupObj = GameObject.Instantiate(_basePopupTitleL);
			popupObj.SetActive(false);
			popupObj.transform.SetParent(transform);
			popupObj.transform.localScale = Vector3.one;

			_popupTitleL = popupObj;
		}

		private void CreatePopupNoTitleL()
		{
			GameObject popupObj = GameObject.Instantiate(_basePopupNoTitleL);
			popupObj.SetActive(false);
			popupObj.transform.SetParent(transform);
			popupObj.transform.localScale = Vector3.one;

			_popupNoTitleL = popupObj;
		}

		public void CreateDetailPopup()
		{
			// If this is called before CreatePopupNoTitleL has run, _popupNoTitleL is null and
			// this line throws.
			_detailPopup = _popupNoTitleL.GetComponent<Popup>();
			_detailPopup.height = 600;
			_detailPopup.buttonType = Popup.eButtonType.OK;

			GameObject scriptObject = setInnerDataOfPopup(_detailPopup, _memberPopupDetail, 0, 0);
			_memberPopupIdolScript = scriptObject.GetComponent<MemberPopupIdolDetail>();
			_memberPopupIdolScript.CreateDetailFrame(
				_downloadManager,
				GameDefine.eLeaderSkillDisplay.Special
			);

			// The handler is looked up by name with the popup as its argument, so renaming
			// OnClickCloseButton or changing its parameters breaks the OK button.
			EventDelegate closeBtnDelegate = new EventDelegate(this, "OnClickCloseButton");
			closeBtnDelegate.parameters[0].value = _detailPopup;
			_detailPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, closeBtnDelegate);
		}

		public void CallbackOnClickPress(int cardIndex, int serialId)
		{
			if (_popupOnOffFlag)
			{
				if (_tapOnFlag)
				{
					// Cleared before loading, so further presses are ignored until SetTapOn or
					// OnClickCloseButton runs.
					_tapOnFlag = false;
					if (CallbackSetFlag != null)
					{
						CallbackSetFlag(false);
					}
					SetDetailPopup(cardIndex, serialId);
				}
			}
		}

		/**
		 * @param serialId 持っているカードのシリアルIDが入る
		 */
		public void SetDetailPopup(int cardIndex, int serialId)
		{
			WorkCardData.CardData cardData = _workCardData.GetCardDataWithSerial(serialId);
			_popup = _detailPopup;
			_detailPopup.SetCallbackFuncBeforeOpningPopup(() =>
			{
				_memberPopupIdolScript.SetCardData(cardData);
			});
			_detailPopup.SetCallbackFuncForTimingAction(Popup.eCallbackTiming.AFTER_OPEN, () =>
			{
				_memberPopupIdolScript.VisibleRightPanel(true);
				SetTapOn();
			});

			// Each step starts only in the previous step's callback: L texture, then UR texture,
			// then voice, and only the last one opens the popup. If any step never calls back, the
			// popup stays closed and presses stay blocked.
			_downloadManager.SetDownloadAndLoadTexture((int)cardData.GetCardId(), () =>
			{
				_downloadManager.SetDownloadAndLoadTexture((int)cardData.GetCardId(), () =>
				{
					_downloadManager.DownloadVoiceData((int)cardData.GetCardId(), () =>
					{
						_memberPopupIdolScript.VisibleRightPanel(false);
						_detailPopup.Open();
					});
				}, CardIllust.eTextureSize.UR);
			}, CardIllust.eTextureSize.L);
			_detailPopupOnFlag = true;
		}

		public void CallbackOnClickCardId(int cardId, int love)
		{
			if (_popupOnOffFlag)
			{
				// Reads master data by card ID; unlike CallbackOnClickPress, it neither checks nor
				// clears _tapOnFlag and never calls CallbackSetFlag.
				MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.dictionary[cardId];
				_popup = _detailPopup;
				_detailPopup.SetCallbackFuncBeforeOpningPopup(() =>
				{
					_memberPopupIdolScript.VisibleRightPanel(true);
					_memberPopupIdolScript.SetMasterCardData(
						cardData,
						null,
						null,
						true,
						_protectFlag,
						null,
						love,
						true
					);
				});

				_downloadManager.SetDownloadAndLoadTexture((int)cardData.id, () =>
				{
					_downloadManager.SetDownloadAndLoadTexture((int)cardData.id, () =>
					{
						_downloadManager.DownloadVoiceData((int)cardData.id, () =>
						{
							_memberPopupIdolScript.VisibleRightPanel(false);
							_detailPopup.Open();
						});
					}, CardIllust.eTextureSize.UR);
				}, CardIllust.eTextureSize.L);
				_detailPopupOnFlag = true;
			}
		}

		private GameObject setInnerDataOfPopup(Popup popup, GameObject basePopup, float posX, float posY)
		{
			// Old content is removed first, so repeated calls replace the content instead of
			// stacking it; the clone keeps its z position and takes the given x and y.
			popup.RemoveChild();
			GameObject popupContent = GameObject.Instantiate(basePopup);
			popupContent.SetActive(true);

			Vector3 contentTrans = popupContent.transform.localPosition;
			contentTrans.x = posX;
			contentTrans.y = posY;
			popupContent.transform.localPosition = contentTrans;

			popup.AddChild(popupContent, 0f, 0f);

			return popupContent;
		}

		public virtual void OnClickCloseButton(Popup popup)
		{
			if (SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice())
				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();

			// The flags and both callbacks are updated before popup.Close, in that order.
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
			// Clearing these returns the view to its no-popup state, ready for the next tap.
			_popup = null;
		}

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
			// The fade-out is scheduled 0.5 seconds after this wait, so it starts about 0.6
			// seconds in; the coroutine ends as soon as the timer is set.
			yield return new WaitForSeconds(0.1f);

			NGUISurpport.Timer(this, 0.5f, SceneManager.instance.StartLoadFadeOut);
		}

		protected void OpenTutorial()
		{
			// _tutorialManager starts null, so a derived class must assign it first. The help is
			// marked finished and saved as it opens, so it will not reappear even if it is left
			// before FinishTutorial runs.
			if (IsEventUnitTutorialView())
			{
				_tutorialManager.FinishLoad();
				_tutorialManager.Open(FinishTutorial);
				LocalData.instance.tutorialData.SetTutorialFinish(_tutorialHelp, true);
				LocalData.instance.tutorialData.Save();
				_isTutorial = true;
			}
		}

		protected virtual void FinishTutorial()
		{
			_isTutorial = false;
		}
		
		protected bool IsEventUnitTutorialView()
		{
			return !LocalData.instance.tutorialData.IsTutorialFinish(_tutorialHelp);
		}

		protected void ReleaseUnloadResourceList()
		{
			// Going to Party_Top runs only UnloadInstansDeleteLest. Any other next view also
			// releases temporary member resources, resets the member temp data, unloads the delete
			// list and destroys the EventUnitManager instance.
			switch (SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId())
			{
				case StageSceneDefine.eViewId.Party_Top:
					_downloadManager.UnloadInstansDeleteLest();
					break;
				default:
					MemberResourceController.Instance.ReleaseLoadTemporaryList();
					TempData.MemberTempData t = SingletonMonoBehaviour<TempData>.instance.memberTemp;
					t.Reset();
					_downloadManager.UnloadDeleteList();
					_downloadManager.UnloadInstansDeleteLest();
					EventUnitManager.DestroyInstance();
					break;
			}
			// EndView runs after either branch, so cleanup always finishes before the view ends.
			SceneManager.instance.EndView();
		}
	}
}
