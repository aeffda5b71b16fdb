using UnityEngine;

namespace Stage
{
	public class GameDefine
	{
		// 画面解像度
		public const int BASE_SCREEN_WIDTH = 960;
		/// <summary>
		/// 960/2 = 480; BASE_SCREEN_HEIGHT_HALF is 640/2 = 320.
		/// </summary>
		public const int BASE_SCREEN_WIDTH_HALF = BASE_SCREEN_WIDTH/2;
		
		public const int BASE_SCREEN_HEIGHT = 640;
		public const int BASE_SCREEN_HEIGHT_HALF = BASE_SCREEN_HEIGHT/2;

		/// <summary>
		/// The render width is 180 wider than the base width at the same 640 height.
		/// </summary>
		public const int RENDER_SCREEN_WIDTH = 1140;
		public const int RENDER_SCREEN_HEIGHT = 640;
		
		//---------------- Flag ---------------------
		public static bool MASTER_PLUS_ENABLE = false;
		public static bool PRODUCER_RANK_SSS_ENABLE = false;
		// プロデューサーカード
		public static bool NAME_CARD_CAPTURE_ENABLE = false;
		public static bool GACHA_RATE_ENABLE = false;
		public static bool GUEST_SELECT_RELOAD_ENABLE = false;
		public static bool LIVE_SORT_ADD_ENABLE = false;
		public static bool UNIT_ADD_ENABLE = false;

		// ショップの着せ替え項目を非表示化
		public static bool DRESS_SHOP_ENABLE = false;
		//------------------------------------------

		public enum ePotentialType
		{
			Vocal,
			Dance,
			Visual,
			Life,

			/// <summary>
			/// Max equals 4 here because Vocal starts at 0.
			/// </summary>
			Max,
		};

		public enum eCardCommentType{
			Home = 1,
			Room,
			HeartUp,
			HeartMax,
			Profile,
			Live,
			Evolution,

			Max,
		};

		public enum eNaviCommentType{
			Title = 1,
			Event,
			Campaign,
			Navigate,
			Room,
			Info,
			Rank_Up,

			Max,
		};

		public enum eLeaderSkillTargetParam{
			Vocal = 1,
			Visual,
			Dance,
			AllParam,
			Hp,
			SkillProbability,
			Score,
			Cute,
			Cool,
			Passion,
			
			Max
		};
		
		public enum eLeaderSkillType{
			NoCondition = 1,
			ChangeElement_NextToLeader = 10,
			ChangeElement_AllMember = 12,
			ParamUp = 20,
			Boost = ParamUp,
			lv3 = ChangeElement_NextToLeader,
			lv6 = ChangeElement_AllMember,
		};
		
		public enum eLeaderSkillDisplay{
			Normal = 0,
			Special = 1,
		};
		
		public enum eAttributeType{
			Cute = 1,
			Cool = 2,
			Passion ,

			/// <summary>
			/// All and Max come after Passion, so they never count as real attributes.
			/// </summary>
			All,
			Max,
			SMILE = Cute,
			ATTRIBUTE_MIX = All,
			COOL = Cool,
			ALL = All,
			CUTE = Cute,
			PASSION = Passion,
		};

		public enum eScoreRank
		{
			None=0,
			Rank_C,		// SSS未満
			Rank_B,		// SSS未満
			Rank_A,		// SSS未満
			Rank_S,		// SSS未満
			/// <summary>
			/// Max is used as the SSS rank itself, one step past Rank_S, and not only as a count.
			/// </summary>
			Max			// SSS
		};

		public enum eUnitMember{
			Center=0,
			Sub1,
			Sub2,
			Sub3,
			Sub4,
			Max,
		};

		/// <summary>
		/// 5, which is Center plus Sub1 to Sub4; the WITHSUPPORTER value adds one slot, giving 6.
		/// </summary>
		public const int UNIT_MEMBER_NUM = (int)eUnitMember.Max;
		public const int UNIT_MEMBER_NUM_WITHSUPPORTER = (int)eUnitMember.Max+1;
		
		// ビデオ広告リワード
		public enum eRewardType {
			None = 0,				/* 報酬なし */
			Money = 1,				/* おサイフ */
			FriendPoint,			/* フレポ */
			ChargeJewel,			/* 豪華ジュエル */
			FreeJewel,				/* カンタンジュエル */
			Item,					/* アイテム */
			Card,					/* カード */
			RoomItem,				/* ルームアイテム */
			LiveDetail,				/* 楽曲情報 */
			Community,				/* コミュニティ */
			LiveData,				/* ライブ情報 */
			Emblem,					/* あらくれエンブレム */
			EmblemRanking,			/* もっとあらくれエンブレム */
			/// <summary>
			/// This value is set to 14 explicitly, so 13 is skipped after EmblemRanking.
			/// </summary>
			FreeJewelOnly = 14,		/* カンタンジュエル化かんたんジュエルのみ */

