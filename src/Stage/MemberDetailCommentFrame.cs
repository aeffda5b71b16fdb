/*
 * Forwards a click on the comment frame to CallbackClick whenever a callback is assigned.
 */
using UnityEngine;

namespace Stage
{
	public class MemberDetailCommentFrame : MonoBehaviour {

		public delegate void CallbackFunc();
		public CallbackFunc CallbackClick = null;

		private void OnClick()
		{
			if (CallbackClick != null) {
				CallbackClick();
			}
		}
	}
}
