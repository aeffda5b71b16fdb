/*
 * Holds shared constants for missions: asset path and sprite name format strings, button sprite
 * names, voice and comment identifiers, reward counts, and the enums for condition kinds, tabs and
 * mission types. None of it holds state; callers pass ids into the format strings with
 * string.Format.
 */
namespace Stage
{
    public class MissionDefine
    {
        public const int CLEAR = 1;
        /// <summary>
        /// The "00000" custom format zero-pads the id to five digits, so item 123 becomes
        /// Item/item_00123_s.
        /// </summary>
        public const string ITEM_ASSET_PATH = "Item/item_{0:00000}_s";
        public const string ITEM_ASSET_PATH_SS = "Item/item_{0:00000}_ss";
        /// <summary>
        /// D6 pads the card id to six digits, and the same argument fills both placeholders, so
        /// both the folder and the file name carry the id.
        /// </summary>
        public const string CARD_PETIT_ASSET_PATH = "Card/{0:D6}/petit/petit_{0:D6}";
        public const string CARD_S_ASSET_PATH = "Card/{0:D6}/card/card_{0:D6}_s";
        public const string CARD_SS_ASSET_PATH = "Card/{0:D6}/card/card_{0:D6}_ss";
        public const string ROOMITEM_S_PATH = "Room/Icon/{0:D6}/room_item_{0:D6}_s";
        public const string ROOMITEM_SS_PATH = "Room/Icon/{0:D6}/room_item_{0:D6}_ss";
        /// <summary>
        /// The "0000" format pads the value to four digits, so 12 gives RoomItemThumbnail0012.
        /// </summary>
        public const string ROOMITEM_THUMBNAIL_ATLAS_NAME = "RoomItemThumbnail{0:0000}";
        /// <summary>
        /// The fixed icon paths below follow the ITEM_ASSET_PATH pattern with the id already filled
        /// in.
        /// </summary>
        public const string MONEY_ICON_S_PATH = "Item/item_90001_s";
        public const string MONEY_ICON_SS_PATH = "Item/item_90001_ss";
        public const string JEWEL_ICON_S_PATH = "Item/item_90021_s";
        public const string JEWEL_ICON_SS_PATH = "Item/item_90021_ss";
        public const string FRIEND_POINT_S_ICON_PATH = "Item/item_90011_s";
        public const string FRIEND_POINT_SS_ICON_PATH = "Item/item_90011_ss";
        public const string EMBLEM_S_ICON_PATH = "Item/item_00007_s";
        public const string EMBLEM_SS_ICON_PATH = "Item/item_00007_ss";
        public const string COMMU_S_ICON_PATH = "Item/item_00008_s";
        public const string COMMU_SS_ICON_PATH = "Item/item_00008_ss";
        public const string RED_NORMAL_BUTTON_SPRITE = "button_red_star_04";
        public const string RED_PRESSED_BUTTON_SPRITE = "button_red_star_04_black";
        public const string WHITE_NORMAL_BUTTON_SPRITE = "button_white_star_03";
        public const string WHITE_PRESSED_BUTTON_SPRITE = "button_white_star_03_black";
        public const int ROOM_ITEM_DEFAULT_LEVEL = 1;
        public const int NOTREWARD = 0;
        public const int CONDITION_NUM = 1;
        public const int SERVER_MISSION_ERROR = 0xc4d;
        /// <summary>
        /// Has the form of a StaticText.TextId member name, kept as a string.
        /// </summary>
        public const string NAVICHARA_COMMENT = "Idle0128";
        public const int NAVICHARA_VOICE_TYPE = 1;
        public const int NAVICHRA_VOICE_INDEX = 0x20;
        public const int MISHIRO_ID = 15;
        public const int MISHIRO_VOICE_TYPE = 6;
        public const int MISHIRO_VOICE_INDEX_NORMAL = 10;
        public const int MISHIRO_VOICE_INDEX_CLEAR = 12;
        /// <summary>
        /// D2 pads to two digits, like the "{0:00}" icon_type format used by the potential info
        /// popup; D only accepts integer values.
        /// </summary>
        public const string CARD_TYPE_PATH = "icon_type_{0:D2}";
        public const string CARD_RARITY_PATH = "icon_rarity_{0:D2}";
        public const int REWARD_MULTI_COUNT = 2;
        public const int REWARD_SINGLE_COUNT = 1;
        public const int REWARD_MAX_COUNT = 20;

