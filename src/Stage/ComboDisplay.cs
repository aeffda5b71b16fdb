/*
 * Shows a combo counter that is moved off-screen below two combos and otherwise placed at a fixed
 * position, with the count split into one sprite per digit. StartInit must run first with a sprite
 * collection, because it caches the transforms, bounds and digit sprite IDs that UpdateNums reads.
 * Appear sets visibility and refreshes the digits, which also restarts the animation timer in the
 * standard option. UpdateAnime, called each frame, scales and fades the display along the curves
 * and hands off to FinishAnimation, which restores full scale and opacity. In the non-standard
 * option the whole display is shrunk to 0.7 and never animates.
 */
namespace Stage
{
	using UnityEngine;

	/// <summary>
	/// コンボ数表示クラス
	/// </summary>
	public class ComboDisplay : MonoBehaviour
	{
		#region 定数

		private const string STR_COMBO_IMAGENAME = "text_num_03";
		/// <summary>
		/// Joins the _numSprite prefix with a digit 0–9 to build each digit sprite's name.
		/// </summary>
		private const string STR_NUM_IMAGENAME = "{0}{1}";

		/// <summary>
		/// The last BOUNCE_TIME of ANIME_TIME is the bounce, so the shrink-and-fade phase lasts
		/// 0.2s.
		/// </summary>
		private const float ANIME_TIME = 0.3f;				// アニメーションが終了するまでの時間
		private const float BOUNCE_TIME = 0.1f;				// バウンドするまでの時間

		private const float ROUND_NUMBER_ANIME_TIME = 0.25f;// 切り がいい数値のアニメーション終了までの時間

		/// <summary>
		/// Combos that are multiples of this value, such as 100 or 200, get the larger, slower
		/// round-number animation instead.
		/// </summary>
		private const int ROUND_NUMBER_VALUE = 100;			// 切り がいい数値

		/// <summary> コンボ文字小サイズ時の大きさ </summary>
		private const float COMBO_SMALL_SCALE = 0.7f;

		#endregion

		#region 変数

		[SerializeField]
		private tk2dSprite _comboImage;						// コンボ文字のイメージ
		[SerializeField]
		private tk2dSprite[] _numImages;					// コンボ数表示用の画像

		[SerializeField]
		private string _numSprite;

		private bool _playAnime = false;					// アニメーション中かどうか
		private bool _isRoundNumber = false;				// 切りのいい数値ならtrue
		private float _animeTimer = 0f;						// アニメーションの経過時間

		/// <summary>
		/// Starts true so that Awake's Enable(false) gets past the early-return check and really
		/// moves the display off-screen.
		/// </summary>
		private bool _show = true;							// 表示フラグ
		/// <summary>
		/// Local position used while shown; while hidden the display sits at
		/// LiveDefine.outOfMonitor instead.
		/// </summary>
		private Vector3 _pos3d = new Vector3(360f, 496f);

		private Transform _selfTransform;					// 自分のTransform
		private Transform[] _numImagesTransform;			// _numImagesのTransformを格納
		private Bounds[] _numImageBounds;					// _numImagesのBoundを格納
		/// <summary>
		/// Index 0 holds the ones digit and higher indices hold higher digits.
		/// </summary>
		private int[] _nums;								// 表示数値をばらした個々の数値を格納する
		private int[] _numSpriteId = new int[10];			// 文字画像ID格納用
		private GameObject[] _numGameObjects;				// _numImagesのGameObjectを格納する

		#endregion

		#region アニメーション変数
		/// <summary> 開始時の大きさ </summary>
		private readonly Vector2 START_SCALE = new Vector2( 1.2f, 1.2f );
		/// <summary> バウンドする時の大きさ </summary>
		private readonly Vector2 BOUNCE_SCALE = new Vector2( 0.95f, 0.95f );
		/// <summary> 終了時の大きさ </summary>
		private readonly Vector2 FINISH_SCALE = new Vector2( 1f, 1f );