			UserLevel = 101,		/* プロデューサーランク */
			PanelMisssion = 102,	/* 開拓ミッション */
			PanelComplete = 103,	/* ミッションコンプリート */
			Prp = 104,				/* PRP*/
			ProducerRank = 105,     /* プロデューサーランク */

			MusicVideo = 1001,		/* MV動画 */

			/// <summary>
			/// Max follows MusicVideo, so its value is 1002 and it does not count the entries.
			/// </summary>
			Max,
			STORY_MEMORY = Community,	/* ストーリー (ApiDefine.RewardType.STORY) */
		}

		public static int CARD_MAX = 100;			//* カード所持上限 */
		public static int CARD_EXPAND_JEWEL = 10;	//* カード間借り拡張に必要なジュエル数 */
		public static int CARD_EXPAND_COUNT = 1;		//* カード拡張増加量 */

		public static int CONTINUE_JEWEL_NUM = 100;				//* コンティニューに必要なジュエル数 */
		
		public static int STAMINA_RECOVERY_JEWEL = 100;				//* スタミナ振り分けに必要なジュエル数 */
		/// <summary>
		/// Game-defined number used when stamina is distributed for jewels; tune it together with
		/// STAMINA_RECOVERY_JEWEL.
		/// </summary>
		public static int STAMINA_RECOVERY_TIME = 500;				//* スタミナを振り分ける値（XXJewel> XXTime) */
		
		public static int ROOM_SPEED_UP_JEWEL = 100;				//* 資金稼ぎの時短に必要なジュエル数 */
		public static int ROOM_SPEED_UP_TIME = 60;					//* 資金稼ぎを時短する時間(XXminute) */
				
		public static int ROOM_STOREHOUSE_MAX = 100;				//* 倉庫の所持上限値を拡張に必要なジュエル数 */
		public static int ROOM_EXPAND_JEWEL = 25;					//* ルーム倉庫拡張に必要なジュエル数 */
		public static int ROOM_EXPAND_COUNT = 25;					//* ルーム拡張増加量 */

		public static int PRODUCER_RANK_SSS_PRP_CONDITION = 1000;	//* SSS で必要なPRP*/
		public static int PRODUCER_RANK_SSS_RANK_CONDITION = 8;		// プロデューサーランクSSSの最低レベル条件

		public static int USER_FRIEND_POINT_MAX			= 10000;	/* フレンドポイント所持上限 */

		public enum eItemCategory{
			None = 0,
			Heal = 1,
			Lesson = 2,
			Ticket = 3,
			Lesson_Ticket = 4,
			Event = 5,
			Rehearsal_Ticket = 6,
			Give_Present = 7,	// 採取地アイテム
			Sc_Ticket = 8,		// 衣装生成券
			Lottery_Ticket = 9,	// くじ引き券
			CARD,
		}

		public enum eItemEffectType{
			Stamina_Plus_Value = 1,
			Stamina_Plus_Rate = 2,
			Exp_Plus = 3,
			Skill_Lv_Up = 4,
			Shinaido_Up = 5,
			Story_Open = 6,
			Only_Today = 7,
			Skill_Lv_Up2 = 8,	/* 狙い澄ましたSSレッスン券専用（総合レッスン用） */
			Stamina_Plus_Absolute = Stamina_Plus_Value,
			Stamina_Plus_Percent = Stamina_Plus_Rate,
		}
		
		public enum eSkillType{
			Perfect_Score = 1,

			Great_Score = 2,

			Nice_Score = 3,

			Combo_Score = 4,

			Great_To_Perfect = 5,

			Nice_To_Perfect = 6,

			Bad_To_Perfect = 7,
			
			Miss_To_Perfect = 8,
			
			Combo_Support_Nice = 9,
			
			Combo_Support_Bad = 10,
			
			Combo_Support_Miss = 11,
			
			Life_Guard = 12,

			Life_Recovery = 13,

			Sacrifice = 14,

			Perfect_Ellegant = 15,

			Miming = 16,
			
			Perfect_Heal = 17,

			Great_Heal = 18,
			
			Nice_Heal = 19,

			Skill_Boost = 20,

			Deep_Cute = 21,
			
			Deep_Cool = 22,

