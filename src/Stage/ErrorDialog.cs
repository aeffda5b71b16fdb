/*
 * On Awake, sets up its sibling Popup as a 393-high dialog with one OK button and opens it. OK
 * closes the popup, and after closing the whole GameObject is destroyed.
 */
using UnityEngine;

namespace Stage{
	[RequireComponent(typeof(Popup))]
	public class ErrorDialog : MonoBehaviour {
		[SerializeField]
		public UILabel _labelComment;

		void Awake() {
			Popup popup = GetComponent<Popup>();
			popup.height = 393;
			popup.buttonType = Popup.eButtonType.OK;
			EventDelegate eventDelegate = new EventDelegate(this, "ClosePopup");
			popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate);
			popup.SetCallbackFuncAfterClosingPopup(KillPopup);
			popup.Open();
		}

		public void ClosePopup() {
			GetComponent<Popup>().Close();
		}

		void KillPopup() {
			Destroy(this.gameObject);
		}
	}
}
