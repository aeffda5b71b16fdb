/*
 * Shows a card list in the right-hand view for picking the member that fills one slot of an event
 * unit, with sort and order controls and an optional before/after confirm popup.
 * CreateBaseCardList must run first: it builds the list, wires its touch and press callbacks and
 * prepares the popups, after which SetSortPopup hooks the external buttons. SetCardList then
 * points the list at a particular slot and sorts it. Input is gated by the inherited _tapOnFlag,
 * which most handlers clear and later restore through a timer, a popup button or a callback. Sort
 * choices go into the shared local sort-order data but are written to storage only by
 * SaveSortData.
 */
using UnityEngine;

namespace Stage
{
	public class EventUnitEditSelectCard : EventUnitBase
	{
		/// <summary>
		/// Called with the popup that was just opened and with null after a popup closes; it is
		/// invoked without a null check, so it must be assigned before any popup handler runs.
		/// </summary>
		public delegate void SetPopupBack (Popup popup);
		public SetPopupBack PopupBackSetting;

		public delegate void DelegateFunc ();
		/// <summary>
		/// Fired straight from a card tap when _typeId is non-zero, or after the chosen card's
		/// texture has loaded once the confirm popup is accepted.
		/// </summary>
		public DelegateFunc CallbackSelectCard;

		public delegate void CallbackPressFunc(int cardIndex, int serialId);
		public CallbackPressFunc CallbackPressFromSelected;

		public delegate void CallbackSetFlagFunc(bool flag);
		/// <summary>
		/// Receives every tap-flag change made through SetTapFlag and SetTapFlagOn, but not changes
		/// made through SetTapFlagFromEdit.
		/// </summary>
		public CallbackSetFlagFunc CallbackMemberSetFlag;

		public delegate void CallbackConfirmFunc(bool flag, Popup popup);
		/// <summary>
		/// Receives true once the confirm popup has finished opening, and false from the cancel
		/// handler that both popups share.
		/// </summary>
		public CallbackConfirmFunc CallbackConfirmSetFlag;

		[SerializeField] GameObject CardList;
		/// <summary>
		/// Passed as the first argument to CreateCardDataList when the list is built.
		/// </summary>
		[SerializeField] int _xNum;
		[SerializeField] GameObject _memberEditSelectConfirmPopup;

		[SerializeField] GameObject _viewRightObject;
		[SerializeField] ViewInOutAnime _viewRightIn;

		private MemberCardListLong _memberCardList;
		private	GameObject _cardList;
		private Popup _sortPopup;
		private MemberPopupSort _baseMemberSortScript;
		private RadioButton _baseAttributeRadioButton;
		private RadioButton _baseParameterRadioButton;
		private EventUnitPopupEditSelectConfirm _memberPopupEditSelect;
		private MemberCardDownloadManager _manager;
		/// <summary>
		/// Serial of the card already in the slot being edited; a value of 0 or less gives the
		/// confirm popup no "before" card.
		/// </summary>
		private int _editUserCardId;

		public MemberCardListLong memberCardList
		{
			get
			{
				return _memberCardList;
			}
		}

		private int _selectedUserCardId;

		public int selectedUserCardId
		{
			get
			{
				return _selectedUserCardId;
			}
			set
			{
				_selectedUserCardId = value;
			}
		}

		/// <summary>
		/// _editIndex is cast to ePartyPositionType for the confirm popup, and a _typeId of 0
		/// routes card taps through that popup.
		/// </summary>
		private int _editIndex;
		private int _typeId;
		private GameObject _baseMemberSortPopupObject;
		private UILabel _sortLabel;
		private UILabel _orderLabel;