			Deep_Passion = 23,

			All_Round = 24,

			Max,
			EventMember,
			Combo_Heal,
			Easy_Combo_Nice = Combo_Support_Nice,
			Easy_Combo_Bad = Combo_Support_Bad,
			Easy_Combo_Miss = Combo_Support_Miss,
		};

		public const int NAVI_CARD_ID = 0;
		public const int CARD_NONE_ID = 0;	// 何でも良い場合などに使います
		public const int CHARA_NONE_ID = 0;
		public const int CHARA_INVALID_ID = -1; // ON_MEMORIAL_ADDが立っているキャラクターIDに指定する 7054

		/// <summary>
		/// This reads the SSRare value, which is 4, not Max, so the count covers Normal to SSRare.
		/// </summary>
		public const int RARITY_SIMPLE_NUM = (int)eCardRaritySimple.SSRare;
		public enum eCardRaritySimple
		{
			Normal = 1,
			Rare,
			SRare,
			SSRare,
			Max,
			R = Normal,
			SR = Rare,
			SSR = SRare,
			UR = SSRare,
		};
		
		/// <summary>
		/// 9, which is Max; because Normal starts at 1, this is one more than the eight real
		/// rarities.
		/// </summary>
		public const int RARITY_NUM = (int)eCardRarity.Max;
		public enum eCardRarity
		{
			Normal = 1,
			Normal_Plus,
			Rare,
			Rare_Plus,
			SRare,
			SRare_Plus,
			SSRare,
			SSRare_Plus,
			Max,	// For Card Level Limit
			
			/// <summary>
			/// SSRare_Plus (8), the highest real rarity.
			/// </summary>
			Max_Rare = Max-1,	// For Story
		}

		public const int RARITY_NONE = 0;

		public enum eCardParam{
			None = -1,
			Hp = 0,
			Vocal,
			Dance,
			Visual,
			Max,
		};

		/// <summary>
		/// Written as a literal; it matches eCardParam.Max (4) only while Hp starts at 0.
		/// </summary>
		public const int CARD_PARAM_NUM = 4;

		public enum eSkillTriggerType{
			Hp = 1,
			AttributeType = 2,
			CenterMemberAttribute,
			MemberAttribute,
		};

		/// <summary>
		/// Equal to Passion (3), because Cute starts at 1; All and Max are left out of the count.
		/// </summary>
		public const int ATTRIBUTE_NUM = (int)eAttributeType.Passion;

		public const int STAR_LESSEN_NONE = 0;

		public const int DRESS_DONTSET_ID = 0;	// 自動着せ替え
		public const int DRESS_DEFAULT_ID = 1;	// デフォルトドレス
		public const int DRESS_SSR_ID = 100;	// SSR着せ替え
		/// <summary>
		/// Kept well apart from DRESS_SSR_ID, so unit dress IDs do not collide with the small IDs.
		/// </summary>
		public const int DRESS_UNIT_ID = 7000000;	// ユニット着せ替え
		
		public const int UNIT_MAX = 18;
		public const int UNIT_OLD_MAX = 9;
		
		public const int FAVORITE_UNIT_MAX = 2;
		public const int SUPPORTER_NUM = 10;		// サポーターの数
		
		public const int CARD_LIMIT_NUM = 20;	// ライブに出場させれらるカードの最大数
		
		public const int MAX_SKILL_LEVEL = 10;		// スキルのレベルの最大値
		public const int MIN_SKILL_LEVEL = 1;		// スキルのレベルの最小値
		
		public const int MIN_STEP = 0;			// カードの段階の最小値
		
		public const int LEVELUP_STAMINA_OVERFLOW_LEVEL = 10;	// LvUpしたときにスタミナオーバーフローさせるレベル
		
		public const int USER_MONEY_MAX = 9999999;	// 所持金の最大値

		/// <summary>
		/// Multiplier applied to the bonus when the idol's attribute matches, for example 10
		/// becomes 12.
		/// </summary>
		public const float SKIL_UP_BONUS_ATTRIBUTE = 1.2f;		// レベルアップ時のスキルLVUPボーナスのアイドル属性の場合

		public const int SOUND_DEFAULT_LEVEL = 7;	// 音量調整初期値
		
		public const int NOT_DELETE_SOLO_SONG_NUMBER = 10;	// ソロ楽曲の削除確認メッセージを出す最大数
		
		public const float LONG_TAP_SEC = 0.3f;	// 実行基準とする長押し秒数
		public const int BLINK_FRAME = 60;	// albumMissionBadgeの点滅開始する指触れ無しフレーム

