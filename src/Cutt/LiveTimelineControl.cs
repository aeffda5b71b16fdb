using UnityEngine;

namespace Cutt
{
	/// <summary>
	/// The timeline of a 3D live (its cutt), on the root of the timeline prefab.
	/// </summary>
	public class LiveTimelineControl : MonoBehaviour
	{
		/// <summary>
		/// Number of character positions on the stage.
		/// </summary>
		public const int liveCharaPositionMax = 5;

		private bool _isInitialized = false;

		/// <summary>
		/// Marks the timeline as set up and does nothing more; nothing reads the mark.
		/// </summary>
		public void Initialize()
		{
			_isInitialized = true;
		}
	}
}
