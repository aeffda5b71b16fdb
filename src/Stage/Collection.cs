namespace Stage
{
	/// <summary>
	/// コレクションの定義
	/// </summary>
	public class Collection
	{
		/// <summary>
		/// レアリティ (the values of GameDefine.eCardRarity)
		/// </summary>
		public enum eRarity
		{
			R = 3,
			SR = 5,
			SSR = 7,
		}
	}
}
