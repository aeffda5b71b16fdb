/*
 * Gathers the room screen's shared constants, lookup tables and enums: grid and texture sizes,
 * depth bands, resource and prefab path formats, animation and sound names, text IDs, curves and
 * numbered categories. Most sizes chain at compile time from MAP_MASS_LENGTH (32), MAP_DATA_LENGTH
 * (16) and MAP_WALL_DATA_LENGTH (32), so changing a base value moves every dependent constant.
 * Character animation names share one fixed-width layout whose field positions NUM_TYPE_DATA_TABLE
 * records, so the format strings and that table must change together. The path and name strings
 * are composite format patterns, filled with the numbers their placeholders pad.
 */
using System.Collections.Generic;
using UnityEngine;

//=============================================================
//!< @brief  ルーム共通定義
//=============================================================
namespace Stage 
{
	//!< ルーム共通定義
	public class RoomDefine
    {
        //-------------------------------
		// グローバル定数.
		//-------------------------------
		public const int	ROOM_AI_NUM					= 6;				//!< 使用する合体アニメ.
		public const int	PARAM_NONE_NO				= 99999999;			//!< nullに対応する値.
		public const int    ROOM_CHARA_MAX  			= 5;				//!< ルームキャラ最大数.
		public const float	ANIMETIME_ITEM_SCAL			= 0.2f;				//!< インテリアへの特殊操作アニメーション時間.
		public const float	ANIMETIME_CHARA_MOVE		= 1f;				//!< キャラの移動アニメーション時間.
		public const float  ICON_POS_Y                  = 100;              //!< 吹き出し.
		public const float	MAP_RATIO_WH				= 0.5f;				//!< マップ幅、高さ比.
		public const int	MAP_MASS_LENGTH				= 32;				//!< マップマスサイズ.
		/// <summary>
		/// Both halves use integer division: 32 / 2 = 16 here, and 16 / 2 = 8 for
		/// MAP_DATA_LENGTH_HALF.
		/// </summary>
		public const int	MAP_MASS_LENGTH_HALF		= MAP_MASS_LENGTH / 2;	//!< マップマスサイズ[1/2].
		public const int	MAP_BASE_POSX				= -480;				//!< テクスチャ座標を基準座標に変換するための値.
		public const int	MAP_BASE_POSY				= -16;				//!< テクスチャ座標を基準座標に変換するための値.
		public const int	MAP_DATA_LENGTH				= 16;				//!< マップ1辺のマス数.
		public const int	MAP_DATA_LENGTH_HALF		= MAP_DATA_LENGTH / 2;//!< マップ1辺のマス数[1/2].
		public const int	MAP_WALL_DATA_LENGTH		= 32;				//!< マップ壁1辺のマス数.
		public const int	MAP_WALL_DATA_HEIGHT		= 4;				//!< マップ壁高さのマス数.
		/// <summary>
		/// 256 equals 16 × 16, one slot per floor cell of MAP_DATA_LENGTH per side.
		/// </summary>
		public const int	MAP_FLOOR_MASS_MAX			= 256;				//!< マップ床のバッファ数.
        /// <summary>
        /// 128 equals MAP_WALL_DATA_LENGTH × MAP_WALL_DATA_HEIGHT, that is 32 × 4.
        /// </summary>
        public const int	MAP_WALL_MASS_MAX			= 128;				//!< マップ壁のバッファ数.
		/// <summary>
		/// 256 + 128 = 384, so the item buffer has one entry per floor cell plus one per wall cell.
		/// </summary>
		public const int	ITEM_MAX					= MAP_FLOOR_MASS_MAX + MAP_WALL_MASS_MAX; //!< アイテムのバッファ数.
		public const int	FLOOR_CENTER_POSNO			= 119;				//!< マップ床の中央座標.
		public const int	WALL_CENTER_POSNO			= 16;				//!< マップ左壁、または右壁の中央座標.
		/// <summary>
		/// 32 × 32 = 1024 wide; the half width, height and half height below chain to 512, 512 and
		/// 256, giving a 2:1 texture that matches MAP_RATIO_WH.
		/// </summary>
		public const int	FLOOR_TEX_WIDTH				= MAP_MASS_LENGTH * MAP_WALL_DATA_LENGTH;			//!< テクスチャ幅.
		public const int	FLOOR_TEX_WIDTH_HALP		= FLOOR_TEX_WIDTH / 2;	//!< テクスチャ幅/2.
		public const int	FLOOR_TEX_HEIGHT			= FLOOR_TEX_WIDTH_HALP;//!< テクスチャ高さ.
		public const int	FLOOR_TEX_HEIGHT_HALP		= FLOOR_TEX_HEIGHT / 2;//!< テクスチャ高さ/2.
		/// <summary>
		/// Wall texture width is 32 × 16 = 512.
		/// </summary>
		public const int	WALL_TEX_WIDTH				= MAP_MASS_LENGTH * MAP_DATA_LENGTH;			//!< テクスチャ幅.
		/// <summary>
		/// A half cell plus four full cells: 16 + 32 × 4 = 144.
		/// </summary>
		public const int	WALL_TEX_HEIGHT				= MAP_MASS_LENGTH_HALF + MAP_MASS_LENGTH * MAP_WALL_DATA_HEIGHT;			//!< テクスチャ高さ.
		public const int	MASS_WIDTH					= MAP_MASS_LENGTH;	//!< マス幅.
		public const int	MASS_WIDTH_HALP				= MASS_WIDTH / 2;	//!< マス幅/2.
		/// <summary>
		/// Cell width chain: 32, 16, 8.
		/// </summary>
		public const int	MASS_WIDTH_QUARTER			= MASS_WIDTH_HALP / 2;//!< マス幅[1/4].
		/// <summary>
		/// Cell height is half the cell width (16), the same 2:1 ratio as the floor texture; its
		/// half and quarter are 8 and 4.
		/// </summary>
		public const int	MASS_HEIGHT					= MAP_MASS_LENGTH / 2;//!< マス高さ.
		public const int	MASS_WALL_HEIGHT			= 36;				//!< マス壁高さ.
		public const int	MASS_HEIGHT_HALP			= MASS_HEIGHT / 2;	//!< マス高さ/2.
		public const int	MASS_HEIGHT_QUARTER			= MASS_HEIGHT_HALP / 2;//!< マス高さ[1/4].
		/// <summary>
		/// Depth values in ascending order: wall items 1000, object base 6500, effects 6600, object
		/// max 7000, front-most effects 7500.
		/// </summary>
		public const int	OBJECT_DEPTH_MAX			= 7000;				// Object最大DEPTH値.
		public const int	OBJECT_DEPTH_BASE			= 6500;				// Object基本DEPTH値.
		public const int	EFFECT_DEPTH_MAX			= 6600;				// エフェクトの基本DEPTH値.
		public const int	EFFECT_DEPTH_UI_FRONT		= 7500;				// エフェクト(画面最前面)のDEPTH値.
        public const int	WALL_ITEM_DEPTH_BASE		= 1000;				// 壁付けアイテムの基本DEPTH値.
		public const int	ATLAS_THRESHOLD_ROOM_ITEM_THUMBNAUL = 30;		// サムネイルアトラスに使用するテクスチャの数.
		public const int	TIME_OF_NEW					= 1296000;			// NEWを付ける時間(12時間 = 1296000)
		public const int	ROOM_CARDCOMMENT_ID			= 5;				// ホームのコメント(他との兼ね合いにより5に設定).
		public const float	ROOM_SCREEN_CAPTURE_ROOT_SCALE	= 0.925f;		// スクリーンキャプチャするref_screencapのscale.
		public const float	ROOM_SCREEN_CAPTURE_ROOT_POS_Y	= -62.0f;		// スクリーンキャプチャするref_screencapの位置[Y].

