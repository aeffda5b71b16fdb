/*
 * Shared constants and enums for the present list's filters: the filter category, the limited or
 * unlimited choice, the idol rarity and attribute filter keys, and the reward type codes.
 */
namespace Stage
{
	public class PresentDefine
	{
		/// <summary>
		/// Matches eIdolFilterType.Total, which is 9: RarityNormal is 0 and AttributeAll is 8.
		/// </summary>
		public const int FILTER_TYPE_NUM = 9;

		public enum eFilterCategory
		{
			Idol,
			Item,
			Money,
			Other,

			All
		}

		public enum eLimitType
		{
			Limited,
			Unlimited,

			All
		}

        /// <summary>
        /// アイドルの絞り込みカテゴリ定義（ユーザーに表示されない）
        /// </summary>
		public enum eIdolFilterType
		{
            //稀少度
            RarityNormal,       //ノーマル
            RarityRare,         //レア
            RaritySRare,        //スーパーレア

            RaritySSRare,       //スーパーレアホロ
            RarityAll,

            AttributeCute,      //可愛い
            AttributeCool,      //かっこいい
            AttributePassion,   //パッション

            AttributeAll,       //属性ALLの状態（ナンバリング用）

            Total,              //カウント用
            /// <summary>
            /// Each alias reuses an earlier member's value, so Total keeps its value of 9 and the
            /// aliases add no extra slots.
            /// </summary>
            ATTR_CUTE = AttributeCute,
            RARELITY_N = RarityNormal,
            ID_Krr = RarityNormal,
            ID_Kng = RarityRare,
            ID_Trk = RaritySRare,
            ID_Hkt = RaritySSRare,
            ID_All = RarityAll,
            Category_Nml = AttributeCute,
            Category_Spc = AttributeCool,
            Category_Evt = AttributePassion,
            Category_All = AttributeAll,
		};

		/// <summary>
		/// プレゼントの報酬種別 (the values of GameDefine.eRewardType)
		/// </summary>
		public enum eRewardType
		{
			/// <summary>
			/// The values are explicit and jump from 7 to 11, so they cannot be used as contiguous
			/// array indexes.
			/// </summary>
			Zeny = 1,
			FriendPoint = 2,
			ChargeJewel = 3,
			FreeJewel = 4,
			ItemModeless = 5,
			Card = 6,
			RoomItemModeless = 7,
			Emblem = 11,
		}
	}
}
