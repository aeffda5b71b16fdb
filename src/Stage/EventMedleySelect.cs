namespace Stage.UI
{
	/// <summary>
	/// メドレー選択の定義
	/// </summary>
	public class EventMedleySelect
	{
		/// <summary>
		/// メドレーのタイプ (the attribute values of GameDefine.eAttributeType)
		/// </summary>
		public static class MedleyType
		{
			public const int CUTE = 1;
			public const int COOL = 2;
			public const int PASSION = 3;
		}

		/// <summary>
		/// メドレーの進行 (TempData.LiveTempData.eMedleyStep)
		/// </summary>
		public static class MedleyStepType
		{
			public const int Encore = (int)TempData.LiveTempData.eMedleyStep.EncoreLive;
		}
	}
}
