/*
 * Forwards a UI click to CallbackClick when a listener is assigned.
 */
using UnityEngine;

namespace Stage{
	public class TrainerTextBox : MonoBehaviour {

		public delegate void CallbackFunc();
		public CallbackFunc CallbackClick;

		private void OnClick()
		{
			if(CallbackClick != null)
			{
				CallbackClick();
			}
		}
	}
}
