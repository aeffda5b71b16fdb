namespace Stage
{
	/// <summary>
	/// ライブ結果の定義
	/// </summary>
	public class StageDefine
	{
		/// <summary>
		/// ランク報酬の数 (the reward slots of MasterUserRank.UserRank, LiveDefine.USER_RANK_REWARD_NUM)
		/// </summary>
		public const int REWARD_MAX = LiveDefine.USER_RANK_REWARD_NUM;

		/// <summary>
		/// サーバーのフラグ (is_new, is_rare_drop)
		/// </summary>
		public enum UP_OR_DOWN
		{
			UP = 1,
		}

		/// <summary>
		/// アチーブメントの種別 (the values of LiveDefine.eAchievementType)
		/// </summary>
		public enum ACHIEVE_TYPE
		{
			MAX_SCORE = 1,
			MAX_COMBO = 2,
			CLEAR = 3,
		}

		/// <summary>
		/// 所持上限で破棄されたか (discarded_money)
		/// </summary>
		public enum DISCARDED_MONEY
		{
			DISCARDED = 1,
		}

		/// <summary>
		/// 所持上限で破棄されたか (discarded_item)
		/// </summary>
		public enum DISCARDED_ITEM
		{
			DISCARDED = 1,
		}

		/// <summary>
		/// 所持上限で破棄されたか (discarded_friend_pt)
		/// </summary>
		public enum DISCARDED_FRIEND_PT
		{
			DISCARDED = 1,
		}

		/// <summary>
		/// イベント種別 (the values of EventDefine.eEventType)
		/// </summary>
		public enum EVENT_TYPE
		{
			ATAPON = 1,
		}

		/// <summary>
		/// 難易度
		/// </summary>
		public enum DIFFICULTY
		{
			COOP = 6,	// after LiveDefine.eLiveDifficulty.MasterPlus; value not shown by the code
		}
	}
}
