/*
 * Serializable per-position character settings: motion sequence indices and high-polygon model
 * flags.
 */
using System;

namespace Cutt
{
	[Serializable]
	public class LiveTimelineCharacterSettings
	{
		public int[] motionSequenceIndices = new int[LiveTimelineControl.liveCharaPositionMax];
		/// <summary>
		/// Five entries, where only the first position defaults to the high-polygon model.
		/// </summary>
		public bool[] useHighPolygonModel = new bool[] { true, false, false, false, false };
		public bool[] useHighPolygonModelForLightMode = new bool[] { true, false, false, false, false };
	}
}
