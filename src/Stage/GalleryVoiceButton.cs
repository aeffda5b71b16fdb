/*
 * Forwards NGUI's OnClick on this object to CallbackOnClick, doing nothing when it is unset.
 */
using UnityEngine;

namespace Stage
{
	public class GalleryVoiceButton : MonoBehaviour
	{
		public delegate void CallbackFunc();
		public CallbackFunc CallbackOnClick = null;
	    
		private void OnClick()
		{
			if (CallbackOnClick != null)
			{
				CallbackOnClick();
			}
		}
	}
}
