/*
 * Runs the tour event's live result view as a state machine over eAnimeStatus, moving from a title
 * animation through a score phase and then a point phase before handing off to the status view.
 * AddLoadResource queues asset bundles and reward icons; FinishLoad applies the textures and calls
 * Init, which builds the animation player, places the buttons on its planes and wires the
 * callbacks. StartViewProcess then either starts the animation chain or jumps straight to the
 * finished score state. End callbacks from the player and from the score and point sub-views
 * advance the status, while taps in Update and the button handlers skip a phase or leave it.
 */
using UnityEngine;
using System.Collections;

namespace Stage {
	//リザルトアニメーションのハンドリング
	//アニメーションが終了すればビューステータスチェンジ
	public class LiveResultTour : LiveResultViewBase
	{
		//リザルトアニメーションのソートオーダー
		private const int ANIME_TOUR_RESULT_SORT_ORDER		= 400;

		//アニメのプレハブのパス
		private const string TOUR_RESULT_ANIME_OBJ_NAME		= "Anime/Event/Tour/pf_fl_eve_toursResult_00";

		//モーション名
		private const string MOT_ROOT_NAME					= "MOT_toursResult_00";
		
		/// <summary>
		/// Motion that holds the area title text set in SetTitle, and the one PrepareEndView plays
		/// the area out animation on.
		/// </summary>
		private const string MOT_AREA_NAME					= "MOT_area_group_00";

		//ボタンの親
		private const string PLN_RESULT_BUTTON_PARENT		= "PLN_btn_00";
		/// <summary>
		/// Planes that give the button positions in Init: PLN_btn_00 places the evaluation button
		/// and PLN_btn_01 the next button.
		/// </summary>
		private const string PLN_NEXT_BUTTON_PARENT			= "PLN_btn_01";

		//テキスト名
		private const string TXT_TOUR_TITLE_TEXT_NAME		= "TXT_txt_areaName";

		//SE名の接頭辞
		private const string SE_BASE_NAME					= "se_";
		private const string SE_VOICE_BASE_NAME				= "se_voice";
        /// <summary>
        /// Indexes into the EventTour category of the master string table: 109 is the format for
        /// the area and live title, and 121 is the format for the evaluation button label.
        /// </summary>
        private const int INDEX_STR_TOUR_TITLE_TEXT_NAME                = 109;
		private const int INDEX_STR_TOUR_EVALUATION_BUTTON_TEXT         = 121;
		

		//アニメ名
		private const string ANIME_NAME_IN					= "in_01";
		/// <summary>
		/// Each _ed name is passed to SetActionCallBack so a method runs when the paired animation
		/// reaches it, and Skip and ForceSkip play the _ed names directly to jump to the finished
		/// pose.
		/// </summary>
		private const string ANIME_NAME_IN_END				= "in_01_ed";
		private const string ANIME_NAME_OUT					= "out_01";
		private const string ANIME_NAME_OUT_END				= "out_01_ed";
		private const string ANIME_NAME_POINT_IN			= "in_02";
		private const string ANIME_NAME_POINT_IN_END		= "in_02_ed";
		private const string ANIME_NAME_POINT_OUT			= "out_02";
		private const string ANIME_NAME_POINT_OUT_END		= "out_02_ed";
		
		/// <summary>
		/// Played on MOT_AREA_NAME in PrepareEndView, not on the root motion.
		/// </summary>
		private const string ANIME_NAME_AREA_OUT			= "out";

		//Update中にLoad処理を実施するのを防ぐためのフラグ
		private bool _isLoadFinish							= false;

		//エフェクト用フェードを行っている最中か（フェードイン、フェードアウト中にアニメ再生をスキップするのを防ぐためのフラグ）
		private bool _isSceneChangeAnime					= false;

		/// <summary>
		/// Normal flow is Wait, Title, AnimeIn, Score, ScoreButton, ScoreFinish, PointIn, Point,
		/// PointButton, PointFinish; PrepareEndView sets Finish from whatever state the view is in.
		/// </summary>
		private enum eAnimeStatus {
			Wait,					//待機状態
			Title,					//タイトル
			AnimeIn,				//アニメイン
			Score,					//スコア加算
			ScoreButton,			//ボタン表示
			ScoreFinish,			//アニメ終了・待機状態
			PointIn,				//アニメイン
			Point,					//ポイント加算
			PointButton,			//ボタン表示
			PointFinish,			//アニメ終了・待機状態
			Finish,					//最終アニメ終了
		};


		/// <summary>
		/// Every step checks this first, so a callback that arrives after its stage was skipped
		/// does nothing; for example, StartScoreAnimation returns unless the status is still
		/// AnimeIn.
		/// </summary>
		private eAnimeStatus _nowAnimeStatus				= eAnimeStatus.Wait;

		//リザルト画面のムービープレイヤー
		private MelvefenPlayer _resultAnimePlayer			= null;

		/// <summary>
		/// Receives the shared player and popup manager in Init and reports completion through
		/// FinishScoreAnimation.
		/// </summary>
		[SerializeField]
		private LiveResultTourScore _liveResultTourScore	= null;

