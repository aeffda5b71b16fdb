/*
 * Shows a navigator character in one of two setups, the default one or MISHIRO. Each has a base
 * texture, a comment label and a button that plays a voice, and the default one also has a face
 * overlay. Init or InitMishiro either sets the texture at once or first downloads the needed asset
 * bundles, then runs initCallback and attaches PlaySound to the button. SetText and SetVoice store
 * the voice type and index that PlaySound later uses, and SetType switches between the normal and
 * popup layouts. Static bundle lists are shared by loading, SceneManager registration and release.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class NaviChara : MonoBehaviour 
	{
		//! ナビキャラ定義ファイル
		public enum eNaviChara
		{
			CHIHIRO = 2,
			MISHIRO = 15
		};

		//! naviのタイプ
		public enum eNaviCharaType
		{
			/// <summary>
			/// Only popup changes behaviour: SetType resizes and moves the parts for it, and
			/// PlaySound ignores CHIHIRO clicks while it is set.
			/// </summary>
			normal,	// 通常
			popup,	// ポップアップ
		};

		//! ナビのタイプ
		private eNaviCharaType _charaType;

		//! ひなたみしろボイスの場合のタイプ
		private int _voiceType;

		//! ボイスのindex.
		private int _voiceIndex;

		[SerializeField]
		private UITexture	_charaTexture;

		[SerializeField]
		private UITexture	_faceTexture;

		[SerializeField]
		private UISprite	_commentFrame;

		[SerializeField]
		private UILabel		_commentLabel;

		[SerializeField]
		private StageButton2D	_naviButton;

		/// <summary>
		/// These names feed both the bundle lists, with ".unity3d" appended, and the load paths
		/// under "Chara/002/normal/" or "Chara/015/normal/".
		/// </summary>
		private const string DEFAULT_BASE_CHARA = "chara_002_00_base";
		/// <summary>
		/// The face number is padded to two digits, so face 3 becomes "chara_002_00_face_03".
		/// </summary>
		private const string POSE_CHARA = "chara_002_00_face_{0:00}";
		private const string POPUP_BASE_CHARA = "chara_002_99_base";
		private const string DEFAULT_BASE_MISHIRO = "chara_015_00_base";
		private const string MISHIRO_VOICE = "voice_015_5_16";
		private const int	MISHIRO_ACB_NUM	= 4;
		/// <summary>
		/// Passed as the cue count when the MISHIRO voice is loaded in split form after download.
		/// </summary>
		private const int MISHIRO_CUE_NUM = 16;
		private const float MISHIRO_CHARA_POS_X = -300.0f;
		private const float MISHIRO_CHARA_POS_Y = -27.0f;
		private const int MISHIRO_DIMENSIONS = 470;

		/// <summary>
		/// These popup layout values are applied by SetType: 226 by 532 goes to the character
		/// texture and 440 by 256 to the comment frame.
		/// </summary>
		int POPUP_CHARA_HEIGHT = 532;
		int POPUP_CHARA_WIDTH = 226;
		Vector2 POPUP_CHARA_POS = new Vector2(-320.0f, 19.0f);
		Vector2 POPUP_COMMENT_POS = new Vector2(-408.0f, -77.0f);
		Vector2 POPUP_COMMENT_FRAME_POS = new Vector2(-322.0f, -108.0f);
		int FRAME_HEIGHT = 256;
		int POPUP_COMMENT_FRAME_WIDTH = 440;


		/// <summary>
		/// Invoked once the character texture has been set, either at once or after the download
		/// completes.
		/// </summary>
		System.Action _initCallback;
		public System.Action initCallback
		{
			get{ return _initCallback; }
			set{ _initCallback = value; }
		}

		/// <summary>
		/// Built on first access and shared by all instances. Index 0 is the normal base, 1 to 5
		/// are faces 01 to 05, and 6 is the popup base; SetCharaSprite and SetFace index into it
		/// directly.
		/// </summary>
		private static List<string> _assetBundleList = null;
		/// <summary>
		/// アセットバンドル名リスト
		/// 戻り値 「既存」のアセットバンドル名リスト
		/// 「chara_002_00_face_01.unity3d」～「chara_002_00_face_05.unity3d」を含む
		/// </summary>
		/// <value>The asset bundle list.</value>
		public static List<string> assetBundleList
		{
			get
			{
				if (_assetBundleList == null)
				{
					_assetBundleList = new List<string>()
					{
						DEFAULT_BASE_CHARA + ".unity3d",
						string.Format( POSE_CHARA , 1 ) + ".unity3d",
						string.Format( POSE_CHARA , 2 ) + ".unity3d",
						string.Format( POSE_CHARA , 3 ) + ".unity3d",
						string.Format( POSE_CHARA , 4 ) + ".unity3d",
						string.Format( POSE_CHARA , 5 ) + ".unity3d",
						POPUP_BASE_CHARA + ".unity3d"
					};
				}
				return _assetBundleList;
			}
		}

		/// <summary>
		/// ひなたみしろのアセットバンドルとボイスのリスト
		/// </summary>
		private static List<string> _assetBundleListMishiro;
		/// <summary>
		/// Index 0 is the MISHIRO base texture bundle and index 1 its voice bank; with the enum
		/// value 15 the bank name is "v/chara_015.acb".
		/// </summary>
		public static List<string> assetBundleListMishiro
		{
			get
			{
				if (_assetBundleListMishiro == null)
				{
					_assetBundleListMishiro = new List<string>()
					{
						DEFAULT_BASE_MISHIRO + ".unity3d",
						string.Format( "v/chara_{0:000}.acb" , (int)eNaviChara.MISHIRO )
					};
				}
				return _assetBundleListMishiro;
			}
		}

		/// <summary>
		/// Releases the shared group named by assetBundleList through the resource manager.
		/// </summary>
		public void OnDestory()
		{
			SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup( assetBundleList );
		}

		/// <summary>
		/// Init
		/// </summary>
		/// <param name="isDownload">If set to <c>true</c> is downloader.</param>
		public void Init( bool isDownload = true , bool isCharaPopup = false)
		{
			// プレハブ書き出しだとmacだけ拡大しているので1に強制で戻す。
			transform.localScale = Vector3.one;
			transform.localPosition = Vector3.zero;

			// The delegate targets PlaySound by name, with CHIHIRO as its argument. It is added to
			// the button only after the texture is set, so this voice handler is not attached
			// while the download is still running.
			EventDelegate ed = new EventDelegate( this , "PlaySound" );
			ed.parameters[0] = new EventDelegate.Parameter(eNaviChara.CHIHIRO);

			// SetCharaSprite loads from the bundles straight away, so this path relies on them
			// being available already.
			if (isDownload == false)
			{
				// ダウンロードせずに初期化
				SetCharaSprite( isCharaPopup );
				CallInitCallback();
				_naviButton.onClick.Add( ed );

				return;
			}

			// The callback runs when the group download finishes. Its order, texture first, then
			// the init callback, then the button handler, matches the direct path.
			StartCoroutine
			(
				SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset( assetBundleList , () =>
				{
					SetCharaSprite( isCharaPopup );
					CallInitCallback();
					_naviButton.onClick.Add( ed );
				})
			);
		}

		/// <summary>
		/// ひなたみしろ用の初期化処理
		/// </summary>
		public void InitMishiro( bool isDownload = true )
		{
			// プレハブ書き出しだとmacだけ拡大しているので1に強制で戻す。
			transform.localScale = Vector3.one;
			transform.localPosition = Vector3.zero;

			EventDelegate ed = new EventDelegate(this, "PlaySound");
			ed.parameters[0] = new EventDelegate.Parameter( eNaviChara.MISHIRO );

			// ひなたみしろにサイズを変更
			var localPos = _charaTexture.gameObject.transform.localPosition;
			// The texture is moved to (-300, -27) before any download, so the position is already
			// in place while the texture is still loading.
			localPos.x = MISHIRO_CHARA_POS_X;
			localPos.y = MISHIRO_CHARA_POS_Y;
			_charaTexture.gameObject.transform.localPosition = localPos;

			if (isDownload == false)
			{
				// ダウンロードせずに初期化
				SetMishiroSprite();
				CallInitCallback();
				_naviButton.onClick.Add( ed );

				return;
			}

			StartCoroutine
			(
				SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset( assetBundleListMishiro , () =>
				{
					// Only this download path loads the split voice data, passing 15, 5 and the
					// cue count 16.
					SetMishiroSprite();
					CallInitCallback();

					// ひなたみしろ専用は分割して読み込む
					SingletonMonoBehaviour<AudioManager>.instance.LoadCharaVoiceSplit(15 , 5 , MISHIRO_CUE_NUM );

					_naviButton.onClick.Add( ed );
				})
			);
		}

		/// <summary>
		/// ナビテクスチャの設定
		/// </summary>
		private void SetCharaSprite( bool isCharaPopup = false)
		{
			Texture2D charaTex;
			// The normal layout uses list index 0 and the popup layout uses index 6. Both then
			// size the widget from calcTextureSize of the loaded texture's width and height.
			if( !isCharaPopup )
			{
				charaTex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>
						   (assetBundleList[0] , "Chara/002/normal/" + DEFAULT_BASE_CHARA , true);
			}
			else
			{
				charaTex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>
						   (assetBundleList[6] , "Chara/002/normal/" + POPUP_BASE_CHARA , true);
			}
			_charaTexture.mainTexture = charaTex;
			_charaTexture.width		= ResourcesManager.calcTextureSize(charaTex.width);
			_charaTexture.height	= ResourcesManager.calcTextureSize(charaTex.height);
		}

		/// <summary>
		/// ひなたみしろテクスチャの設定
		/// </summary>
		private void SetMishiroSprite()
		{

			Texture2D charaTex;
			// The size taken from calcTextureSize is overridden just below by a fixed 470 by 470.
			charaTex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( assetBundleListMishiro[0] , "Chara/015/normal/" + DEFAULT_BASE_MISHIRO , true );
			_charaTexture.mainTexture = charaTex;
			_charaTexture.width = ResourcesManager.calcTextureSize( charaTex.width );
			_charaTexture.height = ResourcesManager.calcTextureSize( charaTex.height );

			// ひなたみしろだけ大きい画像なので下側火燻ってしまうので大きいサイズにしておく。
			_charaTexture.SetDimensions( MISHIRO_DIMENSIONS , MISHIRO_DIMENSIONS );

		}

		/// <summary>
		/// Shared by the direct and download paths of both init methods; a null callback is simply
		/// skipped.
		/// </summary>
		private void CallInitCallback()
		{
			// Runs once the textures are set.
			if( _initCallback != null )
				_initCallback();
		}

		/// <summary>
		/// Sets the voice.
		/// </summary>
		/// <param name="voiceType">Voice type.</param>
		/// <param name="voiceIndex">Voice index.</param>
		public void SetVoice(int voiceType, int voiceIndex ){

			_voiceType	= voiceType;
			_voiceIndex	= voiceIndex;
		}

		/// <summary>
		/// Sets the text.
		/// </summary>
		/// <param name="comment">Comment.</param>
		/// <param name="voiceType">Voice type.</param>
		/// <param name="voiceIndex">Voice index.</param>
		public void SetText(string comment, int voiceType = 0  ,int voiceIndex = 0){

			_commentLabel.text = comment;

			// The voice is stored only when both values are positive, so SetText("hi") keeps the
			// previously set voice type and index.
			if( voiceType > 0 && voiceIndex > 0 ){
				SetVoice( voiceType , voiceIndex );
			}
		}

		/// <summary>
		/// ナビのフレームとテキストの表示を切り替える
		/// </summary>
		/// <param name="flag"></param>
		public void SetCommentEnable(bool flag)
		{
			_commentFrame.enabled = flag;
			_commentLabel.enabled = flag;
		}

		/// <summary>
		/// ナビのボイスを再生する
		/// </summary>
		public void PlaySound( eNaviChara navi = eNaviChara.CHIHIRO )
		{
			// For CHIHIRO nothing plays in popup type, when no voice is set, or while a voice is
			// already playing; otherwise it plays with a last argument of 0. The MISHIRO case
			// skips the type and voice checks and passes 15 instead.
			switch( navi )
			{
			case eNaviChara.CHIHIRO:
				// popupの場合は何もしない
				if( _charaType == eNaviCharaType.popup )
					return;

				// Both values start at 0, so no voice plays until SetVoice or SetText supplies
				// positive numbers.
				if( _voiceType <= 0  || _voiceIndex <= 0  )
					return;

				// 音声再生中は何もしない.他でボイスを再生してもボイスファイルの情報が上書きされて同時にボイスは再生されない
				if( SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice() )
					return;

				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
				SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceNavi( _voiceType ,_voiceIndex , false , 0 );
				break;

			case eNaviChara.MISHIRO:

				// 音声再生中は何もしない.他でボイスを再生してもボイスファイルの情報が上書きされて同時にボイスは再生されない
				if( SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice() )
					return;

				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
				SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceNavi( _voiceType ,_voiceIndex , false , (int)eNaviChara.MISHIRO );

				break;

			default: 
				break;
			}
		}

		/// <summary>
		/// Sets the face.
		/// </summary>
		/// <param name="faceId">Face identifier.</param>
		public void SetFace( int faceId ){

			// A faceId of 0 clears the face. Any other value indexes assetBundleList directly and
			// also fills the face name, so 1 to 5 match the bundles face_01 to face_05.
			if( faceId == 0 )
			{
				_faceTexture.mainTexture = null;
				return;
			}

			Texture2D faceTex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>
								(assetBundleList[faceId] ,   "Chara/002/normal/" + string.Format( POSE_CHARA , faceId ) , true);

			_faceTexture.mainTexture = faceTex;
			_faceTexture.width = ResourcesManager.calcTextureSize(faceTex.width);
			_faceTexture.height = ResourcesManager.calcTextureSize(faceTex.height);
		}

		/// <summary>
		/// Sets the type.
		/// </summary>
		/// <param name="type">Type.</param>
		public void SetType( eNaviCharaType type ){

			_charaType = type;

			if (type == eNaviCharaType.normal)
			{
				// The normal type hides the character texture by scaling it to zero rather than
				// disabling it.
				_charaTexture.transform.localScale = Vector3.zero;
			}
			else if( type == eNaviCharaType.popup )
			{
				_charaTexture.SetDimensions( POPUP_CHARA_WIDTH , POPUP_CHARA_HEIGHT );
				_charaTexture.gameObject.transform.localPosition = POPUP_CHARA_POS;
				_commentLabel.gameObject.transform.localPosition = POPUP_COMMENT_POS;
				_commentFrame.SetDimensions( POPUP_COMMENT_FRAME_WIDTH , FRAME_HEIGHT );
				_commentFrame.gameObject.transform.localPosition = POPUP_COMMENT_FRAME_POS;
				// This scale is applied on top of the popup size of 226 by 532, so the drawn size
				// is about 170 by 399.
				_charaTexture.gameObject.transform.localScale = new Vector3( 0.75f , 0.75f , 0.0f );
			}
		}

		/// <summary>
		/// ナビゲーション用アセットバンドルをSceneManagerに登録
		/// </summary>
		public static void AddLoadResourcesToSceneManager()
		{
			// よみこみリストに追加
			foreach (string str in assetBundleList)
			{
				// Queues each bundle name, including its ".unity3d" suffix, for loading by
				// SceneManager.
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(str);
			}
		}

		//! ひなたみしろ専用のリソース
		public static void AddLoadResourcesToSceneManagerMishiro()
		{
			// よみこみリストに追加
			foreach (string str in assetBundleListMishiro)
			{
				// Queues both the base texture bundle and the ".acb" voice bank entry.
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(str);
			}
		}
	}
}