		/// <summary>
		/// These three are key names, not paths, so their exact text is what identifies each flag.
		/// </summary>
		public const string	ROOM_SPINE_LOAD_NEW_FLG_NAME	= "room_spine_load_new_enable";	// 新方式読み込み有効かどうかフラグの名前.
		public const string	ROOM_SE_SPLIT_FLG_NAME			= "room_se_split_enabled";		// SE分割の有効フラグ.
		public const string	ROOM_RECVITEM_FOOTER_ENABLE_FLG_NAME	= "room_recvitem_footer_enable";		// サイトから取得したアイテムのへっだめ有効フラグ.

		public const int	ROOM_FLOOR_SEARCH_DEFAULT = 8;

		/// <summary>
		/// {0:0000} pads the index to four digits: 3 gives
		/// Atlas/Room/Thumbnail/RoomItemThumbnail0003.
		/// </summary>
		public const string	ROOM_ITEM_THUMBNAIL			= "Atlas/Room/Thumbnail/RoomItemThumbnail{0:0000}";
		public const string	ROOM_ITEM_THUMBNAILS		= "/_Stage/Resources/Atlas/Room/Thumbnail/";
		/// <summary>
		/// The first argument appears twice with six digits and the second twice with two: 1201 and
		/// 2 give Room/Spine/RoomItem/001201/02/001201_02; the L and R forms only append a suffix.
		/// </summary>
		public const string	SPRITE2D_NAME				= "Room/Spine/RoomItem/{0:000000}/{1:00}/{0:000000}_{1:00}";
		public const string	SPRITE2D_LEFT_NAME			= "Room/Spine/RoomItem/{0:000000}/{1:00}/{0:000000}_{1:00}L";
		public const string	SPRITE2D_RIGHT_NAME			= "Room/Spine/RoomItem/{0:000000}/{1:00}/{0:000000}_{1:00}R";
		public const string	PREFAB_ITEM_SPINE_NAME		= "Prefabs/Room/Map/RoomItemBaseSpine";
		public const string	PREFAB_ITEM_SPRITE_NAME		= "Prefabs/Room/Map/RoomItemBaseSprite";
		public const string	PREFAB_CHARACTER_NAME		= "Prefabs/Room/Map/RoomCharacter";
		public const string	PREFAB_EFFECT_NAME			= "Prefabs/Room/Map/RoomEffect";
		public const string PREFAB_GRID_NAME			= "Prefabs/Room/Parts/RoomGrid";
        public const string PREFAB_GRIDWALL_NAME		= "Prefabs/Room/Parts/RoomGridWall";
		public const string PREFAB_CHARACTER_BALLOON_NAME = "Prefabs/Room/Parts/RoomCharacterBalloon";
		public const string	PREFAB_GIFT_NAME			= "Prefabs/Room/Parts/RoomDeliveryBoxIcon";
		/// <summary>
		/// Equals the last segment of PREFAB_ICON_ANIME_GIFT_NAME plus "(Clone)", the name Unity
		/// gives an instantiated copy, so the two strings must change together.
		/// </summary>
		public const string PREFAB_GIFT_FIND_CHILD_ICON	= "pf_fl_rom_iconBox_00(Clone)";
		public const string	PREFAB_ICON_ANIME_GIFT_NAME	= "Anime/Room/pf_fl_rom_iconBox_00";