		/// <summary>
		/// Receives the shared player and popup manager in Init and reports completion through
		/// FinishPointAnimation.
		/// </summary>
		[SerializeField]
		private LiveResultTourPoint _liveResultTourPoint	= null;

		/// <summary>
		/// Next button of the score phase; its click goes to OnClickNextButton and the end of its
		/// animation goes to FinishButtonAnime.
		/// </summary>
		[SerializeField]
		private LiveResultNextButton _liveResultNextButton	= null;

		/// <summary>
		/// Gets only a click callback, so in the score phase only the next button's animation end
		/// moves ScoreButton to ScoreFinish.
		/// </summary>
		[SerializeField]
		private LiveResultNextButton _liveResultEvaluationButton	= null;

		/// <summary>
		/// Next button of the point phase; it takes the score next button's position and uses the
		/// same two callbacks.
		/// </summary>
		[SerializeField]
		private LiveResultNextButton _liveResultNextViewButton	= null;

		/// <summary>
		/// Shown only when Init finds a unit whose love crossed a threshold, outside the skip path
		/// and while the local isResultFlag is unset.
		/// </summary>
		[SerializeField]
		private GameObject _resultCheckIcon					= null;

		/// <summary>
		/// Hidden while loading and shown again in StartViewProcess.
		/// </summary>
		[SerializeField]
		private GameObject _buttonParent					= null;

		[SerializeField]
		private LiveResultTourPopupManager _popupManager	= null;

		/// <summary>
		/// Cleared when the score out animation starts and set again in WaitOneFrame, so taps
		/// cannot skip during the change to the point phase.
		/// </summary>
		private bool _isSkipEnable							= true;
		
		//リソースの読み込みを行う
		public override void AddLoadResource() {
			// Keeps the buttons hidden until StartViewProcess.
			_buttonParent.SetActive(false);

			//ファイルを読み込む
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData( "anime_fl_eve_toursresult_00.unity3d" );
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData( "s/se_tour.acb" );

			// SetRewardTexture in FinishLoad must compute the same paths as this method, or the
			// textures it asks for will not be loaded.
			AddRewardData();
			
			// Only the first unit's card picks the character bundle; for example, chara id 5 with
			// pose 2 gives "chara_005_02_base.unity3d".
			WorkCardData.CardData cardData = SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[0];
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData( string.Format( "chara_{0:D3}_{1:D2}_base.unity3d", cardData.GetCharaId(), cardData.GetPose() ) );

			// The queue is only loaded here, so every AddLoadData call for this view has to come
			// before it.
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.LoadData();
		}

		//リソースの読み込み終了
		public override void FinishLoad() {
			// Applies the icons and area backgrounds from the bundles queued in AddRewardData
			// before Init builds the animation.
			SetRewardTexture();

			//初期化
			Init();

			//１つ前のシーンを破棄
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.PreparedSceneStart();
		}

		/// <summary>
		/// Toggling the object off and on makes Unity run OnDisable and OnEnable on its components
		/// again before the view starts.
		/// </summary>
		public override void StartViewProcess() {
			gameObject.SetActive( false );
			gameObject.SetActive( true );
		  	_buttonParent.SetActive(true);

			//自動でスキップするフラグが立っていればスキップする
			TempData.LiveResultTempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
			// OnClickResultButton sets this flag when the local isResultFlag is on, so coming back
			// to this view takes the ForceSkip path.
			if( liveResultTemp._isAnimeSkip ) {
				ForceSkip();
			} else {
				//スキップするフラグが立っていなければアニメーション開始
				StartAnimation();
			}

			// Set last, so Update, the button handlers and the back key stay inert until the view
			// has been set up.
			_isLoadFinish = true;
		}

