namespace Stage
{
	/// <summary>
	/// 画面ごとの定義
	/// </summary>
	public class Definition
	{
		/// <summary>
		/// ライブリザルトの定義
		/// </summary>
		public class LiveResult
		{
			/// <summary>
			/// 新しく解放されたコンテンツの種別 (the category of MasterLiveDetail.NextDataInfo)
			/// </summary>
			public enum eOpenContent
			{
				OPEN_CG = 9,	// the story category that LiveResultHeartPopupManager checks
			}
		}
	}
}