		public void CreateBaseCardList(MemberCardDownloadManager manager,
		                               GameObject memberSortPopup,
		                               UILabel sortLabel,
		                               UILabel orderLabel)
		{
			LocalData.MemberSortOrderData sortOrderData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			_manager = manager;
			_baseMemberSortPopupObject = memberSortPopup;
			_sortLabel = sortLabel;
			_orderLabel = orderLabel;
			// Assigning transform.parent keeps the world transform, so the local position and
			// scale are reset to place the list at the parent's origin at unit scale.
			_cardList = Instantiate(CardList);
			_cardList.transform.parent = _viewRightObject.transform;
			_cardList.transform.localPosition = Vector3.zero;
			_cardList.transform.localScale = Vector3.one;
			_memberCardList = _cardList.GetComponent<MemberCardListLong>();
			_memberCardList.SetCardDownLoadManager(manager);
			// The list type is set to 1 for the initial build and reset; SetCardList and the sort
			// decide handler later switch it to 9.
			MemberSingleton<MemberListManager>.instance.listType = 1;
			MemberSingleton<MemberListManager>.instance.SetResetSetting();
			_memberCardList.CreateCardDataList(_xNum, 0);
			_memberCardList.CallbackSerial = new MemberCardListBase.CallbackSerialFunc(CallbackTouchSelectCard);
			_memberCardList.CallbackOnPress = new MemberCardListBase.CallbackOnPressFunc(CallbackOnPress);
			_memberCardList.clickFlag = true;
			_memberCardList.SetNonIdolText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0076));
			CreatePopup();
			// The sort popup is built here once so the radio-button fields are filled;
			// OnClickBaseSortButton rebuilds it on each click.
			CreateSortPopup();
			SetBaseOrderLabel((int)sortOrderData.eventEditOrder);
			MemberSingleton<MemberListManager>.instance.SetSortLabel(_sortLabel, (int)sortOrderData.sortEventEditParameter);
		}

		private void SetBaseOrderLabel(int order)
		{
			// Order 1 shows the Common0040 text; any other value, 2 included, shows Common0039.
			if (order == 1)
			{
				_orderLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0040);
			}
			else
			{
				_orderLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0039);
			}
		}

		public void SetSortPopup(GameObject sortButtonObject, GameObject orderButtonObject)
		{
			StageButton2D stageButtonScript = sortButtonObject.GetComponent<StageButton2D>();
			EventDelegate.Add(stageButtonScript.onClick, OnClickBaseSortButton);
			StageButton2D stageOrderButtonScript = orderButtonObject.GetComponent<StageButton2D>();
			EventDelegate.Add(stageOrderButtonScript.onClick, OnClickBaseOrderButton);
		}

		/// <summary>
		/// Prepares the list for one slot. unitNum + 1 is cast to ePartyUnitType, and the attribute
		/// filter becomes 4 for All, 1 for Cute, 2 for Cool and 3 for Passion; any other value
		/// leaves the previous attribute in place.
		/// </summary>
		public void SetCardList(int editUserCardId, int unitNum, int typeId, int unitIndex)
		{
			SetTapFlagOn();
			_editUserCardId = editUserCardId;
			_editIndex = unitIndex;
			_typeId = typeId;
			switch ((EventDefine.ePartyUnitType)(unitNum + 1))
			{
			case EventDefine.ePartyUnitType.All:
			{
				EventUnitManager.Instance.attribute = 4;
				break;
			}
			case EventDefine.ePartyUnitType.Cute:
			{
				EventUnitManager.Instance.attribute = 1;
				break;
			}
			case EventDefine.ePartyUnitType.Cool:
			{
				EventUnitManager.Instance.attribute = 2;
				break;
			}
			case EventDefine.ePartyUnitType.Passion:
			{
				EventUnitManager.Instance.attribute = 3;
				break;
			}
			}

			MemberListManager memberListManager = MemberSingleton<MemberListManager>.instance;
			memberListManager.selectSerialId = editUserCardId;
			memberListManager.unitId = unitNum + 1;
			// The normal ribbon is switched off with -1, and the event ribbon marks unit unitNum +
			// 1.
			_memberCardList.selectRibbonUnitId = -1;
			_memberCardList.selectEventRibbonUnitId = unitNum + 1;
			memberListManager.listType = 9;
			_memberCardList.editFlag = false;
			LocalData.MemberSortOrderData sortOrderData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			memberListManager.SetSortLabel(_sortLabel, (int)sortOrderData.sortEventEditParameter);
			// The sort reuses the saved attribute, parameter and order, so the list opens the way
			// the user last left it.
			_memberCardList.SortList(
				(int)sortOrderData.sortEventEditAttribute, 
				(int)sortOrderData.sortEventEditParameter, 
				(int)sortOrderData.eventEditOrder,
				0);
		}

		public void CallbackTouchSelectCard(int cardIndex, int serialId)
		{
			// The serial is stored before branching so that both the confirm popup and later
			// handlers read the tapped card.
			selectedUserCardId = serialId;
			// Type 0 defers to OnClickSelectedConfirm, which checks the tap flag itself.
			if (_typeId == 0)
			{
				OnClickSelectedConfirm();
			}
			else if(CallbackSelectCard != null && _tapOnFlag)
			{
				CallbackSelectCard();
				SetTapFlag(false);
			}
		}

		public MemberCardListLong FrameScript()
		{
			return _memberCardList;
		}

		public void OnClickBaseSortButton()
		{
			if (_tapOnFlag)
			{
				SetTapFlag(false);
				// The popup is rebuilt so its radio buttons start from the saved settings; input
				// is re-enabled after ORDER_TAP_WAIT even while the popup stays open.
				CreateSortPopup();
				_sortPopup.Open();
				PopupBackSetting(_sortPopup);
				NGUISurpport.Timer(this, ORDER_TAP_WAIT, SetTapFlagOn);
			}
		}

		public void OnClickBaseOrderButton()
		{
			if (_tapOnFlag)
			{
				LocalData.MemberSortOrderData sortOrderData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
				SetTapFlag(false);
				// Toggles between the two order values, for example 1 becomes 2 and 2 or any other
				// value becomes 1. The list is re-sorted at once, but the change is held only in
				// memory until SaveSortData runs.
				if ((int)sortOrderData.eventEditOrder == 1)
				{
					sortOrderData.eventEditOrder = 2;
				}
				else
				{
					sortOrderData.eventEditOrder = 1;
				}
				SetBaseOrderLabel((int)sortOrderData.eventEditOrder);
				_memberCardList.SortList(
					(int)sortOrderData.sortEventEditAttribute, 
					(int)sortOrderData.sortEventEditParameter, 
					(int)sortOrderData.eventEditOrder,
					0);
				NGUISurpport.Timer(this, ORDER_TAP_WAIT, SetTapFlagOn);
			}
		}

		public void OnClickSelectedConfirm()
		{
			if (_tapOnFlag)
			{
				WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
				SetTapFlag(false);
				// This reuses the same _popupTitleL popup as the sort popup; setInnerDataOfPopup
				// removes the previous content first. Button FIRST cancels and SECOND accepts.
				Popup popup = _popupTitleL.GetComponent<Popup>();
				popup.height = 580f;
				popup.buttonType = Popup.eButtonType.OK_CANCEL;
				GameObject editSelectOrCardListObject = setInnerDataOfPopup(popup, _memberEditSelectConfirmPopup, 0f, 0f, false);
				_memberPopupEditSelect = editSelectOrCardListObject.GetComponent<EventUnitPopupEditSelectConfirm>();
				_memberPopupEditSelect.CreateEditConfirmPopup(_manager, GameDefine.eLeaderSkillDisplay.Special);
				popup.SetCallbackFuncAfterOpningPopup(delegate () {
					if(CallbackConfirmSetFlag != null) CallbackConfirmSetFlag(true, popup);
				});
				EventDelegate cancelEvent = new EventDelegate(this, "OnClickCancelButton");
				cancelEvent.parameters[0].value = popup;
				popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, cancelEvent);
				EventDelegate confirmEvent = new EventDelegate(this, "OnClickChangeDecideButton");
				confirmEvent.parameters[0].value = popup;
				popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, confirmEvent);

				WorkCardData.CardData cardDataBefore = null;
				// An empty slot leaves cardDataBefore null, so the popup shows only the incoming
				// card.
				if (_editUserCardId > 0)
				{
					cardDataBefore = workDataManager.cardData.GetCardDataWithSerial(_editUserCardId);
				}

				WorkCardData.CardData cardDataAfter = workDataManager.cardData.GetCardDataWithSerial(selectedUserCardId);
				_memberPopupEditSelect.SetEditConfirmPopup(
					cardDataBefore, 
					cardDataAfter, 
					true, 
					(EventDefine.ePartyPositionType)_editIndex
				);

				popup.Open();
				PopupBackSetting(popup);
			}
		}


		/// <summary>
		/// Clears the popup, places a copy of basePopup at posX and posY, and adds it as the
		/// popup's child. When sortFlag is set, it also caches the sort script and its two radio
		/// buttons, initialising them from the saved attribute and parameter;
		/// OnClickSortDecideButton depends on those cached fields.
		/// </summary>
		private GameObject setInnerDataOfPopup(Popup popup, GameObject basePopup, float posX, float posY, bool sortFlag)
		{
			popup.RemoveChild();
			GameObject addObject = Instantiate(basePopup);
			addObject.SetActive(true);
			Vector3 localPos = addObject.transform.localPosition;
			localPos.x = posX;
			localPos.y = posY;
			addObject.transform.localPosition = localPos;
			if (sortFlag)
			{
				_baseMemberSortScript = addObject.GetComponent<MemberPopupSort>();
				_baseMemberSortScript.sortType = 1;
				_baseMemberSortScript.CreatePopupColumn();
				_baseParameterRadioButton = _baseMemberSortScript.GetParameterRadioButton();
				_baseAttributeRadioButton = _baseMemberSortScript.GetAttributeRadioButton();

				LocalData.MemberSortOrderData sortOrderData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
				_baseAttributeRadioButton.Init((int)sortOrderData.sortEventEditAttribute);
				_baseParameterRadioButton.Init((int)sortOrderData.sortEventEditParameter);
			}
			popup.AddChild(addObject, 0f, 0f);
			return addObject;
		}

		public void CreateSortPopup()
		{
			_sortPopup = _popupTitleL.GetComponent<Popup>();
			_sortPopup.height = 600f;
			_sortPopup.buttonType = Popup.eButtonType.DECIDE_CANCEL;
			setInnerDataOfPopup(_sortPopup, _baseMemberSortPopupObject, 0f, 0f, true);
			EventDelegate cancelEvent = new EventDelegate(this, "OnClickCancelButton");
			cancelEvent.parameters[0].value = _sortPopup;
			_sortPopup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, cancelEvent);
			EventDelegate sortDecideEvent = new EventDelegate(this, "OnClickSortDecideButton");
			sortDecideEvent.parameters[0].value = _sortPopup;
			_sortPopup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, sortDecideEvent);
		}

		/// <summary>
		/// Sorts with the selected radio indexes and then stores them. listType is set back to 9
		/// because opening the sort popup may leave the shared manager in another state.
		/// </summary>
		public void OnClickSortDecideButton(Popup popup)
		{
			popup.Close();
			PopupBackSetting(null);

			MemberSingleton<MemberListManager>.instance.SetSortLabel(_sortLabel, _baseParameterRadioButton.selectIndex);
			MemberSingleton<MemberListManager>.instance.listType = 9;
			LocalData.MemberSortOrderData sortOrderData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			_memberCardList.SortList(
				_baseAttributeRadioButton.selectIndex, 
				_baseParameterRadioButton.selectIndex, 
				(int)sortOrderData.eventEditOrder,
				0
			);
			sortOrderData.sortEventEditAttribute = _baseAttributeRadioButton.selectIndex;
			sortOrderData.sortEventEditParameter = _baseParameterRadioButton.selectIndex;
			SetTapFlag(true);
		}

		public void OnClickChangeDecideButton(Popup popup)
		{
			popup.Close();
			PopupBackSetting(null);
			if (CallbackSelectCard != null)
			{
				// The tap flag is re-enabled before the download; CallbackSelectCard fires only
				// after the texture for the card's id, requested with argument 7, has loaded.
				SetTapFlagOn();
				WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
				WorkCardData.CardData cardData = workDataManager.cardData.GetCardDataWithSerial(selectedUserCardId);
				_manager.SetDownloadAndLoadTexture((int)cardData.GetCardId(), delegate {
					CallbackSelectCard();
				}, 7);
			}
		}

		/// <summary>
		/// Shared by the sort popup and the confirm popup: it closes the popup, clears the back
		/// target, restores input and reports false to the confirm listener.
		/// </summary>
		public void OnClickCancelButton(Popup popup)
		{
			popup.Close();
			PopupBackSetting(null);
			SetTapFlag(true);
			if (CallbackConfirmSetFlag != null)
			{
				CallbackConfirmSetFlag(false, popup);
			}
		}

		public ViewInOutAnime GetViewRightAnime()
		{
			return _viewRightIn;
		}

		public void CallbackOnPress(int cardIndex, int serialId)
		{
			// A press is forwarded only while taps are enabled, and taps are then blocked until
			// someone re-enables them.
			if (CallbackPressFromSelected != null && _tapOnFlag)
			{
				CallbackPressFromSelected(cardIndex, serialId);
				SetTapFlag(false);
			}
		}

		/// <summary>
		/// Sets the flag without notifying CallbackMemberSetFlag, so the owner of that callback can
		/// change it without the change coming back to it.
		/// </summary>
		public void SetTapFlagFromEdit(bool flag)
		{
			_tapOnFlag = flag;
		}

		public void SetTapFlag(bool flag)
		{
			_tapOnFlag = flag;
			if(CallbackMemberSetFlag != null) CallbackMemberSetFlag(flag);
		}

		public void SetTapFlagOn()
		{
			_tapOnFlag = true;
			if(CallbackMemberSetFlag != null) CallbackMemberSetFlag(true);
		}

		public void SaveSortData()
		{
			// Writes the in-memory sort attribute, parameter and order changed by the handlers
			// above.
			LocalData.MemberSortOrderData sortOrderData = SingletonMonoBehaviour<LocalData>.instance.memberSortOrderLocalUserData;
			sortOrderData.Save();
		}
	}
}
