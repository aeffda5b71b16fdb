namespace Stage
{
    /// <summary>
    /// Labels of the values that master data and server data hold as numbers. Those compared
    /// directly with a stored number are int constants. Where the code shows no number, the
    /// values are given in order.
    /// </summary>
    public class MasterDataDefineLabel
    {
        /// <summary>
        /// Reward types, numbered as GameDefine.eRewardType where it names the same reward; the
        /// others follow in order after them.
        /// </summary>
        public static class RewardType
        {
            public const int NONE = (int)GameDefine.eRewardType.None;
            public const int MONEY = (int)GameDefine.eRewardType.Money;
            public const int FRIEND_POINT = (int)GameDefine.eRewardType.FriendPoint;
            public const int ITEM = (int)GameDefine.eRewardType.Item;
            public const int CARD = (int)GameDefine.eRewardType.Card;
            public const int JEWEL_CONSUME = (int)GameDefine.eRewardType.Max + 1;
            public const int RENTAL_JEWEL_DRAW = JEWEL_CONSUME + 1;
            public const int COIN = RENTAL_JEWEL_DRAW + 1;
            public const int GOLD = COIN + 1;
            public const int STORY = GOLD + 1;
            public const int LIVE_OPEN = STORY + 1;
        }

        /// <summary>
        /// Rare type of a drop, in the order of MasterCardData.ERARE_TYPE (none, normal, rare).
        /// </summary>
        public static class RarityType
        {
            public const int NONE = 0;
            public const int N = 1;
            public const int R = 2;
            public const int SR = 3;
            public const int UR = 4;
            public const int Event = 5;
        }

        public static class RewardCategory
        {
            public const int ATAPON_POINT = 0;
        }

        public static class EmblemCategory
        {
            public const int HOLIDAY = 0;
        }

        /// <summary>
        /// Card rarities from N (GameDefine.eCardRarity.Normal) up, one a step.
        /// </summary>
        public enum CardRarityType
        {
            N = (int)GameDefine.eCardRarity.Normal,
            R,
            SR,
            SR2,
            SR3,
            SR4,
            UR,
            BR,
        }

        public enum ItemType
        {
            ENHANCE_CARD,
        }

        public enum ItemEffectType
        {
            COST,
            SEARCH_SP,
        }

        public enum RibbonType
        {
            None,
        }

        public enum EventType
        {
            LIVE_PARTY = (int)EventDefine.eEventType.Party,
        }

        public enum LiveAchievementBonusType
        {
            MAIN_STORY,
        }
    }
}
