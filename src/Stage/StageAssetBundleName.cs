// StageAssetBundleName.cs
//   Assetbundle名定義を記述しているクラス

namespace Stage
{
	//--------------------------------------------
	//! @brief	Assetbundle名定義を記述しているクラス
	//--------------------------------------------
	public class StageAssetBundleName
	{
		// UnityEngine.Object型から拡張子を取得する際に参照
		// UnityEngineの関数が引数に使えないので、ここで定数定義してます。
		public const string UNITY3D_EXTENSION_NAME = ".unity3d";

		// ここのデータをリネームすると、BUNDLE のPATHが変わるので、リネームは極力避けて下さい

		// 汎用テクスチャ（チュートリアルカードなど）
		public const string ATLAS_COMMONNEW						= "atlas_commonnew.unity3d";

		// ライブ
		public const string ATLAS_LIVE_SELECT					= "atlas_scene_liveselect.unity3d";
		/// <summary>
		/// Each value here is a const string, so the compiler copies it into every method that
		/// reads it. After a value changes, each assembly that refers to it must be rebuilt before
		/// it sees the new name. Names without a format item, such as this one, are used exactly as
		/// written.
		/// </summary>
		public const string ATLAS_LIVE							= "atlas_live.unity3d";
		public const string ATLAS_LIVE_RESULT					= "atlas_scene_liveresult.unity3d";
		public const string ATLAS_LIVE_SELECT_AND_RESULT_COMMON	= "atlas_scene_livecommon.unity3d";

		// アイテム画像
		public const string ATLAS_ITEM							= "atlas_item.unity3d";

		// メニューUI
		public const string ATLAS_MENU							= "atlas_menu.unity3d";

		// アルバムUI
		public const string ATLAS_ALBUM							= "atlas_album.unity3d";

		// プレゼントBOX UI
		public const string ATLAS_PRESENT						= "atlas_present.unity3d";

		// 噂話UI
		public const string ATLAS_GOSSIP                        = "atlas_gossip.unity3d";

		// プロデューサーランクUI
		public const string ATLAS_PRODUCERRANK                  = "atlas_producerrank.unity3d";

		// フレンドUI
		public const string ATLAS_FRIEND						= "atlas_friend.unity3d";

		// プロフィールUI
		public const string ATLAS_PROFILE						= "atlas_profile.unity3d";

        // カード詳細
        public const string ATLAS_DETAIL = "atlas_detail.unity3d";

		// カード画像など共通ATLAS
		public const string ATLAS_CARDICONCOMMON				= "atlas_cardiconcommon.unity3d";

		// サポートUI
		public const string ATLAS_SUPPORT						= "atlas_support.unity3d";

		// ストーリー一覧
		public const string ATLAS_STORY							= "atlas_story.unity3d";

		// ガチャ共通（ボタン等）
		public const string ATLAS_GACHA_COMMON                  = "atlas_gacha_common.unity3d";

		// ガチャ選択画面
		public const string ATLAS_GACHA_SELECT					= "atlas_gacha.unity3d";

		// メンバー一覧
		public const string ATLAS_MEMBER						= "atlas_member.unity3d";

		// メンバー一覧 カード保管庫
		public const string ATLAS_MEMBER_CARDSTORAGE			= "atlas_membercardstorage.unity3d";

		// 部屋共通UI
		public	const string ATLAS_ROOM						= "atlas_room_common.unity3d";

		// ホーム
		public const string ATLAS_HOME							= "atlas_home.unity3d";

		// チュートリアル
		public const string ATLAS_TUTORIAL						= "atlas_tutorial.unity3d";

		// SHOP
		public const string ATLAS_SHOP							= "atlas_shop.unity3d";

		// アタポンミニゲーム画像
		public const string ATLAS_ATAPON 						= "atlas_ataponcommon.unity3d";

		// キャラバンステージ画像
		public const string ATLAS_CARAVAN						= "atlas_caravancommon.unity3d";

		// メドレーステージ画像
		public const string ATLAS_MEDLEY						= "atlas_medleycommon.unity3d";

		// みんなの季節画像
		public const string ATLAS_PARTY							= "atlas_partycommon.unity3d";

		// イベント共通Atlas
		public const string ATLAS_EVENTCOMMON					= "atlas_eventcommon.unity3d";

		// ミッション共通
		public const string ATLAS_MISSION_COMMON				= "atlas_mission.unity3d";

		// 称号
		public const string ATLAS_EMBLEM						= "atlas_emblem.unity3d";

		// ギャラリー
		public const string ATLAS_GALLERY						= "atlas_gallery.unity3d";

		// Tour
		public const string ATLAS_TOUR							= "atlas_tourcommon.unity3d";

		//NameCard
		public const string ATLAS_NAME_CARD_COMMON				= "atlas_namecardcommon.unity3d";

		//記念日
		public const string ATLAS_ANNIVERSARY               	= "atlas_anniversary.unity3d";

		// 着せ替え選択UI
		public const string ATLAS_DRESS_SELECT					="atlas_dressselect.unity3d";

		// 抽選会
		public const string ATLAS_LOTTERY						= "atlas_campaign_lottery.unity3d";

		// 着せ替えショップUI
		public const string ATLAS_DRESS_SHOP					="atlas_dressshop.unity3d";

