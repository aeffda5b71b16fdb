/*
 * Base for modal popups. On Awake it fixes the panel's sorting order and depth, and registers
 * itself with any ViewBaseWithPopupManage in the scene. Closing plays the child TweenScale in
 * reverse, then runs any queued close actions and destroys the object.
 */
using UnityEngine;
using System;

namespace Stage
{
	public class PopupDialog : MonoBehaviour
	{
		Action OnCloseAction;
		const int SORT_ORDER_POPUP_DIALOG = 11000;
		const int DEPTH_POPUP_DIALOG = 1500;

		bool _isClosing = false;
		protected bool _closable = true;

		public bool closable {
			get { return _closable; }
			protected set { _closable = value; }
		}

		void Awake ()
		{
			GetComponent<UIPanel> ().sortingOrder = SORT_ORDER_POPUP_DIALOG;
			GetComponent<UIPanel> ().depth = DEPTH_POPUP_DIALOG;
			ViewBaseWithPopupManage popupManage = FindObjectOfType<ViewBaseWithPopupManage> ();
			if (popupManage) {
				popupManage._openDialogList.Add (this);
			}
		}

		public void CloseDialog (bool isBackKey = false)
		{
			// A non-closable dialog ignores only back-key closes; other calls still close it.
			if (!_closable && isBackKey) {
				return;
			}
			// Repeated calls during the close tween return here, so OnClose is added and run only
			// once.
			if (_isClosing) {
				return;
			}
			_isClosing = true;
			EventDelegate ed = new EventDelegate (this, "OnClose");
			TweenScale tween = GetComponentInChildren<TweenScale> ();
			tween.onFinished.Add (ed);
			tween.enabled = true;
			tween.PlayReverse ();
		}

		public void CloseDialog (Action action)
		{
			if (_isClosing) {
				return;
			}
			OnCloseAction += action;
			CloseDialog (false);
		}

		void OnClose ()
		{
			if (OnCloseAction != null) {
				OnCloseAction ();
			}
			Destroy (gameObject);
		}
	}
}
