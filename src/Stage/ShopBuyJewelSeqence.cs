/*
 * Runs a modal purchase flow. Open reads the stored birth value. If no year is set, the user must
 * enter a birthday, which is then validated, confirmed and sent to the server before the purchase
 * popup appears. Start builds three reusable popup frames, and OpenPopup swaps their content for
 * each step. Button handlers move between steps through CallNextPopup, which closes the current
 * popup and records the next step. Update then waits until that popup reports inactive before it
 * opens the next step or ends the flow. A static back-key handler runs the delegate that the
 * current step registered, but only once that popup has finished opening.
 */
using Cute;
using System;
using UnityEngine;

namespace Stage
{
    public class ShopBuyJewelSeqence : MonoBehaviour
	{
		/// <summary>
		/// Steps of the flow. NONE as the recorded next step makes Update finish the sequence
		/// instead of opening another popup.
		/// </summary>
		public enum ePopupType
		{
			NONE,
			BUY_JEWEL,
			CANCEL_BUY_JEWEL,
			INPUT_BIRTHDAY,
			INPUT_BIRTHDAY_ERROR,
			CONFIRM_BIRTHDAY,
		}

		/// <summary>
		/// These match the literal height, sort order and depth that OpenBuyTimeOut applies to its
		/// popup.
		/// </summary>
		private const int POPUP_HEIGHT_PARCHES = 420;

		private const int POPUP_SORT_ORDER = 30000;

		private const int POPUP_DEPTH = 30000;

		/// <summary>
		/// Prefabs for the three frames. Start clones each one once; a null prefab leaves its frame
		/// unset.
		/// </summary>
		[SerializeField]
		private GameObject _basePopupTitleS;

		[SerializeField]
		private GameObject _basePopupNoTitleS;

		[SerializeField]
		private GameObject _basePopupTitleL;

		/// <summary>
		/// Content prefabs. A fresh clone goes into a frame each time the matching step opens.
		/// </summary>
		[SerializeField]
		private GameObject _popupBuyJewel;

		[SerializeField]
		private GameObject _popupCancelBuyJewel;

		[SerializeField]
		private GameObject _popupInputBirthday;

		[SerializeField]
		private GameObject _popupInputBirthdayError;

		[SerializeField]
		private GameObject _popupConfirmBirthday;

		/// <summary>
		/// Frame instances made in Start and reused by every step that picks that frame.
		/// </summary>
		private GameObject _popupTitleS;

		private GameObject _popupNoTitleS;

		private GameObject _popupTitleL;

		/// <summary>
		/// Content clone most recently placed by setInnerDataOfPopup. CheckAge reads the typed
		/// birthday from it, so it must still hold the INPUT_BIRTHDAY content when the register
		/// button fires.
		/// </summary>
		private GameObject _currentPopupInnerData;

		/// <summary>
		/// Delegates bound by method name to this component. Steps overwrite their parameters
		/// before attaching them, so one instance is shared by every step that uses it.
		/// </summary>
		private EventDelegate _delegateEndSequence;

		private EventDelegate _delegateCheckAge;

		private EventDelegate _delegateCallNextPopup;

		private EventDelegate _delegateSendBirthday;

		private Action _callBackOpenPopup;

		/// <summary>
		/// Set together by CallNextPopup and polled by Update to defer the next step until this
		/// popup is inactive.
		/// </summary>
		private bool _waitingPopupClose;

		private Popup _waitingPopupTarget;

		private ePopupType _nextPopupType;

		/// <summary>
		/// Filled by CheckAge, shown by the confirm step, and encoded as a yyyymmdd integer when
		/// sent and stored.
		/// </summary>
		private DateTime _birthday = DateTime.MinValue;

		/// <summary>
		/// Set only by the first component whose Start runs; later ones leave it unchanged.
		/// </summary>
		public static ShopBuyJewelSeqence instance;

		private Action _callbackOnFinish;

		private Action _callbackOnPurchaseSuccess;

		private Popup _currentPopup;

