/*
 * Static lookup tables that turn screen, scene and background ids into the data needed to show
 * them. eViewId keys _viewDataDictionary. Each ViewData there gives a prefab path, the eSceneId it
 * belongs to, an eBgId, a BGM id, header, title bar and footer flags, and a footer button type.
 * GetSceneName indexes _sceneName by the numeric eSceneId, and GetBgData indexes _bgData by the
 * numeric eBgId, so both arrays must list their entries in exactly the enum order. Each getter
 * first replaces ids below None, or at or above the enum's Max, with None, so out-of-range input
 * returns the None row instead of failing. All tables are built once by static field initializers,
 * and readonly fixes only the references, so any caller can still write array elements and
 * dictionary entries.
 */
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// ステージシーン定義
	/// </summary>
	public class StageSceneDefine
	{
		/// <summary>
		/// Sceneタグ
		/// </summary>
		public static readonly string[] _sceneName = {
			string.Empty,
			"Title",                // Title
			"Main",                 // Main
			"Live",                 // Live
			"SoundGapTest",         // SoundGapTest
			"Room",                 // Room
			"Story",                // Story
        };

        /// <summary>
        /// Viewタグ
        /// </summary>
        public enum eViewId
		{
			/// <summary>
			/// 何も無し
			/// </summary>
			None = 0,

			/// ===============================================================================================
			/// Title
			/// ===============================================================================================

			BootInit,		// ブート初期化
			/// <summary>
			/// None is the only explicit value at the top, so the members count up from it:
			/// BootInit is 1, Splash 2, Opening 3 and Title 4. The Main block below has no start
			/// value of its own and continues this same run.
			/// </summary>
			Splash,         // スプラッシュ
			Opening,		// オープニング
			/// <summary>
			/// eViewId.Title is 4, while eSceneId.Title is 1 and eBgId.Title is 7. The three enums
			/// share the name but not the number, and only the explicit entries in the dictionary
			/// link them.
			/// </summary>
			Title,			// タイトル

			/// ===============================================================================================
			/// Main
			/// ===============================================================================================

			BootMain,							// ブート(メイン)
			/// <summary>
			/// Home is 6. Its entry shows the header and footer and hides the title bar. BootMain,
			/// just above, also carries Footer.eButtonType.Home although its _isFooter flag is
			/// false, because the button type is stored apart from the visibility flag.
			/// </summary>
			Home,                               // ホーム
			Login_Bonus,						// ログインボーナス
			/// <summary>
			/// Asset_Download (8) uses eBgId.Normal, whose _bgData row has an empty sprite name,
			/// and is paired with eBgmId.Title rather than eBgmId.Home.
			/// </summary>
			Asset_Download,						// アセットダウンロード
			Menu,								// メニュー
			LoginBonusSp,						// ログインボーナスSP
			/// <summary>
			/// LoginBonusSpAnim (11) and LoginBonusAnvAnim (12) share eBgId.LoginBonusAnim but
			/// differ in BGM: the first keeps eBgmId.Home and the second uses eBgmId.None.
			/// </summary>
			LoginBonusSpAnim,					// ログインボーナスSPアニメーション
			LoginBonusAnvAnim,					// ログインボーナスアナウンスアニメーション
			Announce,							// アナウンス(タップで起動含む)
			/// <summary>
			/// AnnounceSub is 14, the last value of the implicit run that began at None. Values 15
			/// to 99 are unused, so up to 85 members can be added here before the run reaches
			/// Live_Select at 100 and two names share one value.
			/// </summary>
			AnnounceSub,						// アナウンス子(起動中)

			/// ===============================================================================================
			/// Live
			/// ===============================================================================================

			Live_Select = 100,					// ライブ選択
			/// <summary>
			/// Live_Select_Guest_Select is 101, counting on from the explicit 100. All four
			/// Live_Select ids point to the same LiveSelectBasePanel prefab with identical data, so
			/// only the view id itself tells those screens apart.
			/// </summary>
			Live_Select_Guest_Select,			// ライブ選択(ゲスト選択)
			Live_Select_Party_Select,			// ライブ選択(パーティ選択)
			Live_Select_Member_Edit,			// ライブ選択(編成)
			/// <summary>
			/// Live_Single (104) and Live_Multi (105) have an empty prefab name and belong to
			/// eSceneId.Live. Every entry whose scene is Live, SoundGapTest or Room has an empty
			/// prefab name in the table, while Story_Anim, the one Story entry, names a prefab.
			/// </summary>
			Live_Single,						// ライブ
			Live_Multi,							// フェスライブ
			/// <summary>
			/// Live_Result_Evaluation (106) returns to eSceneId.Main and uses the LiveResult
			/// prefab, which Party_Result and Tour_Result also use. It has the Live footer type but
			/// hides every bar.
			/// </summary>
			Live_Result_Evaluation,				// ライブ結果(評価)
			/// <summary>
			/// SoundGapTest is 107 in eViewId but 4 in eSceneId. Its entry maps to
			/// eSceneId.SoundGapTest, so GetSceneName on that entry's scene returns "SoundGapTest"
			/// from _sceneName.
			/// </summary>
			SoundGapTest,						// サウンドのずれチェック

			/// ===============================================================================================
			/// Room
			/// ===============================================================================================

			Room_Tutorial = 200,                // チュートリアルルーム
			/// <summary>
			/// Room_Mine is 201, after the explicit Room_Tutorial at 200. Room_Tutorial and
			/// Room_Mine both show the header, but only Room_Mine shows the footer. Room_Other
			/// differs from Room_Mine only in its eBgId.RoomOther background.
			/// </summary>
			Room_Mine,                          // マイルーム
			Room_Other,                         // マイルーム(他プロデューサー)
			/// <summary>
			/// Room_Blank (203) is the one Room id that stays in eSceneId.Main and names a prefab,
			/// and that prefab sits under Prefabs/Room instead of Prefabs/View.
			/// </summary>
			Room_Blank,                         // マイルーム空画面

			/// ===============================================================================================
			/// Story
			/// ===============================================================================================

			Story_Anim = 300,                   // 物語表示(アニメ)
			/// <summary>
			/// Story_Select is 301, after Story_Anim at 300. The dictionary lists Story_Select
			/// first, and initializer order does not matter because lookups go by key.
			/// </summary>
			Story_Select,                       // 物語選択
			/// <summary>
			/// Story_Select_MainCommu through Story_Select_Extra (302 to 307) all hide the header
			/// and show the title bar and footer. Story_Select itself shows the header and footer
			/// without a title bar.
			/// </summary>
			Story_Select_MainCommu,				// メインコミュ
			Story_Select_Idol_Order_Syllabary,	// アイドル順(あいうえお順)
			Story_Select_Idol_Chara,			// アイドル属性
			Story_Select_Idol_Order,			// アイドル順
			Story_Select_Special,				// スペシャル
			Story_Select_Extra,					// エクストラ

			/// ===============================================================================================
			/// Gacha
			/// ===============================================================================================

			Gacha_Select = 400,					// ガシャ選択
			/// <summary>
			/// Gacha_Anim is 401. Its entry drops the background to eBgId.None, hides all bars and
			/// switches to eBgmId.Gacha_Anim, while keeping the Gacha footer type.
			/// </summary>
			Gacha_Anim,							// ガシャアニメ
			Gacha_Result,						// ガシャ結果
			/// <summary>
			/// Gacha_Select_Error (403) is the only Gacha entry with Footer.eButtonType.None, and
			/// it uses eBgId.GachaBlank.
			/// </summary>
			Gacha_Select_Error,					// ガシャ選択(エラー時表示)

			/// ===============================================================================================
			/// Member
			/// ===============================================================================================

			Member_Top = 500,					// アイドルトップ
			/// <summary>
			/// Member_List is 501. The block counts up without gaps to
			/// Member_Card_Storage_Select_List at 514, which leaves 515 to 599 free.
			/// </summary>
			Member_List,						// アイドル一覧
			Member_Sell,						// アイドル売却
			Member_Edit,						// アイドル編成
			Member_Training,					// アイドル育成
			/// <summary>
			/// Each Member animation id (505, 507, 509, 511) is the odd value right after its
			/// panel. All four share one pattern in the table: eBgId.None and no header, title bar
			/// or footer, while the BGM and footer type stay Member.
			/// </summary>
			Member_Training_Anim,				// アイドル育成アニメ
			Member_Limit,						// アイドル限界突破
			Member_Limit_Anim,					// アイドル限界突破アニメ
			Member_Evolution,                   // アイドル覚醒
			Member_Evolution_Anim,              // アイドル覚醒アニメ
			Member_Potential,					// アイドルポテンシャル(~2015/07/24)
			Member_Potential_Anim,				// アイドルポテンシャルアニメ(~2015/07/24)
			/// <summary>
			/// Member_Card_Storage (512) and its two list views share the Idol background and show
			/// the title bar and footer but no header, like the other non-animation Member screens
			/// after Member_Top.
			/// </summary>
			Member_Card_Storage,				// アイドルカード保管
			Member_Card_Storage_List,			// アイドルカード保管リスト表示
			Member_Card_Storage_Select_List,	// アイドルカード保管セレクトリスト表示

			/// ===============================================================================================
			/// Friend
			/// ===============================================================================================

			Friend_Top = 600,                   // フレンドトップ
			/// <summary>
			/// Friend_List is 601. Every Friend entry from 600 to 605 uses eBgId.Normal,
			/// eBgmId.Home, the title bar and footer without the header, and the Home footer type.
			/// </summary>
			Friend_List,                        // フレンドリスト
			Friend_Applying_List,				// フレンドリスト(申請中)
			Friend_Approval_List,				// フレンドリスト(承認待ち)
			Friend_Comment_List,				// フレンドリスト(最新コメント)
			Friend_Search,                      // フレンド検索

			/// ===============================================================================================
			/// Item
			/// ===============================================================================================

			Item_Top = 700,                     // アイテムトップ
			/// <summary>
			/// Item_Use is 701. Blank lines in the declaration do not affect numbering, so
			/// Item_Trainer is 702, Item_Consume 703, and so on up to Item_Rehearsal at 706.
			/// </summary>
			Item_Use,							// アイテム(使用)

			Item_Trainer,                       // アイテム(育成器具)

			Item_Consume,                       // アイテム(消費アイテム)
			Item_Training,                      // アイテム(育成アイテム)
			Item_Chicket,						// アイテム(チケット)
			Item_Rehearsal,						// アイテム(リハーサル)

			/// ===============================================================================================
			/// Shop
			/// ===============================================================================================

			Shop_Top = 800,						// ショップトップ
			/// <summary>
			/// Shop_History is 801 and DressShop 802. Shop_Top is the only Item or Shop entry that
			/// turns on the header as well as the title bar and footer.
			/// </summary>
			Shop_History,						// ショップ(ドリンド入手履歴)
			DressShop,							// 着せ替えショップ

			/// ===============================================================================================
			/// Menu
			/// ===============================================================================================

			Profile_Top = 900,					// プロフィール
			/// <summary>
			/// From Profile_Detail on, each Menu member has an explicit value. A new member added
			/// here without one would take the previous value plus one. After Profile_Top that is
			/// 901, the same as Profile_Detail, and a second dictionary key with that value makes
			/// the collection initializer's Add throw ArgumentException when the class is first
			/// used.
			/// </summary>
			Profile_Detail = 901,				// プロフィール詳細

			Option_Top = 902,					// オプション
			/// <summary>
			/// Help_Top (903) uses the same View1 prefab as Story_Anim, Item_Use and Shop_History.
			/// </summary>
			Help_Top = 903,						// ヘルプ

			/// <summary>
			/// PanelMission (904) is the only entry that uses eBgId.PanelMission. It and Mission
			/// (905) use the Home footer type even though they sit in the Menu block, while Emblem
			/// (906) uses Menu.
			/// </summary>
			PanelMission = 904,					// パネルミッション

			Mission = 905,						// ミッション一覧

			Emblem = 906,						// エムブレム一覧

			IdolGallery = 907,					// アイドルギャラリー一覧
			/// <summary>
			/// IdolGalleryDetail (908) keeps the Normal background with the title bar and footer.
			/// IdolGalleryProfile (909) switches to eBgId.Card with every bar hidden and footer
			/// type None, the same layout as Profile_Detail and Album_Detail.
			/// </summary>
			IdolGalleryDetail = 908,			// アイドルギャラリー詳細
			IdolGalleryProfile = 909,			// アイドルギャラリープロフィール

			/// <summary>
			/// NameCardTop through NameCardRequest run from 910 to 914 with identical display
			/// settings; only their prefab paths differ.
			/// </summary>
			NameCardTop = 910,					// プロデューサーの名刺TOP
			NameCardExchange = 911,				// プロデューサーの名刺交換
			NameCardEdit = 912,					// プロデューサーの名刺編集
			NameCardList = 913,					// プロデューサーの名刺リスト
			NameCardRequest = 914,				// プロデューサーの名刺リクエスト受信箱

			/// <summary>
			/// Exchange (915) and MoneyShop (916) are distinct ids with identical ViewData, down to
			/// the same ExchangePanel prefab, so only the id a caller passed tells them apart.
			/// </summary>
			Exchange = 915,						// 交換所
			MoneyShop = 916,					// お買い物

			/// ===============================================================================================
			/// Album
			/// ===============================================================================================

			Album_Top = 1000,					// アルバムトップ
			Album_Detail = 1001,				// アルバム詳細

			/// ===============================================================================================
			/// Present
			/// ===============================================================================================

			Present_Get = 1100,					// プレゼント受け取り
			/// <summary>
			/// Present_Get (1100) and Present_Log (1101) use the Home footer type, not Menu.
			/// </summary>
			Present_Log = 1101,					// プレゼント履歴

			/// ===============================================================================================
			/// Uwasa(Gossip)
			/// ===============================================================================================

			Uwasa_Top = 1200,					// アイドル掲示板

			/// ===============================================================================================
			/// Common
			/// ===============================================================================================

			Menu_Top = 1300,					// 他メニュー
			/// <summary>
			/// Menu_Top (1300) and Support_Top (1400) each take their own hundred and are alone in
			/// it. Menu_Top has the same prefab and bar flags as the Main-block Menu id (9), but it
			/// is paired with eBgmId.Home where Menu has eBgmId.None.
			/// </summary>
			Support_Top = 1400,                 // お問い合わせ

			/// ===============================================================================================
			/// Ranking
			/// ===============================================================================================

			Producer_Rank = 1500,				// 名刺ランキング
			Producer_Rank_Fan_Ranking = 1501,	// ランキング表示
			/// <summary>
			/// Producer_Rank_SSS_Anime (1502) hides every bar and uses eBgId.None while keeping the
			/// Menu footer type.
			/// </summary>
			Producer_Rank_SSS_Anime = 1502,		// SSS演出

			/// ===============================================================================================
			/// Tutorial
			/// ===============================================================================================

			Tutorial = 1600,
			/// <summary>
			/// Tutorial_Entry (1601) hides all bars and uses eBgId.Normal and eBgmId.Title. Like
			/// the other two tutorial entries, it has footer type None.
			/// </summary>
			Tutorial_Entry = 1601,				// チュートリアル開始
			/// <summary>
			/// Tutorial_Idol_Select (1602) shows only the title bar and uses eBgId.TutorialIdol. It
			/// and Tutorial_Name_Edit are paired with eBgmId.Story_Anim.
			/// </summary>
			Tutorial_Idol_Select = 1602,		// アイドル選択
			Tutorial_Name_Edit = 1603,			// 名前編集

			/// ===============================================================================================
			/// Event
			/// ===============================================================================================

			Atapon_Top = 1800,					// アタポンイベント(トップ)
			/// <summary>
			/// The Event ids start at 1800, leaving 1700 to 1799 unassigned. Atapon_Ranking and
			/// Atapon_Reward (1801, 1802) use eBgId.Normal with the title bar and footer, the same
			/// layout as the Medley, Party and Tour ranking and reward screens.
			/// </summary>
			Atapon_Ranking = 1801,				// アタポンイベント(ランキング)
			Atapon_Reward = 1802,				// アタポンイベント(報酬リスト)
			/// <summary>
			/// Atapon_Result_Anime (1803) hides all bars and carries Footer.eButtonType.Member, as
			/// do the Medley and Tour opening and result animations.
			/// </summary>
			Atapon_Result_Anime = 1803,			// アタポンイベント(リザルトアニメ)
			/// <summary>
			/// Each event top screen (Atapon, Caravan, Medley, Party, Tour) shows the header and
			/// footer without a title bar, has its own eBgId, and uses eBgmId.None.
			/// </summary>
			Caravan_Top = 1900,					// キャラバンイベント(トップ)
			/// <summary>
			/// Medley_Top is 2000, and the Medley block is numbered explicitly through
			/// Medley_Result_Anime at 2007.
			/// </summary>
			Medley_Top = 2000,					// メドレーイベント(トップ)
			Medley_Ranking = 2001,				// メドレーイベント(ランキング)
			Medley_Reward = 2002,				// メドレーイベント(報酬リスト)
			/// <summary>
			/// Medley_Live_Select (2003) reuses LiveSelectBasePanel with the same settings as
			/// Live_Select, but as a separate key it can be changed without affecting the Live
			/// block.
			/// </summary>
			Medley_Live_Select = 2003,			// メドレーイベント(楽曲選択)
			/// <summary>
			/// Medley_Break and Medley_Encore (2004, 2005) show only the header over eBgId.None and
			/// keep the Live_Select BGM.
			/// </summary>
			Medley_Break = 2004,                // メドレーイベント(ブレイク演出)
			Medley_Encore = 2005,               // メドレーイベント(アンコール演出)
			Medley_Opening_Anime = 2006,		// METIS用オープニング演出
			Medley_Result_Anime = 2007,			// METIS用リザルト演出

			/// <summary>
			/// Event_Exchange stands alone at 2100, with the event trade list prefab and the Home
			/// footer type.
			/// </summary>
			Event_Exchange = 2100,				// イベント/交換所

			/// <summary>
			/// Party_Top is 2200, and the Party block is numbered explicitly up to 2205.
			/// </summary>
			Party_Top = 2200,					// パーティイベント(トップ)
			Party_Reward = 2201,				// パーティイベント(報酬リスト)
			/// <summary>
			/// Party_Matching (2202) uses the Live footer type and eBgmId.None, unlike the Home
			/// footer type of Party_Top and Party_Reward.
			/// </summary>
			Party_Matching = 2202,				// パーティイベント(パーティー編集)
			/// <summary>
			/// Party_Result (2203) repeats the LiveResult prefab and the settings of
			/// Live_Result_Evaluation.
			/// </summary>
			Party_Result = 2203,				// パーティイベント(リザルト)
			/// <summary>
			/// Party_Stamp (2204) uses a prefab under Prefabs/View/Stamp rather than under the
			/// event folder.
			/// </summary>
			Party_Stamp = 2204,					// パーティイベント(スタンプ編集)

			/// <summary>
			/// Party_Opening_Anime keeps the Party block's explicit numbering at 2205. Unlike the
			/// Medley and Tour opening animations, it uses the Home footer type.
			/// </summary>
			Party_Opening_Anime = 2205,			// PARTY用オープニング演出

			/// <summary>
			/// Event_Unit (2300) uses eBgId.Idol and eBgmId.Member, with the title bar and footer
			/// shown.
			/// </summary>
			Event_Unit = 2300,					// ユニットイベント

			/// <summary>
			/// AnniversaryTop (2400) shows only the footer, with footer type None, over eBgId.None
			/// and eBgmId.Anniversary.
			/// </summary>
			AnniversaryTop = 2400,          // 周年記念イベント

			/// <summary>
			/// Tour_Top is 2500 and is the only explicit value in the Tour block.
			/// </summary>
			Tour_Top = 2500,                    // ツアーイベント(トップ)
			/// <summary>
			/// Tour_Ranking is 2501. The rest of the Tour block is numbered implicitly, including
			/// across the blank line, so Tour_Opening_Anime is 2507 and Tour_Live_Select_Party is
			/// 2510.
			/// </summary>
			Tour_Ranking,                       // ツアーイベント(ランキング)
			Tour_Reward,                        // ツアーイベント(報酬リスト)
			/// <summary>
			/// Tour_Live_Detail (2503) and Tour_Area_Select (2505) use eBgmId.None and the Live
			/// footer type; only Tour_Area_Select adds the header.
			/// </summary>
			Tour_Live_Detail,                   // ツアーイベント(ライブ詳細)
			Tour_Break,                         // ツアーイベント(ブレイク演出)
			Tour_Area_Select,					// ツアーイベント(エリア選択)
			Tour_Result,                        // ツアーイベント(リザルト)

			Tour_Opening_Anime,					// ツアー用オープニング演出
			Tour_Result_Anime,					// ツアー用リザルト演出
			/// <summary>
			/// Tour_Live_Select (2509) and Tour_Live_Select_Party (2510) repeat the Live_Select
			/// settings under their own keys.
			/// </summary>
			Tour_Live_Select,					// ツアー楽曲選択
			Tour_Live_Select_Party,				// ツアー楽曲選択（隊長選択）

			/// <summary>
			/// Lottery_Top restarts the count at 2600. Its entry shows the title bar and footer
			/// with eBgId.LotteryTop and eBgmId.Lottery.
			/// </summary>
			Lottery_Top = 2600,                 // くじ引きイベント(TOP)
			/// <summary>
			/// Lottery_Finish_Anime is 2601 and Lottery_All_Reward is 2602, the highest view id
			/// with an entry and well below Max.
			/// </summary>
			Lottery_Finish_Anime,               // くじ引きイベント(1回当選アニメ)
			Lottery_All_Reward,					// くじ引きイベント(全賞獲得)

			/// <summary>
			/// Max is the exclusive upper bound that GetViewData checks. Any value from 2700
			/// upward, and any negative one, is replaced by None before the lookup, so a new view
			/// id must stay below 2700 to reach its own entry.
			/// </summary>
			Max = 2700,
			/// <summary>
			/// Error follows Max and is 2701, so GetViewData(eViewId.Error) falls back to the None
			/// entry: empty prefab, scene None, and no background, BGM or bars.
			/// </summary>
			Error,
			/// <summary>
			/// Gacha is an alias with the value 400, not a new member. It looks up the same entry
			/// as Gacha_Select, and Enum.ToString on 400 may return either name.
			/// </summary>
			Gacha = Gacha_Select,
			/// <summary>
			/// Live shares 100 with Live_Select in the same way. Adding it to the dictionary next
			/// to Live_Select would make a duplicate key, which throws when the table is built.
			/// </summary>
			Live = Live_Select,
			/// <summary>
			/// none is a lowercase alias of None (0) and selects the None entry.
			/// </summary>
			none = None,
		}

		/// <summary>
		/// Viewデータ
		/// </summary>
		public struct ViewData
		{
			/// <summary>
			/// Resource path with no file extension, such as Prefabs/View/Home/HomePanel. It is an
			/// empty string for the None entry and for the views in the Live, SoundGapTest and Room
			/// scenes.
			/// </summary>
			public string						_prefabName;            // プレハブ名
			/// <summary>
			/// Passed to GetSceneName to get the scene string. A value outside None to Max minus
			/// one gives the empty string at index 0.
			/// </summary>
			public eSceneId						_sceneId;               // シーンID
			/// <summary>
			/// Passed to GetBgData to get the sprite path. Many ids resolve to a row whose
			/// _spriteName is empty.
			/// </summary>
			public eBgId						_bgId;                  // 背景ID
			public SoundDefine.eBgmId			_bgmId;                 // BGM_ID
			/// <summary>
			/// The three bar flags are independent of each other and of _footerType. The table
			/// includes a header without a title bar (Home) and a title bar without a header
			/// (Member_List).
			/// </summary>
			public bool							_isHeader;              // ヘッダー表示判定
			public bool							_isTitleBar;            // タイトルバー表示判定
			public bool							_isFooter;              // フッター表示判定
			public Footer.eButtonType			_footerType;			// フッターのボタン種別
			/// <summary>
			/// Optional. No entry in _viewDataDictionary passes it, so every stored ViewData has
			/// null here.
			/// </summary>
			public string						_assetbundleName;       // アセットバンドル名

			/// <summary>
			/// Assigns all nine fields, and the default parameter lets callers leave out the bundle
			/// name. ViewData is a struct, so each dictionary read hands the caller a copy, and
			/// changing fields on a value returned by GetViewData leaves the table unchanged.
			/// </summary>
			public ViewData(string prefabName, eSceneId sceneId, eBgId bgId, SoundDefine.eBgmId bgmId, bool isHeader, bool isTitleBar, bool isFooter, 
							Footer.eButtonType footerType, string assetbundleName = null)
			{
				// Each parameter is copied into the field of the same name without checks, so null
				// or empty strings are stored as given.
				_prefabName				= prefabName;
				_sceneId				= sceneId;
				_bgId					= bgId;
				_bgmId					= bgmId;
				_isHeader				= isHeader;
				_isTitleBar				= isTitleBar;
				_isFooter				= isFooter;
				_footerType				= footerType;
				_assetbundleName		= assetbundleName;
			}
		}

		/// <summary>
		/// Viewデータ格納辞書
		/// </summary>
		public static readonly Dictionary<eViewId, ViewData> _viewDataDictionary = new Dictionary<eViewId, ViewData> {
            { eViewId.None,					new ViewData(string.Empty, 										eSceneId.None,      eBgId.None,  				SoundDefine.eBgmId.None,                                false, false, false, Footer.eButtonType.None) },

			{ eViewId.BootInit,				new ViewData("Prefabs/View/BootInit/BootInitPanel", 			eSceneId.Title,     eBgId.None,                 SoundDefine.eBgmId.None,                                false, false, false, Footer.eButtonType.None) },
			{ eViewId.Splash,				new ViewData("Prefabs/View/Splash/SplashPanel", 				eSceneId.Title,     eBgId.None,                 SoundDefine.eBgmId.None,                                false, false, false, Footer.eButtonType.None) },
			{ eViewId.Opening,				new ViewData("Prefabs/View/Opening/OpeningPanel", 				eSceneId.Title,     eBgId.None,                 SoundDefine.eBgmId.None,                                false, false, false, Footer.eButtonType.None) },
			{ eViewId.Title,				new ViewData("Prefabs/View/Title/TitlePanel", 					eSceneId.Title,     eBgId.Title,               	SoundDefine.eBgmId.Title,                               false, false, false, Footer.eButtonType.None) },

            { eViewId.BootMain,				new ViewData("Prefabs/View/BootMain/BootMainPanel", 			eSceneId.Main,      eBgId.None,                 SoundDefine.eBgmId.None,                                false, false, false, Footer.eButtonType.Home) },
            { eViewId.Home,					new ViewData("Prefabs/View/Home/HomePanel", 					eSceneId.Main,      eBgId.Card,                 SoundDefine.eBgmId.Home,                                true,  false, true,  Footer.eButtonType.Home) },
            { eViewId.Login_Bonus,			new ViewData("Prefabs/View/LoginBonus/LoginBonusPanel",			eSceneId.Main,      eBgId.LoginBonus,          	SoundDefine.eBgmId.Home,                                false, false, false, Footer.eButtonType.None) },
			{ eViewId.Asset_Download,		new ViewData("Prefabs/View/AssetDownload/AssetDownloadScenePanel",	eSceneId.Main,        eBgId.Normal,               SoundDefine.eBgmId.Title,                               false, false, false, Footer.eButtonType.None) },
			{ eViewId.Menu,					new ViewData("Prefabs/View/Menu/MenuTop",						eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.None,                                true,  false, true,  Footer.eButtonType.Menu) },
			{ eViewId.LoginBonusSp,			new ViewData("Prefabs/View/LoginBonusSp/LoginBonusSpPanel",		eSceneId.Main,      eBgId.LoginBonus,          	SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.None) },
			{ eViewId.LoginBonusSpAnim,		new ViewData("Prefabs/View/LoginBonusSp/LoginBonusSpAnimPanel",	eSceneId.Main,      eBgId.LoginBonusAnim,		SoundDefine.eBgmId.Home,                                false, false, false, Footer.eButtonType.None) },
			{ eViewId.LoginBonusAnvAnim,	new ViewData("Prefabs/View/LoginBonusAnv/LoginBonusAnvAnimPanel",eSceneId.Main,      eBgId.LoginBonusAnim,		SoundDefine.eBgmId.None,                                false, false, false, Footer.eButtonType.None) },
			{ eViewId.Announce,				new ViewData("Prefabs/View/Announce/AnnounceAnimPanel",			eSceneId.Main,      eBgId.Announce,				SoundDefine.eBgmId.None,                                false, false, false, Footer.eButtonType.None) },
			{ eViewId.AnnounceSub,			new ViewData("Prefabs/View/Announce/AnnounceAnimSubPanel",		eSceneId.Main,      eBgId.Announce,				SoundDefine.eBgmId.None,                                false, false, false, Footer.eButtonType.None) },

			{ eViewId.Live_Select,					new ViewData("Prefabs/View/LiveSelect/LiveSelectBasePanel",		eSceneId.Main,      eBgId.LiveSelect,          	SoundDefine.eBgmId.Live_Select,                         true,  true,  true,  Footer.eButtonType.Live) },
			{ eViewId.Live_Select_Guest_Select,		new ViewData("Prefabs/View/LiveSelect/LiveSelectBasePanel",		eSceneId.Main,      eBgId.LiveSelect,           SoundDefine.eBgmId.Live_Select,                         true,  true,  true,  Footer.eButtonType.Live) },
			{ eViewId.Live_Select_Party_Select,		new ViewData("Prefabs/View/LiveSelect/LiveSelectBasePanel",		eSceneId.Main,      eBgId.LiveSelect,           SoundDefine.eBgmId.Live_Select,                         true,  true,  true,  Footer.eButtonType.Live) },
			{ eViewId.Live_Select_Member_Edit,		new ViewData("Prefabs/View/LiveSelect/LiveSelectBasePanel",		eSceneId.Main,      eBgId.LiveSelect,           SoundDefine.eBgmId.Live_Select,                         true,  true,  true,  Footer.eButtonType.Live) },
			{ eViewId.Live_Single,					new ViewData(string.Empty, 										eSceneId.Live,      eBgId.Live,                 SoundDefine.eBgmId.Live_Main,                           false, false, false, Footer.eButtonType.Live) },
			{ eViewId.Live_Multi,					new ViewData(string.Empty,										eSceneId.Live,      eBgId.Live,                 SoundDefine.eBgmId.Live_Main,                           false, false, false, Footer.eButtonType.Live) },
			{ eViewId.Live_Result_Evaluation,		new ViewData("Prefabs/View/LiveResult/LiveResult",				eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Live_Result,                         false, false, false, Footer.eButtonType.Live) },
			{ eViewId.SoundGapTest,					new ViewData(string.Empty, 										eSceneId.SoundGapTest,eBgId.None,               SoundDefine.eBgmId.None,                                false, false, false, Footer.eButtonType.Live) },

			{ eViewId.Room_Tutorial,		new ViewData(string.Empty,										eSceneId.Room,      eBgId.Room,                 SoundDefine.eBgmId.Room,                                true,  false, false, Footer.eButtonType.Room) },
			{ eViewId.Room_Mine,			new ViewData(string.Empty,										eSceneId.Room,      eBgId.Room,                 SoundDefine.eBgmId.Room,                                true,  false, true, Footer.eButtonType.Room) },
			{ eViewId.Room_Other,			new ViewData(string.Empty, 										eSceneId.Room,      eBgId.RoomOther,			SoundDefine.eBgmId.Room,                                true,  false, true, Footer.eButtonType.Room) },
			{ eViewId.Room_Blank,			new ViewData("Prefabs/Room/RoomBlankPanel",						eSceneId.Main,      eBgId.None,					SoundDefine.eBgmId.Room,                                true,  false, false, Footer.eButtonType.Room) },

			{ eViewId.Story_Select,					new ViewData("Prefabs/View/Story/StorySelectPanel",				eSceneId.Main,      eBgId.StorySelect,         	SoundDefine.eBgmId.Story_Select,                        true,  false, true,  Footer.eButtonType.Story) },
			{ eViewId.Story_Anim,					new ViewData("Prefabs/View/View1/View1",						eSceneId.Story,     eBgId.StoryAnim,            SoundDefine.eBgmId.Story_Anim,                          false, false, false, Footer.eButtonType.Story) },
			{ eViewId.Story_Select_MainCommu,		new ViewData("Prefabs/View/Story/StoryMainCommuPanel",			eSceneId.Main,		eBgId.StorySelect,			SoundDefine.eBgmId.Story_Select,						false, true,  true,	Footer.eButtonType.Story) },
			{ eViewId.Story_Select_Idol_Order_Syllabary, new ViewData("Prefabs/View/Story/StoryIdolOrderSyllabaryPanel", eSceneId.Main,   eBgId.StorySelect,     SoundDefine.eBgmId.Story_Select,                        false, true,  true, Footer.eButtonType.Story) },
			{ eViewId.Story_Select_Idol_Chara,		new ViewData("Prefabs/View/Story/StoryIdolCharaPanel",			eSceneId.Main,		eBgId.StorySelect,			SoundDefine.eBgmId.Story_Select,						false, true,  true,	Footer.eButtonType.Story) },
			{ eViewId.Story_Select_Idol_Order,		new ViewData("Prefabs/View/Story/StoryIdolOrderPanel",			eSceneId.Main,		eBgId.StorySelect,			SoundDefine.eBgmId.Story_Select,						false, true,  true,	Footer.eButtonType.Story) },
			{ eViewId.Story_Select_Special,			new ViewData("Prefabs/View/Story/StorySpecialPanel",			eSceneId.Main,		eBgId.StorySelect,			SoundDefine.eBgmId.Story_Select,						false, true,  true,	Footer.eButtonType.Story) },
			{ eViewId.Story_Select_Extra,			new ViewData("Prefabs/View/Story/StoryExtraPanel",				eSceneId.Main,		eBgId.StorySelect,			SoundDefine.eBgmId.Story_Select,						false, true,  true,	Footer.eButtonType.Story) },

			{ eViewId.Gacha_Select,			new ViewData("Prefabs/View/GachaSelect/GachaSelectPanel2",		eSceneId.Main,      eBgId.GachaSelect,          SoundDefine.eBgmId.Gacha,                               true,  false, true,  Footer.eButtonType.Gacha) },
			{ eViewId.Gacha_Anim,			new ViewData("Prefabs/View/GachaAnime/GachaAnimePanel",			eSceneId.Main,      eBgId.None,                 SoundDefine.eBgmId.Gacha_Anim,                          false, false, false, Footer.eButtonType.Gacha) },
            { eViewId.Gacha_Result,			new ViewData("Prefabs/View/GachaResult/GachaResultPanel",		eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Gacha,                               false, true,  true,  Footer.eButtonType.Gacha) },
            { eViewId.Gacha_Select_Error,	new ViewData("Prefabs/View/GachaSelectError/GachaSelectErrorPanel",eSceneId.Main,  eBgId.GachaBlank,   		SoundDefine.eBgmId.Gacha,                               false, false, false, Footer.eButtonType.None) },

			{ eViewId.Member_Top,							new ViewData("Prefabs/View/Member/MemberTopPanel",					eSceneId.Main,      eBgId.Idol,            		SoundDefine.eBgmId.Member,                              true,  false, true,  Footer.eButtonType.Member) },
			{ eViewId.Member_List,							new ViewData("Prefabs/View/Member/MemberListPanel",					eSceneId.Main,      eBgId.Idol,                 SoundDefine.eBgmId.Member,                              false, true,  true,  Footer.eButtonType.Member) },
			{ eViewId.Member_Sell,							new ViewData("Prefabs/View/Member/MemberSellPanel",					eSceneId.Main,      eBgId.Idol,                 SoundDefine.eBgmId.Member,                              false, true,  true,  Footer.eButtonType.Member) },
			{ eViewId.Member_Edit,							new ViewData("Prefabs/View/Member/MemberEditPanel",					eSceneId.Main,      eBgId.Idol,                 SoundDefine.eBgmId.Member,                              false, true,  true,  Footer.eButtonType.Member) },
			{ eViewId.Member_Training,						new ViewData("Prefabs/View/Member/MemberTrainingPanel",				eSceneId.Main,      eBgId.Idol,                 SoundDefine.eBgmId.Member,                              false, true,  true,  Footer.eButtonType.Member) },
			{ eViewId.Member_Training_Anim,					new ViewData("Prefabs/View/Member/MemberTrainingAnimPanel",			eSceneId.Main,      eBgId.None,                 SoundDefine.eBgmId.Member,                              false, false, false, Footer.eButtonType.Member) },
			{ eViewId.Member_Limit,							new ViewData("Prefabs/View/Member/MemberLimitPanel",				eSceneId.Main,      eBgId.Idol,                 SoundDefine.eBgmId.Member,                              false, true,  true,  Footer.eButtonType.Member) },
			{ eViewId.Member_Limit_Anim,					new ViewData("Prefabs/View/Member/MemberLimitAnimPanel",			eSceneId.Main,      eBgId.None,                 SoundDefine.eBgmId.Member,                              false, false, false, Footer.eButtonType.Member) },
			{ eViewId.Member_Evolution,						new ViewData("Prefabs/View/Member/MemberEvolutionPanel",			eSceneId.Main,      eBgId.Idol,                 SoundDefine.eBgmId.Member,                              false, true,  true,  Footer.eButtonType.Member) },
			{ eViewId.Member_Evolution_Anim,				new ViewData("Prefabs/View/Member/MemberEvolutionAnimPanel",		eSceneId.Main,      eBgId.None,                 SoundDefine.eBgmId.Member,                              false, false, false, Footer.eButtonType.Member) },
			{ eViewId.Member_Potential,						new ViewData("Prefabs/View/Member/MemberPotentialPanel",			eSceneId.Main,      eBgId.Idol,                 SoundDefine.eBgmId.Member,                              false, true,  true,  Footer.eButtonType.Member) },
			{ eViewId.Member_Potential_Anim,				new ViewData("Prefabs/View/Member/MemberPotentialAnimPanel",		eSceneId.Main,      eBgId.None,                 SoundDefine.eBgmId.Member,                              false, false, false, Footer.eButtonType.Member) },
			{ eViewId.Member_Card_Storage,					new ViewData("Prefabs/View/Member/MemberCardStoragePanel",			eSceneId.Main,		eBgId.Idol,					SoundDefine.eBgmId.Member,								false, true,  true,  Footer.eButtonType.Member) },
			{ eViewId.Member_Card_Storage_List,				new ViewData("Prefabs/View/Member/MemberCardStorageListPanel",		eSceneId.Main,		eBgId.Idol,					SoundDefine.eBgmId.Member,								false, true,  true,  Footer.eButtonType.Member) },
			{ eViewId.Member_Card_Storage_Select_List,		new ViewData("Prefabs/View/Member/MemberCardStorageSelectListPanel",eSceneId.Main,		eBgId.Idol,					SoundDefine.eBgmId.Member,								false, true,  true,  Footer.eButtonType.Member) },

			{ eViewId.Friend_Top,							new ViewData("Prefabs/View/Friend/FriendTopPanel",					eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Home,								false, true,  true,  Footer.eButtonType.Home) },
			{ eViewId.Friend_List,							new ViewData("Prefabs/View/Friend/FriendListPanel",					eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Home,								false, true,  true,  Footer.eButtonType.Home) },
			{ eViewId.Friend_Applying_List,					new ViewData("Prefabs/View/Friend/FriendListApplyingPanel",			eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Home,								false, true,  true,  Footer.eButtonType.Home) },
			{ eViewId.Friend_Approval_List,					new ViewData("Prefabs/View/Friend/FriendListApprovalPanel",			eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Home,								false, true,  true,  Footer.eButtonType.Home) },
			{ eViewId.Friend_Comment_List,					new ViewData("Prefabs/View/Friend/FriendListCommentPanel",			eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Home,								false, true,  true,  Footer.eButtonType.Home) },
			{ eViewId.Friend_Search,						new ViewData("Prefabs/View/Friend/FriendListSearchPanel",			eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Home,								false, true,  true,  Footer.eButtonType.Home) },

			{ eViewId.Item_Top,						new ViewData("Prefabs/View/Menu/ItemTop",						eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.Item_Use,						new ViewData("Prefabs/View/View1/View1",						eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.Item_Trainer,					new ViewData("Prefabs/View/Menu/TrainerItem",					eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.Item_Consume,					new ViewData("Prefabs/View/Menu/ConsumeItem",					eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.Item_Training,				new ViewData("Prefabs/View/Menu/TrainingItem",					eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.Item_Chicket,					new ViewData("Prefabs/View/Menu/ChicketItem",					eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.Item_Rehearsal,				new ViewData("Prefabs/View/Menu/RehearsalItem",					eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },

			{ eViewId.Shop_Top,             new ViewData("Prefabs/View/Menu/ShopTop",						eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Home,                                true, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.Shop_History,			new ViewData("Prefabs/View/View1/View1",						eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.DressShop,			new ViewData("Prefabs/View/DressShop/DressShopPanel",		    eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			
			{ eViewId.Profile_Top,					new ViewData("Prefabs/View/Profile/ProfilePanel",				eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.Profile_Detail,				new ViewData("Prefabs/View/ProfileDetail/ProfileDetailPanel",	eSceneId.Main,      eBgId.Card,            		SoundDefine.eBgmId.Home,                                false, false, false, Footer.eButtonType.None) },
			{ eViewId.Option_Top,					new ViewData("Prefabs/View/Album/AlbumListPanel",				eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.Help_Top,						new ViewData("Prefabs/View/View1/View1",						eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },

			{ eViewId.PanelMission,					new ViewData("Prefabs/View/PanelMission/PanelMissionPanel",	eSceneId.Main,      eBgId.PanelMission,         SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Home) },
			{ eViewId.Mission,						new ViewData("Prefabs/View/Mission/MissionPanel",				eSceneId.Main,      eBgId.Normal,         		SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Home) },
			{ eViewId.Emblem,						new ViewData("Prefabs/View/Emblem/EmblemPanel",					eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Home,								false,	true,  true,  Footer.eButtonType.Menu) },

			{ eViewId.IdolGallery,					new ViewData("Prefabs/View/Gallery/GalleryPanel",				eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.IdolGalleryDetail,			new ViewData("Prefabs/View/Gallery/GalleryDetailPanel",			eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.IdolGalleryProfile,			new ViewData("Prefabs/View/Gallery/GalleryProfilePanel",		eSceneId.Main,		eBgId.Card,					SoundDefine.eBgmId.Home,                                false, false, false, Footer.eButtonType.None) },

			{ eViewId.NameCardTop,					new ViewData("Prefabs/View/NameCard/NameCardPanel",				eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.NameCardExchange,				new ViewData("Prefabs/View/NameCard/",							eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.NameCardEdit,					new ViewData("Prefabs/View/NameCard/NameCardEditPanel",		eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.NameCardList,					new ViewData("Prefabs/View/NameCard/NameCardListPanel",		eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.NameCardRequest,				new ViewData("Prefabs/View/NameCard/NameCardRequestListPanel",	eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },

			{ eViewId.Exchange,						new ViewData("Prefabs/View/Exchange/ExchangePanel",				eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.MoneyShop,					new ViewData("Prefabs/View/Exchange/ExchangePanel",				eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },

			{ eViewId.Album_Top,					new ViewData("Prefabs/View/Album/AlbumListPanel",				eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.Album_Detail,					new ViewData("Prefabs/View/AlbumDetail/AlbumDetailPanel",		eSceneId.Main,		eBgId.Card,					SoundDefine.eBgmId.Home,                                false, false, false, Footer.eButtonType.None) },

			{ eViewId.Present_Get,					new ViewData("Prefabs/View/Present/PresentGet",					eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Home) },
			{ eViewId.Present_Log,					new ViewData("Prefabs/View/Present/PresentLog",					eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Home) },

			{ eViewId.Uwasa_Top,					new ViewData("Prefabs/View/Gossip/Gossip",						eSceneId.Main,      eBgId.IdolTopics,           SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },

			{ eViewId.Menu_Top,						new ViewData("Prefabs/View/Menu/MenuTop",						eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Home,                                true,  false, true,  Footer.eButtonType.Menu) },
			{ eViewId.Support_Top,					new ViewData("Prefabs/View/Support/SupportPanel" ,				eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },

			{ eViewId.Producer_Rank,				new ViewData("Prefabs/View/ProducerRank/ProducerRank",			eSceneId.Main,      eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.Producer_Rank_Fan_Ranking,	new ViewData("Prefabs/View/ProducerRank/ProducerRankRankingPanel",	eSceneId.Main,		eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Menu) },
			{ eViewId.Producer_Rank_SSS_Anime,		new ViewData("Prefabs/View/ProducerRank/ProducerRankSSSAnimePanel",	eSceneId.Main,		eBgId.None,					SoundDefine.eBgmId.Home,                                false, false, false, Footer.eButtonType.Menu) },

			{ eViewId.Tutorial_Entry,				new ViewData("Prefabs/View/Tutorial/TutorialEntryPanel",			eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Title,                               false, false, false, Footer.eButtonType.None) },
			{ eViewId.Tutorial_Idol_Select,			new ViewData("Prefabs/View/Tutorial/TutorialIdolSelectPanel",		eSceneId.Main,		eBgId.TutorialIdol,       	SoundDefine.eBgmId.Story_Anim,                          false, true,  false, Footer.eButtonType.None) },
			{ eViewId.Tutorial_Name_Edit,			new ViewData("Prefabs/View/Tutorial/TutorialNameEditPanel",			eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Story_Anim,                          false, false, false, Footer.eButtonType.None) },

			{ eViewId.Atapon_Top,					new ViewData("Prefabs/View/Event/Atapon/AtaponTopPanel",eSceneId.Main,		eBgId.AtaponEvent,          SoundDefine.eBgmId.None,                                true,  false, true,  Footer.eButtonType.Home) },
			{ eViewId.Atapon_Ranking,				new ViewData("Prefabs/View/Event/Atapon/Ranking/AtaponRankingPanel",eSceneId.Main,		eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Home) },
			{ eViewId.Atapon_Reward,				new ViewData("Prefabs/View/Event/Atapon/Reward/AtaponRewardListPanel",eSceneId.Main,eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Home) },
			{ eViewId.Atapon_Result_Anime,			new ViewData("Prefabs/View/Event/Atapon/Result/AtaponResultAnimePanel",eSceneId.Main,		eBgId.None,					SoundDefine.eBgmId.None,                                false, false, false, Footer.eButtonType.Member) },
			
			{ eViewId.Caravan_Top,					new ViewData("Prefabs/View/Event/Caravan/CaravanTopPanel",		eSceneId.Main,		eBgId.CaravanEvent,			SoundDefine.eBgmId.None,                                true,  false, true,  Footer.eButtonType.Home) },

			{ eViewId.Medley_Top,					new ViewData("Prefabs/View/Event/Medley/MedleyTopPanel",eSceneId.Main,		eBgId.MedleyEvent,			SoundDefine.eBgmId.None,                                true,  false, true,  Footer.eButtonType.Home) },
			{ eViewId.Medley_Ranking,				new ViewData("Prefabs/View/Event/Medley/Ranking/MedleyRankingPanel",eSceneId.Main,		eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Home) },
			{ eViewId.Medley_Reward,				new ViewData("Prefabs/View/Event/Medley/Reward/MedleyRewardListPanel",eSceneId.Main,	eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Home) },
			{ eViewId.Medley_Live_Select,			new ViewData("Prefabs/View/LiveSelect/LiveSelectBasePanel",		eSceneId.Main,		eBgId.LiveSelect,           SoundDefine.eBgmId.Live_Select,                         true,  true,  true,  Footer.eButtonType.Live) },
			{ eViewId.Medley_Break,					new ViewData("Prefabs/View/Event/Medley/MedleyBreakPanel",eSceneId.Main,		eBgId.None,					SoundDefine.eBgmId.Live_Select,							true,  false, false, Footer.eButtonType.Live) },
			{ eViewId.Medley_Encore,				new ViewData("Prefabs/View/Event/Medley/MedleyEncorePanel",eSceneId.Main,		eBgId.None,					SoundDefine.eBgmId.Live_Select,							true,  false, false, Footer.eButtonType.Live) },
			{ eViewId.Medley_Opening_Anime,			new ViewData("Prefabs/View/Event/Medley/Anime/MedleyOpeningAnimePanel",eSceneId.Main,		eBgId.None,					SoundDefine.eBgmId.None,                                false, false, false, Footer.eButtonType.Member) },
			{ eViewId.Medley_Result_Anime,			new ViewData("Prefabs/View/Event/Medley/Anime/MedleyResultAnimePanel",eSceneId.Main,		eBgId.None,					SoundDefine.eBgmId.None,                                false, false, false, Footer.eButtonType.Member) },

			{ eViewId.Event_Exchange,				new ViewData("Prefabs/View/Event/Common/Trade/EventTradeListPanel",eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Home) },

			{ eViewId.Party_Top,					new ViewData("Prefabs/View/Event/Party/PartyTopPanel",eSceneId.Main,		eBgId.PartyEvent,			SoundDefine.eBgmId.None,                                true,  false, true,  Footer.eButtonType.Home) },
			{ eViewId.Party_Reward,					new ViewData("Prefabs/View/Event/Party/Reward/PartyRewardListPanel",eSceneId.Main,	eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Home) },
			{ eViewId.Party_Matching,				new ViewData("Prefabs/View/Event/Party/PartyMatchingPanel",eSceneId.Main,		eBgId.Normal,               SoundDefine.eBgmId.None,                                false, true,  true,  Footer.eButtonType.Live) },
			{ eViewId.Party_Result,					new ViewData("Prefabs/View/LiveResult/LiveResult",				eSceneId.Main,		eBgId.Normal,               SoundDefine.eBgmId.Live_Result,                         false, false, false, Footer.eButtonType.Live) },
			{ eViewId.Party_Stamp,					new ViewData("Prefabs/View/Stamp/StampEditPanel",				eSceneId.Main,		eBgId.Normal,				SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Home) },

			{ eViewId.Party_Opening_Anime,			new ViewData("Prefabs/View/Event/Party/Anime/PartyOpeningAnimePanel",eSceneId.Main,	eBgId.None,					SoundDefine.eBgmId.None,                                false, false, false, Footer.eButtonType.Home) },

			{ eViewId.Event_Unit,					new ViewData("Prefabs/View/Event/EventUnit/EventUnitPanel",						eSceneId.Main,		eBgId.Idol,					SoundDefine.eBgmId.Member,                              false, true,  true,  Footer.eButtonType.Home) },
			
			{ eViewId.AnniversaryTop,				new ViewData("Prefabs/View/Anniversary/AnniversaryTop",			eSceneId.Main,		eBgId.None,					SoundDefine.eBgmId.Anniversary,								false, false, true,  Footer.eButtonType.None) },
			
			{ eViewId.Tour_Top,						new ViewData("Prefabs/View/Event/Tour/TourTopPanel",			eSceneId.Main,		eBgId.TourEvent,					SoundDefine.eBgmId.None,                                true,  false, true,  Footer.eButtonType.Home) },
			{ eViewId.Tour_Ranking,					new ViewData("Prefabs/View/Event/Tour/Ranking/TourRankingPanel",eSceneId.Main,		eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Home) },
			{ eViewId.Tour_Reward,					new ViewData("Prefabs/View/Event/Tour/Reward/TourRewardListPanel",eSceneId.Main,	eBgId.Normal,               SoundDefine.eBgmId.Home,                                false, true,  true,  Footer.eButtonType.Home) },
			{ eViewId.Tour_Live_Detail,				new ViewData("Prefabs/View/Event/Tour/TourLiveDetailPanel",		eSceneId.Main,		eBgId.Normal,               SoundDefine.eBgmId.None,                                false, true,  true,  Footer.eButtonType.Live) },
			{ eViewId.Tour_Break,					new ViewData("Prefabs/View/Event/Tour/TourBreakPanel",			eSceneId.Main,		eBgId.None,					SoundDefine.eBgmId.Live_Select,                         true, false, false, Footer.eButtonType.Live) },
			{ eViewId.Tour_Area_Select,				new ViewData("Prefabs/View/Event/Tour/TourAreaSelectPanel",		eSceneId.Main,		eBgId.Normal,               SoundDefine.eBgmId.None,                                true,  true,  true,  Footer.eButtonType.Live) },
			{ eViewId.Tour_Result,					new ViewData("Prefabs/View/LiveResult/LiveResult",				eSceneId.Main,		eBgId.Normal,               SoundDefine.eBgmId.Live_Result,                         false, false, false, Footer.eButtonType.Live) },

			{ eViewId.Tour_Opening_Anime,			new ViewData("Prefabs/View/Event/Tour/Anime/TourOpeningAnimePanel",eSceneId.Main,		eBgId.None,					SoundDefine.eBgmId.None,                                false, false, false, Footer.eButtonType.Member) },
			{ eViewId.Tour_Result_Anime,			new ViewData("Prefabs/View/Event/Tour/Anime/TourResultAnimePanel",eSceneId.Main,		eBgId.None,					SoundDefine.eBgmId.None,                                false, false, false, Footer.eButtonType.Member) },
			{ eViewId.Tour_Live_Select,				new ViewData("Prefabs/View/LiveSelect/LiveSelectBasePanel",		eSceneId.Main,		eBgId.LiveSelect,			SoundDefine.eBgmId.Live_Select,                         true,  true,  true,  Footer.eButtonType.Live) },
			{ eViewId.Tour_Live_Select_Party,		new ViewData("Prefabs/View/LiveSelect/LiveSelectBasePanel",		eSceneId.Main,		eBgId.LiveSelect,			SoundDefine.eBgmId.Live_Select,                         true,  true,  true,  Footer.eButtonType.Live) },
			
			{ eViewId.Lottery_Top,					new ViewData("Prefabs/View/Campaign/Lottery/LotteryTop",		eSceneId.Main,      eBgId.LotteryTop,			SoundDefine.eBgmId.Lottery,                             false, true,  true,  Footer.eButtonType.Home) },
			{ eViewId.Lottery_Finish_Anime,			new ViewData("Prefabs/View/Campaign/Lottery/LotteryOneTimeAnimePanel",  eSceneId.Main,      eBgId.LotteryFinishAnime,	SoundDefine.eBgmId.Lottery,								false, false, false, Footer.eButtonType.None) },
			{ eViewId.Lottery_All_Reward,			new ViewData("Prefabs/View/Campaign/Lottery/LotteryAllRewardPanel",eSceneId.Main,	eBgId.None,					SoundDefine.eBgmId.Lottery,								false, true,  true,  Footer.eButtonType.None) },
        };

        /// <summary>
        /// 背景タグ
        /// </summary>
        public enum eBgId
		{
			/// <summary>
			/// None is index 0 of _bgData, whose row has an empty sprite name, and GetBgData
			/// returns that row for any out-of-range id.
			/// </summary>
			None,

			/// <summary>
			/// Office is 1. Its _bgData row is built by formatting 1002 with BgNameFormat, which
			/// gives Bg/Bg_1002/Bg_1002.
			/// </summary>
			Office,
			LiveRoom,
			/// <summary>
			/// Normal is 3. Many views share it, and its _bgData row has an empty sprite name.
			/// </summary>
			Normal,
			Live,
			LiveSelect,
			SoundGapTest,
			
			/// <summary>
			/// Title is 7. Title and Title_half (8) are the only rows with fixed paths that are not
			/// built from BgNameFormat.
			/// </summary>
			Title,
			Title_half,

			/// <summary>
			/// Room is 9 and RoomOther is 10; both rows have an empty sprite name.
			/// </summary>
			Room,

            RoomOther,

			Card,

			Idol,

			StorySelect,
			StoryAnim,

			LoginBonus,
			LoginBonusAnim,

			TutorialIdol,

			IdolTopics,

			PanelMission,

			GachaSelect,
			GachaBlank,

			/// <summary>
			/// From AtaponEvent (22) to PartyEvent (26) the rows are empty except MedleyBreak (25),
			/// which is formatted from 5002.
			/// </summary>
			AtaponEvent,
			CaravanEvent,
			MedleyEvent,
			MedleyBreak,
			PartyEvent,

			/// <summary>
			/// Anniversary is 27, and its row is formatted from 5901.
			/// </summary>
			Anniversary,

			/// <summary>
			/// Announce (28) comes after Anniversary both here and in _bgData. Moving a member in
			/// only one of the two would make every later id read its neighbour's row.
			/// </summary>
			Announce,
			
			/// <summary>
			/// TourEvent is 29 and TourBreak is 30; the TourBreak row is formatted from 5023.
			/// </summary>
			TourEvent,
			TourBreak,

			/// <summary>
			/// LotteryTop is 31, LotteryFinishAnime 32 and LotteryAllReward 33. The last is
			/// formatted from 5912 and is the final row of _bgData.
			/// </summary>
			LotteryTop,
			LotteryFinishAnime,
			LotteryAllReward,

			/// <summary>
			/// Max is 34, the number of real background ids. It must equal the length of _bgData,
			/// because GetBgData checks only against Max and then indexes the array directly.
			/// </summary>
			Max,
		}

		/// <summary>
		/// 背景データ
		/// </summary>
		public struct BgData
		{
			/// <summary>
			/// Sprite resource path. It is an empty string in 26 of the 34 rows.
			/// </summary>
			public string						_spriteName;

			/// <summary>
			/// Wraps one path; BgData holds no other state.
			/// </summary>
			public BgData(string spriteName)
			{
				_spriteName				= spriteName;
			}
		}
		/// <summary>
		/// Equals eBgId.Max and the length of _bgData (34). GetBgData bounds its index with
		/// eBgId.Max, not with this constant, so the two must be kept equal by hand when a
		/// background is added.
		/// </summary>
		public const int BG_NUM = 34;

		/// <summary>
		/// The same argument fills both {0:D4} slots, padded with zeros to at least four digits:
		/// 1002 yields Bg/Bg_1002/Bg_1002, and 5 would yield Bg/Bg_0005/Bg_0005. It must stay
		/// declared above _bgData, because static field initializers run in textual order and a
		/// null format at that point would make string.Format throw during type initialization. It
		/// is not readonly, and reassigning it later does not change rows already built.
		/// </summary>
		public static string BgNameFormat = "Bg/Bg_{0:D4}/Bg_{0:D4}";

		/// <summary>
		/// 背景データ
		/// </summary>
		public static readonly BgData[]			_bgData = {
			/* eBgTag.None */				new BgData(string.Empty),
			/* eBgTag.Office */				new BgData(string.Format(BgNameFormat, 1002)),
			/* eBgTag.LiveRoom */			new BgData(string.Format(BgNameFormat, 1003)),
			/* eBgTag.Normal */				new BgData(string.Empty),
			/* eBgTag.Live */				new BgData(string.Empty),
			/* eBgTag.LiveSelect */			new BgData(string.Empty),
			/* eBgTag.SoundGapTest */		new BgData(string.Empty),

			/* eBgTag.Title */				new BgData("Bg/BgTitle/bg_title"),
			/* eBgTag.Title_half */			new BgData("Bg/BgTitle/bg_title_half"),

            /* eBgTag.Room */				new BgData(string.Empty),
            
			/* eBgTag.RoomOther */			new BgData(string.Empty),

			/* eBgTag.Card */				new BgData(string.Empty),

			/* eBgTag.Idol */				new BgData(string.Empty),

			/* eBgTag.StorySelect */		new BgData(string.Empty),
			/* eBgTag.StoryAnim */			new BgData(string.Empty),

			/* eBgTag.LoginBonus */			new BgData(string.Empty),
			/* eBgTag.LoginBonusAnim */		new BgData(string.Empty),

			/* eBgTag.TutorialIdol */		new BgData(string.Empty),

			/* eBgTag.IdolTopics */			new BgData(string.Empty),

			/* eBgTag.PanelMission */		new BgData(string.Empty),

			/* eBgTag.GachaSelect */		new BgData(string.Empty),
			/* eBgTag.GachaBlank */			new BgData(string.Empty),

			/* eBgTag.AtaponEvent */		new BgData(string.Empty),
			/* eBgTag.CaravanEvent */		new BgData(string.Empty),
			/* eBgTag.MedleyEvent */		new BgData(string.Empty),
			/* eBgTag.MedleyBreak */		new BgData(string.Format(BgNameFormat, 5002)),
			/* eBgTag.PartyEvent */			new BgData(string.Empty),

			/* eBgTag.Anniversary */		new BgData(string.Format(BgNameFormat, 5901)),

			/* eBgTag.Announce */			new BgData(string.Empty),
			
			/* eBgTag.TourEvent */			new BgData(string.Empty),
			/* eBgTag.TourBreak */			new BgData(string.Format(BgNameFormat, 5023)),
			/* eBgTag.LotteryTop */			new BgData(string.Empty),
			/* eBgTag.LotteryFinishAnime */	new BgData(string.Empty),
			/* eBgTag.LotteryAllReward */	new BgData(string.Format(BgNameFormat, 5912)),
		};

		/// <summary>
		/// Public static and not readonly, so a write anywhere changes the value every reader sees.
		/// Nothing in this class reads either dimension; the default pair is 1280 by 824.
		/// </summary>
		public static int DefaultBackgroundWidth = 1280;
		public static int DefaultBackgroundHeight = 824;


		/// <summary>
		/// Sceneタグ定義
		/// </summary>
		public enum eSceneId
		{
			/// <summary>
			/// None is 0 and indexes the empty string in _sceneName; GetSceneName falls back to it.
			/// </summary>
			None,

			/// <summary>
			/// Title is 1 and Main is 2. Each member's number is its index in _sceneName, so
			/// _sceneName[1] is "Title".
			/// </summary>
			Title,
			Main,
			Live,

			SoundGapTest,   // Test

			/// <summary>
			/// Room is 5 and Story is 6. Inserting a scene here without inserting its name at the
			/// same position in _sceneName would shift every later name by one.
			/// </summary>
			Room,

			Story,          // 物語シーン

			/// <summary>
			/// Max is 7, equal to the length of _sceneName, and it is the bound GetSceneName checks
			/// against.
			/// </summary>
			Max,
		}

		/// <summary>
		/// Sceneの名前を取得.
		/// </summary>
		/// <returns>sceneタグ</returns>
		/// <param name="sceneId">Scene  ID</param>
		public static string GetSceneName(eSceneId sceneId)
		{
			// The first comparison catches negative values cast into the enum, and the second
			// catches any value from Max (7) upward. Example: (eSceneId)9 becomes None and the
			// method returns string.Empty, while eSceneId.Story (6) passes and returns "Story".
			if (sceneId < StageSceneDefine.eSceneId.None || StageSceneDefine.eSceneId.Max <= sceneId)
			{
				sceneId = StageSceneDefine.eSceneId.None;
			}
			// Indexes the array by the enum's number, so the result is right only while _sceneName
			// lists names in eSceneId order with exactly Max entries. The array is readonly only
			// as a reference, so writing an element changes what this returns.
			return StageSceneDefine._sceneName[(int)sceneId];
		}

		/// <summary>
		/// 指定シーンのViewデータを取得.
		/// </summary>
		/// <returns>The scene view data.</returns>
		/// <param name="viewId">View ID.</param>
		public static ViewData GetViewData(eViewId viewId)
		{
			// The same clamp as in GetSceneName, against eViewId.Max (2700). eViewId.Error (2701)
			// and (eViewId)(-5) both become None.
			if (viewId < StageSceneDefine.eViewId.None || StageSceneDefine.eViewId.Max <= viewId)
			{
				viewId = StageSceneDefine.eViewId.None;
			}
			// The clamp covers only values outside 0 to 2699. An in-range value with no dictionary
			// entry, such as 15 in the gap between AnnounceSub (14) and Live_Select (100), reaches
			// the indexer, which throws KeyNotFoundException. The ViewData returned is a copy of
			// the stored struct.
			return StageSceneDefine._viewDataDictionary[viewId];
		}

		/// <summary>
		/// 指定した背景のデータを取得.
		/// </summary>
		/// <returns>The background data.</returns>
		/// <param name="bgId">Background ID.</param>
		public static BgData GetBgData(eBgId bgId)
		{
			// Clamps against eBgId.Max (34): (eBgId)40 becomes None and returns the row with an
			// empty sprite name.
			if (bgId < StageSceneDefine.eBgId.None || StageSceneDefine.eBgId.Max <= bgId)
			{
				bgId = StageSceneDefine.eBgId.None;
			}
			// A direct array index, so _bgData must hold its rows in eBgId order. For example,
			// eBgId.TourBreak (30) returns the row formatted from 5023.
			return StageSceneDefine._bgData[(int)bgId];
		}
	}
}