		// ====== アニメ演出 ============================================
		// イベント
		public const string ANIME_CARAVAN_RESULT_SR				= "anime_fl_eve_resultcaravansr_00.unity3d";
		/// <summary>
		/// The trailing _00 in these names is literal text, not a format item, so it is part of the
		/// bundle name itself. Choosing a different variant means choosing a different constant.
		/// </summary>
		public const string ANIME_CARAVAN_RESULT_MAIN_RARE		= "anime_fl_eve_resultcaravansrplus_00.unity3d";
		public const string ANIME_CARAVAN_JACKET_TEXT			= "anime_fl_eve_selectjackettext_00.unity3d";
		public const string ANIME_MEDLEY_RESULT_ENCORE			= "anime_fl_eve_resultencore_00.unity3d";
		public const string ANIME_MEDLEY_MUSIC_CATEGORY			= "anime_fl_eve_musiccategory_00.unity3d";
		public const string ANIME_MEDLEY_CD_JACKET				= "anime_fl_eve_cdjacket_00.unity3d";
		public const string ANIME_PARTY_COUNT_DOWN				= "anime_fl_eve_countdown_00.unity3d";
		public const string ANIME_PARTY_STAMP_ICON				= "anime_fl_stampicon_00.unity3d";
		public const string ANIME_PARTY_RESULT_MAIN_RARE		= "anime_fl_eve_resultpartysrplus_00.unity3d";
		public const string ANIME_PARTY_RESULT_SR				= "anime_fl_eve_resultpartysr_00.unity3d";
		public const string ANIME_PARTY_WAIT_PLAYERS			= "anime_fl_eve_waitplayers_00.unity3d";
		/// <summary>
		/// {0:000000} is a custom numeric format that pads with zeros to six digits: 42 gives
		/// anime_fl_eve_drop_000042_00.unity3d. A longer value is written in full rather than cut,
		/// so 1234567 gives anime_fl_eve_drop_1234567_00.unity3d.
		/// </summary>
		public const string ANIME_DROP_SPECIAL					= "anime_fl_eve_drop_{0:000000}_00.unity3d";
		public const string ANIME_DROP_SR						= "anime_fl_eve_dropcommonsr_00.unity3d";
		public const string ANIME_DROP_SSR						= "anime_fl_eve_dropcommonssr_00.unity3d";
		public const string ANIME_DROP_WHITEOUT					= "anime_fl_eve_dropcommonwhiteout_00.unity3d";
		public const string ANIME_TOUR_AREA_SELECT				= "anime_fl_eve_area_00.unity3d";
		public const string ANIME_TOUR_AREA_SELECT_ICON			= "anime_fl_eve_areaicon_00.unity3d";
		public const string ANIME_TOUR_JACKET_TEXT				= "anime_fl_eve_selectjackettexttour_00.unity3d";
		public const string ANIME_TOUR_RESULT					= "anime_fl_eve_toursresult_00.unity3d";
		public const string ANIME_TOUR_TITLE_LIVE_SUCCESS		= "anime_fl_eve_titlelivetour_00.unity3d";

		// シーン切り替え共通
		public	const string ANIME_COMMON_SCENE_CHANGE_00     	= "anime_fl_cmn_scenechange_00.unity3d";
		/// <summary>
		/// The three scene change names differ only in a literal final number. There is no format
		/// item to select among them.
		/// </summary>
		public	const string ANIME_COMMON_SCENE_CHANGE_01     	= "anime_fl_cmn_scenechange_01.unity3d";
		public	const string ANIME_COMMON_SCENE_CHANGE_02     	= "anime_fl_cmn_scenechange_02.unity3d";

		// 背景アニメ共通
		public	const string ANIME_BACKGROUND             		= "anime_fl_cmn_bg_{0:00}.unity3d";

		// 編成カーソル共通
		public	const string ANIME_COMMON_HENSEI_CURSOR_00		= "anime_fl_cmn_henseicursor_00.unity3d";
		public	const string ANIME_COMMON_HENSEI_DOWNCORSOR_00	= "anime_fl_cmn_henseidowncursor_00.unity3d";
		public	const string ANIME_COMMON_HENSEI_UPCORSOR_00	= "anime_fl_cmn_henseiupcursor_00.unity3d";

		// マイルーム
		public	const string ANIME_MYSTUDIO_VOICE       		= "anime_fl_mys_voice_01.unity3d";

