using System;

namespace Cutt
{
	/// <summary>
	/// A timeline track of a stage projector.
	/// </summary>
	[Serializable]
	public class LiveTimelineProjectorData
	{
	}
}
