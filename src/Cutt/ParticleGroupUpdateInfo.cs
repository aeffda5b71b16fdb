namespace Cutt
{
	/// <summary>
	/// What a particle group track hands its handler on an update.
	/// </summary>
	public struct ParticleGroupUpdateInfo
	{
	}
}