		// ライブ
		public	const string ANIME_LIVE_SELECT_DIFFICULTY_BUTTON	= "anime_fl_lis_difficultybutton_00.unity3d";
		public	const string ANIME_LIVE_SELECT_LIST_CHANGE          = "anime_fl_lis_listchange_00.unity3d";
		public	const string ANIME_LIVE_PINYA_REQUEST               = "anime_fl_lis_randomselect_00.unity3d";
		public	const string ANIME_LIVE_CYALUME                     = "anime_fl_liv_cyalume_00.unity3d";
		public	const string ANIME_LIVE_FAILURE                     = "anime_fl_liv_failure_00.unity3d";
		public	const string ANIME_LIVE_FEAVER                      = "anime_fl_liv_fever_00.unity3d";
		public	const string ANIME_LIVE_FULLCOMBO                   = "anime_fl_liv_fullcombo_00.unity3d";
		public	const string ANIME_LIVE_PERFECTCOMBO                = "anime_fl_liv_perfectcombo_00.unity3d";
		public	const string ANIME_LIVE_LIFE                        = "anime_fl_liv_life_00.unity3d";
		public	const string ANIME_LIVE_LIVECLEAR                   = "anime_fl_liv_liveclear_00.unity3d";
		public	const string ANIME_LIVE_REHEARSALEXIT               = "anime_fl_liv_rehearsalexit_00.unity3d";
		public	const string ANIME_LIVE_LONGTAPSTAR                 = "anime_fl_liv_longtapstar_00.unity3d";
		public	const string ANIME_LIVE_NOTES_STAR                   = "anime_fl_liv_notes_star_00.unity3d";
		public	const string ANIME_LIVE_READY                       = "anime_fl_liv_ready_00.unity3d";
		public	const string ANIME_LIVE_SCOREFLASH                  = "anime_fl_liv_scoreflash_00.unity3d";
		public	const string ANIME_LIVE_SPOTLIGHT                   = "anime_fl_liv_spotlight_00.unity3d";
		/// <summary>
		/// The suffixes do not follow declaration order here: TAP uses _03 and TAPLIGHT uses _02.
		/// The bundle loaded depends on which constant is read, not on where it sits in this list.
		/// </summary>
		public	const string ANIME_LIVE_TAP                         = "anime_fl_liv_tap_03.unity3d";
		public	const string ANIME_LIVE_TAPLIGHT                    = "anime_fl_liv_tap_02.unity3d";
		/// <summary>
		/// The prefix inside a value need not match the group heading above it. These two use
		/// anime_fl_tutorial even though they are declared among the live names.
		/// </summary>
		public	const string ANIME_LIVE_TUTORIAL1                   = "anime_fl_tutorial_main_00.unity3d";
		public	const string ANIME_LIVE_TUTORIAL2                   = "anime_fl_tutorial_main_01.unity3d";
		public	const string ANIME_LIVE_LESSON                      = "anime_fl_tutorial_lessonclear_00.unity3d";        // ライブレッスンの特殊パネル
		/// <summary>
		/// Unlike its neighbours, this name has no numeric suffix at all.
		/// </summary>
		public 	const string ANIME_LIVE_2DCHARA                     = "anime_fl_liv_2dchara.unity3d";                    // ライブ演出(2Dキャラ)
		/// <summary>
		/// D4 is the standard decimal format with at least four digits: 7 gives
		/// anime_fl_liv_2dbg_0007.unity3d. D works only on integral types, and formatting a float
		/// or double with it throws FormatException.
		/// </summary>
		public 	const string ANIME_LIVE_2DBG                        = "anime_fl_liv_2dbg_{0:D4}.unity3d";                // ライブ演出(2D背景)
		/// <summary>
		/// This shares the cyalume stem with ANIME_LIVE_CYALUME and differs only by _01 instead of
		/// _00.
		/// </summary>
		public 	const string ANIME_LIVE_2DCYALUME                   = "anime_fl_liv_cyalume_01.unity3d";                 // ライブ演出(2Dサイリウム)
		public	const string ANIME_LIVE_CUTIN                       = "anime_fl_liv_cutin_00.unity3d";					 // ライブ演出(カットイン)
		public	const string ANIME_LIVE_RESULT_EVALUATION_CHARA     = "anime_fl_lir_evaluation_bc_00.unity3d";           // リザルト演出(結果発表(バックのキャラ))
		public	const string ANIME_LIVE_RESULT_EVALUATION_TEXT      = "anime_fl_lir_evaluation_tl_00.unity3d";           // リザルト演出(結果発表)
		/// <summary>
		/// The four cardnew names run from _00 to _03, one fixed constant per result variant,
		/// rather than one pattern formatted with a number.
		/// </summary>
		public	const string ANIME_LIVE_RESULT_CARD_NEW             = "anime_fl_lir_cardnew_00.unity3d";                 // リザルト演出(カードNEW!)
		public	const string ANIME_LIVE_RESULT_CARD_CARAVAN         = "anime_fl_lir_cardnew_01.unity3d";                 // リザルト演出(カードNEW!)　キャラバン
		public	const string ANIME_LIVE_RESULT_CARD_PARTY           = "anime_fl_lir_cardnew_02.unity3d";                 // リザルト演出(カードNEW!)　みんなの季節
		public	const string ANIME_LIVE_RESULT_CARD_PINYA_REQUEST   = "anime_fl_lir_cardnew_03.unity3d";                 // リザルト演出(カードNEW!) ピニャコラーダ受注
		public	const string ANIME_LIVE_RESULT_NEW                  = "anime_fl_lir_iconnew_00.unity3d";                 // リザルト演出(NEW!)
		public	const string ANIME_LIVE_RESULT_FULL_COMBO           = "anime_fl_lir_fullcombo_00.unity3d";               // リザルト演出(フルコンボ)
		public	const string ANIME_LIVE_RESULT_LEVEL_UP_TITLE       = "anime_fl_lir_poptitlelvup_00.unity3d";            // リザルト演出(ランクアップ)
		public	const string ANIME_LIVE_RESULT_HEART_MAX_TITLE      = "anime_fl_lir_poptitleshinaidomax_00.unity3d";     // リザルト演出(信頼度MAX)
		public	const string ANIME_LIVE_RESULT_REWARD_BUTTON        = "anime_fl_lir_rewardbutton_00.unity3d";            // リザルト演出(報酬ボタン)
		public	const string ANIME_LIVE_RESULT_REWARD_FRONT         = "anime_fl_lir_rewardfront_00.unity3d";             // リザルト演出(報酬フロント)
		public	const string ANIME_LIVE_RESULT_TITLE_LIVE_SUCCESS   = "anime_fl_lir_titlelivesuccess_00.unity3d";        // リザルト演出(LIVE SUCCESS!!)
		public	const string ANIME_LIVE_RESULT_HEART_MAX_FLOWER     = "anime_fl_sinaidomax_flowerpetal_00.unity3d";      // リザルト演出(信頼度MAX(花の演出))
		public	const string ANIME_LIVE_RESULT_HEART_MAX_HEART      = "anime_fl_sinaidomax_heart_00.unity3d";            // リザルト演出(信頼度MAX(ハートの演出))
		public	const string ANIME_LIVE_RESULT_HEART_MAX_MAIN       = "anime_fl_sinaidomax_main_00.unity3d";             // リザルト演出(信頼度MAX(モーダル演出))
		public	const string ANIME_LIVE_RESULT_PRODUCER_RANK_UP     = "anime_fl_producerrankup_main_00.unity3d";         // プロデューサーランクアップ(モーダル演出)
		/// <summary>
		/// The evaluation names continue the numbering of the entries above: bc_01 follows bc_00,
		/// and tl_01 to tl_04 follow tl_00.
		/// </summary>
		public	const string ANIME_LIVE_RESULT_ATAPON_EVALUATION_CHARA = "anime_fl_lir_evaluation_bc_01.unity3d";           // リザルト演出(結果発表(バックのキャラ))
		public	const string ANIME_LIVE_RESULT_ATAPON_EVALUATION_TEXT  = "anime_fl_lir_evaluation_tl_01.unity3d";           // リザルト演出(結果発表)
		public	const string ANIME_LIVE_RESULT_MEDLEY_EVALUATION_TEXT = "anime_fl_lir_evaluation_tl_02.unity3d";           // リザルト演出(結果発表メドレー)
		public	const string ANIME_LIVE_RESULT_MEDLEY_ENCORE_EVALUATION_TEXT = "anime_fl_lir_evaluation_tl_03.unity3d";     // リザルト演出(結果発表メドレーアンコール)
		public	const string ANIME_LIVE_RESULT_PARTY_EVALUATION_TEXT  = "anime_fl_lir_evaluation_tl_04.unity3d";           // リザルト演出(結果発表みんなの季節)

