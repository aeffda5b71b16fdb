/*
 * Drives a live score gauge whose sprite and fill follow the score fraction, a tension value moved
 * by each note judgement and, in medley play outside encore and rehearsal, a second vertical gauge
 * with its own digits. StartInit caches sprites and sprite ids, InitEffect creates the flash and
 * fever players and InitMusicScore sets the tension bounds, all before gauge updates. Per note,
 * GradeChack and CalculateHakoyure move the counters, and Heal and HealHakoyure set new targets.
 * UpdateGauge eases the drawn values toward those targets and starts effects that UpdateAnime must
 * advance every frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>ゲージ
	/// </summary>
	public class ScoreGauge : GaugeFor2dt
	{
		/// <summary>フィーバー演出再生文字列
		/// </summary>
		private const string STR_FEVER_C = "fever_c";
		/// <summary>フィーバー演出再生文字列
		/// </summary>
		private const string STR_FEVER_B = "fever_b";
		/// <summary>フィーバー演出再生文字列
		/// </summary>
		private const string STR_FEVER_A = "fever_a";
		/// <summary>フィーバー演出再生文字列
		/// </summary>
		private const string STR_FEVER_S = "fever_s";
		
		/// <summary>スコアゲージ演出再生文字列
		/// </summary>
		private const string STR_SCORE_C = "score_c";
		/// <summary>スコアゲージ演出再生文字列
		/// </summary>
		private const string STR_SCORE_B = "score_b";
		/// <summary>スコアゲージ演出再生文字列
		/// </summary>
		private const string STR_SCORE_A = "score_a";
		/// <summary>スコアゲージ演出再生文字列
		/// </summary>
		private const string STR_SCORE_S = "score_s";
		
		/// <summary>スポットライトイメージ名(0 offset)数字を*.00の形で入れる
		/// </summary>
		private const string STR_SPOTLIGHT = "spotLight_{0:D2}";
		
		/// <summary>スコア画像名
		/// </summary>
		private const string STR_SCORE_IMAGENAME = "text_score_2";
		/// <summary>スコア増加時のキラキラゲージ
		/// </summary>
		private const string STR_ADD_SCORE_IMAGENAME = "gauge_score_05";
		/// <summary>はこゆれゲージの画像名
		/// </summary>
		private const string STR_HAKOYURE_IMAGENAME = "ev_300_gauge_tension_02";
		/// <summary>はこゆれゲージの背景画像名
		/// </summary>
		private const string STR_HAKOYURE_BG_IMAGENAME = "ev_300_gauge_tension_01";
		/// <summary>はこゆれゲージのアイコン画像名
		/// </summary>
		private const string STR_HAKOYURE_ICON_IMAGENAME = "ev_300_live_tension_01";
		/// <summary>はこゆれゲージのテキスト画像名
		/// </summary>
		private const string STR_HAKOYURE_TEXT_IMAGENAME = "ev_300_text_live_tension_01";
		/// <summary>はこゆれゲージのnumの・の画像名
		/// </summary>
		private const string STR_HAKOYURE_NUM_POINT_IMAGENAME = "ev_300_text_live_tension_03";
		/// <summary>はこゆれゲージのnumの+の画像名
		/// </summary>
		private const string STR_HAKOYURE_NUM_PLUS_IMAGENAME = "ev_300_text_live_tension_02";
		
		/// <summary>スコア演出ファイル名
		/// </summary>
		private const string STR_SCORE_FLASH_ANIME_NAME = "Anime/Live/Common/pf_fl_liv_scoreFlash_00";
		/// <summary>フィーバー演出ファイル名
		/// </summary>
		private const string STR_FEVER_ANIME_NAME = "Anime/Live/2D/pf_fl_liv_fever_00";
		
		/// <summary>ゲージレベルC
		/// </summary>
		private const float NUM_SCOREGAUGE_LEVEL_C = 0.60f;
		/// <summary>ゲージレベルB
		/// </summary>
		private const float NUM_SCOREGAUGE_LEVEL_B = 0.75f;
		/// <summary>ゲージレベルA
		/// </summary>
		private const float NUM_SCOREGAUGE_LEVEL_A = 0.90f;
		/// <summary>ゲージレベルS
		/// </summary>
		private const float NUM_SCOREGAUGE_LEVEL_S = 1.00f;
		
		/// <summary>ゲージスコアレベルC
		/// </summary>
		private const float NUM_SCORE_LEVEL_C = 0.50f;
		/// <summary>ゲージスコアレベルB
		/// </summary>
		private const float NUM_SCORE_LEVEL_B = 0.70f;
		/// <summary>ゲージスコアレベルA
		/// </summary>
		private const float NUM_SCORE_LEVEL_A = 0.85f;
		/// <summary>ゲージスコアレベルS
		/// </summary>
		private const float NUM_SCORE_LEVEL_S = 1.00f;
		
		/// <summary>キラキラアニメの再生時間
		/// </summary>
		private const float ANIME_TIME = 0.8f;
		/// <summary>はこゆれゲージの数値の変化のアニメーションの再生時間
		/// </summary>
		private const float HAKOYURE_NUMBER_ANIME_TIME = 0.25f;
		
		/// <summary>0(num offsetの代わりに不透明のシートを利用する)
		/// </summary>
		[SerializeField]
		protected string _offsetZeroNumName = string.Empty;
		/// <summary>ランク毎のゲージのSpriteId
		/// </summary>
		private int[] _gaugeSpriteId = new int[(int)GameDefine.eScoreRank.Rank_S + 1];
		/// <summary>ゲージ0%
		/// </summary>
		[SerializeField]
		protected string _lvNoneGaugeImageName = string.Empty;
		/// <summary>ゲージ50%
		/// </summary>
		[SerializeField]
		protected string _lvCGaugeImageName = string.Empty;
		/// <summary>ゲージ75%
		/// </summary>
		[SerializeField]
		protected string _lvBGaugeImageName = string.Empty;
		/// <summary>ゲージ90%
		/// </summary>
		[SerializeField]
		protected string _lvAGaugeImageName = string.Empty;
		/// <summary>ゲージ100%
		/// </summary>
		[SerializeField]
		protected string _lvSGaugeImageName = string.Empty;
		/// <summary>スコアイメージ
		/// </summary>
		[SerializeField]
		protected tk2dSprite _scoreImage = null;
		/// <summary>スコア増加時のゲージイメージ
		/// </summary>
		[SerializeField]
		protected tk2dClippedSprite _addGaugeImage = null;
		/// <summary>はこゆれゲージ
		/// </summary>
		[SerializeField]
		protected tk2dClippedSprite _hakoyureGaugeImage = null;
		/// <summary>はこゆれゲージ背景
		/// </summary>
		[SerializeField]
		protected tk2dSprite _hakoyureGaugeBgImage = null;
		/// <summary>はこゆれ時数値の変化のエフェクトのオフセット用
		/// </summary>
		[SerializeField]
		protected tk2dSprite[] _hakoyureNumImages = null;
		/// <summary>はこゆれゲージアイコン
		/// </summary>
		[SerializeField]
		protected tk2dSprite _hakoyureIcon = null;
		/// <summary>はこゆれゲージ親
		/// </summary>
		[SerializeField]
		protected GameObject _hakoyureParent = null;
		/// <summary>はこゆれ数値parentのテキスト画像
		/// </summary>
		[SerializeField]
		protected tk2dSprite _hakoyureText = null;
		/// <summary>はこゆれnum「・」
		/// </summary>
		[SerializeField]
		protected tk2dSprite _hakoyureNumPoint = null;
		/// <summary>はこゆれnum「+」
		/// </summary>
		[SerializeField]
		protected tk2dSprite _hakoyureNumPlus = null;
		/// <summary>ゲージ演出オブジェクト
		/// </summary>
		private MelvefenPlayer _gaugeEffect = null;
		/// <summary>フィーバー演出オブジェクト
		/// </summary>
		private MelvefenPlayer _feverEffect = null;
		/// <summary>現在のパラメータのゲージランク
		/// </summary>
		private GameDefine.eScoreRank _gaugeLv = GameDefine.eScoreRank.None;
		/// <summary>スコアゲージ演出
		/// </summary>
		private bool _playAnime = false;
		/// <summary>はこゆれゲージ演出
		/// </summary>
		private bool _hakoyurePlayAnime = false;
		/// <summary>アニメーション用カウント
		/// </summary>
		float _animeTimer = 0f;
		/// <summary>アニメーションの終了時の値
		/// </summary>
		int _animeFinishValue = 0;
		/// <summary>はこゆれ数値の変化演出用の時間
		/// </summary>
		float _hakoyureAnimeTimer = 0f;
		/// <summary>数値の変化するアニメーション用カーブ
		/// </summary>
		AnimationCurve _colorCurve = new AnimationCurve(new Keyframe(0,0f), new Keyframe(0.2f,1f), new Keyframe(0.8f,0f));
		/// <summary>はこゆれ数値の変化演出時の大きさ
		/// </summary>
		private Vector2 HAKOYURE_NUMBER_START_SCALE = new Vector2(1.6f, 1.6f);
		/// <summary>はこゆれ数値の大きさ
		/// </summary>
		private Vector2 HAKOYURE_NUMBER_FINISH_SCALE = new Vector2(1f, 1f);
		/// <summary>はこゆれ数値の変化するアニメーション用カーブ
		/// </summary>
		AnimationCurve _hakoyureNumberCurve = new AnimationCurve(new Keyframe(0,0f), new Keyframe(HAKOYURE_NUMBER_ANIME_TIME, 1f));
		/// <summary>アルファ値変更アニメーション用カーブ
		/// </summary>
		AnimationCurve _alphaHakoyureNumberCurve = new AnimationCurve(new Keyframe(0, 0.2f), new Keyframe(HAKOYURE_NUMBER_ANIME_TIME, 1f));
		/// <summary>ランク変化用スコアライン
		/// </summary>
		private int[] TENSION_SCORE = new int[]{ -2, -1, 0, 1, 2 };
		/// <summary>レベル
		/// </summary>
		public GameDefine.eScoreRank gaugeLv
		{
			// Rank chosen by the last normal-gauge UpdateGauge call; it starts as None.
			get
			{
				return _gaugeLv;
			}
		}
		/// <summary>ゲージアニメ再生中かの設定
		/// </summary>
		/// <value>true/false</value>
		public bool playAnime
		{
			// Setting false only stops UpdateAnime from advancing the sparkle; unlike
			// FinishAnimation it neither resets the timer nor moves the sparkle sprite off screen.
			set
			{
				_playAnime = value;
			}
		}
		/// <summary>はこゆれゲージアニメ再生中かの設定
		/// </summary>
		/// <value>true/false</value>
		public bool hakoyurePlayAnime
		{
			// Setting true without resetting _hakoyureAnimeTimer resumes the pop effect from
			// wherever the timer was left.
			set
			{
				_hakoyurePlayAnime = value;
			}
		}
		/// <summary>テンションパラメータ
		/// </summary>
		private int _tension = 0;
		/// <summary>テンションパラメータ
		/// </summary>
		public int tension
		{
			// After GradeChack this stays between _tensionMin and _tensionMax, both set by
			// InitMusicScore.
			get{return _tension;}
		}
		/// <summary>テンションパラメータ最大値
		/// </summary>
		private int _tensionMax = 0;
		/// <summary>テンションランクC境界値
		/// </summary>
		private int _tensionC;
		/// <summary>テンションランクSRank境界値
		/// </summary>
		private int _tensionSrank;
		/// <summary>テンションパラメータ最小値
		/// </summary>
		private int _tensionMin;
		/// <summary>現在のテンションランク
		/// </summary>
		private GameDefine.eScoreRank _tensionLv;
		/// <summary>現在のテンションランク
		/// </summary>
		public GameDefine.eScoreRank tensionLv
		{
			// Follows GradeChack's thresholds, so it can lag the raw tension value (for example it
			// stays S until tension falls to the C boundary).
			get{return _tensionLv;}
		}
		/// <summary>スコア追加演出の座標
		/// </summary>
		private Vector3 _addGaugePos = new Vector3();
		/// <summary>スコア追加位置の有効位置のトランスフォーム
		/// </summary>
		private Transform _addGaugeTransform = null;
		/// <summary>offsetZero画像のSpriteId
		/// </summary>
		private int _offsetZeroSpriteId = 0;
		/// <summary>はこゆれパラメータ
		/// </summary>
		private int _hakoyure = 0;
		/// <summary>はこゆれパラメータ
		/// </summary>
		public int hakoyure
		{
			// Raw accumulated value from CalculateHakoyure; that method keeps it from going below
			// 0.
			get{return _hakoyure;}
		}
		/// <summary>現在のはこゆれのランク
		/// </summary>
		private int _hakoyureLv = 0;
		/// <summary>現在のはこゆれのランク
		/// </summary>
		public int hakoyureLv
		{
			// Display level from CalculateHakoyure, kept between 0 and 999; UpdateNums shows it
			// directly.
			get{return _hakoyureLv;}
		}
		/// <summary>前回チェック時のはこゆれのランク
		/// </summary>
		private int _preHakoyureLv = 0;
		/// <summary>はこゆれ表示フラグ
		/// </summary>
		private bool _isHakoyure = false;
		/// <summary>次回ゲージに表示するパラメータ
		/// </summary>
		private int _nextHakoyureParam = 0;
		/// <summary>スムーズに動かすための値
		/// </summary>
		private float _drawHakoyureParam;
		/// <summary>はこゆれゲージの最大値
		/// </summary>
		private int _hakoyureMax = 0;
		/// <summary>アンコールの開始はこゆれ値
		/// </summary>
		private int _encoreHakoyureLv = 0;
		/// <summary>SPアンコールの開始はこゆれ値
		/// </summary>
		private int _specialEncoreHakoyureLv = 0;
		/// <summary>ランク毎のパラメータデータ
		/// </summary>
		private Dictionary<Note.eGradeLevel, MasterMedleyVibrationChange.MedleyVibrationChange> _hakoyureBase;
		/// <summary>もともとのプレイモード
		/// </summary>
		private LocalData.OptionData.eQualityType _playModeQuality;
		/// <summary>はこゆれ数値の変更する画像のTransform
		/// </summary>
		private Transform _hakoyureTransform = null;
	
		/// <summary>バイブレーション変動タイプ
		/// </summary>
		public enum eVibrationChangeType
		{
			/// <summary>スコア
			/// </summary>
			Score = 1,
			/// <summary>ランクS
			/// </summary>
			RankS,
			/// <summary>ランクA
			/// </summary>
			RankA,
			/// <summary>ランクB
			/// </summary>
			RankB,
			/// <summary>ランクC
			/// </summary>
			RankC,
		}
	
		/// <summary>バイブレーション増加減少タイプ
		/// </summary>
		public enum eVibrationIncreaseDecrease
		{
			/// <summary>プラス
			/// </summary>
			Plus = 1,
			/// <summary>マイナス
			/// </summary>
			Minus,
		}
	
		/// <summary>バイブレーションTapジャッジ
		/// </summary>
		public enum eVibrationTapJudge
		{
			/// <summary>パーフェクト
			/// </summary>
			Perfect = 1,
			/// <summary>グレート
			/// </summary>
			Great,
			/// <summary>ナイス
			/// </summary>
			Nice,
			/// <summary>バッド
			/// </summary>
			Bad,
			/// <summary>ミス
			/// </summary>
			Miss,
		}
		
		/// <summary>スタート時に呼ぶ初期化用
		/// </summary>
		public void StartInit()
		{
			// Must run before InitHakoyureParam or any UpdateGauge call, because it fills the
			// sprite-id tables and the sparkle position those methods rely on.
			SetTk2DCollection();
		}
		
		/// <summary>はこゆれゲージ値だけを初期化する
		/// </summary>
		/// <param name="param">現在のパラメータ値</param>
		/// <param name="max">パラメータ最大値</param>
		public void InitHakoyureParam( int param, int max )
		{
			// パラメータを再設定
			_hakoyureMax = max;
			// Drops the units digit so the gauge moves in steps of ten, e.g. 237 becomes 230
			// before conversion.
			int hakoyureParam = ( param / 10 ) * 10;
			// The drawn value starts at the rounded raw value, not the converted one. With param
			// 300, drawing starts at 300 while the target becomes 210, so later Update calls ease
			// the gauge down toward 210.
			_drawHakoyureParam = hakoyureParam;
			_nextHakoyureParam = ChangeHakoyureGaugeValue( hakoyureParam );
			// One immediate easing step and digit refresh; Update keeps calling UpdateGauge(true)
			// until the rounded drawn value reaches the target.
			UpdateGauge( true );
		}
		
		/// <summary>スタート時の初期化用
		/// </summary>
		protected virtual void SetTk2DCollection()
		{
			// はこゆれ関係の初期化
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// The second gauge is used only for medley play outside the encore step and outside
			// rehearsal. Otherwise _isHakoyure stays false and Update never drives that gauge.
			if( liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.medley
				&& liveTemp._medleyStep != GameDefine.eMedleyStep.Encore
				&& liveTemp._isRehearsal == false )
			{
				_hakoyureGaugeBgImage.gameObject.SetActive( true );
				_hakoyureParent.gameObject.SetActive( true );
				_hakoyureText.gameObject.SetActive( true );
				_isHakoyure = true;
				// Carries over the raw value and the level from the shared live data, so the gauge
				// continues from the previous medley step.
				_hakoyure = SingletonMonoBehaviour<TempData>.instance.liveTemp._hakoyureValue;
				_hakoyureLv = SingletonMonoBehaviour<TempData>.instance.liveTemp._hakoyure;
				// Setting the previous level equal to the current one keeps UpdateGauge from
				// treating the restored level as a fresh threshold crossing.
				_preHakoyureLv = _hakoyureLv;
				_hakoyureGaugeBgImage.SetSprite( SingletonMonoBehaviour<LiveController>.instance.liveUICollection, STR_HAKOYURE_BG_IMAGENAME );
				_hakoyureGaugeImage.SetSprite( SingletonMonoBehaviour<LiveController>.instance.liveUICollection, STR_HAKOYURE_IMAGENAME );
				_hakoyureIcon.SetSprite( SingletonMonoBehaviour<LiveController>.instance.liveUICollection, STR_HAKOYURE_ICON_IMAGENAME );
				_hakoyureText.SetSprite( SingletonMonoBehaviour<LiveController>.instance.liveUICollection, STR_HAKOYURE_TEXT_IMAGENAME );
				_hakoyureNumPoint.SetSprite( SingletonMonoBehaviour<LiveController>.instance.liveUICollection, STR_HAKOYURE_NUM_POINT_IMAGENAME );
				_hakoyureNumPlus.SetSprite( SingletonMonoBehaviour<LiveController>.instance.liveUICollection, STR_HAKOYURE_NUM_PLUS_IMAGENAME );
				// All second-gauge parts reuse the main gauge's sorting orders, so they draw in
				// the same layers as the score gauge.
				_hakoyureGaugeBgImage.SortingOrder = _gaugeBgImage.SortingOrder;
				_hakoyureGaugeImage.SortingOrder = _gaugeImage.SortingOrder;
				_hakoyureIcon.SortingOrder = _gaugeBgImage.SortingOrder;
				_hakoyureText.SortingOrder = _gaugeBgImage.SortingOrder;
				_hakoyureNumPoint.SortingOrder = _gaugeBgImage.SortingOrder;
				_hakoyureNumPlus.SortingOrder = _gaugeBgImage.SortingOrder;
				_hakoyureTransform = _hakoyureParent.transform;
				// アンコールの開始はこゆれLVを計算
				_encoreHakoyureLv = 0;
				_specialEncoreHakoyureLv = 0;
				if( SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData != null )
				{
					WorkMedleyUserData.MedleyUserData medleyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
					MasterMedleyVibrationRank.MedleyVibrationRank masterMedleyVibrationRank = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyVibrationRank.GetEncoreMedleyVibrationRank(
						( int )medleyUserData.eventId,
						( int )SingletonMonoBehaviour<LiveController>.instance.liveDetailData.GetDifficultyType() );
					if( masterMedleyVibrationRank != null )
					{
						// The master minimum is multiplied by 10 before UpdateGauge compares it
						// with _hakoyureLv.
						_encoreHakoyureLv = ( int )masterMedleyVibrationRank.vibrationMin * 10;
					}
					masterMedleyVibrationRank = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyVibrationRank.GetSpecialEncoreMedleyVibrationRank(
						( int )medleyUserData.eventId,
						( int )SingletonMonoBehaviour<LiveController>.instance.liveDetailData.GetDifficultyType() );
					if( masterMedleyVibrationRank != null )
					{
						_specialEncoreHakoyureLv = ( int )masterMedleyVibrationRank.vibrationMin * 10;
					}
					// Builds the per-grade change table that CalculateHakoyure reads. It is built
					// only when medley user data exists, so CalculateHakoyure cannot look anything
					// up without it.
					SetHakoyure( ( int )medleyUserData.eventId,
						( int )SingletonMonoBehaviour<LiveController>.instance.liveDetailData.GetDifficultyType() );
				}
				// numの初期化
				int max = _hakoyureNumImages.Length;
				// Every digit of the second gauge starts on the zero-offset sprite until
				// UpdateNums replaces it.
				for( int i = 0; i < max; i++ )
				{
					_hakoyureNumImages[i].SetSprite( SingletonMonoBehaviour<LiveController>.instance.liveUICollection, _offsetZeroNumName );
				}
			}
			_gaugeBgImage.SetSprite( SingletonMonoBehaviour<LiveController>.instance.liveUICollection, _gaugeBgName );
			_gaugeImage.SetSprite( SingletonMonoBehaviour<LiveController>.instance.liveUICollection, _normalGaugeName );
			// The sparkle overlay comes from the additive collection; it starts fully transparent
			// and parked off screen.
			_addGaugeImage.SetSprite( SingletonMonoBehaviour<LiveController>.instance.liveUIAddCollection, STR_ADD_SCORE_IMAGENAME );
			Color color = _addGaugeImage.color;
			color.a = 0f;
			_addGaugeImage.color = color;
			_addGaugeTransform = _addGaugeImage.gameObject.transform;
			// The authored position is saved before moving the sprite away; UpdateGauge restores
			// it when a sparkle starts and FinishAnimation parks it again.
			_addGaugePos = _addGaugeTransform.localPosition;
			_addGaugeTransform.localPosition = LiveDefine.outOfMonitor;
			_scoreImage.SetSprite( SingletonMonoBehaviour<LiveController>.instance.liveUICollection, STR_SCORE_IMAGENAME );
			// Sprite ids are stored by rank so UpdateGauge can switch the gauge sprite by id
			// without a name lookup. The array holds one slot per rank from None to Rank_S.
			_gaugeSpriteId[( int )GameDefine.eScoreRank.None] = _gaugeImage.GetSpriteIdByName( _lvNoneGaugeImageName );
			_gaugeSpriteId[( int )GameDefine.eScoreRank.Rank_C] = _gaugeImage.GetSpriteIdByName( _lvCGaugeImageName );
			_gaugeSpriteId[( int )GameDefine.eScoreRank.Rank_B] = _gaugeImage.GetSpriteIdByName( _lvBGaugeImageName );
			_gaugeSpriteId[( int )GameDefine.eScoreRank.Rank_A] = _gaugeImage.GetSpriteIdByName( _lvAGaugeImageName );
			_gaugeSpriteId[( int )GameDefine.eScoreRank.Rank_S] = _gaugeImage.GetSpriteIdByName( _lvSGaugeImageName );
			// numの初期化
			int maxI = _numImages.Length;
			// Every score digit starts on the zero-offset sprite, so the readout shows blanks
			// before the first update.
			for( int i = 0; i < maxI; i++ )
			{
				_numImages[i].SetSprite( SingletonMonoBehaviour<LiveController>.instance.liveUICollection, _offsetZeroNumName );
			}
			// NumImageのSpriteIdを取っておく
			for( int i = 0; i < 10; i++ )
			{
				// Sprite names are the configured prefix plus a digit 0 to 9. UpdateNums later
				// indexes this table with single digits.
				_normalNumSpriteId[i] = _numImages[0].GetSpriteIdByName( string.Format( "{0}{1}", _normalNumName, i ) );
			}
			// This id is the blank used by UpdateNums for leading zeros of the score.
			_offsetZeroSpriteId = _numImages[0].GetSpriteIdByName( _offsetZeroNumName );
		}

		/// <summary>初期化
		/// </summary>
		/// <param name="param">現在のパラメータ値</param>
		/// <param name="max">パラメータ最大値</param>
		public override void InitParam( int param, int max )
		{
			// Only forwards to the base; none of this class's second-gauge or tension state is
			// reset here.
			base.InitParam( param, max );
		}
		
		/// <summary>演出の初期化
		/// </summary>
		public void InitEffect()
		{
			// The score flash is always created. It is parented to this gauge and drawn one order
			// above the gauge image, and it stays inactive until UpdateGauge plays a rank clip on
			// it.
			GameObject scoreFlash = Instantiate( SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( "anime_fl_liv_scoreflash_00.unity3d",
				STR_SCORE_FLASH_ANIME_NAME, true ) ) as GameObject;
			_gaugeEffect = scoreFlash.GetComponent<MelvefenPlayer>();
			GameObjectUtility.SetTransformParent( _gaugeEffect.gameObject, this.transform );
			_gaugeEffect.sortOffset = _gaugeImage.SortingOrder + 1;
			_gaugeEffect.gameObject.SetActive( false );
			// The quality is cached here; UpdateGauge uses it to choose whether the sparkle
			// overlay runs, so InitEffect must run before the first UpdateGauge.
			_playModeQuality = SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality;
			// The fever player exists only in 2D quality with effects enabled; otherwise it stays
			// null and PlayFever returns without doing anything.
			if( _playModeQuality == LocalData.OptionData.eQualityType.Quality2D
				&& SingletonMonoBehaviour<LocalData>.instance.option.isEffect == true )
			{
				GameObject fever = Instantiate( SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( "anime_fl_liv_fever_00.unity3d",
						STR_FEVER_ANIME_NAME, true ) ) as GameObject;
				_feverEffect = fever.GetComponent<MelvefenPlayer>();
				// Fever is parented to the controller's lower-center anchor rather than to this
				// gauge and uses a fixed sort offset of 100.
				GameObjectUtility.SetTransformParent( _feverEffect.gameObject, SingletonMonoBehaviour<LiveController>.instance.lowerCenterAnchor.transform );
				_feverEffect.sortOffset = 100;
				_feverEffect.gameObject.SetActive( false );
			}
		}
		
		/// <summary>初期化
		/// </summary>
		public void InitMusicScore()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// Same medley test as SetTk2DCollection. In that mode the starting tension is clamped
			// and its rank set. In the other branch no clamp or rank adjustment is made beyond
			// Rank_C.
			if( liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.medley
				&& liveTemp._medleyStep != GameDefine.eMedleyStep.Encore
				&& liveTemp._isRehearsal == false )
			{
				// Starting tension is the stored percentage of the note count, e.g. 400 notes at
				// 50 gives (int)(400 * 0.5) = 200.
				_tension = ( int )( SingletonMonoBehaviour<LiveController>.instance.musicScore.notesCount * ( ( int )SingletonMonoBehaviour<TempData>.instance.liveTemp._tention / 100f ) );
				_tensionLv = GameDefine.eScoreRank.Rank_C;
				_tensionMax = SingletonMonoBehaviour<LiveController>.instance.musicScore.notesCount;
				// The C boundary is 75% of the note count, e.g. 400 notes gives 300. GradeChack
				// drops a falling rank to C at or below this value.
				_tensionC = (int)(SingletonMonoBehaviour<LiveController>.instance.musicScore.notesCount * NUM_SCOREGAUGE_LEVEL_B);
				_tensionSrank = SingletonMonoBehaviour<LiveController>.instance.musicScore.notesCount;
				// The floor is minus a quarter of the note count, because the 0.25 constant is
				// reused here, e.g. 400 notes gives -100.
				_tensionMin = -( int )( SingletonMonoBehaviour<LiveController>.instance.musicScore.notesCount * HAKOYURE_NUMBER_ANIME_TIME );
				// A starting value at or below the floor is pinned there and ranked None. One at
				// or above the note count is pinned to the maximum and ranked S.
				if( _tension <= _tensionMin )
				{
					_tension = _tensionMin;
					_tensionLv = GameDefine.eScoreRank.None;
				}
				else if( _tension >= _tensionSrank )
				{
					_tension = _tensionMax;
					_tensionLv = GameDefine.eScoreRank.Rank_S;
				}
			}
			else
			{
				// The product is divided by 100 in integer arithmetic before CeilToInt sees it,
				// e.g. 50 * 333 / 100 gives 166.
				_tension = Mathf.CeilToInt( ( int )SingletonMonoBehaviour<TempData>.instance.liveTemp._tention * SingletonMonoBehaviour<LiveController>.instance.musicScore.notesCount / 100 );
				_tensionLv = GameDefine.eScoreRank.Rank_C;
				_tensionMax = SingletonMonoBehaviour<LiveController>.instance.musicScore.notesCount;
				_tensionC = (int)(SingletonMonoBehaviour<LiveController>.instance.musicScore.notesCount * NUM_SCOREGAUGE_LEVEL_B);
				_tensionSrank = SingletonMonoBehaviour<LiveController>.instance.musicScore.notesCount;
				_tensionMin = -( int )( SingletonMonoBehaviour<LiveController>.instance.musicScore.notesCount * HAKOYURE_NUMBER_ANIME_TIME );
			}
		}
		
		/// <summary>ランクの判定
		/// </summary>
		/// <param name="level">Tapjudge結果</param>
		public void GradeChack( Note.eGradeLevel level )
		{
			// The grade's integer value indexes the table, so index 0 adds -2 and index 4 adds +2.
			// A grade outside 0 to 4 throws IndexOutOfRangeException.
			int value = TENSION_SCORE[( int )level];
			// テンションの増減
			_tension += value;
			// Clamps tension to the range InitMusicScore set, so the maximum equals the S boundary
			// and can reach rank S.
			if( _tension > _tensionMax )
			{
				_tension = _tensionMax;
			}
			else if( _tension < _tensionMin )
			{
				_tension = _tensionMin;
			}
			// ランクの判定
			if( value < 0 )
			{
				if( _tension <= _tensionMin )
				{
					_tensionLv = GameDefine.eScoreRank.None;
				}
				else if( _tension <= _tensionC )
				{
					_tensionLv = GameDefine.eScoreRank.Rank_C;
				}
			}
			else
			{
				if( _tension >= _tensionSrank )
				{
					_tensionLv = GameDefine.eScoreRank.Rank_S;
				}
				else if( _tension >= 0 )
				{
					_tensionLv = GameDefine.eScoreRank.Rank_C;
				}
			}
		}
		
		/// <summary>はこゆれ計算用データ設定
		/// </summary>
		/// <param name="eventId">イベントId</param>
		/// <param name="difficulty">難易度</param>
		public void SetHakoyure( int eventId, int difficulty )
		{
			// Rebuilds the table on each call, so earlier entries are discarded.
			_hakoyureBase = new Dictionary< Note.eGradeLevel, MasterMedleyVibrationChange.MedleyVibrationChange >();
			List<MasterMedleyVibrationChange.MedleyVibrationChange> list = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyVibrationChange.GetListWithEventIdAndDifficultyTypeOrderByIdAsc( eventId, difficulty );
			// Rows come ordered by id. A second row with the same tap judgement makes
			// Dictionary.Add throw, and rows with unknown judgements are skipped.
			for( int i = 0, max = list.Count; i < max; i++ )
			{
				switch( ( eVibrationTapJudge )(int)list[i].tapJudge )
				{
					case eVibrationTapJudge.Perfect:
						_hakoyureBase.Add( Note.eGradeLevel.Perfect, list[i] );
						break;
					case eVibrationTapJudge.Great:
						_hakoyureBase.Add( Note.eGradeLevel.Great, list[i] );
						break;
					case eVibrationTapJudge.Nice:
						_hakoyureBase.Add( Note.eGradeLevel.Nice, list[i] );
						break;
					case eVibrationTapJudge.Bad:
						_hakoyureBase.Add( Note.eGradeLevel.Bad, list[i] );
						break;
					case eVibrationTapJudge.Miss:
						_hakoyureBase.Add( Note.eGradeLevel.Miss, list[i] );
						break;
				}
			}
		}
		
		/// <summary>はこゆれ計算
		/// </summary>
		/// <param name="level">Tapjudge結果</param>
		/// <param name="addScore">加算するスコア</param>
		public void CalculateHakoyure( Note.eGradeLevel level, int addScore )
		{
			// 現在のパラメータ取得
			MasterMedleyVibrationChange.MedleyVibrationChange masterMedleyVibrationChange = _hakoyureBase[level];
			// The indexer above throws KeyNotFoundException for a grade that SetHakoyure did not
			// load. For the rank change types, the per-note amount is the floored S-rank score
			// times that rank's border, divided as integers by the medley note count. The Score
			// type, or any unknown type, uses the added score instead.
			int vibrationValue = 0;
			switch( ( eVibrationChangeType )(int)masterMedleyVibrationChange.changeType )
			{
				case eVibrationChangeType.RankS:
					vibrationValue = Mathf.FloorToInt( SingletonMonoBehaviour<TempData>.instance.liveTemp._medleySRankScore * LiveDefine.LIVE_SCORE_BORDER[( int )GameDefine.eScoreRank.Rank_S] );
					vibrationValue /= SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyTotalNotes;
					break;
				case eVibrationChangeType.RankA:
					vibrationValue = Mathf.FloorToInt( SingletonMonoBehaviour<TempData>.instance.liveTemp._medleySRankScore * LiveDefine.LIVE_SCORE_BORDER[( int )GameDefine.eScoreRank.Rank_A] );
					vibrationValue /= SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyTotalNotes;
					break;
				case eVibrationChangeType.RankB:
					vibrationValue = Mathf.FloorToInt( SingletonMonoBehaviour<TempData>.instance.liveTemp._medleySRankScore * LiveDefine.LIVE_SCORE_BORDER[( int )GameDefine.eScoreRank.Rank_B] );
					vibrationValue /= SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyTotalNotes;
					break;
				case eVibrationChangeType.RankC:
					vibrationValue = Mathf.FloorToInt( SingletonMonoBehaviour<TempData>.instance.liveTemp._medleySRankScore * LiveDefine.LIVE_SCORE_BORDER[( int )GameDefine.eScoreRank.Rank_C] );
					vibrationValue /= SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyTotalNotes;
					break;
				case eVibrationChangeType.Score:
				default:
					vibrationValue = addScore;
					break;
			}
			// Minus rows negate the amount before it is multiplied by the row's change value, so
			// the change value scales both directions.
			if( ( eVibrationIncreaseDecrease )(int)masterMedleyVibrationChange.increaseDecrease == eVibrationIncreaseDecrease.Minus )
			{
				vibrationValue = vibrationValue * -1;
			}
			vibrationValue *= masterMedleyVibrationChange.changeValue;
			_hakoyure += vibrationValue;
			// The raw value never drops below 0; UpdateGauge's threshold checks rely on levels
			// only rising from a non-negative previous value.
			if( _hakoyure < 0 )
			{
				_hakoyure = 0;
			}
			// The old level is kept so UpdateGauge can detect a crossing of an encore threshold or
			// of 240 between two calls.
			_preHakoyureLv = _hakoyureLv;
			// The level is the raw value divided by one 240th of the medley maximum, using integer
			// division twice. With a maximum of 24000 the divisor is 100, so 12345 gives level
			// 123. A maximum below 240 makes the divisor 0 and throws DivideByZeroException.
			_hakoyureLv = _hakoyure / ( SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyMaxHakoyure / 240 );
			if( _hakoyureLv < 0 )
			{
				_hakoyureLv = 0;
			}
			else if( _hakoyureLv > 999 )
			{
				_hakoyure = _hakoyure - vibrationValue;
				_hakoyureLv = 999;
			}
		}
		
		/// <summary>アニメーションの更新
		/// </summary>
		public void UpdateAnime()
		{
			// The sparkle curve fades in to full alpha by 0.2 s and back to 0 by 0.8 s. After
			// ANIME_TIME it is parked off screen by FinishAnimation.
			if( _playAnime == true )
			{
				_animeTimer += Time.deltaTime;
				if( _animeTimer > ANIME_TIME )
				{
					FinishAnimation();
				}
				else
				{
					Color color = _addGaugeImage.color;
					color.a = 1.0f * _colorCurve.Evaluate( _animeTimer );
					_addGaugeImage.color = color;
				}
			}
			// The pop effect shrinks the number group from 1.6 to 1.0 scale and raises alpha from
			// 0.2 to 1 over 0.25 s. The color is read from the first digit so its RGB is
			// preserved.
			if( _hakoyurePlayAnime == true )
			{
				_hakoyureAnimeTimer += Time.deltaTime;
				if( _hakoyureAnimeTimer > HAKOYURE_NUMBER_ANIME_TIME )
				{
					FinishHakoyureAnimation();
				}
				else
				{
					// Assigning a Vector2 to localScale sets z to 0 through Unity's implicit
					// Vector3 conversion.
					_hakoyureTransform.localScale = Vector2.Lerp( HAKOYURE_NUMBER_START_SCALE, HAKOYURE_NUMBER_FINISH_SCALE, _hakoyureNumberCurve.Evaluate( _hakoyureAnimeTimer ) );
					Color color = _hakoyureNumImages[0].color;
					color.a = 1.0f * _alphaHakoyureNumberCurve.Evaluate( _hakoyureAnimeTimer );
					SetHakoyureColor( color );
				}
			}
		}
		
		/// <summary>更新
		/// </summary>
		public override void Update()
		{
			// The target is compared with the drawn value rounded to the nearest integer, so
			// easing on the second gauge stops once it is within half a unit of the target.
			if( _isHakoyure == true
				&& _nextHakoyureParam != ( int )( _drawHakoyureParam + 0.5f ) )
			{
				UpdateGauge( true );
			}
			base.Update();
		}
		
		/// <summary>ゲージ回復
		/// </summary>
		/// <param name="heal">回復する量</param>
		public override void Heal( int heal )
		{
			// No clamp is applied to the target here; UpdateGauge limits only the drawn clip to 1
			// and takes a single easing step toward the new value.
			_nextParam += heal;
			UpdateGauge();
		}
		
		/// <summary>はこゆれゲージ回復
		/// </summary>
		public void HealHakoyure()
		{
			// The gauge target follows the current level rounded down to tens, then converted,
			// e.g. level 356 becomes 350 and then 224. Update eases the drawn value the rest of
			// the way.
			int hakoyureParam = ( _hakoyureLv / 10 ) * 10;
			_nextHakoyureParam = ChangeHakoyureGaugeValue( hakoyureParam );
			UpdateGauge( true );
		}
		
		/// <summary>フィーバー演出再生
		/// </summary>
		/// <param name="level">フィーバー演出のランク</param>
		private void PlayFever( GameDefine.eScoreRank level = GameDefine.eScoreRank.None )
		{
			// Without a fever player (non-2D quality or effects off) nothing happens. The default
			// None hides the fever object instead of playing a clip.
			if( _feverEffect == null )
			{
				return;
			}
			if( _playModeQuality == LocalData.OptionData.eQualityType.Quality2D )
			{
				switch( level )
				{
					case GameDefine.eScoreRank.Rank_C:
						_feverEffect.Play( STR_FEVER_C );
						break;
					case GameDefine.eScoreRank.Rank_B:
						_feverEffect.Play( STR_FEVER_B );
						break;
					case GameDefine.eScoreRank.Rank_A:
						_feverEffect.Play( STR_FEVER_A );
						break;
					case GameDefine.eScoreRank.Rank_S:
						_feverEffect.Play( STR_FEVER_S );
						break;
					default:
						_feverEffect.gameObject.SetActive( false );
						break;
				}
			}
		}
		
		/// <summary>ゲージ
		/// </summary>
		protected override void UpdateGauge( bool isHakoyure = false )
		{
			// ゲージの計算
			float scale = 0f;
			if( isHakoyure )
			{
				// はこゆれゲージの計算
				_drawHakoyureParam = _drawHakoyureParam + ( _nextHakoyureParam - _drawHakoyureParam ) * _animationSpeed;
				if( _drawHakoyureParam > 0 )
				{
					scale = _drawHakoyureParam / _hakoyureMax;
				}
				float fClipScale = scale;
				if( fClipScale > 1 )
				{// クリップの描画が1を超えてはいけない
					fClipScale = 1f;
				}
				Rect clipRect = _hakoyureGaugeImage.ClipRect;
				// The second gauge fills by clip height, so it grows vertically. Its clip is
				// capped at 1 even when the drawn value exceeds _hakoyureMax.
				clipRect.height = fClipScale;
				_hakoyureGaugeImage.ClipRect = clipRect;
				// ゲージのエフェクト
				if( _hakoyurePlayAnime == false
					&& ( ( _preHakoyureLv < _encoreHakoyureLv && _hakoyureLv >= _encoreHakoyureLv )
						|| ( _preHakoyureLv < _specialEncoreHakoyureLv && _hakoyureLv >= _specialEncoreHakoyureLv )
						|| ( _preHakoyureLv < 240 && _hakoyureLv >= 240 ) ) )
				{
					_preHakoyureLv = _hakoyureLv;
					_hakoyurePlayAnime = true;
					_hakoyureAnimeTimer = 0f;
				}
			}
			else
			{
				// 通常ゲージの計算
				_drawParam = _drawParam + ( _nextParam - _drawParam ) * _animationSpeed;
				if( _drawParam > 0 )
				{
					scale = _drawParam / _paramMax;
				}
				float fClipScale = scale;
				if( fClipScale > 1 )
				{// クリップの描画が1を超えてはいけない
					fClipScale = 1f;
				}
				if( _gaugeImage != null )
				{
					// ゲージの状態変化
					Rect clipRect = _gaugeImage.ClipRect;
					
					// Score fractions and image fills use different break points. A score fraction
					// of 0.5, 0.7, 0.85 and 1.0 maps to a fill of 0.6, 0.75, 0.9 and 1.0, so each
					// rank band is stretched or squeezed linearly onto its image band.
					float cmpImageScale = NUM_SCOREGAUGE_LEVEL_C;
					float cmpScale = NUM_SCORE_LEVEL_C;
					float nextScale = NUM_SCORE_LEVEL_B;
					float nextImageScale = NUM_SCOREGAUGE_LEVEL_B;
					if( scale < NUM_SCORE_LEVEL_C )
					{// レベル0
						// Falling below C swaps in the empty-rank sprite and hides fever, but
						// plays no score flash.
						if( _gaugeLv != GameDefine.eScoreRank.None )
						{
							_gaugeImage.SetSprite( _gaugeSpriteId[( int )GameDefine.eScoreRank.None] );
							PlayFever();
						}
						_gaugeLv = GameDefine.eScoreRank.None;
						cmpImageScale = 0f;
						cmpScale = 0f;
						nextScale = NUM_SCORE_LEVEL_C;
						nextImageScale = NUM_SCOREGAUGE_LEVEL_C;
					}
					else if( scale < NUM_SCORE_LEVEL_B )
					{// レベル1
						// Effects fire on any change into this rank, rising or falling. Each band
						// needs _gaugeEffect from InitEffect, or Play throws
						// NullReferenceException.
						if( _gaugeLv != GameDefine.eScoreRank.Rank_C )
						{
							_gaugeImage.SetSprite( _gaugeSpriteId[( int )GameDefine.eScoreRank.Rank_C] );
							_gaugeEffect.Play( STR_SCORE_C );
							PlayFever( GameDefine.eScoreRank.Rank_C );
						}
						_gaugeLv = GameDefine.eScoreRank.Rank_C;
						cmpImageScale = NUM_SCOREGAUGE_LEVEL_C;
						cmpScale = NUM_SCORE_LEVEL_C;
						nextScale = NUM_SCORE_LEVEL_B;
						nextImageScale = NUM_SCOREGAUGE_LEVEL_B;
					}
					else if( scale < NUM_SCORE_LEVEL_A )
					{// レベル2
						if( _gaugeLv != GameDefine.eScoreRank.Rank_B )
						{
							_gaugeImage.SetSprite( _gaugeSpriteId[( int )GameDefine.eScoreRank.Rank_B] );
							_gaugeEffect.Play( STR_SCORE_B );
							PlayFever( GameDefine.eScoreRank.Rank_B );
						}
						_gaugeLv = GameDefine.eScoreRank.Rank_B;
						cmpImageScale = NUM_SCOREGAUGE_LEVEL_B;
						cmpScale = NUM_SCORE_LEVEL_B;
						nextScale = NUM_SCORE_LEVEL_A;
						nextImageScale = NUM_SCOREGAUGE_LEVEL_A;
					}
					else if( scale < 1f )
					{// レベル3
						if( _gaugeLv != GameDefine.eScoreRank.Rank_A )
						{
							_gaugeImage.SetSprite( _gaugeSpriteId[( int )GameDefine.eScoreRank.Rank_A] );
							_gaugeEffect.Play( STR_SCORE_A );
							PlayFever( GameDefine.eScoreRank.Rank_A );
						}
						_gaugeLv = GameDefine.eScoreRank.Rank_A;
						cmpImageScale = NUM_SCOREGAUGE_LEVEL_A;
						cmpScale = NUM_SCORE_LEVEL_A;
						nextScale = NUM_SCORE_LEVEL_S;
						nextImageScale = NUM_SCOREGAUGE_LEVEL_S;
					}
					else
					{// レベル4
						if( _gaugeLv != GameDefine.eScoreRank.Rank_S )
						{
							_gaugeImage.SetSprite( _gaugeSpriteId[( int )GameDefine.eScoreRank.Rank_S] );
							_gaugeEffect.Play( STR_SCORE_S );
							PlayFever( GameDefine.eScoreRank.Rank_S );
						}
						_gaugeLv = GameDefine.eScoreRank.Rank_S;
						// At S the image is shown full, whatever amount the score exceeds the
						// maximum.
						fClipScale = 1f;
					}
					// ゲージ画像更新
					// ゲージ満たし処理
					if( _gaugeLv != GameDefine.eScoreRank.Rank_S )
					{
						// Worked example: a fraction of 0.6 falls in band C, giving a fill of 0.6
						// + (0.6 - 0.5) / (0.7 - 0.5) * (0.75 - 0.6) = 0.675. Below C the fill is
						// the fraction times 1.2.
						fClipScale = cmpImageScale + (fClipScale - cmpScale) / (nextScale - cmpScale) * (nextImageScale - cmpImageScale);
					}
					
					clipRect.width = fClipScale;
					_gaugeImage.ClipRect = clipRect;
					// The sparkle overlay runs only outside 2D quality. There it copies the gauge
					// clip and restarts whenever the target differs from the one its last sparkle
					// used.
					if( _playModeQuality != LocalData.OptionData.eQualityType.Quality2D )
					{
						_addGaugeImage.ClipRect = clipRect;
						// 演出を一時再生
						if( _animeFinishValue != _nextParam )
						{
							_animeFinishValue = _nextParam;
							_playAnime = true;
							_animeTimer = 0f;
							_addGaugeTransform.localPosition = _addGaugePos;
						}
					}
				}
			}
			// The digits are refreshed even when _gaugeImage is missing, using the unclamped
			// scale.
			UpdateNums( scale, isHakoyure );
		}
		
		/// <summary>NumberImageの更新
		/// </summary>
		/// <param name="scale">ゲージスケール</param>
		/// <param name="isHakoyure">はこゆれゲージの表示かのフラグ</param>
		protected override void UpdateNums( float scale, bool isHakoyure = false )
		{
			// The normal readout shows the drawn value rounded to the nearest integer. The second
			// readout shows _hakoyureLv directly, so its digits jump while its gauge eases.
			tk2dSprite[] numImages = null;
			int param = 0;
			// イメージを取得
			if( isHakoyure )
			{
				numImages = _hakoyureNumImages;
				if( numImages.Length == 0 )
				{
					return;
				}
				param = _hakoyureLv;
			}
			else
			{
				numImages = _numImages;
				if( numImages.Length == 0 )
				{
					return;
				}
				param = ( int )( _drawParam + 0.5f );
			}
			int valueCount = 0;
			int zeroCount = 1;
			int scaleCount = numImages.Length;
			// Index 0 is the units digit and the last image holds the highest place. For 3 images
			// the top divisor is 100.
			for( int i = 1; i < scaleCount; i++ )
			{
				zeroCount *= 10;
			}
			// Worked example with 3 images and 47: the digits become 0, 4 and 7 from the top, and
			// valueCount ends at 1, the highest non-zero place. A value beyond the digit count
			// saturates: 1234 gives 9, then 9 from 334, then 9 from 244, so it shows 999.
			for( int i = scaleCount - 1; i >= 0; i-- )
			{
				_counts[i] = param / zeroCount;
				if( _counts[i] >= 10 )
				{// 数値が10はありえないが一応
					_counts[i] = 9;
				}
				param -= zeroCount * _counts[i];
				zeroCount /= 10;
				if( _counts[i] != 0 )
				{
					if( valueCount < i )
					{
						valueCount = i;
					}
				}
			}
			// UI更新
			for( int i = 0; i < numImages.Length; i++ )
			{
				// Only the score readout blanks places above the highest non-zero digit. The
				// second readout always shows leading zeros. A value of 0 still shows the units
				// digit.
				if( i > valueCount
					&& isHakoyure == false )
				{
					numImages[i].SetSprite( _offsetZeroSpriteId );
				}
				else
				{
					numImages[i].SetSprite( _normalNumSpriteId[_counts[i]] );
				}
			}
		}
		
		/// <summary>はこゆれ値から表示する画像制御値への変換
		/// </summary>
		/// <returns>表示すべき値</returns>
		/// <param name="nextHakoyureValue">Next hakoyure value.</param>
		private int ChangeHakoyureGaugeValue( int nextHakoyureValue )
		{
			// The display value is linear up to 210, gains 10 per full 100 above 210, and is
			// capped at 240 from 500 upward. For example 350 gives 210 + 10 * (140 / 100) = 220,
			// and 499 gives 230.
			if( nextHakoyureValue <= 210 )
			{
				return nextHakoyureValue;
			}
			else if( nextHakoyureValue >= 500 )
			{
				return 240;
			}
			int bonusValue = 0;
			nextHakoyureValue -= 210;
			bonusValue = 10 * ( nextHakoyureValue / 100 );
			return ( 210 + bonusValue );
		}
		
		/// <summary>アニメーションの終了
		/// </summary>
		private void FinishAnimation()
		{
			// Ends the sparkle by parking its sprite off screen. Its alpha stays at the last curve
			// value until the next sparkle starts.
			_playAnime = false;
			_animeTimer = 0f;
			_addGaugeTransform.localPosition = LiveDefine.outOfMonitor;
		}
		
		/// <summary>はこゆれ数値の変化演出の終了
		/// </summary>
		private void FinishHakoyureAnimation()
		{
			// Restores the number group to full scale and opaque alpha. Digit images are updated
			// from index 0 up to the first inactive one.
			_hakoyurePlayAnime = false;
			_hakoyureAnimeTimer = 0f;
			_hakoyureTransform.localScale = HAKOYURE_NUMBER_FINISH_SCALE;
			Color color = _hakoyureNumImages[0].color;
			color.a = 1f;
			_hakoyureNumPoint.color = color;
			_hakoyureNumPlus.color = color;
			int max = _hakoyureNumImages.Length;
			for( int i = 0; i < max; i++ )
			{
				if( _hakoyureNumImages[i].gameObject.activeSelf )
				{
					_hakoyureNumImages[i].color = color;
				}
				else
				{
					break;
				}
			}
		}
		
		/// <summary>現在のはこゆれゲージの数値の色設定
		/// </summary>
		/// <param name="color">設定する色</param>
		private void SetHakoyureColor( Color color )
		{
			// The point and plus images and the first digit always get the color. Further digits
			// get it only while they are active, and the loop stops at the first inactive one, so
			// digits after a gap keep their old color.
			_hakoyureNumImages[0].color = color;
			_hakoyureNumPoint.color = color;
			_hakoyureNumPlus.color = color;
			int max = _hakoyureNumImages.Length;
			for( int i = 0; i < max; i++ )
			{
				if( _hakoyureNumImages[i].gameObject.activeSelf )
				{
					_hakoyureNumImages[i].color = color;
				}
				else
				{
					break;
				}
			}
		}
	}
}