		/// <summary>
		/// Builds the result animation, lays out the three buttons, sets the title, connects the
		/// popup and sub-views, and decides whether the check icon is shown.
		/// </summary>
		private void Init() {
			TempData.LiveResultTempData resultTempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

			// アニメーションの生成と位置調整
			GameObject obj = UnityEngine.Object.Instantiate( SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( TOUR_RESULT_ANIME_OBJ_NAME ) ) as GameObject;

			// Scaled with the scene manager's shared value for this animation format.
			obj.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();
			_resultAnimePlayer = obj.GetComponent<MelvefenPlayer>();
			// When the prefab has no player, one is added and its one-shot flag is cleared; an
			// existing player keeps its own setting.
			if( _resultAnimePlayer == null ) {
				_resultAnimePlayer = obj.AddComponent<MelvefenPlayer>();

				//ワンショット再生はしない
				_resultAnimePlayer.isOneShot = false;
			}

			// Init starts on MOT_root; SetTitle and the end of Init then switch motions through
			// SetMotion.
			_resultAnimePlayer.Init( "MOT_root" );
			_resultAnimePlayer.sortOffset = ANIME_TOUR_RESULT_SORT_ORDER;

			// Parents the player under this view so it moves and shows with it.
			GameObjectUtility.SetTransformParent( _resultAnimePlayer.gameObject, gameObject.transform );

			//リザルトボタン
			{
				// The delegates bind by method name string, so renaming OnClickNextButton or
				// FinishButtonAnime breaks them without a compile error.
				EventDelegate backToTitle = new EventDelegate( this, "OnClickNextButton" );
				EventDelegate buttonAnimeCallback = new EventDelegate( this, "FinishButtonAnime" );

				// Setting the parent to the plane, zeroing the local position and setting the
				// parent back keeps the plane's world position, because Unity keeps the world
				// position when the parent changes; the plane itself is then hidden.
				MELVEFEN.Main.FlPlane resultButtonPlane = _resultAnimePlayer.GetPlane( PLN_NEXT_BUTTON_PARENT );
				_liveResultNextButton.transform.parent = resultButtonPlane.Transform;
				_liveResultNextButton.transform.localPosition = Vector3.zero;
				_liveResultNextButton.transform.parent = transform;
				resultButtonPlane.GameObject.SetActive( false );

				_liveResultNextButton.Init();
				_liveResultNextButton.SetButtonCallBack( backToTitle );
				_liveResultNextButton.SetAnimationCallBack( buttonAnimeCallback );

			}

			//評価ボタン
			{
				EventDelegate backToTitle = new EventDelegate( this, "OnClickResultButton" );

				// Same placement step as above, on the evaluation button's plane.
				MELVEFEN.Main.FlPlane resultButtonPlane = _resultAnimePlayer.GetPlane( PLN_RESULT_BUTTON_PARENT );
				_liveResultEvaluationButton.transform.parent = resultButtonPlane.Transform;
				_liveResultEvaluationButton.transform.localPosition = Vector3.zero;
				_liveResultEvaluationButton.transform.parent = transform;
				resultButtonPlane.GameObject.SetActive( false );

				_liveResultEvaluationButton.Init();

				MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
				string evaluationButtonFormat = masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_TOUR_EVALUATION_BUTTON_TEXT);
				// {0} in the format receives the number of score entries; for example, three
				// scores gives 3.
				_liveResultEvaluationButton.SetText( string.Format(evaluationButtonFormat, resultTempData._scoreList.Count), TextDefine.eFontSize.Size_24, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button );

				_liveResultEvaluationButton.SetButtonCallBack( backToTitle );

			}
			//ポイント画面用の次へボタン
			{
				EventDelegate backToTitle = new EventDelegate( this, "OnClickNextButton" );
				EventDelegate buttonAnimeCallback = new EventDelegate( this, "FinishButtonAnime" );

				// Copies the position the score next button got above, so this block must run
				// after that one.
				_liveResultNextViewButton.transform.localPosition = _liveResultNextButton.transform.localPosition;

				_liveResultNextViewButton.Init();

				_liveResultNextViewButton.SetButtonCallBack( backToTitle );
				_liveResultNextViewButton.SetAnimationCallBack( buttonAnimeCallback );
			}

			//タイトルで使用する値を設定する
			SetTitle();
			//ポップアップの初期化
			//ユニット情報画面
			_popupManager.Init();
			// When the popup closes, the score or point sub-view is told through
			// OnFinishClosePopup.
			_popupManager._finishClosePopup = () => {
                    OnFinishClosePopup();
			};
			// Both sub-views share the one player and popup manager; their completion callbacks
			// move the status to the button stages.
			_liveResultTourScore.Init( _resultAnimePlayer, _popupManager );
			_liveResultTourScore.SetFinishCallback( FinishScoreAnimation );
			_liveResultTourPoint.Init( _resultAnimePlayer, _popupManager );
			_liveResultTourPoint.SetFinishCallback( FinishPointAnimation );

			//シーン遷移用のアニメは停止
			_resultAnimePlayer.SetMotion( MOT_ROOT_NAME );
			_resultAnimePlayer.gameObject.SetActive( false );

			// Looks for any of the first five units whose love crossed a threshold in this live.
			bool enableCheck = false;
			// Reads indices 0 to 4 of _unitCardData, so the list must hold at least five cards.
			for (int idx = 0; idx < 5; idx++) {
				WorkCardData.CardData targetCardData = SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[idx];

				// Finds the unit's love entry by serialId; a unit with no entry is skipped.
				bool isSerialEmpty = true;
				TempData.LiveResultTempData.LoveData loveData = new TempData.LiveResultTempData.LoveData();
				for (int kdx = 0; kdx < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList.Count; kdx++) {
					if (targetCardData.serialId == SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList[kdx].serialId) {
						isSerialEmpty = false;
						loveData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList[kdx];
						break;
					}
				}
				if ( isSerialEmpty == true )  {
					continue;
				}

				// A crossing counts if love moved from below to at or above LoveMax, half of it
				// for base cards whose series id equals the card id, or two thirds for other
				// cards. Example: LoveMax 100 on a base card gives 50, so before 40 and after 55
				// counts. On another card the mark is 200/3 = 66 by integer division.
				if ((
				     loveData.afterLove >= targetCardData.GetLoveMax() && 
				     loveData.beforeLove < targetCardData.GetLoveMax() 
				     ) || 
				    (
				     targetCardData.GetSeriesId() == targetCardData.GetCardId() && 
				     loveData.afterLove >= targetCardData.GetLoveMax() / 2 && 
				     loveData.beforeLove < targetCardData.GetLoveMax() / 2
				     ) || 
				    (
				     targetCardData.GetSeriesId() != targetCardData.GetCardId() && 
				     loveData.afterLove >= (targetCardData.GetLoveMax() * 2) / 3 && 
				     loveData.beforeLove < (targetCardData.GetLoveMax() * 2) / 3
				     )
				    ){
					enableCheck = true;
					// One crossing is enough to show the icon.
					break;
				}
			}