		/// <summary>
		/// {0:00} gives a two-digit suffix: 1 becomes pf_fl_rom_deliveryBoxGacha_01.
		/// </summary>
		public const string PREFAB_DELIVERY_BOX_NAME	= "Anime/Room/pf_fl_rom_deliveryBoxGacha_{0:00}";				// 部屋:小物:宅配ボックス:アニメーション.
		public const string PREFAB_ICON_LVUP_NAME	= "Anime/Room/pf_fl_rom_iconLvup_00";						// 部屋:小物:お祝いアイコン:レベルアップ:アニメーション.
		public const string PREFAB_ICON_BOX_NAME	= "Anime/Room/pf_fl_rom_iconBox_00";						// 部屋:小物:お祝いアイコン:プレゼント箱:アニメーション.
		public const string PREFAB_ICON_PRESENT_NAME	= "Anime/Room/pf_fl_rom_iconPresent_00";					// 部屋:小物:お祝いアイコン:プレゼント（何も入っていない）:アニメーション.
		public const string PREFAB_ICON_SOUND_NEW_NAME	= "Anime/Room/pf_fl_rom_iconNew_00";				// 部屋:小物:お祝いアイコン:サウンドブースNEW:アニメーション.
		public const string PREFAB_ICON_TICKET_NAME	= "Anime/Room/pf_fl_rom_iconTicket_00";					// 部屋:小物:お祝いアイコン:チケット:アニメーション.
		/// <summary>
		/// D4 pads to four digits like 0000 does: 7 becomes pf_fl_room_bg_anime_0007.
		/// </summary>
		public const string PREFAB_FLASH_ROOM_BG	= "Anime/RoomBg/pf_fl_room_bg_anime_{0:D4}";				// 部屋:基本:部屋背景:アニメーション.

		/// <summary>
		/// Same path as PREFAB_GIFT_NAME, so both constants name one prefab.
		/// </summary>
		public const string PREFAB_DELIVERY_BOX_ICON_NAME	= "Prefabs/Room/Parts/RoomDeliveryBoxIcon";					// 部屋:小物:宅配ボックス:アイコン.
		public const string PREFAB_TICKET_BOARD_ICON_NAME	= "Prefabs/Room/Parts/RoomTicketBoardIcon";					// 部屋:小物:支給所:アイコン.
		public const string RESOURCE_PATH_ITEM	= "Item/{0}";								// アイム:リソースのパス.
		public const string RESOURCE_PATH_CARD	= "Card/{0}/card/{1}";						// カード:リソースのパス.
		/// <summary>
		/// D6 pads the first argument to six digits; the second is inserted as it is.
		/// </summary>
		public const string RESOURCE_PATH_ROOMITEM	= "Room/Icon/{0:D6}/{1}";						// ルームアイム:リソースのパス.
		public const string RESOURCE_PATH_JACKET	= "Jacket/{0}/{1}";							// ジャケット:リソースのパス.
		public const string PREFAB_LEVELUP_NAME		= "Prefabs/Room/Parts/RoomLevelUpGauge";					// 部屋:レベルアップゲージ.
		public const string PREFAB_SOUNDBOOTH_ICON_NAME		= "Prefabs/Room/Parts/RoomSoundBoothIcon";				// 部屋:サウンドブースアイコン.
		public const string PREFAB_GACHA_MASK		= "Prefabs/Room/Parts/RoomGachaMask";						// 部屋:ガチャマスク.

