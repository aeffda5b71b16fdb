namespace Stage
{
	/// <summary>
	/// カードアイコンの表示モード (the sizes passed to MemberCardDownloadManager)
	/// </summary>
	public class BaseCardIcon
	{
		public enum eMode
		{
			/// <summary>
			/// The training screen's own card sits in a small icon frame, so it loads the small
			/// card image.
			/// </summary>
			Self_MemberTraining = (int)MemberCardDownloadManager.eCardSize.Size_s,
		}
	}
}
