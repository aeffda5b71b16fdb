namespace Stage
{
	/// <summary>
	/// ユニットの定義
	/// </summary>
	public class UnitDef
	{
		/// <summary>
		/// ユニット内の位置 (the index of the five slots)
		/// </summary>
		public enum PositionNumber
		{
			First = 0,
			Second,
			Third,
			Forth,
			Fifth,
		}
	}
}
