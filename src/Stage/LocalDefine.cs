namespace Stage
{
	/// <summary>
	/// 端末保存データの定義
	/// </summary>
	public class LocalDefine
	{
		/// <summary>
		/// 保存したユニットIDの特別な値
		/// </summary>
		public enum ManagementID
		{
			LiveRecommend = 0,	// おすすめ: no unit saved, so the slot counts as empty
		}
	}
}
