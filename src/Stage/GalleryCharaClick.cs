/*
 * Forwards NGUI's OnClick on this object to CallbackOnClick, doing nothing when it is unset.
 */
using UnityEngine;

namespace Stage
{
	public class GalleryCharaClick : MonoBehaviour
	{
		public delegate void CallbackOnClickFunc();
		public CallbackOnClickFunc CallbackOnClick = null;
	    
		private void OnClick()
		{
			if (CallbackOnClick != null)
			{
				CallbackOnClick();
			}
		}
	}
}