		/// <summary>
		/// Fixed-width layout anime_AAAA_BBB_CC_D, 19 characters when each value fits its width:
		/// 2001, 0, 1 and 0 give anime_2001_000_01_0, the same as ITEM_PLAY_SOUNDBOOTH_ANIME_NAME.
		/// </summary>
		public const string ANIMATION_NAME			= "anime_{0:0000}_{1:000}_{2:00}_{3:0}";//!< 通常アニメーション名.
		/// <summary>
		/// 52 and 1 give SPE0052_01.
		/// </summary>
		public const string EFFECT_ANIMATION_NAME	= "SPE{0:0000}_{1:00}";			//!< 通常エフェクトアニメーション名.
		public const string CHARA_WAIT_ANIME_NAME	= "anime_9000_000_00_3";			//!< キャラ待機アニメーション.
		public const string CHARA_MOVE_HAND_ANIME_NAME	= "anime_9001_000_00_3";		//!< キャラ移動中手アニメーション.
		/// <summary>
		/// Only the second field varies; the fixed character names around it are ready-filled
		/// instances of the same layout.
		/// </summary>
		public const string CHARA_MOVE_ANIME_NAME		= "anime_9003_{0:000}_00_3";		//!< キャラ移動中アニメーション.
		public const string CHARA_MOVEEND_ANIME_NAME		= "anime_9004_000_00_3";		//!< キャラ移動終了時アニメーション.
		public const string CHARA_PANIC_MOVE_ANIME_NAME		= "anime_9005_000_00_3";		//!< キャラ移動(パニック)中アニメーション.
		public const string CHARA_PANIC_MOVEEND_ANIME_NAME	= "anime_9006_000_00_3";		//!< キャラ移動(パニック)終了時アニメーション.
		public const string CHARA_GIVE_HEART_NORMAL		= "anime_9007_000_00_3";		//!< キャラ勝ち誇りアニメーション.通常.
		public const string CHARA_GIVE_HEART_GOOT		= "anime_9007_001_00_3";		//!< キャラ勝ち誇りアニメーション.グッド.
		public const string CHARA_GIVE_HEART_GREAT		= "anime_9007_002_00_3";		//!< キャラ勝ち誇りアニメーション.グレート.
		public const string CHARA_GIVE_HEART_JOY_WAIT	= "anime_9008_000_00_3";		//!< キャラ喜びの待機アニメーション.
		public const string CHARA_IDOL_PRESENT_WAIT	= "anime_9009_000_00_3";		//!< アイドルが喜び待機アニメーション.
		public const string CHARA_IDOL_PRESENT_RUN	= "anime_9010_000_00_3";		//!< アイドルが喜び走りアニメーション.
		public const string CHARA_MOVE_JUMP_ANIME_NAME	= "anime_9108_000_00_3";		//!< キャラジャンプアニメーション.
		public const string CHARA_MOVE_BANZAI1_ANIME_NAME	= "anime_9104_000_00_3";		//!< キャラバンザイ1アニメーション.
		public const string CHARA_MOVE_BANZAI2_ANIME_NAME	= "anime_9105_000_00_3";		//!< キャラバンザイ2アニメーション.
		public const string CHARA_MOVE_KIME_ANIME_NAME	= "anime_9110_000_00_3";		//!< キャラ決めアニメーション.
		public const string CHARA_MOVE_PEACE_ANIME_NAME	= "anime_9111_000_00_3";		//!< キャラピースアニメーション.
		public const string CHARA_MOVE_EIEIO_ANIME_NAME	= "anime_9109_000_00_3";		//!< キャラエイエイオーアニメーション.
		/// <summary>
		/// The last field has no format, so it fills the one-character slot that
		/// NUM_TYPE_DATA_TABLE expects only for values 0 to 9.
		/// </summary>
		public const string CHARA_MOVE_DEF_ANIME_NAME	= "anime_9002_{0:000}_00_{1}";			//!< キャラ会話中アニメーション.
		public const string CHARA_MOVE_AI_ANIME_NAME	= "anime_9102_{0:000}_00_{1}";			//!< キャラ合体アニメーション.
		/// <summary>
		/// These equal the first 11 characters of the two specific guest formats below, so a prefix
		/// test recognises names built from them.
		/// </summary>
		public const string GUEST_CHARA_VOICE_AI_SPECIFIC_ANIME_PREFIX = "anime_8004_";
		public const string GUEST_CHARA_VOICE_TOUCH_SPECIFIC_ANIME_PREFIX = "anime_8005_";

