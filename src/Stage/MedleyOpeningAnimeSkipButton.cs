/*
 * Runs the assigned action, if one is set, when OnClick runs.
 */
namespace Stage
{
	using System;
	using UnityEngine;

	public class MedleyOpeningAnimeSkipButton : MonoBehaviour
	{
		public Action action = null;

		private void OnClick()
		{
			if (action != null) action();
		}
	}
}
