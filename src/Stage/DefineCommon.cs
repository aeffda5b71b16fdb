namespace Stage
{
	/// <summary>
	/// 共通定義
	/// </summary>
	public class DefineCommon
	{
		/// <summary>
		/// 属性 (the values of GameDefine.eAttributeType)
		/// </summary>
		public static class eAttribute
		{
			public const int Cute = 1;
			public const int Cool = 2;
			public const int Passion = 3;
		}
	}
}
