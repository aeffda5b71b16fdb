namespace Stage
{
	/// <summary>
	/// 一覧表示用の情報データ
	/// </summary>
	public class WorkInformationData
	{
		public class InformationData
		{
			/// <summary>
			/// カード属性 (the values of GameDefine.eAttributeType; 0 none)
			/// </summary>
			public static class eCardData
			{
				public const int None = 0;
				public const int Cute = 1;
				public const int Cool = 2;
				public const int Passion = 3;
			}
		}
	}
}
