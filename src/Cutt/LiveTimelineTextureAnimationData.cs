using System;

namespace Cutt
{
	/// <summary>
	/// A timeline track that animates a texture.
	/// </summary>
	[Serializable]
	public class LiveTimelineTextureAnimationData
	{
	}
}