		// ストーリー一覧
		public	const string ANIME_STORY                      		= "anime_fl_sty_emotion_00.unity3d"; 				 // 表情共通

		// ログインボーナス
		public	const string ANIME_LOGINBONUS                 		= "anime_fl_lib_main_00.unity3d";
		/// <summary>
		/// STARTDASH and CAMPAIGN share one stem and differ only in the literal _00 and _01.
		/// </summary>
		public	const string ANIME_LOGINBONUS_STARTDASH       		= "anime_fl_lib_campaign_00.unity3d";
		public	const string ANIME_LOGINBONUS_CAMPAIGN        		= "anime_fl_lib_campaign_01.unity3d";

		// 部屋
		public	const string ANIME_ROOM_DELIVERYBOX            		= "anime_fl_rom_deliveryboxgacha_{0:00}.unity3d";
		public	const string ANIME_ROOM_IQUALIZER              		= "anime_fl_rom_equalizer_00.unity3d";
		public	const string ANIME_ROOM_ICONLVUP               		= "anime_fl_rom_iconlvup_00.unity3d";
		public	const string ANIME_ROOM_ICONBOX                		= "anime_fl_rom_iconbox_00.unity3d";
		public	const string ANIME_ROOM_ICONPRESENT            		= "anime_fl_rom_iconpresent_00.unity3d";
		public	const string ANIME_ROOM_SOUND_NEW              		= "anime_fl_rom_iconnew_00.unity3d";
		public	const string ANIME_ROOM_ICON_TICKET            		= "anime_fl_rom_iconticket_00.unity3d";
		/// <summary>
		/// 12 gives anime_fl_room_bg_anime_0012.unity3d.
		/// </summary>
		public	const string ANIME_ROOM_BG_ANIME              		= "anime_fl_room_bg_anime_{0:D4}.unity3d";

		// チュートリアル
		public	const string ANIME_TUTORIAL_LIVE_RESULT        		= "anime_fl_tutorial_liveresult_00.unity3d";
		/// <summary>
		/// {0:00} pads to two digits, so 3 gives anime_fl_tutorial_touchicon_03.unity3d. A negative
		/// value gets a leading minus sign.
		/// </summary>
		public	const string ANIME_TUTORIAL_ARROW              		= "anime_fl_tutorial_touchicon_{0:00}.unity3d";

		// 編成
		public	const string ANIME_PANEL_MISSION_PANEL         		= "anime_fl_pnl_panel_00.unity3d";
		public	const string ANIME_PANEL_MISSION_SEAT          		= "anime_fl_pnl_seat_00.unity3d";
		public	const string ANIME_PANEL_MISSION_UNLOCK        		= "anime_fl_pnl_unlock_00.unity3d";