			LocalData.TourLocalUserData localDataTour = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;
			// The icon stays hidden on the skip path and once the local isResultFlag is set, even
			// when a crossing was found.
			if ( enableCheck == false || resultTempData._isAnimeSkip || localDataTour.isResultFlag) {
				_resultCheckIcon.SetActive( false );
			} else {
				_resultCheckIcon.SetActive( true );
			}
		}

		/// <summary>
		/// Taps only count once IsEnableChangeView allows input, which keeps them out during
		/// loading, fades, popups and the title animation.
		/// </summary>
		void Update() {
			if( !IsEnableChangeView() ) {
				return;
			}

			//押したかどうかのみでスキップを判定する
			if ( _isSkipEnable && SingletonMonoBehaviour<TouchManager>.instance.IsUp() ) {
				// Each tap release moves the view forward by one stage; some stages recurse to
				// finish more in the same tap.
				Skip();
			}
		}

		//強制的にスキップする
		private void Skip() {
			// Wait, Title and the finish states ignore taps; the other cases jump their stage to
			// its end.
			switch( _nowAnimeStatus ) {
			case eAnimeStatus.Wait:
				break;
			case eAnimeStatus.Title:
				break;
			case eAnimeStatus.AnimeIn:
			case eAnimeStatus.Score:
				// AnimeIn is moved to Score, so StartScoreAnimation does nothing if the in_01_ed
				// callback fires after this.
				_nowAnimeStatus = eAnimeStatus.Score;

				_resultAnimePlayer.SetMotion( MOT_ROOT_NAME );
				_resultAnimePlayer.Play( ANIME_NAME_IN_END );
				
				_liveResultTourScore.Skip();

				// If the score sub-view finished with this skip, recursion into the ScoreButton
				// case also finishes the buttons; otherwise the next tap skips the score sub-view
				// again.
				if (_liveResultTourScore.animeState == LiveResultTourScore.eAnimeState.Finish) {
					_nowAnimeStatus = eAnimeStatus.ScoreButton;
					Skip();
				}
				break;
			case eAnimeStatus.ScoreButton:
				// Also reached directly when a tap comes during the button animations; forcing
				// them to end skips FinishButtonAnime, so the status is set here.
				_nowAnimeStatus = eAnimeStatus.ScoreFinish;

				_liveResultNextButton.ForceFinishAnimation();
				_liveResultEvaluationButton.ForceFinishAnimation();
				break;
			case eAnimeStatus.ScoreFinish:
				break;
			case eAnimeStatus.PointIn:
				// Recursion into the Point case lets one tap both end the point-in animation and
				// skip the point count.
				_nowAnimeStatus = eAnimeStatus.Point;
				
				_resultAnimePlayer.SetMotion( MOT_ROOT_NAME );
				_resultAnimePlayer.Play( ANIME_NAME_POINT_IN_END );

				Skip();
				break;
			case eAnimeStatus.Point:
				_nowAnimeStatus = eAnimeStatus.Point;
				_liveResultTourPoint.Skip();

				// Same as the score case: only a finished point sub-view lets the same tap reach
				// PointButton.
				if (_liveResultTourPoint.animeState == LiveResultTourPoint.eAnimeState.Finish) {
					_nowAnimeStatus = eAnimeStatus.PointButton;
					Skip();
				}
				break;
			case eAnimeStatus.PointButton:
				// Ends the point-phase button animation and makes the status PointFinish directly.
				_nowAnimeStatus = eAnimeStatus.PointFinish;

				_liveResultNextViewButton.ForceFinishAnimation();
				break;
			case eAnimeStatus.PointFinish:
				break;
			case eAnimeStatus.Finish:
				break;
			}
		}

		//スキップ関連の実行で使用される
		private void ForceSkip() {
			// Lands directly on ScoreFinish with the buttons already shown; the point phase still
			// waits for the next button.
			_nowAnimeStatus = eAnimeStatus.ScoreFinish;
			// Plays the title's loop instead of its intro animation, since the title step is
			// skipped here.
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.PlayTourTitleLoopAnimation();


			_resultAnimePlayer.SetMotion( MOT_ROOT_NAME );
			_resultAnimePlayer.Play( ANIME_NAME_IN_END );
			
			// Uses the score sub-view's ForceSkip rather than Skip, so it finishes in one call.
			_liveResultTourScore.ForceSkip();

			_liveResultNextButton.ForceFinishAnimation();
			_liveResultEvaluationButton.ForceFinishAnimation();
		}

