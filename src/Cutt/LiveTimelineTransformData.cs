using System;

namespace Cutt
{
	/// <summary>
	/// A timeline track that moves an object.
	/// </summary>
	[Serializable]
	public class LiveTimelineTransformData
	{
		/// <summary>
		/// One key of the track.
		/// </summary>
		[Serializable]
		public class TransformBaseData
		{
		}
	}
}
