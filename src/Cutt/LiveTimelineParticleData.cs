using System;

namespace Cutt
{
	/// <summary>
	/// A timeline track of a particle emitter.
	/// </summary>
	[Serializable]
	public class LiveTimelineParticleData
	{
	}
}
