/*
 * Holds shared constants for event screens: asset path formats, party and tour limits, two tables
 * mapping tour condition types to text IDs, and the enums for event kind, period phase, party
 * layout and tour conditions. Every member is const, static readonly or a nested enum, so it is
 * read through the class with no instance or setup.
 */
using System.Collections.Generic;

namespace Stage
{
    public class EventDefine
    {
        public const int CARAVAN_LAST_DAY_NUM = 99;

        /// <summary>
        /// The {0:00000} specifier zero-pads the ID to five digits, so string.Format with 123 gives
        /// Item/item_00123_s; longer IDs print in full and are not cut.
        /// </summary>
        public const string ITEM_ASSET_PATH = "Item/item_{0:00000}_s";
        /// <summary>
        /// Both placeholders read the same argument padded to six digits, so 42 gives
        /// Room/Icon/000042/room_item_000042_s, with one ID filling both the folder and the file
        /// name.
        /// </summary>
        public const string ROOMITEM_ASSET_PATH = "Room/Icon/{0:D6}/room_item_{0:D6}_s";

        public const string MONEY_ICON_S_PATH = "Item/item_90001_s";
        public const string JEWEL_ICON_S_PATH = "Item/item_90021_s";
        public const string FRIEND_POINT_S_ICON_PATH = "Item/item_90011_s";

        public const int CARAVAN_MEDAL_ID = 60001;
        /// <summary>
        /// The change range spans IDs 60001 to 60099, and its lower end equals CARAVAN_MEDAL_ID.
        /// </summary>
        public const int CARAVAN_MEDAL_CHANGE_MIN_ID = 60001;
        public const int CARAVAN_MEDAL_CHANGE_MAX_ID = 60099;
        /// <summary>
        /// This uses the same six-digit padding twice, so 7 gives Card/000007/card/card_000007_s.
        /// </summary>
        public const string CARD_S_SIZE_PATH = "Card/{0:000000}/card/card_{0:000000}_s";

        public const int PARTY_UNIT_NUM = 4; // パーティー人数
        public const int PARTY_DISPLAY_STAMP_NUM = 5;   // 表示用スタンプ総数
        public const int PARTY_STAMP_NUM = 20;  // スタンプ総数
        public const int PARTY_MAX_CONNECT_NUM = 5;

        /// <summary>
        /// ツアーイベントで表示する曲数
        /// </summary>
        public const int TOUR_LIVE_NUM_MAX_PER_PM = 3;

        /// <summary>
        /// ツアーイベントで除外する曲数
        /// </summary>
        public const int TOUR_LIVE_EXCLUDE_LIVE_ID_NUM = 2;

        /// <summary>
        /// ツアーイベントで開放する最大レベル
        /// </summary>
        public const int TOUR_LIVE_LEVEL_MAX = 30;

        /// <summary>
        /// Together with TOUR_LIVE_LEVEL_MAX, this bounds tour levels to 5 through 30.
        /// </summary>
        public const int TOUR_LIVE_LEVEL_MIN = 5;

        /// <summary>
        /// 条件項目の総数
        /// </summary>
        public const int TOUR_CONDITION_NUM_MAX = 3;

        /// <summary>
        /// ツアーイベントで使用するエリア最大数
        /// </summary>
        public const int TOUR_AREA_MAX = 7;

        /// <summary>
        /// ツアーイベントで使用する1エリアの詳細最大数
        /// </summary>
        public const int TOUR_AREA_DETAIL_MAX = 5;

        public const int TOUR_DAILY_TREND_MAX = 10;

        /// <summary>
        /// Two-digit padding, so area 3 gives Icon/icon_map_03.
        /// </summary>
        public const string TOUR_AREA_ICON_PATH = "Icon/icon_map_{0:D2}";

        /// <summary>
        /// Every member of eTourConditionType has an entry here, with None mapping to 0, so
        /// indexing with any declared value succeeds. An integer cast to an undeclared value makes
        /// the Dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<eTourConditionType, int> TOUR_CONDITION_TEXT_ID_DIC = new Dictionary<eTourConditionType, int>()
        {
            { eTourConditionType.None, 0 },
            { eTourConditionType.Score, 73 },
            { eTourConditionType.MaxCombo, 74 },
            { eTourConditionType.BadJudge, 75 },
            { eTourConditionType.GreatJudge, 76 },
            { eTourConditionType.Hp, 77 },
            { eTourConditionType.MusicLevel, 163 },
            { eTourConditionType.NotesOver, 164 },
            { eTourConditionType.NotesLimit, 165 },
            { eTourConditionType.FullCombo, 166 },
        };

