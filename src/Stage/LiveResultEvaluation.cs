/*
 * Runs the first live result screen as a state machine. After asset loading it plays a title,
 * slides in the left panel and the character, counts up the judgement, combo and score numbers,
 * shows any reward popup, then shows the next button. Most steps end in a callback that waits
 * DELAY_ANIME_TIME in DelayAnimation and then calls ChangeState, which advances _nowStatus by one
 * state per call. Taps during the animation go through SkipAnimation, which uses _nowSkipStatus to
 * jump first to the popup stage and then to the finished stage. Tutorial play modes change which
 * objects are shown, the voice that plays and where the flow ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
	public class LiveResultEvaluation : LiveResultViewBase
	{
		/// <summary>
		/// Used both for the slide-in and for the slide-out tween in PrepareEndView.
		/// </summary>
		private const float LEFT_ANIME_TIME        = 0.4f;
		/// <summary>
		/// The pause DelayAnimation inserts between a stage's finish callback and the next
		/// ChangeState.
		/// </summary>
		private const float DELAY_ANIME_TIME       = 0.3f;

		// アニメーション状態一覧.
		private enum eLiveResultStatus
		{
			/// <summary>
			/// States are visited in the order wait, title, slideIn, evalAnime, popupAnime,
			/// buttonAnime, finishAnime, which differs from the declaration order; nextSceneAnime
			/// is set only by PrepareEndView.
			/// </summary>
			wait = 0,
			title,			// タイトル.
			slideIn,		// スライドイン.
			evalAnime,		// 評価アニメーション.
			buttonAnime,	// ボタン表示アニメーション.
			popupAnime,		// ポップアップ表示アニメーション.
			finishAnime,	// アニメーション完了.
			nextSceneAnime	// 次画面への遷移開始.
		}

		// スキップステータス.
		private enum eSkipState
		{
			/// <summary>
			/// ByPopup holds until the first skip tap and ByFinish until the second; Finish means
			/// nothing is left to skip.
			/// </summary>
			ByPopup = 0,	// ポップアップ表示でスキップ.
			ByFinish,		// 完了でスキップ.
			Finish			// スキップしない.
		}

		private eLiveResultStatus _nowStatus;
		private eSkipState _nowSkipStatus;

		/// <summary>
		/// Stays false until StartViewProcess has made the first state change, so Update ignores
		/// taps until then.
		/// </summary>
		private bool          _isLoadFinish;
		/// <summary>
		/// Copied from the tween's target in Init so that a skip can put the panel where the
		/// slide-in would have left it.
		/// </summary>
		private Vector3       _leftObjAnimeFinishPosition;
		private LiveResultEvaluationTutorial _tutorialClass;

		[SerializeField] private LiveResultMusicInfo          _liveResultMusicInfo;
		[SerializeField] private UISprite                     _evaluationFrame;
		[SerializeField] private GameObject                   _comboObject;
		[SerializeField] private GameObject                   _scoreObject;
		[SerializeField] private LiveResultEvaluationText     _liveResultEvaluationText;
		[SerializeField] private TweenPosition                _leftObjTween;
		[SerializeField] private LiveResultEvaluationChara    _liveResultEvaluationChara;
		[SerializeField] private LiveResultEvaluationPopupManager _popupManager;
		[SerializeField] private LiveResultNextButton         _liveResultNextButton;
		[SerializeField] private GameObject                   _tutorialObject;
		[SerializeField] private UIAnchor                     _upAnchor;
		[SerializeField] private UIAnchor                     _downAnchor;

		/// <summary>
		/// Delay from the start of the judgement counters to the combo counter; the score delay
		/// follows it, so the score starts 0.4 seconds after the judgement counters.
		/// </summary>
		private float COMBO_ANIME_DELAY = 0.2f;
		private float SCORE_ANIME_DELAY = 0.2f;

		private void Awake()
		{
			// Both anchors are positioned against the scene's main camera.
			_upAnchor.uiCamera = SingletonMonoBehaviour<SceneManager>.instance.mainCamera;
			_downAnchor.uiCamera = SingletonMonoBehaviour<SceneManager>.instance.mainCamera;
		}

		private void Start()
		{
			_isLoadFinish = false;
		}

		//---------------------------------------------------------------------------------------
		/*!
		* 表示させるデータのロードをさせます.
		* @param (void)
		* @return (void)
		*/
		//---------------------------------------------------------------------------------------
		public override void AddLoadResource()
		{
			// Bundle names are built from zero-padded ids, so jacket id 12 becomes
			// "jacket_0012.unity3d"; only the first unit card's character and pose are used for
			// the character bundle.
			WorkLiveData.LiveData liveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId];
			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData( string.Format("jacket_{0:D4}.unity3d", liveData.GetJacketId()) );

			WorkCardData.CardData cardData = SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[0];
			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData( string.Format("chara_{0:D3}_{1:D2}_base.unity3d", cardData.GetCharaId(), cardData.GetPose()) );

			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData( "anime_fl_lir_fullcombo_00.unity3d" );

			if (0 < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._prpRewardList.Count)
			{
				for(int i = 0; i < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._prpRewardList.Count; i++)
				{
					MasterPrpReward.PrpReward prpReward = SingletonMonoBehaviour<MasterDataManager>.instance.masterPrpReward.dictionary[ (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._prpRewardList[i] ];

					// Two reward entries, indexes 0 and 1, are read from each reward prop;
					// FinishLoad reads the same two entries again.
					for (int j = 0; j < 2; j++)
					{
						string assetBundlePath = StageUtil.GetRewardIconAssetBundlePath( (int)prpReward.rewardData[j].Type, (int)prpReward.rewardData[j].Id );

						SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData( assetBundlePath );

					}
				}
			}
			// LoadData runs only after every bundle name has been added.
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.LoadData();
		}

		//---------------------------------------------------------------------------------------
		/*!
		* Assetcbundleのロード完了通知.
		* @param (void)
		* @return (void)
		*/
		//---------------------------------------------------------------------------------------
		public override void FinishLoad()
		{
			Debug.Log("LiveResultEvaluation.FinishLoad");

			// 報酬プロップの写真
			if(0 < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._prpRewardList.Count)
			{
				for(int i = 0; i < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._prpRewardList.Count; i++)
				{
					MasterPrpReward.PrpReward prpReward = SingletonMonoBehaviour<MasterDataManager>.instance.masterPrpReward.dictionary[ (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._prpRewardList[i] ];

					for (int j = 0; j < 2; j++)
					{
						string texturePath = StageUtil.GetRewardIconTexturePath( (int)prpReward.rewardData[j].Type, (int)prpReward.rewardData[j].Id );
						// Covers the same rewards and entries as AddLoadResource, this time by
						// texture path.
						SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(texturePath);
					}
				}
			}

			// Init wires every child component before the 0.5 second timer passes control to
			// PreparedSceneStart.
			Init();
		
			NGUISurpport.Timer(this, 0.5f, SingletonMonoBehaviour<LiveResultSceneManager>.instance.PreparedSceneStart);
		}

		//---------------------------------------------------------------------------------------
		/*!
		* ビューが表示可能になったときに呼ばれる.
		* @param (void)
		* @return (void)
		*/
		//---------------------------------------------------------------------------------------
		public override void StartViewProcess()
		{
			Debug.Log("LiveResultEvaluation.StartViewProcess");
			// Deactivating and then reactivating calls OnDisable and then OnEnable on this
			// object's enabled components before the first state change.
			gameObject.SetActive(false);
			gameObject.SetActive(true);

			// 開始状態へ
			ChangeState();
			// Set after the first ChangeState, so the title state is already running when Update
			// starts handling taps.
			_isLoadFinish = true;
		}

		//----------------------------------------------------------------------
		/*!
		* 初期化
		* @param (void)
		* @return void
		*/
		//----------------------------------------------------------------------
		private void Init()
		{
			// Each tutorial mode puts a copy of the tutorial prefab under this object. Type 1
			// hides the music info and gives the tutorial the frame, combo and score objects; type
			// 2 gives it only the frame image and keeps the music info. _tutorialClass is used
			// only on type 1 paths.
			if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
			{
				GameObject tutorialObject = Instantiate(_tutorialObject);
				tutorialObject.transform.parent = gameObject.transform;
				tutorialObject.transform.localScale = Vector3.one;
				_tutorialClass = tutorialObject.GetComponent<LiveResultEvaluationTutorial>();
				_tutorialClass.Init(SingletonMonoBehaviour<LiveResultSceneManager>.instance.titleAnime);
				_liveResultMusicInfo.gameObject.SetActive(false);
				_tutorialClass.SetObject(_evaluationFrame,
				                         _comboObject,
				                         _scoreObject);
			}
			else if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
			{
				GameObject tutorialObject = Instantiate(_tutorialObject);
				tutorialObject.transform.parent = gameObject.transform;
				tutorialObject.transform.localScale = Vector3.one;
				_tutorialClass = tutorialObject.GetComponent<LiveResultEvaluationTutorial>();
				_tutorialClass.Init(SingletonMonoBehaviour<LiveResultSceneManager>.instance.titleAnime);
				_tutorialClass.SetFrameImage(_evaluationFrame);
				_liveResultMusicInfo.Init();

			}
			else
			{
				_liveResultMusicInfo.Init();
			}

			// Once every counter has finished, the text component reports through the callback set
			// next, which schedules the delayed move out of evalAnime.
			_liveResultEvaluationText.Init();
			// 評価表示終了
			_liveResultEvaluationText._callBackFinishAnimation = () =>
			{
				FinishEvalAnimation();
			};

			// キャラ立ち絵
			_liveResultEvaluationChara.Init();
			_liveResultEvaluationChara.SetData();

			// 各ボタン状態
			_liveResultNextButton.Init();

			// ポップアップ
			if (0 < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._prpRewardList.Count)
			{
				// The popup manager is set up only when reward props exist, which matches the
				// conditions under which ChangeState and SkipAnimation open the popup.
				_popupManager.Init();
				_popupManager._finishClosePopup = () =>
				{
					ClosePrpRewardPopup();
				};
			}

			// 左側オブジェクトのアニメ終了コールバック設定
			EventDelegate del = new EventDelegate(this, "FinishSlideInAnimation");
			_leftObjTween.SetOnFinished(del);
			_leftObjTween.duration = LEFT_ANIME_TIME;
			// Kept hidden until ChangeState enters slideIn and plays it forward.
			_leftObjTween.gameObject.SetActive(false);
			_leftObjAnimeFinishPosition = _leftObjTween.to;

			// ボタンアニメ終了コールバック設定
			EventDelegate buttonAnimeCallBackDel = new EventDelegate(this, "FinishButtonAnimation");
			_liveResultNextButton.SetAnimationCallBack(buttonAnimeCallBackDel);

			// ボタン押下コールバック設定
			EventDelegate buttonDel = new EventDelegate(this, "PushNextButton");
			_liveResultNextButton.SetButtonCallBack(buttonDel);

			// 状態遷移
			_nowStatus = eLiveResultStatus.wait;
			// Starting at wait makes the first ChangeState call, from StartViewProcess, move to
			// title.
			_nowSkipStatus = eSkipState.ByPopup;
		}

		//----------------------------------------------------------------------
		/*!
		* 更新処理
		* @param (void)
		* @return void
		*/
		//----------------------------------------------------------------------
		private void Update()
		{
			// ロード関連
			if (_isLoadFinish == false)
			{
				return;
			}

			// ポップアップやメッセージ表示中は処理しない
			if (_popupManager.IsOpen() == true)
			{
				// While a popup is open, taps are ignored, so a tap cannot skip past the reward
				// popup.
				return;
			}

			// アニメーションスキップ処理
			if (SingletonMonoBehaviour<TouchManager>.instance.IsUp() == true &&
			    _nowStatus != eLiveResultStatus.wait               &&
			    _nowStatus != eLiveResultStatus.title)
			{
				// Taps during wait and title are ignored; after that each release moves the skip
				// state one step until it reaches Finish.
				if (_nowSkipStatus != eSkipState.Finish)
				{
					SkipAnimation();
				}
			}
		}

		//----------------------------------------------------------------------
		/*!
		* ステータス変更
		* @param (void)
		* @return (void)
		*/
		//----------------------------------------------------------------------
		private void ChangeState()
		{
			// タイトル
			if(_nowStatus == eLiveResultStatus.wait)
			{
				// The if/else chain advances exactly one state per call; animation callbacks
				// re-enter here when their animation ends.
				_nowStatus = eLiveResultStatus.title;
				// The title callback goes through DelayAnimation into ChangeState, which moves to
				// slideIn.
				SingletonMonoBehaviour<LiveResultSceneManager>.instance.PlayTitleAnimation(FinishTitleAnimation);
			}
			// ステージ側オブジェクトのスライドインアニメーション
			else if(_nowStatus == eLiveResultStatus.title)
			{
				_nowStatus = eLiveResultStatus.slideIn;
				_leftObjTween.gameObject.SetActive(true);
				// The tween's finish callback, set in Init, drives the next step.
				_leftObjTween.PlayForward();
				_liveResultEvaluationChara.StartAnimation();

				// ボイス再生
				PlayCharaVoice();
			}
			// 評価アニメーション
			else if(_nowStatus == eLiveResultStatus.slideIn)
			{
				_nowStatus = eLiveResultStatus.evalAnime;
				// Started by name so SkipAnimation can stop it by name; the move out of evalAnime
				// comes from the text component's finish callback, not from this coroutine ending.
				StartCoroutine("EvalAnimationStart");
			}
			// ボタン表示アニメーション
			else if(_nowStatus == eLiveResultStatus.evalAnime)
			{

				if(SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
				{
					// The first tutorial ends the flow here, without the popup or the next button,
					// and hands control to the tutorial object.
					_nowStatus = eLiveResultStatus.finishAnime;
					_nowSkipStatus = eSkipState.Finish;
					_tutorialClass.StartTutorial();
				}
				else
				{
					// The state is set to popupAnime before the popup opens, so the ChangeState
					// from ClosePrpRewardPopup moves on to buttonAnime; with no rewards, the
					// immediate recursive call has the same effect.
					_nowStatus = eLiveResultStatus.popupAnime;
					_nowSkipStatus = eSkipState.ByFinish;
					if (0 < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._prpRewardList.Count)
					{
						_popupManager.OpenPrpRewardPopup();
					}
					else
					{
						ChangeState();
					}
				}

			}
			// ポップアップ表示アニメーション
			else if(_nowStatus == eLiveResultStatus.popupAnime)
			{
				_nowStatus = eLiveResultStatus.buttonAnime;
				// The button's animation callback, set in Init, leads through DelayAnimation to
				// finishAnime.
				_liveResultNextButton.StartAnimation();
			}
			// ボタン表示アニメーション
			else if(_nowStatus == eLiveResultStatus.buttonAnime)
			{
				// Only this state lets PushNextButton leave the view.
				_nowStatus = eLiveResultStatus.finishAnime;
				_nowSkipStatus = eSkipState.Finish;
			}
		}

		//----------------------------------------------------------------------
		/*!
		* キャラのボイスを再生
		* @param (void)
		* @return (void)
		*/
		//----------------------------------------------------------------------
		private void PlayCharaVoice()
		{
			WorkLiveDetailData.LiveDetailData		liveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId];
			WorkCardData.CardData					cardData 				= SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[0];

			// チュートリアル
			if(SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
			{
				// The first tutorial plays no voice.
				return;
			}
			// スタミナ回復のチュートリアル
			else if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
			{
				// The second tutorial always plays the S score voice, whatever the score.
				SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara( (int)cardData.GetCharaId(), SoundDefine.eCharaVoiceCueId.Live_ScoreS, false );
				return;
			}

			// The reward rank picks the cue: 1 to 4 give C, B, A and S, and any other value gives
			// D; for example, rank 3 plays Live_ScoreA.
			int	scoreReward = (int)liveDetailData.GetInputScoreReward( (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._score );

			if(scoreReward == 1)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara( (int)cardData.GetCharaId(), SoundDefine.eCharaVoiceCueId.Live_ScoreC, false );
			}
			else if(scoreReward == 2)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara( (int)cardData.GetCharaId(), SoundDefine.eCharaVoiceCueId.Live_ScoreB, false );
			}
			else if(scoreReward == 3)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara( (int)cardData.GetCharaId(), SoundDefine.eCharaVoiceCueId.Live_ScoreA, false );
			}
			else if(scoreReward == 4)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara( (int)cardData.GetCharaId(), SoundDefine.eCharaVoiceCueId.Live_ScoreS, false );
			}
			else
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara( (int)cardData.GetCharaId(), SoundDefine.eCharaVoiceCueId.Live_ScoreD, false );
			}

		}

		//----------------------------------------------------------------------
		/*!
		* タイトルアニメーション終了時に呼ばれる
		* @param (void)
		* @return (void)
		*/
		//----------------------------------------------------------------------
		private void FinishTitleAnimation()
		{
			// The title, slide-in, evaluation and button callbacks all lead to the same delayed
			// ChangeState.
			StartCoroutine("DelayAnimation");
		}

		//----------------------------------------------------------------------
		/*!
		* スライドインアニメーション終了時に呼ばれる
		* @param (void)
		* @return (void)
		*/
		//----------------------------------------------------------------------
		private void FinishSlideInAnimation()
		{
			StartCoroutine("DelayAnimation");
		}

		//----------------------------------------------------------------------
		/*!
		* 評価アニメーション終了時に呼ばれる
		* @param (void)
		* @return (void)
		*/
		//----------------------------------------------------------------------
		private void FinishEvalAnimation()
		{
			StartCoroutine("DelayAnimation");
		}

		//----------------------------------------------------------------------
		/*!
		* ボタンアニメーション終了時に呼ばれる
		* @param (void)
		* @return (void)
		*/
		//----------------------------------------------------------------------
		private void FinishButtonAnimation()
		{
			StartCoroutine("DelayAnimation");
		}

		//----------------------------------------------------------------------
		/*!
		* プロップ報酬を表示終了時に呼ばれる
		* @param (void)
		* @return (void)
		*/
		//----------------------------------------------------------------------
		private void ClosePrpRewardPopup()
		{
			// Unlike the other stage callbacks, closing the reward popup advances the state with
			// no delay.
			ChangeState();
		}

		//----------------------------------------------------------------------
		/*!
		* アニメーションスキップ
		* @param (void)
		* @return void
		*/
		//----------------------------------------------------------------------
		private void SkipAnimation()
		{
			// まだ1度も押していなかったらポップアップ表示状態へ
			if (_nowSkipStatus == eSkipState.ByPopup)
			{
				// On the first skip, the state is forced to popupAnime and each entry animation is
				// stopped and set to its end.
				_nowStatus = eLiveResultStatus.popupAnime;
				_nowSkipStatus = eSkipState.ByFinish;

				// コルーチン停止
				StopCoroutine("EvalAnimationStart");
				StopCoroutine("DelayAnimation");

				_leftObjTween.enabled = false;
				// The tween is disabled and the panel is placed at the slide-in's end position,
				// then the object is deactivated and reactivated.
				_leftObjTween.gameObject.transform.localPosition = _leftObjAnimeFinishPosition;
				_leftObjTween.gameObject.SetActive(false);
				_leftObjTween.gameObject.SetActive(true);
				_liveResultEvaluationChara.ForceFinishAnimation();
				// Sets the judgement, combo and score counters straight to their final values.
				_liveResultEvaluationText.ForceFinishAnimation();

				// スキップ有りのチュートリアルの場合は、スキップ無しに変更し、フキダシのチュートリアルを発動
				if(SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
				{
					// In the first tutorial, the flow ends here and no further skip is possible.
					_nowStatus = eLiveResultStatus.finishAnime;
					_nowSkipStatus = eSkipState.Finish;
					_tutorialClass.StartTutorial();
				}
				// 報酬プロップがある場合はそれを表示
				else if (0 < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._prpRewardList.Count)
				{
					_popupManager.OpenPrpRewardPopup();
				}
				// それ以外は一度もクリアしていない場合ボタン表示アニメーションへ
				else
				{
					// With no rewards, the recursive call takes the ByFinish branch at once, so a
					// single tap goes straight to finishAnime.
					SkipAnimation();
				}
			}
			// まだクリアしていなかったら、一律完了状態に変更し、ボタン表示アニメーションに移行
			else if(_nowSkipStatus == eSkipState.ByFinish)
			{
				// On the second skip, from the popup or button stage, the state jumps to finished
				// and the button animation is forced to complete.
				_nowStatus = eLiveResultStatus.finishAnime;
				_nowSkipStatus = eSkipState.Finish;
				_liveResultNextButton.ForceFinishAnimation();
			}
		}

		//----------------------------------------------------------------------
		/*!
		* ボタンを押したときの処理
		* @param (void)
		* @return void
		*/
		//----------------------------------------------------------------------
		private void PushNextButton()
		{
			// Presses before finishAnime are ignored, and once PrepareEndView has set
			// nextSceneAnime, further presses also do nothing.
			if(_nowStatus == eLiveResultStatus.finishAnime)
			{
				SingletonMonoBehaviour<LiveResultSceneManager>.instance.ChangeView(LiveResultSceneManager.eViewId.Live_Result_Status);
			}
		}

		//----------------------------------------------------------------------
		/*!
		* 終了準備処理
		* @param (void)
		* @return (void)
		*/
		//----------------------------------------------------------------------
		public override void PrepareEndView()
		{
			// スライドアウトアニメーション再生
			// 状態遷移
			_nowStatus = eLiveResultStatus.nextSceneAnime;
			// Tweens the left panel back to its starting position; when it finishes,
			// FinishSceneOutAnime tells the scene manager that the view has ended.
			TweenPosition tween = TweenPosition.Begin(_leftObjTween.gameObject, LEFT_ANIME_TIME, _leftObjTween.from);
			tween.SetOnFinished(FinishSceneOutAnime);
			tween.enabled = true;
			tween.PlayForward();
			_liveResultEvaluationChara.PlaySceneOutAnimation();

			// ボタンのアウトアニメーション
			_liveResultNextButton.PlaySceneOutAnimation();
		}

		//----------------------------------------------------------------------
		/*!
		* エンド時のアニメ状態変更
		* @param (void)
		* @return (void)
		*/
		//----------------------------------------------------------------------
		private void FinishSceneOutAnime()
		{
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.EndView();
		}

		//----------------------------------------------------------------------
		/*!
		* 評価アニメーションスタート
		* @param (void)
		* @return IEnumerator
		*/
		//----------------------------------------------------------------------
		private IEnumerator EvalAnimationStart()
		{
			// 評価表示開始
			_liveResultEvaluationText.StartEvaluationAnimation();

			// コンボ表示開始
			yield return new WaitForSeconds(COMBO_ANIME_DELAY);
			// The judgement counters start at once, the combo 0.2 seconds later and the score 0.2
			// seconds after that; if SkipAnimation stops this coroutine, ForceFinishAnimation
			// finishes the counters that had not started.
			_liveResultEvaluationText.StartComboAnimation();

			// スコア表示開始
			yield return new WaitForSeconds(SCORE_ANIME_DELAY);
			_liveResultEvaluationText.StartScoreAnimation();
		}

		//----------------------------------------------------------------------
		/*!
		* ディレイアニメ用コルーチン
		* @param (void)
		* @return IEnumerator
		*/
		//----------------------------------------------------------------------
		private IEnumerator DelayAnimation()
		{
			// ディレイ
			yield return new WaitForSeconds(DELAY_ANIME_TIME);

			// アニメ状態変更
			ChangeState();
		}
	}
}
