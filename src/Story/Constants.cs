/*
 * Collects the shared constants of the Story namespace: character slot names, screen-shake tuning,
 * resource path templates for data, thumbnails, titles, icons and animations, sound cue names and
 * a mask sort order. Most are compile-time constants, but the shake values and the two flags are
 * writable static fields, so other code may change them while running.
 */
namespace Story
{
	public class Constants
	{
        /* チャラ中 */
        public const string CHARA_C = "CharaC";

        /* チャラ左 */
        public const string CHARA_L = "CharaL";

        /* チャラバストアップ */
        public const string CHARA_LC = "CharaLC";

        /* チャラ右 */
        public const string CHARA_R = "CharaR";

        /* チャラバストアップ */
        public const string CHARA_RC = "CharaRC";

        /* 画面振動のループ回数 */
	    public const int SHAKE_COUNT = 4;

        /* 振動のベースになる一回あたりのアニメーション時間 */
        public static float DEFAULT_MOVE_ANIM_FRAME = 0.10f;

        /* 揺れの最大幅 */
        public static float SHAKE_MAX_MOVE = 40.0f;

        /* 最大振幅からこの値を減算した場合のシェイクを強振と判定する */
        public static float SHAKE_STRONG_SUB = 8.0f;

        public static bool ASSET_BUNDLE_STORY_LOAD = true;
        public static bool INTERCEPT_TOUCH = true;

        /* データ */
        public const string STORY_DATA_PATH = "Story/StoryData/storydata_";

        /* サムネイル */
        public const string STORY_THUMBNAIL_PATH = "Story/Thumbnail/thumbnail_{0:0000000}";
        /// <summary>
        /// Unlike the path above, which pads its number to seven digits (5 gives
        /// thumbnail_0000005), this template inserts its argument unchanged.
        /// </summary>
        public const string STORY_THUMBNAIL_SPECIAL_PATH = "Story/Thumbnail/thumbnail_{0}";

        /* タイトル */
        public const string STORY_TITLE_IMAGE_PATH = "Story/TitleImage/title_";

        /* キャラの顔 */
        public const string CHARA_ICON_PATH = "Chara/{0:000}/icon/chara_icon_{0:000}";
        /// <summary>
        /// Both placeholders use index 0, so one id fills the folder and the file name: 12 gives
        /// Card/000012/card/card_000012_m.
        /// </summary>
        public const string CARD_ICON_PATH = "Card/{0:000000}/card/card_{0:000000}_m";

        public const string STORY_SE_QUE_NAME = "se_commu";

        /* アニメ */
        public const string ANIME_TRANSIT_FLOWER = "Anime/Common/pf_fl_cmn_sceneChange_00";
        public const string ANIME_TRANSIT_ALLOW = "Anime/Common/pf_fl_cmn_sceneChange_02";

        public const string TRANSIT_NAME_FLOWER = "flower";
        public const string TRANSIT_NAME_ARROW = "arrow";

        public const int AUTO_PLAY_FEED_PAGE_WAIT = 45;

        /// <summary>
        /// A format template: an argument of 3 gives story_3.
        /// </summary>
        public const string STORY_VOICE_CUE_NAME = "story_{0}";

        /* マスク */
        public const int MASK_DEFAULT_SORT_ORDER = 1200;
    }
}