		/// <summary> 切りが良い開始時の大きさ </summary>
		private Vector2 ROUND_NUMBER_START_SCALE = new Vector2( 2.0f, 2.0f );
		/// <summary> 切りが良い終了時の大きさ </summary>
		private Vector2 ROUND_NUMBER_FINISH_SCALE = new Vector2( 1f, 1f );

		/// <summary>
		/// Ease-in from 0 to 1 over 0.2s; for example, at one third of the phase the scale has
		/// moved only 9% of the way from 1.2 toward 1.
		/// </summary>
		private AnimationCurve _comboCurve = new AnimationCurve(
				new Keyframe( 0, 0 ),
				new Keyframe( ( ANIME_TIME - BOUNCE_TIME ) / 3f, 0.09f ),
				new Keyframe( ( ANIME_TIME - BOUNCE_TIME ) / 1.5f, 0.36f ),
				new Keyframe( ANIME_TIME - BOUNCE_TIME, 1.0f ) );
		/// <summary>
		/// Rises to 1 halfway through the bounce and back to 0, so the scale dips to 0.95 and
		/// returns to 1.
		/// </summary>
		private AnimationCurve _comboBounceCurve = new AnimationCurve(
				new Keyframe( 0, 0 ),
				new Keyframe( BOUNCE_TIME / 2, 1.0f ),
				new Keyframe( BOUNCE_TIME, 0 ) );
		private AnimationCurve _alphaCurve = new AnimationCurve(
				new Keyframe( 0, 0.75f ),
				new Keyframe( ANIME_TIME - BOUNCE_TIME, 1.0f ) );
		private AnimationCurve _comboRoundNumberCurve = new AnimationCurve(
				new Keyframe( 0, 0 ),
				new Keyframe( ROUND_NUMBER_ANIME_TIME, 1 ) );
		private AnimationCurve _alphaRoundNumberCurve = new AnimationCurve(
				new Keyframe( 0, 0.2f ),
				new Keyframe( ROUND_NUMBER_ANIME_TIME, 1.0f ) );

		#endregion

		#region プロパティ

		/// <summary>
		/// Setting this to true resumes without resetting the timer, and setting it to false
		/// freezes the current scale and alpha.
		/// </summary>
		public bool playAnime
		{
			set { this._playAnime = value; }
		}

		#endregion

		#region メソッド
		#region MonoBehaviour
		/// <summary>
		/// 起動
		/// </summary>
		void Awake()
		{
			this.Enable( false );
		}

		#endregion

		/// <summary>
		/// スタート時に実行
		/// </summary>
		public void StartInit( tk2dSpriteCollectionData collection )
		{
			// The collection is applied first because the bounds and sprite-ID lookups below read
			// from the sprites set here.
			this.SetTk2DCollection( collection );

			int imageCount = this._numImages.Length;
			this._selfTransform   = this.gameObject.transform;
			this._nums            = new int[ imageCount ];
			this._numImageBounds  = new Bounds[ imageCount ];
			this._numImagesTransform = new Transform[ imageCount ];
			this._numGameObjects  = new GameObject[ imageCount ];
			for( int count = 0; count < imageCount; ++count )
			{
				// Bounds come from the "0" sprite, and only the first image's width is used later
				// for layout.
				this._numImageBounds[ count ] = this._numImages[ count ].GetBounds();
				this._numImagesTransform[ count ] = this._numImages[ count ].transform;
				this._numGameObjects[ count ]  = this._numImages[ count ].gameObject;
			}

			for( int id = 0; id < 10; id++ )
			{
				// Indexed by digit value, so UpdateNums maps a digit straight to its sprite ID.
				_numSpriteId[id] = this._numImages[0].GetSpriteIdByName( string.Format( STR_NUM_IMAGENAME, _numSprite, id ) );
			}

			// スタンダード以外は表示を小さくする
			if( !SingletonMonoBehaviour<LocalData>.instance.option.isComboNormal ) {
				// This shrink survives because the animations, which overwrite localScale with
				// absolute values, run only in the standard option.
				Vector3 scale = _selfTransform.localScale;
				scale.x *= COMBO_SMALL_SCALE;
				scale.y *= COMBO_SMALL_SCALE;
				_selfTransform.localScale = scale;
			}

		}

