using UnityEngine;
using System;

namespace Stage
{
	/// <summary>
	/// TourResultAnimeSkipButton
	/// </summary>
	public class TourResultAnimeSkipButton : MonoBehaviour 
	{
		/// <summary>
		/// action
		/// </summary>
		public Action action;

		/// <summary>
		/// ボタンタッチ時
		/// </summary>
		private void OnClick()
		{
			// Tapping before an action has been set does nothing.
			if(action != null)
			{
				action();
			}
		}
	}
}