		// アナウンス
		public	const string ANNOUNCE_GACHA_ANIM               		= "anime_fl_anc_cardintroduce_00.unity3d";
		/// <summary>
		/// The three announce names take the same four-digit number. Formatting each with 15 gives
		/// announce_announce_bg_0015.unity3d, announce_announce_text_0015.unity3d and
		/// announce_announce_title_0015.unity3d.
		/// </summary>
		public	const string ANNOUNCE_BG                       		= "announce_announce_bg_{0:D4}.unity3d";
		public	const string ANNOUNCE_TEXT                     		= "announce_announce_text_{0:D4}.unity3d";
		public	const string ANNOUNCE_TITLE                    		= "announce_announce_title_{0:D4}.unity3d";

		// 抽選会
		public	const string ANIME_LOTTELY_TOP                 		= "anime_fl_cmp_lotterytop_00.unity3d";
		public	const string ANIME_LOTTELY_FINISH               	= "anime_fl_cmp_lotteryresult_00.unity3d";

		// ====== リソース定義 =========================================
		// ボーナス画像
		public	const string DAILY_BONUS 							= "dailybonus_{0:D4}.unity3d";

		// カードのジャケット
		public	const string JACKET 								= "jacket_{0:D4}.unity3d";

		// ライブ画像
		public	const string LIVE_ATLAS_LIVEUI 						= "live_atlas_liveui.unity3d";
		public	const string LIVE_ATLAS_LIVEUIADD 					= "live_atlas_liveuiadd.unity3d";
		public	const string LIVE_ATLAS_LIVEUIADD_SMALL 			= "live_atlas_liveuiaddsmallline.unity3d";
		public	const string LIVE_ATLAS_LIVEUI_WITHOUTNOTE 			= "live_atlas_liveuiwithoutnote.unity3d";
		/// <summary>
		/// D2 pads to two digits, so 1 gives live_atlas_noteui_01.unity3d. NOTE and NOTE_SMALL take
		/// the same number, so one value names both sizes.
		/// </summary>
		public	const string LIVE_ATLAS_NOTE 						= "live_atlas_noteui_{0:D2}.unity3d";
		public	const string LIVE_ATLAS_NOTE_SMALL 					= "live_atlas_noteuismall_{0:D2}.unity3d";
		/// <summary>
		/// The main background is padded to four digits and the sub background to two. For 5 these
		/// give live_bg2d_bg_live_0005.unity3d and live_bg2d_bg_live_cl_05.unity3d.
		/// </summary>
		public	const string LIVE_BG2D 								= "live_bg2d_bg_live_{0:D4}.unity3d";
		public	const string LIVE_SUBBG2D 							= "live_bg2d_bg_live_cl_{0:D2}.unity3d";

		// スタンプ
		public	const string STAMP 									= "stamp_{0:D6}.unity3d";

		// カード
		public	const string CARD_PETIT								= "card_petit_{0:D6}.unity3d";
		/// <summary>
		/// The card size names share one six-digit number and differ only in their suffix. For 123
		/// they run from card_000123_ss.unity3d to card_000123_xl.unity3d.
		/// </summary>
		public	const string CARD_SS 								= "card_{0:D6}_ss.unity3d";
		public	const string CARD_S 								= "card_{0:D6}_s.unity3d";
		public	const string CARD_M 								= "card_{0:D6}_m.unity3d";
		public	const string CARD_SM 								= "card_{0:D6}_sm.unity3d";
		public	const string CARD_L 								= "card_{0:D6}_l.unity3d";
		public	const string CARD_XL 								= "card_{0:D6}_xl.unity3d";
		/// <summary>
		/// {0} has no width, so 123 gives card_123_circle.unity3d. Any zero padding has to come
		/// from the argument itself.
		/// </summary>
		public	const string CARD_CIRCLE 							= "card_{0}_circle.unity3d";  // cardId[6:0]_circle.unity3d
		public	const string CARD_DEFAULT 							= "card_default.unity3d";
		public	const string CARD_BG 								= "card_bg_{0:D6}.unity3d";
		/// <summary>
		/// This takes two arguments: (123, 1) gives card_bg_000123_01.unity3d. string.Format throws
		/// FormatException if a format item refers to an argument that was not passed.
		/// </summary>
		public	const string CARD_BG_VERTICAL 						= "card_bg_{0:D6}_{1:D2}.unity3d"; // card_bg_000000_00.unity3d
		/// <summary>
		/// For a non-negative integer, {0:000000} gives the same text as D6: 7 gives
		/// card_spine_000007.unity3d.
		/// </summary>
		public	const string CARD_SPINE 							= "card_spine_{0:000000}.unity3d"; // card_spine_000000.unity3d
		/// <summary>
		/// Audio entries end in .acb and start with a folder prefix such as v/. This one has no
		/// padding, so 123 gives v/card_123.acb.
		/// </summary>
		public 	const string CARD_SE 								= "v/card_{0}.acb";								   // カードSE
		public 	const string CARD_LIVE 								= "card_live_{0}.unity3d";						   // フルカード
		/// <summary>
		/// For the same integer, CARD_VOICE pads and CARD_SE does not. 123 gives v/card_000123.acb
		/// here but v/card_123.acb above, so the two name different files.
		/// </summary>
		public 	const string CARD_VOICE 							= "v/card_{0:000000}.acb";						   // カード風ボイス
		/// <summary>
		/// (123, 2) gives card_gacha_000123_02_title.unity3d. CARD_SIGN takes the same two
		/// arguments and changes only the suffix.
		/// </summary>
		public	const string CARD_TITLE_NAME						= "card_gacha_{0:000000}_{1:00}_title.unity3d";		// カード + カード練度ごとのタイトル名
		public	const string CARD_SIGN								= "card_gacha_{0:000000}_{1:00}_sign.unity3d";		// カード + カード練度ごとのサインが入った所

