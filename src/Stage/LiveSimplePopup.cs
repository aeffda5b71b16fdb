/*
 * Turns an instance of a Popup prefab into a two-button dialog with title and message labels,
 * built once by Init. Callers set left and right Action callbacks, then call ActivePopup to fill
 * the texts, choose the button type and open it. The popup's first and second buttons route to
 * PushLeftButton and PushRightButton, which run the stored callback and then close. The OS back
 * key acts as the left button while the popup is active.
 */
using System;
using UnityEngine;
namespace Stage
{
	public class LiveSimplePopup : MonoBehaviour
	{
		private const int POPUP_SORT_ORDER = 1000;
		private const int POPUP_HEIGHT = 360;
		private bool _isInit;
		private Action _leftButtonCallback;
		private Action _rightButtonCallback;
		private Popup _popupClass;
		[SerializeField]
		private GameObject _popupTitleS;
		[SerializeField]
		private GameObject _popup;
		[SerializeField]
		private UILabel _titleText;
		[SerializeField]
		private UILabel _explainText;
		[SerializeField]
		private UISprite _infoMark;
		public void Init()
		{
			if (this._isInit)
			{
				return;
			}
			this._isInit = true;
			// Instantiates the _popupTitleS prefab under this object at unit scale, then adds
			// _popup as its content at 360 height.
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._popupTitleS);
			gameObject.transform.SetParent(base.gameObject.transform);
			gameObject.transform.localScale = Vector3.one;
			this._popupClass = gameObject.GetComponent<Popup>();
			this._popupClass.height = 360f;
			this._popupClass.buttonType = Popup.eButtonType.OK_CANCEL;
			this._popupClass.AddChild(this._popup, 0f, 0f);
			// NGUI resolves these delegates by method name, so the strings must match the private
			// methods below.
			EventDelegate leftButtonCallback = new EventDelegate(this, "PushLeftButton");
			EventDelegate rightButtonCallback = new EventDelegate(this, "PushRightButton");
			this._popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, leftButtonCallback);
			this._popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, rightButtonCallback);
			this._popupClass.SetSortOrder(1000);
		}
		public void SetTitleText(string title)
		{
			this._titleText.text = title;
		}
		public void SetExplainText(string message)
		{
			this._explainText.text = message;
		}
		public void LeftButtonAction()
		{
			if (this._leftButtonCallback != null)
			{
				this._leftButtonCallback();
			}
		}
		public void RightButtonAction()
		{
			if (this._rightButtonCallback != null)
			{
				this._rightButtonCallback();
			}
		}
		/// <summary>
		/// Activates this object before Init, so the first call builds the popup. The given
		/// buttonType replaces the OK_CANCEL default.
		/// </summary>
		public void ActivePopup(string textId, string message, Popup.eButtonType buttonType)
		{
			base.gameObject.SetActive(true);
			this.Init();
			this.SetTitleText(textId);
			this.SetExplainText(message);
			this._popupClass.buttonType = buttonType;
			this._popupClass.gameObject.SetActive(true);
			this.SetPosePopup();
			this._popupClass.Open();
		}
		public void SetLeftButtonCallback(Action callbackFunc)
		{
			this._leftButtonCallback = callbackFunc;
		}
		public void SetRightButtonCallback(Action callbackFunc)
		{
			this._rightButtonCallback = callbackFunc;
		}
		/// <summary>
		/// Needs Init or ActivePopup to have run first, because _popupClass is only created there.
		/// </summary>
		public void SetOnPopUpCloseCallback(Popup.CallbackFuncWithoutParams callbackFunc)
		{
			this._popupClass.SetCallbackFuncAfterClosingPopup(callbackFunc);
		}
		public void ResetOpen()
		{
			this.Init();
			this._popupClass.ForceSetActiveFlag(false);
		}
		/// <summary>
		/// When the popup reports it cannot close, the left callback is skipped. PushRightButton
		/// has no such check.
		/// </summary>
		private void PushLeftButton()
		{
			if (!this._popupClass.IsCanClose())
			{
				return;
			}
			this.LeftButtonAction();
			this._popupClass.Close();
		}
		private void PushRightButton()
		{
			this.RightButtonAction();
			this._popupClass.Close();
		}
		private void SetPosePopup()
		{
			this._popup.SetActive(true);
		}
		public void ShowInfoMark(bool visible)
		{
			this.ShowInfoMark(visible, Vector3.zero);
		}
		/// <summary>
		/// pos is a local position. Without an assigned info mark, this does nothing.
		/// </summary>
		public void ShowInfoMark(bool visible, Vector3 pos)
		{
			if (this._infoMark != null)
			{
				this._infoMark.transform.localPosition = pos;
				this._infoMark.gameObject.SetActive(visible);
			}
		}
		/// <summary>
		/// Does nothing before Init. Otherwise it plays the cancel SE and behaves like the left
		/// button.
		/// </summary>
		public void OnPushBackButton()
		{
			if (!this._isInit)
			{
				return;
			}
			if (this._popupClass.IsActive())
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);
				this.PushLeftButton();
			}
		}
		public bool IsActive()
		{
			// Returns false before Init. It checks activeSelf, so inactive parents are ignored.
			return !(this._popupClass == null) && this._popupClass.gameObject.activeSelf;
		}
	}
}
