/*
 * Runs one lottery draw and its animation. Start sends the draw request, and on success the
 * animation and sound bundles are queued and loaded. FinishLoad then calls Init, which zeroes the
 * lottery item, instantiates and stops the animation, sets reset mode None on the reset motions it
 * finds, and derives the result labels from the highest reward type. StartViewProcess plays the
 * intro. Update follows the current animation label to play sounds, switch to the result animation
 * once the draw part ends, and let taps skip the intro or finish at the result end.
 * FinishAnimation sets the TempData reward popup flag and changes to the lottery top view.
 */
using UnityEngine;
using System.Collections;

namespace Stage
{
	/// <summary>
	/// 抽選アニメパネル
	/// </summary>
	public class LotteryOneTimeAnimPanel : ViewBase
	{
		/// <summary>スタートから文言タイトル通知までのアニメーションキー </summary>
		private const string ANIME_KEY_START = "scene_in";
		/// <summary>文言タイトル終了通知のアニメーションキー </summary>
		private const string ANIME_KEY_TITLE = "scene_in_end";
		/// <summary>抽選アニメーション開始のアニメーションキー </summary>
		private const string ANIME_KEY_LOTTERY_IN = "lottery_in";
		/// <summary>抽選アニメーション終了のアニメーションキー </summary>
		private const string ANIME_KEY_LOTTERY_END = "lottery_in_end";
		/// <summary>抽選結果開始のアニメーションキー </summary>
		private const string ANIME_KEY_RESULT_IN = "result_in_{0:00}";
		/// <summary>抽選結果終了のアニメーションキー </summary>
		private const string ANIME_KEY_RESULT_END = "result_end_{0:00}";
		/// <summary>リセットモーション名</summary>
		private const string RESET_MOTION_00 = "MOT_all/OBJ_ef_reset_none_00/MOT_mc_ef_reset_none_00";
		/// <summary>
		/// Reset motion paths 01 to 04; Init sets reset mode None on each of them that exists in
		/// the animation, just as it does for 00.
		/// </summary>
		private const string RESET_MOTION_01 = "MOT_all/OBJ_ef_reset_none_01/MOT_mc_ef_reset_none_01";
		private const string RESET_MOTION_02 = "MOT_all/OBJ_ef_reset_none_02/MOT_mc_ef_reset_none_02";
		private const string RESET_MOTION_03 = "MOT_all/OBJ_ef_reset_none_03/MOT_mc_ef_reset_none_03";
		private const string RESET_MOTION_04 = "MOT_all/OBJ_ef_reset_none_04/MOT_mc_ef_reset_none_04";
		/// <summary>モーション名</summary>
		private const string ROOT_MOTION = "MOT_all";
		/// <summary>アニメのソートオーダー</summary>
		private const int ANIME_SORT_ORDER = 1100;
		/// <summary>スキップボタンのソートオーダー</summary>
		private const int SORT_ORDER_SKIP_BUTTON = 1200;
		/// <summary>アニメのパス</summary>
		private const string ANIME_PATH_LOTTERY = "Anime/Campaign/Lottery/pf_fl_cmp_lotteryResult_00";
		/// <summary>抽選アイテムのId</summary>
		private const int LOTTERY_ITEM_ID = 5001;
		

		/// <summary>Seのベース名</summary>
		private const string SE_BASE_NAME = "se_";
		/// <summary>Seの桁数</summary>
		private const int SE_DIGIT = 3;



		/// <summary>アニメパネル親指定用Transform(アニメのルートTransform)</summary>
		[SerializeField]
		private Transform _parentTransform;
		
		/// <summary>抽選アニメのMelvefenPlayer</summary>
		private MelvefenPlayer _lotteryAnime;
		/// <summary>アニメの実行中判定用</summary>
		private bool _isAnime = false;
		/// <summary>抽選結果</summary>
		private int _resultNum = 0;
		/// <summary>Seのオン判定</summary>
		private bool _seOnFlag = true;
		/// <summary>現在のアニメのキー名</summary>
		private string _seName = string.Empty;			
		/// <summary>結果演出のアニメーションの、開始アニメキー</summary>		
		string _resultInLabel = string.Empty;
		/// <summary>結果演出のアニメーションの、終了アニメキー</summary>		
		string _resultEndLabel= string.Empty;
		/// <summary>抽抽選アニメーション演出(LOTTERY_IN～LOT_END)を終えて結果演出アニメーションを再生したかどうか</summary>
		private bool _isPlayResultAnime = false;
		/// <summary>抽選のリクエストが行われ終わったかどうか</summary>
		private bool _isFinishInitConnect = false;

