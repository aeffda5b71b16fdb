namespace Stage
{
	public class SongBase
	{
		/// <summary>
		/// Type of a navigator voice and its comment.
		/// </summary>
		public enum SongTypeEnum
		{
			Dance,
		}
	}
}
