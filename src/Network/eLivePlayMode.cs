namespace Network
{
	/// <summary>
	/// live_play_mode of the live start requests: how the live is shown, plain or mirrored.
	/// </summary>
	public enum eLivePlayMode
	{
		Live2d,
		Live2d_ReversRight,
		Video,
		Video_ReversRight,
		MV_Standard,
		MV_ReversRight,
	}
}