		//ボタン用アニメ実施
		public void FinishScoreAnimation() {
			// Set before the buttons start, so the end of their animations finds ScoreButton in
			// FinishButtonAnime.
			_nowAnimeStatus = eAnimeStatus.ScoreButton;

			_liveResultNextButton.StartAnimation();
			_liveResultEvaluationButton.StartAnimation();
		}

		public void FinishPointAnimation() {
			// Set before the button starts, so the end of its animation finds PointButton in
			// FinishButtonAnime.
			_nowAnimeStatus = eAnimeStatus.PointButton;

			_liveResultNextViewButton.StartAnimation();
		}

		public void FinishButtonAnime() {
			// Any other status is ignored, for example when Skip already moved the status to a
			// finish state.
			switch (_nowAnimeStatus) {
			case eAnimeStatus.ScoreButton:
				_nowAnimeStatus = eAnimeStatus.ScoreFinish;
				break;
			case eAnimeStatus.PointButton:
				_nowAnimeStatus = eAnimeStatus.PointFinish;
				break;
			}
		}

		//ボタンが押されたら画面から出て行く
		public void OnClickNextButton() {
			//通常遷移を行わないのであれば早期リターン
			if( !IsEnableChangeView() ) {
				return;
			}
	
			// Next in ScoreFinish starts the move to the point phase and in PointFinish leaves for
			// the status view; in any other status it does nothing.
			switch (_nowAnimeStatus) {
			case eAnimeStatus.ScoreFinish:
				_nowAnimeStatus = eAnimeStatus.PointIn;

				//ボタン削除
				_liveResultNextButton.PlaySceneOutAnimation();
				_liveResultEvaluationButton.PlaySceneOutAnimation();

				// Taps stay off until WaitOneFrame, which keeps Skip out of the PointIn case while
				// the score out animation plays.
				_isSkipEnable = false;
				_resultAnimePlayer.SetMotion( MOT_ROOT_NAME );
				// The status is already PointIn, so FinishScoreOutAnimation goes on to the point
				// phase when out_01_ed is reached.
				_resultAnimePlayer.SetActionCallBack(ANIME_NAME_OUT_END, FinishScoreOutAnimation);
				_resultAnimePlayer.Play( ANIME_NAME_OUT );
				
				_liveResultTourScore.PlayOutAnimation();
				break;
			case eAnimeStatus.PointFinish:
				// Stops any point sound before the view changes.
				if (_liveResultTourPoint != null) {
					_liveResultTourPoint.ForceStopSe();
				}
				SingletonMonoBehaviour<LiveResultSceneManager>.instance.ChangeView( LiveResultSceneManager.eViewId.Live_Result_Status );
				break;
			default:
				break;
			}
		}
		//評価ボタンが押された
		public void OnClickResultButton() {
			//通常遷移を行わないのであれば早期リターン
			if( !IsEnableChangeView() ) {
				return;
			}

			// The evaluation button only works after the score phase is done.
			if (_nowAnimeStatus == eAnimeStatus.ScoreFinish) {

				LocalData.TourLocalUserData localData = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;
				// When the local flag is set, the skip flag makes this view start through
				// ForceSkip when it is shown again.
				if (localData.isResultFlag) {
					TempData.LiveResultTempData tmpData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
					tmpData._isAnimeSkip = true;

				}

				//判定画面へ
				SingletonMonoBehaviour<LiveResultSceneManager>.instance.ChangeView( LiveResultSceneManager.eViewId.Live_Result_Evaluation );

			}
		}

		//ユニットポップアップを閉じた時にタッチパネルフラグをオンにする
		public void OnFinishClosePopup() {
		  // Only the stage that can have a popup open is told; in any other status nothing is
		  // forwarded.
		  switch( _nowAnimeStatus ) {
		  case eAnimeStatus.Score:
			_liveResultTourScore.FinishPopupClose();
			break;
		  case eAnimeStatus.Point:
			_liveResultTourPoint.FinishPopupClose();
			break;
		  default:
			break;
		  }
		}
	  
		//入力が出来るか
		private bool IsEnableChangeView() {
		  // 画面が非表示だったら早期リターン
		  if( !_isLoadFinish || _isSceneChangeAnime || _popupManager.IsOpen() ) {
			// Input is also blocked while a popup is open, so a tap meant for the popup does not
			// skip the result animation as well.
			return false;
		  }

		  // Blocks input until the title animation hands off in StartSceneInAnimation.
		  if( _nowAnimeStatus == eAnimeStatus.Wait || _nowAnimeStatus == eAnimeStatus.Title ) {
			return false;
		  }

		  return true;
		}

