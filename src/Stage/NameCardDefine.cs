/*
 * Collects the name-card feature's constants in one class: format strings for asset and sprite
 * paths, server error codes, enums for apply, exchange, tab and layout states, and popup sizes and
 * depths. Everything is a compile-time constant except the two static bool flags, which can be
 * changed at runtime and both start false.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// 名刺定義.
    /// </summary>
    public class NameCardDefine
    {
        /// <summary>
        /// 拡張処理反映まで、プロフィール表示フラグ.(250ver対応)
        /// </summary>
        public const int PROFILE_INFO_FLAG = 1;

        /// <summary>
        /// 拡張処理反映まで、プロフィール表示フラグ.(250ver対応)
        /// </summary>
        public static bool VER_250_ENABLE = false;

        /// <summary>
        /// ライブ中にだけ、プロフィール表示ON.
        /// </summary>
        public static bool DIST_LIVE_ENABLE = false;

        /// <summary>
        /// バンドル設定.
        /// </summary>
        public const string FUKIDASHI_BATCH_ANIM_ASSET_PATH = "anime_fl_cmn_fukidashi_00.unity3d";
        public const string FUKIDASHI_BATCH_ANIM_FILE = "Anime/Common/pf_fl_cmn_fukidashi_00";
        /// <summary>
        /// Slash-separated path to a text object nested inside the speech-bubble animation prefab
        /// named just above.
        /// </summary>
        public const string FUKIDASHI_COUNT_TEXT_FILE = ("MOT_root/OBJ_dum_num_00/MOT_dum_num_00/TXT_txt_num00");
        /// <summary>
        /// Two-digit padded rank, so rank 5 gives "icon_user_rank_05_02".
        /// </summary>
        public const string USER_RANK_ICON_L = "icon_user_rank_{0:00}_02";
        public const string BG_FRAME_NAME = "icon_star_02_{0:D2}";
        /// <summary>
        /// Pads to six digits, so card 1234 gives "Card/001234/card/card_001234_s".
        /// </summary>
        public const string CARD_S_SIZE = "Card/{0:000000}/card/card_{0:000000}_s";
        public const string RARITY_ICON = "icon_rarity_{0:00}";
        public const string ATTRIBUTE_ICON = "icon_type_{0:00}";
        /// <summary>
        /// Takes two arguments: {0} is padded to four digits and {1} is inserted as is, so 12 and
        /// "a" give "NameCard/0012/namecard_0012_a".
        /// </summary>
        public const string BG_FRAME_PATH = "NameCard/{0:D4}/namecard_{0:D4}_{1}";
        /// <summary>
        /// The folder and the file name take separate arguments, each padded to six digits.
        /// </summary>
        public const string BG_CARD_PATH = "Card/{0:D6}/bg/bg_{1:D6}";
        public const string CARD_SIGN_PATH = "Card/{0:D6}/gacha/gacha_{1:D6}_03_sign";
        /// <summary>
        /// Character id padded to three digits and variant to two, so 7 and 3 give
        /// "Chara/007/normal/chara_007_03_base".
        /// </summary>
        public const string TEXTURE_NAME_IDOL = "Chara/{0:D3}/normal/chara_{0:D3}_{1:D2}_base";

        /// <summary>
        /// 名刺交換リストエラーコード.
        /// </summary>
        public const int ERROR_CODE_NG_WORD = 207;              // NGワード.

        /// <summary>
        /// Name-card error codes run from 3251 to 3269 apart from the codes listed separately, and
        /// several different codes share the same "no application information" meaning.
        /// </summary>
        public const int ERROR_CODE_UNSERIALIZE = 3251;         // デシリアライズエラー.
        public const int ERROR_CODE_APPLY_NOT_FOUND = 3252;     // 申請情報なし.
        public const int ERROR_CODE_APPLY = 3253;               // 引数エラー.
        public const int ERROR_CODE_HAS_BEEN_ALREADY_ACCEPTED = 3254;       // 処理済み.
        public const int ERROR_CODE_CANSEL_NOT_FOUND = 3255;    // 申請情報なし.
        public const int ERROR_CODE_ACCEPT_NOT_FOUND = 3256;    // 申請情報なし.
        public const int ERROR_CODE_DENY_NOT_FOUND = 3257;      // 申請情報なし.
        public const int ERROR_CODE_NOT_NAME_CARD = 3258;       // 名刺情報が存在しない.
        public const int ERROR_CODE_LIST_NOT_FOUND = 3259;      // 名刺情報が存在しない.
        public const int ERROR_CODE_DISTRIBUTION_INVALID = 3260;    // 配布終了.
        public const int ERROR_CODE_MAX_POSSESSION_OVER = 3261;     // 所持上限超過.
        public const int ERROR_CODE_DOUBLE_REQUEST = 3262;       // 二重リクエスト.
        public const int ERROR_CODE_EXCHANGE_FINISHED = 3263;   // 交換期間終了.
        public const int ERROR_CODE_CHARA_ID_NOT_FOUND = 3264;  // CHARAID不正.
        public const int ERROR_CODE_BG_ID_NOT_FOUND = 3265;     // BGID不正.
        public const int ERROR_CODE_NO_RELEASE = 3266;          // 未リリース.
        public const int ERROR_CODE_MY_NAME_CARD_REQUEST = 3268;          // 自分の名刺へのリクエスト.
		public const int ERROR_CODE_NAME_CARD_DISABLE = 3269;		// 名刺交換禁止.
		public const int ERROR_CODE_NOT_USER = 1457;		// ユーザー未登録.

        /// <summary>
        /// アイコンのサイズ.
        /// </summary>
        public enum IconSize
        {
            S,
            L,
        }

        /// <summary>
        /// Default position of the background card, stored as integers.
        /// </summary>
        public const int BG_CARD_DEFAULT_POS_X = -320;
        public const int BG_CARD_DEFAULT_POS_Y = -206;

        /// <summary>
        /// 申請時の対応状態.
        /// </summary>
        public enum eApplyState
        {
            /// <summary>
            /// Numbering starts at 1, so 0 is not a member; the remaining values follow in order up
            /// to 5.
            /// </summary>
            Success = 1,    // 申請成功.
            AutoApproval,   // 自動承認.
            AutoDenial,     // 自動拒否.
            AutoApprovalFriend,     // 自動承認(申請済み).
            AutoDenialOutFriend,    // 自動拒否(申請済み).
        }

        /// <summary>
        /// タブの種類.
        /// </summary>
        public enum eTabType
        {
            Layout, // 名刺デザイン.
            Comment, // コメント.
            Display, // 表示情報.

            /// <summary>
            /// Equals the number of real tabs (3), so it can size arrays or bound loops over the
            /// tabs.
            /// </summary>
            Max,
        }

        /// <summary>
        /// 相手名刺のカードの表示位置.
        /// </summary>
        public enum eContentsPos
        {
            Top,    // 上.
            Center, // 中央.
            Bottom, // 下.
        }

        /// <summary>
        /// 相手名刺のフレームの枠位置.
        /// </summary>
        public enum eFramePos
        {
            /// <summary>
            /// Starts at 1, so Right is 2 and 0 is not a member.
            /// </summary>
            Left = 1,   // 左.
            Right,      // 右.
        }

        /// <summary>
        /// 交換状態.
        /// </summary>
        public enum eExchangeState
        {
            /// <summary>
            /// Values run from 0 for None to 4 for RequestAndPossesion.
            /// </summary>
            None,                   // 何もしていない.
            Request,                // リクエスト済み.
            Possession,             // 交換状態(もらった).
            Exchanged,              // 交換済み.
            RequestAndPossesion,    // リクエストかつ交換状態.
        }

        /// <summary>
        /// 交換形式.
        /// </summary>
        public enum eExchangeType
        {
            /// <summary>
            /// Starts at 0, unlike eApplyState, so the two enums do not share numeric values for
            /// members with matching names.
            /// </summary>
            Apply,                  // 申請
            AutoApproval,           // 自動承諾.
            AutoDenial,             // 自動拒否.
            AutoApprovalFriend,     // 自動承諾(申請済み).
        }

        /// <summary>
        /// ポップアップのプレートの高さ.
        /// 無償ジュエル報酬が表示に必要なサイズが多かったので決定
        /// </summary>
        public const int POPUP_RESULT_SMALL = 263;
        /// <summary>
        /// The big plate height is 37 units taller than the small one.
        /// </summary>
        public const int POPUP_RESULT_BIG = 300;

        /// <summary>
        /// ポップアッププレートの行を表す（無償ジュエル1つ分）.
        /// </summary>
        public const int POPUP_PLATE_HEIGHT = 55;

        /// <summary>
        /// ポップアップを表示するオブジェクトのdepth、Panel1001にしないと意図したクリックが追加されないのでそのdepthに指定した.
        /// </summary>
        public const int POPUP_PLATE_DEPTH = 1101;

        /// <summary>
        /// ポップアップを表示するオブジェクトのSortOrder.
        /// </summary>
        public const int POPUP_PLATE_SORT_ORDER = 10501;

        /// <summary>
        /// 相手の交換リストの数を取ってくる総数.
        /// </summary>
        public const int LIST_NUM = 100;

        /// <summary>
        /// 最大チェック登録数.
        /// </summary>
        public const int MAX_CHECK_COUNT = 20;

        public const int SIGN_NUM = 3;

        /// <summary>
        /// Sort order for the speech-bubble animation named by the FUKIDASHI asset constants above.
        /// </summary>
        public const int FUKIDASHI_BATCH_ANIM_SORT_ORDER = 1200;

    }
}
