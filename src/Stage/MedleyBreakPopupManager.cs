/*
 * Drives four medley popups: a break confirmation, a life heal offer, a full-life notice and an
 * encore difficulty choice. Init builds one titled popup whose first button routes to
 * OnPushCloseButton and whose second routes to OnPushOkButton. Each Open method creates its
 * content on first use, hides the other children, shows its own slot, sets the button layout and
 * height, then opens the popup. The full-life notice lives instead in a second, untitled popup
 * that is also created on first use. _openPopupType tells the shared button handlers which content
 * is showing, and _isConnect blocks Close while the life heal request runs.
 */
using System;
using System.Collections;
using Cute;
using UnityEngine;

namespace Stage
{
	using static Cute.Toolbox;
	public class MedleyBreakPopupManager : MonoBehaviour
	{
		/// <summary>
		/// Identifies the content currently shown; None means nothing has been opened since Init.
		/// The OK and close handlers branch on it.
		/// </summary>
		public enum ePopupType
		{
			None = -1,
			BreakConfirm,
			LifeHeal,
			LifeMax,
			EncoreDifficultySelect
		}

		private const int BREAK_CONFIRM_POPUP_HEIGHT = 320;
		private const int LIFE_HEAL_POPUP_HEIGHT = 390;
		private const int LIFE_MAX_POPUP_HEIGHT = 260;
		private const int ENCORAE_DIFFICUTY_SELECT_POPUP_HEIGHT = 290;

		private const int POPUP_SORT_ORDER = 11000;
		private const int POPUP_DEPTH = 1100;

		[SerializeField]
		private GameObject _popupTitleS;

		[SerializeField]
		private GameObject _popupNoTitleS;

		[SerializeField]
		private GameObject _breakConfirmPopup;

		[SerializeField]
		private GameObject _lifeHealPopup;

		[SerializeField]
		private GameObject _lifeMaxPopup;

		[SerializeField]
		private GameObject _difficultySelectPopup;

		private bool _isBreakConfirmPopup;

		private bool _isLifeHealPopup;

		private bool _isLifeMaxPopup;

		private bool _isEncoreDifficultyPopup;

		/// <summary>
		/// True from any Open call until the popup reports through OnFinishClose that it has
		/// finished closing; IsOpen returns it.
		/// </summary>
		private bool _isActive;

		/// <summary>
		/// Set while the life heal request runs. Close returns without doing anything while it is
		/// true, so the popup stays up until the request ends.
		/// </summary>
		private bool _isConnect;

		/// <summary>
		/// Captured when the life heal popup opens, so the OK handler knows whether to heal or to
		/// send the player to buy jewels.
		/// </summary>
		private bool _isEnoughJewel;

		private ePopupType _openPopupType = ePopupType.None;

		private Popup _popupTitleSClass;

		private Popup _popupNoTitleSClass;

		private MedleyBreakConfirmPopup _breakConfirmClass;

		private MedleyLifeHealPopup _lifeHealClass;

		private MedleyLifeMaxPopup _lifeMaxClass;

		private MedleyEncoreDifficultySelectPopup _difficultySelectClass;

		/// <summary>
		/// Invoked after a successful life heal and when the encore difficulty is decided; it may
		/// be null, and both call sites check for that.
		/// </summary>
		public Action _pushOkButtonCallback;

