namespace Stage
{
	/// <summary>
	/// ライブの定数定義
	/// </summary>
	public class LiveDefine
	{
		/// <summary>
		/// 演出Start判定を行う待機時間(ボタン表示までの最低待機時間)
		/// </summary>
		public const float WAIT_TIME_AFTER_VIEW_CREATE = 0.5f;

		/// <summary>
		/// Noteの最大個数
		/// </summary>
		public const int NUM_IMAGE_MAX = 10;

		/// <summary>
		/// チュートリアル用の譜面のScore-S閾値
		/// </summary>
		public const int TUTORIAL_SCORE_SRANK = 15000;

		/// <summary>
		/// サポーターのパラメーター補正値
		/// </summary>
		public const float SUPPORTER_PARAMETER_RATIO = 0.5f;

		/// <summary>
		/// サポーターMAX個数(フレンド+ランダム)
		/// </summary>
		public const int SUPPORTER_MAX_COUNT = 20;

		/// <summary>
		/// サポーターフレンドのMAX人数
		/// </summary>
		public const int SUPPORTER_FRIND_MAX_COUNT = 15;

		/// <summary>
		/// サポーターランダムのMAX人数
		/// </summary>
		public const int SUPPORTER_RANDOM_MAX_COUNT = 5;

		/// <summary>
		/// サポーター選出で連続して選ばれる確率
		/// </summary>
		public const int SUPPORTER_RELOAD_SUCCESSIVE_SELECT_RATE = 70;

		/// <summary>
		/// グレードポイントの基準値
		/// </summary>
		public const float GRADE_POINT_BASE = 10000f;

		/// <summary>
		/// グレードポイント算出で使うのパラメーター割合計算用
		/// </summary>
		public const float THOUSAND_RATIO_BASE = 0.001f;

		/// <summary>
		/// 属性ボーナス計算用
		/// </summary>
		public const float TYPE_MATCH_BONUS_RATIO = 1.2f;

		/// <summary>
		/// 属性ボーナスの加算パラマメーター（％）
		/// </summary>
		public const int TYPE_MATCH_BONUS_PERCENT = 30;

		/// <summary>
		/// ボーカルボーナスの加算パラマメーター（％）
		/// </summary>
		public const int VOCAL_MATCH_BONUS_PERCENT = 30;

		/// <summary>
		/// 報酬数の最大
		/// </summary>
		public const int MAX_REWARD_NUM = 8;

		/// <summary>
		/// ライブのタッチ判定で使う文字列
		/// </summary>
		public const string STR_TOUCH_NICE = "nice";
		public const string STR_TOUCH_GREAT = "great";
		public const string STR_TOUCH_PERFECT = "perfect";

		/// <summary>
		/// エフェクト名
		/// </summary>
		public const string STR_TOUCHEFECT_NAME = "Anime/Live/Common/pf_fl_liv_tap_03";
		public const string STR_TOUCHEFECT_LIGHT_NAME = "Anime/Live/Common/pf_fl_liv_tap_02";
		public const string STR_LONGEFECT_NAME = "Anime/Live/Common/pf_fl_liv_longTapStar_00";

		/// <summary>
		/// フリック用文字列
		/// </summary>
		public const string STR_FLICK_L = "_flick_L";
		public const string STR_FLICK_R = "_flick_R";

		/// <summary>
		/// Notesのライン名
		/// </summary>
		public const string STR_NOTESLINE = "note_line_{0}_{1:D2}";
		public const string STR_NOTESLINE_SMALL = "note_line_{0}_{1:D2}_small";

		/// <summary>
		/// ライブ2D素材情報
		/// </summary>
		public const string RESOURCE_PATH_LIVEUI = "Live/Atlas/LiveUI/LiveUI";
		public const string RESOURCE_PATH_LIVEUIADD = "Live/Atlas/LiveUIAdd/LiveUIAdd";
		public const string RESOURCE_PATH_LIVEUIADD_SMALL = "Live/Atlas/LiveUIAddSmallLine/LiveUIAddSmallLine";
		public const string RESOURCE_PATH_LIVEUI_WITHOUTNOTE = "Live/Atlas/LiveUIWithoutNote/LiveUIWithoutNote";
		/// <summary>
		/// Both placeholders use argument 0 with two-digit padding, so one number fills folder and
		/// file alike, e.g. 3 gives "Live/Atlas/NoteUI_03/NoteUI_03".
		/// </summary>
		public const string RESOURCE_PATH_LIVE_NOTE = "Live/Atlas/NoteUI_{0:D2}/NoteUI_{0:D2}";
		public const string RESOURCE_PATH_LIVE_NOTE_SMALL = "Live/Atlas/NoteUISmall_{0:D2}/NoteUISmall_{0:D2}";