		//------------------------
		public const string GUEST_CHARA_WAIT_ANIME_NAME					= "anime_8000_{0:000}_00_3";			//!< ゲストキャラ待機アニメーション.
		public const string GUEST_CHARA_VOICE_COMMON_ANIME_NAME			= "anime_8001_{0:000}_00_3";			//!< ゲストキャラ掛け声アニメーション.
		public const string GUEST_CHARA_VOICE_AI_ANIME_NAME				= "anime_8002_{0:000}_00_3";			//!< ゲストキャラ合体アニメーション.
		public const string GUEST_CHARA_VOICE_TOUCH_ANIME_NAME			= "anime_8003_{0:000}_00_3";			//!< ゲストキャラタッチアニメーション.
		public const string GUEST_CHARA_VOICE_AI_SPECIFIC_ANIME_NAME	= "anime_8004_{0:000}_00_3";			//!< ゲストキャラ固有合体アニメーション.
		public const string GUEST_CHARA_VOICE_TOUCH_SPECIFIC_ANIME_NAME	= "anime_8005_{0:000}_00_3";			//!< ゲストキャラ固有タッチアニメーション.
		//------------------------
		public const string EFFECT_LEVELUP_ANIME_NAME		= "lvup_ef";					//!< エフェクトアニメーション.レベルアップ.
		/// <summary>
		/// Kept as the strings "01" and "02", so the leading zero is part of each name.
		/// </summary>
		public const string EFFECT_FLOOR_SETUP_ANIME_NAME	= "01";							//!< エフェクトアニメーション.床設置.
		public const string EFFECT_WALL_SETUP_ANIME_NAME	= "02";							//!< エフェクトアニメーション.壁設置.
		public const string ITEM_PLAY_SOUNDBOOTH_ANIME_NAME	= "anime_2001_000_01_0";		//!< アニメーション名.サウンドブース.
		public const string ITEM_WAIT_ANIME_NAME_BASIC		= "idle";						//!< アニメーション名.
		public const string ITEM_MOVE_LVUP_ANIME_NAME		= "level_up";					//!< アニメーション名.レベルアップ.
		/// <summary>
		/// {0:00} fills the third field: 3 gives anime_2002_000_03_0.
		/// </summary>
		public const string TICKET_BOARD_COUNT_NAME			= "anime_2002_000_{0:00}_0";	//!< アニメーション名.支給ボード.
		public const string HEART_MAX_ANIME_OBJECT_NAME		= "HeartMaxAnime";				//!< ハート満タンアニメーションオブジェクトの名前.

		//------------------------
		public const string SE_CHARA_GIVE_HEART_NORMAL = "se_chara_9007_000_00_3";	//!< SEキャラ勝ち誇り.通常.
		public const string SE_CHARA_GIVE_HEART_GOOT = "se_chara_9007_001_00_3";	//!< SEキャラ勝ち誇り.グッド.
		public const string SE_CHARA_GIVE_HEART_GREAT = "se_chara_9007_002_00_3";	//!< SEキャラ勝ち誇り.グレート.
		public const string SE_IDOL_PRESENT_00 = "se_idol_present_00";	//!< SEアイドルが喜ぶアニメ.

		/// <summary>
		/// The idle_ prefix is one character shorter than anime_, so its fields sit one position
		/// before the offsets in NUM_TYPE_DATA_TABLE.
		/// </summary>
		public const string WAIT_RANDOM_ITEM_ANIME_NAME = "idle_{0:0000}_000_{1:00}_0";				//!< ランダム待機アニメーション.

		
		public const StaticText.TextId EFFECT_LEVEL = StaticText.TextId.Room0094;
		public const StaticText.TextId EFFECT_SHEET = StaticText.TextId.Room0095;
		public const StaticText.TextId EFFECT_NUMBER = StaticText.TextId.Room0096;
		public const StaticText.TextId EFFECT_PERCENT = StaticText.TextId.Room0097;
		public const StaticText.TextId EFFECT_COLORING = StaticText.TextId.Room0098;
		public const StaticText.TextId TEXT_NO_LIKE = StaticText.TextId.Room0100;
		public const StaticText.TextId TEXT_NO_FRIENDS = StaticText.TextId.Room0101;
		public const StaticText.TextId TEXT_NO_ITEM = StaticText.TextId.Room0102;
		public const StaticText.TextId TEXT_NO_GIVE_PRESENT_ITEM = StaticText.TextId.Room0127;

		public const int ROOM_VOICE_LOAD_MAX = 7;	// チヒロルームの読み込みサウンドのサイズ

		//=======================================================================
		//! 左右反転判定.
		public static readonly Vector3 SCAL_REVERSE_X = new Vector3( -1.0f, 1.0f, 1.0f );
		//! 移動吹き出し位置.
		public static readonly Vector2 BALLOON_POS = new Vector2( 0.0f, 130f );
		//! 服脱着時間ゲージ表示座標.
		public static readonly Vector2 TIME_GAUGE_POS = new Vector2( 0f, 70f );
		