        /// <summary>
        /// Sequence the static back-key handler targets. Open sets it and FinishSequence clears it.
        /// </summary>
        private static ShopBuyJewelSeqence _currentSequence;
        private EventDelegate _delegateBackKey;
        /// <summary>
        /// Static and shared. It is false while a popup is opening and becomes true in that popup's
        /// after-open callback.
        /// </summary>
        private static bool _enableDelegateBackKey;

        public Action callBackOpenPopup
		{
			set
			{
				_callBackOpenPopup = value;
			}
			get
			{
				return _callBackOpenPopup;
			}
		}

		/// <summary>
		/// Static flag, true from Open until FinishSequence. Update does nothing while it is false.
		/// </summary>
		private static bool bActive = false;

		public static bool IsActive()
		{
			return bActive;
		}

		/// <summary>
		/// Frames and delegates must exist before Open runs, because OpenPopup dereferences them
		/// without checks.
		/// </summary>
		private void Start()
		{
			if (instance == null)
			{
				instance = this;
			}
			_waitingPopupClose = false;
			base.transform.localScale = Vector3.one;
			CreatePopupTitleS();
			CreatePopupNoTitleS();
			CreatePopupTitleL();
			_delegateEndSequence = new EventDelegate(this, "EndSequence");
			_delegateCheckAge = new EventDelegate(this, "CheckAge");
			_delegateCallNextPopup = new EventDelegate(this, "CallNextPopup");
			_delegateSendBirthday = new EventDelegate(this, "SendBirthday");
			bActive = false;
			_callbackOnFinish = null;
			_callbackOnPurchaseSuccess = null;
			base.transform.localScale = Vector3.one;
            _delegateBackKey = null;
            _enableDelegateBackKey = false;
        }

		/// <summary>
		/// Example: cancelling the purchase popup calls EndSequence, which records NONE. Once that
		/// popup is inactive, FinishSequence fires the close callback.
		/// </summary>
		private void Update()
		{
			if (bActive && _waitingPopupClose && !_waitingPopupTarget.IsActive())
			{
				if (_nextPopupType == ePopupType.NONE)
				{
					_waitingPopupTarget = null;
					_waitingPopupClose = false;
					FinishSequence();
				}
				else
				{
					OpenPopup(_nextPopupType);
					_nextPopupType = ePopupType.NONE;
					_waitingPopupTarget = null;
					_waitingPopupClose = false;
				}
			}
		}

		/// <summary>
		/// Stores the callbacks, activates the sequence and picks the first step from the stored
		/// birth value.
		/// </summary>
		public void Open(Action callbackPopupCloseFunc = null, Action callbackPurchaseSuccsessFunc = null)
		{
            _currentSequence = this;
            _delegateBackKey = null;
			_callbackOnFinish = callbackPopupCloseFunc;
			_callbackOnPurchaseSuccess = callbackPurchaseSuccsessFunc;
			bActive = true;
			if (!IsAgeVerified())
			{
				OpenPopup(ePopupType.INPUT_BIRTHDAY);
			}
			else
			{
				OpenPopup(ePopupType.BUY_JEWEL);
			}
		}

		/// <summary>
		/// Reuses the titled small frame with a loaded timeout prefab and one close button. It
		/// leaves bActive and the waiting state alone, so closing it never reaches Update's step
		/// logic.
		/// </summary>
		public void OpenBuyTimeOut()
		{
			GameObject item = UnityEngine.Object.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Prefabs/Shop/ShopPopupBuyTimeout", false, false) as GameObject);
			Popup _popup = _popupTitleS.GetComponent<Popup>();
			_popup.RemoveChild();
			_popup.buttonType = Popup.eButtonType.CLOSE;
			item.SetActive(true);
			_popup.AddChild(item, 0f, 0f);
			_popup.height = 420f;
			_popup.SetSortOrder(30000);
			_popup.SetDepth(30000);
			_popup.SetEnabledButton(Popup.eButtonIndex.FIRST, true);
			EventDelegate _delegateInputBirthdayPopupCancel = new EventDelegate(delegate
			{
				_popup.Close();
			});
			_popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, _delegateInputBirthdayPopupCancel);
			_popup.Open();
        }