		/// <summary>
		/// 音声のダウンロード名
		/// </summary>
		public const string STR_AUDIODOWNLOAD_CHARA = "v/chara_{0:D03}.acb";
		public const string STR_AUDIODOWNLOAD_CARD = "v/card_{0:D06}.acb";

		/// <summary>
		/// 2D/3Dを切り替えるとき使うアイコン名
		/// </summary>
		public const string QUALITY_3D_ICON_NAME = "icon_button_061";
		public const string QUALITY_2D_ICON_NAME = "icon_button_060";

		/// <summary>
		/// 2D/3Dを切り替えるとき使う文字列名
		/// </summary>
		public const string QUALITY_3D_NORMAL_TEXT_NAME = "text_button_034";
		public const string QUALITY_3D_LIGHT_TEXT_NAME = "text_button_035";

		public const string QUALITY_2D_NORMAL_TEXT_NAME = "text_button_032";
		public const string QUALITY_2D_LIGHT_TEXT_NAME = "text_button_033";

		/// <summary>
		/// ライブ/MV設定へ行くとき使うアイコン名
		/// </summary>
		public const string SETTING_LIVE_ICON_NAME = "icon_button_070";
		public const string SETTING_MV_ICON_NAME = "icon_button_082";

		/// <summary>
		/// ライブ/MV設定へ行くとき使う文字列名
		/// </summary>
		public const string SETTING_LIVE_TEXT_NAME = "text_button_014";
		public const string SETTING_MV_TEXT_NAME = "text_button_041";
		
		/// <summary>
		/// ゲージ
		/// </summary>
		public const string IMAGE_NORMAL_GAUGE_NAME = "gauge_hp_01";
		public const string IMAGE_DANGER_GAUGE_NAME = "gauge_hp_02";

		public const int NUM_DELAY_MAX = 50;
		
		/// <summary>
		/// 判定の基準となる危険ゲージ値
		/// </summary>
		public const float DANGER_GAUGE_RATIO = 0.25f;
		
		/// <summary>
		/// 箱寄せポイント最大値
		/// </summary>
		public const int MAX_HAKOYURE_VALUE = 240;
		public const int MAX_HAKOYURE_LEVEL = 999;
		public const int MAX_HAKOYURE_GAUGE_LEVEL = 500;
		/// <summary>
		/// CHANGE_HAKOYURE_GAUGE_UP_RATE, 210, is below MAX_HAKOYURE_VALUE, 240.
		/// </summary>
		public const int CHANGE_HAKOYURE_GAUGE_UP_RATE = 210;

		/// <summary>
		/// プリプロ最大値
		/// </summary>
		public const int PRP_DEVIDE_VALUE = 10000;

		/// <summary>
		/// 報酬数
		/// </summary>
		public const int PRP_REWARD_NUM = 2;

		/// <summary>
		/// 報酬数
		/// </summary>
		public const int USER_RANK_REWARD_NUM = 2;

		/// <summary>
		/// チュートリアル用のLiveID
		/// </summary>
		public const int TUTORIAL_LIVE_ID = 1;

		//チュートリアル用ゲストフレンドパラメータ
		public const StaticText.TextId STATIC_TUTORIAL_GUEST_NAME = StaticText.TextId.LiveSelect0047;//お祝い熊太郎
		public const int TUTORIAL_GUEST_RANK = 5;
		public const int TUTORIAL_GUEST_ADD_FRIEND_POINT = 10;
		public const int TUTORIAL_GUEST_CARD_ID = 300028;
		public const int TUTORIAL_GUEST_CARD_LEVEL = 45;
		public const int TUTORIAL_GUEST_CARD_STEP = 0;
		public const int TUTORIAL_GUEST_CARD_SKILL_LEVEL = 10;

		//チュートリアルで用意するカード数
		//16=3red+3greenお祝い熊太郎+3red6green後ろ対象化した数
		public const int TUTORIAL_FINISH_CARD_NUM = 16;