		/// <summary>
		/// Must run before any Create or Open method, since they all use _popupTitleSClass. Child
		/// slots 0, 1 and 3 of this popup hold the break confirm, life heal and difficulty select
		/// contents.
		/// </summary>
		public void Init()
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(_popupTitleS);
			gameObject.transform.SetParent(base.gameObject.transform);
			gameObject.transform.localScale = Vector3.one;
			_popupTitleSClass = gameObject.GetComponent<Popup>();
			_popupTitleSClass.buttonType = Popup.eButtonType.OK_CANCEL;
			_popupTitleSClass.SetDepth(1100);
			_popupTitleSClass.SetSortOrder(11000);
			_popupTitleSClass.SetCallbackFuncAfterClosingPopup(OnFinishClose);
			EventDelegate closeButtonCallback = new EventDelegate(this, "OnPushCloseButton");
			_popupTitleSClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, closeButtonCallback);
			EventDelegate okButtonCallback = new EventDelegate(this, "OnPushOkButton");
			_popupTitleSClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, okButtonCallback);
			_isBreakConfirmPopup = false;
			_isLifeHealPopup = false;
			_isLifeMaxPopup = false;
			_isEncoreDifficultyPopup = false;
			_isEnoughJewel = false;
			_isActive = false;
			_openPopupType = ePopupType.None;
		}

		public void SetOKButtonCallback(Action callback)
		{
			_pushOkButtonCallback = callback;
		}

		/// <summary>
		/// Instantiates the content only on the first call; later calls reuse the child already in
		/// slot 0. Slot numbers must match the ones the Open methods activate.
		/// </summary>
		public void CreateBreakConfirmPopup()
		{
			if (!_isBreakConfirmPopup)
			{
				_isBreakConfirmPopup = true;
				GameObject gameObject = UnityEngine.Object.Instantiate(_breakConfirmPopup);
				_breakConfirmClass = gameObject.GetComponent<MedleyBreakConfirmPopup>();
				_breakConfirmClass.Init();
				_popupTitleSClass.AddChild(0, gameObject, 0f, 0f);
			}
		}

		public void CreateLifeHealPopup()
		{
			if (!_isLifeHealPopup)
			{
				_isLifeHealPopup = true;
				GameObject gameObject = UnityEngine.Object.Instantiate(_lifeHealPopup);
				_lifeHealClass = gameObject.GetComponent<MedleyLifeHealPopup>();
				_lifeHealClass.Init();
				_popupTitleSClass.AddChild(1, gameObject, 0f, 0f);
			}
		}

		/// <summary>
		/// The full-life notice uses its own untitled popup, created here on first use with the
		/// same depth, sort order and after-close handler. Only a first-button callback is set, so
		/// nothing on it reaches OnPushOkButton.
		/// </summary>
		public void CreateLifeMaxPopup()
		{
			if (!_isLifeMaxPopup)
			{
				_isLifeMaxPopup = true;
				GameObject popupNoTitleSObject = UnityEngine.Object.Instantiate(_popupNoTitleS);
				popupNoTitleSObject.transform.SetParent(base.gameObject.transform);
				popupNoTitleSObject.transform.localScale = Vector3.one;
				_popupNoTitleSClass = popupNoTitleSObject.GetComponent<Popup>();
				_popupNoTitleSClass.SetDepth(1100);
				_popupNoTitleSClass.SetSortOrder(11000);
				_popupNoTitleSClass.SetCallbackFuncAfterClosingPopup(OnFinishClose);
				EventDelegate eventDelegate = new EventDelegate(this, "OnPushCloseButton");
				_popupNoTitleSClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate);
				GameObject lifeMaxPopupObject = UnityEngine.Object.Instantiate(_lifeMaxPopup);
				_lifeMaxClass = lifeMaxPopupObject.GetComponent<MedleyLifeMaxPopup>();
				_lifeMaxClass.Init();
				_popupNoTitleSClass.AddChild(2, lifeMaxPopupObject, 0f, 0f);
			}
		}

		public void CreateDifficultySelectPopup()
		{
			if (!_isEncoreDifficultyPopup)
			{
				_isEncoreDifficultyPopup = true;
				GameObject gameObject = UnityEngine.Object.Instantiate(_difficultySelectPopup);
				_difficultySelectClass = gameObject.GetComponent<MedleyEncoreDifficultySelectPopup>();
				_difficultySelectClass.Init();
				_popupTitleSClass.AddChild(3, gameObject, 0f, 0f);
			}
		}

		public bool IsOpen()
		{
			return _isActive;
		}

		public ePopupType OpenType()
		{
			return _openPopupType;
		}

		public void OpenBreakConfirmPopup()
		{
			_openPopupType = ePopupType.BreakConfirm;
			CreateBreakConfirmPopup();
			_isActive = true;
			// All children are hidden first because one popup hosts several contents; only slot 0
			// is then shown.
			_popupTitleSClass.SetActiveALLChildren(false);
			_popupTitleSClass.SetActiveChild(0, true);
			_popupTitleSClass.buttonType = Popup.eButtonType.OK_CANCEL;
			_popupTitleSClass.height = 320f;
			_popupTitleSClass.Open();
		}

		public void OpenLifeHealPopup()
		{
			_openPopupType = ePopupType.LifeHeal;
			CreateLifeHealPopup();
			_isActive = true;
			_lifeHealClass.SetHpGauge();
			_popupTitleSClass.SetActiveALLChildren(false);
			_popupTitleSClass.SetActiveChild(1, true);
			// The button layout depends on the jewel balance when the popup opens. With 50 jewels
			// and a cost of 50 the comparison passes and a use button appears; with 49 the
			// buy-jewel button appears instead.
			int jewelCount = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount();
			if (jewelCount >= (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._recoveryNeedJewel)
			{
				_isEnoughJewel = true;
				_popupTitleSClass.buttonType = Popup.eButtonType.USE_CANCEL;
			}
			else
			{
				_isEnoughJewel = false;
				_popupTitleSClass.buttonType = Popup.eButtonType.BUYJEWEL_CANCEL;
			}
			_popupTitleSClass.height = 390f;
			_popupTitleSClass.Open();
		}

		public void OpenLifeMaxPopup()
		{
			_openPopupType = ePopupType.LifeMax;
			CreateLifeMaxPopup();
			_isActive = true;
			_popupNoTitleSClass.SetActiveALLChildren(false);
			_popupNoTitleSClass.SetActiveChild(2, true);
			_popupNoTitleSClass.buttonType = Popup.eButtonType.CLOSE;
			_popupNoTitleSClass.height = 260f;
			_popupNoTitleSClass.Open();
		}

		public void OpenDifficultySelectPopup()
		{
			_openPopupType = ePopupType.EncoreDifficultySelect;
			CreateDifficultySelectPopup();
			_isActive = true;
			_popupTitleSClass.SetActiveALLChildren(false);
			_popupTitleSClass.SetActiveChild(3, true);
			_popupTitleSClass.buttonType = Popup.eButtonType.DECIDE;
			_popupTitleSClass.height = 290f;
			_popupTitleSClass.Open();
		}

		/// <summary>
		/// Falls back to the difficulty already stored in TempData when the selection content was
		/// never created.
		/// </summary>
		public LiveDefine.eLiveDifficulty GetEncoreSelectDifficulty()
		{
			if (_difficultySelectClass == null)
			{
				return SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty;
			}
			return _difficultySelectClass.selectDifficulty;
		}

		public void Close()
		{
			// Ignored while the life heal request is in flight. Both popups are closed because
			// either may be the one showing; the untitled one stays null until the full-life
			// notice has been opened once.
			if (_isConnect)
			{
				return;
			}
			if (_popupTitleSClass != null)
			{
				_popupTitleSClass.Close();
			}
			if (_popupNoTitleSClass != null)
			{
				_popupNoTitleSClass.Close();
			}
		}

		/// <summary>
		/// Registered as the after-close callback of both popups, so IsOpen turns false only once
		/// closing finishes, not when Close is called.
		/// </summary>
		private void OnFinishClose()
		{
			_isActive = false;
		}

		private void OnPushCloseButton()
		{
			// While the difficulty select is shown, the first button acts as the decide action:
			// the selection is written out and the OK callback runs before the popup closes. For
			// every other content it only closes.
			if (_openPopupType == ePopupType.EncoreDifficultySelect)
			{
				_difficultySelectClass.SetDifficulty();
				if (_pushOkButtonCallback != null)
				{
					_pushOkButtonCallback();
				}
			}
			Close();
		}

		private void OnPushOkButton()
		{
			switch (_openPopupType)
			{
			// Saves the live-play local data, and the local live data when its manager exists,
			// before the software reset, so that state is written before the restart.
			case ePopupType.BreakConfirm:
				SingletonMonoBehaviour<LocalData>.instance.livePlay.Save();
				if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
				{
					LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
					localLiveData.Save();
				}
				global::Cute.ISoftwareReset.SoftwareReset();
				break;
			case ePopupType.LifeHeal:
				// With enough jewels the heal request starts, and _isConnect keeps Close from
				// running until a result arrives. Otherwise the popup closes and the jewel
				// purchase flow opens. Other popup types do nothing on this button.
				if (_isEnoughJewel)
				{
					_isConnect = true;
					StartCoroutine("StartLifeHealConnect");
				}
				else
				{
					Close();
					SingletonMonoBehaviour<SceneManager>.instance.StartBuyJewel(null, null);
				}
				break;
			}
		}

		/// <summary>
		/// Builds the life recovery task and runs it through NetworkManager.Connect, which reports
		/// back through one of the three handlers below.
		/// </summary>
		private IEnumerator StartLifeHealConnect()
		{
			MedleyRecoverLifeTask task = new MedleyRecoverLifeTask();
			task.SetParameter();
			yield return StartCoroutine(NetworkManager.Connect(task, OnEndConnectLifeHeal, ConnectError, CallbackConnectError));
		}

		private void OnEndConnectLifeHeal(NetworkTask.ResultCode error)
		{
			// The flag is cleared before Close, because Close returns early while it is set.
			_isConnect = false;
			if (_pushOkButtonCallback != null)
			{
				_pushOkButtonCallback();
			}
			Close();
		}

		private void ConnectError(NetworkTask.ResultCode error)
		{
			// Only clears the flag, so the popup stays open and its buttons can be used again.
			_isConnect = false;
		}

		private void CallbackConnectError(int error)
		{
			_isConnect = false;
			// Only error code 10001 gets handling here. It opens an error popup whose button
			// handler resets the live-play data, and the local live data when present, then
			// performs a software reset. Other codes only clear the flag.
			if (error == 10001)
			{
				SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0041), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError11004), Popup.eButtonType.TITLE, null, delegate
				{
					SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();
					if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
					{
						LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
						localLiveData.Reset();
					}
					global::Cute.ISoftwareReset.SoftwareReset();
				}, true);
			}
		}
	}
}