		/// <summary>
		/// Scale bump: 1.0 at 0, 1.1 at 0.1, back to 1.0 at ANIMETIME_ITEM_SCAL (0.2); the last key
		/// follows that constant, so changing it stretches the return. These curves are static but
		/// not readonly, so any code can replace or edit the shared instance.
		/// </summary>
		public static AnimationCurve ANIMECURVE_ITEM_SCAL = new AnimationCurve( new Keyframe( 0.0f, 1.0f ), new Keyframe( 0.1f, 1.1f ), new Keyframe( ANIMETIME_ITEM_SCAL, 1.0f ) );
		/// <summary>
		/// Runs 0 to 1 over one second, matching ANIMETIME_CHARA_MOVE = 1; the view-scale curve
		/// below has the same keys.
		/// </summary>
		public static AnimationCurve ANIMECURVE_CHARA_MOVE = new AnimationCurve( new Keyframe( 0.0f, 0f ), new Keyframe( 1f, 1f ) );
		public static AnimationCurve ANIMECURVE_VIEW_SCALE_MOVE = new AnimationCurve( new Keyframe( 0.0f, 0f ), new Keyframe( 1f, 1f ) );
		//! マスの色.
		public static readonly Color ITEM_GRID_COLOR = new Color( 0.29f, 0.77f, 1.0f );

		//! キャラ移動中時の使用可能かマーク.
		public static readonly Vector2 TOUCH_CHARAMOVE_SCAL = new Vector2( 1.2f, 1.2f ); 

		//! スクリーンキャプチャ時のカメラ高さ.
		public static readonly Dictionary<eScreenCaptureType, int> ROOM_SCREEN_CAPTURE_HEIGHT_DIC = new Dictionary<eScreenCaptureType, int>()
		{
			{ eScreenCaptureType.Viewmode,	320 },
			{ eScreenCaptureType.Myset,		108 },
		};

        public enum eColor
		{
			None = 0,				//!< 通常.
			Green,					//!< グリーン.
			Red,					//!< レッド.
		}

		//! ちひろのボイス一覧.
		public static readonly SoundDefine.VoiceData[] CHIHIRO_VOICE_TABLE = new SoundDefine.VoiceData[]
		{
			new SoundDefine.VoiceData( 1, 1 ),
			new SoundDefine.VoiceData( 1, 2 ),
			new SoundDefine.VoiceData( 5, 6 ),
			new SoundDefine.VoiceData( 5, 8 ),
		};

		//! チュートリアルに使用するテクスチャのインデックス.
		public static readonly int[] TUTORIAL_TEXTURE_INDEX_TABLE = new int[]
		{
			1,
			-1,
			99,
			99
		};

		//! チュートリアルアニメ矢印の表示基準座標.
		public static readonly Vector2[] TUTORIAL_ANIME_ARROW_POS = new Vector2[]
		{
			new Vector2( 0f, -45f ),
			new Vector2( 80f, -190f )
		};

		public static readonly int[] SPINE_SIZES = { 0, 1 };

		//! アニメーション名の数値部分.
		public static readonly Dictionary< eAnimeNumType, RoomAnimeNumTypeData > NUM_TYPE_DATA_TABLE = new Dictionary< eAnimeNumType, RoomAnimeNumTypeData >()
		{
			{ eAnimeNumType.AnimeNo,	new RoomAnimeNumTypeData( 6, 4 ) },
			{ eAnimeNumType.AiType,		new RoomAnimeNumTypeData( 11, 3 ) },
			{ eAnimeNumType.AnimeType,	new RoomAnimeNumTypeData( 15, 2 ) },
			{ eAnimeNumType.DirType,	new RoomAnimeNumTypeData( 18, 1 ) },
		};

		//-------------------------------
		// 型定義
		//-------------------------------
		public enum eControlMode
		{
			None = 0,
			Normal,							//!< 通常.
			ViewStartWait,					//!< ビューモード開始待機.
			View,							//!< ビューモード.
		}

		public enum eDrawParts : int
		{
			Base = 0,	//!< 設置オブジェクト.
			Front,		//!< UI.
			All,		//!< 設置オブジェクト＋UI.
		}

		/// <summary>
		/// Max is 2; TYPE_00 is an alias of Right (0), not a third direction.
		/// </summary>
		public enum DirType
		{
			Right = 0,
			Left,

			Max,
			TYPE_00 = Right,
		}

		public enum eDepth
		{
			ItemBase = 0,
			Chara,
			ItemFront,
			Balloon,
			Effect,

			Diff = 10,
		}

		public enum eAnime
		{
			In = 0,			//!< 入場.
			Mid,			//!< 中待機.
			Out,			//!< 退場.

			Max,			//!< 最大数.
		}

		//! 合体パターン.
		public enum eAiType
		{
			Normal = 0,
			Ai1,
			Ai2,
			Ai3,
			Ai4,
			Ai5,

