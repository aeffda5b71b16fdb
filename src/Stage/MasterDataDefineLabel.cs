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
        /// Reward types, numbered as GameDefine.eRewardType where it names the same reward.
        /// </summary>
        public static class RewardType
        {
            public const int NONE = (int)GameDefine.eRewardType.None;
            public const int MONEY = (int)GameDefine.eRewardType.Money;
            public const int FRIEND_POINT = (int)GameDefine.eRewardType.FriendPoint;
            public const int ITEM = (int)GameDefine.eRewardType.Item;
            public const int CARD = (int)GameDefine.eRewardType.Card;
            // The two jewel rewards, which LiveResultRewardPopup explains with the jewel text.
            public const int JEWEL_CONSUME = (int)GameDefine.eRewardType.ChargeJewel;
            public const int RENTAL_JEWEL_DRAW = (int)GameDefine.eRewardType.FreeJewel;
            public const int COIN = (int)GameDefine.eRewardType.Max + 1;	// guess: no number in the code; one no reward type uses
            // The server's "gold" is the user's money (LoadTask).
            public const int GOLD = (int)GameDefine.eRewardType.Money;
            // user_rank rewards: a story and a live (MasterUserRank.eGrantItemType).
            public const int STORY = (int)GameDefine.eRewardType.Community;
            public const int LIVE_OPEN = (int)GameDefine.eRewardType.LiveData;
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

        /// <summary>
        /// Category of an _openList entry (reward types): the story one, which takes the popup
        /// to the story jump as in LiveResultStatusPopupManager.
        /// </summary>
        public static class RewardCategory
        {
            public const int ATAPON_POINT = (int)GameDefine.eRewardType.Community;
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

        /// <summary>
        /// Item effect types (GameDefine.eItemEffectType starts at 1; 0 is no effect).
        /// </summary>
        public enum ItemEffectType
        {
            COST = 9,	// guess: no number in the code; after GameDefine.eItemEffectType's values
            SEARCH_SP = 10,	// guess: as COST
        }

        public enum RibbonType
        {
            None,
        }

        public enum EventType
        {
            LIVE_PARTY = (int)EventDefine.eEventType.Party,
        }

        /// <summary>
        /// Category of an _openList entry: a main story is a story reward (9).
        /// </summary>
        public enum LiveAchievementBonusType
        {
            MAIN_STORY = (int)GameDefine.eRewardType.Community,
        }
    }
}
