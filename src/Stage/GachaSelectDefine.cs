using System.Linq;

namespace Stage
{
	namespace GachaSelectDefine
	{
		/// <summary>
		/// ガチャの種類
		/// </summary>
		public enum eGachaType
		{
			None = 0,
			LocalGacha,			// ローカルガチャ	
			TicketGacha,		// チケットガチャ
			PlatinumGacha,		// プラチナガチャ

			Max,
			
			/// <summary>
			/// InitGachaType aliases PlatinumGacha (3). It shares that value, so name lookups may
			/// return either name.
			/// </summary>
			InitGachaType = PlatinumGacha,		// 起動後, 初期表示のタイプ.
		};
		public enum eAttributeSortType
		{
			/// <summary>
			/// None is -1 so that Cute starts at 0.
			/// </summary>
			None = -1,
			Cute,			// キュート.
			Cool,			// クール.
			Passion,		// パッション.
			All,			// 全属
		};

		public enum eParameterSortType
		{
			None = -1,				
			TotalParameter,			// 合計値.
			Vocal,					// ボーカル.
			Dance,					// ダンス.
			Visual,					// ビジュアル.
			Hp,						// 体力.
		};
		public enum eGachaPlatinumType
		{
			None = 0,
			Normal,					// 通常/有償
			Step,					// ステップアップ
			First,					// 初回
			SpFree,					// スペシャルガチャ無料チケット
			Sp,						// スペシャルガチャ有料
			PremiumDailyFree,		// プレミアムガチャ毎日無料
			SpFreeTutorial,
		};
		public enum eGachaRareType{
			N = 0,					// N
			R,						// R
			SR,						// SR
			SSR,					// SSR
			SSR2,					// SSR２
			SSR3, 					// SSR3
			SSR4,					// SSR4
			Max,
			/// <summary>
			/// None is -1 and sits after Max, so Max still equals 7, counting N through SSR4.
			/// </summary>
			None = -1			    // 全種
		}
		public static class ApiError
		{
			public const int RC_NOT_ENOUGH_ERROR		= 2051;		// チケット、メダル不足.
			public const int RC_USER_STATUS_ERROR		= 2103;		// 移転状態異常.
			public const int GACHA_TERM_END				= 1351;
			public const int GACHA_FREE_ENABLE			= 1352;
		}
	}
}
