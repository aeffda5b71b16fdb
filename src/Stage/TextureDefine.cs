namespace Stage
{
	/// <summary>
	/// テクスチャの定義
	/// </summary>
	public class TextureDefine
	{
		/// <summary>
		/// ダウンロードする画質
		/// </summary>
		public enum DownloadQuality
		{
			Medium = 1,	// value not shown by the code
		}
	}
}
