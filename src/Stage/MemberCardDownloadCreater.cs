namespace Stage
{
	/// <summary>
	/// メンバーカードのダウンロード種別
	/// </summary>
	public class MemberCardDownloadCreater
	{
		/// <summary>
		/// Sizes passed to MemberCardDownloadManager: the base image and then the grown image, as
		/// MemberBase loads them for the detail popup.
		/// </summary>
		public static class EMemberCardDownloadType
		{
			public const int IMAGE_B = MemberCardDownloadManager.LOAD_IMAGE_TYPE.BASE_IMAGE;
			public const int EVOLUTION_IMAGE = MemberCardDownloadManager.LOAD_IMAGE_TYPE.GROW_IMAGE;
		}
	}
}