		/// <summary>
		/// Blocks input through _isSceneChangeAnime and plays the area title out before starting
		/// the phase's own out animation.
		/// </summary>
		public override void PrepareEndView() {
			_isSceneChangeAnime = true;

			_resultAnimePlayer.SetMotion( MOT_AREA_NAME );
			_resultAnimePlayer.Play( ANIME_NAME_AREA_OUT );

			// From ScoreFinish, for example when leaving for the evaluation view, the score out
			// animation runs and FinishScoreOutAnimation, seeing Finish, ends the view; any other
			// status plays the point out animation instead.
			if (_nowAnimeStatus == eAnimeStatus.ScoreFinish) {
				_nowAnimeStatus = eAnimeStatus.Finish;

				// Only this branch plays the tour title's out animation.
				SingletonMonoBehaviour<LiveResultSceneManager>.instance.PlayTourTitleOutAnimation();

				_liveResultNextButton.PlaySceneOutAnimation();
				_liveResultEvaluationButton.PlaySceneOutAnimation();
		
				_resultAnimePlayer.SetMotion( MOT_ROOT_NAME );
				_resultAnimePlayer.SetActionCallBack(ANIME_NAME_OUT_END, FinishScoreOutAnimation);
				_resultAnimePlayer.Play( ANIME_NAME_OUT );
				
				_liveResultTourScore.PlayOutAnimation();
			} else {
				_nowAnimeStatus = eAnimeStatus.Finish;

				_liveResultNextViewButton.PlaySceneOutAnimation();
				
				_resultAnimePlayer.SetMotion( MOT_ROOT_NAME );
				_resultAnimePlayer.SetActionCallBack(ANIME_NAME_POINT_OUT_END, FinishSceneOutAnime);
				_resultAnimePlayer.Play( ANIME_NAME_POINT_OUT, FinishSceneOutAnime );
			
				_liveResultTourPoint.PlayOutAnimation();
			}
		}

		//終了モーションが終了した時の処理
		private void FinishSceneOutAnime() {
			//シーンを終了する
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.EndView();
		}

		private void PlaySe( string seName ) {
			// Plays a named cue from the se_common_dl sheet through AudioManager.
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName( "se_common_dl", seName );
		}

		/// <summary>
		/// Finish ends the view, PointIn goes on to the point phase, and any other status ignores
		/// the callback.
		/// </summary>
		private void FinishScoreOutAnimation() {
			if( _nowAnimeStatus == eAnimeStatus.Finish ) {
				FinishSceneOutAnime();
				return;
			}

			if( _nowAnimeStatus != eAnimeStatus.PointIn ) {
				return;
			}

			// Started by name string, so renaming WaitOneFrame breaks the call without a compile
			// error.
			StartCoroutine("WaitOneFrame");
		}

		private IEnumerator WaitOneFrame() {
			// Puts the rest off to the next frame, after the out animation's callback has
			// returned.
			yield return null;

		  
			//ボタン非表示
			_liveResultNextButton.gameObject.SetActive(false);
			_liveResultEvaluationButton.gameObject.SetActive(false);
			  
			// Taps come back on as the point-in animation starts, so Skip can reach the PointIn
			// case.
			_isSkipEnable = true;

			_resultAnimePlayer.SetMotion( MOT_ROOT_NAME );
			// The end of in_02 starts the point count through FinishPointInAnimation and
			// StartPointAnimation.
			_resultAnimePlayer.SetActionCallBack(ANIME_NAME_POINT_IN_END, FinishPointInAnimation);
			_resultAnimePlayer.Play( ANIME_NAME_POINT_IN );
		  
			_liveResultTourPoint.SetCharaActive();
		}

		private void FinishPointInAnimation() {
			StartPointAnimation();
		}

		/// <summary>
		/// Runs only from Wait, so a second call or a call after ForceSkip does nothing.
		/// </summary>
		private void StartAnimation() {
			if( _nowAnimeStatus != eAnimeStatus.Wait ) {
				return;
			}
			_nowAnimeStatus = eAnimeStatus.Title;

			// The scene manager plays the tour title and then calls StartSceneInAnimation.
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.PlayTourTitleAnimation( StartSceneInAnimation );
		}

		private void StartSceneInAnimation() {
			// Stops the chain if the title callback comes after the status has moved on.
			if( _nowAnimeStatus != eAnimeStatus.Title ) {
				return;
			}

			_nowAnimeStatus = eAnimeStatus.AnimeIn;

			_resultAnimePlayer.SetMotion( MOT_ROOT_NAME );
			// Reaching in_01_ed starts the score count.
			_resultAnimePlayer.SetActionCallBack(ANIME_NAME_IN_END, StartScoreAnimation);
			_resultAnimePlayer.Play( ANIME_NAME_IN );
		}

		
		/// <summary>
		/// Only the in_01_ed callback reaches this, and only while the status is still AnimeIn.
		/// </summary>
		private void StartScoreAnimation() {
			if( _nowAnimeStatus != eAnimeStatus.AnimeIn ) {
				return;
			}
			_nowAnimeStatus = eAnimeStatus.Score;

			_liveResultTourScore.StartAnimation();
		}
		
		private void StartPointAnimation() {
			// Does nothing if the point-in animation ends after the status has already moved on.
			if( _nowAnimeStatus != eAnimeStatus.PointIn ) {
				return;
			}

			_nowAnimeStatus = eAnimeStatus.Point;

			_liveResultTourPoint.StartAnimation();
		}

