namespace Stage
{
	/// <summary>
	/// カードイラスト
	/// </summary>
	public class CardIllust
	{
		/// <summary>
		/// Sizes passed to MemberCardDownloadManager. The detail popup loads L and then UR, as
		/// MemberBase loads its base and grow images.
		/// </summary>
		public static class eTextureSize
		{
			public const int L = (int)MemberCardDownloadManager.eCardSize.Size_l;
			public const int UR = (int)MemberCardDownloadManager.eCardSize.Size_xl;
		}
	}
}
