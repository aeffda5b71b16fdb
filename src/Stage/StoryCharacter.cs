/*
 * Drives one story portrait made of a body texture, a face texture and an emotion effect
 * animation. Start records the object's name and depth. StartStory creates the effect under this
 * object and stores its default position and the character's local position. Setup loads the body
 * by id and type and passes the face to SetFace, which places the face and effect from master
 * data. Focus shows as colour and depth and visibility as alpha; the Is* queries also look at a
 * pending TweenAlpha target and at the reserved fade-in flag. OnDestroy unloads both textures.
 */
using System;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ストーリー中のキャラクター用
	/// </summary>
	public class StoryCharacter : MonoBehaviour
	{
		/// <summary>
		/// With a default depth of 1010 a focused body sits at 1020 with its face at 1021, and an
		/// unfocused body at 1010 with its face at 1011; Start replaces 1010 with the texture's own
		/// depth.
		/// </summary>
		private const int FOCUS_ADD_DEPTH	= 10;
		private const int FACE_ADD_DEPTH	= 1;

		private string ANIME_PATH			= "Anime/StoryEffect/pf_fl_sty_emotion_00";

		[SerializeField]
		private UITexture _charaTexture;			// キャラテクスチャ
		[SerializeField]
		private UITexture _faceTexture;				// 表情テクスチャ

		private MelvefenPlayer _flashAnime;			// 演出用アニメーション

		private Action _finishCallback;			// 演出完了時のコールバック

		private int _charaID;				// キャラID
		private int _type;					// 立ち位置のタイプ(1:通常)
		private int _face;					// 表情ID

		private Vector3 _defaultEffectPosition	= Vector3.zero;	// エフェクトのデフォルトの座標
		private int _defaultDepth				= 1010;			// キャラのデフォルトのDepth

		private Vector3	_defaultLocalPosition 	= Vector3.zero;

		private int		_animSortOrder			= 1013;

		private string	_defaultName			= string.Empty;	// デフォルトのオブジェクト名
		[SerializeField]
		private float	_defaultEffectPosSubY	= 400f;			// エフェクトのデフォルトの座標推移Y
		private Color	_nonFocusColor			= new Color( 0.6f, 0.6f, 0.6f );

		private bool	_reservedFadein			= false;		// これから立ち絵が表示される事を予約しているか
		/// <summary>
		/// Updated by Setup and SaveFace; faceId returns it instead of _face while a fade-in is
		/// reserved.
		/// </summary>
		private int		_saveFace				= 0;			// Face取得時に誤かい対策用に表示予約時だけにしか更新しない面

		/// <summary>
		/// キャラID
		/// </summary>
		public int charaId { get { return _charaID; } }

		/// <summary>
		/// タイプID
		/// </summary>
		public int typeId { get { return _type; } }

		/// <summary>
		/// 表情ID
		/// </summary>
		public int faceId {
			get {
				if( _reservedFadein )
				{
					return _saveFace;
				}
				return _face;
			}
		}

		public bool reservedFadein {
			set {
				_reservedFadein = value;
			}
		}

		void Start()
		{
			// Setup with id 0 restores this name, and SetFocus works out both depths from this
			// baseline.
			_defaultName		= name;
			_defaultDepth		= _charaTexture.depth;
		}

		/// <summary>
		/// 破棄時にキャラクターの立ち絵と
		/// フェイスのアセットを開放する
		/// </summary>
		void OnDestroy()
		{
			if( _charaTexture != null && _charaTexture.mainTexture != null )
			{
				Resources.UnloadAsset( _charaTexture.mainTexture );
			}
				
			if( _faceTexture != null && _faceTexture.mainTexture != null )
			{
				Resources.UnloadAsset( _faceTexture.mainTexture );
			}
		}

		void Update()
		{
		}

		/// <summary>
		/// ストーリー開始
		/// </summary>
		public void StartStory()
		{
			// The effect is parented here, raised by _defaultEffectPosSubY (400 unless overridden)
			// and hidden. SetFace falls back to that stored position when a face position comes
			// out as (0, 0). PlayEffect needs this call first.
			var go = Instantiate( ResourcesManager.instance.LoadObject<GameObject>( "anime_fl_sty_emotion_00.unity3d", ANIME_PATH, true ) ) as GameObject;
			_flashAnime = go.GetComponent<MelvefenPlayer>();

			GameObjectUtility.SetTransformParent( _flashAnime.gameObject, gameObject.transform );
			_flashAnime.transform.localPosition += new Vector3( 0.0f, _defaultEffectPosSubY, 0.0f );
			_defaultEffectPosition = _flashAnime.transform.localPosition;		// エフェクトのデフォルト位置を格納しておく

			_flashAnime.gameObject.SetActive( false );	// 初期は無効にしておく

			_flashAnime.sortOffset = _animSortOrder;
			
			// Setup restores this position for every non-zero character, so if Setup runs before
			// StartStory the character goes to (0, 0, 0).
			_defaultLocalPosition = transform.localPosition;
		}

		/// <summary>
		/// 立ち絵キャラをセットアップ
		/// </summary>
		public void Setup( int charaId, int type, int face )
		{
			// 情報を格納しておく
			_charaID	= charaId;
			_type		= type;
			_face		= face;
			_saveFace	= face;

			// Id 0 clears both textures and the name and returns, leaving position and alpha as
			// they were.
			if( 0 == charaId )
			{
				_charaTexture.mainTexture	= null;
				_faceTexture.mainTexture	= null;
				name						= _defaultName;
				return;
			}

			transform.localPosition = _defaultLocalPosition;

			// ベースを取得する
			string path  = string.Format( "Chara/{0:000}/normal/chara_{0:000}_{1:00}_base", charaId, type );

			// For charaId 5 and type 1 the path is "Chara/005/normal/chara_005_01_base". If the
			// load fails, the old body texture, face and alpha stay as they were.
			Texture2D texture2D = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( path ) as Texture2D;
			if( texture2D != null )
			{
				Rect rect = new Rect( 0, 0, texture2D.width, texture2D.height );

				_charaTexture.mainTexture	= texture2D;
				_charaTexture.name			= string.Format( "{0}", charaId );
				_charaTexture.width			= ResourcesManager.calcTextureSize( (int)rect.width );
				_charaTexture.height		= ResourcesManager.calcTextureSize( (int)rect.height );
	
				if( face != 0 )
				{
					SetFace( face );
				}
				else
				{
					_faceTexture.mainTexture = null;
				}		
	
				// Alpha is forced to 1 whatever visibility the character had before; callers such
				// as Change set visibility again afterwards.
				_charaTexture.alpha			= 1.0f;
			}
		}

		/// <summary>
		/// 表情を変更する
		/// </summary>
		public void SetFace( int face, float offsetX = 0.0f, float offsetY = 0.0f )
		{
			// Stored before any lookup, so faceId reports the requested face even when positioning
			// or loading fails.
			_face			= face;
			
			try
			{
				// The position comes from master data by character and type, and the offsets are
				// added to it. Any exception here is dropped by the empty catch, which leaves the
				// face and effect where they were.
				Vector2 facePos			= SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaFacePosition.GetCharaFacePosition( _charaID, _type );

				facePos.x += offsetX;
				facePos.y += offsetY;

				Vector3 v3FacePos		= _faceTexture.transform.localPosition;
				v3FacePos.x				= facePos.x;
				v3FacePos.y				= facePos.y;
				_faceTexture.transform.localPosition = v3FacePos;

				// エフェクトの座標を表情に合わせる
				if( _flashAnime != null)
				{
					Vector3 ff			= _flashAnime.transform.localPosition;
					ff.x				= facePos.x;
					ff.y				= facePos.y;

					// A face position of exactly (0, 0), after the offsets, sends the effect back
					// to the default set in StartStory.
					if( ff.x == 0.0f && ff.y == 0.0f )
					{
						_flashAnime.transform.localPosition = _defaultEffectPosition;
					}
					else
					{
						_flashAnime.transform.localPosition = ff;
					}
				}
			}
			catch( Exception )
			{
			}

			// Face 0 clears the face texture only after the positions above have been applied.
			if( face == 0 )
			{
				_faceTexture.mainTexture = null;
				return;
			}

			// For charaId 5, type 1 and face 3 the path is
			// "Chara/005/normal/chara_005_01_face_03".
			string path				= string.Format( "Chara/{0:000}/normal/chara_{1:000}_{2:00}_face_{3:00}", _charaID, _charaID, _type, face );

			// 顔を取得する
			Texture2D texture2D = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( path ) as Texture2D;
			if( texture2D != null )
			{
				Rect rect = new Rect( 0, 0, texture2D.width, texture2D.height );

				_faceTexture.mainTexture	= texture2D;
				_faceTexture.width			= ResourcesManager.calcTextureSize( (int)rect.width );
				_faceTexture.height			= ResourcesManager.calcTextureSize( (int)rect.height );
			}
		}

		#region エフェクト用
		/// <summary>
		/// エフェクト演出の開始
		/// </summary>
		public void PlayEffect( ref string effectName, Action finishCallback, Vector3 offset )
		{
			// The offset adds to the current position, so repeated calls build up; SetFace resets
			// only x and y.
			_flashAnime.transform.localPosition += offset;	// 追加の移動

			_flashAnime.gameObject.SetActive( true );	// 表示する
			_flashAnime.Play( effectName, OnCompleteEffect );

			_finishCallback	= finishCallback;
		}

		/// <summary>
		/// エフェクト演出の終了
		/// </summary>
		public void EndEffect()
		{
			// Unity's bool check covers both an effect not yet created and one already destroyed.
			if( _flashAnime )
			{
				_flashAnime.Stop();
				_flashAnime.gameObject.SetActive( false );	// 未使用の演出素材は非表示状態にしておく
			}
		}
		#endregion

		/// <summary>
		/// エフェクト演出が終了するとコールされる
		/// </summary>
		public void OnCompleteEffect()
		{
			if( null != _finishCallback )
			{
				_finishCallback();
			}
		}
		
		#region 表示用(TweenAlpha)
		/// <summary>
		/// 表示しているかどうか
		/// </summary>
		public bool IsVisible()
		{
			// A missing body texture means not visible. After that, a TweenAlpha heading to a
			// value other than the current alpha decides the answer, and a reserved fade-in forces
			// true. With alpha 1 and a tween to 0, the result is false.
			if( _charaTexture.mainTexture == null )
			{
				return false;
			}

			bool result = ( _charaTexture.alpha == 0.0f ? false : true );	// 現在の値で判定

			// Tweenで利用される値も判定に加えてみる
			TweenAlpha tween = gameObject.GetComponent<TweenAlpha>();
			if( tween != null )
			{
				float toVal	= tween.to;	// Tweenで利用する値
				if( toVal != _charaTexture.alpha )
				{
					result = ( toVal == 0.0f ? false : true );
				}
			}

			if( _reservedFadein )
			{
				result = true;
			}

			return result;
		}

		/// <summary>
		/// 表示設定
		/// </summary>
		public void SetVisible( bool value )
		{
			// The tween's target is set before it is destroyed, because Destroy only takes effect
			// at the end of the frame and the tween would otherwise keep driving alpha.
			float alpha = ( value ? 1.0f : 0.0f );

			// Tweenコンポーネントが有れば動かしてあげないと設定後勝手にアレファが変わる
			TweenAlpha tween = gameObject.GetComponent<TweenAlpha>();
			if( tween != null )
			{
				tween.to = alpha;	// 表示状態を変えて上げないと、もとの表示状態に戻ってしまう
				Destroy( tween );	// Tweenは破棄してあげないと暴走する
			}

			_charaTexture.alpha = alpha;
		}

		/// <summary>
		/// フォーカスされているかどうか。
		/// 非フォーカス時は明るさを落とす処理が行われる
		/// </summary>
		public bool IsFocus()
		{
			// Focus means the colour equals Color.white (1, 1, 1, 1) exactly. A pending TweenAlpha
			// target that differs from the current alpha replaces the alpha before the test, and a
			// reserved fade-in replaces it with 1.
			bool result = ( _charaTexture.color == Color.white ? true : false );

			// Tweenコンポーネントが有れば動かしてあげないと設定後勝手にアレファが変わる
			TweenAlpha tween = gameObject.GetComponent<TweenAlpha>();
			if( tween != null )
			{
				float toVal	= tween.to;	// Tweenで利用する値
				Color color = _charaTexture.color;
				if( toVal != _charaTexture.alpha )
				{
					color.a		= toVal;
					result		= ( color == Color.white ? true : false );
				}
			}

			if( _reservedFadein )
			{
				Color color

				= _charaTexture.color;

				color.a

				= 1.0f;

				result

				= ( color == Color.white ? true : false );
			}

			return result;
		}

		/// <summary>
		/// フォーカス設定
		/// </summary>
		public void SetFocus( bool value )
		{
			// Alpha is saved and written back so that setting the colour, either white or the 0.6
			// grey, both with alpha 1, cannot change how visible the character is.
			float alpha 			= _charaTexture.alpha;

			var color 				= value ? Color.white : _nonFocusColor;

			_charaTexture.color 	= color;

			int depth 				= value ? _defaultDepth + FOCUS_ADD_DEPTH : _defaultDepth;

			_charaTexture.depth 	= depth;

			_charaTexture.alpha = alpha;

			_faceTexture.color 		= color;

			_faceTexture.depth = depth + FACE_ADD_DEPTH;
		}
		#endregion
		#region 表情を保存して一時的に表情を変更して保存していた表情に戻す
		/// <summary>
		/// 現在の表情を保存して一時的に表情を変えたい事がある
		/// そんな時に呼ばれる。
		/// 注意点は非対応。Saveを呼んだらLoadを呼ぶべし！
		/// </summary>
		public void SaveFace()
		{
			// A second SaveFace before LoadFace would save face 0, since this call has already
			// cleared the face.
			_saveFace = _face;
			SetFace( 0 );
		}

		/// <summary>
		/// SaveFaceで表情を一時的に変えていたけど、
		/// 表情を戻したい時に呼ばれる。必ず事前に
		/// SaveFaceを呼ぶ事。
		/// </summary>
		public void LoadFace()
		{
			SetFace( _saveFace );
		}
		#endregion
		/// <summary>
		/// 移動のスキップ
		/// </summary>
		public void SkipMove()
		{
			// Tweens that already have zero duration are left alone. Otherwise the start is set to
			// the destination before the tween is reset and destroyed.
			TweenPosition tweenPosition = gameObject.GetComponent<TweenPosition>();
			if( tweenPosition != null && tweenPosition.duration != 0.0f )
			{
				tweenPosition.from		= tweenPosition.to;
				tweenPosition.duration	= 0.0f;
				tweenPosition.ResetToBeginning();
				Destroy( tweenPosition );			// Tweenは破棄してあげないと暴走する
			}
		}
	}
}