		/// <summary>
		/// The callbacks are cleared after the invoke, so a later finish cannot call the same close
		/// callback twice.
		/// </summary>
		private void FinishSequence()
		{
			if (_callbackOnFinish != null)
			{
				_callbackOnFinish();
			}
			_callbackOnFinish = null;
			_callbackOnPurchaseSuccess = null;
			bActive = false;
            _currentSequence = null;
            _delegateBackKey = null;
        }

		/// <summary>
		/// Each case clears a frame, sets its height and button layout, clones content, wires
		/// button delegates and registers the back-key delegate. The delefate array is read only by
		/// CANCEL_BUY_JEWEL, which needs at least one element that has a second parameter.
		/// </summary>
		public void OpenPopup(ePopupType type, params EventDelegate[] delefate)
		{
            // Back key stays off until the new popup's after-open callback runs.
            _enableDelegateBackKey = false;
            Popup popup = null;
			switch (type)
			{
			case ePopupType.BUY_JEWEL:
				popup = _popupTitleL.GetComponent<Popup>();
				popup.height = 590f;
				popup.buttonType = Popup.eButtonType.CANCEL;
				popup.RemoveChild();
				GameObject clone = UnityEngine.Object.Instantiate(_popupBuyJewel);
				clone.SetActive(true);
				Vector3 localPosition = clone.transform.localPosition;
				localPosition.x = 0f;
				localPosition.y = 0f;
				clone.transform.localPosition = localPosition;
				popup.AddChild(clone, 0f, 0f);
				clone.GetComponent<ShopPopupBuyJewel>().popupNoTitleS = _popupNoTitleS.GetComponent<Popup>();
				clone.GetComponent<ShopPopupBuyJewel>().popupTitleS = _popupTitleS.GetComponent<Popup>();
				// Parameter 0 is EndSequence's Popup argument, so the cancel button ends the whole
				// flow.
				_delegateEndSequence.parameters[0].value = popup;
				popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, _delegateEndSequence);
                // The back key is routed to the content component's own ProcessBackKey, and
                // navigation setup happens only after the popup has opened.
                popup.SetCallbackFuncAfterOpningPopup(delegate
                {
                    _delegateBackKey = new EventDelegate(clone.GetComponent<ShopPopupBuyJewel>(), "ProcessBackKey");
                    clone.GetComponent<ShopPopupBuyJewel>().CreateNaviChara();
                    _enableDelegateBackKey = true;
                });
				if (_callbackOnPurchaseSuccess != null)
				{
					clone.GetComponent<ShopPopupBuyJewel>().callbackPurchaseSuccess = _callbackOnPurchaseSuccess;
				}
				popup.Open();
				// Assigned after Open, so the content component gets the same end-sequence
				// delegate the cancel button uses.
				clone.GetComponent<ShopPopupBuyJewel>().delegateEndPopup = _delegateEndSequence;
				break;
			case ePopupType.CANCEL_BUY_JEWEL:
				popup = _popupNoTitleS.GetComponent<Popup>();
				popup.RemoveChild();
				popup.height = 280f;
				popup.buttonType = Popup.eButtonType.OK;
				setInnerDataOfPopup(popup, _popupCancelBuyJewel, 0f, 0f);
				// The caller's delegate already holds the purchase popup as parameter 0. Putting
				// this popup in parameter 1 lets OK close both at once.
				delefate[0].parameters[1].value = popup;
				popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, delefate[0]);
				_currentPopupInnerData.transform.Find("TitleLabel").gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0016);
				_currentPopupInnerData.transform.Find("ConstLabel").gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0017);
                _delegateBackKey = delefate[0];
                popup.SetCallbackFuncAfterOpningPopup(delegate
                {
                    _enableDelegateBackKey = true;
                });
                popup.Open();
				break;
			case ePopupType.INPUT_BIRTHDAY:
				popup = _popupTitleS.GetComponent<Popup>();
				popup.RemoveChild();
				popup.height = 480f;
				popup.buttonType = Popup.eButtonType.REGIST_CANCEL;
				setInnerDataOfPopup(popup, _popupInputBirthday, 0f, 0f);
				// Cancel (FIRST) ends the sequence. Register (SECOND) validates the typed
				// birthday.
				_delegateEndSequence.parameters[0].value = popup;
				popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, _delegateEndSequence);
				_delegateCheckAge.parameters[0].value = popup;
				popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, _delegateCheckAge);
				_currentPopupInnerData.transform.Find("TitleLabel").gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0027);
				_currentPopupInnerData.transform.Find("ConstLabel1").gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0028);
				_currentPopupInnerData.transform.Find("ConstLabel2").gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0029);
				_currentPopupInnerData.transform.Find("Input/Label").gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0030);
                _delegateBackKey = _delegateEndSequence;
                popup.SetCallbackFuncAfterOpningPopup(delegate
                {
                    _enableDelegateBackKey = true;
                });
                popup.Open();
				break;
			case ePopupType.INPUT_BIRTHDAY_ERROR:
				popup = _popupNoTitleS.GetComponent<Popup>();
				popup.RemoveChild();
				popup.height = 280f;
				popup.buttonType = Popup.eButtonType.RETURN;
				setInnerDataOfPopup(popup, _popupInputBirthdayError, 0f, 0f);
				// Return goes back to birthday input through the deferred step change.
				_delegateCallNextPopup.parameters[0].value = popup;
				_delegateCallNextPopup.parameters[1].value = ePopupType.INPUT_BIRTHDAY;
				popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, _delegateCallNextPopup);
				_currentPopupInnerData.transform.Find("TitleLabel").gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0031);
				_currentPopupInnerData.transform.Find("ConstLabel").gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0032);
                _delegateBackKey = _delegateCallNextPopup;
                popup.SetCallbackFuncAfterOpningPopup(delegate
                {
                    _enableDelegateBackKey = true;
                });
                popup.Open();
				break;
			case ePopupType.CONFIRM_BIRTHDAY:
				popup = _popupTitleS.GetComponent<Popup>();
				popup.RemoveChild();
				popup.height = 310f;
				popup.buttonType = Popup.eButtonType.REGIST_CANCEL;
				setInnerDataOfPopup(popup, _popupConfirmBirthday, 0f, 0f);
				GameObject gameObject = _currentPopupInnerData.transform.Find("ConstLabel1").gameObject;
				if (gameObject != null)
				{
					UILabel component = gameObject.GetComponent<UILabel>();
					if (component != null)
					{
						// Year, month and day are passed as the three format arguments in that
						// order. For example, 5 April 1990 gives 1990, 4, 5.
						component.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0034), _birthday.Year, _birthday.Month, _birthday.Day);
					}
				}
				// Cancel returns to birthday input, and register sends the birthday to the server.
				_delegateCallNextPopup.parameters[0].value = popup;
				_delegateCallNextPopup.parameters[1].value = ePopupType.INPUT_BIRTHDAY;
				popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, _delegateCallNextPopup);
				_delegateSendBirthday.parameters[0].value = popup;
				popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, _delegateSendBirthday);
				_currentPopupInnerData.transform.Find("TitleLabel").gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0033);
				_currentPopupInnerData.transform.Find("ConstLabel2").gameObject.GetComponent<UILabel>().text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0035);
                _delegateBackKey = _delegateCallNextPopup;
                popup.SetCallbackFuncAfterOpningPopup(delegate
                {
                    _enableDelegateBackKey = true;
                });
                popup.Open();
				break;
			}
			// Re-enables all three buttons. This undoes SendBirthday disabling them on the shared
			// titled small frame.
			if (popup != null)
			{
				popup.SetEnabledButton(Popup.eButtonIndex.FIRST, true);
				popup.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
				popup.SetEnabledButton(Popup.eButtonIndex.THIRD, true);
			}
			// Runs after every OpenPopup call, whatever the type.
			if (_callBackOpenPopup != null)
			{
				_callBackOpenPopup();
			}
		}

        /// <summary>
        /// Closes directly rather than through CallNextPopup, so the sequence's waiting state is
        /// not changed.
        /// </summary>
        public void OnClickCancelButton(Popup popup)
		{
			popup.Close();
            _delegateBackKey = null;
        }

		/// <summary>
		/// The OK handler receives the purchase popup as parameter 0. OpenPopup fills parameter 1
		/// with the confirmation popup.
		/// </summary>
		public void OnClickCancelButtonOfBuyJewelPopup(Popup popupBuyJewel)
		{
			EventDelegate[] array = new EventDelegate[1];
			array[0]= new EventDelegate(this, "OnClickOkButtonOfCancelBuyJewelPopup");
			array[0].parameters[0].value = popupBuyJewel;
			OpenPopup(ePopupType.CANCEL_BUY_JEWEL, array);
		}

		/// <summary>
		/// Both popups close directly, not through CallNextPopup, so Update does not finish the
		/// sequence from here.
		/// </summary>
		public void OnClickOkButtonOfCancelBuyJewelPopup(Popup popupBuyJewel, Popup popupCancelBuyJewel)
		{
			popupBuyJewel.Close();
			popupCancelBuyJewel.Close();
            _delegateBackKey = null;
        }

		private void EndSequence(Popup popup)
		{
			CallNextPopup(popup, ePopupType.NONE);
            _delegateBackKey = null;
        }

		/// <summary>
		/// Expects exactly eight characters in yyyymmdd form. For example, "19900405" becomes 1990,
		/// 4, 5. Other lengths, impossible dates such as month 13 (which the DateTime constructor
		/// rejects), and ages outside 1 to 100 inclusive all lead to the error step.
		/// </summary>
		private void CheckAge(Popup popup)
		{
			UILabel component = _currentPopupInnerData.transform.Find("Input/Label").GetComponent<UILabel>();
			bool flag = true;
			if (component.text.Length == 8)
			{
				string s = component.text.Substring(0, 4);
				string s2 = component.text.Substring(4, 2);
				string s3 = component.text.Substring(6, 2);
				int year = int.Parse(s);
				int month = int.Parse(s2);
				int day = int.Parse(s3);
				try
				{
					// _birthday is assigned before the age check, so it holds the date even when
					// the age test fails.
					_birthday = new DateTime(year, month, day);
					// Packs the date as an integer. For example, 5 April 1990 becomes 1990*10000 +
					// 4*100 + 5 = 19900405.
					int age = Shop.GetAge(_birthday.Year * 10000 + _birthday.Month * 100 + _birthday.Day);
					if (0 < age && age <= 100)
					{
						CallNextPopup(popup, ePopupType.CONFIRM_BIRTHDAY);
						flag = false;
					}
				}
				catch (ArgumentOutOfRangeException)
				{
				}
			}
			if (flag)
			{
				CallNextPopup(popup, ePopupType.INPUT_BIRTHDAY_ERROR);
			}
		}

		/// <summary>
		/// Sends the packed birthday as a string. Both buttons are disabled so the request cannot
		/// be repeated while it runs. The popup is kept so the result callbacks can close it.
		/// </summary>
		private void SendBirthday(Popup popup)
		{
			int num = _birthday.Year * 10000 + _birthday.Month * 100 + _birthday.Day;
			UpdateBirthTask updateBirthTask = new UpdateBirthTask();
			updateBirthTask.SetParameter(num.ToString());
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(updateBirthTask, CallbackSuccessSendBirthdayApi, CallbackFailShopApi, CallbackErrorShopApi));
			popup.SetEnabledButton(Popup.eButtonIndex.FIRST, false);
			popup.SetEnabledButton(Popup.eButtonIndex.SECOND, false);
			_currentPopup = popup;
            _delegateBackKey = null;
        }

		/// <summary>
		/// Closes the popup now but defers the next open until Update sees it inactive. The next
		/// step may reuse the same frame: INPUT_BIRTHDAY and CONFIRM_BIRTHDAY both use the titled
		/// small frame.
		/// </summary>
		private void CallNextPopup(Popup currentPopup, ePopupType nextPopupType)
		{
			currentPopup.Close();
			_nextPopupType = nextPopupType;
			_waitingPopupTarget = currentPopup;
			_waitingPopupClose = true;
            _delegateBackKey = null;
        }

		/// <summary>
		/// The birth value is a yyyymmdd integer, so dividing by 10000 gives the year. For example,
		/// 19900405 gives 1990 and counts as verified, while 0 gives 0 and does not.
		/// </summary>
		private bool IsAgeVerified()
		{
			int birth = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.birth;
			int birthYear = birth / 10000;
			if (birthYear <= 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Both small frames sort at 11100 with depth 1120, above the large frame at 10900 and
		/// 1110. This puts confirmations over the purchase popup.
		/// </summary>
		private void CreatePopupTitleS()
		{
			if (!(_basePopupTitleS == null))
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(_basePopupTitleS);
				gameObject.SetActive(false);
				gameObject.transform.SetParent(base.transform);
				gameObject.transform.localScale = Vector3.one;
				gameObject.GetComponent<UIPanel>().sortingOrder = 11100;
				gameObject.GetComponent<UIPanel>().depth = 1120;
				_popupTitleS = gameObject;
			}
		}

		private void CreatePopupNoTitleS()
		{
			if (!(_basePopupNoTitleS == null))
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(_basePopupNoTitleS);
				gameObject.SetActive(false);
				gameObject.transform.SetParent(base.transform);
				gameObject.transform.localScale = Vector3.one;
				gameObject.GetComponent<UIPanel>().sortingOrder = 11100;
				gameObject.GetComponent<UIPanel>().depth = 1120;
				_popupNoTitleS = gameObject;
			}
		}

		private void CreatePopupTitleL()
		{
			if (!(_basePopupTitleL == null))
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(_basePopupTitleL);
				gameObject.SetActive(false);
				gameObject.transform.SetParent(base.transform);
				gameObject.transform.localScale = Vector3.one;
				gameObject.GetComponent<UIPanel>().sortingOrder = 10900;
				gameObject.GetComponent<UIPanel>().depth = 1110;
				_popupTitleL = gameObject;
			}
		}

		/// <summary>
		/// The requested position is written to the clone before AddChild, which is passed zero
		/// offsets itself.
		/// </summary>
		private void setInnerDataOfPopup(Popup popup, GameObject instance, float posX, float posY)
		{
			popup.RemoveChild();
			GameObject clone = UnityEngine.Object.Instantiate(instance);
			clone.SetActive(true);
			Vector3 localPosition = clone.transform.localPosition;
			localPosition.x = posX;
			localPosition.y = posY;
			clone.transform.localPosition = localPosition;
			popup.AddChild(clone, 0f, 0f);
			_currentPopupInnerData = clone;
		}

        /// <summary>
        /// Stores the packed birthday locally so the next Open skips birthday input, then moves on
        /// to the purchase step.
        /// </summary>
        private void CallbackSuccessSendBirthdayApi(NetworkTask.ResultCode result)
        {
			int num = _birthday.Year * 10000 + _birthday.Month * 100 + _birthday.Day;
			SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.birth = num;
			CallNextPopup(_currentPopup, ePopupType.BUY_JEWEL);
		}

		/// <summary>
		/// Closes the confirm popup directly without recording a next step.
		/// </summary>
		private void CallbackFailShopApi(NetworkTask.ResultCode error)
		{
			_currentPopup.Close();
		}

		private void CallbackErrorShopApi(int errorCode)
		{
			_currentPopup.Close();
		}

        /// <summary>
        /// Plays the cancel sound first. An open ErrorDialog takes precedence. Otherwise the
        /// current step's delegate runs, but only when one is registered and its popup has finished
        /// opening.
        /// </summary>
        public static void ProcessBackKey()
        {
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);
            ErrorDialog errorDialog = UnityEngine.Object.FindObjectOfType<ErrorDialog>();
            if (errorDialog)
            {
                errorDialog.ClosePopup();
            }
            else if (_currentSequence != null && _currentSequence._delegateBackKey != null && _enableDelegateBackKey)
            {
                _currentSequence._delegateBackKey.Execute();
            }
        }
    }
}
