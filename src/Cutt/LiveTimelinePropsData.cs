using System;

namespace Cutt
{
	/// <summary>
	/// A timeline track of a stage prop.
	/// </summary>
	[Serializable]
	public class LiveTimelinePropsData
	{
	}
}