			Max,
		}

		//! キャラアニメ、移動時の方向タイプ.
		public enum eAnimeDirType
		{
			Normal = 0,		//!< 通常.
			RightUp,		//!< 右向き.
			LeftUp,			//!< 左向き.
			Right,			//!< 右をむいて移動.
			Left,			//!< 左をむいて移動.

			/// <summary>
			/// The Multi names are aliases: the first step uses Right (3) and Left (4), the second
			/// RightUp (1) and LeftUp (2).
			/// </summary>
			MultiFirstRight = Right,
			MultiFirstLeft = Left,
			MultiSecondRight = RightUp,
			MultiSecondLeft = LeftUp,
		}
		//! アニメーション名の数値の種類.
		public enum eAnimeNumType
		{
			AnimeNo = 0,
			AiType,
			AnimeType,
			DirType,
		}
		//! 反転タイプ.
		public enum eAnimeReverseType
		{
			None = 0,	//!< なし.
			Normal,		//!< 通常.
			LR,			//!< 左右で別アニメ.
			Multi,		//!< 複合アニメ.
			Max,
		}

		public enum eItemParts
		{
			Base = 0,
			BaseLeft,
			BaseRight,
			Front,

			Max,
		}

		//! アイテム情報.
		public enum eItemCategory
		{
			None = 0,

			FurnitureDesk = 101,
			FurnitureChair,
			FurnitureShelf,
			FurnitureSpace,
			FurnitureMax = 199,

			SundriesElectric = 201,
			SundriesMine,
			SundriesHobby,
			SundriesMax = 299,

			DecorationWall = 301,
			DecorationRug,
			DecorationPartition,
			DecorationMax = 399,

			ThemeFloor = 901,
			ThemeWall,
			ThemeBg,
			ThemeMax = 999,
		}

		//! 置き換えパーツ.
		public enum eChangeItemID
		{
			ChihiroDesk				= 1,	//!< チヒロの机.
			TransparentWall			= 13,	//!< 壁:透過(人物を透過させる)
			TransparentFloor		= 14,	//!< 床:透過(人物を透過させる)
		};

		//! アイテムのタイプ.
		public enum eItemType
		{
			Floor = 1,
			Wall,
			FloorTheme,
			WallTheme,
			BgTheme,
			AlongTheWall,

			Max,
		}

		//! アイテムに主用時の機能
		public enum eItemFuncType
		{
			Normal = 0,				//!< 通常のアイテム.
			ChihiroDesk,				//!< 床:ちひろの机.
			SoundBooth,				//!< 床:サウンドブース.
			Transparent,			//!< 通常床、壁.
			DeliveryBox,			//!< 宅配BOX.
			TicketBoard,			//!< 支給ボード.
			Producer,				//!< プロデューサー.
			Gift,					//!< アイドルからのプレゼント.
			LevelUp,				//!< レベルアップ.
			/// <summary>
			/// RoomLevel is an alias with the same value (8) as LevelUp.
			/// </summary>
			RoomLevel = LevelUp,
		}

		//!< エフェクトのID.
		public enum eEffectID
		{
			LevelUp = 1,	//!< レベルアップ演出.
			SetUp,			//!< アイテム設置.
			GiveHeart,		//!< ハートを渡す.
			IdolPresent,	//!< 偶像からのプレゼント.
		}

		//!< エフェクトファイルのID.
		public enum eItemEffectID
		{
			/// <summary>
			/// File IDs are explicit: delivery boxes 47 to 49, sound booth 52, ticket boards 53 to
			/// 55, then 56 and 57.
			/// </summary>
			DELIVERY_BOX1 = 47,
			DELIVERY_BOX2 = 48,
			DELIVERY_BOX3 = 49,
			SOUND_BOOTH = 52,
			TICKET_BOARD1 = 53,
			TICKET_BOARD2 = 54,
			TICKET_BOARD3 = 55,

			CPP_ADVENT     = 56,
			GIFT = 57,
		}
			
		//!< ハートを渡すエフェクト種類.
		public enum eGivePresentType
		{
			/// <summary>
			/// Normal, Goot and Great (1 to 3) line up with the give-heart animation and SE names
			/// whose second field is 000, 001 and 002, one less than the value.
			/// </summary>
			Normal = 1,		//!< 通常.
			Goot,			//!< グッド.
			Great,			//!< グレート.
		}

		//! 宅配ボックスのキャラクランク別出現確率
		public enum eDeliveryBoxGachaOdds
		{
			/// <summary>
			/// The tens digit is the type (1 cute, 2 cool, 3 passion) and the ones digit the tier
			/// from LOW 1 to HIGHER 4, so CUTE_HIGH is 13.
			/// </summary>
			CUTE_LOW			= 11,	//! キュートLOW
			CUTE_MIDDLE			= 12,	//! キュートMIDDLE
			CUTE_HIGH			= 13,	//! キュートHIGH
			CUTE_HIGHER			= 14,	//! キュートHIGHER

