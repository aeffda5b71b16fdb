/*
 * Drives the tour live result screen, which plays one score row per played song, then one row per
 * tour condition, then a reward area, all on one shared MelvefenPlayer. Init reads the result temp
 * data and master data to fill texts, icons, medal ranks and the area image, and registers label
 * callbacks on each motion. StartAnimation then moves _animeState through eAnimeState: Wait,
 * Score, Condition, AreaIn, ConditionRewardPopup, ButtonAnimation and Finish. Each phase advances
 * when its per-row finish counter reaches the row count, or when an animation end label fires.
 * Skip and ForceSkip jump every row to its end frame, and the finish callback runs once Finish is
 * reached through ChangeState.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

namespace Stage
{
	public class LiveResultTourScore : MonoBehaviour
	{
		/// <summary>
		/// 結果アニメーションの状態
		/// </summary>
		public enum eAnimeState
		{
			/// <summary>
			/// The order of these values matters because Skip uses a less-than test against
			/// ButtonAnimation. Wait is zero, so a freshly added component starts in Wait without
			/// any assignment.
			/// </summary>
			Wait = 0,						//スコアルーレット直前
			Score,							//スコアルーレットのアニメーション中
			Condition,						//条件のスタンプアニメ中
			AreaIn,							//報酬エリア登場アニメ中
			ConditionRewardPopup,			//条件達成ポップアップ
			ButtonAnimation,				//終了後ボタンアニメ中
			Finish,							//結果アニメ終了
		}

		//モーション名
		private const string MOT_ROOT_NAME	= "MOT_toursResult_00";				//ExcelIDのモーション

		/// <summary>
		/// This path and the other OBJ_/TXT_ paths below are relative and are appended to a score
		/// or condition base path built from SCORE_BASE_PATH or CONDITION_BASE_PATH.
		/// </summary>
		private const string MOT_DIFFICULTY_NAME						= "OBJ_typ_dificultuRibbon_00/MOT_typ_dificultuRibbon_00";		//難易度のリボン
		private const string MOT_TYPE_ICON_NAME							= "OBJ_typ_icon_00/MOT_typ_icon_00";								//アイコンマーク

		private const string MOT_AREA				= "MOT_area_map_group_00";											//エリアのモーション
		private const string MOT_AREA_IMAGE			= "MOT_typ_map_00";													//エリア画像
		private const string MOT_AREA_CLEAR_IMAGE	= "MOT_typ_clear_area_00";											//状態によるエリア画像セット

		private const string MOT_CONDITION_FRAME_TITLE	= "OBJ_score_title/MOT_typ_list_icon_00";			//条件の花枠

		//モーションのベースと整数値切り替え
		private const string MOT_SCORE_BASE					= "OBJ_object0/MOT_toursResult_00/OBJ_score_group_{0:D2}/MOT_score_group_{0:D2}";		//スコアモーション0番ベース
		/// <summary>
		/// The {0:D2} pads the row index to two digits, so index 3 gives
		/// "OBJ_list_group_03/MOT_list_group_03" under the root motion.
		/// </summary>
		private const string MOT_CONDITION_BASE				= "OBJ_object0/MOT_toursResult_00/OBJ_list_group_{0:D2}/MOT_list_group_{0:D2}";			//条件達成モーション0番ベース

		/// <summary>
		/// SetScoreData plays the same rank label on every one of these motions, so the rank icon,
		/// its effects and the medal parts all switch together for one score row.
		/// </summary>
		private readonly string[] MOT_SCORE_MEDAL_EFFECT = new string[]						//ランクが点いた時のモーションパス
		{
			"OBJ_typ_rank_effect2_00/MOT_icon_rankS_effect2_00",
			"OBJ_typ_rank_effect2_00_6/MOT_icon_rankS_effect2_00_6",
			"OBJ_typ_medal_rank_00/MOT_medal_rank_00/OBJ_typ_rank_ef_01/MOT_icon_rankS_effect1_00",
			"OBJ_typ_medal_rank_00/MOT_medal_rank_00/OBJ_typ_rank_ef_02/MOT_icon_rankS_effect1_00",
			"OBJ_typ_medal_rank_00/MOT_medal_rank_00/OBJ_typ_rank_00/MOT_icon_rank_00",
			"OBJ_typ_medal_00/MOT_medal_00/OBJ_typ_medal_body_00/MOT_medal_body_00",
			"OBJ_typ_medal_00/MOT_medal_00/OBJ_typ_medal_ribon_l_00/MOT_medal_ribon_l_00",
			"OBJ_typ_medal_00/MOT_medal_00/OBJ_typ_medal_ribon_r_00/MOT_medal_ribon_r_00",
		};

		/// <summary>
		/// Holds the score number that LiveResultTextFixedTimeAnime counts up from 0 to the final
		/// score.
		/// </summary>
		private const string TXT_SCORE				= "OBJ_txt_Score_00/MOT_txt_result001_scoreNum/TXT_txt_scoreNum";									//スコアのテキスト
		private const string TXT_MUSIC_NAME			= "OBJ_txt_musicalTitleAtari_00/MOT_txt_result001_titleTXT_atari/TXT_txt_musicalTitle";			//曲名

		private const string TXT_CONDITION_TITLE	= "OBJ_txt_list_theme_00/MOT_txt_list_theme_00/TXT_txt_list_theme";								//条件のテーマテキスト
		private const string TXT_CONDITION_TEXT		= "OBJ_txt_list_scoreNum_00/MOT_txt_list_scoreNum_00/TXT_txt_list_scoreNum";					//条件の文字

		//アニメーション名
		private const string ANIME_NAME_SCORE_START				= "start";					//スコア開始アニメ
		private const string ANIME_NAME_SCORE_IN				= "scoreStart";				//スコア開始
		private const string ANIME_NAME_COUNT_START				= "scoreCount_in";			//カウント開始
		private const string ANIME_NAME_COUNT_END				= "scoreCount_ed";			//カウント終了
		private const string ANIME_NAME_MEDAL_IN				= "meda_in";				//メダル登場
		private const string ANIME_NAME_SCORE_MEDAL_END			= "in_ed";					//メダル登場終了

		private const string ANIME_NAME_CONDITION_START			= "list_start";				//条件の開始
		private const string ANIME_NAME_CONDITION_END			= "list_start_ed";			//条件の終了
		private const string ANIME_NAME_CONDITION_STAMP_IN		= "stamp_on";				//条件スタンプイン
		private const string ANIME_NAME_CONDITION_STAMP_END		= "stamp_on_ed";			//条件スタンプイン終了

		private const string ANIME_NAME_AREA_IN					= "area_start";				//報酬エリアイン
		private const string ANIME_NAME_AREA_IN_END				= "area_ed";				//報酬エリアイン終了
		/// <summary>
		/// Formatted with the area's baseId minus one, so baseId 1 selects "area_map_00".
		/// </summary>
		private const string ANIME_NAME_AREA_IMAGE				= "area_map_{0:D2}";		//エリア画像の切り替え
		/// <summary>
		/// SetAreaData picks one of these three labels: first clear takes priority, then full
		/// completion, otherwise non-clear.
		/// </summary>
		private const string ANIME_NAME_AREA_FIRST_CLEAR		= "first_clear_text_00";
		private const string ANIME_NAME_AREA_SECOND_CLEAR		= "second_clear_text_00";
		private const string ANIME_NAME_AREA_NON_CLEAR			= "non_clear_text_00";

		private const string ANIME_NAME_OUT						= "out";					//アウトアニメーション
		private const string ANIME_NAME_CONDITION_NON_CLEAR_OUT	= "out_01";					//条件達成アニメーションアウト
		private const string ANIME_NAME_CONDITION_CLEAR_OUT		= "out_02";					//条件達成アニメーションアウト


		//オブジェクトパス
		private const string SCORE_BASE_PATH		= "OBJ_object0/MOT_toursResult_00/OBJ_score_group_{0:D2}/MOT_score_group_{0:D2}/";				//スコアの座標
		/// <summary>
		/// The trailing slash lets the relative TXT_/MOT_ paths be concatenated directly onto the
		/// formatted base.
		/// </summary>
		private const string CONDITION_BASE_PATH	= "OBJ_object0/MOT_toursResult_00/OBJ_list_group_{0:D2}/MOT_list_group_{0:D2}/";				//条件の座標

		//文字列
		private const string TEXT_COLOR_CLOSE	= "</color>";		//色タグ終端

		/// <summary>
		/// Passed as maxLength to the score text animation.
		/// </summary>
		private const int SCORE_MAX_LENGTH = 7;						//スコア表示の桁数

		/// <summary>
		/// The number of border steps checked in SetScoreData, so a computed rank runs from 0 to 4,
		/// matching the keys of _iconRankName.
		/// </summary>
		private const int SCORE_RANK_BORDER_NUM = 4;				//ランク判定の境界数

		private const string SE_BASE_NAME = "se_";					//SE名のベース名

		/// <summary>
		/// Keyed by the live detail's difficultyType. A value outside 1 to 5 makes the Dictionary
		/// indexer throw KeyNotFoundException in SetScoreData.
		/// </summary>
		private readonly Dictionary<int, string> _difficultyLabelName = new Dictionary<int, string>()		//イベント難易度と難易度アイコンフレーム
		{
			{ 1, "debut" },
			{ 2, "regular" },
			{ 3, "pro" },
			{ 4, "master" },
			{ 5, "masterPlus" },
		};

		private readonly Dictionary<int, string> _iconLabelName = new Dictionary<int, string>()				//アイコンラベル名
		{
			{ 1, "cute" },
			{ 2, "cool" },
			{ 3, "passion" },
			{ 4, "all" },
		};

		/// <summary>
		/// Maps the rank counted in SetScoreData to the label played on every medal effect motion.
		/// A rank of 0 plays "none".
		/// </summary>
		private readonly Dictionary<int, string> _iconRankName = new Dictionary<int, string>()				//アイコンランク
		{
			{ 0, "none"},
			{ 1, "c"},
			{ 2, "b"},
			{ 3, "a"},
			{ 4, "s"},
		};

		/// <summary>
		/// Keyed by the same liveData.type as _iconLabelName. The chosen opening tag wraps the song
		/// name, and TEXT_COLOR_CLOSE ends it.
		/// </summary>
		private readonly Dictionary<int, string> _musicTitleTextColor = new Dictionary<int, string>()		//曲名の色タグ
		{
			{ 1, "<color=#FF0063FF>"},
			{ 2, "<color=#006BFFFF>"},
			{ 3, "<color=#FFA907FF>"},
			{ 4, "<color=#2D2D2DFF>"},
		};

		/// <summary>
		/// 条件道内容の種類
		/// </summary>
		private enum eConditionTextType
		{
			None = 0,				//価値指定なし
			ValueOnly,				//獲得値のみ
			WithMaxValue,			//最大値付き
		}

		/// <summary>
		/// These four values are indices into the EventTour category of masterString. The WITH_MAX
		/// texts are formatted with two arguments, the achieved value and the maximum, and the
		/// others with one argument, the achieved value.
		/// </summary>
		private const int INDEX_STR_CLEAR_CONDITION_WITH_MAX		= 110;		//ツアーの数値最大付き達成文字
		private const int INDEX_STR_MISS_CONDITION					= 111;		//ツアーの未達成文字
		private const int INDEX_STR_MISS_CONDITION_WITH_MAX			= 112;		//ツアーの数値最大付き未達成文字
		private const int INDEX_STR_CLEAR_CONDITION					= 113;		//ツアーの達成文字

		/// <summary>
		/// For this condition type, SetConditionData uses the number of played songs
		/// (_scoreAnimeNum) as the maximum instead of the master condition value.
		/// </summary>
		private const int CONDITION_TYPE_MUSIC_COUNT_MAX			= 5;		//最大値がプレイ楽曲数になる条件

		/// <summary>
		/// Maps a master condition type to the way its text is formatted. None and ValueOnly both
		/// fall into the default branch of the switch in SetConditionData. A type missing from this
		/// table throws on lookup.
		/// </summary>
		private readonly Dictionary<int, eConditionTextType> _conditionTypeDic = new Dictionary<int, eConditionTextType>()
		{
			{ 0, eConditionTextType.None },
			{ 1, eConditionTextType.WithMaxValue },
			{ 3, eConditionTextType.ValueOnly },
			{ 2, eConditionTextType.WithMaxValue },
			{ 4, eConditionTextType.WithMaxValue },
			{ 5, eConditionTextType.WithMaxValue },
			{ 6, eConditionTextType.WithMaxValue },
			{ 7, eConditionTextType.WithMaxValue },
			{ 8, eConditionTextType.ValueOnly },
			{ 9, eConditionTextType.WithMaxValue },
		};

		//条件項目とフレーム名
		private readonly Dictionary<int, string> _conditionTitleFrameDic = new Dictionary<int, string>()
		{
			{ 0, "score" },
			{ 1, "score" },
			{ 3, "number" },
			{ 2, "combo" },
			{ 4, "number" },
			{ 5, "life" },
			{ 6, "totalvalue" },
			{ 7, "totalvalue" },
			{ 8, "totalvalue" },
			{ 9, "number" },
		};


		/// <summary>
		/// Shared by every row. Each SetMotion call selects the motion that the Play, SetResetMode
		/// and callback calls following it act on, so the order of calls within each block matters.
		/// </summary>
		private MelvefenPlayer _resultAnimePlayer;								//リザルトアニメのアニメーション
		private LiveResultTourPopupManager _popupManager;						//ポップアップ管理

		/// <summary>
		/// One counting text per score row, indexed like _scoreList. Skip and ForceSkip use it to
		/// jump each count to its end.
		/// </summary>
		private LiveResultTextFixedTimeAnime[] _scoreTextArray;					//スコアのアニメテキスト
		private int _scoreAnimeNum;												//スコアのアニメの数
		private int _conditionAnimeNum;											//条件のアニメーション
		/// <summary>
		/// A reference count of score texts that are still counting. The looping count-up SE starts
		/// when it goes from 0 to 1 and stops when it returns to 0.
		/// </summary>
		private int _nowPlayingCountAnime;										//カウントアニメ中

		/// <summary>
		/// Stays -1 until JudgePlayCountSe starts the loop SE.
		/// </summary>
		private int _countAnimeSeId = -1;										//カウントアニメのSE ID
		/// <summary>
		/// Incremented once per finished score text. Reaching _scoreAnimeNum ends the Score phase.
		/// </summary>
		private int _finishScoreAnimeCount;										//スコアアニメ終了カウント
		/// <summary>
		/// Incremented once per finished condition row, whether or not it was stamped. Reaching
		/// _conditionAnimeNum ends the Condition phase.
		/// </summary>
		private int _finishConditionAnimeCount;									//条件アニメ終了カウント
		/// <summary>
		/// One flag per row, so that a row plays at most one SE however many SE labels its motion
		/// passes.
		/// </summary>
		private bool[] _isPlayScoreRankSeArray;									//スコアランクSE再生済みフラグ配列
		private bool[] _isPlayConditionClearSeArray;							//条件クリアSE再生済みフラグ配列
		private bool _isPlayAreaInSe;											//エリア発現SE済みフラグ
		/// <summary>
		/// The rank from 0 to 4 for each score row. Zero means no medal, which changes which end
		/// label the skips play.
		/// </summary>
		private int[] _scoreRankArray;											//スコアランク

		private eAnimeState _animeState;										//リザルトアニメの状態

		/// <summary>
		/// Invoked only from FinishAnimation, which is reached when ChangeState moves into Finish.
		/// </summary>
		private System.Action _finishCallback = null;							//終了コールバック

		/// <summary>
		/// アニメの状態
		/// </summary>
		/// <value>The state of the anime.</value>
		public eAnimeState animeState { get { return _animeState; } }


		/// <summary>
		/// The delay between entering ConditionRewardPopup and opening the first-clear reward
		/// popup.
		/// </summary>
		private const float POPUP_WAIT_TIME = 0.6f;								//ポップアップが開くまでのタイム

		private const float SE_FADE_TIME = 0.3f;								//SEのフェードタイム

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="resultAnimePlayer">Result animator.</param>
		public void Init( MelvefenPlayer resultAnimePlayer, LiveResultTourPopupManager popupManager )
		{
			// Init must run before StartAnimation, because every array and label callback used by
			// the phases is created here.
			_resultAnimePlayer = resultAnimePlayer;
			_popupManager = popupManager;

			TempData.LiveResultTempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

			// The score count also indexes liveTemp._tourLiveList in SetScoreData, so both lists
			// are expected to line up row for row.
			_scoreAnimeNum = liveResultTemp._scoreList.Count;
			_conditionAnimeNum = liveResultTemp._tourAchievementList.Count;

			_scoreRankArray = new int[ _scoreAnimeNum ];
			_isPlayScoreRankSeArray = new bool[ _scoreAnimeNum ];
			_isPlayConditionClearSeArray = new bool[ _conditionAnimeNum ];

			//SE全スコア分とスコアランクぶん用意（代用配列のためクリアしておく）
			for( int i = 0; i < _scoreAnimeNum; ++i )
			{
				// The new bool arrays already start false, so these loops just make the initial
				// state explicit.
				_isPlayScoreRankSeArray[ i ] = false;
			}

			for( int i = 0; i < _conditionAnimeNum; ++i )
			{
				_isPlayConditionClearSeArray[ i ] = false;
			}

			_scoreTextArray = new LiveResultTextFixedTimeAnime[ _scoreAnimeNum ];

			for( int index = 0; index < _scoreAnimeNum; ++index )
			{
				// _scoreTextArray has to be allocated before this loop, because SetScoreData
				// stores into it by index.
				SetScoreData( index );
			}

			for( int index = 0;index < _conditionAnimeNum;++index )
			{
				SetConditionData( index );
			}

			//エリアクリア状況判定
			SetAreaData();

			// Leaves the root motion selected once all the per-row setup has switched motions.
			_resultAnimePlayer.SetMotion( MOT_ROOT_NAME );

			return;
		}


		/// <summary>
		/// コールバックの登録
		/// </summary>
		/// <param name="finishCallback">Finish callback.</param>
		public void SetFinishCallback( Action finishCallback )
		{
			// Must be set before the state machine reaches Finish, or FinishAnimation finds no
			// callback to invoke.
			_finishCallback = finishCallback;

			return;
		}

		/// <summary>
		/// スコアのアニメーションの初期化
		/// </summary>
		/// <param name="index">Index.</param>
		public void SetScoreData( int index )
		{
			TempData.LiveResultTempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
			// Selects this row's score group motion, so the SE and count-start callbacks below
			// attach to this row only.
			_resultAnimePlayer.SetMotion( string.Format( MOT_SCORE_BASE, index ) );
			// Applied to the motion selected just above. The same call follows each Play in this
			// class.
			_resultAnimePlayer.SetResetMode( MELVEFEN.Main.FlMotion.ResetModeTypes.None );

			//SE登録
			FlashOperate.SetLabelCallBackAllStr( _resultAnimePlayer.motion, ( string seName ) =>
			{
				//すでに再生済みなら無視
				if( _isPlayScoreRankSeArray[ index ] )
				{
					return;
				}

				// The flag is set before playing, so a second SE label on this row's motion is
				// ignored.
				_isPlayScoreRankSeArray[ index ] = true;

				//SE再生
				PlaySe( seName );
			},
				MELVEFEN.Main.FlMotionActionTypes.Start, SE_BASE_NAME, SE_NAME_OFFSET );

			//カウントアニメ登録
			_resultAnimePlayer.SetActionCallBack( ANIME_NAME_COUNT_START, () =>
			{
				//スコアアニメ中以外なら無視
				if( _animeState == eAnimeState.Score )
				{
					// The count-start label can also be passed outside the Score phase, for
					// example when the skips jump frames, and the state check stops the counter
					// from restarting then.
					PlayScoreTextAnimation(index);
				}
			}, MELVEFEN.Main.FlMotionActionTypes.Start );


			// For example, index 1 gives
			// "OBJ_object0/MOT_toursResult_00/OBJ_score_group_01/MOT_score_group_01/".
			string basePath = string.Format( SCORE_BASE_PATH, index );
			MELVEFEN.Main.FlText scoreText = _resultAnimePlayer.GetText( basePath + TXT_SCORE );

			// This local is used for the rank comparison below. The text animation reads the same
			// list entry again as its finishValue.
			int scoreNum = (int)liveResultTemp._scoreList[ index ];

			// A new counter component is added to the score text's GameObject on each call, one
			// per row. SetInitText shows the starting value before the animation runs.
			_scoreTextArray[ index ] = scoreText.GameObject.AddComponent<LiveResultTextFixedTimeAnime>();
			_scoreTextArray[ index ].Init();
			_scoreTextArray[ index ].startValue			= 0;
			_scoreTextArray[ index ].maxLength			= SCORE_MAX_LENGTH;
			_scoreTextArray[ index ].animeType			= LiveResultTextFixedTimeAnime.eAnimeType.Rich_Text;
			_scoreTextArray[ index ].finishValue		= (int)liveResultTemp._scoreList[ index ];
			_scoreTextArray[ index ].textType			= LiveResultTextFixedTimeAnime.eTextType.Text_Mesh;
			_scoreTextArray[ index ].SetTextMesh( scoreText );
			_scoreTextArray[ index ].SetInitText();
			// When the count finishes it reports back through FinishScoreTextAnime, which drives
			// the Score phase counter.
			_scoreTextArray[ index ].SetCallback( () =>
				{
					//終了コールバック登録
					FinishScoreTextAnime( index );
				} );


			//イベント情報から画像を取得
			TempData.LiveTempData.TourLiveInfo tourLiveInfo = SingletonMonoBehaviour<TempData>.instance.liveTemp._tourLiveList[index];
			// Uses the same index as _scoreList, so score row N shows the Nth tour live.
			MasterLiveDetail.LiveDetail liveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.Get( (int)tourLiveInfo.liveDetailId );
			if( liveDetail == null )
			{
				// An early return here leaves the difficulty icon, the type icon, the medal and
				// the title unset, and _scoreRankArray[index] stays 0, so the row is treated as
				// medal-less.
				return;
			}

			MasterLiveData.LiveData liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.Get( (int)liveDetail.liveDataId );

			//難易度のアイコン
			_resultAnimePlayer.SetMotion( basePath + MOT_DIFFICULTY_NAME );
			// difficultyType picks the ribbon label, for example 4 plays "master".
			_resultAnimePlayer.Play( _difficultyLabelName[ (int)liveDetail.difficultyType ] );
			_resultAnimePlayer.SetResetMode( MELVEFEN.Main.FlMotion.ResetModeTypes.None );

			//トレジャーアイコン
			_resultAnimePlayer.SetMotion( basePath + MOT_TYPE_ICON_NAME );
			_resultAnimePlayer.Play( _iconLabelName[ (int)liveData.type ] );
			_resultAnimePlayer.SetResetMode( MELVEFEN.Main.FlMotion.ResetModeTypes.None );

			//ランク演出用の評価を取得
			WorkTourUserData.TourUserData tourUserData = null;

			// With no tour user data there is no correction to apply, so the rank stays 0 and the
			// medal motions are not played.
			if( SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData != null )
			{
				tourUserData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
			}

			if( tourUserData != null )
			{	//補正値取得
				MasterTourLiveCorrection.TourLiveCorrection correction = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourLiveCorrection.GetWithEventIdAndDifficulty( (int)tourUserData.eventId, (int)liveDetail.difficultyType );

				int scoreRank = 0;
				// scoreRate is stored per mille, so a value of 1200 gives 1.2. With rankSCondition
				// 400000, scoreCondition becomes 480000.
				float scoreRate = (int)correction.scoreRate * 0.001f;
				int scoreCondition = (int)( (int)liveDetail.rankSCondition * scoreRate );
				// Each border of LiveDefine.LIVE_SCORE_BORDER scales scoreCondition, and the loop
				// stops at the first border the score misses. For example, if the first two
				// borders are met and the third is not, scoreRank is 2, which plays label "b".
				for( int rankIndex = 0; rankIndex < SCORE_RANK_BORDER_NUM; rankIndex++ )
				{
					if( Mathf.FloorToInt( scoreCondition * LiveDefine.LIVE_SCORE_BORDER[rankIndex] ) <= scoreNum )
					{
						scoreRank++;
					}
					else
					{
						break;
					}
				}

				// Kept so that FinishScoreTextAnime, Skip and ForceSkip know whether this row has
				// a medal.
				_scoreRankArray[ index ] = scoreRank;

				//ランクによる演出切り替え
				for( int i = 0; i < MOT_SCORE_MEDAL_EFFECT.Length; ++i )
				{
					//メダルがあるときは登場アニメ再生
					_resultAnimePlayer.SetMotion( basePath + MOT_SCORE_MEDAL_EFFECT[ i ] );
					// Plays the same rank label on each of the eight effect paths under this row.
					_resultAnimePlayer.Play( _iconRankName[ scoreRank ] );
					_resultAnimePlayer.SetResetMode( MELVEFEN.Main.FlMotion.ResetModeTypes.None );
				}
			}

			//曲名
			MELVEFEN.Main.FlText titleText = _resultAnimePlayer.GetText( basePath + TXT_MUSIC_NAME );
			// Sets the font size before the rich-text title is assigned.
			titleText.SetTextFontSize(TextDefine.GetFontData(TextDefine.eFontSize.Size_20));
			MasterMusicData.MusicData music = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.Get( (int)liveData.musicDataId );
			// The opening color tag chosen by live type, plus the song name, plus the closing tag.
			titleText.SetText( _musicTitleTextColor[ (int)liveData.type ] + music.GetMusicName() + TEXT_COLOR_CLOSE );

			return;
		}

		/// <summary>
		/// 条件アニメーションの取得
		/// </summary>
		/// <param name="index">Index.</param>
		public void SetConditionData( int index )
		{
			// The tour detail id on liveTemp selects both the condition strings and the master
			// condition arrays below.
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			TempData.LiveResultTempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

			//条件達成値取得
			TempData.LiveResultTempData.TourLiveAchievementData tourAchievementData = liveResultTemp._tourAchievementList[ index ];

			string basePath = string.Format( CONDITION_BASE_PATH, index );

			//条件達成アニメ登録
			_resultAnimePlayer.SetMotion( string.Format( MOT_CONDITION_BASE, index ) );
			// When a condition row reaches the end of its entry animation,
			// FinishConditionAnimation either plays the stamp or counts the row as finished.
			_resultAnimePlayer.SetActionCallBack( ANIME_NAME_CONDITION_END, () =>
				{
					//条件アニメ中以外なら無視
					if( _animeState == eAnimeState.Condition )
					{
						//条件アニメ終了
						FinishConditionAnimation( index );
					}
				}, MELVEFEN.Main.FlMotionActionTypes.Start );

			// The stamp-end label counts a stamped row as finished. Unstamped rows are counted
			// directly from FinishConditionAnimation.
			_resultAnimePlayer.SetActionCallBack( ANIME_NAME_CONDITION_STAMP_END, () =>
				{
					//条件アニメ中以外なら無視
					if( _animeState == eAnimeState.Condition )
					{
						//条件アニメ終了
						FinishStampConditionAnimation();
					}
				}, MELVEFEN.Main.FlMotionActionTypes.Start );

			_resultAnimePlayer.SetResetMode( MELVEFEN.Main.FlMotion.ResetModeTypes.None );

			// The per-row flag limits each condition row to a single SE, in the same way as the
			// score rows.
			FlashOperate.SetLabelCallBackAllStr( _resultAnimePlayer.motion, ( string seName ) =>
				{
					//すでに再生済みなら無視
					if( _isPlayConditionClearSeArray[ index ] )
					{
						return;
					}

					_isPlayConditionClearSeArray[ index ] = true;

					//SE再生
					PlaySe( seName );
				},
				MELVEFEN.Main.FlMotionActionTypes.Start, SE_BASE_NAME, SE_NAME_OFFSET );


			//テーマ文字
			MELVEFEN.Main.FlText conditionTitle = _resultAnimePlayer.GetText( basePath + TXT_CONDITION_TITLE );
			// The whole condition string list is rebuilt for each row, and only entry [index] is
			// used.
			List<string> conditionStrList = TourUtil.GetTourConditionStringList((int)liveTemp._tourDetailId, true);
			conditionTitle.SetText( conditionStrList[ index ] );

			//条件項目と指定値の取得
			MasterDataManager masterData = SingletonMonoBehaviour<MasterDataManager>.instance;
			MasterTourLiveDetail.TourLiveDetail tourLiveDetail = masterData.masterTourLiveDetail.Get( (int)liveTemp._tourDetailId );
			// Condition types and values come from master data, index-aligned with
			// _tourAchievementList, while the achieved value and clear flag come from the result
			// data.
			int[] conditionTypeArray = tourLiveDetail.GetConditionTypeArray();
			int[] conditionValieArray = tourLiveDetail.GetConditionValueArray();
			// The master type picks the text style, and a type missing from _conditionTypeDic
			// throws here.
			eConditionTextType conditionType = _conditionTypeDic[ conditionTypeArray[ index ] ];
			string conditionText = string.Empty;
			switch( conditionType )
			{
			case eConditionTextType.WithMaxValue:
				// A cleared or missed row picks a different master string, and both take two
				// format arguments.
				if( (bool)tourAchievementData.isClear )
				{
					conditionText = masterData.masterString.GetText( MasterString.eCategory.EventTour, INDEX_STR_CLEAR_CONDITION_WITH_MAX );
				}
				else
				{
					conditionText = masterData.masterString.GetText( MasterString.eCategory.EventTour, INDEX_STR_MISS_CONDITION_WITH_MAX );
				}

				//最大値がプレイ楽曲数の条件なら楽曲数を使う
				if( conditionTypeArray[ index ] == CONDITION_TYPE_MUSIC_COUNT_MAX )
				{
					// For example, with type 5, an achieved value of 2 and 3 played songs, the
					// text is formatted with (2, 3).
					conditionText = string.Format( conditionText, tourAchievementData.conditionValue, _scoreAnimeNum );
				}
				else
				{
					// Other max-value types use the master target for this row as the second
					// argument.
					conditionText = string.Format( conditionText, tourAchievementData.conditionValue, conditionValieArray[ index ] );
				}

				break;
			case eConditionTextType.ValueOnly:
			// None is handled here as well, so it shows the achieved value without a maximum.
			default:
				if( (bool)tourAchievementData.isClear )
				{
					conditionText = masterData.masterString.GetText( MasterString.eCategory.EventTour, INDEX_STR_CLEAR_CONDITION );
				}
				else
				{
					conditionText = masterData.masterString.GetText( MasterString.eCategory.EventTour, INDEX_STR_MISS_CONDITION );
				}

				// The one-argument text receives only the achieved value.
				conditionText = string.Format( conditionText, tourAchievementData.conditionValue );
				break;
			}

			MELVEFEN.Main.FlText conditionValueText = _resultAnimePlayer.GetText( basePath + TXT_CONDITION_TEXT );
			conditionValueText.SetText( conditionText );

			//条件フレームの切り替え
			string conditionFrameName = _conditionTitleFrameDic[ conditionTypeArray[ index ] ];
			// The frame label comes from _conditionTitleFrameDic and uses the same master type as
			// the text; for example, type 2 plays "combo".
			_resultAnimePlayer.SetMotion( basePath + MOT_CONDITION_FRAME_TITLE );
			_resultAnimePlayer.Play( conditionFrameName );
			_resultAnimePlayer.SetResetMode( MELVEFEN.Main.FlMotion.ResetModeTypes.None );
		}

		/// <summary>
		/// 報酬エリアのアニメーション切り替えと設定
		/// </summary>
		public void SetAreaData()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			TempData.LiveResultTempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
			MasterDataManager masterData = SingletonMonoBehaviour<MasterDataManager>.instance;

			//フルコンプリートの判定
			bool isFullComplete = true;
			// With no conditions this loop never runs, isFullComplete stays true, and the
			// second-clear text is chosen unless this is a first clear.
			for( int i = 0; i < liveResultTemp._tourAchievementList.Count; ++i )
			{
				//一つでもクリアできていないなら問題外
				if( !(bool)liveResultTemp._tourAchievementList[ i ].isClear )
				{
					isFullComplete = false;
					break;
				}
			}

			//初クリア完了アニメ
			_resultAnimePlayer.SetMotion( MOT_AREA );
			// The area-end label registered next is what moves AreaIn forward. Its callback
			// ignores the label outside the AreaIn phase, so the skips' jump to that label does
			// not advance the state.
			_resultAnimePlayer.SetResetMode( MELVEFEN.Main.FlMotion.ResetModeTypes.None );

			//終了登録
			_resultAnimePlayer.SetActionCallBack( ANIME_NAME_AREA_IN_END, () =>
			{
				//エリアインアニメ中以外なら無視
				if( _animeState == eAnimeState.AreaIn )
				{
					//エリアインアニメ終了
					FinishAreaInAnimation();
				}
			}, MELVEFEN.Main.FlMotionActionTypes.Start );

			//SE登録
			FlashOperate.SetLabelCallBackAllStr( _resultAnimePlayer.motion, ( string seName ) =>
				{
					//二度発生しないように対策
					if( _isPlayAreaInSe )
					{
						return;
					}

					// A single flag covers the whole area motion, so only its first SE label
					// plays.
					_isPlayAreaInSe = true;

					//SE再生
					PlaySe( seName );
				},
				MELVEFEN.Main.FlMotionActionTypes.Start, SE_BASE_NAME, SE_NAME_OFFSET );

			//エリア情報からエリアの取得
			MasterTourLiveDetail.TourLiveDetail tourLiveDetaill = masterData.masterTourLiveDetail.Get( (int)liveTemp._tourDetailId );
			// The area is taken from the tour detail's areaId.
			MasterTourArea.TourArea tourArea = masterData.masterTourArea.Get( (int)tourLiveDetaill.areaId );

			//エリア画像
			string area = string.Format( ANIME_NAME_AREA_IMAGE, (int)tourArea.baseId - 1 );
			// The image label comes from the area's baseId minus one, for example baseId 3 plays
			// "area_map_02".
			_resultAnimePlayer.SetMotion( MOT_AREA_IMAGE );
			_resultAnimePlayer.Play( area );
			_resultAnimePlayer.SetResetMode( MELVEFEN.Main.FlMotion.ResetModeTypes.None );

			//クリア程度による画像切り替え
			string animeName = ANIME_NAME_AREA_NON_CLEAR;

			//初クリア判定
			if( (bool)liveResultTemp._eventData.isFirstClear )
			{
				// isFirstClear takes precedence over a full completion.
				animeName = ANIME_NAME_AREA_FIRST_CLEAR;
			}
			//全クリア判定
			else if( isFullComplete )
			{
				// Reached only when this is not a first clear and every condition was met.
				animeName = ANIME_NAME_AREA_SECOND_CLEAR;
			}

			_resultAnimePlayer.SetMotion( MOT_AREA_CLEAR_IMAGE );
			_resultAnimePlayer.Play( animeName );
			_resultAnimePlayer.SetResetMode( MELVEFEN.Main.FlMotion.ResetModeTypes.None );

			return;
		}

		/// <summary>
		/// アニメーション開始要請
		/// </summary>
		public void StartAnimation()
		{
			// Repeated calls, or calls after the sequence has started, do nothing.
			if( _animeState != eAnimeState.Wait )
			{
				return;
			}

			// Moves from Wait to Score and starts every score row.
			ChangeState();
			return;
		}


		/// <summary>
		/// 状態変化
		/// </summary>
		public void ChangeState()
		{
			// Each case sets the next state before starting that phase, so callbacks fired while
			// the phase begins already see the new state.
			switch( _animeState )
			{
			case eAnimeState.Wait:
				_animeState = eAnimeState.Score;
				PlayScoreAnimation();
			break;
			case eAnimeState.Score:
				_animeState = eAnimeState.Condition;
				PlayConditionAnimation();
			break;
			case eAnimeState.Condition:
				//スコア到着時にすでにエリア発現しているのでここで行われる
				_animeState = eAnimeState.AreaIn;
				// Starts the area entry. Its end label then calls FinishAreaInAnimation, which
				// moves the state on to ConditionRewardPopup.
				_resultAnimePlayer.SetMotion( MOT_AREA );
				_resultAnimePlayer.Play( ANIME_NAME_AREA_IN );
			break;
			case eAnimeState.AreaIn:
				{
					//ポップアップ表示の準備
					_animeState = eAnimeState.ConditionRewardPopup;

					//初クリア報酬発生の判定
					TempData.LiveResultTempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
					// Only a first clear opens the reward popup. Otherwise the popup phase is
					// passed through at once.
					if( (bool)liveResultTemp._eventData.isFirstClear )
					{
						// The coroutine is started by its method name as a string, and it opens
						// the popup after POPUP_WAIT_TIME seconds.
						StartCoroutine( "WaitOpenPopup" );
					}
					else
					{
						//発生しないならボタンアニメいっちゃう
						_animeState = eAnimeState.ButtonAnimation;
						// This recursive call handles ButtonAnimation, moving to Finish and firing
						// the finish callback within the same call.
						ChangeState();
					}
				}
			break;
			// Nothing advances from here except FinishPopupClose, which sets ButtonAnimation and
			// calls ChangeState again.
			case eAnimeState.ConditionRewardPopup:
				//ポップアップ終了後に状態遷移されるので普通に待つ
			break;
			case eAnimeState.ButtonAnimation:
				// Finish is set before the callback runs, so the callback sees the completed
				// state.
				_animeState = eAnimeState.Finish;
				FinishAnimation();
			break;
			case eAnimeState.Finish:
				//何もしない
			break;
			}

			return;
		}

		/// <summary>
		/// ポップアップを開くのを待って状態遷移させる
		/// </summary>
		/// <returns>The open popup.</returns>
		private IEnumerator WaitOpenPopup()
		{
			// Waits on scaled game time, so the delay follows Time.timeScale.
			yield return new WaitForSeconds( POPUP_WAIT_TIME );
			// Opening the popup does not change the state. It stays ConditionRewardPopup until
			// FinishPopupClose is called.
			_popupManager.OpenAreaDetailRewardPopup();
			yield break;
		}


		/// <summary>
		/// Passed with SE_BASE_NAME to each SetLabelCallBackAllStr registration.
		/// </summary>
		const int SE_NAME_OFFSET = 3;									//SEのオフセット

		/// <summary>
		/// スコアアニメーション開始
		/// </summary>
		private void PlayScoreAnimation()
		{
			// Guards against being called outside the Score phase.
			if( _animeState != eAnimeState.Score )
			{
				return;
			}

			for( int index = 0;index < _scoreAnimeNum;++index )
			{
				_resultAnimePlayer.SetMotion( string.Format( MOT_SCORE_BASE, index ) );
				// Starts each score row's entry animation. The count-start label inside it later
				// begins that row's text counter.
				_resultAnimePlayer.Play( ANIME_NAME_SCORE_START );
			}

			return;
		}

		/// <summary>
		/// スコアのテキストアニメ再生
		/// </summary>
		/// <param name="index">スコアのインデックス</param>
		private void PlayScoreTextAnimation(int index)
		{
			// Starts the counter, and then counts this row into the reference count for the shared
			// loop SE.
			_scoreTextArray[index].StartAnime();
			// For example, three rows starting raise the count to 3, but only the first one starts
			// the SE.
			JudgePlayCountSe ();

			return;
		}

		/// <summary>
		/// スコアのアニメーション終了処理（アニメ終了コールバック）
		/// </summary>
		/// <param name="index">Index.</param>
		private void FinishScoreTextAnime( int index )
		{
			// Finish callbacks that arrive after a skip has left the Score phase are ignored, so
			// they are not counted.
			if( _animeState != eAnimeState.Score )
			{
				return;
			}

			//メダルがあるならランクが中央にくるアニメを飛ばす
			if( _scoreRankArray[ index ] != 0 )
			{
				// Only a row with a medal (rank not 0) plays the medal entry once its counting
				// ends.
				_resultAnimePlayer.SetMotion( string.Format( MOT_SCORE_BASE, index ) );
				_resultAnimePlayer.Play( ANIME_NAME_MEDAL_IN );
			}

			// Releases this row's hold on the loop SE, which stops when the last counting row
			// finishes.
			JudgeStopCountSe ();

			_finishScoreAnimeCount++;

			// Uses >= so that counting past the total cannot skip the transition. For example,
			// with 3 rows the third finish moves the state to Condition.
			if( _finishScoreAnimeCount >= _scoreAnimeNum )
			{	//全スコアが終わったら終了宣言をして次のアニメへ
				ChangeState();
			}

			return;
		}

		/// <summary>
		/// 条件アニメーションの開始
		/// </summary>
		private void PlayConditionAnimation()
		{
			// Guards against being called outside the Condition phase.
			if( _animeState != eAnimeState.Condition )
			{
				return;
			}

			for( int i = 0;i < _conditionAnimeNum;++i )
			{
				_resultAnimePlayer.SetMotion( string.Format( MOT_CONDITION_BASE, i ) );
				// Every condition row starts together. Each row's list_start_ed label then reports
				// back on its own.
				_resultAnimePlayer.Play( ANIME_NAME_CONDITION_START );
			}

			return;
		}

		/// <summary>
		/// 各条件のアニメーション終了時
		/// </summary>
		/// <param name="index">Index.</param>
		private void FinishConditionAnimation( int index )
		{
			// Ignores end labels fired after a skip has changed the state.
			if( _animeState != eAnimeState.Condition )
			{
				return;
			}

			TempData.LiveResultTempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

			//それぞれのスタンプが発生するか
			if( (bool)liveResultTemp._tourAchievementList[ index ].isClear )
			{
				// A cleared row plays its stamp, and the row is counted only when the stamp-end
				// label fires.
				_resultAnimePlayer.SetMotion( string.Format( MOT_CONDITION_BASE, index ) );
				_resultAnimePlayer.Play( ANIME_NAME_CONDITION_STAMP_IN );
			}
			//スタンプでないならステートへ
			else
			{
				// An uncleared row has no stamp, so it is counted as finished right away.
				FinishStampConditionAnimation();
			}

			return;
		}

		/// <summary>
		/// 達成スタンプの発生終了宣言
		/// </summary>
		private void FinishStampConditionAnimation()
		{
			if( _animeState != eAnimeState.Condition )
			{
				return;
			}

			// Counts finished condition rows, stamped or not.
			_finishConditionAnimeCount++;

			if( _finishConditionAnimeCount >= _conditionAnimeNum )
			{	//全条件が終わったら終了宣言をして次のアニメへ
				ChangeState();
			}

			return;
		}

		/// <summary>
		/// エリアインアニメーションの終了
		/// </summary>
		private void FinishAreaInAnimation()
		{
			// Guards against an area-end label that fires outside AreaIn.
			if( _animeState != eAnimeState.AreaIn )
			{
				return;
			}

			ChangeState();
			return;
		}

		/// <summary>
		/// ポップアップ終了時に呼ばれる
		/// </summary>
		public void FinishPopupClose()
		{
			// Forces the state regardless of the current one, and then ChangeState moves it to
			// Finish and invokes the finish callback.
			_animeState = eAnimeState.ButtonAnimation;
			ChangeState();
			return;
		}


		/// <summary>
		/// アニメーション終了をコールバック
		/// </summary>
		public void FinishAnimation()
		{
			//終了をコールバック
			if( _finishCallback != null )
			{
				// FinishAnimation is reached from ChangeState when the state enters Finish.
				_finishCallback();
			}

			return;
		}

		/// <summary>
		/// スキップ
		/// </summary>
		public void Skip()
		{
			//報酬ポップアップ中でないか。で条件ポップアップ前なら
			if (_animeState == eAnimeState.ConditionRewardPopup ) return;
			// Before ButtonAnimation means Wait, Score, Condition or AreaIn, by the enum order; in
			// practice the earlier return leaves only the non-popup states.
			if( _animeState < eAnimeState.ButtonAnimation )
			{
				// This state is set first so that the Score, Condition and AreaIn label callbacks,
				// which check those states, ignore the end labels played below.
				_animeState = eAnimeState.ConditionRewardPopup;

				int i = 0;
				//スコアスキップ
				for( i = 0; i < _scoreAnimeNum; ++i )
				{
					//テキストアニメの直接終了処理
					_scoreTextArray[ i ].FinishAnime();

					// A medal row jumps to the end of its medal entry, and a row without a medal
					// jumps to the end of its count.
					if( _scoreRankArray[ i ] != 0 )
					{ 
						//メダルがあるならメダルあり用スキップ
						_resultAnimePlayer.SetMotion( string.Format( MOT_SCORE_BASE, i ) );
						_resultAnimePlayer.Play( ANIME_NAME_SCORE_MEDAL_END );
					}
					else
					{
						//メダル無しスキップ
						_resultAnimePlayer.SetMotion( string.Format( MOT_SCORE_BASE, i ) );
						_resultAnimePlayer.Play( ANIME_NAME_COUNT_END );
					}
				}

				//カウント用SEの終了処理
				_nowPlayingCountAnime = 0;
				// Resets the reference count and stops the loop SE, because the counters are
				// finished directly and do not pass through JudgeStopCountSe.
				SingletonMonoBehaviour<AudioManager>.instance.StopSe( _countAnimeSeId );

				TempData.LiveResultTempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

				for( i = 0;i < _conditionAnimeNum;++i)
				{
					_resultAnimePlayer.SetMotion( string.Format( MOT_CONDITION_BASE, i ) );

					TempData.LiveResultTempData.TourLiveAchievementData tourAchievementData = liveResultTemp._tourAchievementList[ i ];
					//クリアしているか
					if( (bool)tourAchievementData.isClear )
					{
						// A cleared row jumps to its stamp-end label, and an uncleared row jumps
						// to its entry-end label.
						_resultAnimePlayer.Play( ANIME_NAME_CONDITION_STAMP_END );
					}
					else
					{
						_resultAnimePlayer.Play( ANIME_NAME_CONDITION_END );
					}
				}

				//エリアイン演出の終了
				_resultAnimePlayer.SetMotion( MOT_AREA );
				// Jumps the area motion to the end of its entry.
				_resultAnimePlayer.Play( ANIME_NAME_AREA_IN_END );

				//報酬があればポップアップを開く
				TempData.LiveResultTempData _liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
				if( (bool)_liveResultTemp._eventData.isFirstClear )
				{
					//ポップアップ表示中ではファイナルステートへはいかない
					_popupManager.OpenAreaDetailRewardPopup();
					// Returns with the state still ConditionRewardPopup, so FinishPopupClose takes
					// it on to Finish once the popup closes.
					return;
				}
			}

			// When no popup is needed, the state is set to Finish directly, without going through
			// ChangeState, so FinishAnimation and the finish callback are not invoked here.
			_animeState = eAnimeState.Finish;
			return;
		}

		/// <summary>
		/// アウトアニメーション再生
		/// </summary>
		public void PlayOutAnimation()
		{
			// Plays "out" on every score row, then the condition rows, then the area.
			for( int i = 0;i < _scoreAnimeNum;++i )
			{
				_resultAnimePlayer.SetMotion( string.Format( MOT_SCORE_BASE, i ) );
				_resultAnimePlayer.Play( ANIME_NAME_OUT );
			}

			TempData.LiveResultTempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

			for( int i = 0;i < _conditionAnimeNum;++i )
			{
				_resultAnimePlayer.SetMotion( string.Format( MOT_CONDITION_BASE, i ) );

				//クリアしてるかで高さ切り変えのアウトアニメ
				if( (bool)liveResultTemp._tourAchievementList[i].isClear )
				{
					// Cleared and uncleared condition rows use different out animations, out_02
					// and out_01.
					_resultAnimePlayer.Play( ANIME_NAME_CONDITION_CLEAR_OUT );
				}
				else
				{
					_resultAnimePlayer.Play( ANIME_NAME_CONDITION_NON_CLEAR_OUT );
				}
			}

			// The area motion also uses the "out" label.
			_resultAnimePlayer.SetMotion( MOT_AREA );
			_resultAnimePlayer.Play( ANIME_NAME_OUT );

			return;
		}

		/// <summary>
		/// スコアをある値で固定する
		/// </summary>
		public void ForceSkip()
		{
			// Finish is set first so that every state-checking callback ignores the labels played
			// below. Unlike Skip, this never opens the reward popup and never invokes the finish
			// callback.
			_animeState = eAnimeState.Finish;

			int i = 0;
			//スコアスキップ
			for( i = 0; i < _scoreAnimeNum; ++i )
			{
				//テキストアニメの直接終了処理
				_scoreTextArray[ i ].FinishAnime();

				if( _scoreRankArray[ i ] != 0 )
				{ 
					//メダルがあるならメダルあり用スキップ
					_resultAnimePlayer.SetMotion( string.Format( MOT_SCORE_BASE, i ) );
					_resultAnimePlayer.Play( ANIME_NAME_SCORE_MEDAL_END );
				}
				else
				{
					//メダル無しスキップ
					_resultAnimePlayer.SetMotion( string.Format( MOT_SCORE_BASE, i ) );
					_resultAnimePlayer.Play( ANIME_NAME_COUNT_END );
				}
			}

			//カウント用SEの終了処理
			_nowPlayingCountAnime = 0;
			// Resets the reference count and stops the loop SE, in the same way as Skip.
			SingletonMonoBehaviour<AudioManager>.instance.StopSe( _countAnimeSeId );

			TempData.LiveResultTempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

			for( i = 0;i < _conditionAnimeNum;++i)
			{
				_resultAnimePlayer.SetMotion( string.Format( MOT_CONDITION_BASE, i ) );

				TempData.LiveResultTempData.TourLiveAchievementData tourAchievementData = liveResultTemp._tourAchievementList[ i ];
				//クリアしているか
				if( (bool)tourAchievementData.isClear )
				{
					_resultAnimePlayer.Play( ANIME_NAME_CONDITION_STAMP_END );
				}
				else
				{
					_resultAnimePlayer.Play( ANIME_NAME_CONDITION_END );
				}
			}

			//エリアイン演出の終了
			_resultAnimePlayer.SetMotion( MOT_AREA );
			_resultAnimePlayer.Play( ANIME_NAME_AREA_IN_END );

			return;
		}


		/// <summary>
		/// アニメーションSEカウント再生の要
		/// </summary>
		private void JudgePlayCountSe()
		{
			// Counts every starting row even while skipping, so the increments still pair with the
			// decrements in JudgeStopCountSe.
			_nowPlayingCountAnime++;
			if( _nowPlayingCountAnime == 1 && !(bool)(SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isAnimeSkip) )
			{
				// Only the 0 to 1 transition starts the looping SE, with a fade time of
				// SE_FADE_TIME, and only while the skip flag is not set.
				_countAnimeSeId = SingletonMonoBehaviour<AudioManager>.instance.PlayLoopSeFromIdWithFadeOut( SoundDefine.eSeId.Live_Result_Countup, SE_FADE_TIME );
			}
		}
		private void JudgeStopCountSe()
		{
			// Called once per finished score row.
			_nowPlayingCountAnime--;
			if( _nowPlayingCountAnime <= 0 )
			{
				// Clamps the count to zero, so that extra stops cannot drive it negative, and then
				// stops the loop SE.
				_nowPlayingCountAnime = 0;
				SingletonMonoBehaviour<AudioManager>.instance.StopSe( _countAnimeSeId );
			}
		}

		/// <summary>
		/// スキップ中でないか判定してSE再生
		/// </summary>
		/// <param name="SeName">Se name.</param>
		private void PlaySe( string seName )
		{
			//スキップ中は鳴らさない
			if( !(bool)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isAnimeSkip )
			{
				//ツアー共通
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName( "se_tour", seName, false );
			}
		}
	}
}
