using UnityEngine;

namespace Stage.GachaSelectDefine {
    /// <summary>
    /// Shared constants for the prize draw select screen. The format strings take one id, padded to
    /// five or six digits, so id 42 gives card_000042_l.unity3d.
    /// </summary>
    public class GachaDefine {
        public const int GACHA_REWARD_NUM_MAX = 4;

        public const int DRAW_MAX_NUM = 10;

        public const int SEND_TO_PRESENT_ID = 1;

        public const string GACHA_SELECT_PATH = "gachaselect_{0}.unity3d";

        /// <summary>
        /// {0:D6} pads the card id to six digits, and the D5 banner paths pad the draw id to five,
        /// so any id of that many digits or more is written as it is.
        /// </summary>
        public const string CARD_L_PATH = "card_{0:D6}_l.unity3d";

        public const string PETIT_PATH = "card_petit_{0:D6}.unity3d";

        public const string BANNER_PATH = "GachaSelect/{0:D5}/banner_{0:D5}";

        public const string BANNER_TITLE_PATH = "GachaSelect/{0:D5}/title_{0:D5}";

        public const string CARD_S_ASSET_PATH = "Card/{0:D6}/card/card_{0:D6}_s";

        public const string SC_FRAME_NORMAL = "frame_79";

        public const string SC_FRAME_CAUTION = "frame_80";

        public const int ERROR_ITEM_PERIOD_PASSED = 2053;

        public const int ERROR_TYPE_NO_PERIOD_CSV = 3001;

        public const int ERROR_TYPE_NO_PERIOD_USER = 3002;

        public const int SC_TUTORIAL_BASE_ID = 11000;

        public const int GACHA_RARE_TYPE_NUM = 7;

        /// <summary>
        /// Draw type of the master data (gacha_data.type). The values are those of
        /// GachaSelectDefine.eGachaType, which the select screen casts the same field to: 1 for the
        /// normal draw, 2 for the ticket draw and 3 for the platinum draw.
        /// </summary>
        public enum eGachaType
        {
            Normal = 1,
            Ticket = 2,
            PlatinumGacha = 3,
            Platinum = PlatinumGacha,
        }
    }
}