		// 加算後送られるイベントポイントに合わせての報酬情報
		private void AddRewardData() {
			// Queues on LiveResultDownloadManager every reward icon the view can show, plus the
			// map background of each area opened by this live.
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			TempData.LiveResultTempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

			MasterTourPointReward masterPointReward = masterDataManager.masterTourPointReward;

			// 今回手に入れた報酬アイコン
			for ( int idx = 0; idx < liveResultTemp._getAtaponPointStepRewardCsvId.Count; idx++ ) {
				MasterTourPointReward.TourPointReward rewardData = masterPointReward.Get( liveResultTemp._getAtaponPointStepRewardCsvId[idx] );
				if( rewardData != null ) {
					string path = StageUtil.GetRewardIconAssetBundlePath( (ushort)rewardData.rewardType, (int)rewardData.rewardId );
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData( path );
				}
			}

			// 次に手に入る報酬アイコン
			TempData.LiveResultTempData.EventData eventData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._eventData;
			// The next point reward is looked up from the event point after this live.
			MasterTourPointReward.TourPointReward eventRewardData = masterPointReward.GetNextPointReward( (int)eventData.eventPoint, true );
			if( eventRewardData != null ) {
				string path = StageUtil.GetRewardIconAssetBundlePath( (ushort)eventRewardData.rewardType, (int)eventRewardData.rewardId );
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData( path );
			}

			MasterTourAudienceReward masterAudienceReward = masterDataManager.masterTourAudienceReward;

			// 今回手に入れた報酬アイコン
			for ( int idx = 0; idx < liveResultTemp._getEventSpecialPointRewardCsvId.Count; idx++ ) {
				MasterTourAudienceReward.TourAudienceReward rewardData = masterAudienceReward.Get( liveResultTemp._getEventSpecialPointRewardCsvId[idx] );
				if( rewardData != null ) {
					string path = StageUtil.GetRewardIconAssetBundlePath( (ushort)rewardData.rewardType, (int)rewardData.rewardId );
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData( path );
				}
			}
			
			// 次に手に入る報酬アイコン
			MasterTourAudienceReward.TourAudienceReward audienceRewardData = masterAudienceReward.GetNextAttendanceReward( (int)eventData.totalSpecialPointNum, true );
			// The next audience reward is looked up from the total special point count.
			if( audienceRewardData != null ) {
				string path = StageUtil.GetRewardIconAssetBundlePath( (ushort)audienceRewardData.rewardType, (int)audienceRewardData.rewardId );
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData( path );
			}
			
			// リストに応じたライブの報酬
			MasterTourLiveDetail.TourLiveDetail masterTourLiveDetail = masterDataManager.masterTourLiveDetail.Get( (int)liveTemp._tourDetailId );

			// 初回クリア時に手に入れた報酬アイコン		  
			if( liveResultTemp._eventData.isFirstClear && masterTourLiveDetail != null ) {
				// Only a first clear with a matching live detail row queues that row's reward
				// icon.
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData( StageUtil.GetRewardIconAssetBundlePath( masterTourLiveDetail.rewardType, masterTourLiveDetail.rewardId ) );
			}

			// 開放演出用の地方背景
			MasterTourArea masterTourArea = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourArea;
			MasterTourLiveDetail masterLiveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourLiveDetail;

			// Each opened live detail id is mapped to its area and then to the area's baseId; for
			// example, baseId 3 gives "icon_map_03.unity3d".
			for( int idx = 0;idx < liveResultTemp._tourAreaDetailOpenIdList.Count; ++idx ) {
				MasterTourLiveDetail.TourLiveDetail tourLiveDetail = masterLiveDetail.Get( liveResultTemp._tourAreaDetailOpenIdList[idx] );
				MasterTourArea.TourArea tourArea = masterTourArea.Get( tourLiveDetail.areaId );

				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData( string.Format( "icon_map_{0:D2}.unity3d", tourArea.baseId ) );
			}

			// Area ids here are looked up directly, with no live detail step.
			for( int idx = 0;idx < liveResultTemp._tourAreaOpenIdList.Count; ++idx ) {
				MasterTourArea.TourArea tourArea = masterTourArea.Get( liveResultTemp._tourAreaOpenIdList[idx] );

				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData( string.Format( "icon_map_{0:D2}.unity3d", tourArea.baseId ) );
			}

		}

