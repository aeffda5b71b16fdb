/*
 * Runs the live-result evaluation screen. AddLoadResource picks one of five presentation variants
 * (Normal, Atapon, Medley, Party, Tour) from the temp result data and queues the asset bundles
 * that variant needs. FinishLoad then registers the reward textures and runs Init, which builds an
 * evaluation player and a character/background player, fills in the music, character and rank
 * visuals, and binds timeline labels to callbacks. From there ChangeState is a state machine over
 * _nowStatus, and timeline ends, text-counter callbacks and popup closes all call back into it to
 * advance. A second field, _nowSkipStatus, decides how far a tap in Update jumps through Skip.
 * PrepareEndView plays the scene-out label, whose end hands control back to the scene manager.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class LiveResultEvaluationMain : LiveResultViewBase
	{
		/// <summary>
		/// Resources path for the song jacket; {0} is the jacket id and is used twice, so jacket 42
		/// gives "Jacket/42/jacket_42_m".
		/// </summary>
		private const string JACKET_NAME = "Jacket/{0}/jacket_{0}_m";
		/// <summary>
		/// Resources path for the character stand image; {1:00} pads the pose to two digits, so
		/// chara 101 with pose 3 gives "Chara/101/normal/chara_101_03_base".
		/// </summary>
		private const string CHARA_IMAGE_NAME = "Chara/{0}/normal/chara_{0}_{1:00}_base";

		/// <summary>
		/// sortOffset given to the evaluation player in Init; the character player gets 400 and the
		/// encore player 1200.
		/// </summary>
		private const int ANIME_EVALUATION_SORT_ORDER = 600;
		private const int ANIME_CHARA_IN_SORT_ORDER = 400;

		/// <summary>
		/// Closes the colour tag that a _musicTitleTextColor value opens around the song title in
		/// SetMusicData.
		/// </summary>
		private const string TEXT_COLOR_CLOSE = "</color>";

		/// <summary>
		/// Init chooses among these prefabs by _animeType: Normal and Tour use TL_00 with BC_00,
		/// Atapon uses TL_01, Medley uses TL_02 or TL_03 for the encore song, and Party uses TL_04;
		/// Atapon, Medley and Party all share BC_01 as the background.
		/// </summary>
		private const string EVALUATION_ANIME_OBJ_NAME = "Anime/LiveResult/pf_fl_lir_evaluation_TL_00";				// 評価画面アニメーション
		private const string CHARA_ANIME_OBJ_NAME = "Anime/LiveResult/pf_fl_lir_evaluation_BC_00";						// 背景アニメーション
		private const string ATAPON_EVALUATION_ANIME_OBJ_NAME = "Anime/LiveResult/pf_fl_lir_evaluation_TL_01";			// アタポン関連を含んだ評価画面アニメーション
		private const string ATAPON_CHARA_ANIME_OBJ_NAME = "Anime/LiveResult/pf_fl_lir_evaluation_BC_01";				// アタポン関連を含んだ背景アニメーション
		private const string MEDLEY_EVALUATION_ANIME_OBJ_NAME = "Anime/LiveResult/pf_fl_lir_evaluation_TL_02";			// アタポン関連を含んだ評価画面アニメーション
		private const string MEDLEY_ENCORE_EVALUATION_ANIME_OBJ_NAME = "Anime/LiveResult/pf_fl_lir_evaluation_TL_03";	// アタポン関連を含んだ評価画面アニメーション
		private const string PARTY_EVALUATION_ANIME_OBJ_NAME = "Anime/LiveResult/pf_fl_lir_evaluation_TL_04";			// 公演ステージのアタポン関連を含んだ評価画面アニメーション

		/// <summary>
		/// Name of the plane on the character player, not the evaluation player, that the next
		/// button is reparented under; Update copies this plane's colour onto the button.
		/// </summary>
		private const string OBJ_BUTTON_NAME = "PLN_btn_ok_00";

		/// <summary>
		/// Text node paths looked up with GetText on the evaluation player in SetMusicData; the
		/// level and both PRP texts are filled only when a jacket is shown, that is, outside
		/// non-encore Medley.
		/// </summary>
		private const string TXT_MUSIC_TITLE_TEXT = "OBJ_result_001_songPanel_00/MOT_result_001_song_all_00/OBJ_txt_musicalTitleAtari_00/MOT_result001_titleTXT_atari/TXT_txt_musicalTitle";		// 楽曲名のTEXT
		private const string TXT_MUSIC_LEVEL_NAME = "OBJ_result_001_songPanel_00/MOT_result_001_song_all_00/OBJ_txt_musicalLv_num_00/MOT_result001_score_99/TXT_txt_musicalLV";				// 楽曲レベルのTEXT
		private const string TXT_ADD_PRP_NAME = "OBJ_txt_addPoint1_00/MOT_text_musicalPRP_00/TXT_txt_addPoint1";												// 今回獲得PRPのTEXT
		private const string TXT_ADD_TOTAL_PRP_NAME = "OBJ_txt_addPoint2_00/MOT_text_PRP_00/TXT_txt_addPoint2";													// 合計獲得PRPのTEXT

		/// <summary>
		/// Plane on the character player that _charaStand is reparented under; SetCharaData keeps
		/// it so Update can mirror its animated colour.
		/// </summary>
		private const string IMG_CHARA_IMAGE_NAME = "MOT_dum_chara_pack/PLN_dum_chara_base_00";					// キャラIMG
		/// <summary>
		/// Texture slot that receives the jacket; it is written only outside non-encore Medley.
		/// </summary>
		private const string IMG_MUSIC_JACKET_NAME = "OBJ_result001_jacket_00/MOT_anim_panel1_rotation2_00/OBJ_jucket_elastic_00/" +
													 "MOT_anim_panel1_rotation1_00/OBJ_jucket_rotation_00/MOT_result001_jacket_00/PLN_dum_jucket_00";	// 楽曲ジャケットIMG

		/// <summary>
		/// Main timelines of the two players. Every method that selects a sub-motion (medal, full
		/// combo, new record) selects this one again afterwards, because later Play calls and label
		/// callbacks act on whichever motion is currently selected.
		/// </summary>
		private const string MOTION_EVALUATION_MAIN = "MOT_SCENE_RESULT001_00";										// 評価画面のメインMOTION
		private const string MOTION_CHARA_MAIN = "MOT_SCENE_RESULT001";												// キャラ&背景のメインMOTION
		/// <summary>
		/// Selected with ResetMode None right after the jacket texture is set, so the jacket motion
		/// keeps its state instead of resetting.
		/// </summary>
		private const string MOTION_JACKET = "OBJ_result001_jacket_00/MOT_anim_panel1_rotation2_00";				// ジャケットのMOTION
		/// <summary>
		/// Sub-motion that PlayScoreEmblemAnime plays "medalAnim_start" on; Skip and ForceSkip play
		/// "medalAnim_end" on it instead to show the medal at rest.
		/// </summary>
		private const string MOTION_SCORE_RANK = "MOT_medalAnim_00";												// スコアメダル演出のMOTION
		/// <summary>
		/// Extra effect motion played only when _scoreRank is 4.
		/// </summary>
		private const string MOTION_SCORE_RANK_S_PARTICLE = "MOT_effect_raid_00_6";									// スコアメダルが「S」の時の追加演出のMOTION
		private const string MOTION_NEW_RECORD = "MOT_prefab_ui_newRecord_00";										// 最高スコア更新演出のMOTION
		private const string MOTION_COMBO_RANK = "MOT_rankEmbAnim_00";												// コンボメダル演出のMOTION
		private const string MOTION_FULL_COMBO = "MOT_prefab_ui_fullCombo_00";										// フルコンボ演出のMOTION
		private const string MOTION_COMBO_RANK_IMAGE = "MOT_rankEmblem_00";											// コンボメダルのIMG
		private const string MOTION_DIFFICULTY_RIBBON_IMAGE = "OBJ_result_001_songPanel_00/MOT_result_001_song_all_00/" +
															  "OBJ_typ_dificultuRibbon_00/MOT_typ_dificultuRibbon_00";								// 難易度のリボンIMG
		private const string MOTION_TYPE_ICON = "OBJ_result_001_songPanel_00/MOT_result_001_song_all_00/" +
													"OBJ_typ_icon_00/MOT_typ_icon_00";																// アイコンのIMG
		// 演出名
		private const string ANIME_NAME_RESULT_IN = "result_in";														// タイトル演出終了シーン
		/// <summary>
		/// The five judgement-counter labels only start their counters while _nowStatus is Combo;
		/// if Skip or ForceSkip has already moved the status on, the timeline can pass these labels
		/// with no effect.
		/// </summary>
		private const string ANIME_NAME_START_PERFECT = "perfectCounter_start";															// パーフェクトカウンター開始シーン
		private const string ANIME_NAME_START_GREAT = "greatCounter_start";																// グレートカウンター開始シーン
		private const string ANIME_NAME_START_NICE = "niceCounter_start";																// ナイスカウンター開始シーン
		private const string ANIME_NAME_START_BAD = "badCounter_start";																	// バッドカウンター開始シーン
		private const string ANIME_NAME_START_MISS = "missCounter_start";																// ミスカウンター開始シーン
		/// <summary>
		/// Played on both players when ChangeState leaves Combo for Score.
		/// </summary>
		private const string ANIME_NAME_COMBO_TXT_IN = "comboTXT_in";																	// コンボテキストin
		/// <summary>
		/// Reaching this label calls PlayComboEmblemAnime, which does nothing when there is no
		/// combo rank or when it has already played.
		/// </summary>
		private const string ANIME_NAME_COMBO_MEDAL = "comboMedal_in";                                                                  // コンボメダル表示演出終了シーン
		private const string ANIME_NAME_FULL_COMBO = "fullCombo_in";                                                                    // フルコンボ演出終了シーン
		/// <summary>
		/// The combo and score counters start only while _nowStatus is Score.
		/// </summary>
		private const string ANIME_NAME_START_COMBO = "comboCounter_start";                                                             // コンボカウンター開始シーン
		private const string ANIME_NAME_START_SCORE = "scoreCount_start";                                                               // スコアカウンター開始シーン
		/// <summary>
		/// Holds the same string as ANIME_NAME_COMBO_MEDAL_START.
		/// </summary>
		private const string ANIME_NAME_SCORE_MEDAL = "emblemAnim_start";                                                               // スコアメダル表示演出終了シーン
		/// <summary>
		/// PlayScoreEmblemAnime plays this on the main timeline instead of the medal when the score
		/// rank is 0 or the medal has already been shown.
		/// </summary>
		private const string ANIME_NAME_SCORE_MEDAL_SKIP = "emblemAnim_skip";                                                           // スコアメダル表示演出のスキップ時終了シーン
		private const string ANIME_NAME_NEW_RECORD_IN = "newRecord_in";																// 最高スコア更新演出終了シーン
		/// <summary>
		/// The PRP counter starts with no status check; the end label calls ChangeState, which
		/// moves Prp to Prp_Add.
		/// </summary>
		private const string ANIME_NAME_START_PRP = "musicalPrpScoreCount_start";														// PRPカウンター開始シーン
		private const string ANIME_NAME_END_PRP = "musicalPrpScoreCount_end";															// PRPカウンター終了シーン
		/// <summary>
		/// Played with ChangeState as its end callback, so finishing it moves Prp_Add to Prp_Popup.
		/// </summary>
		private const string ANIME_NAME_START_ADD_PRP = "musicalPrpAddPoint_start";														// 獲得PRP出現開始シーン
		/// <summary>
		/// Shared jump label: Skip plays it on both players' main motions before opening the PRP
		/// popup or starting the encore.
		/// </summary>
		private const string ANIME_NAME_SKIP = "skip";																					// スキップ演出シーン
		private const string ANIME_NAME_BUTTON_IN = "button_in";																		// ボタン表示、一覧に戻る文字表示演出開始シーン
		/// <summary>
		/// Resting frame of the normal flow, played by Skip at the ByFinish stage and by ForceSkip.
		/// </summary>
		private const string ANIME_NAME_END = "score_out";																				// 演出終了シーン
		/// <summary>
		/// Scene-out label for Normal and Tour; Atapon, Party and Medley use the event or medley
		/// variants in PrepareEndView.
		/// </summary>
		private const string ANIME_NAME_SCENE_OUT = "endScene";																			// 画面遷移時演出終了シーン
		/// <summary>
		/// Played on both players when the push-button step moves on to Get_Event_Text.
		/// </summary>
		private const string ANIME_NAME_EVENT_RESULT_IN = "result2_in";                                                                 // 評価アタポン文字演出終了シーン
		/// <summary>
		/// The four event counters start only while _nowStatus is Get_Event_Text.
		/// </summary>
		private const string ANIME_NAME_START_EVENT_GET_EVENT_ITEM = "gainableOtomemoryCounter_start";									// 獲得アイテムNOWカウンター開始シーン
		private const string ANIME_NAME_START_EVENT_TOTAL_EVENT_ITEM = "totalOtomemoryCounter_start";									// 獲得アイテムTOTALカウンター開始シーン
		private const string ANIME_NAME_START_EVENT_GET_EVENT_POINT = "gainableEventPtCounter_start";									// 獲得アタポンポイントNOWカウンター開始シーン
		private const string ANIME_NAME_START_EVENT_TOTAL_EVENT_POINT = "totalEventPtCounter_start";									// 獲得アタポンポイントTOTALカウンター開始シーン
		/// <summary>
		/// Reaching this label sets _isPlayableNextRewardText; the next-reward counter waits for
		/// both it and the end of the event counters.
		/// </summary>
		private const string ANIME_NAME_START_NEXT_REWARD_POINT = "nextReward_start";													// 次の評価報酬ポイント表示演出開始シーン
		/// <summary>
		/// Skip plays this on both players only when it is not already the current label, so a
		/// second skip tap does not restart it.
		/// </summary>
		private const string ANIME_NAME_WAIT_NEXT_REWARD = "tillNextRewardCounter_end";													// 次の報酬獲得待ちシーン
		private const string ANIME_NAME_EVENT_SKIP = "skip2";																			// アタポン系スキップ演出シーン
		/// <summary>
		/// Played with ChangeState as the end callback on the character player, which moves
		/// Next_Reward on to Button_In_2.
		/// </summary>
		private const string ANIME_NAME_EVENT_BUTTON_IN = "button_in2";																	// アタポン系ボタン表示、一覧に戻る文字表示演出開始シーン
		private const string ANIME_NAME_EVENT_END = "score_out2";																		// アタポン系演出終了シーン
		private const string ANIME_NAME_EVENT_SCENE_OUT = "endScene2";																	// アタポン系画面遷移時演出終了シーン

		/// <summary>
		/// Played on the main timeline at the end of PlayScoreEmblemAnime, and used as the start
		/// label of the combo medal motion.
		/// </summary>
		private const string ANIME_NAME_COMBO_MEDAL_START = "emblemAnim_start";															// コンボメダル表示演出開始シーン

		private const string ANIME_NAME_FULL_COMBO_START = "fullCombo_start";															// フルコンボ演出開始シーン
		private const string ANIME_NAME_SCORE_MEDAL_START = "medalAnim_start";															// スコアメダル表示演出開始シーン
		private const string ANIME_NAME_SCORE_MEDAL_END = "medalAnim_end";                                                              // スコアメダル表示演出終了シーン
		/// <summary>
		/// Same string as ANIME_NAME_SCORE_MEDAL_START, played on the S-rank particle motion.
		/// </summary>
		private const string ANIME_NAME_SCORE_RANK_S_PARTICLE = "medalAnim_start";                                                      // スコアメダル「S」の追加演出開始シーン
		private const string ANIME_NAME_NEW_RECORD_START = "newRecord_start";															// 最高スコア更新演出開始シーン

		private const float MUSIC_TITLE_LINE_SPACE = 0.3f;																				// 楽曲名改行時に表示されるスペース


		/// <summary>
		/// Every part of the score medal. SetRankData plays the rank label ("c", "b", "a" or "s")
		/// on each path so that body, ribbons, letters and glow all show the same rank.
		/// </summary>
		private readonly string[] MOTION_SCORE_MEDAL_EFFECT = new string[]{
			"OBJ_typ_medalAnim_00/MOT_medalAnim_00/OBJ_typ_rank_effect2_00/MOT_icon_rankS_effect2_00",						// 画面全体を覆うエフェクト
			"OBJ_typ_medalAnim_00/MOT_medalAnim_00/OBJ_typ_medal_rank_00/MOT_medal_rank_00/OBJ_typ_rank_ef_01/MOT_icon_rankS_effect1_00",		// メダルの裏に表示されるエフェクト（上）
			"OBJ_typ_medalAnim_00/MOT_medalAnim_00/OBJ_typ_medal_rank_00/MOT_medal_rank_00/OBJ_typ_rank_ef_02/MOT_icon_rankS_effect1_00",		// メダルの裏に表示されるエフェクト（下）
			"OBJ_typ_medalAnim_00/MOT_medalAnim_00/OBJ_typ_medal_rank_00/MOT_medal_rank_00/OBJ_typ_rank_00/MOT_icon_rank_00",						// メダルの文字
			"OBJ_typ_medalAnim_00/MOT_medalAnim_00/OBJ_typ_rank_effect2_00/MOT_icon_rankS_effect2_00",						// 上と同じ要素が多重にエフェクトとして表示され中心から新たに始まる光
			"OBJ_typ_medalAnim_00/MOT_medalAnim_00/OBJ_typ_rank_effect2_00_6/MOT_icon_rankS_effect2_00",					// 上と同じ要素が後から始まるタイミングで多重にエフェクトとして表示されそのまま残る
			"OBJ_typ_medalAnim_00/MOT_medalAnim_00/OBJ_typ_medal_00/MOT_medal_00/OBJ_typ_medal_body_00/MOT_medal_body_00",					// メダルのIMG
			"OBJ_typ_medalAnim_00/MOT_medalAnim_00/OBJ_typ_medal_00/MOT_medal_00/OBJ_typ_medal_ribon_l_00/MOT_medal_ribon_l_00",				// メダルの左リボン
			"OBJ_typ_medalAnim_00/MOT_medalAnim_00/OBJ_typ_medal_00/MOT_medal_00/OBJ_typ_medal_ribon_r_00/MOT_medal_ribon_r_00",				// メダルの右リボン
		};

		/// <summary>
		/// Parts of the combo medal that SetRankData sets to the combo rank label.
		/// </summary>
		private readonly string[] MOTION_COMBO_MEDAL_EFFECT = new string[]{
			"OBJ_typ_comboMedal_00/MOT_rankEmbAnim_00/OBJ_typ_rankEmblem_00/MOT_rankEmblem_00",				// コンボメダルの本体
			"OBJ_typ_comboMedal_00/MOT_rankEmbAnim_00/OBJ_typ_rank_r_00/MOT_rank_r_00",						// コンボメダルの裏の光（右上）
			"OBJ_typ_comboMedal_00/MOT_rankEmbAnim_00/OBJ_typ_rank_l_00/MOT_rank_l_00",						// コンボメダルの裏の光（左下）
		};
		/// <summary>
		/// Label prefix that marks a sound-effect cue. In Update's encore handling, the label found
		/// under this prefix loses its last SE_DIGIT characters to give the cue name, so
		/// "se_abc001" plays "se_abc".
		/// </summary>
		private const string SE_BASE_NAME = "se_";
		/// <summary>
		/// Prefix of the voice labels on the evaluation timeline; these route to PlaySe with
		/// voiceFlag true, which plays a rank voice instead of a cue.
		/// </summary>
		private const string SE_VOICE_BASE_NAME = "se_voice";																	// SE名の基礎名詞
		private const int SE_DIGIT = 3;																					// SEの桁数

		/// <summary>
		/// Maps rank 1 to 4 to a timeline label. Rank 0 means no medal and is never looked up,
		/// because every caller checks for a non-zero rank first.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<int, string> _rankLabelName;
		/// <summary>
		/// Keyed by the live type, or by the medley type outside the encore song; a key outside 1
		/// to 4 makes the indexer throw KeyNotFoundException.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<int, string> _iconLabelName;
		/// <summary>
		/// Keyed by difficulty type 1 to 5, so difficulty 4 plays the "master" label on the ribbon
		/// motion.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<int, string> _difficultyLabelName;
		/// <summary>
		/// Opening rich-text colour tags per live type, closed with TEXT_COLOR_CLOSE around the
		/// song title.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<int, string> _musicTitleTextColor;

		/// <summary>
		/// Format text whose {0} receives the PRP gained, used for both the per-live PRP text and
		/// the total PRP text.
		/// </summary>
		private const StaticText.TextId STATIC_TEXT_ADD = StaticText.TextId.LiveResult0062;
		private const StaticText.TextId STATIC_TEXT_BUTTON_OK = StaticText.TextId.Common0006;

		/// <summary>
		/// Maps medley type 1 to 4 to an index in the EventMedley category of the master strings;
		/// the result is shown as the title in place of a song name.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<int, int> _medleyMusicTitleIndex;

		/// <summary>
		/// Scene references assigned in the inspector. _evaluationMainText runs the judgement and
		/// score counters and reports their ends into OnCallbackEvaluationTextAnime; _popupManager
		/// reports closes into OnFinishClosePopup.
		/// </summary>
		[SerializeField]
		private LiveResultEvaluationMainText _evaluationMainText;
		[SerializeField]
		private StageButton2D _nextButton;
		[SerializeField]
		private UILabel _nextButtonText;
		[SerializeField]
		private UITexture _charaStand;
		[SerializeField]
		private LiveResultEvaluationPopupManager _popupManager;
		[SerializeField]
		private LiveResultNextButton _liveResultNextButton;

		/// <summary>
		/// Current step of the presentation. The order of eLiveResultStatus values matters, because
		/// OnCallbackEvaluationTextAnime compares with less-than.
		/// </summary>
		private LiveResultEvaluationMain.eLiveResultStatus _nowStatus;
		/// <summary>
		/// How far the next tap jumps ahead. Skip handles only some of these values; at
		/// WaitPushButton and WaitEncoreAnime a tap does nothing there.
		/// </summary>
		private LiveResultEvaluationMain.eSkipState _nowSkipStatus;
		/// <summary>
		/// Gates Update and the back key until StartViewProcess has run.
		/// </summary>
		private bool _isLoadFinish;

		/// <summary>
		/// Set by PrepareEndView; while true, Update keeps copying the animated plane colours onto
		/// the button and the character.
		/// </summary>
		private bool _isSceneChangeAnime;
		/// <summary>
		/// Once-only guards. The timeline, Skip and ForceSkip can each reach the same medal or
		/// banner method, and these flags keep each animation from starting twice.
		/// </summary>
		private bool _isPlayComboEmblemAnime;
		private bool _isPlayFullComboAnime;
		private bool _isPlayScoreEmblemAnime;
		private bool _isPlayNewRecordAnime;
		/// <summary>
		/// Lets only the first sound label of the score medal motion play its cue.
		/// </summary>
		private bool _isPlayScoreEmblemSe;
		/// <summary>
		/// Makes the rank voice play at most once per screen.
		/// </summary>
		private bool _isPlayVoice;
		/// <summary>
		/// While true, Update copies the colour of the plane the character texture sits under onto
		/// the texture each frame; it is turned off at the PRP step or on skip, when the colour is
		/// reset to white.
		/// </summary>
		private bool _charaAnimeFlag;

		/// <summary>
		/// Ranks run from 0 (none) to 4 (S). Ranks 1 to 4 pick both the medal label and the voice
		/// cue.
		/// </summary>
		private int _scoreRank;
		private int _comboRank;

        /// <summary>
        /// Cached in Init. SetButtonColliderEnable ignores the call when the button has no
        /// BoxCollider.
        /// </summary>
        private BoxCollider _buttonCollider;

		/// <summary>
		/// Edge detector for encore sound labels: _seEncoreFlag is armed until a "se_" label is
		/// seen, and _encoreSeName remembers that label so the flag rearms only after the timeline
		/// moves to a different label.
		/// </summary>
		private bool _seEncoreFlag;
		private string _encoreSeName;

		/// <summary>
		/// Encore presentation prefab. It is loaded and instantiated only when the medley encore
		/// type is not None, and every later use of _medleyEncorePlayer is guarded by the same
		/// condition.
		/// </summary>
		private const string MEDLEY_ENCORE_ANIME_OBJ_NAME = "Anime/Event/Medley/pf_fl_eve_resultEncore_00";					// アンコール演出アニメーション
		private const string ANIME_NAME_ENCORE_START = "encore";																// アンコール演出開始
		private const string ANIME_NAME_ENCORE_SKIP = "encore_skip";															// アンコール演出スキップ
		private const string ANIME_NAME_ENCORE_END = "encore_ed";																// アンコール演出終了
		private const string ANIME_NAME_SPECIAL_ENCORE_START = "spEncore";														// SPアンコール演出開始
		private const string ANIME_NAME_SPECIAL_ENCORE_SKIP = "spEncore_skip";													// SPアンコール演出スキップ
		private const string ANIME_NAME_SPECIAL_ENCORE_END = "spEncore_ed";														// SPアンコール演出終了
		private const string ANIME_NAME_MEDLEY_SCENE_OUT = "endScene3";															// 画面遷移時演出終了シーン
		/// <summary>
		/// Cue sheet for the encore sounds; AddLoadResource queues "s/se_groove.acb" under the same
		/// encore condition.
		/// </summary>
		private const string SE_MEDLEY_ACB_NAME = "se_groove";
		private const int ANIME_ENCORE_SORT_ORDER = 1200;
		/// <summary>
		/// Label used instead of "fullCombo_start" for a full combo on a non-encore medley.
		/// </summary>
		private const string ANIME_NAME_MEDLEY_PERFECT_COMBO = "parfectCombo_start";											// Medley用フルコンボ演出終了シーン

		/// <summary>
		/// Planes returned by SetObject; their _currentColor is mirrored in Update onto the NGUI
		/// widgets parented beneath them.
		/// </summary>
		private MELVEFEN.Main.FlPlane _buttonParent = null;
		private MELVEFEN.Main.FlPlane _charaStandParent = null;

		private MelvefenPlayer _evaluationPlayer = null;
		private MelvefenPlayer _charaPlayer = null;

		/// <summary>
		/// Set in AddLoadResource and read by every later step, so AddLoadResource has to run
		/// before FinishLoad.
		/// </summary>
		private eAnimeType _animeType;

		/// <summary>
		/// Added at runtime in Init only for Atapon, Medley and Party; in other variants it stays
		/// null, and the paths that use it are reached only in those three variants.
		/// </summary>
		private LiveResultEvaluationAtaponText _evaluationAtaponText;
		/// <summary>
		/// Number of step-reward popups already opened; it is also the index of the next entry in
		/// _getAtaponPointStepRewardCsvId.
		/// </summary>
		private int _finishNextRewardCount;
		/// <summary>
		/// Both flags must be true before the next-reward counter starts: the event counters have
		/// finished, and the timeline has reached "nextReward_start".
		/// </summary>
		private bool _isFinishGetEventTestAnime;
		private bool _isPlayableNextRewardText;

		private MelvefenPlayer _medleyEncorePlayer = null;
		/// <summary>
		/// True only for the medley encore song (step 4 or more with encore type 0). It changes the
		/// prefab, the title and icon source, the rank rules and the full-combo label.
		/// </summary>
		private bool _isEncore;
		/// <summary>
		/// Opened when the encore timeline is on its start label and closed once a skip label
		/// plays, so only one skip tap per encore takes effect.
		/// </summary>
		private bool _encoreSkipEnable;

		/// <summary>
		/// Built in Init for Medley, Party and Tour. notesNumber is overwritten with the note count
		/// from the loaded score, or with the medley total, because PlayFullComboAnime compares the
		/// combo against it.
		/// </summary>
		private WorkLiveDetailData.LiveDetailData _eventLiveDetailData;

		/// <summary>
		/// Fills the label and colour tables and arms the encore sound detector.
		/// </summary>
		public LiveResultEvaluationMain ()
		{
			_rankLabelName = new System.Collections.Generic.Dictionary<int, string>(){
				{ 1, "c" },
				{ 2, "b" },
				{ 3, "a" },
				{ 4, "s" },
			};
			_iconLabelName = new System.Collections.Generic.Dictionary<int, string>(){
				{ 1, "cute" },
				{ 2, "cool" },
				{ 3, "passion" },
				{ 4, "all" },
			};
			_difficultyLabelName = new System.Collections.Generic.Dictionary<int, string>(){
				{ 1, "debut" },
				{ 2, "regular" },
				{ 3, "pro" },
				{ 4, "master" },
				{ 5, "masterPlus" },
			};
			_musicTitleTextColor = new System.Collections.Generic.Dictionary<int, string>(){
				{ 1, "<color=#FF0063FF>" },
				{ 2, "<color=#006BFFFF>" },
				{ 3, "<color=#FFA907FF>" },
				{ 4, "<color=#2D2D2DFF>" },
			};
			_medleyMusicTitleIndex = new System.Collections.Generic.Dictionary<int, int>(){
				{ 1, 51 },
				{ 2, 52 },
				{ 3, 53 },
				{ 4, 54 },
			};

			// Armed, so the first "se_" label of the encore can play.
			_seEncoreFlag = true;
			_encoreSeName = string.Empty;
		}

		/// <summary>
		/// Runs on first enable and clears the load flag, so Update and the back key stay idle
		/// until StartViewProcess sets it.
		/// </summary>
		private void Start()
		{
			_isLoadFinish = false;
		}

		/// <summary>
		/// LiveResultDownloadManagerに追加するリソースを設定
		/// </summary>
		public override void AddLoadResource()
		{
			// 種類判定
			_animeType = eAnimeType.Normal;
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			TempData.LiveResultTempData.eResultType nowResult = (TempData.LiveResultTempData.eResultType)(int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._resultType;
			// Normal is the default. Medley and Tour are taken only when this is not a rehearsal,
			// so a rehearsal falls back to the Normal layout. Party also tells the scene manager
			// to queue its party resources.
			switch (nowResult)
			{
			case TempData.LiveResultTempData.eResultType.Atapon:
				_animeType = eAnimeType.Atapon;
				break;
			case TempData.LiveResultTempData.eResultType.Medley:
				if (!liveTemp._isRehearsal)
				{
					_animeType = eAnimeType.Medley;
				}
				break;
			case TempData.LiveResultTempData.eResultType.Party:
				_animeType = eAnimeType.Party;
				// 公演Info
				SingletonMonoBehaviour<LiveResultSceneManager>.instance.SetStartLoadResource(TempData.LiveResultTempData.eResultType.Party);
				break;
			case TempData.LiveResultTempData.eResultType.TourBreak:
			case TempData.LiveResultTempData.eResultType.TourEnd:
				if (!liveTemp._isRehearsal)
				{
					_animeType = eAnimeType.Tour;
				}
				break;
			}

			// キャラ
			WorkCardData.CardData charaCardData;
			// The character shown is the viewer's own card from the party list in Party, and the
			// first unit card otherwise. SetCharaData and PlaySe repeat this same choice.
			if (_animeType == eAnimeType.Party)
			{
				// ユーザーIDから取得する
				charaCardData = SingletonMonoBehaviour<TempData>.instance.liveTemp._partyUserList[Cute.Certification.ViewerId].cardData;
			}
			else
			{
				// 曲開始時に設定した最初のキャラを取得する
				charaCardData = SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[0];
			}
			// DLを登録する
			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("chara_{0:D3}_{1:D2}_base.unity3d",
																								 charaCardData.GetCharaId(), charaCardData.GetPose()));
			// Atapon uses the player's work live data when it exists, and otherwise a new LiveData
			// that carries only the id, to find the jacket.
			if (_animeType == eAnimeType.Atapon)
			{
				// ジャケット
				WorkLiveData.LiveData liveData;
				if (SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary.ContainsKey((int)liveTemp._liveId))
				{
					liveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[(int)liveTemp._liveId];
				}
				else
				{
					liveData = new WorkLiveData.LiveData();
					liveData.SetId((int)liveTemp._liveId);
				}
				// Jacket ids are padded to four digits, so jacket 42 becomes
				// "jacket_0042.unity3d".
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("jacket_{0:D4}.unity3d", liveData.GetJacketId()));

				// ANIメーション
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("anime_fl_lir_evaluation_bc_01.unity3d");
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("anime_fl_lir_evaluation_tl_01.unity3d");
			}
			else if (_animeType == eAnimeType.Medley)
			{
				// Encore song: step 4 or later with encore type 0. This sets _isEncore and loads
				// the jacket of the current live together with the TL_03 prefab; other medley
				// steps load TL_02 and show no jacket.
				if (liveTemp._medleyStep >= 4 && liveTemp._medleyEncoreType == 0)
				{
					_isEncore = true;

					// アンコール曲のジャケット
					MasterLiveData.LiveData liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId];
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("jacket_{0:D4}.unity3d", liveData.jacketId));

					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("anime_fl_lir_evaluation_tl_03.unity3d");
				}
				else
				{
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("anime_fl_lir_evaluation_tl_02.unity3d");
				}

				// ANIメーション
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("anime_fl_lir_evaluation_bc_01.unity3d");

				// Encore prefab and cue sheet are needed whenever an encore follows this result,
				// independent of _isEncore.
				if (liveTemp._medleyEncoreType != (int)TempData.LiveTempData.eMedleyEncoreType.None)
				{
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("s/se_groove.acb");
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("anime_fl_eve_resultencore_00.unity3d");
				}

				// Scoreのために曲情報読み込み
				WorkMedleyUserData.MedleyUserData myData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
				MasterMedleyData.MedleyData medleyMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyData.Get((int)myData.eventId);
				// Score data for the medley's event live id, padded to three digits, so id 7 gives
				// "musicscores_m007.bdb"; SetRankData and PlayFullComboAnime use it in Medley.
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("musicscores_m{0:D3}.bdb", medleyMaster.eventLiveId));
			}
			else if(_animeType == eAnimeType.Party)
			{
				// Score表示のために曲情報読み込み
				MasterLiveData.LiveData liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId];
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("jacket_{0:D4}.unity3d", liveData.jacketId));

				// ANIメーション
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("anime_fl_lir_evaluation_tl_04.unity3d");
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("anime_fl_lir_evaluation_bc_01.unity3d");

				// Scoreのために曲情報読み込み
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("musicscores_m{0:D3}.bdb", liveTemp._liveId));
			}
			else
			{
				// ジャケット
				WorkLiveData.LiveData liveData;
				if (SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary.ContainsKey((int)liveTemp._liveId))
				{
					liveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[(int)liveTemp._liveId];
				}
				else
				{
					liveData = new WorkLiveData.LiveData();
					liveData.SetId((int)liveTemp._liveId);
				}
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("jacket_{0:D4}.unity3d", liveData.GetJacketId()));

				// ANIメーション
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("anime_fl_lir_evaluation_bc_00.unity3d");
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("anime_fl_lir_evaluation_tl_00.unity3d");

				// Tour also needs the score so Init can count notes for the full-combo check and
				// the ranks.
				if (_animeType == eAnimeType.Tour)
				{
					//初期位置に戻るため、Bdbを読む
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("musicscores_m{0:D3}.bdb", liveTemp._liveId));
				}
			}

			// 今回獲得したPRP報酬
			TempData.LiveResultTempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
			// Each PRP reward record has two reward entries (index 0 and 1), and both icons are
			// queued. FinishLoad walks the same list to register the textures.
			if (liveResultTemp._prpRewardList.Count > 0)
			{
				for (int i = 0; i < liveResultTemp._prpRewardList.Count; ++i)
				{
					MasterPrpReward.PrpReward masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterPrpReward.dictionary[(int)liveResultTemp._prpRewardList[i]];
					for (int j = 0; j < 2; ++j)
					{
						string rewardPath = StageUtil.GetRewardIconAssetBundlePath(masterData.rewardData[j].Type, (int)masterData.rewardData[j].Id);
						SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(rewardPath);
					}
				}
			}

			// Step rewards and the next unreached reward come from a different master table per
			// variant. FinishLoad has to walk exactly the same ids, or icons will be missing from
			// the popups.
			if (_animeType == eAnimeType.Atapon)
			{
				// 獲得したアタポンPOINT報酬
				var masterAtapon = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponPointReward;
				for (int i = 0; i < liveResultTemp._getAtaponPointStepRewardCsvId.Count; ++i)
				{
					MasterAtaponPointReward.AtaponPointReward masterData = masterAtapon.dictionary[(int)liveResultTemp._getAtaponPointStepRewardCsvId[i]];
					string rewardPath = StageUtil.GetRewardIconAssetBundlePath((ushort)masterData.rewardType, (int)masterData.rewardId);
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(rewardPath);
				}

				// 次の報酬
                TempData.LiveResultTempData.EventData tempEventData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._eventData;
				// GetNextPointReward returns null when no reward is left beyond the current event
				// points; in that case nothing is queued.
				MasterAtaponPointReward.AtaponPointReward nextReward = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponPointReward.GetNextPointReward((int)tempEventData.eventPoint);
				if (nextReward != null)
				{
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(StageUtil.GetRewardIconAssetBundlePath((ushort)nextReward.rewardType, (int)nextReward.rewardId));
				}
			}
			else if (_animeType == eAnimeType.Medley)
			{
				// 獲得したアタポンPOINT報酬
				var masterMedleyPoint = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyPointReward;
				for (int i = 0; i < liveResultTemp._getAtaponPointStepRewardCsvId.Count; ++i)
				{
					MasterMedleyPointReward.MedleyPointReward masterData = masterMedleyPoint.dictionary[(int)liveResultTemp._getAtaponPointStepRewardCsvId[i]];
					string rewardPath = StageUtil.GetRewardIconAssetBundlePath((ushort)masterData.rewardType, (int)masterData.rewardId);
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(rewardPath);
				}

				// 次の報酬
                TempData.LiveResultTempData.EventData tempEventData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._eventData;
				MasterMedleyPointReward.MedleyPointReward nextReward = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyPointReward.GetNextPointReward((int)tempEventData.eventPoint);
				if (nextReward != null)
				{
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(StageUtil.GetRewardIconAssetBundlePath((ushort)nextReward.rewardType, (int)nextReward.rewardId));
				}
			}
			else if (_animeType == eAnimeType.Party)
			{
				// Party and Tour hide the button and the character until later. The Title step of
				// ChangeState shows the character again, and the Button_In step shows the button.
				_nextButton.gameObject.SetActive(false);
				_charaStand.gameObject.SetActive(false);

				// 獲得したアタポンPOINT報酬
				var masterParty = SingletonMonoBehaviour<MasterDataManager>.instance.masterPartyPointReward;
				for (int i = 0; i < liveResultTemp._getAtaponPointStepRewardCsvId.Count; ++i)
				{
					MasterPartyPointReward.PartyPointReward masterData = masterParty.dictionary[(int)liveResultTemp._getAtaponPointStepRewardCsvId[i]];
					string rewardPath = StageUtil.GetRewardIconAssetBundlePath(masterData.rewardType, (int)masterData.rewardId);
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(rewardPath);
				}

				// 次の報酬
                TempData.LiveResultTempData.EventData tempEventData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._eventData;
				MasterPartyPointReward.PartyPointReward nextReward = SingletonMonoBehaviour<MasterDataManager>.instance.masterPartyPointReward.GetNextPointReward((int)tempEventData.eventPoint);
				if (nextReward != null)
				{
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(StageUtil.GetRewardIconAssetBundlePath(nextReward.rewardType, (int)nextReward.rewardId));
				}
			}
			else if (_animeType == eAnimeType.Tour)
			{
				_nextButton.gameObject.SetActive(false);
				_charaStand.gameObject.SetActive(false);
			}

			// Starts downloading everything queued above; FinishLoad is expected to run once the
			// download is done.
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.LoadData();
		}

		/// <summary>
		/// 読み込んだリソースを登録
		/// </summary>
		public override void FinishLoad()
		{
			// 今回獲得したPRP報酬
			TempData.LiveResultTempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
			// Mirrors the reward loops of AddLoadResource, but with texture paths, so every queued
			// icon is registered by name before a popup needs it.
			if (liveResultTemp._prpRewardList.Count > 0)
			{
				for (int i = 0; i < liveResultTemp._prpRewardList.Count; ++i)
				{
					MasterPrpReward.PrpReward masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterPrpReward.dictionary[(int)liveResultTemp._prpRewardList[i]];
					for (int j = 0; j < 2; ++j)
					{
						string rewardPath = StageUtil.GetRewardIconTexturePath(masterData.rewardData[j].Type, (int)masterData.rewardData[j].Id);
						SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(rewardPath);
					}
				}
			}

			if (_animeType == eAnimeType.Atapon)
			{
				// 獲得したアタポンPOINT報酬
				var masterAtapon = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponPointReward;
				for (int i = 0; i < liveResultTemp._getAtaponPointStepRewardCsvId.Count; ++i)
				{
					MasterAtaponPointReward.AtaponPointReward masterData = masterAtapon.dictionary[(int)liveResultTemp._getAtaponPointStepRewardCsvId[i]];
					string rewardPath = StageUtil.GetRewardIconTexturePath((ushort)masterData.rewardType, (int)masterData.rewardId);
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(rewardPath);
				}

				// 次の報酬
                TempData.LiveResultTempData.EventData tempEventData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._eventData;
				MasterAtaponPointReward.AtaponPointReward nextReward = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponPointReward.GetNextPointReward((int)tempEventData.eventPoint);
				if (nextReward != null)
				{
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(StageUtil.GetRewardIconTexturePath((ushort)nextReward.rewardType, (int)nextReward.rewardId));
				}
			}
			else if (_animeType == eAnimeType.Medley)
			{
				// 獲得したアタポンPOINT報酬
				var masterMedleyPoint = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyPointReward;
				for (int i = 0; i < liveResultTemp._getAtaponPointStepRewardCsvId.Count; ++i)
				{
					MasterMedleyPointReward.MedleyPointReward masterData = masterMedleyPoint.dictionary[(int)liveResultTemp._getAtaponPointStepRewardCsvId[i]];
					string rewardPath = StageUtil.GetRewardIconTexturePath((ushort)masterData.rewardType, (int)masterData.rewardId);
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(rewardPath);
				}

				// 次の報酬
                TempData.LiveResultTempData.EventData tempEventData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._eventData;
				MasterMedleyPointReward.MedleyPointReward nextReward = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyPointReward.GetNextPointReward((int)tempEventData.eventPoint);
				if (nextReward != null)
				{
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(StageUtil.GetRewardIconTexturePath((ushort)nextReward.rewardType, (int)nextReward.rewardId));
				}
			}
			else if (_animeType == eAnimeType.Party)
			{
				// 獲得したアタポンPOINT報酬
				var masterParty = SingletonMonoBehaviour<MasterDataManager>.instance.masterPartyPointReward;
				for (int i = 0; i < liveResultTemp._getAtaponPointStepRewardCsvId.Count; ++i)
				{
					MasterPartyPointReward.PartyPointReward masterData = masterParty.dictionary[(int)liveResultTemp._getAtaponPointStepRewardCsvId[i]];
					string rewardPath = StageUtil.GetRewardIconTexturePath(masterData.rewardType, (int)masterData.rewardId);
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(rewardPath);
				}

				// 次の報酬
                TempData.LiveResultTempData.EventData tempEventData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._eventData;
				MasterPartyPointReward.PartyPointReward nextReward = SingletonMonoBehaviour<MasterDataManager>.instance.masterPartyPointReward.GetNextPointReward((int)tempEventData.eventPoint);
				if (nextReward != null)
				{
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(StageUtil.GetRewardIconTexturePath(nextReward.rewardType, (int)nextReward.rewardId));
				}
			}

			// Init needs the textures and prefabs loaded above; PreparedSceneStart then tells the
			// scene manager that this view is ready.
			Init();

			SingletonMonoBehaviour<LiveResultSceneManager>.instance.PreparedSceneStart();
		}

		/// <summary>
		/// Turning the object off and on again runs its disable and enable cycle before the
		/// presentation starts.
		/// </summary>
		public override void StartViewProcess()
		{
			gameObject.SetActive(false);
			gameObject.SetActive(true);

			// With the skip option on, ForceSkip jumps straight to the end state. Otherwise
			// ChangeState moves Wait to Title; for Party, which Init leaves at Title, it goes
			// straight to Combo without the scene manager's title animation.
			if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isAnimeSkip)
			{
				ForceSkip();
			}
			else
			{
				ChangeState();
			}

			_isLoadFinish = true;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Init()
		{
			_scoreRank = 0;
			_comboRank = 0;

            // Collider used to block taps on the next button while its entrance animation plays.
            _buttonCollider = _nextButton.gameObject.GetComponent<BoxCollider>();

			GameObject evaluationAnimeObj;
			GameObject charaAnimeObj;
			switch (_animeType)
			{
			case eAnimeType.Atapon:
				evaluationAnimeObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ATAPON_EVALUATION_ANIME_OBJ_NAME)) as GameObject;
				charaAnimeObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ATAPON_CHARA_ANIME_OBJ_NAME)) as GameObject;
				break;
			case eAnimeType.Medley:
				// The encore song uses TL_03, whose layout includes the jacket; other medley
				// results use TL_02.
				if (_isEncore)
				{
					evaluationAnimeObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(MEDLEY_ENCORE_EVALUATION_ANIME_OBJ_NAME)) as GameObject;
				}
				else
				{
					evaluationAnimeObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(MEDLEY_EVALUATION_ANIME_OBJ_NAME)) as GameObject;
				}
				charaAnimeObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ATAPON_CHARA_ANIME_OBJ_NAME)) as GameObject;

				// アンコール演出をLoadする
				if (SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyEncoreType != (int)TempData.LiveTempData.eMedleyEncoreType.None)
				{
					GameObject encoreAnimeObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(MEDLEY_ENCORE_ANIME_OBJ_NAME)) as GameObject;

					_medleyEncorePlayer = encoreAnimeObj.GetComponent<MelvefenPlayer>();
					// When the prefab has no MelvefenPlayer, one is added and set to loop
					// (isOneShot false). The same fallback is applied to the other two players
					// below.
					if (_medleyEncorePlayer == null)
					{
						_medleyEncorePlayer = encoreAnimeObj.AddComponent<MelvefenPlayer>();
						_medleyEncorePlayer.isOneShot = false;
					}
					_medleyEncorePlayer.Init("MOT_root");
					_medleyEncorePlayer.sortOffset = ANIME_ENCORE_SORT_ORDER;
					// Parented under this view, scaled like the other players and hidden until
					// ChangeState or Skip reaches the encore step.
					GameObjectUtility.SetTransformParent(_medleyEncorePlayer.gameObject, gameObject.transform);
					encoreAnimeObj.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();
					encoreAnimeObj.SetActive(false);
				}
				
				//スコアを取る
				if (SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyStep == 4
					&& SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyEncoreType == (int)TempData.LiveTempData.eMedleyEncoreType.None)
				{	// アンコール歌唱
					WorkLiveData.LiveData liveData = new WorkLiveData.LiveData();
					liveData.SetId((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId);

					_eventLiveDetailData = new WorkLiveDetailData.LiveDetailData();
					_eventLiveDetailData.SetId((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId);

					MusicScore score = new MusicScore();
					score.LoadScore((int)liveData.GetId(), (int)_eventLiveDetailData.GetDifficultyType());
					// The note count is stored as an ObscuredInt; PlayFullComboAnime compares the
					// combo against it.
					_eventLiveDetailData.notesNumber = (ObscuredInt)score.notesCount;
				}
				else
				{
					_eventLiveDetailData = new WorkLiveDetailData.LiveDetailData();
					_eventLiveDetailData.SetId((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId);
					_eventLiveDetailData.notesNumber = SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyTotalNotes;
				}
				break;
			case eAnimeType.Party:
				// Party starts at Title instead of Wait; the assignment near the end of Init
				// repeats this.
				_nowStatus = eLiveResultStatus.Title;

				evaluationAnimeObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(PARTY_EVALUATION_ANIME_OBJ_NAME)) as GameObject;
				charaAnimeObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ATAPON_CHARA_ANIME_OBJ_NAME)) as GameObject;

				//MAXSCOREを取得する
				WorkLiveData.LiveData partyLiveData = new WorkLiveData.LiveData();
				partyLiveData.SetId((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId);

				_eventLiveDetailData = new WorkLiveDetailData.LiveDetailData();
				_eventLiveDetailData.SetId((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId);

				MusicScore partyMusicScore = new MusicScore();
				partyMusicScore.LoadScore((int)partyLiveData.GetId(), (int)_eventLiveDetailData.GetDifficultyType());
				_eventLiveDetailData.notesNumber = (ObscuredInt)partyMusicScore.notesCount;
				break;
			case eAnimeType.Tour:
				//MAXSCOREを取得する
				_eventLiveDetailData = new WorkLiveDetailData.LiveDetailData();
				_eventLiveDetailData.SetId((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId);

				MusicScore tourMusicScore = new MusicScore();
				// Tour takes the live id from the detail record, not from _liveId, before loading
				// the score.
				tourMusicScore.LoadScore((int)_eventLiveDetailData.GetLiveDataId(), (int)_eventLiveDetailData.GetDifficultyType());
				_eventLiveDetailData.notesNumber = (ObscuredInt)tourMusicScore.notesCount;

				evaluationAnimeObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(EVALUATION_ANIME_OBJ_NAME)) as GameObject;
				charaAnimeObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(CHARA_ANIME_OBJ_NAME)) as GameObject;
				break;
			case eAnimeType.Normal:
			default:
				evaluationAnimeObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(EVALUATION_ANIME_OBJ_NAME)) as GameObject;
				charaAnimeObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(CHARA_ANIME_OBJ_NAME)) as GameObject;
				break;
			}

			// Common setup for both players: scale, ensure a player component, initialise on
			// "MOT_root", set the sort offset and parent under this view.
			evaluationAnimeObj.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();
			_evaluationPlayer = evaluationAnimeObj.GetComponent<MelvefenPlayer>();
			if( _evaluationPlayer == null ){
				_evaluationPlayer = evaluationAnimeObj.AddComponent<MelvefenPlayer>();
				_evaluationPlayer.isOneShot = false;
			}
			_evaluationPlayer.Init( "MOT_root" );
			_evaluationPlayer.sortOffset = ANIME_EVALUATION_SORT_ORDER;
			GameObjectUtility.SetTransformParent(_evaluationPlayer.gameObject, gameObject.transform );
			charaAnimeObj.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();
			_charaPlayer = charaAnimeObj.GetComponent<MelvefenPlayer>();
			if( _charaPlayer == null ){
				_charaPlayer = charaAnimeObj.AddComponent<MelvefenPlayer>();
				_charaPlayer.isOneShot = false;
			}
			_charaPlayer.Init( "MOT_root" );
			_charaPlayer.sortOffset = ANIME_CHARA_IN_SORT_ORDER;
			GameObjectUtility.SetTransformParent(_charaPlayer.gameObject, gameObject.transform );
			
			// 曲情報設定
			SetMusicData();
			// キャラ設定
			SetCharaData();

			// 次へボタンみ画像設定
			EventDelegate onClickNextButton = new EventDelegate(this, "OnClickNextButton");
			_nextButton.onClick.Add(onClickNextButton);
			// The button is active only while it is reparented under its plane, and it stays
			// hidden until a Button_In step or a skip shows it.
			_nextButton.gameObject.SetActive(true);
			_buttonParent = SetObject(_nextButton.gameObject, OBJ_BUTTON_NAME, _charaPlayer);
			_nextButton.gameObject.SetActive(false);
			_nextButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0006);
			NGUISurpport.SetTextFormat(_nextButtonText, 
										TextDefine.eFontSize.Size_28, 
										TextDefine.eFontColor.White,
										TextDefine.eTextType.Pink_Button);

			// ランク情報設定
			SetRankData();

			// ポップアップの設定
			_popupManager.Init();

			// アニメーションの状態設定
			_evaluationPlayer.SetMotion(MOTION_EVALUATION_MAIN);
			_charaPlayer.SetMotion(MOTION_CHARA_MAIN);

			// 未再生演出のコールバック登録
			// パーフェクトカウンター開始
			_evaluationPlayer.SetActionCallBack(ANIME_NAME_START_PERFECT, () =>
				{
					if (_nowStatus == eLiveResultStatus.Combo)
					{
						_evaluationMainText.StartPerfectAnimation();
					}
				}, MELVEFEN.Main.FlMotionActionTypes.Start);

			// グレートカウンター開始
			_evaluationPlayer.SetActionCallBack(ANIME_NAME_START_GREAT, () =>
				{
					if (_nowStatus == eLiveResultStatus.Combo)
					{
						_evaluationMainText.StartGreatAnimation();
					}
				}, MELVEFEN.Main.FlMotionActionTypes.Start);

			// ナイスカウンター開始
			_evaluationPlayer.SetActionCallBack(ANIME_NAME_START_NICE, () =>
				{
					if (_nowStatus == eLiveResultStatus.Combo)
					{
						_evaluationMainText.StartNiceAnimation();
					}
				}, MELVEFEN.Main.FlMotionActionTypes.Start);

			// バッドカウンター開始
			_evaluationPlayer.SetActionCallBack(ANIME_NAME_START_BAD, () =>
				{
					if (_nowStatus == eLiveResultStatus.Combo)
					{
						_evaluationMainText.StartBadAnimation();
					}
				}, MELVEFEN.Main.FlMotionActionTypes.Start);

			// ミスカウンター開始
			_evaluationPlayer.SetActionCallBack(ANIME_NAME_START_MISS, () =>
				{
					if (_nowStatus == eLiveResultStatus.Combo)
					{
						_evaluationMainText.StartMissAnimation();
					}
				}, MELVEFEN.Main.FlMotionActionTypes.Start);

			// コンボメダル
			_evaluationPlayer.SetActionCallBack(ANIME_NAME_COMBO_MEDAL, () =>
				{
					PlayComboEmblemAnime();
				}, MELVEFEN.Main.FlMotionActionTypes.Start);

			// フルコンボ
			_evaluationPlayer.SetActionCallBack(ANIME_NAME_FULL_COMBO, () =>
				{
					PlayFullComboAnime();
				}, MELVEFEN.Main.FlMotionActionTypes.Start);

			// コンボカウンター開始
			_evaluationPlayer.SetActionCallBack(ANIME_NAME_START_COMBO, () =>
				{
					if (_nowStatus == eLiveResultStatus.Score)
					{
						_evaluationMainText.StartComboAnimation();
					}
				}, MELVEFEN.Main.FlMotionActionTypes.Start);

			// スコアカウンター開始
			_evaluationPlayer.SetActionCallBack(ANIME_NAME_START_SCORE, () =>
				{
					if (_nowStatus == eLiveResultStatus.Score)
					{
						_evaluationMainText.StartScoreAnimation();
					}
				}, MELVEFEN.Main.FlMotionActionTypes.Start);

			// NEW RECORDアニメ
			_evaluationPlayer.SetActionCallBack(ANIME_NAME_NEW_RECORD_IN, () =>
			{
				PlayNewRecordAnime();
			}, MELVEFEN.Main.FlMotionActionTypes.Start);

			// PRPカウンター開始
			_evaluationPlayer.SetActionCallBack(ANIME_NAME_START_PRP, () =>
				{
					_evaluationMainText.StartPRPAnimation();
				}, MELVEFEN.Main.FlMotionActionTypes.Start);

			// PRPカウンター終了
			_evaluationPlayer.SetActionCallBack(ANIME_NAME_END_PRP, () =>
				{
					ChangeState();
				}, MELVEFEN.Main.FlMotionActionTypes.Start);

			#region SE

			// 音声
			FlashOperate.SetLabelCallBackAllStr(
				_evaluationPlayer.motion,
				(seName) => { this.PlaySe(seName, true); },
				MELVEFEN.Main.FlMotionActionTypes.Start,
				SE_VOICE_BASE_NAME,
				SE_DIGIT
			);
			#endregion

			// TEXT更新
			_evaluationMainText.animeType = _animeType;
			_evaluationMainText.isEncore = _isEncore;
			_evaluationMainText.Init();
			_evaluationMainText.SetTextObject(_evaluationPlayer);
			// 各演出のCB
			_evaluationMainText.SetEvaluationCallback(OnCallbackEvaluationTextAnime);
			_evaluationMainText.SetScoreCallback(OnCallbackEvaluationTextAnime);

			// Every popup close is routed to OnFinishClosePopup, which decides from the popup type
			// whether to advance the state or continue the reward chain.
			_popupManager._finishClosePopup = () =>
			{
				OnFinishClosePopup();
			};

			_nowStatus = (_animeType == eAnimeType.Party) ? eLiveResultStatus.Title : eLiveResultStatus.Wait;
			// The first tap skips everything up to the PRP popup.
			_nowSkipStatus = eSkipState.ByPopup;

			// Event text and counters exist only in the variants that show event points.
			if (_animeType == eAnimeType.Atapon || _animeType == eAnimeType.Medley || _animeType == eAnimeType.Party)
			{
				_evaluationAtaponText = gameObject.AddComponent<LiveResultEvaluationAtaponText>();
				_evaluationAtaponText.animeType = _animeType;
				_evaluationAtaponText.Init();
				_evaluationAtaponText.SetTextObject(_evaluationPlayer);
				_evaluationAtaponText.SetGetTextCallback(OnFinishGetEventTextAnime);
				_evaluationAtaponText.SetNextPointCallback(OnFinishNextRewardTextAnime);

				// Selected again so the event callbacks below attach to the main timeline.
				_evaluationPlayer.SetMotion(MOTION_EVALUATION_MAIN);
				// 獲得アイテムNOWカウンター
				_evaluationPlayer.SetActionCallBack(ANIME_NAME_START_EVENT_GET_EVENT_ITEM, () =>
				{
					if (_nowStatus == eLiveResultStatus.Get_Event_Text)
					{
						_evaluationAtaponText.StartGetEventItemAnimation();
					}
				}, MELVEFEN.Main.FlMotionActionTypes.Start);
				
				// 獲得アイテムTOTALカウンター
				_evaluationPlayer.SetActionCallBack(ANIME_NAME_START_EVENT_TOTAL_EVENT_ITEM, () =>
				{
					if (_nowStatus == eLiveResultStatus.Get_Event_Text)
					{
						_evaluationAtaponText.StartTotalEventItemAnimation();
					}
				}, MELVEFEN.Main.FlMotionActionTypes.Start);
				// 獲得アタポンPOINTNOWカウンター
				_evaluationPlayer.SetActionCallBack(ANIME_NAME_START_EVENT_GET_EVENT_POINT, () =>
				{
					if (_nowStatus == eLiveResultStatus.Get_Event_Text)
					{
						_evaluationAtaponText.StartGetEventPointAnimation();
					}
				}, MELVEFEN.Main.FlMotionActionTypes.Start);
				// 獲得アタポンPOINTTOTALカウンター
				_evaluationPlayer.SetActionCallBack(ANIME_NAME_START_EVENT_TOTAL_EVENT_POINT, () =>
				{
					if (_nowStatus == eLiveResultStatus.Get_Event_Text)
					{
						_evaluationAtaponText.StartTotalEventPointAnimation();
					}
				}, MELVEFEN.Main.FlMotionActionTypes.Start);

				// 次の評価報酬ポイント表示演出開始シーン
				_evaluationPlayer.SetActionCallBack(ANIME_NAME_START_NEXT_REWARD_POINT, () =>
				{
					// Marks that the timeline has reached the next-reward point; the counter
					// starts once the event counters are also done.
					_isPlayableNextRewardText = true;
					CheckPlayableNextRewardAnime();
				}, MELVEFEN.Main.FlMotionActionTypes.Start);

				// Resets the popup counter so the first step reward opened is index 0.
				_finishNextRewardCount = 0;

				_liveResultNextButton.Init();
				// Sets isFinishZeroAlpha on the push-button graphic right after its Init.
				_liveResultNextButton.isFinishZeroAlpha = true;
			}

			// Both players stay hidden until the Title step of ChangeState or ForceSkip shows
			// them.
			_evaluationPlayer.gameObject.SetActive(false);
			_charaPlayer.gameObject.SetActive(false);

			// Clears every once-only guard, so Init also restores the state the medal and voice
			// methods start from.
			_isSceneChangeAnime = false;
			_isPlayComboEmblemAnime = false;
			_isPlayFullComboAnime = false;
			_isPlayScoreEmblemAnime = false;
			_isPlayNewRecordAnime = false;
			_isPlayScoreEmblemSe = false;
			_isPlayVoice = false;
			_charaAnimeFlag = false;
		}

		/// <summary>
		/// 曲情報を設定
		/// </summary>
		private void SetMusicData()
		{
			// 情報取得
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			WorkLiveData.LiveData liveData;
			// The work live and detail data are used when present; otherwise a record carrying
			// only the id is built, so the display still has an id to work from.
			if (SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary.ContainsKey((int)liveTemp._liveId))
			{
				liveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[(int)liveTemp._liveId];
			}
			else
			{
				liveData = new WorkLiveData.LiveData();
				liveData.SetId((int)liveTemp._liveId);
			}
			WorkLiveDetailData.LiveDetailData liveDetailData;
			if (SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary.ContainsKey((int)liveTemp._liveDetailId))
			{
				liveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)liveTemp._liveDetailId];
			}
			else
			{
				liveDetailData = new WorkLiveDetailData.LiveDetailData();
				liveDetailData.SetId((int)liveTemp._liveDetailId);
			}
			// 表示
			// 難易度のリボン
			_evaluationPlayer.SetMotion(MOTION_DIFFICULTY_RIBBON_IMAGE);
			_evaluationPlayer.Play(_difficultyLabelName[(int)liveDetailData.GetDifficultyType()], null);
			_evaluationPlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);

			_evaluationPlayer.SetMotion(MOTION_TYPE_ICON);
			// Non-encore medley takes the icon from the medley type; everything else takes it from
			// the live type, so live type 2 plays "cool".
			if (_animeType == eAnimeType.Medley && !_isEncore)
			{
				_evaluationPlayer.Play(_iconLabelName[(int)liveTemp._medleyType], null);
			}
			else
			{
				_evaluationPlayer.Play(_iconLabelName[(int)liveData.GetType()], null);
			}
			_evaluationPlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);

			MELVEFEN.Main.FlText musicTitle = _evaluationPlayer.GetText(TXT_MUSIC_TITLE_TEXT);

			// Non-encore medley shows a master-string title instead of the song name, for example
			// medley type 3 reads index 53. It shows no jacket, level or PRP text.
			if (_animeType == eAnimeType.Medley && !_isEncore)
			{
				// Medley用タイトル表記
				musicTitle.SetTextFontSize(TextDefine.GetFontData(TextDefine.eFontSize.Size_24));
				MasterString strMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
				musicTitle.SetText(strMaster.GetText(MasterString.eCategory.EventMedley, _medleyMusicTitleIndex[(int)liveTemp._medleyType]));
			}
			else
			{
				// ジャケット
				Texture2D jacketTex = (Texture2D)SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(JACKET_NAME, liveData.GetJacketId()));
				_evaluationPlayer.SetTexture(IMG_MUSIC_JACKET_NAME, jacketTex, false);
				_evaluationPlayer.SetMotion(MOTION_JACKET);
				_evaluationPlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);

				// 楽曲情報
				// 楽曲タイトステキスト
				if (liveData.IsExistLineFeed())
				{
					musicTitle.SetTextFontSize(TextDefine.GetFontData(TextDefine.eFontSize.Size_18));
				}
				else
				{
					musicTitle.SetTextFontSize(TextDefine.GetFontData(TextDefine.eFontSize.Size_24));
				}
				// Wraps the name in its type colour, so type 1 gives "<color=#FF0063FF>" + name +
				// "</color>".
				musicTitle.SetText(_musicTitleTextColor[(int)liveData.GetType()] + liveData.GetMusicNameAdaptLineFeed() + TEXT_COLOR_CLOSE);

				// 楽曲レベルのテキスト
				MELVEFEN.Main.FlText musicLevel = _evaluationPlayer.GetText(TXT_MUSIC_LEVEL_NAME);
				musicLevel.SetText(liveDetailData.GetMusicLevel().ToString());

				// 今回獲得PRP
				int addPrp = (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._livePrp - (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._beforeLivePrp;
				if (addPrp <= 0)
				{
					addPrp = 0;
				}
				MELVEFEN.Main.FlText prpText = _evaluationPlayer.GetText(TXT_ADD_PRP_NAME);
				prpText.SetText(string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_ADD), addPrp));

				// 合計獲得PRP
				WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
				// Total PRP gained, from the user's current total minus the total saved before the
				// live, also clamped at zero.
				int totalAddPrp = (int)userData.totalPrp - (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._beforeTotalLivePrp;
				// 連携外データの場合は0
				if (totalAddPrp <= 0)
				{
					totalAddPrp = 0;
				}
				MELVEFEN.Main.FlText totalPrpText = _evaluationPlayer.GetText(TXT_ADD_TOTAL_PRP_NAME);
				totalPrpText.SetText(string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_ADD), totalAddPrp));
			}
		}

		/// <summary>
		/// キャラ情報を設定
		/// </summary>
		private void SetCharaData()
		{
			WorkCardData.CardData charaCardData;
			if (_animeType == eAnimeType.Party)
			{
				// ユーザーIDから取得する
				charaCardData = SingletonMonoBehaviour<TempData>.instance.liveTemp._partyUserList[Cute.Certification.ViewerId].cardData;
			}
			else
			{
				// 曲開始時に設定した最初のキャラを取得する
				charaCardData = SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[0];
			}
			// Loads the stand image and sizes the widget through calcTextureSize from the
			// texture's own width and height.
			Texture2D charaTex = (Texture2D)SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(CHARA_IMAGE_NAME, charaCardData.GetCharaId(), charaCardData.GetPose()));
			_charaStand.mainTexture = charaTex;
			_charaStand.width = ResourcesManager.calcTextureSize(charaTex.width);
			_charaStand.height = ResourcesManager.calcTextureSize(charaTex.height);

			// キャラ固有画像位置補正
			_charaStandParent = SetObject(_charaStand.gameObject, IMG_CHARA_IMAGE_NAME, _charaPlayer);

			Vector3 localPos = _charaStand.transform.localPosition;
			var masterCardPos = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardImagePosition;
			MasterCardImagePosition.CardImagePosition cardPos = masterCardPos.Get((int)charaCardData.GetCardId());
			if (cardPos != null)
			{
				localPos.x += cardPos.homePositionX;
				localPos.y += cardPos.homePositionY;
			}
			_charaStand.transform.localPosition = localPos;
		}

		/// <summary>
		/// ポジション設定
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="parentObjName"></param>
		/// <param name="melvefenPlayer"></param>
		private MELVEFEN.Main.FlPlane SetObject(GameObject obj, string parentObjName, MelvefenPlayer melvefenPlayer)
		{
			MELVEFEN.Main.FlPlane parentPlane = melvefenPlayer.GetPlane(parentObjName);
			obj.transform.SetParent(parentPlane.GameObject.transform);
			obj.transform.localPosition = Vector3.zero;

			return parentPlane;
		}

		/// <summary>
		/// ランク情報設定
		/// </summary>
		private void SetRankData()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// Medley encore uses the detail's score and combo rewards. Other medley steps count
			// score borders against the medley S-rank score and take the combo rank from the
			// medley score-rate master.
			if (_animeType == eAnimeType.Medley)
			{
				_scoreRank = 0;
				if (_isEncore)
				{
					_scoreRank = _eventLiveDetailData.GetInputScoreReward(SingletonMonoBehaviour<TempData>.instance.liveTemp._score);
					_comboRank = _eventLiveDetailData.GetInputComboReward(SingletonMonoBehaviour<TempData>.instance.liveTemp._combo);
				}
				else
				{
					int liveScore = (int)liveTemp._score;
					int sRankScore = (int)liveTemp._medleySRankScore;
					// The rank rises by one for each border met and stops at the first one missed.
					// Meeting borders 0 and 1 but not 2 gives rank 2, shown as "b"; meeting none
					// gives 0 and no medal.
					for (int i = 0; i < 4; i++)
					{
						if (Mathf.FloorToInt(sRankScore * LiveDefine.LIVE_SCORE_BORDER[i]) <= liveScore)
						{
							_scoreRank++;
						}
						else
						{
							break;
						}
					}
					WorkMedleyUserData.MedleyUserData medleyData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
					_comboRank = (int)SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyScoreRate.GetInputComboReward((int)medleyData.eventId, (int)liveTemp._medleyMaxCombo, (int)liveTemp._medleyTotalNotes);
				}
			}
			else if (_animeType == eAnimeType.Party)
			{
				int eventId = (int)SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData.eventId;
				MasterLiveData.LiveData liveMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.Get((int)liveTemp._liveId);
				MasterLiveDetail.LiveDetail liveDetailMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.Get((int)liveTemp._liveDetailId);

				MasterPartyDetail.PartyDetail partyDetailMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterPartyDetail.GetPartyDetail(
					eventId, liveMaster.type, liveDetailMaster.difficultyType);

				int liveScore = (int)liveTemp._score;
				float scoreRate = 1;
				if (partyDetailMaster != null)
				{
					// The master stores the rate in thousandths, so 1200 becomes 1.2; without a
					// party detail the rate stays 1.
					scoreRate = (int)partyDetailMaster.scoreRate * 0.001f;
				}

				// Adding 0.5 before truncating rounds to the nearest point: a condition of 500001
				// at rate 1.2 gives 600001.7, which becomes 600002.
				int sRankScore = (int)((int)liveDetailMaster.rankSCondition * scoreRate + 0.5f);

				_scoreRank = 0;
				for (int i = 0; i < 4; i++)
				{
					if (Mathf.FloorToInt(sRankScore * LiveDefine.LIVE_SCORE_BORDER[i]) <= liveScore)
					{
						_scoreRank++;
					}
					else
					{
						break;
					}
				}
				_comboRank = _eventLiveDetailData.GetInputComboReward((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._combo);
			}
			else if (_animeType == eAnimeType.Tour)
			{
				int liveScore = (int)liveTemp._score;
				// When there is no tour user data, the score rank keeps its value of 0 from Init;
				// the combo rank is still computed.
				WorkTourUserData.TourUserData userData = null;
				if (SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData != null)
				{
					userData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
				}
				if (userData != null)
				{
					MasterTourLiveCorrection.TourLiveCorrection tourMaster =
						SingletonMonoBehaviour<MasterDataManager>.instance.masterTourLiveCorrection.GetWithEventIdAndDifficulty((int)userData.eventId, (int)_eventLiveDetailData.GetDifficultyType());

					float scoreRate = (int)tourMaster.scoreRate * 0.001f;
					// Unlike Party, Tour truncates without rounding, so 600001.7 becomes 600001.
					int sRankScore = (int)((int)_eventLiveDetailData.GetRankSCondition() * scoreRate);

					for (int i = 0; i < 4; i++)
					{
						if (Mathf.FloorToInt(sRankScore * LiveDefine.LIVE_SCORE_BORDER[i]) <= liveScore)
						{
							_scoreRank++;
						}
						else { break; }
					}
				}

				_comboRank = _eventLiveDetailData.GetInputComboReward((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._combo);
			}
			else
			{
				// 曲開始前に取ったDetailを設定
				WorkLiveDetailData.LiveDetailData liveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)liveTemp._liveDetailId];
				_scoreRank = liveDetailData.GetInputScoreReward((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._score);
				_comboRank = liveDetailData.GetInputComboReward((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._combo);
			}

			// 別評価ランク演出
			if (_scoreRank != 0)
			{
				for (int i = 0; i < MOTION_SCORE_MEDAL_EFFECT.Length; ++i)
				{
					_evaluationPlayer.SetMotion(MOTION_SCORE_MEDAL_EFFECT[i]);
					_evaluationPlayer.Play(_rankLabelName[_scoreRank], null);
					_evaluationPlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
				}
			}

			if (_comboRank != 0)
			{
				for (int i = 0; i < MOTION_COMBO_MEDAL_EFFECT.Length; ++i)
				{
					_evaluationPlayer.SetMotion(MOTION_COMBO_MEDAL_EFFECT[i]);
					_evaluationPlayer.Play(_rankLabelName[_comboRank], null);
					_evaluationPlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
				}
			}
		}

		private void Update()
		{
			// Nothing runs until StartViewProcess has finished, and taps are ignored while a popup
			// is open.
			if (!_isLoadFinish || _popupManager.IsOpen()) { return; }

			// スキップ
			if (SingletonMonoBehaviour<TouchManager>.instance.IsUp())
			{
				// Taps do not skip during Wait or Title, or once skipping is finished. At
				// WaitEncoreAnime, Skip has no matching branch, so the encore skip below is what
				// handles the tap.
				if (_nowStatus != eLiveResultStatus.Wait && _nowStatus != eLiveResultStatus.Title && _nowSkipStatus != eSkipState.Finish)
				{
					Skip();
				}
			}

			// 画面遷移演出中と「次へ」ボタン点滅演出
			if (_isSceneChangeAnime || _nowStatus == eLiveResultStatus.Button_In_2)
			{
				Color buttonColor = _buttonParent._currentColor;
				_nextButton.defaultColor = buttonColor;
			}

			// キャラ演出中と画面遷移演出中
			if (_charaAnimeFlag || _isSceneChangeAnime)
			{
				Color charaColor = _charaStandParent._currentColor;
				_charaStand.color = charaColor;
			}

			// アンコール中
			if (_nowStatus == eLiveResultStatus.Medley_Encore)
			{
				// アンコールはSkip可能に
				if (_encoreSkipEnable && SingletonMonoBehaviour<TouchManager>.instance.IsUp())
				{
					_encoreSkipEnable = false;
					if (SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyEncoreType == (int)TempData.LiveTempData.eMedleyEncoreType.Special)
					{
						// SPアンコール
						_medleyEncorePlayer.Play(ANIME_NAME_SPECIAL_ENCORE_SKIP);
					}
					else if (SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyEncoreType == (int)TempData.LiveTempData.eMedleyEncoreType.Normal)
					{
						// 通常アンコール
						_medleyEncorePlayer.Play(ANIME_NAME_ENCORE_SKIP);
					}
				}

				// EncoreのSEを再生
				if (_seEncoreFlag && _medleyEncorePlayer.GetCurrentLabel().StartsWith(SE_BASE_NAME))
				{
					_seEncoreFlag = false;
					_encoreSeName = _medleyEncorePlayer.GetCurrentLabel();
					string seName = _medleyEncorePlayer.GetCurrentLabel().Substring(0, _encoreSeName.Length - SE_DIGIT);
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName(SE_MEDLEY_ACB_NAME, seName);
				}
				else if(!_seEncoreFlag && _medleyEncorePlayer.GetCurrentLabel() != _encoreSeName)
				{
					_seEncoreFlag = true;
				}

				// SKIP可能かどうか
				if (_medleyEncorePlayer.GetCurrentLabel() == ANIME_NAME_ENCORE_START ||
				    _medleyEncorePlayer.GetCurrentLabel() == ANIME_NAME_SPECIAL_ENCORE_START)
				{
					_encoreSkipEnable = true;
				}
				else if (_medleyEncorePlayer.GetCurrentLabel() == ANIME_NAME_ENCORE_SKIP ||
				         _medleyEncorePlayer.GetCurrentLabel() == ANIME_NAME_SPECIAL_ENCORE_SKIP)
				{
					_encoreSkipEnable = false;
				}
			}
		}

		private void PlayComboEmblemAnime()
		{
			// Returns without doing anything when there is no combo rank or the medal has already
			// played.
			if (_comboRank == 0 || _isPlayComboEmblemAnime) { return; }

			_isPlayComboEmblemAnime = true;

			_evaluationPlayer.SetMotion(MOTION_COMBO_RANK);
			// Sound labels on the medal motion play their cues through PlaySe, which does nothing
			// when the skip option is on.
			FlashOperate.SetLabelCallBackAllStr(
				_evaluationPlayer.motion,
				(seName) => { this.PlaySe(seName); },
				MELVEFEN.Main.FlMotionActionTypes.Start,
				SE_BASE_NAME,
				SE_DIGIT
			);
			_evaluationPlayer.Play(ANIME_NAME_COMBO_MEDAL_START, null);
			_evaluationPlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
			// Returns selection to the main motion so later Play calls and label callbacks target
			// it.
			_evaluationPlayer.SetMotion(MOTION_EVALUATION_MAIN);
		}

		private void PlayFullComboAnime()
		{
			if (_animeType == eAnimeType.Medley)
			{
				// A full combo means the combo is at least the note count stored in
				// _eventLiveDetailData. A non-encore medley uses its own perfect-combo label.
				if ((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._combo < (int)_eventLiveDetailData.notesNumber || _isPlayFullComboAnime) { return; }
				string animName = ANIME_NAME_FULL_COMBO_START;
				if (!_isEncore)
				{
					animName = ANIME_NAME_MEDLEY_PERFECT_COMBO;
				}

				_isPlayFullComboAnime = true;

				_evaluationPlayer.SetMotion(MOTION_FULL_COMBO);
				FlashOperate.SetLabelCallBackAllStr(
					_evaluationPlayer.motion,
					(seName) => { this.PlaySe(seName); },
					MELVEFEN.Main.FlMotionActionTypes.Start,
					SE_BASE_NAME,
					SE_DIGIT
				);
				_evaluationPlayer.Play(animName, null);
			}
			else if (_animeType == eAnimeType.Party || _animeType == eAnimeType.Tour)
			{
				// Party and Tour compare against the note count from the score loaded in Init.
				if ((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._combo < (int)_eventLiveDetailData.notesNumber || _isPlayFullComboAnime) { return; }
				string animName = ANIME_NAME_FULL_COMBO_START;

				_isPlayFullComboAnime = true;

				_evaluationPlayer.SetMotion(MOTION_FULL_COMBO);
				FlashOperate.SetLabelCallBackAllStr(
					_evaluationPlayer.motion,
					(seName) => { this.PlaySe(seName); },
					MELVEFEN.Main.FlMotionActionTypes.Start,
					SE_BASE_NAME,
					SE_DIGIT
				);
				_evaluationPlayer.Play(animName, null);
			}
			else
			{
				// フルコンボチェック
				TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				WorkLiveDetailData.LiveDetailData liveDetailData;
				if (SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary.ContainsKey((int)liveTemp._liveDetailId))
				{
					liveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)liveTemp._liveDetailId];
				}
				else
				{
					liveDetailData = _eventLiveDetailData;
				}
				if ((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._combo < (int)liveDetailData.notesNumber || _isPlayFullComboAnime) { return; }

				_isPlayFullComboAnime = true;

				_evaluationPlayer.SetMotion(MOTION_FULL_COMBO);
				FlashOperate.SetLabelCallBackAllStr(
					_evaluationPlayer.motion,
					(seName) => { this.PlaySe(seName); },
					MELVEFEN.Main.FlMotionActionTypes.Start,
					SE_BASE_NAME,
					SE_DIGIT
				);
				_evaluationPlayer.Play(ANIME_NAME_FULL_COMBO_START, null);
			}

			// Leaves the full-combo motion at its current frame and returns selection to the main
			// motion.
			_evaluationPlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
			_evaluationPlayer.SetMotion(MOTION_EVALUATION_MAIN);
		}

		private void PlayScoreEmblemAnime()
		{
			// With no rank, or with the medal already shown, the main timeline jumps to
			// "emblemAnim_skip" instead of playing a medal.
			if (_scoreRank == 0 || _isPlayScoreEmblemAnime)
			{
				_evaluationPlayer.Play(ANIME_NAME_SCORE_MEDAL_SKIP);
				return;
			}

			_isPlayScoreEmblemAnime = true;

			_evaluationPlayer.SetMotion(MOTION_SCORE_RANK);
			// Only the first sound label of the medal motion plays, because _isPlayScoreEmblemSe
			// latches after one cue.
			FlashOperate.SetLabelCallBackAllStr(
				_evaluationPlayer.motion,
				(seName) => { if (!_isPlayScoreEmblemSe) { _isPlayScoreEmblemSe = true; PlaySe(seName); } },
				MELVEFEN.Main.FlMotionActionTypes.Start,
				SE_BASE_NAME,
				SE_DIGIT
			);
			_evaluationPlayer.Play(ANIME_NAME_SCORE_MEDAL_START, null);
			_evaluationPlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);

			// Rank 4 (S) adds the particle motion on top of the medal.
			if (_scoreRank == 4)
			{
				// Sランクの時は光る追加のエフェクトを出す
				_evaluationPlayer.SetMotion(MOTION_SCORE_RANK_S_PARTICLE);
				_evaluationPlayer.Play(ANIME_NAME_SCORE_MEDAL_START, null);
				_evaluationPlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
			}

			_evaluationPlayer.SetMotion(MOTION_EVALUATION_MAIN);
			// Restarts the main timeline at "emblemAnim_start" once the score medal has begun.
			_evaluationPlayer.Play(ANIME_NAME_COMBO_MEDAL_START, null);
		}

		private void PlayNewRecordAnime()
		{
			//データから演出を再生する
			if (!(bool)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isUpdateMaxScore || _isPlayNewRecordAnime) { return; }

			_isPlayNewRecordAnime = true;

			_evaluationPlayer.SetMotion(MOTION_NEW_RECORD);
			FlashOperate.SetLabelCallBackAllStr(
				_evaluationPlayer.motion,
				(seName) => { this.PlaySe(seName); },
				MELVEFEN.Main.FlMotionActionTypes.Start,
				SE_BASE_NAME,
				SE_DIGIT
			);
			_evaluationPlayer.Play(ANIME_NAME_NEW_RECORD_START, null);
			_evaluationPlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
			_evaluationPlayer.SetMotion(MOTION_EVALUATION_MAIN);
		}

		/// <summary>
		/// Each call advances one step. Normal runs Wait, Title, Combo, Score, Prp, Prp_Add,
		/// Prp_Popup, Button_In, Finish. Atapon, Party and non-encore Medley go from Button_In on
		/// to Wait_Push_Button, Get_Event_Text, Next_Reward, Button_In_2, Finish. An encore medley
		/// inserts Medley_Encore after Prp_Popup and then ends at Finish.
		/// </summary>
		private void ChangeState()
		{
			if (_nowStatus == eLiveResultStatus.Wait)
			{
				_nowStatus = eLiveResultStatus.Title;
				// The scene manager plays the title and calls ChangeState when it ends, which
				// lands in the Title branch.
				SingletonMonoBehaviour<LiveResultSceneManager>.instance.PlayTitleAnimation(ChangeState);
			}
			else if (_nowStatus == eLiveResultStatus.Title)
			{	// タイトル演出後、コンボ演出

				// 公演・ツアー時はここでキャラを表示する
				if (_animeType == eAnimeType.Party || _animeType == eAnimeType.Tour)
				{
					_charaStand.gameObject.SetActive(true);
				}

				// Shows both players and starts the entrance. From here the judgement counters
				// run, and their end callback moves the state on.
				_nowStatus = eLiveResultStatus.Combo;
				_evaluationPlayer.gameObject.SetActive(true);
				_charaPlayer.gameObject.SetActive(true);
				_evaluationPlayer.Play(ANIME_NAME_RESULT_IN, null);
				_charaPlayer.Play(ANIME_NAME_RESULT_IN, null);
				_charaAnimeFlag = true;
			}
			else if (_nowStatus == eLiveResultStatus.Combo)
			{	// コンボ演出後、スコア、フルコンボ、メダル演出

				// The combo and score counters start on this label, and their end callback calls
				// ChangeState again.
				_nowStatus = eLiveResultStatus.Score;
				_evaluationPlayer.Play(ANIME_NAME_COMBO_TXT_IN, null);
				_charaPlayer.Play(ANIME_NAME_COMBO_TXT_IN, null);
			}
			else if (_nowStatus == eLiveResultStatus.Score)
			{	// スコア、フルコンボ、メダル演出後、PRP演出に切り替え

				// The full-combo banner and the score medal start here; the PRP end label later
				// advances from Prp.
				PlayFullComboAnime();

				_nowStatus = eLiveResultStatus.Prp;
				PlayScoreEmblemAnime();
			}
			else if (_nowStatus == eLiveResultStatus.Prp)
			{	// PRP演出後、PRP足し足し演出

				// The entrance colour tracking ends here, and the end of the add-PRP label calls
				// ChangeState.
				_charaAnimeFlag = false;
				_nowStatus = eLiveResultStatus.Prp_Add;
				_evaluationPlayer.Play(ANIME_NAME_START_ADD_PRP, ChangeState);
				_charaPlayer.Play(ANIME_NAME_START_ADD_PRP, null);
			}
			else if (_nowStatus == eLiveResultStatus.Prp_Add)
			{	// PRP足し足し演出後、PRPの抽選や交換、報酬獲得等のPopup演出

				// From here the first skip stage is over. With no PRP rewards the next step runs
				// immediately; otherwise closing the PRP popup calls ChangeState.
				_nowStatus = eLiveResultStatus.Prp_Popup;
				_nowSkipStatus = eSkipState.ByEncore;
				if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._prpRewardList.Count > 0)
				{
					_popupManager.OpenPrpRewardPopup();
				}
				else
				{
					ChangeState();
				}
			}
			else if (_nowStatus == eLiveResultStatus.Prp_Popup)
			{	// アタポン演出

				// Medleyの時だけEncore対応する
				if (_animeType == eAnimeType.Medley && SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyEncoreType != (int)TempData.LiveTempData.eMedleyEncoreType.None)
				{
					_medleyEncorePlayer.gameObject.SetActive(true); // アンコール用OBJを表示
					_nowStatus = eLiveResultStatus.Medley_Encore;
					// 初期化する
					_seEncoreFlag = true;
					_encoreSeName = string.Empty;
					_encoreSkipEnable = false;
					_nowSkipStatus = eSkipState.WaitEncoreAnime;
					if (SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyEncoreType == (int)TempData.LiveTempData.eMedleyEncoreType.Special)
					{
						_medleyEncorePlayer.SetActionCallBack(ANIME_NAME_SPECIAL_ENCORE_END, OnFinishEncoreAnime, MELVEFEN.Main.FlMotionActionTypes.End);
						_medleyEncorePlayer.Play(ANIME_NAME_SPECIAL_ENCORE_START);
					}
					else
					{
						_medleyEncorePlayer.SetActionCallBack(ANIME_NAME_ENCORE_END, OnFinishEncoreAnime, MELVEFEN.Main.FlMotionActionTypes.End);
						_medleyEncorePlayer.Play(ANIME_NAME_ENCORE_START);
					}
				}
				else
				{
					// The button is shown with its collider off until the entrance ends; the
					// character player's end callback moves on to the Button_In branch.
					_nowStatus = eLiveResultStatus.Button_In;
					_nextButton.gameObject.SetActive(true);
					SetButtonColliderEnable(false);
					_evaluationPlayer.Play(ANIME_NAME_BUTTON_IN, null);
					_charaPlayer.Play(ANIME_NAME_BUTTON_IN, ChangeState);
				}
			}
			else if (_nowStatus == eLiveResultStatus.Medley_Encore)
			{
				// EncorePopupに行く
				_nowStatus = eLiveResultStatus.Button_In;
				_nowSkipStatus = eSkipState.ByFinish;
				_nextButton.gameObject.SetActive(true);
				SetButtonColliderEnable(false);
				_evaluationPlayer.Play(ANIME_NAME_BUTTON_IN, null);
				_charaPlayer.Play(ANIME_NAME_BUTTON_IN, ChangeState);
			}
			else if (_nowStatus == eLiveResultStatus.Button_In)
			{	// ボタン表示、「一覧に戻る」表示、アタポン報酬演出
				// Atapon, Party and medley without an encore wait for a button press before the
				// event rewards. Tour, Normal and medley with an encore end here.
				SetButtonColliderEnable(true);

				if (_animeType == eAnimeType.Atapon)
				{
					_nowSkipStatus = eSkipState.WaitPushButton;
					_nowStatus = eLiveResultStatus.Wait_Push_Button;
				}
				else if (_animeType == eAnimeType.Medley)
				{
					if (SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyEncoreType != (int)TempData.LiveTempData.eMedleyEncoreType.None)
					{
						_nowSkipStatus = eSkipState.Finish;
						_nowStatus = eLiveResultStatus.Finish;
					}
					else
					{
						_nowSkipStatus = eSkipState.WaitPushButton;
						_nowStatus = eLiveResultStatus.Wait_Push_Button;
					}
				}
				else if (_animeType == eAnimeType.Party)
				{
					_nowSkipStatus = eSkipState.WaitPushButton;
					_nowStatus = eLiveResultStatus.Wait_Push_Button;
				}
				else
				{
					_nowSkipStatus = eSkipState.Finish;
					_nowStatus = eLiveResultStatus.Finish;
				}
			}
			else if (_nowStatus == eLiveResultStatus.Wait_Push_Button)
			{	// 獲得アタポン文字演出
				// The press blocks the button and stops the push-button loop; the event counters
				// then start on "result2_in".
				SetButtonColliderEnable(false);
				if (_liveResultNextButton != null)
				{
					// PushButton画像のループ演出を止める
					_liveResultNextButton.PlaySceneOutAnimation();
				}

				_nowStatus = eLiveResultStatus.Get_Event_Text;
				_nowSkipStatus = eSkipState.ByAtaponNextRewardPopupFinish;
				_evaluationPlayer.Play(ANIME_NAME_EVENT_RESULT_IN, null);
				_charaPlayer.Play(ANIME_NAME_EVENT_RESULT_IN, null);
			}
			else if (_nowStatus == eLiveResultStatus.Get_Event_Text)
			{	// 次の報酬ポイント表示演出後、次の報酬獲得待ち、報酬獲得

				// Called from CheckPlayableNextRewardAnime just before the next-reward counter
				// starts.
				_nowStatus = eLiveResultStatus.Next_Reward;
				_nowSkipStatus = eSkipState.ByAtaponNextRewardPopupFinish;
			}
			else if (_nowStatus == eLiveResultStatus.Next_Reward)
			{	// 演出終了、次の表示切り替え
				// Reached from OnFinishNextRewardTextAnime once every step reward has been shown;
				// the character player's end callback leads to Button_In_2.
				_nowStatus = eLiveResultStatus.Button_In_2;
				_nowSkipStatus = eSkipState.ByEventFinish;
				_nextButton.gameObject.SetActive(true);
				SetButtonColliderEnable(false);
				_evaluationPlayer.Play(ANIME_NAME_EVENT_BUTTON_IN, null);
				_charaPlayer.Play(ANIME_NAME_EVENT_BUTTON_IN, ChangeState);
			}
			else if (_nowStatus == eLiveResultStatus.Button_In_2)
			{	// 次へボタン点滅演出開始
				// Enables the button and forces it opaque, because the entrance leaves it
				// transparent.
				SetButtonColliderEnable(true);
				// 透明状態で止まっているので不透明状態に切り替える
				Color buttonColor = _nextButton.defaultColor;
				buttonColor.a = 1f;
				_nextButton.defaultColor = buttonColor;
				_nowSkipStatus = eSkipState.Finish;
				_nowStatus = eLiveResultStatus.Finish;
			}
		}

		// 評価演出終了Callback
		private void OnCallbackEvaluationTextAnime()
		{
			// Counter callbacks can arrive after a skip has already moved past them. Only statuses
			// before Prp_Popup advance, which relies on the declaration order of
			// eLiveResultStatus.
			if (_nowStatus < eLiveResultStatus.Prp_Popup)
			{
				ChangeState();
			}
		}

		// スコア演出終了Callback
		private void OnCallbackScoreTextAnime()
		{
			ChangeState();
		}
		
		// スキップ演出終了Callback
		private void OnCallbackSkipAnime()
		{
			ChangeState();
		}

		/// <summary>
		/// Marks the event counters as finished and starts the next-reward counter if the timeline
		/// has already reached its label.
		/// </summary>
		private void OnFinishGetEventTextAnime()
		{
			_isFinishGetEventTestAnime = true;
			CheckPlayableNextRewardAnime();
		}

		private void OnFinishEncoreAnime()
		{
			ChangeState();
		}

		/// <summary>
		/// 次の報酬ポイント演出開始をチェックする
		/// </summary>
		private void CheckPlayableNextRewardAnime()
		{
			// Guards against a second start: ChangeState moves the status to Next_Reward, so a
			// later call returns here.
			if (_nowStatus != eLiveResultStatus.Get_Event_Text) { return; }

			if (_isFinishGetEventTestAnime && _isPlayableNextRewardText)
			{
				ChangeState();
				// 開始演出流す
				_evaluationAtaponText.StartNextEventPointAnimation();
			}
		}

		/// <summary>
		/// Chains the step rewards. With two rewards, the first finish opens popup 0, its close
		/// replays the counter toward reward 1, the next finish opens popup 1, and its close shows
		/// the next unreached reward. The finish after that sees a count of 2 and advances. With no
		/// rewards, the first finish advances at once.
		/// </summary>
		private void OnFinishNextRewardTextAnime()
		{
			TempData.LiveResultTempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
			if (_finishNextRewardCount >= liveResultTemp._getAtaponPointStepRewardCsvId.Count)
			{
				ChangeState();
			}
			else
			{
				_popupManager.OpenAtaponRewardPopup((int)liveResultTemp._getAtaponPointStepRewardCsvId[_finishNextRewardCount]);
				_finishNextRewardCount++;
			}
		}

		private void OnFinishClosePopup()
		{
			// Closing the PRP popup resumes ChangeState from Prp_Popup, whether the popup was
			// opened by ChangeState or by Skip.
			if (_popupManager.OpenType() == LiveResultEvaluationPopupManager.ePopupType.Prp)
			{
				// 評価ポップアップを再生
				ChangeState();
			}
			else if(_popupManager.OpenType() == LiveResultEvaluationPopupManager.ePopupType.Event_Atapon)
			{
				TempData.LiveResultTempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
				// After the last step reward, the counter targets the next unreached reward of the
				// variant's master table, or -1 when there is none.
				if (_finishNextRewardCount >= liveResultTemp._getAtaponPointStepRewardCsvId.Count)
				{
                    TempData.LiveResultTempData.EventData tempEventData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._eventData; // 次の報酬獲得後に親からデータを取得しているはず
					int rewardId = -1;
					switch (_animeType)
					{
					case eAnimeType.Party:
                        MasterPartyPointReward.PartyPointReward nextPartyReward = SingletonMonoBehaviour<MasterDataManager>.instance.masterPartyPointReward.GetNextPointReward((int)tempEventData.eventPoint);
						if (nextPartyReward != null) { rewardId = (int)nextPartyReward.id; }
						break;
					case eAnimeType.Medley:
						MasterMedleyPointReward.MedleyPointReward nextMedleyReward = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyPointReward.GetNextPointReward((int)tempEventData.eventPoint);
						if (nextMedleyReward != null) { rewardId = (int)nextMedleyReward.id; }
						break;
					case eAnimeType.Atapon:
					default:
                        MasterAtaponPointReward.AtaponPointReward nextReward = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponPointReward.GetNextPointReward((int)tempEventData.eventPoint);
						if (nextReward != null) { rewardId = (int)nextReward.id; }
						break;
					}
					_evaluationAtaponText.SetNextEventPointAnimation(rewardId);
				}
				else
				{
					// Otherwise the counter targets the step reward whose popup opens next.
					_evaluationAtaponText.SetNextEventPointAnimation((int)liveResultTemp._getAtaponPointStepRewardCsvId[_finishNextRewardCount]);
				}
				_evaluationAtaponText.StartNextEventPointAnimation();
			}
		}

		/// <summary>
		/// スキップ
		/// </summary>
		private void Skip()
		{
			// First stage: finish all counters, show the medals and banners, play the voice, set
			// the character to white and open the PRP popup. With no PRP rewards it falls straight
			// through to the next stage.
			if (_nowSkipStatus == eSkipState.ByPopup)
			{
				_nowStatus = eLiveResultStatus.Prp_Popup;
				_nowSkipStatus = eSkipState.ByEncore;
				_evaluationMainText.ForceFinishAnimation();
				PlayComboEmblemAnime();
				PlayFullComboAnime();
				PlayNewRecordAnime();
				if (_scoreRank != 0)
				{
					_evaluationPlayer.SetMotion(MOTION_SCORE_RANK);
					_evaluationPlayer.Play(ANIME_NAME_SCORE_MEDAL_END, null);
					_evaluationPlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
				}
				// The voice path of PlaySe ignores the name, so an empty string is enough.
				PlaySe(string.Empty, true);
				_charaAnimeFlag = false;
				_charaStand.color = Vector4.one;

				if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._prpRewardList.Count > 0)
				{
					_evaluationPlayer.SetMotion(MOTION_EVALUATION_MAIN);
					_evaluationPlayer.Play(ANIME_NAME_SKIP, null);
					_charaPlayer.SetMotion(MOTION_CHARA_MAIN);
					_charaPlayer.Play(ANIME_NAME_SKIP, null);
					_popupManager.OpenPrpRewardPopup();
				}
				else
				{
					Skip();
				}
			}
			else if (_nowSkipStatus == eSkipState.ByEncore)
			{
				// Second stage: in a medley with an encore, start the encore and move the
				// timelines to the skip label unless they are already there. Otherwise it falls
				// through to ByFinish.
				if (_animeType == eAnimeType.Medley && SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyEncoreType != (int)TempData.LiveTempData.eMedleyEncoreType.None)
				{
					// 初期化する
					_seEncoreFlag = true;
					_encoreSeName = string.Empty;
					_encoreSkipEnable = false;
					_nowStatus = eLiveResultStatus.Medley_Encore;
					_nowSkipStatus = eSkipState.WaitEncoreAnime;
					if (SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyEncoreType == (int)TempData.LiveTempData.eMedleyEncoreType.Special)
					{
						_medleyEncorePlayer.SetActionCallBack(ANIME_NAME_SPECIAL_ENCORE_END, OnFinishEncoreAnime, MELVEFEN.Main.FlMotionActionTypes.End);
						_medleyEncorePlayer.Play(ANIME_NAME_SPECIAL_ENCORE_START);
					}
					else
					{
						_medleyEncorePlayer.SetActionCallBack(ANIME_NAME_ENCORE_END, OnFinishEncoreAnime, MELVEFEN.Main.FlMotionActionTypes.End);
						_medleyEncorePlayer.Play(ANIME_NAME_ENCORE_START);
					}

					if (_evaluationPlayer.GetCurrentLabel() != ANIME_NAME_SKIP)
					{
						_evaluationPlayer.SetMotion(MOTION_EVALUATION_MAIN);
						_evaluationPlayer.Play(ANIME_NAME_SKIP, null);
						_charaPlayer.SetMotion(MOTION_CHARA_MAIN);
						_charaPlayer.Play(ANIME_NAME_SKIP, null);
					}
				}
				else
				{
					_nowSkipStatus = eSkipState.ByFinish;
					Skip();
				}
			}
			else if (_nowSkipStatus == eSkipState.ByFinish)
			{
				// ボタン出して鞄から報酬出す
				if (_animeType == eAnimeType.Atapon)
				{
					_nowStatus = eLiveResultStatus.Wait_Push_Button;
					_nowSkipStatus = eSkipState.WaitPushButton;
				}
				else if (_animeType == eAnimeType.Medley)
				{
					if (SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyEncoreType != (int)TempData.LiveTempData.eMedleyEncoreType.None)
					{
						_nowStatus = eLiveResultStatus.Finish;
						_nowSkipStatus = eSkipState.Finish;
					}
					else
					{
						_nowStatus = eLiveResultStatus.Wait_Push_Button;
						_nowSkipStatus = eSkipState.WaitPushButton;
					}
				}
				else if (_animeType == eAnimeType.Party)
				{
					_nowStatus = eLiveResultStatus.Wait_Push_Button;
					_nowSkipStatus = eSkipState.WaitPushButton;
				}
				else
				{
					_nowStatus = eLiveResultStatus.Finish;
					_nowSkipStatus = eSkipState.Finish;
				}
				_nextButton.gameObject.SetActive(true);
				SetButtonColliderEnable(true);
				_evaluationPlayer.SetMotion(MOTION_EVALUATION_MAIN);
				_evaluationPlayer.Play(ANIME_NAME_END, null);
				_charaPlayer.SetMotion(MOTION_CHARA_MAIN);
				_charaPlayer.Play(ANIME_NAME_END, null);
			}
			else if (_nowSkipStatus == eSkipState.ByAtaponNextRewardPopupFinish)
			{
				// NextPush画像消す
				_nextButton.gameObject.SetActive(false);
				_nowStatus = eLiveResultStatus.Next_Reward;

				_evaluationAtaponText.ForceFinishAnimation();

				// 報酬順次獲得へ移動色取り出す
				TempData.LiveResultTempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

				if (_finishNextRewardCount >= liveResultTemp._getAtaponPointStepRewardCsvId.Count)
				{
					_nowSkipStatus = eSkipState.ByEventFinish;
					Skip();
				}
				else
				{
					if (_evaluationPlayer.GetCurrentLabel() != ANIME_NAME_WAIT_NEXT_REWARD)
					{
						_evaluationPlayer.SetMotion(MOTION_EVALUATION_MAIN);
						_evaluationPlayer.Play(ANIME_NAME_WAIT_NEXT_REWARD, null);

						_charaPlayer.SetMotion(MOTION_CHARA_MAIN);
						_charaPlayer.Play(ANIME_NAME_WAIT_NEXT_REWARD, null);
					}
					_popupManager.OpenAtaponRewardPopup((int)liveResultTemp._getAtaponPointStepRewardCsvId[_finishNextRewardCount]);
					_finishNextRewardCount++;
				}
			}
			else if (_nowSkipStatus == eSkipState.ByEventFinish)
			{
				// Last stage: enable the button, stop its loop, force it opaque and jump to the
				// event end label.
				SetButtonColliderEnable(true);
				// PushButton画像のループ演出を止める
				_liveResultNextButton.StopAnimation();
				// 点滅来る前なので無条件で表示状態にする
				Color buttonColor = _nextButton.defaultColor;
				buttonColor.a = 1f;
				_nextButton.defaultColor = buttonColor;
				_nextButton.gameObject.SetActive(true);
				_nowStatus = eLiveResultStatus.Finish;
				_nowSkipStatus = eSkipState.Finish;
				_evaluationPlayer.SetMotion(MOTION_EVALUATION_MAIN);
				_evaluationPlayer.Play(ANIME_NAME_EVENT_END, null);
				_charaPlayer.SetMotion(MOTION_CHARA_MAIN);
				_charaPlayer.Play(ANIME_NAME_EVENT_END, null);
			}
		}

		/// <summary>
		/// アニメーションダイレクトスキップ
		/// </summary>
		private void ForceSkip()
		{
			// Sets both statuses to Finish, so Update ignores further taps. It then shows every
			// final visual directly, since the flow through ChangeState is bypassed.
			_nowStatus = eLiveResultStatus.Finish;
			_nowSkipStatus = eSkipState.Finish;
			// The scene manager shows its title loop in place of the title animation that
			// ChangeState would have played.
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.PlayTitleLoopAnimation();
			_evaluationPlayer.gameObject.SetActive(true);
			_charaPlayer.gameObject.SetActive(true);
			_evaluationMainText.ForceFinishAnimation();
			_evaluationPlayer.SetMotion(MOTION_EVALUATION_MAIN);
			_evaluationPlayer.Play(ANIME_NAME_END, null);
			_charaPlayer.SetMotion(MOTION_CHARA_MAIN);
			_charaPlayer.Play(ANIME_NAME_END, null);
			PlayComboEmblemAnime();
			PlayFullComboAnime();
			PlayNewRecordAnime();
			if (_scoreRank != 0)
			{
				_evaluationPlayer.SetMotion(MOTION_SCORE_RANK);
				_evaluationPlayer.Play(ANIME_NAME_SCORE_MEDAL_END, null);
				_evaluationPlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
			}
			_charaStand.gameObject.SetActive(true);
			_charaAnimeFlag = false;
			_charaStand.color = Vector4.one;
			_nextButton.gameObject.SetActive(true);
			SetButtonColliderEnable(true);
		}

		/// <summary>
		/// SE再生
		/// </summary>
		/// <param name="seName">再生するSE名</param>
		/// <param name="voiceFlag">ボイスを再生するかどうか</param>
		private void PlaySe(string seName, bool voiceFlag = false)
		{
			// Voice path: at most once per screen and never in a rehearsal. Ranks 1 to 4 pick the
			// C, B, A or S cue, and rank 0 plays the D cue.
			if (voiceFlag)
			{
				TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				if (_isPlayVoice || liveTemp._isRehearsal) { return; }

				_isPlayVoice = true;
				
				WorkCardData.CardData charaCardData;
				if (_animeType == eAnimeType.Party)
				{
					// ユーザーIDから取得する
					charaCardData = SingletonMonoBehaviour<TempData>.instance.liveTemp._partyUserList[Cute.Certification.ViewerId].cardData;
				}
				else
				{
					// 曲開始時に設定した最初のキャラを取得する
					charaCardData = SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[0];
				}

				// ボイス再生
				if (_scoreRank == 1)
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara((int)charaCardData.GetCharaId(), SoundDefine.eCharaVoiceCueId.Live_ScoreC);
				}
				else if (_scoreRank == 2)
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara((int)charaCardData.GetCharaId(), SoundDefine.eCharaVoiceCueId.Live_ScoreB);
				}
				else if (_scoreRank == 3)
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara((int)charaCardData.GetCharaId(), SoundDefine.eCharaVoiceCueId.Live_ScoreA);
				}
				else if (_scoreRank == 4)
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara((int)charaCardData.GetCharaId(), SoundDefine.eCharaVoiceCueId.Live_ScoreS);
				}
				else 
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara((int)charaCardData.GetCharaId(), SoundDefine.eCharaVoiceCueId.Live_ScoreD);
				}
			}
			else
			{
				// SE再生
				if(!SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isAnimeSkip)
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_common_dl", seName);
				}
			}
		}

		private void SetButtonColliderEnable(bool isEnable)
		{
			// Does nothing when the button has no BoxCollider.
			if (_buttonCollider != null)
			{
				_buttonCollider.enabled = isEnable;
			}
		}

		/// <summary>
		/// ボタン押下
		/// </summary>
		private void OnClickNextButton()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// リハーサル時は即終了
			if (liveTemp._isRehearsal)
			{
				_nowStatus = eLiveResultStatus.Finish;
				_nextButton.enabled = false;
				SetButtonColliderEnable(false);

				if(liveTemp.isReturnEventView())
				{
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(liveTemp._returnView);
					liveTemp.EventReturnDataClear();
				}
				else
				{
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Select);
				}
			}
			else
			{
				// Leaves only at Finish. Achievements are checked only once the tutorial is over,
				// and the next view depends on the variant.
				if (_nowStatus == eLiveResultStatus.Finish)
				{
					_nextButton.enabled = false;
					SetButtonColliderEnable(false);

					// チュートリアル中ならアチーブメント解除しない
					// アチーブメント条件を満たしているかチェック＆解除する
					if (SingletonMonoBehaviour<LocalData>.instance.tutorialData.step == TutorialDefine.eTutorialStep.Finish)
					{
						// ロード中は状態が変わらないので、チェックをかける
						SingletonMonoBehaviour<AchievementImpl>.instance.CheckAndReleaseAchievementLiveClearNumAndDifficulty();
						SingletonMonoBehaviour<AchievementImpl>.instance.CheckAndReleaseAchievementPrp();
					}

					if(_animeType == eAnimeType.Medley && liveTemp._medleyEncoreType != (int)TempData.LiveTempData.eMedleyEncoreType.None)
					{
						SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Medley_Encore);
					}
					else if(_animeType == eAnimeType.Tour)
					{
						SingletonMonoBehaviour<LiveResultSceneManager>.instance.ChangeView(LiveResultSceneManager.eViewId.Live_Result_Heart);
					}
					else
					{	// 各ライブ結果ボーナスへ
						SingletonMonoBehaviour<LiveResultSceneManager>.instance.ChangeView(LiveResultSceneManager.eViewId.Live_Result_Status);
					}
				}
				else if (_nowStatus == eLiveResultStatus.Wait_Push_Button)
				{
					// The coroutine is started by name, so renaming WaitChangeState breaks this
					// call without a compile error.
					StartCoroutine("WaitChangeState");
				}
			}
		}

		/// <summary>
		/// タップ時にタッチ解除検知を行うと画像のピックアップタッチと被るので、一瞬遅らせる
		/// </summary>
		/// <returns></returns>
		private System.Collections.IEnumerator WaitChangeState()
		{
			// Waits one frame so the tap that pressed the button is not also read as the tap for
			// the next step.
			yield return null;
			ChangeState();
		}

		/// <summary>
		/// osの戻るボタン処理
		/// </summary>
		public override void OnPushOsBackKey()
		{
			// Before loading finishes the key is ignored. Afterwards it only closes an open popup,
			// and that close runs OnFinishClosePopup like any other close.
			if (!_isLoadFinish) { return; }
			
			// ポップアップが開いていたら閉じる
			if (_popupManager.IsOpen())
			{
				_popupManager.Close(true);
				return;
			}
		}

		/// <summary>
		/// 遷移演出完了イベント
		/// </summary>
		private void FinishSceneOutAnime()
		{
			// End callback of the scene-out label played in PrepareEndView.
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.EndView();
		}

		/// <summary>
		/// 次のシーンへ
		/// </summary>
		public override void PrepareEndView()
		{
			// Marks the screen as leaving and turns on colour mirroring for the scene-out
			// animation.
			_nowStatus = eLiveResultStatus.Next_Scene;
			_isSceneChangeAnime = true;
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// Each variant plays its own scene-out label. Only the evaluation player carries the
			// callback that ends the view.
			if (_animeType == eAnimeType.Atapon || _animeType == eAnimeType.Party)
			{
				_evaluationPlayer.Play(ANIME_NAME_EVENT_SCENE_OUT, FinishSceneOutAnime);
				_charaPlayer.Play(ANIME_NAME_EVENT_SCENE_OUT, null);

			}
			else if (_animeType == eAnimeType.Medley)
			{
				if (liveTemp._medleyEncoreType != (int)TempData.LiveTempData.eMedleyEncoreType.None)
				{
					_evaluationPlayer.Play(ANIME_NAME_MEDLEY_SCENE_OUT, FinishSceneOutAnime);
					_charaPlayer.Play(ANIME_NAME_EVENT_SCENE_OUT, null);

				}
				else
				{
					_evaluationPlayer.Play(ANIME_NAME_EVENT_SCENE_OUT, FinishSceneOutAnime);
					_charaPlayer.Play(ANIME_NAME_EVENT_SCENE_OUT, null);
				}
			}
			else
			{
				_evaluationPlayer.Play(ANIME_NAME_SCENE_OUT, FinishSceneOutAnime);
				_charaPlayer.Play(ANIME_NAME_SCENE_OUT, null);

			}
		}

		/// <summary>
		/// Selected in AddLoadResource from the result type; rehearsals of Medley and Tour stay
		/// Normal.
		/// </summary>
		public enum eAnimeType
		{
			Normal = 0,		// 通常
			Atapon = 1,		// アタポンあり
			Medley = 2,		// メドレー
			Party = 3,		// 公演用
			Tour = 4,		// ツアー用
			None,
		}

		/// <summary>
		/// ライブリザルトの演出状態
		/// </summary>
		private enum eLiveResultStatus
		{
			/// <summary>
			/// The declaration order is part of the logic, because OnCallbackEvaluationTextAnime
			/// advances only for values before Prp_Popup.
			/// </summary>
			Wait,                   // 待機中
			Title,                  // タイトル演出中
			Combo,                  // コンボ演出
			Score,                  // スコア、フルコンボ、メダル演出
			Prp,                    // PRP表示演出
			Prp_Add,                // 獲得PRP加算演出
			Prp_Popup,              // PRPポップアップ
			Medley_Encore,			// Medley用Encore
			Button_In,              // ボタン表示、「一覧に戻る」表示
			Wait_Push_Button,       // プッシュボタン画像表示
			Get_Event_Text,         // 獲得アタポン文字表示
			Next_Reward,            // 報酬待ち
			Button_In_2,            // 次へボタン点滅等演出開始
			Finish,                 // ボタン押下可能
			Next_Scene,             // 画面遷移中
		}

		/// <summary>
		/// スキップ状態
		/// </summary>
		private enum eSkipState
		{
			/// <summary>
			/// Stages that a tap walks through in Skip; WaitPushButton and WaitEncoreAnime have no
			/// branch there, so taps at those stages wait for the button or the encore.
			/// </summary>
			ByPopup,                        // リザルトポップアップ演出まで
			ByEncore,						// アンコールのSKIPポイントまで
			ByFinish,                       // リザルトポップアップ演出最後
			WaitPushButton,                 // プッシュボタン演出
			ByAtaponNextRewardPopupFinish,  // アタポン報告ポップアップ演出最後
			WaitEncoreAnime,				// アンコール演出最後
			ByEventFinish,                  // アタポン終了まで
			Finish,                         // 演出スキップ完了
		}
	}
}