		protected virtual void SetTk2DCollection( tk2dSpriteCollectionData collection )
		{
			this._comboImage.SetSprite( collection, STR_COMBO_IMAGENAME );
			int imageCount = this._numImages.Length;
			for( int count = 0; count < imageCount; ++count )
			{
				this._numImages[ count ].SetSprite( collection, string.Format( STR_NUM_IMAGENAME, _numSprite, 0 ) );
			}
		}

		/// <summary>
		/// コンボ表示を表示するかどうかのフラグを設定する
		/// </summary>
		/// <param name="enable">表示していたらtrue</param>
		private void Enable( bool enable )
		{
			// Repeated calls with the same value do nothing, so Appear can call this on every
			// update.
			if( this._show == enable )
			{
				return;
			}
			this._show = enable;
			if( this._show )
			{
				// Before StartInit caches the transform, as when Awake calls this, the transform
				// is read from the GameObject.
				if( this._selfTransform == null ) {
					this.gameObject.transform.localPosition = this._pos3d;
				} else {
					this._selfTransform.localPosition = this._pos3d;
				}
			}
			else
			{
				if( this._selfTransform == null ) {
					this.gameObject.transform.localPosition = LiveDefine.outOfMonitor;
				} else {
					this._selfTransform.localPosition = LiveDefine.outOfMonitor;
				}
			}
		}

		/// <summary>
		/// 表示の更新
		/// </summary>
		/// <param name="combo">総コンボ数</param>
		public void Appear( int combo )
		{
			// A combo of 0 or 1 hides the display and leaves the digits unchanged.
			if( combo < 2 )
			{
				this.Enable( false );
				return;
			}

			this.Enable( true );
			this.UpdateNums( combo );
		}

		/// <summary>
		/// 毎フレーム呼び出される更新処理
		/// </summary>
		public void UpdateAnime()
		{
			if( !this._playAnime )
			{
				return;
			}

			this._animeTimer += Time.deltaTime;
			if( this._isRoundNumber )
			{	// 切りのいい数値だったら
				if ( this._animeTimer > ROUND_NUMBER_ANIME_TIME )
				{	// アニメーション終了
					this.FinishAnimation();
				}
				else
				{	// アニメーション中
					_selfTransform.localScale = Vector2.Lerp( this.ROUND_NUMBER_START_SCALE, this.ROUND_NUMBER_FINISH_SCALE, _comboRoundNumberCurve.Evaluate( this._animeTimer ) );
					Color c = this._comboImage.color;
					c.a = 1 * _alphaRoundNumberCurve.Evaluate( this._animeTimer );
					this.SetComboColor( c );
				}
			}
			else
			{
				if ( this._animeTimer > ANIME_TIME )
				{	// アニメーション終了
					this.FinishAnimation();
				}
				else if ( this._animeTimer > ( ANIME_TIME - BOUNCE_TIME ) )
				{	// バウンド中
					// The time is shifted so the bounce curve starts at zero when the shrink phase
					// ends.
					_selfTransform.localScale = Vector2.Lerp( this.FINISH_SCALE, this.BOUNCE_SCALE, this._comboBounceCurve.Evaluate( this._animeTimer - ( ANIME_TIME - BOUNCE_TIME ) ) );
				}
				else
				{	// アニメーション中
					_selfTransform.localScale = Vector2.Lerp( this.START_SCALE, this.FINISH_SCALE, _comboCurve.Evaluate( this._animeTimer ) );
					Color c = this._comboImage.color;
					c.a = 1 * _alphaCurve.Evaluate( this._animeTimer );
					this.SetComboColor( c );
				}
			}
		}