		/// <summary>
		/// チュートリアル練習曲のライフ
		/// </summary>
		public const int TUTORIAL_PRACTICE_LIVE_LIFE = 150;

		/// <summary>
		/// ライブスキル画像
		/// </summary>
		public const string LIVE_SKILL_IMAGENAME = "skill_{0:D2}_2";
		public const string LIVE_SKILL_BOOST_IMAGENAME = "skill_{0:D2}_3";

		/// <summary>
		/// ピニャ・コラーダ・ランダムライブID
		/// </summary>
		public const int PINYA_RANDOM_LIVE_ID_NORMAL = 9001;
		public const int PINYA_RANDOM_LIVE_ID_SP = 9002;
		/// <summary>
		/// ピニャ・コラーダ・ランダムの楽曲ID
		/// </summary>
		public const int PINYA_RANDOM_LIVE_MUSIC_ID = 90001;

		/// <summary>
		/// MasterPlusチケットのID
		/// </summary>
		public const int ID_MASTER_PLUS_TICKET = 40011;

		/// <summary>
		/// エラーコード
		/// </summary>
		public const int ERROR_CODE_PINYA_REQUEST_DISABLE = 1219;
		public const int ERROR_CODE_PINYA_REQUEST_LOT_NOT_FOUND = 1220;
		public const int ERROR_CODE_EVENT_CLOSE_PLAY_EVENT_LIVE = 10001;
		public const int ERROR_CODE_ATAPON_CLOSE = 11001;	// アタポンイベント期間終了
		public const int ERROR_CODE_ATAPON_LAST_TIME_OVER = 11004; //アタポンイベント最終日の時間越し
		public const int ERROR_CODE_MEDLEY_CLOSE = 13001;	// メドレーライブ期間終了
		public const int ERROR_CODE_MEDLEY_LAST_TIME_OVER = 13004; // メドレーライブ最終日の時間越し
		public const int ERROR_CODE_TOUR_CLOSE = 15001;	// ツアーライブ期間終了
		/// <summary>
		/// Both this and ERROR_CODE_NOT_ENOUGH_ITEM equal 2051, so a switch over server codes
		/// cannot hold both as separate case labels.
		/// </summary>
		public const int ERROR_CODE_NOT_ENOUGH_MONEY = 2051; // 所持ジェム数の不足（5084でチケット所有数エラーも共用と記載が残っています）
		public const int ERROR_CODE_NOT_ENOUGH_ITEM = 2051; // 所持ジェム数の不足（5084でチケット所有数エラーも共用と記載が残っています）
		
		/// <summary>
		/// Everything in the class is static or const, so creating an instance gives nothing extra.
		/// </summary>
		public LiveDefine ()
		{
		}

		/// <summary>
		/// 難易度の種類
		/// </summary>
		public enum eLiveDifficulty
		{
			None = 0,
			Debut,
			Regular,
			Pro,
			Master,
			MasterPlus,
			Max,
			/// <summary>
			/// MV is fixed at 999 so it stays outside the playable range and does not move when
			/// difficulties are added before Max.
			/// </summary>
			MV = 999,
			HARD = Pro,
			Invalid = None,
			MASTER_PLUS = MasterPlus,
		}

		/// <summary>
		/// Indexed by the integer value of eLiveDifficulty, so entry order must match the enum from
		/// None through MasterPlus; Max and MV have no entry and indexing with them goes out of
		/// range.
		/// </summary>
		public static eLiveDifficulty[] INT_TO_LIVE_DEFFICULTY = {
			eLiveDifficulty.None,
			eLiveDifficulty.Debut,
			eLiveDifficulty.Regular,
			eLiveDifficulty.Pro,
			eLiveDifficulty.Master,
			eLiveDifficulty.MasterPlus,
		};

		/// <summary>
		/// スコアの境界割合
		/// </summary>
		public static float[] LIVE_SCORE_BORDER = { 0.5f, 0.7f, 0.85f, 1.0f };

		/// <summary>
		/// リリースタイプ
		/// </summary>
		public enum eLiveReleaseType
		{
			Release = 1,
			ReleaseExceptSoundBooth = 2,
			ReleaseIndividualDownload = 3,
			ReleaseCommuOnly = 4,
			Debug = 8,
			Close = 9,
			MemberPiece,
			ON_LIVE_START = Release,
			BY_STORY = ReleaseCommuOnly,
		}