		public const int ONETIME_STORY_ID_ADD_ROOM_2ND =	2;	/* ルーム2区画目追加のストーリーID */
		public enum eCommentInsertType {
			None = 0,
			Producer_Name = 100,			/* 自分のプロデューサー名 */
			Room_Item_Effect_Value_1 = 110,	/* 自分が受け持っているたルームアイテムの性能:（消費時短） */
			Room_Item_Effect_Value_2 = 120,	/* 自分が受け持っているたルームアイテムの性能:（所持金増加率） */
			Room_Item_Effect_Value_3 = 130,	/* 自分が受け持っているたルームアイテムの性能:（友資率） */
		};

		/// <summary>
		/// This is a level cap, separate from the SSS rank conditions held in
		/// PRODUCER_RANK_SSS_RANK_CONDITION and PRODUCER_RANK_SSS_PRP_CONDITION.
		/// </summary>
		public const int PRODUCER_RANK_SSS = 100;					/* 実使用しているレベルが100まで*/

		public enum eFlashTypeFukidashiBalloon
		{
			Num = 0,				// 数字
			New = 1,				// 「新」
			NewReverse = 2,			// 「新」反転
		};
		
		// 画面のフレームレートをDeviceに合わせて自動変更
		public const int NORMAL_FRAME_RATE = 30;
		public const int MAX_FRAME_RATE = 60;

		// アセットサーバーのドメイン
		public const string _applicationServerUrl = "app.server.example/";
		/// <summary>
		/// The HTTPS application host is the same as the plain one; only the resource server has a
		/// separate secure host.
		/// </summary>
		public const string _applicationServerUrlHttps = "app.server.example/";
		public const string _resourceServerUrl = "assets.server.example/";
		public const string _resourceServerUrlHttps = "assets-secure.server.example/";

		// アセットリソースフォルダとサウンドパスの定義
		public const string _currentAppliversion = "2.7.0";
		/// <summary>
		/// Resource version used as the default, held as a string.
		/// </summary>
		public const string _defaultResourceVersionName = "10022900";
		public const string _assetBundleFolder = "AssetBundles/";
		public const string _soundFolder = "Sound/";
		public const string _movieFolder = "Movie/";

		// オープニングムービー配置場所
		public const string OP_MOVIE_FOLDER_PATH = "/m";
		public const string OP_MOVIE_FILE = "Opening.mp4";

		/// <summary>
		/// イベントデッキ種別
		/// </summary>
		public static class DeckType
		{
			public const int Party = 4;	// パーティーのユニット数 (LoadTask passes 4)
		}

		/// <summary>
		/// イベント種別 (the values of EventDefine.eEventType)
		/// </summary>
		public static class EventType
		{
			public const int ATAPON = 1;
			public const int CARAVAN = 2;
			public const int MEDLEY = 3;
			public const int PARTY = 4;
			public const int TOUR = 5;
		}

		/// <summary>
		/// 通信結果の解析
		/// </summary>
		public enum RESULT_API_PARSE
		{
			OK = 1,	// Parse returns 1 on success
		}

		/// <summary>
		/// カード一覧の種別
		/// </summary>
		public enum eCardListType
		{
			Edit_thumb = 1,	// MemberListManager.eListType.Edit
		}

		public enum eCommU
		{
			MaxNum = 5,	// ユニットの枠数
		}

		public enum eDeckFavoriteId
		{
			Favorite01 = 1,	// お気に入りユニットは1から
			MaxNum = 3,	// Favorite01 + FAVORITE_UNIT_MAX
		}

		/// <summary>
		/// 楽曲のイベント種別 (0: 通常; the event values of EventDefine.eEventType)
		/// </summary>
		public static class eEventType
		{
			public const int Normal = 0;
			public const int Event = 1;
			public const int ATAPON_POINT_EVENT = 1;
			public const int Tour = 5;
		}

		/// <summary>
		/// 並び替えで表示するパラメーター (order of the sort buttons; values not shown by the code)
		/// </summary>
		public enum eFilterStatus
		{
			LEVEL,
			PARAM1,
			PARAM2,
			PARAM3,
			PARAM4,
			LOVE,
			TOTAL_PARAM,
			EXP,
		}

		/// <summary>
		/// ガチャ詳細種別 (values not shown by the code)
		/// </summary>
		public static class eGACHA_TYPE_DETAIL
		{
			public const int SINGLE = 1;
			public const int SCPU_01 = 2;
			public const int SCPU_02 = 3;
		}