        /// <summary>
        /// This table uses the same ten keys as TOUR_CONDITION_TEXT_ID_DIC but holds its own text
        /// IDs, so code can switch between the two tables with the same key.
        /// </summary>
        public static readonly Dictionary<eTourConditionType, int> TOUR_CONDITION_FL_TEXT_ID_DIC = new Dictionary<eTourConditionType, int>()
        {
            { eTourConditionType.None, 0 },
            { eTourConditionType.Score, 114 },
            { eTourConditionType.MaxCombo, 115 },
            { eTourConditionType.BadJudge, 116 },
            { eTourConditionType.GreatJudge, 117 },
            { eTourConditionType.Hp, 118 },
            { eTourConditionType.MusicLevel, 167 },
            { eTourConditionType.NotesOver, 168 },
            { eTourConditionType.NotesLimit, 169 },
            { eTourConditionType.FullCombo, 170 },
        };

        /// <summary>
        /// パーティーのメンテナンス時のエラーコード
        /// </summary>
        public const int ERROR_CODE_PARTY_MENTENANCE = 2230;

        public enum eEventBackIdType
        {
            Card = 0,
            Bg = 1
        }

        /// <summary>
        /// PALTC条件種別
        /// </summary>
        public enum eEventParameterType
        {
            /// <summary>
            /// Counting starts at 1, so the implicit values are Vocal 2, Dance 3, Visual 4 and Hp
            /// 5; the default value 0 matches no member.
            /// </summary>
            Total = 1,  // 総合値
            Vocal,      // ボーカル
            Dance,      // ダンス
            Visual,     // ビジュアル
            Hp,         // Hp
        }

        /// <summary>
        /// イベントの種別
        /// </summary>
        public enum eEventType
        {
            None = 0,       // 無しイベント
            Atapon = 1,     // 落ちこぼれアタポンイベント
            Caravan = 2,    // 祭り出店イベント
            Medley = 3,     // 進め！チャレンジャーズイベント
            Party = 4,      // パーティーイベント
            Tour = 5,       // ツアーイベント
        }

        /// <summary>
        /// イベントの期間状態
        /// </summary>
        public enum eEventPeriodState
        {
            /// <summary>
            /// Values rise in steps of ten in the order the phases are listed, and the
            /// out-of-period and maintenance states are set apart at 100 and 200.
            /// </summary>
            Before_Start = 10, // 開始前
            First_Half = 20,   // 前半
            Second_Half = 30,  // 後半
            Counting_Time = 40,   // 集計時間
            Result = 50,       // 結果報酬
            Non_Periodic_Time = 100,  // 期間外
            Mentainance = 200,  // メンテナンス中
        }

        /// <summary>
        /// 再生するムービー
        /// </summary>
        public enum eMoviePlayStatus
        {
            No_Movie = 0,       // なし
            Op_Movie = 1,       // OP
            Result_Movie = 2,   // result
        }

        /// <summary>
        /// パーティー並び順
        /// 0がセンター役
        /// </summary>
        public enum ePartyPositionType
        {
            /// <summary>
            /// None is -1, outside the 0-based slots; Vocalist through Leader take 1 to 4, and Max
            /// is 5, the number of real positions.
            /// </summary>
            None = -1,
            Center = 0,
            Vocalist,
            Dancer,
            Performer,
            Leader,
            Max,
        }

        /// <summary>
        /// パーティーのユニット属性
        /// </summary>
        public enum ePartyUnitType
        {
            All = 1,    // ALL
            Cute,       // Cute
            Cool,       // Cool
            Passion,    // Passion
            /// <summary>
            /// Max is 4, the same value as Passion, so a stored 4 compares equal to both names.
            /// </summary>
            Max = 4,
        }

        /// <summary>
        /// ツアーイベントの受注条件のタイプ
        /// </summary>
        public enum eTourConditionType
        {
            None = 0,
            Score = 1,        // スコア
            MaxCombo = 2,     // コンボ数
            BadJudge = 3,     // ミス数
            GreatJudge = 4,   // great数
            Hp = 5,           // 残りHP
            MusicLevel = 6,   // 楽曲レベル
            NotesOver = 7,
            NotesLimit = 8,
            FullCombo = 9,    // フルコンボ
        }

        /// <summary>
        /// MapページのrecommendUnit数値
        /// </summary>
        public enum eTourRecommendUnit
        {
            None = 98,
            Main = 99
        }
    }
}
