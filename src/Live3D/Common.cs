namespace Live3D
{
	/// <summary>
	/// Helpers shared by the 3D live objects.
	/// </summary>
	public static class Common
	{
		/// <summary>
		/// Stage effects are timed in frames at 60 per second; 30 frames give 0.5 s.
		/// </summary>
		private const float FRAME_PER_SECOND = 60f;

		public static float GetFrame2Second(float frame)
		{
			return frame / FRAME_PER_SECOND;
		}
	}
}