		/// <summary>
		/// 抽選リクエスト開始
		/// </summary>
		private void Start()
		{
			// Both flags start false on each Start; CallbackSuccessLoad uses the first flag so
			// that it acts only once.
			_isFinishInitConnect = false;
			_isPlayResultAnime = false;
			
			LotteryOneTimeAnimeTask task=new LotteryOneTimeAnimeTask();
			task.SetParameter();
			// The callbacks are for success, failure with a result code, and an error code; only
			// the success callback moves the flow on.
			StartCoroutine( Cute.Toolbox.NetworkManager.Connect(task,CallbackSuccessLoad,CallbackFail,CallbackError));
			
		}
		
		private void CallbackFail( Cute.NetworkTask.ResultCode error )
		{
		}
		private void CallbackError( int errorCode )
		{
		}
		private void CallbackSuccessLoad( Cute.NetworkTask.ResultCode result )
		{
			// Stops a second success callback from queuing and starting the loads again.
			if( _isFinishInitConnect == true  )
			{
				return;
			}
			
			_isFinishInitConnect = true;


			SceneManager sceneMana = SingletonMonoBehaviour<SceneManager>.instance;
			// The animation bundle and the se_anm_lottery cue sheet that Update plays its sounds
			// from.
			sceneMana.AddLoadResource("anime_fl_cmp_lotteryresult_00.unity3d");
			sceneMana.AddLoadResource("s/se_anm_lottery.acb");
			sceneMana.StartLoad();
		}

		
		