			COOL_LOW			= 21,	//! COOLLOW
			COOL_MIDDLE			= 22,	//! COOLMIDDLE
			COOL_HIGH			= 23,	//! COOLHIGH
			COOL_HIGHER			= 24,	//! COOLHIGHER

			PASSION_LOW			= 31,	//! PASSIONLOW
			PASSION_MIDDLE		= 32,	//! PASSIONMIDDLE
			PASSION_HIGH		= 33,	//! PASSIONHIGH
			PASSION_HIGHER		= 34,	//! PASSIONHIGHER
		}

		//! チケット掲示板の出現確率
		public enum eTicketBoardOdds
		{
			/// <summary>
			/// Same tier numbering as the delivery-box odds, with tens digit 5.
			/// </summary>
			TICKET_LOW			= 51,	//! チケットLOW
			TICKET_MIDDLE		= 52,	//! チケットMIDDLE
			TICKET_HIGH			= 53,	//! チケットHIGH
			TICKET_HIGHER		= 54,	//! チケットHIGHER
		}

		//! スクリーンキャプチャタイプ.
		public enum eScreenCaptureType
		{
			/// <summary>
			/// None has no entry in ROOM_SCREEN_CAPTURE_HEIGHT_DIC.
			/// </summary>
			None = 0,		//! なし.
			Viewmode,		//! スタートボタン.
			Myset,			//! SetUpボタン.
		}

		//! サウンドブースを見たかどうか.
		public enum eSoundBoothLookType
		{
			NOT_LOOKED = 0,					//! 見ていないかどうか.
			ALREADY_LOOKED = 1,				//! 見たかどうか.
		}

		public enum eSeType
		{
			Se = 0,					//! 通常のSE.
			SeSplitCommon,				//! 分割SE(汎用).
			SeSplitAnime,			//! 分割SE(アニメ用).
		};

		//! チュートリアル矢印タイプ.
		public enum eTutorialArrowType
		{
			SOUND_BOOTH = 0,
			SETUP_BUTTON,

			MAX,
			/// <summary>
			/// NONE is -1 and sits after MAX, so a loop from 0 to MAX - 1 covers only the two real
			/// arrows.
			/// </summary>
			NONE = -1,
		}

		//! アニメ終了時コールバックタイプ.
		public enum eFlashCallbackType
		{
			Bg = 0,			//! 背景の点滅.

			Max,
		}

		// 床のマス数 (MAP_DATA_LENGTH; MAP_FLOOR_MASS_MAX = 16 * 16)
		public const int FLOOR_MAX_X = MAP_DATA_LENGTH;
		public const int FLOOR_MAX_Y = MAP_DATA_LENGTH;
		public const int FLOOR_GRID_NUM_X = FLOOR_MAX_X;
		public const int FLOOR_GRID_NUM_Y = FLOOR_MAX_Y;
		// 床1マスの半分の幅と高さ
		public const int FLOOR_HALF_WIDTH = MASS_WIDTH_HALP;
		public const int FLOOR_HALF_HEIGHT = MASS_HEIGHT_HALP;

		// 壁のマス数 (MAP_WALL_DATA_LENGTH x MAP_WALL_DATA_HEIGHT; MAP_WALL_MASS_MAX = 32 * 4), the left wall then the right wall
		public const int WALL_MAX_X = MAP_WALL_DATA_LENGTH;
		/// <summary>
		/// 32 / 2 = 16 columns for each wall side.
		/// </summary>
		public const int WALL_HALF_MAX_X = MAP_WALL_DATA_LENGTH / 2;
		public const int WALL_GRID_NUM_X = WALL_MAX_X;
		public const int WALL_GRID_NUM_Y = MAP_WALL_DATA_HEIGHT;

		/// <summary>
		/// エフェクトの種別
		/// </summary>
		public enum eEffectType
		{
			/// <summary>
			/// Only one member, SetUp = 0, which differs from eEffectID.SetUp (2) and
			/// eRoomEffectId.Setup (1).
			/// </summary>
			SetUp = 0,	// value not shown by the code
		}

		/// <summary>
		/// アイテムの向き (of the type of dirType)
		/// </summary>
		public static class eItemDir
		{
			public const DirType Item_S = DirType.Right;	// 南側; value not shown by the code
		}

		/// <summary>
		/// 演出エフェクトID
		/// </summary>
		public enum eLink
		{
			GivePresentEffect,	// values not shown by the code
			IdolAllPresentEffect,
		}

		/// <summary>
		/// ルームエフェクトID
		/// </summary>
		public static class eRoomEffectId
		{
			public const int Setup = 1;	// values not shown by the code
			public const int LevelUp = 2;
		}
	}
}
