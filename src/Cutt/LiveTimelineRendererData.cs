using System;

namespace Cutt
{
	/// <summary>
	/// A timeline track that shows or hides renderers.
	/// </summary>
	[Serializable]
	public class LiveTimelineRendererData
	{
	}
}