		// キャラ
		public	const string CHARA_BASE 							= "chara_{0:D3}_{1:D2}_base.unity3d";
		/// <summary>
		/// This takes three numbers: (5, 1, 3) gives chara_005_01_face_03.unity3d.
		/// </summary>
		public	const string CHARA_FACE 							= "chara_{0:D3}_{1:D2}_face_{2:D2}.unity3d";
		public	const string CHARA_ICON 							= "chara_icon_{0:D3}.unity3d";
		/// <summary>
		/// {0:D3} here and {0:000} in CAHRA_VOICE both turn 5 into v/chara_005.acb. For the same
		/// non-negative integer, these two constants produce the same name.
		/// </summary>
		public 	const string CHARA_SE 								= "v/chara_{0:D3}.acb";								 // 風SE
		public 	const string CAHRA_VOICE 							= "v/chara_{0:000}.acb"; 							 // キャラごとのボイス
		/// <summary>
		/// Only the first number is padded: (5, 2, 3) gives v/chara_005_2_3.acb.
		/// </summary>
		public 	const string CAHRA_VOICE_SINGLE 					= "v/chara_{0:000}_{1}_{2}.acb";					 // キャラの個別ボイス
		/// <summary>
		/// Here the third argument is padded to two digits: (5, 2, 3) gives
		/// v/charasplit_005_2_03.acb.
		/// </summary>
		public 	const string CAHRA_VOICE_SPLIT 						= "v/charasplit_{0:D3}_{1}_{2:D2}.acb";				 // シンデレラボイス
		public 	const string CHARA_NAME								= "chara_gacha_{0:000}_name.unity3d";				 // キャラ名


		// アイテム
		public	const string ITEM_S 								= "item_{0:D5}_s.unity3d";
		/// <summary>
		/// D5 pads to five digits, so 7 gives item_00007_ss.unity3d.
		/// </summary>
		public	const string ITEM_SS 								= "item_{0:D5}_ss.unity3d";
		/// <summary>
		/// (7, 3) gives item_00007_s_3.unity3d. The second value is not padded.
		/// </summary>
		public	const string ITEM_S_MULTIPLE 						= "item_{0:D5}_s_{1}.unity3d";

		/// <summary>
		/// These three are ITEM_S, ITEM_S_MULTIPLE and ITEM_SS with 90001 already filled in. In the
		/// MULTIPLE form the remaining item is renumbered to {0}, so callers pass only the trailing
		/// value.
		/// </summary>
		public	const string ITEM_MONEY_S 							= "item_90001_s.unity3d";
		public	const string ITEM_MONEY_S_MULTIPLE 					= "item_90001_s_{0}.unity3d";
		public	const string ITEM_MONEY_SS 							= "item_90001_ss.unity3d";

		/// <summary>
		/// Same pattern as the entries above, with 90011 filled in.
		/// </summary>
		public	const string ITEM_FRIEND_POINT_S 					= "item_90011_s.unity3d";
		public	const string ITEM_FRIEND_POINT_S_MULTIPLE 			= "item_90011_s_{0}.unity3d";
		public	const string ITEM_FRIEND_POINT_SS 					= "item_90011_ss.unity3d";

		/// <summary>
		/// Same pattern with 90021 filled in, but with no MULTIPLE form.
		/// </summary>
		public	const string ITEM_JEWEL_S 							= "item_90021_s.unity3d";
		public	const string ITEM_JEWEL_SS 							= "item_90021_ss.unity3d";

		/// <summary>
		/// This is exactly what ITEM_S gives for 7, so formatting ITEM_S with 7 and reading this
		/// constant name the same bundle.
		/// </summary>
		public	const string ITEM_EMBLEM_S 							= "item_00007_s.unity3d";
		public	const string ITEM_EMBLEM_SS 						= "item_00007_ss.unity3d";

		/// <summary>
		/// Likewise, this equals ITEM_S formatted with 8.
		/// </summary>
		public	const string ITEM_COMMU_S							= "item_00008_s.unity3d";
		public	const string ITEM_COMMU_SS							= "item_00008_ss.unity3d";

		// 各アイコン
		public	const string ICON_TWITTER 							= "icon_sns_01.unity3d";

		// イベント 日本地図アイコン
		public	const string ICON_TOUR_AREA							= "icon_map_{0:D2}.unity3d";

		// 　部屋アイテム
		public	const string ROOM_ITEM_ICON_S 						= "room_icon_{0:D6}.unity3d";
		/// <summary>
		/// The S icon has no size suffix and the SS icon adds _ss. The thumbnail's second value is
		/// not padded: (42, 1) gives room_thumbnail_000042_1.unity3d.
		/// </summary>
		public	const string ROOM_ITEM_ICON_SS 						= "room_icon_{0:D6}_ss.unity3d";
		public	const string ROOM_ITEM_THUMBNAIL 					= "room_thumbnail_{0:D6}_{1}.unity3d";

		// 　スキル名
		public	const string SKILLNAME								= "skill_{0:D5}.unity3d";