		/// <summary>
		/// MasterPlus用楽曲グループ
		/// </summary>
		public enum eMasterPlusGroup
		{
			None = 0,
			Group_A,
			Group_B,
			Group_C,
			MAX,
		}

		/// <summary>
		/// ノーツのスピード
		/// </summary>
		public enum eNoteSpped
		{
			/// <summary>
			/// Start and End bound the note speed setting to the range 1000 to 10000.
			/// </summary>
			Start = 1000,
			End = 10000,
		}

		/// <summary>
		/// アチーブの種類
		/// </summary>
		public enum eAchievementType
		{
			Score = 1,
			Combo,
			ClearNumber,
		}

		public static StaticText.TextId[] STATIC_STR_LIVE_ACHIEVEMENT = {
			StaticText.TextId.None,
			StaticText.TextId.LiveResult0054,
			StaticText.TextId.LiveResult0055,
			StaticText.TextId.LiveResult0056,
			StaticText.TextId.LiveResult0057,
		};

		/// <summary>
		/// Indexed by difficulty value like INT_TO_LIVE_DEFFICULTY: index 0 is None and index 5 is
		/// MasterPlus. Adding a difficulty needs a new entry here at the same position.
		/// </summary>
		public static StaticText.TextId[] STATIC_STR_LIVE_DIFFICULTY = {
			StaticText.TextId.None,
			StaticText.TextId.Common0058,
			StaticText.TextId.Common0059,
			StaticText.TextId.Common0060,
			StaticText.TextId.Common0061,
			StaticText.TextId.Common0155,
		};

		/// <summary>
		/// ライブイベントボーナスタイプ
		/// </summary>
		public enum eLiveEventBonusType
		{
			None = 0,
			Vocal,
			Dance,
			Visual,
		}

		/// <summary>
		/// 楽曲名文字色
		/// </summary>
		public static string[] MUSIC_NAME_STR = {
			"none",
			"[FF0063]{0}[-]",
			"[006BFF]{0}[-]",
			"[FFA907]{0}[-]",
			"[2D2D2D]{0}[-]",
		};

		//Debutから順にインデックスに対応。
		public static int[] MEDLEY_MUSIC_NAME_INDEX = {
			0,
			47,
			48,
			49,
			50,
		};

		/// <summary>
		/// ライブセレクトフィルタータイプ
		/// </summary>
		public enum eLiveSelectFliterType
		{
			AllType = 0,
			CuteType,
			CoolType,
			PassionType,
			NotClear,
			NotScoreS,
			NotComboS,
			NotClearS,
			All,
			TourTrendMusic,
		}

		/// <summary>
		/// ライブ公開済/開催済
		/// </summary>
		public enum eLiveStatus
		{
			Close = 0,
			Open,
			Clear,
			NONE = Close,
		}

		/// <summary>
		/// ソートタイプ
		/// </summary>
		public enum eLiveSelectSortType
		{
			Default = 0,
			SongName,
			SongLv,
			HighScore,
			NoteNumber,
			ClearNumber,
			RecentPlay,
		}

		/// <summary>
		/// ライブ演出再生可能ステータス
		/// </summary>
		public enum eLivePlayableStatus
		{
			Normal = 0,
			MasterPlusOnly,
			All,
			HideMaster,	// guess: no number in the code; after All
			NoPlus = Normal,
		}

		/// <summary>
		/// join/createAPI通信失敗フロー向け
		/// </summary>
		public enum eLiveErrorApiState
		{
			None = 0,
			Start,
			End,
			MedleyNext,
			MedleyStart,
			MedleySetUnit,
			MedleyBreak,
			MedleyEnd,
			MedleyLiveLot,
			RehearsalStart,
			RehearsalEnd,
			PartyNodeReset,
			PartyMatchingExec,
			PartyPlayingCheck,
			PartyResult,
			PartyEndCheck,
			PartyEnd,
			PartyRedisNoData,
			/// <summary>
			/// These values are fixed at 21 to 24 rather than following on from PartyRedisNoData
			/// (17), so 18 to 20 are unused. New members before TourStart would shift only the
			/// earlier values.
			/// </summary>
			TourStart = 21,
			TourBreak = 22,
			TourEnd = 23,
			PinyaRandomLot = 24,
		}
		
