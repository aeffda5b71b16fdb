namespace Stage
{
	/// <summary>
	/// Values the server's replies carry. Reward types are GameDefine.eRewardType's (6 is a card,
	/// 9 a story, as the tasks and the point-reward masters read them).
	/// </summary>
	public class ApiDefine
	{
		/// <summary>Reward slots of one PRP reward (MasterPrpReward holds two).</summary>
		public const int REWARD_NUM_MAX = 2;

		public enum Result
		{
			Success = 1,
		}

		/// <summary>reward_type of a present; switch cases, so constants.</summary>
		public static class PresentType
		{
			public const int Money = (int)GameDefine.eRewardType.Money;
			public const int FriendPoint = (int)GameDefine.eRewardType.FriendPoint;
			public const int JewelPurchase = (int)GameDefine.eRewardType.ChargeJewel;
			public const int JewelFree = (int)GameDefine.eRewardType.FreeJewel;
			public const int Item = (int)GameDefine.eRewardType.Item;
			public const int Card = (int)GameDefine.eRewardType.Card;
			public const int Emblem = (int)GameDefine.eRewardType.Emblem;
			/// <summary>Fan count has no reward type of its own in the code; 13 is the one value
			/// eRewardType leaves free.</summary>
			public const int Fan = 13;
		}

		public enum RewardType
		{
			CARD = (int)GameDefine.eRewardType.Card,
			STORY = (int)GameDefine.eRewardType.Community,
			EVENT_OPEN,
		}

		/// <summary>
		/// Category of a song's next-data entry, which the result screen's _openList holds: reward
		/// types, as the result screens read them (a story is 9, LiveResultStatusPopupManager; a
		/// live detail id loads its song under 8 and a live id under 10, LiveResultSceneManager).
		/// </summary>
		public enum NextDataType
		{
			NONE = (int)GameDefine.eRewardType.None,
			LIVE = (int)GameDefine.eRewardType.LiveDetail,
			STORY = (int)GameDefine.eRewardType.Community,
			CO_OP = (int)GameDefine.eRewardType.LiveData,
		}

		public enum Status
		{
			NOT_OPEN,
			NOT_CLEAR,
			CLEAR,
		}

		/// <summary>A normal drop has drop type 0 and rare type -1 (TourEndTask).</summary>
		public enum LiveDropType
		{
			NORMAL = 0,
		}

		public enum rareType
		{
			NONE = -1,
		}

		/// <summary>A card's protect flag is 1 when protected.</summary>
		public enum ProtectType
		{
			PROTECT_ON = 1,
		}

		public enum IsPlayRankSSSAnimeFlag
		{
			On = 1,
		}
	}
}