		// 　楽譜
		public	const string MUSICSCORE							= "musicscores_m{0:D3}.bdb";
		/// <summary>
		/// D03 is read as D with precision 3, the same as D3. The format uses argument 0 twice, so
		/// one value fills both places: 12 gives MusicScores/m012/m012_extension. Unlike the names
		/// around it, this one has no extension.
		/// </summary>
		public	const string MUSICSCORES_FILE_EXTENSION				= "MusicScores/m{0:D03}/m{0:D03}_extension";

		// Music
		public 	const string MUSIC 									= "l/song_{0:D4}.acb";
		/// <summary>
		/// (12, 5) gives l/song_0012_005.acb. MUSIC_ANOTHER takes only the four-digit song number.
		/// </summary>
		public 	const string MUSIC_SOLO 							= "l/song_{0:D4}_{1:D3}.acb";
		public 	const string MUSIC_ANOTHER 							= "l/song_{0:D4}_another.acb";

		// SE
		public 	const string EVENT_BGM								= "b/bgm_event_{0}.acb";							  // イベントBGM
		/// <summary>
		/// This equals CAHRA_VOICE or CHARA_SE formatted with 0.
		/// </summary>
		public 	const string COMMON_NAVI_CHARA_SE 					= "v/chara_000.acb";							  // ナビキャラSE
		public 	const string COMMON_SE_DL							= "s/se_common_dl.acb";							  // 共通DL SE
		/// <summary>
		/// TRAINING_SE and PANEL_MISSION_SE hold the same string, so loading either one loads the
		/// same bundle.
		/// </summary>
		public 	const string TRAINING_SE 							= "s/se_training.acb";                          // 共通やるーにんぐのSE
		public 	const string PANEL_MISSION_SE 						= "s/se_training.acb";                          // 共通パネルミッションのSE(やるーにんぐと共有)
		/// <summary>
		/// 3 gives s/se_live_03.acb. LIVE_COMMON_SE below is a separate fixed name.
		/// </summary>
		public 	const string LIVE_SE								= "s/se_live_{0:D2}.acb";						  // LiveSe
		public 	const string LIVE_COMMON_SE							= "s/se_live_common.acb";						  // Liveステージ共通SE
		public 	const string CARAVAN_SE 							= "s/se_caravan.acb";							  // キャラバンSE
		public 	const string MEDLEY_SE								= "s/se_groove.acb";							  // メドレーSE
		public 	const string PARTY_SE								= "s/se_party.acb";								  // みんなの季節SE
		public 	const string TOUR_SE								= "s/se_tour.acb";								  // Tour
		public 	const string LOTTERY_SE 							= "s/se_anm_lottery.acb";						  // 抽選会SE

		// RoomItem SE
		public	const string ROOM_SE_ACB_PATH						= "r/se_roomitem.acb";							// アセットバンドル名
		/// <summary>
		/// ROOM_SE_ACB is the path with r/ removed, and ROOM_SE is that file name without .acb. The
		/// three must be edited together to stay consistent, and the split groups below follow the
		/// same rule.
		/// </summary>
		public	const string ROOM_SE_ACB							= "se_roomitem.acb";							// ファイル名
		public	const string ROOM_SE								= "se_roomitem";								// 名前
		public	const string	ROOM_SE_SPLIT_COMMON_ACB_PATH		= "r/se_roomitem_common.acb";					// splitファイル(Common) アセットバンドル名
		public	const string	ROOM_SE_SPLIT_COMMON_ACB			= "se_roomitem_common.acb";						// splitファイル(Common) ファイル名
		public	const string	ROOM_SE_SPLIT_COMMON				= "se_roomitem_common";							// splitファイル(Common) 名前
		/// <summary>
		/// Formatting all three with 42 gives r/se_roomitem_000042.acb, se_roomitem_000042.acb and
		/// se_roomitem_000042.
		/// </summary>
		public	const string	ROOM_SE_SPLIT_ANIME_ACB_PATH		= "r/se_roomitem_{0:D6}.acb";					// splitファイル(Anime) アセットバンドル名
		public	const string	ROOM_SE_SPLIT_ANIME_ACB				= "se_roomitem_{0:D6}.acb";						// splitファイル(Anime) ファイル名
		public	const string	ROOM_SE_SPLIT_ANIME					= "se_roomitem_{0:D6}";							// splitファイル(Anime) 名前

		// RoomItem FadeBG SE
		public	const string	ROOM_BG_ANIME_SE_ACB_PATH			= "r/se_room_bg_{0:D4}.acb";					// splitファイル(Anime or FadeBG) アセットバンドル名
		/// <summary>
		/// Same three-part pattern padded to four digits: 7 gives r/se_room_bg_0007.acb,
		/// se_room_bg_0007.acb and se_room_bg_0007.
		/// </summary>
		public	const string	ROOM_BG_ANIME_SE_ACB				= "se_room_bg_{0:D4}.acb";						// splitファイル(Anime or FadeBG) ファイル名
		public	const string	ROOM_BG_ANIME_SE					= "se_room_bg_{0:D4}";							// splitファイル(Anime or FadeBG) 名前

		// 背景
		public	const string BACKGROUND						    = "bg_{0:D4}.unity3d";