		/// <summary>
		/// コンボ表示の数値を更新する
		/// </summary>
		protected virtual void UpdateNums( int combo )
		{
			if( this._numImages.Length == 0 )
			{
				return;
			}
			var totalCombo = 0;
			totalCombo = combo;
			var paddingDigitIndex = 0;
			// Becomes 10^(n-1) for n digit images, for example 1000 when there are four.
			var digitTarget = 1;
			for( var tempIndex = 1; tempIndex < this._numImages.Length; tempIndex ++ )
			{
				digitTarget *= 10;
			}
			// Peels off digits from the highest down; with four images and combo 25 this gives
			// nums [5,2,0,0] and paddingDigitIndex 1.
			for( var digitIndex = this._nums.Length - 1; 0 <= digitIndex; --digitIndex )
			{
				this._nums[ digitIndex ] = totalCombo / digitTarget;
				totalCombo -= digitTarget * this._nums[ digitIndex ];
				digitTarget /= 10;
				if( this._nums[ digitIndex ] != 0 &&
					paddingDigitIndex < digitIndex )
				{
					paddingDigitIndex = digitIndex;
				}
			}
			// This works out to (p+4-n)·w/2, where p is paddingDigitIndex and w is the digit
			// width; with four images and p=1 it is w/2, so the ones digit sits at w/2 and the
			// tens at -w/2, centred on zero.
			float numberHalfWidth = -( this._numImages.Length - ( paddingDigitIndex + 2 ) ) * this._numImageBounds[ 0 ].size.x / 2;
			numberHalfWidth += this._numImageBounds[ 0 ].size.x;
			for( var index = 0; index < this._numImages.Length; ++index )
			{
				// Indices above paddingDigitIndex would only show leading zeros, so they are
				// hidden.
				if( index > paddingDigitIndex ) {
					this._numGameObjects[index].SetActive( false );
				} else {
					this._numGameObjects[index].SetActive( true );
				}
				this._numImages[ index ].SetSprite( this._numSpriteId[ this._nums[ index ] ] );
				Vector3 pos = this._numImagesTransform[ index ].localPosition;
				pos.x = numberHalfWidth - index * this._numImageBounds[0].size.x;

				this._numImagesTransform[index].localPosition = pos;
			}

			// スタンダード時のみアニメーション
			if( SingletonMonoBehaviour<LocalData>.instance.option.isComboNormal ) {
				this._animeTimer = 0;
				this._playAnime = true;
				// _isRoundNumber is only updated here in the standard option, where the animation
				// that reads it runs.
				if( combo % ROUND_NUMBER_VALUE == 0 )
				{
					this._isRoundNumber = true;
				}
				else
				{
					this._isRoundNumber = false;
				}
			}
		}

		/// <summary>
		/// コンボ数表示のアニメーションを終了させる
		/// </summary>
		private void FinishAnimation()
		{
			// Ending resets the timer and snaps to the final scale, so no frame is left partway
			// through a curve.
			this._playAnime = false;
			this._animeTimer = 0;
			if( this._isRoundNumber )
			{
				_selfTransform.localScale = this.ROUND_NUMBER_FINISH_SCALE;
			}
			else
			{
				_selfTransform.localScale = this.FINISH_SCALE;
			}
			Color c = this._comboImage.color;
			c.a = 1;
			this._comboImage.color = c;
			// Visible digits run contiguously from index 0, so the loop stops at the first hidden
			// one.
			for( var index = 0; index < this._numImages.Length; ++index )
			{
				if( _numGameObjects[index].activeSelf )
				{
					this._numImages[ index ].color = c;
				}
				else
				{
					break;
				}
			}
		}

		/// <summary>
		/// コンボ表示の色を設定する
		/// </summary>
		/// <param name="color">色</param>
		private void SetComboColor( Color color )
		{
			// The label and each visible digit receive the same colour so they fade together.
			this._comboImage.color = color;
			for( var index = 0; index < this._numImages.Length; ++index )
			{
				if( _numGameObjects[index].activeSelf )
				{
					this._numImages[ index ].color = color;
				}
				else
				{
					break;
				}
			}
		}

		#endregion
	}
}
