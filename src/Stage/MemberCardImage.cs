namespace Stage
{
	/// <summary>
	/// メンバーカード画像
	/// </summary>
	public class MemberCardImage
	{
		/// <summary>
		/// Sizes passed to MemberCardDownloadManager. The storage list downloads the
		/// card_XXXXXX_sm bundles, which are the small all-in-one images.
		/// </summary>
		public static class ImageFrameType
		{
			public const int IMAGE_SMALL = (int)MemberCardDownloadManager.eCardSize.Size_s_all;
		}
	}
}
