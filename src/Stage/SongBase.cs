namespace Stage
{
	public class SongBase
	{
		/// <summary>
		/// Type of a navigator voice and its comment.
		/// </summary>
		public enum SongTypeEnum
		{
			Dance = 7,	// the producer rank-up comment and voice (ProducerRankSSSAnime.COMMENT_TRIGGER_RANK_UP)
		}
	}
}