		// 読み込んだ報酬アイコンと地方背景のテクスチャを設定する
		private void SetRewardTexture() {
			// Goes through the same items in the same order as AddRewardData, but uses texture
			// paths instead of bundle paths.
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			TempData.LiveResultTempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

			MasterTourPointReward masterPointReward = masterDataManager.masterTourPointReward;

			// 今回手に入れた報酬アイコン
			for ( int idx = 0; idx < liveResultTemp._getAtaponPointStepRewardCsvId.Count; idx++ ) {
				MasterTourPointReward.TourPointReward rewardData = masterPointReward.Get( liveResultTemp._getAtaponPointStepRewardCsvId[idx] );
				if( rewardData != null ) {
					string texturePath = StageUtil.GetRewardIconTexturePath( (ushort)rewardData.rewardType, (int)rewardData.rewardId );
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName( texturePath );
				}
			}

			// 次に手に入る報酬アイコン
			TempData.LiveResultTempData.EventData eventData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._eventData;
			MasterTourPointReward.TourPointReward eventRewardData = masterPointReward.GetNextPointReward( (int)eventData.eventPoint, true );
			if( eventRewardData != null ) {
				string texturePath = StageUtil.GetRewardIconTexturePath( (ushort)eventRewardData.rewardType, (int)eventRewardData.rewardId );
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName( texturePath );
			}

			MasterTourAudienceReward masterAudienceReward = masterDataManager.masterTourAudienceReward;

			// 今回手に入れた報酬アイコン
			for ( int idx = 0; idx < liveResultTemp._getEventSpecialPointRewardCsvId.Count; idx++ ) {
				MasterTourAudienceReward.TourAudienceReward rewardData = masterAudienceReward.Get( liveResultTemp._getEventSpecialPointRewardCsvId[idx] );
				if( rewardData != null ) {
					string texturePath = StageUtil.GetRewardIconTexturePath( (ushort)rewardData.rewardType, (int)rewardData.rewardId );
					SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName( texturePath );
				}
			}

			// 次に手に入る報酬アイコン
			MasterTourAudienceReward.TourAudienceReward audienceRewardData = masterAudienceReward.GetNextAttendanceReward( (int)eventData.totalSpecialPointNum, true );
			if( audienceRewardData != null ) {
				string texturePath = StageUtil.GetRewardIconTexturePath( (ushort)audienceRewardData.rewardType, (int)audienceRewardData.rewardId );
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName( texturePath );
			}

			// 初回クリア時に手に入れた報酬アイコン
			MasterTourLiveDetail.TourLiveDetail masterTourLiveDetail = masterDataManager.masterTourLiveDetail.Get( (int)liveTemp._tourDetailId );
			if( liveResultTemp._eventData.isFirstClear && masterTourLiveDetail != null ) {
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName( StageUtil.GetRewardIconTexturePath( masterTourLiveDetail.rewardType, masterTourLiveDetail.rewardId ) );
			}

			// 開放演出用の地方背景
			MasterTourArea masterTourArea = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourArea;
			MasterTourLiveDetail masterLiveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourLiveDetail;

			for( int idx = 0;idx < liveResultTemp._tourAreaDetailOpenIdList.Count; ++idx ) {
				MasterTourLiveDetail.TourLiveDetail tourLiveDetail = masterLiveDetail.Get( liveResultTemp._tourAreaDetailOpenIdList[idx] );
				MasterTourArea.TourArea tourArea = masterTourArea.Get( tourLiveDetail.areaId );

				// The texture name is "Icon/icon_map_XX", unlike the bundle name queued in
				// AddRewardData; for example, baseId 3 gives "Icon/icon_map_03".
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName( string.Format( "Icon/icon_map_{0:D2}", tourArea.baseId ) );
			}

			for( int idx = 0;idx < liveResultTemp._tourAreaOpenIdList.Count; ++idx ) {
				MasterTourArea.TourArea tourArea = masterTourArea.Get( liveResultTemp._tourAreaOpenIdList[idx] );

				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName( string.Format( "Icon/icon_map_{0:D2}", tourArea.baseId ) );
			}
		}

		//タイトル設定
		private void SetTitle() {
		  //必要な変数を取得
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			// Writes the area and live names into the animation's title text.
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// 情報
			MasterTourLiveDetail.TourLiveDetail tourDetail =  masterDataManager.masterTourLiveDetail.Get( liveTemp._tourDetailId );
			// With no live detail row, the title text stays unset.
			if ( tourDetail == null ) return;
			MasterTourArea.TourArea tourArea = masterDataManager.masterTourArea.Get( tourDetail.areaId );

			MELVEFEN.Main.FlText textPlane = _resultAnimePlayer.GetText(TXT_TOUR_TITLE_TEXT_NAME);
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			string format = masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_TOUR_TITLE_TEXT_NAME);
			// The format receives the area name as {0} and the live detail name as {1}.
			textPlane.SetText( string.Format(format ,tourArea.name, tourDetail.name ));

			// Leaves the area motion selected with reset mode None; Init switches back to the root
			// motion afterwards.
			_resultAnimePlayer.SetMotion( MOT_AREA_NAME );
			_resultAnimePlayer.SetResetMode( MELVEFEN.Main.FlMotion.ResetModeTypes.None );
		}

		/// <summary>
		/// The back key only closes an open popup; otherwise it does nothing.
		/// </summary>
		public override void OnPushOsBackKey() {

			if( !_isLoadFinish ) return;

			if( _popupManager.IsOpen() ) {
				// Plays the common enter sound before closing the popup.
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
				_popupManager.Close();
				return;
			}

		}
	}
}