		/// <summary>
		/// ガチャ種別: gacha_data.type, whose values GachaSelect2, GachaSelectConfirmPopup and
		/// GachaCategoryButton show: 3 the jewel (premium) draw, 1 the friend-point (free) draw, 2 the
		/// ticket (item) draw
		/// </summary>
		public static class eGACHA_TYPE_MAIN
		{
			public const int GACHA = 3;
			public const int PRESENT = 1;
			public const int ITEM = 2;
		}

		/// <summary>
		/// SSR演出の種別 (values not shown by the code)
		/// </summary>
		public static class eGachaEffectType
		{
			public const int SSR2 = 2;
			public const int SSR3 = 3;
		}

		/// <summary>
		/// 無料ガチャ (value not shown by the code)
		/// </summary>
		public static class eGachaType
		{
			public const int FREE = 1;
		}

		/// <summary>
		/// 難易度 (the values of LiveDefine.eLiveDifficulty)
		/// </summary>
		public enum eLiveDifficultyType
		{
			DEBUT = 1,
			REGULAR,
			PRO,
			MASTER,
			MASTERPLUS,
		}

		/// <summary>
		/// ポテンシャル (the order of ePotentialType)
		/// </summary>
		public enum eMasterCardPotentialUpType
		{
			Vocal = 0,
			Dance,
			Visual,
			Life,
			Num,
		}

		/// <summary>
		/// レッスン用アイテムの効果
		/// </summary>
		public enum eMasterLevelUpEffect
		{
			GROWTH = 3,	// eItemEffectType.Exp_Plus
			SKILL = 4,	// eItemEffectType.Skill_Lv_Up
		}

		/// <summary>
		/// メドレーの進行
		/// </summary>
		public static class eMedleyStep
		{
			public const int Encore = 4;	// TempData.LiveTempData.eMedleyStep.EncoreLive
		}

		/// <summary>
		/// 楽曲タイプ
		/// </summary>
		public enum eMusicType
		{
			ALL = 4,	// eAttributeType.All
		}

		/// <summary>
		/// カードアイコンに出すステータス (the values of CardIcon.eCardText)
		/// </summary>
		public enum eParameterType
		{
			LEVEL = 1,	// CardIcon.eCardText.LV
			LOVE = 2,	// DEARNESS
			PARAM1 = 4,	// HP
			PARAM2 = 5,	// VOCAL
			PARAM3 = 6,	// DANCE
			PARAM4 = 7,	// VISUAL
			TOTAL_PARAM = 8,	// TOTAL
			EXP = 9,	// EXP
			LEVEL_MAX_FLAG = 101,	// LV_MAX
			LOVE_MAX_FLAG = 102,	// DEARNESS_MAX
		}

		/// <summary>
		/// ライブの再生モード (values not shown by the code)
		/// </summary>
		public enum ePlayMode
		{
			Live2d,
			Video,
			MV,
		}

		/// <summary>
		/// レアリティ (values of eCardRarity; BR as Rare is not shown by the code)
		/// </summary>
		public enum eRarity
		{
			BR = 3,	// eCardRarity.Rare
			SR = 5,	// eCardRarity.SRare
		}

		/// <summary>
		/// 楽曲の解放種別 (open_category): the gallery's sound booth marks a song unlocked by cost
		/// as the room's sound booth does (LiveDefine.eUnlockCondition.Cost)
		/// </summary>
		public static class eReleaseType
		{
			public const int LIVE_PLAYABLE = (int)LiveDefine.eUnlockCondition.Cost;
		}

		/// <summary>
		/// 並び順
		/// </summary>
		public enum eSortOrder
		{
			Increment = 1,	// MemberListManager.eOrderType.Asc
			Deferment = 2,	// Desc
			ASC = Increment,
			DESC = Deferment,
		}

		/// <summary>
		/// 並び替えポップアップの種別
		/// </summary>
		public enum eSortType
		{
			CenterChange = 1,	// MemberPopupSort.eSortType.Edit
		}

		/// <summary>
		/// ストーリー詳細種別 (the values of StoryDefine.DETAIL_TYPE)
		/// </summary>
		public enum eStoryType
		{
			Memorial = 3,	// StoryDefine.DETAIL_TYPE.MEMORIAL
			Event_Ataja = 11,	// ATAPON
			Event_Medley = 12,	// MEDLEY
			Event_Tour = 13,	// TOUR
		}

		/// <summary>
		/// おすすめレッスンで選ぶ人数
		/// </summary>
		public enum eTrainingUnit
		{
			MaxNum = 10,	// value not shown by the code
		}
	}
}
