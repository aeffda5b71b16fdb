/*
 * Drives the judgement counters, the combo counter and the score counter on the result screen, all
 * as LiveResultTextAnime instances in zero-padded rich-text mode. Init sets each counter's target
 * from the live results and wires its finish callback. The parent starts the counters through the
 * three Start methods and can end them at once with ForceFinishAnimation. A shared count keeps one
 * looping count-up sound playing while counters run. After seven finishes have been counted, the
 * parent's callback is invoked, and a full-combo ribbon animation may follow the combo counter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
	public class LiveResultEvaluationText : MonoBehaviour
	{
		/// <summary>
		/// Finishes counted before the parent's callback fires: combo and score supply two, so the
		/// judgement counters must supply the other five.
		/// </summary>
		private const int ANIME_NUMBER          = 7;
		/// <summary>
		/// Digit widths used for zero padding: judgement and combo show four digits and score shows
		/// seven, so a score of 12345 gets two padding zeros.
		/// </summary>
		private const int EVALUATION_MAX_LENGTH = 4;
		private const int COMBO_MAX_LENGTH      = 4;
		private const int SCORE_MAX_LENGTH      = 7;

		private const int   ANIME_SORT_ORDER		= 900; //!< アニメ描画順
		private const string ANIME_NAME_FULL_COMBO_START	 = "fullCombo_start";
		private const string ANIME_FULL_COMBO_PATH = "Anime/LiveResult/pf_fl_lir_fullCombo_00";

		private const int COMBO_RIBBON_FRAME = 0;

		// 変更時に呼び出されるイベント
		public delegate void CallBackFinishAnimation();
		public CallBackFinishAnimation _callBackFinishAnimation;

		// アニメーション終了ナンバー
		private int _animeFinishNumber;
		// コンボアイコンアニメーション再生フラグ
		private bool _isComboIconAnimePlay;
		// スコアアイコンアニメーション再生フラグ
		private bool _isScoreIconAnimePlay;

		[SerializeField]
		private List<LiveResultTextAnime> _evaluationTextList;
		[SerializeField]
		private LiveResultTextAnime _comboText;
		[SerializeField]
		private LiveResultTextAnime _scoreText;
		[SerializeField]
		private GameObject _comboRibbon;

		//数え上げをしたSEの管理ID
		int _countSeId;
		//数え上げアニメの進行変数
		int _nowPlayAnimeCount;

		// アニメファイル
		private MelvefenPlayer _comboRibbonAnime;

		/// <summary>
		/// Wait between the combo counter finishing and the ribbon animation with its sound.
		/// </summary>
		private float RIBBON_ANIME_DELAY = 0.2f;
		/// <summary>
		/// Fade time passed when the looping count-up sound is started.
		/// </summary>
		private float SE_FADE_TIME = 0.3f;

		private Vector3 ANIME_SCALE = Vector3.one;

		//----------------------------------------------------------------------
		/*!
		* 初期化
		* @param (void)
		* @return void
		*/
		//----------------------------------------------------------------------
		public void Init()
		{
			// 値初期化
			_animeFinishNumber = 0;
			// Resetting the sound count here makes each run start without any counters recorded as
			// running.
			_nowPlayAnimeCount = 0;
			_isComboIconAnimePlay = false;
			_isScoreIconAnimePlay = false;

			// 評価関連
			for (int i = 0; i < _evaluationTextList.Count; i++)
			{
				// Each counter starts from zero, so its start and finish differ only when the
				// matching result is non-zero.
				InitializeText(_evaluationTextList[i], EVALUATION_MAX_LENGTH);
				if (i == 0)
				{
					// Indexes 0 to 4 take perfect, great, nice, bad and miss, in that order.
					_evaluationTextList[i].finishValue = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._perfect;
				}
				else if (i == 1)
				{
					_evaluationTextList[i].finishValue = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._great;
				}
				else if (i == 2)
				{
					_evaluationTextList[i].finishValue = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._nice;
				}
				else if (i == 3)
				{
					_evaluationTextList[i].finishValue = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._bad;
				}
				else if (i == 4)
				{
					_evaluationTextList[i].finishValue = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._miss;
				}
				// A counter whose result is zero never adds to the sound count in
				// StartEvaluationAnimation, so its finish must not take one away.
				bool judgeSeFlag = true;
				if (_evaluationTextList[i].startValue == _evaluationTextList[i].finishValue)
				{
					judgeSeFlag = false;
				}				
				// Declared inside the loop body, so each lambda captures its own guard and its own
				// sound flag.
				bool isFinished = false;
				_evaluationTextList[i]._callBackFinishAnimation = () =>
				{
					// A counter is counted once, even when ForceFinishAnimation finishes it again.
					if (isFinished)
					{
						return;
					}
					isFinished = true;
					FinishEvaluationAnimation(judgeSeFlag);
				};
			}

			// コンボ関連
			InitializeText(_comboText, COMBO_MAX_LENGTH);
			_comboText.finishValue = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._combo;
			// Combo and score follow the same rule: a zero result neither starts nor stops the
			// sound.
			bool comboJudgeSeFlag = true;
			if (_comboText.startValue == _comboText.finishValue)
			{
				comboJudgeSeFlag = false;
			}				
			_comboText._callBackFinishAnimation = () =>
			{
				FinishComboAnimation(comboJudgeSeFlag);
			};

			// スコア関連
			InitializeText(_scoreText, SCORE_MAX_LENGTH);
			_scoreText.finishValue = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._score;
			bool scoreJudgeSeFlag = true;
			if (_scoreText.startValue == _scoreText.finishValue)
			{
				scoreJudgeSeFlag = false;
			}				
			_scoreText._callBackFinishAnimation = () =>
			{
				FinishScoreAnimation(scoreJudgeSeFlag);
			};

			WorkLiveDetailData.LiveDetailData liveDetailData	= SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[ ( int )SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId ];
			// アニメファイル
			if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
			{
				// ノーツ数を取得
				uint noteNumber									= (uint)(int)liveDetailData.notesNumber;
				// The ribbon is created only in the second tutorial mode and only for a full
				// combo, where the combo reaches the note count; a note count of zero never
				// qualifies.
				if (0 < noteNumber && noteNumber <= SingletonMonoBehaviour<TempData>.instance.liveTemp._combo)
				{
					GameObject ribbon = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_FULL_COMBO_PATH, true, false)) as GameObject;
					_comboRibbonAnime = ribbon.GetComponent<MelvefenPlayer>();
					if (_comboRibbonAnime == null)
					{
						// When the prefab has no player component, one is added and set to repeat.
						_comboRibbonAnime = ribbon.AddComponent<MelvefenPlayer>();
						_comboRibbonAnime.isOneShot = false;	//繰り返し再生
					}
					_comboRibbonAnime.sortOffset = ANIME_SORT_ORDER;
					GameObjectUtility.SetTransformParent(_comboRibbonAnime.gameObject, _comboRibbon.transform);
					_comboRibbonAnime.SetScale(ANIME_SCALE);
					_comboRibbonAnime.gameObject.SetActive(false);
				}
				else
				{
					// Null makes RibbonAnimePlay skip both the record sound and the animation.
					_comboRibbonAnime = null;
				}
			}
		}

		/**
		 * 評価アニメーションスタート */
		//----------------------------------------------------------------------
		/*!
		* 評価アニメーションスタート
		* @param (void)
		* @return void
		*/
		//----------------------------------------------------------------------
		public void StartEvaluationAnimation()
		{
			for (int i = 0; i < _evaluationTextList.Count; i++)
			{
				if (_evaluationTextList[i].startValue != _evaluationTextList[i].finishValue)
				{
					// Each counter that will change adds to the sound count before it starts, so
					// the loop sound starts with the first such counter and stops once the count
					// returns to zero.
					JudgePlaySe();
				}
				_evaluationTextList[i].StartAnime();
			}
		}

		/**
		 * コンボ表示アニメーションスタート */
		//----------------------------------------------------------------------
		/*!
		* コンボ表示アニメーションスタート
		* @param (void)
		* @return void
		*/
		//----------------------------------------------------------------------
		public void StartComboAnimation()
		{
			if (_comboText.startValue != _comboText.finishValue)
			{
				JudgePlaySe();
			}
			_comboText.StartAnime();
		}

		/**
		 * スコア表示アニメーションスタート */
		//----------------------------------------------------------------------
		/*!
		* スコア表示アニメーションスタート
		* @param (void)
		* @return void
		*/
		//----------------------------------------------------------------------
		public void StartScoreAnimation()
		{
			if (_scoreText.startValue != _scoreText.finishValue)
			{
				JudgePlaySe();
			}
			_scoreText.StartAnime();
		}

		//----------------------------------------------------------------------
		/*!
		* アニメーションを強制終了する
		* @param (void)
		* @return void
		*/
		//----------------------------------------------------------------------
		public void ForceFinishAnimation()
		{
			for (int i = 0; i < _evaluationTextList.Count; i++)
			{
				// Each FinishAnime call fires its callback again; each counter's callback counts it
				// only once, so a counter that already finished is not counted twice.
				_evaluationTextList[i].FinishAnime();
			}
			_comboText.FinishAnime();
			_scoreText.FinishAnime();
			//数え上げのSEを強制的に停止させます。
			_nowPlayAnimeCount = 0;
			// Forced finishes can decrement the count for counters that never started, so the
			// count is reset to zero and the loop sound is stopped directly.
			SingletonMonoBehaviour<AudioManager>.instance.StopSe( _countSeId );
		}

		//----------------------------------------------------------------------
		/*!
		* テキストアニメの初期化
		* @param LiveResultTextAnime textAnime アニメーションのコンポーネント
		* @param int animeLength アニメーションさせる文字列の長さ
		* @return void
		*/
		//----------------------------------------------------------------------
		private void InitializeText(LiveResultTextAnime textAnime, int animeLength)
		{
			// テキストアニメ用の初期化を行い開始値のセットを行います。
			textAnime.Init();
			// Init clears the counter's flags; then start, width and rich-text type are set before
			// SetInitText, so the label first shows all zeros, e.g. "0000" for width four, with
			// three of them in the padding colour.
			textAnime.startValue = 0;
			textAnime.animeLength = animeLength;
			textAnime.animeType = LiveResultTextAnime.eAnimeType.richText;
			textAnime.SetInitText();
		}

		// 評価アニメーション終了
		private void FinishEvaluationAnimation(bool judgeSeFlag = true)
		{
			if (judgeSeFlag == true)
			{
				JudgeStopSe();
			}
			_animeFinishNumber++;
			JudgeFinishAllAnime();
		}

		//----------------------------------------------------------------------
		/*!
		* コンボのアニメーションが終了した時に呼ばれる
		* @param void
		* @return void
		*/
		//----------------------------------------------------------------------
		private void FinishComboAnimation(bool judgeSeFlag = true)
		{
			// 2回実行は出来ないようにしています。
			if (_isComboIconAnimePlay == true)
			{
				return;
			}

			// The flag is set before anything else, so a second callback from ForceFinishAnimation
			// returns early and neither counts twice nor starts a second ribbon coroutine.
			_isComboIconAnimePlay = true;
			if (judgeSeFlag == true)
			{
				JudgeStopSe();
			}
			_animeFinishNumber++;
			// The ribbon coroutine starts after the finish is counted, so the parent may already
			// have been told that every counter is done while the ribbon is still waiting.
			JudgeFinishAllAnime();
			// フルコンボになる場合はフルコンボアニメ再生
			// コンボアイコン表示SEを再生し遅れてアニメ再生
			StartCoroutine(RibbonAnimePlay( _comboRibbonAnime ));
		}

		//----------------------------------------------------------------------
		/*!
		* スコアのアニメーションが終了した時に呼ばれる
		* @param void
		* @return void
		*/
		//----------------------------------------------------------------------
		private void FinishScoreAnimation(bool judgeSeFlag = true)
		{
			// 2回実行は出来ないようにしています。
			if (_isScoreIconAnimePlay == true)
			{
				return;
			}

			// Same one-time guard as the combo counter.
			_isScoreIconAnimePlay = true;
			if (judgeSeFlag == true)
			{
				JudgeStopSe();
			}
			_animeFinishNumber++;
			JudgeFinishAllAnime();
		}

		//----------------------------------------------------------------------
		/*!
		* 評価アニメーション全て終了時に呼ばれるコールバックを呼ぶ
		* @param (void)
		* @return (void)
		*/
		//----------------------------------------------------------------------
		private void JudgeFinishAllAnime()
		{
			// Each counter is counted once, so with five evaluation counters this is reached once,
			// when the last of the seven finishes.
			if (_animeFinishNumber >= ANIME_NUMBER)
			{
				if (_callBackFinishAnimation != null)
				{
					_callBackFinishAnimation();
				}
			}
		}

		//数値が動く前にSEを再生
		//いくつかアニメーションを一つのSEに押さえ込むために実行回数に依存させます
		private void JudgePlaySe()
		{
			_nowPlayAnimeCount++;
			// Only the first of overlapping starts plays the loop, and its id is kept for
			// stopping. If every running counter finishes before the next one starts, the count
			// drops back to zero and the next start plays the loop again.
			if( _nowPlayAnimeCount == 1 )
			{
				_countSeId = SingletonMonoBehaviour<AudioManager>.instance.PlayLoopSeFromIdWithFadeOut( SoundDefine.eSeId.Live_Result_Countup, SE_FADE_TIME );
			}
		}

		//再生中のアニメ総数を見て停止可能であれば数値停止SEを止める処理
		//SE制御はアニメーション数値の役目ではないため、情報だけを抜き取ります。
		private void JudgeStopSe()
		{
			_nowPlayAnimeCount--;
			// Clamping at zero keeps extra finishes from pushing the count negative, so a later
			// start still counts as the first.
			if( _nowPlayAnimeCount <= 0 )
			{
				_nowPlayAnimeCount = 0;
				SingletonMonoBehaviour<AudioManager>.instance.StopSe( _countSeId );
			}
		}

		//----------------------------------------------------------------------
		/*!
		* リボンアニメーション表示コルーチン
		* @param (void)
		* @return void
		*/
		//----------------------------------------------------------------------
		private IEnumerator RibbonAnimePlay(MelvefenPlayer ribbonAnime)
		{
			// ディレイ
			yield return new WaitForSeconds(RIBBON_ANIME_DELAY);

			if (ribbonAnime != null)
			{
				// The record sound and the ribbon play only when Init created a ribbon.
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Result_Record, false);
				ribbonAnime.Play( ANIME_NAME_FULL_COMBO_START, null );
			}
		}
	}
}
