namespace Stage
{
	/// <summary>
	/// アイドル
	/// </summary>
	public class Idol
	{
		/// <summary>
		/// Sizes passed to MemberCardDownloadManager.
		/// </summary>
		public enum ImageType
		{
			/// <summary>
			/// The image the team view shows for a member; MemberEdit loads the same size (7) for
			/// a newly chosen card.
			/// </summary>
			SKILL = (int)MemberCardDownloadManager.eCardSize.Size_m_all,
		}
	}
}
