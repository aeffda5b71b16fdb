namespace Stage
{
	/// <summary>
	/// 楽曲の定義
	/// </summary>
	public class MusicDefine
	{
		/// <summary>
		/// 楽曲タイプ (1 cute, 2 cool, 3 passion, 4 all)
		/// </summary>
		public enum INDEX
		{
			EXTRA = 5,	// after the four types of LiveDefine.MUSIC_NAME_STR; value not shown by the code
		}
	}
}
