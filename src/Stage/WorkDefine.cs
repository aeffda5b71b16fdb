namespace Stage
{
	/// <summary>
	/// ワークデータの定義
	/// </summary>
	public class WorkDefine
	{
		/// <summary>
		/// ログインボーナスの報酬種別 (the values of GameDefine.eRewardType)
		/// </summary>
		public static class Reward
		{
			public const int TYPE_GP = 1;				// お金
			public const int TYPE_REPUTATION = 2;		// フレンドポイント
			public const int TYPE_JEWEL = 3;			// ジュエル(課金のみ)
			public const int TYPE_JEWEL_FREE = 4;		// FREEジュエル
			public const int TYPE_ITEM = 5;				// アイテム
			public const int TYPE_EMBLEM = 11;			// エンブレム
			public const int TYPE_DEDICATE_EMBLEM = 12;	// 専用エンブレム
			public const int TYPE_DRESS = 13;			// 衣装; value not shown by the code
		}
	}
}