		/// <summary>
		/// ロード終了時の呼び出しIF
		/// </summary>
		/// <remarks>各Setupは親から実行する</remarks>
		public override void FinishLoad()
		{
			// Init needs the loaded bundles, so it runs here, before the fade-out reveals the
			// panel.
			Init();

			SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Init()
		{
			// 抽選アイテムを更新

			SingletonMonoBehaviour<WorkDataManager>.instance.itemData.Set( LOTTERY_ITEM_ID, 0, 0L );
			
			// 抽選アニメ生成
			GameObject anime = Instantiate( SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( ANIME_PATH_LOTTERY ) ) as GameObject;
			// Uses the scene's Melvefen scale and is set before the object is parented under
			// _parentTransform.
			anime.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();
			
			
			_lotteryAnime = anime.GetComponent<MelvefenPlayer>();

			// If the prefab has no player component, one is added with isOneShot set to false.
			if( _lotteryAnime == null )
			{
				_lotteryAnime = anime.AddComponent<MelvefenPlayer>();
				_lotteryAnime.isOneShot = false;
			}
			//セットアニメのParentを指定
			GameObjectUtility.SetTransformParent( _lotteryAnime.gameObject, _parentTransform );
			// 初期化
			_lotteryAnime.Init( "MOT_root" );
			// アニメーションのSORTオーダー制御
			_lotteryAnime.sortOffset = ANIME_SORT_ORDER;
			

			// Motionが存在したら行う

			//モーション第一階層
			if( _lotteryAnime.IsExistMotion( RESET_MOTION_00 ) == true )
			{
				// Each reset motion that exists gets ResetModeTypes.None; missing ones are
				// skipped, so animations with fewer of these objects still work.
				_lotteryAnime.SetMotion( RESET_MOTION_00 );
				_lotteryAnime.SetResetMode( MELVEFEN.Main.FlMotion.ResetModeTypes.None );
			}

			if( _lotteryAnime.IsExistMotion( RESET_MOTION_01 ) == true )
			{
				_lotteryAnime.SetMotion( RESET_MOTION_01 );
				_lotteryAnime.SetResetMode( MELVEFEN.Main.FlMotion.ResetModeTypes.None );
			}

			if( _lotteryAnime.IsExistMotion( RESET_MOTION_02 ) == true )
			{
				_lotteryAnime.SetMotion( RESET_MOTION_02 );
				_lotteryAnime.SetResetMode( MELVEFEN.Main.FlMotion.ResetModeTypes.None );
			}

			if( _lotteryAnime.IsExistMotion( RESET_MOTION_03 ) == true )
			{
				_lotteryAnime.SetMotion( RESET_MOTION_03 );
				_lotteryAnime.SetResetMode( MELVEFEN.Main.FlMotion.ResetModeTypes.None );
			}

			if( _lotteryAnime.IsExistMotion( RESET_MOTION_04 ) == true )
			{
				_lotteryAnime.SetMotion( RESET_MOTION_04 );
				_lotteryAnime.SetResetMode( MELVEFEN.Main.FlMotion.ResetModeTypes.None );
			}

			// ルートのモーションを秒数取得用でmotionに設定する
			_lotteryAnime.SetMotion( ROOT_MOTION );

			// アニメを停止させておく
			_lotteryAnime.Stop();
			
			// Highest reward type of this draw; for example, 2 gives the labels result_in_02 and
			// result_end_02.
			_resultNum = SingletonMonoBehaviour<WorkDataManager>.instance.lotteryData.GetHighestRewardType();

			_resultInLabel = string.Format( ANIME_KEY_RESULT_IN, _resultNum );
			_resultEndLabel = string.Format( ANIME_KEY_RESULT_END, _resultNum );
		}

		/// <summary>
		/// 抽選アニメーション開始
		/// </summary>
		public override void StartViewProcess()
		{
			PlayAnimation();
		}

		/// <summary>
		/// 抽選アニメ再生
		/// </summary>
		public void PlayAnimation()
		{
			// Update does nothing until this flag is set, and FinishAnimation clears it again.
			_isAnime=true;
			_lotteryAnime.Play( ANIME_KEY_START );

		}

		/// <summary>
		/// 更新
		/// </summary>
		private void Update()
		{
			// アニメ実行中でなければ抜ける
			if( _isAnime == false )
			{
				return;
			}

		    
			// A label that starts with se_ plays one sound, named by the label minus its last
			// three characters, so a label se_abc001 plays se_abc. _seOnFlag then blocks replays
			// while the label stays the same.
			if( _seOnFlag == true && _lotteryAnime.GetCurrentLabel().StartsWith( SE_BASE_NAME ) == true )
			{
				_seOnFlag = false;
				_seName = _lotteryAnime.GetCurrentLabel();
				
				string seAnimeName = _lotteryAnime.GetCurrentLabel().Substring( 0, _seName.Length - SE_DIGIT );
		        
				// SE再生
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_anm_lottery", seAnimeName );
			}
			else if( _seOnFlag == false && _lotteryAnime.GetCurrentLabel() != _seName )
			{
				// Re-enables sound once the label has moved off the one that fired.
				_seOnFlag = true;
			}

			// 抽選アニメーションが終了したら、結果表示アニメーションを実行
			if( _isPlayResultAnime == false && _lotteryAnime.GetCurrentLabel() == ANIME_KEY_LOTTERY_END )
			{
				// Set first so the result animation starts only once, even if the label stays at
				// lottery_in_end for several frames.
				_isPlayResultAnime = true;

				GoResultInAnimation();
			}

			// 画面タップ検知
			if( SingletonMonoBehaviour<TouchManager>.instance.IsUp() == true )
			{

				// 文言表示が終わるまではタップでアニメーションを飛ばせる
				if( _lotteryAnime.GetCurrentLabel().Contains( ANIME_KEY_TITLE ) == true )
				{
					// A tap while the label contains scene_in_end jumps ahead to lottery_in.
					_lotteryAnime.Play( ANIME_KEY_LOTTERY_IN );
				}

		   
				// 抽選結果
				if( _lotteryAnime.GetCurrentLabel().Contains( _resultEndLabel ) == true )
				{
					// 抽選アニメ終了
					_lotteryAnime.Stop();
					// Taps finish the panel only once the label contains this draw's result end
					// key, such as result_end_02.
					FinishAnimation();
				}
			}
		}
		/// <summary>
		/// 抽選結果
		/// </summary>
		public void GoResultInAnimation()
		{
			StartCoroutine( "WaitOneFramePlay" );
		}

		private IEnumerator WaitOneFramePlay()
		{
			// Waits one frame, so Play for the result label runs on the next frame rather than
			// inside the Update call that detected lottery_in_end.
			yield return null;

			_lotteryAnime.Play( _resultInLabel );
		}

		
		
		/// <summary>
		/// 抽選アニメ終了
		/// </summary>
		public void FinishAnimation()
		{
			// 動画終了
			_isAnime = false;
			
			// The flag is stored in TempData before changing to Lottery_Top.
			SingletonMonoBehaviour<TempData>.instance.lotteryTempData.openRewardPopupFlag = true;

			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Lottery_Top );
		}
	}
}
