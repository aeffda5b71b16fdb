namespace Cute
{
	public static class Web
	{
		public static class BattleWebApi
		{
			/// <summary>
			/// The medley encore type kept in TempData.LiveTempData._medleyEncoreType (an int);
			/// NONE is 0, no encore (TempData.LiveTempData.eEncoreType.None).
			/// </summary>
			public static class EncoreType
			{
				public const int NONE = 0;
			}
		}
	}
}