		//NODEのjoin/createAPI通信失敗フロー向け
		public enum eLiveNodeErrorApiState
		{
			None = 0,
			PartyWaitPhpConnect,	//join notice失敗フローでphpから返事があった
			PartyGetMatchingInfo, 	//createNotice or joinNotice失敗後に再通信
			PartyReturnChat,		//create or join後にchatを返してほしい時
			PartyReturnLive, 		//create or join後にliveを返してほしい時
			PartyReturnLiveResult,	//create or join後にライブ結果を返してほしい時
		}

		/// <summary>
		/// These static fields can be assigned, so any code that writes to them changes them for
		/// every user of the class.
		/// </summary>
		public static UnityEngine.Vector3 vectorZero = new UnityEngine.Vector3(0.0f, 0.0f, 0.0f);
		public static UnityEngine.Vector3 vectorOne = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
		/// <summary>
		/// Its z is 0. A position this far off lies outside any normal camera view, so objects
		/// placed here are hidden without being disabled.
		/// </summary>
		public static UnityEngine.Vector3 outOfMonitor = new UnityEngine.Vector3(9999.0f, 9999.0f);

		/// <summary>
		/// セレクトシーンのフィルタータイプ
		/// </summary>
		public enum ePinyaRandomSelectFilterType
		{
			Cute = 0,
			Cool,
			Passion,
			AllType,
			/// <summary>
			/// SizeMax counts the filters before it (4) and is meant for array sizes and loops, so
			/// it must stay last.
			/// </summary>
			SizeMax,
		}
		
		/// <summary>
		/// セレクトシーンのフィルタータイプ格納フラグ
		/// </summary>
		public enum ePinyaRandomSelectFilterTypeFlag
		{
			Cute = 1 << 0,
			Cool = 1 << 1,
			Passion = 1 << 2,
			AllType = 1 << 3,
			/// <summary>
			/// Combines the four single-bit flags into 0b1111 = 15. A new filter flag must take the
			/// next free bit and be added here, or All will not cover it.
			/// </summary>
			All = Cute | Cool | Passion | AllType,
		}
		
		/// <summary>
		/// 報酬演出の表示ランク
		/// </summary>
		public enum eRewardRank
		{
			None,
			C,
			B,
			A,
			S,
			MAX,
		}

		public enum eLiveDataSpType
		{
			Normal = 0,
			/// <summary>
			/// Sp is 10 rather than 1, so code that reads the raw value relies on 0 and 10 only.
			/// </summary>
			Sp = 10,
		};

		public enum eSoundType
		{
			None = 0,
			Solo,
			Another,
		};

		public enum eParameterSortType
		{
			/// <summary>
			/// None is -1 so that TotalParameter starts at 0 and the real sort keys can be used as
			/// zero-based indices.
			/// </summary>
			None = -1,
			TotalParameter = 0,
			Vocal,
			Dance,
			Visual,
			Hp,
		};

		public enum eAttributeSortType
		{
			/// <summary>
			/// None is -1 so that Cute starts at 0 and the attributes can be used as zero-based
			/// indices.
			/// </summary>
			None = -1,
			Cute = 0,
			Cool,
			Passion,
			NoSetting,
		};
		/// <summary>
		/// Maps a slot order to character positions. Each value 0 to 4 appears exactly once, so the
		/// five positions stay a permutation; a duplicate would put two characters in one position.
		/// </summary>
		public static int[] NUM_CHARACTER_POSITION = { 2, 1, 3, 0, 4 };

		/// <summary>
		/// ユニットの人数 (GameDefine.UNIT_MEMBER_NUM)
		/// </summary>
		public const int UNIT_MAX_MEMBERS = GameDefine.UNIT_MEMBER_NUM;

		/// <summary>
		/// 属性ごとの人数の配列の添字 (arrays of 5 indexed by the attribute value)
		/// </summary>
		public enum eAttributeIndex
		{
			CUTE = 1,
			COOL = 2,
			PASSION = 3,
		}

		/// <summary>
		/// Live詳細のstatus (LoadTask: 1 open, 2 cleared)
		/// </summary>
		public static class eClearState
		{
			public const int NotPlay = 0;	// 未解放
			public const int NotClear = 1;	// 解放済み・未クリア
		}

		/// <summary>
		/// アチーブメント報酬のランク
		/// </summary>
		public static class eClearType
		{
			public const int S = 4;	// eRewardRank.S
		}