		// ストーリー一覧
		public	const string STORY_DATA								= "story_storydata_{0:D7}.unity3d";
		/// <summary>
		/// STORY_DATA, STORY_TITLE and STORY_THUMBNAIL all pad to seven digits, so one value names
		/// all three: 1234 gives story_title_0001234.unity3d. STORY_VOICE uses the same number
		/// under the c/ folder.
		/// </summary>
		public	const string STORY_TITLE							= "story_title_{0:D7}.unity3d";
		public	const string STORY_THUMBNAIL						= "story_thumbnail_{0:D7}.unity3d";
		public	const string STORY_VOICE							= "c/story_{0:D7}.acb";
		public	const string STORY_SE								= "s/se_commu.acb";								// ストーリー一覧インタフェース用

		public	const string POTENTIAL_SE							= "s/se_potential.acb";							// プラス値のインタフェース用

		//　編成
		public	const string ANIME_MEMBER_EVOLUTIOM					= "anime_fl_str_main_00.unity3d";				// 編成ストレージの進化
		public	const string ANIME_MEMBER_LIMIT						= "anime_fl_sln_main_00.unity3d";				// 編成ストレージのリミ解
		public	const string ANIME_MEMBER_TRAINING					= "anime_fl_lsn_main_00.unity3d";				// 練習情報
		public	const string ANIME_MEMBER_POTENTIAL					= "anime_fl_ptr_main_00.unity3d";				// プラス値情報

		//　部屋
		public	const string SPINE_ROOM_ITEM						= "room_spine_item_{0:000000}_{1:00}.unity3d";	// 部屋の背景オブジェクト spineアニメ用
		/// <summary>
		/// 3 gives room_spine_effect_0003.unity3d. SPINE_ROOM_ITEM takes two values: (42, 1) gives
		/// room_spine_item_000042_01.unity3d.
		/// </summary>
		public	const string SPINE_ROOM_EFFECT						= "room_spine_effect_{0:0000}.unity3d";			// 部屋の背景オブジェクト spineアニメ用 エフェクト
		public	const string SPINE_ROOM_CHARA_COMMON				= "room_spine_common.unity3d";					// 部屋のインタラクティブ common
		/// <summary>
		/// There is no separator before the number, so 12 gives room_spine_anim_spcate0012.unity3d.
		/// </summary>
		public	const string SPINE_ROOM_SPINE_ANIMATION				= "room_spine_anim_spcate{0:0000}.unity3d";		// 部屋のインタラクティブ spine共通
		public	const string SPINE_ROOM_GUEST_CHARACTER				= "room_spine_guest_chara_{0:000000}.unity3d";	// 部屋のインタラクティブ チビキャラ専用

		// ホーム
		public	const string HOME_BANNER							= "banner_bnr_{0:D6}.unity3d";					// ホーム画面のストーリーバナー
		/// <summary>
		/// HOME_BANNER and HOME_BANNER_TOP share a number: 42 gives banner_bnr_000042.unity3d and
		/// banner_bnr_000042_top.unity3d. HOME_SSS_BANNER pads to only three digits.
		/// </summary>
		public	const string HOME_BANNER_TOP						= "banner_bnr_{0:D6}_top.unity3d";				// ホーム画面のストーリーバナー (問題があった場合配信可能なアトラス)
		public	const string HOME_STORY_BANNER						= "banner_bnr_story_{0:D6}.unity3d";			// ホーム画面のストーリーバナー(ストーリーが読める物)
		public	const string HOME_SSS_BANNER						= "banner_bnr_sss_{0:D3}.unity3d";				// ホーム画面の広告バナー

		// イベントお知らせ
		public	const string EVENT_VOICE_TEASER						= "v/event_announce_{0}.acb";

		// 称号（着せ替えに組み込む系）
		public	const string EMBLEM_TEXTURE_S						= "emblem_{0:D7}_s.unity3d";
		/// <summary>
		/// The S and L emblems share the seven-digit number and differ only in their suffix.
		/// </summary>
		public	const string EMBLEM_TEXTURE_L						= "emblem_{0:D7}_l.unity3d";

		// NameCard
		public	const string NAME_CARD_BG_S							= "namecard_{0:D4}_s.unity3d";	// 名刺の背景(小)
		/// <summary>
		/// 3 gives namecard_0003_l.unity3d, and the S variant differs only in its suffix.
		/// </summary>
		public	const string NAME_CARD_BG_L							= "namecard_{0:D4}_l.unity3d";	// 名刺の背景(大)

		//　ギャラリーシーン
		public	const string GALLERY_SE								= "se_gallery";
		/// <summary>
		/// These follow the same name, file and path pattern as ROOM_SE, with the path under s/.
		/// </summary>
		public	const string GALLERY_SE_ACB							= "se_gallery.acb";								//ギャラリーのスライドSE
		public	const string GALLERY_SE_ACB_PATH					= "s/se_gallery.acb";							//ギャラリーのスライドSE(バンドルのPATH)

		//　着せ替え情報
		public	const string DRESS_SELECT							= "dressselect_{0:D3}.unity3d";

		// 　着せ替えショップ
		public	const string DRESS_SHOP_THUMBNAIL					= "dressshop_thumbnail_{0}.unity3d";
		/// <summary>
		/// The value is unpadded in both shop names, so whatever text the argument formats to
		/// appears exactly as given.
		/// </summary>
		public	const string DRESS_SHOP_DETAIL						= "dressshop_detail_{0}.unity3d";

		// ライブアイテム
		public  const string LIVE_ITEM                              = "liveitem_{0:D2}_s.unity3d";
	}
}
