using CodeStage.AntiCheat.ObscuredTypes;


namespace Stage 
{
	public static class StoryDefine 
	{
		public const int REWARD_MAX_NUM = 3;

		/// <summary>
		/// カテゴリ.
		/// </summary>
		public enum CATEGORY
		{
			NONE = 0,
			MAIN,			// メインストーリー
			CHARA,			// キャラクターストーリー
			EVENT,			// イベントストーリー
			EXTRA,			// おまけストーリー
		}

		public enum DETAIL_TYPE
		{
			NONE = 0,
			STORY,		// スタプロストーリー
			EPISODE,	// エピソード
			MEMORIAL,	// 思い出
			EXTRA,		// おまけシナリオ
			/// <summary>
			/// The explicit 11 leaves 5 to 10 unused. MEDLEY is 12 and TOUR is 13.
			/// </summary>
			ATAPON = 11,	// アタポンストーリー
			MEDLEY,		// メドレーストーリー
			TOUR,		// ツアーストーリー
			DISPOSABLE = 14,	// guess: no number in the code; after TOUR
			MAIN = STORY,		// the main story (スタプロストーリー)
			EVENT_NORAML = 15,	// guess: no number in the code; after DISPOSABLE
		}

		#region アタポンストーリー用
		/// <summary>
		/// These have the same values as the medley and tour enums but are distinct types, so none
		/// converts implicitly to another.
		/// </summary>
		public enum ATAPON_STORY_TYPE
		{
			Normal		= 0,
			Prologue	,
			Epilogue	,
		}
		#endregion

		#region メドレーストーリー用
		public enum MEDLEY_STORY_TYPE
		{
			Normal		= 0,
			Prologue	,
			Epilogue	,
		}
		#endregion
		
		#region ツアーストーリー用
		public enum TOUR_STORY_TYPE
		{
			Normal		= 0,
			Prologue	,
			Epilogue	,
		}
		#endregion

		/// <summary>
		/// ストーリーの状態.
		/// </summary>
		public enum STATUS
		{
			NONE = 0,
			VISIBLE,	// 表示
			OPEN,		// 再生可能
			FINISH,		// 再生済み
			INVALID,	// 未解放(現在は起こりえませんが設定しておきます)
			LOCK,
		}

		/// <summary>
		/// キャラタイプ.
		/// </summary>
		public enum CHARA_TYPE
		{
			NONE = 0,
			CUTE,
			COOL,
			PASSION,
			OTHER,
		}
		
		//表示対象に追加するかのフラグ.
		public enum ONETIME_STORY_NOTICE_TYPE
		{
			None=0,			//なし.
			Notice,			//表示する.
			NoticeFree,		//表示するがフリー扱い.
		};

		public enum SYLLABARY_GROUP
		{
			/// <summary>
			/// None is -1 so ALL stays 0. Count equals 4, covering ALL plus three groups.
			/// </summary>
			None = -1,
			ALL = 0,
			/// <summary>ア行</summary>
			AtoSA = 1,
			/// <summary>タ行</summary>
			TAtoHA = 2,
			/// <summary>マ行</summary>
			MAtoWA = 3,
			/// <summary>件数</summary>
			Count,
		}

		// ストーリー報酬の種別 (the reward types of StageUtil.GetRewardIconTexturePath)
		public const int DREWARD_TYPE_MONEY = 1;
		public const int DREWARD_TYPE_FRIEND_POINT = 2;
		public const int DREWARD_TYPE_ITEM = 5;
		public const int DREWARD_TYPE_LIVE_JACKET = 8;
		public const int DREWARD_TYPE_LIVE = 10;
		// values not shown by the code
		public const int DREWARD_TYPE_STAMINA = 20;
		public const int DREWARD_TYPE_AP_RECOVERY = 21;
		public const int DREWARD_TYPE_TUTORIAL = 22;

		/// <summary>
		/// キャラの立ち絵の種別
		/// </summary>
		public enum CHARA_BASE_TYPE
		{
			POSE_1 = 1,	// value not shown by the code
		}

		/// <summary>
		/// ストーリー詳細種別 (the values of DETAIL_TYPE)
		/// </summary>
		public enum eStoryType
		{
			CardStory = 2,	// DETAIL_TYPE.EPISODE
			EventStory = 11,	// DETAIL_TYPE.ATAPON
			EventStory_4 = 12,	// MEDLEY
			EventStory_5 = 13,	// TOUR
		}
	}
}