		/// <summary>
		/// 難易度
		/// </summary>
		public enum eDifficulty
		{
			MasterPlus = 5,	// eLiveDifficulty.MasterPlus
		}

		/// <summary>
		/// 楽曲のイベント種別
		/// </summary>
		public enum eEventType
		{
			NONE = 0,
		}

		/// <summary>
		/// サーバーのフラグ (is_new, is_rare_drop)
		/// </summary>
		public enum eFlag
		{
			On = 1,
		}

		/// <summary>
		/// 楽曲データの再生可否
		/// </summary>
		public enum eLiveDataPlayableStatus
		{
			DATA_LOST = (int)eLivePlayableStatus.HideMaster + 1,	// guess: no number in the code; a status no other one uses
		}

		/// <summary>
		/// Live詳細のstatus (LoadTask: 0 locked, 1 open, 2 cleared)
		/// </summary>
		public static class eLiveDetailStatus
		{
			public const int Lock = 0;
			public const int Playable = 1;
			public const int Clear = 2;
			public const int Unlocked = 1;
			public const int Cleared = 2;
		}

		/// <summary>
		/// Live詳細のstatus (LoadTask: 0 locked, 1 open, 2 cleared)
		/// </summary>
		public enum eLiveDifficultyStatus
		{
			LOCK = 0,
			NEW = 1,
			CLEAR = 2,
		}

		/// <summary>
		/// 楽曲のイベント種別
		/// </summary>
		public static class eLiveEventType
		{
			public const int Normal = 0;
			public const int Marathon = 1;	// EventDefine.eEventType.Atapon
		}

		/// <summary>
		/// WorkCardData.CardData.GetParam の添字 (0 life, 1 vocal, 2 dance, 3 visual)
		/// </summary>
		public enum eLiveParameterType
		{
			HP = 0,
			VOCAL = 1,
			STEP = 2,	// ダンス
			VISUAL = 3,
		}

		/// <summary>
		/// ライブ進行 (of the type LocalData.LivePlayData.step): None is left when no live is in progress
		/// </summary>
		public static class eLivePlayStep
		{
			public const LocalData.LivePlayData.eStep LIVE_STARTSTEP_END = LocalData.LivePlayData.eStep.None;
		}

		/// <summary>
		/// リザルト種別
		/// </summary>
		public enum eLiveResultType
		{
			PartyWin = 4,	// TempData.LiveResultTempData.eResultType.Party
		}

		/// <summary>
		/// 楽曲タイプ (the values of GameDefine.eAttributeType)
		/// </summary>
		public static class eLiveType
		{
			public const int Cute = 1;
			public const int Cool = 2;
			public const int Passion = 3;
			public const int All = 4;
		}

		/// <summary>
		/// メドレー終了時のクライアント状態
		/// </summary>
		public enum eMedleyClientState
		{
			None = 0,
			APIError = 1,
		}

		/// <summary>
		/// メドレーアンコール
		/// </summary>
		public enum eMedleyEncore
		{
			None = 0,
		}

		/// <summary>
		/// メドレーアンコール種別 (TempData.LiveTempData.eEncoreType, then TimeUp)
		/// </summary>
		public enum eMedleyEncoreType
		{
			None = 0,
			Normal = 1,
			Special = 2,
			TimeUp = 3,	// value not shown by the code
		}

		/// <summary>
		/// メドレーの進行
		/// </summary>
		public enum eMedleyStep
		{
			EncoreSelect = 4,	// TempData.LiveTempData.eMedleyStep.EncoreLive
		}

		/// <summary>
		/// 楽曲の解放条件 (open_category; 0 when a detail has no master row, WorkLiveDetailData)
		/// </summary>
		public enum eOpenCategory
		{
			NONE = 0,
			ALWAYS,	// guess: no number in the code for this and the ones below; in order
			FINISH_STORY,
			CLEAR_LIVE,
			PRODUCER_LEVEL,
			PRODUCER_RANK,
		}

		/// <summary>
		/// 報酬種別
		/// </summary>
		public enum eRewardType
		{
			SCORE = 1,	// eAchievementType.Score
			COMBO = 2,
			CLEAR = 3,
			Card = 6,	// GameDefine.eRewardType.Card
		}

		/// <summary>
		/// サウンドブースの解放条件
		/// </summary>
		public enum eUnlockCondition
		{
			Cost = 6,	// guess: no number in the code; after eOpenCategory's values
		}
	}
}
