/*
 * Forwards NGUI's OnClick on this object to CallbackClick when one is assigned.
 */
using UnityEngine;

namespace Stage
{
	public class TradeTextBox : MonoBehaviour
	{
		public CallbackFunc CallbackClick;

		public delegate void CallbackFunc();

		private void OnClick()
		{
			if(CallbackClick != null)
			{
				CallbackClick();
			}
		}
	}
}