        /// <summary>
        /// Values jump between groups, and a member without an explicit value is one more than the
        /// one before it. So LIVE_SPECIFIC is 0x66 through LIVE_MUSIC_LEVEL at 0x69,
        /// LIVE_MASTER_PLUS is 0x6c and ROOM_LEVELUP_SPECIFIC is 0x70.
        /// </summary>
        public enum eConditionType
        {
            None,
            LIVE,
            LESSON,
            UNIT,
            COMMU,
            MEMORY_COMMU,
            GACHA,
            FRIEND,
            PROFILE,
            ROOM,
            STAR_LESSON,
            ROOM_LEVEL_UP,
            COMMENT,
            ROOM_LIKE,
            IDOL_LOVE_MAX,
            LOGIN,
            UNIT_NAME_CHANGE,
            IDOL_TRAINING,
            UNIT_FAVORITE,
            IDOL_LEVEL_MAX,
            FAN_UP,
            ALBUM,
            TRAINER_LESSON,
            INHERITNG,
            LIVE_RANDOM = 0x65,
            LIVE_SPECIFIC,
            LIVE_FULLCOMBO,
            LIVE_SCORE,
            LIVE_MUSIC_LEVEL,
            LIVE_SPECIFIC_FULLCOMBO = 0x6b,
            LIVE_MASTER_PLUS,
            ROOM_BUY_ITEM = 0x6f,
            ROOM_LEVELUP_SPECIFIC,
            MEMORY_COMMU_TOTAL = 0x79,
            IDOL_FAN_SOLO_TOTAL = 130,
            IDOL_FAN_CUTE_TOTAL = 0x83,
            IDOL_FAN_COOL_TOTAL = 0x84,
            IDOL_FAN_PASSION_TOTAL = 0x85,
            IDOL_FAN_ALL_TOTAL = 0x86,
            IDOL_FAN_SOLO = 0x87,
            IDOL_FAN_CUTE = 0x88,
            IDOL_FAN_COOL = 0x89,
            IDOL_FAN_PASSION = 0x8a,
            IDOL_FAN_ALL = 0x8b,
            PRODUCER_LEVEL = 0x8d,
            PRP = 0x8e,
            MISSION_FRIEND = 0x8f,
            MISSION_LIKE_TOTAL = 0x90,
            MISSION_LIKE = 0x91,
            MISSION_GOSSIP = 0x97,
            MISSION_COMIC = 0x98,
            LOGIN_TOTAL = 0x99,
            EVENT_ITEM = 0xa1,
            EVENT_CLEAR = 0xa2,
            EVENT_COMBO = 0xa3,
            EVENT_FULLCOMBO = 0xa4,
            GROOVE_HAKOYURE = 0xa5,
            GROOVE_MASTER_PLUS = 0xa6,
            PARTY_LIVE = 0xa7,
            PARTY_SCORE_POS = 0xa8,
            PARTY_SCORE_ALL = 0xa9,
            PARTY_FULLCOMBO = 170,
            TOUR_LIVE_COUNT_A_DAY = 0xab,
            TOUR_LIVE_COUNT = 0xac,
            TOUR_AREA_CLEAR = 0xad,
            TOUR_MASTER_PLUS = 0xae,
            TOUR_TARGET_COUNT = 0xaf,
            LOTTERY_EVENT = 180,
            DAILY_MISSION_COMPLETE = 200,
            /// <summary>
            /// MAX is 201, one past the highest listed condition value of 200.
            /// </summary>
            MAX = 0xc9
        }

        /// <summary>
        /// Counts from zero, so DAILY to LIMITED are 0 to 3 and MAX equals the number of tabs, 4.
        /// </summary>
        public enum eMissionTabType
        {
            DAILY,
            WEEKLY,
            NORMAL,
            LIMITED,
            MAX
        }

        /// <summary>
        /// Counts from one, so each category here is one higher than the same name in
        /// eMissionTabType, and MAX is 5.
        /// </summary>
        public enum eMissionType
        {
            DAILY = 1,
            WEEKLY = 2,
            NORMAL = 3,
            LIMITED = 4,
            MAX = 5
        }
    }
}
