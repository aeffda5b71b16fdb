/*
 * Front end for slot thumbnails: capture, save, load and delete. Each Add*Async method registers a
 * typed request with the StageRoomLoadObjectMysetThumbnailManager singleton and, when Add returns
 * an object, queues it on StageRoomLoadManager at Normal priority. The Start* methods and
 * LoadStart perform the capture, save, delete and load work. One _isRunning flag guards all of
 * them, so a call made while another is marked running returns without invoking its callback.
 * Loaded textures are cached per slot in _loadDataDic with a reference count: loadCoroutine reuses
 * an entry and counts up, RemoveResource counts down, UnLoadExec destroys entries at zero, and
 * saveCoroutine copies a newly saved image into a cached texture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CaptureAndSaveLib;

namespace Stage
{
	/*
	 * Myset用テクスチャ管理クラス
	 */
	public sealed class RoomMysetThumbnailManager : MonoBehaviour
	{
		// 定数
		public const string 	MY_SET_THUMBNAIL_FORMAT				= "myset{0:D3}.jpg";	// マイセットのサムネイルファイル名出力フォーマット(UserIDは含んでいない)
		//---------------------------------------------------------------------------------
		private static RoomTextureIO.TextureData TEXTURE_DATA	// テクスチャの形式
			= new RoomTextureIO.TextureData( RoomTextureIO.eTextureType.Jpg, 70 );
		//---------------------------------------------------------------------------------
		private class LoadData
		{
			/// <summary>
			/// Cached texture for one slot, together with the number of loads currently holding it.
			/// </summary>
			private Texture2D					_texture;			// テクスチャ
			private int							_refCount;			// 参照数
			//---------------------------------------------------------------------------------
			public LoadData( Texture2D texture )
			{
				_texture = texture;
				// The load that creates the entry counts as its first reference.
				_refCount = 1;
			}
			//---------------------------------------------------------------------------------
			public Texture2D texture { get { return( _texture ); } }	// テクスチャ
			public int refCount { get { return( _refCount ); } }		// 参照数
			//---------------------------------------------------------------------------------
			public void Reset()
			{
				// Destroys the texture but keeps the count and the dictionary entry. A later cache
				// hit therefore returns a null texture until a save refills it.
				if( _texture != null )
				{
					Object.Destroy( _texture );
					_texture = null;
				}
			}
			/// <summary>
			/// Replaces the reference without destroying the old one; saveCoroutine calls it only
			/// when the current texture is null.
			/// </summary>
			public void SetTexture( Texture2D texture )
			{
				_texture = texture;
			}
			public bool DeleteTexture()
			{
				// Destroys only when no load holds the texture, and true tells UnLoadExec to drop
				// the entry. Example: two loads give count 2, two RemoveResource calls bring it to
				// 0, then the next UnLoadExec destroys it.
				if( refCount <= 0 )
				{
					Object.Destroy( _texture );
					_texture = null;
					return( true );
				}
				return( false );
			}
			public void AddRefCount()
			{
				_refCount++;
			}
			public void SubRefCount()
			{
				_refCount--;
				// Clamped, so more releases than loads leave the count at 0 rather than negative.
				if( _refCount <= 0 ) { _refCount = 0; }
			}
		}
		//---------------------------------------------------------------------------------
		private bool							_isRunning;			// 動作フラグ
		/// <summary>
		/// One RoomTextureIO and one RoomMysetThumbnailIO are shared by every operation, so their
		/// error state always belongs to the latest call.
		/// </summary>
		private RoomTextureIO					_textureIO = new RoomTextureIO( true, true, null );
		private RoomMysetThumbnailIO			_thumbnailIO = new RoomMysetThumbnailIO();
		/// <summary>
		/// Slot number to cached texture; only a successful file load adds an entry.
		/// </summary>
		private Dictionary<int, LoadData>		_loadDataDic = new Dictionary<int, LoadData>();
		/// <summary>
		/// These objects are passed as the owner argument to Add for save, capture-create,
		/// capture-set and delete requests. Load requests pass the UITexture instead.
		/// </summary>
		private object							_saveMgrObject = new object();
		private object							_captureCreateMgrObject = new object();		// あるコード上で使用する物。
		private object							_captureSetMgrObject = new object();		// あるコード上で使用する物。
		private object							_deleteMgrObject = new object();	// あるコード上で使用する物。
		//---------------------------------------------------------------------------------
		public bool isRunning { get { return( _isRunning ); } }
		//---------------------------------------------------------------------------------
		/*
		 * 初期化
		 */
		void Awake()
		{
			// The request manager singleton lives exactly as long as this component.
			RoomSingleton<StageRoomLoadObjectMysetThumbnailManager>.CreateInstance();
		}
		/*
		 * 終了
		 */
		void OnDestroy()
		{
			RoomSingleton<StageRoomLoadObjectMysetThumbnailManager>.DeleteInstance();
		}
		/*
		 * キャプチャ処理開始
		 */
		public void AddCaptureCreateAsync( int mySetNo, System.Action<RoomTextureIO.eErrorType> endCallback )
		{
			StageRoomLoadManager stageRoomLoadMgr = StageRoomLoadManager.GetInstance();
			StageRoomLoadObjectMysetThumbnail sroMySetThumbnail = RoomSingleton<StageRoomLoadObjectMysetThumbnailManager>.instance
					.Add( StageRoomLoadObjectMysetThumbnail.eType.CaptureCreate,
						_captureCreateMgrObject, mySetNo, 0, ( Texture2D texture, RoomTextureIO.eErrorType error ) =>
			{
				// Only the error is forwarded; the texture argument is dropped.
				endCallback( error );
			} );
			// When Add returns null nothing is queued, and this code never calls endCallback.
			if( sroMySetThumbnail != null ) {
				stageRoomLoadMgr.Load( sroMySetThumbnail, StageRoomLoadManager.eRunPriority.Normal );
			}
		}
		/*
		 * キャプチャ処理開始
		 */
		public void AddCaptureSetAsync( int mySetNo, System.Action<Texture2D, RoomTextureIO.eErrorType> endCallback )
		{
			StageRoomLoadManager stageRoomLoadMgr = StageRoomLoadManager.GetInstance();
			StageRoomLoadObjectMysetThumbnail sroMySetThumbnail = RoomSingleton<StageRoomLoadObjectMysetThumbnailManager>.instance
					.Add( StageRoomLoadObjectMysetThumbnail.eType.CaptureSet,
						_captureSetMgrObject, mySetNo, 0, ( Texture2D texture, RoomTextureIO.eErrorType error ) =>
			{
				// Capture-set requests forward both the texture and the error.
				endCallback( texture, error );
			} );
			if( sroMySetThumbnail != null ) {
				stageRoomLoadMgr.Load( sroMySetThumbnail, StageRoomLoadManager.eRunPriority.Normal );
			}
		}
		/*
		 * 保存処理開始
		 */
		public void AddSaveAsync( int mySetNo, long saveTime, System.Action<RoomTextureIO.eErrorType> endCallback )
		{
			StageRoomLoadManager stageRoomLoadMgr = StageRoomLoadManager.GetInstance();
			StageRoomLoadObjectMysetThumbnail sroMySetThumbnail = RoomSingleton<StageRoomLoadObjectMysetThumbnailManager>.instance
					.Add( StageRoomLoadObjectMysetThumbnail.eType.Save,
						_saveMgrObject, mySetNo, saveTime, ( Texture2D texture, RoomTextureIO.eErrorType error ) =>
			{
				endCallback( error );
			} );
			if( sroMySetThumbnail != null ) {
				stageRoomLoadMgr.Load( sroMySetThumbnail, StageRoomLoadManager.eRunPriority.Normal );
			}
		}
		/*
		 * 読み込み開始
		 */
		public bool AddLoadAsync( UITexture texture, int mySetNo, long saveTime, System.Action<Texture2D, RoomTextureIO.eErrorType> endCallback )
		{
			StageRoomLoadManager stageRoomLoadMgr = StageRoomLoadManager.GetInstance();
			StageRoomLoadObjectMysetThumbnail sroMySetThumbnail = RoomSingleton<StageRoomLoadObjectMysetThumbnailManager>.instance
					.Add( StageRoomLoadObjectMysetThumbnail.eType.Load, texture, mySetNo, saveTime, endCallback );
			// This is the only Add method that tells the caller whether a request was queued.
			if( sroMySetThumbnail != null ) {
				stageRoomLoadMgr.Load( sroMySetThumbnail, StageRoomLoadManager.eRunPriority.Normal );
				return(true);
			}
			return(false);
		}
		/*
		 * 削除開始
		 */
		public void AddDeleteAsync( int mySetNo, System.Action<RoomTextureIO.eErrorType> endCallback )
		{
			StageRoomLoadManager stageRoomLoadMgr = StageRoomLoadManager.GetInstance();
			StageRoomLoadObjectMysetThumbnail sroMySetThumbnail = RoomSingleton<StageRoomLoadObjectMysetThumbnailManager>.instance
					.Add( StageRoomLoadObjectMysetThumbnail.eType.Delete,
						_deleteMgrObject, mySetNo, 0, ( Texture2D texture, RoomTextureIO.eErrorType error ) =>
			{
				endCallback( error );
			} );
			if( sroMySetThumbnail != null ) {
				stageRoomLoadMgr.Load( sroMySetThumbnail, StageRoomLoadManager.eRunPriority.Normal );
			}
		}
		/*
		 * キャプチャ
		 */
		public void StartCaptureCreate( int mySetNo, System.Action<Texture2D, RoomTextureIO.eErrorType> endCallback )
		{
			// Returns silently when busy, without invoking the callback.
			if( _isRunning == true ) { return; }	// 重複チェック

			_isRunning = true;
			// 画像キャプチャ
			RoomResourceManager roomResourceMgr = SingletonMonoBehaviour<RoomResourceManager>.instance;
			// Prepares the Myset capture first. The texture reference taken next is handed back
			// unchanged by captureCoroutine once the capture draw has finished.
			roomResourceMgr.InitScreenCapture( RoomDefine.eScreenCaptureType.Myset );
			CameraRenderCapture roomScreenCapture = roomResourceMgr.roomScreenCapture;
			Texture2D cloneTexture = roomScreenCapture.texture;
			StartCoroutine( captureCoroutine( mySetNo, cloneTexture, endCallback ) );
		}
		/*
		 * キャプチャ
		 */
		public void StartCaptureSet( int mySetNo, System.Action<Texture2D, RoomTextureIO.eErrorType> endCallback )
		{
			// Does no capture setup and returns whatever texture the capture currently holds,
			// synchronously.
			if( _isRunning == true ) { return; }	// 重複チェック

			_isRunning = true;
			// 画像キャプチャ
			RoomResourceManager roomResourceMgr = SingletonMonoBehaviour<RoomResourceManager>.instance;
			CameraRenderCapture roomScreenCapture = roomResourceMgr.roomScreenCapture;
			Texture2D cloneTexture = roomScreenCapture.texture;
			// nullチェック
			if( cloneTexture == null )
			{
				endCallback( null, RoomTextureIO.eErrorType.ERROR_INVALID_TEXTURE );
				_isRunning = false;
				return;
			}
			endCallback( cloneTexture, RoomTextureIO.eErrorType.SUCCESS );
			_isRunning = false;
		}
		/*
		 * 保存
		 */
		public void StartSave( int mySetNo, long saveTime, System.Action<RoomTextureIO.eErrorType> endCallback )
		{
			if( _isRunning == true ) { return; }

			_isRunning = true;
			RoomResourceManager roomResourceMgr = SingletonMonoBehaviour<RoomResourceManager>.instance;
			CameraRenderCapture roomScreenCapture = roomResourceMgr.roomScreenCapture;
			Texture2D cloneTexture = roomScreenCapture.texture;
			// Saving needs an existing capture texture, an inactive capture object and a Myset
			// capture type. Any other state reports ERROR_INVALID_TEXTURE at once.
			if( cloneTexture == null
				|| roomScreenCapture.gameObject.activeSelf == true
				|| roomResourceMgr.screenCaptureType != RoomDefine.eScreenCaptureType.Myset )
			{
				endCallback( RoomTextureIO.eErrorType.ERROR_INVALID_TEXTURE );
				_isRunning = false;
				return;
			}
			// 保存
			StartCoroutine( saveCoroutine( mySetNo, saveTime, cloneTexture, endCallback ) );
		}
		/*
		 * 削除
		 */
		public bool StartDelete( int mySetNo, System.Action<RoomTextureIO.eErrorType> endCallback )
		{
			if( _isRunning == true ) { return(false); }

			_isRunning = true;

			// Runs synchronously: the callback gets the IO error, and the return value gives the
			// delete result.
			bool ret = _thumbnailIO.DeleteFile( mySetNo, _textureIO );
			endCallback( _thumbnailIO.errorType );
			_isRunning = false;
			return( ret );
		}
		/*
		 * 画像読み込み
		 */
		public void LoadStart( int mySetNo, long saveTime, System.Action<Texture2D, RoomTextureIO.eErrorType> endCallback )
		{
			if( _isRunning == true ) { return; }	// 重複チェック

			_isRunning = true;
			// 画像格納場所のサイズを設定
			RoomResourceManager roomResourceMgr = SingletonMonoBehaviour<RoomResourceManager>.instance;
			// The capture is set up here only to read its texture size, which becomes the width
			// and height passed to the file load.
			roomResourceMgr.InitScreenCapture( RoomDefine.eScreenCaptureType.Myset );
			CameraRenderCapture roomScreenCapture = roomResourceMgr.roomScreenCapture;
			Texture2D cloneTexture = roomScreenCapture.texture;
			// 横幅と高さを設定
			int width = cloneTexture.width;
			int height = cloneTexture.height;
			// 読み込み開始
			StartCoroutine( loadCoroutine( mySetNo, saveTime, width, height, endCallback ) );
		}
		/*
		 * リソース開放
		 */
		public void UnLoadExec()
		{
			// The keys are copied into an array first because entries are removed inside the loop,
			// and removing while enumerating Keys directly would throw.
			int[] destroyKeys = new int[_loadDataDic.Count];
			_loadDataDic.Keys.CopyTo( destroyKeys, 0 );
			for( int i = destroyKeys.Length - 1; i >= 0; i-- )
			{
				int key = destroyKeys[i];
				LoadData loadData = _loadDataDic[ key ];
				if( loadData.DeleteTexture() == true )
				{	// 削除する
					_loadDataDic.Remove( key );
				}
			}
		}
		/*
		 * リソース開放。参照数を減らす物。
		 */
		public void RemoveResource( StageRoomLoadObjectMysetThumbnail.eType type, int mySetNo )
		{
			switch( type )
			{
			// Capture, save and any other type hold no cached reference, so they return at once.
			default:
			case( StageRoomLoadObjectMysetThumbnail.eType.CaptureCreate ):
			case( StageRoomLoadObjectMysetThumbnail.eType.CaptureSet ):
			case( StageRoomLoadObjectMysetThumbnail.eType.Save ):
				return;
			case( StageRoomLoadObjectMysetThumbnail.eType.Load ):
				{
					LoadData loadData = null;
					if( _loadDataDic.TryGetValue( mySetNo, out loadData ) )
					{
						// Only counts down; the texture is destroyed later by UnLoadExec.
						loadData.SubRefCount();
					}
				}
				break;
			}
		}
		/*
		 * 画像をキャプチャする処理
		 */
		private IEnumerator captureCoroutine( int mySetNo, Texture2D saveTexture, System.Action<Texture2D, RoomTextureIO.eErrorType> endCallback )
		{
			// Starts the thumbnail capture, waits one frame, then polls every frame until the
			// capture draw object is inactive in the hierarchy. _isRunning stays set until that
			// happens.
			SingletonMonoBehaviour<RoomUIManager>.instance.roomScreenThumbnail.MysetCapture();
			yield return( null );	// 1Frame後に画像キャプチャ

			RoomCaptureDraw captureDraw = SingletonMonoBehaviour<RoomResourceManager>.instance.captureDraw;
			while( true )
			{
				if( captureDraw.gameObject.activeInHierarchy == false ) { break; }
				yield return( null );	// 描画が終わるまで待つ
			}

			// This path always reports SUCCESS.
			endCallback( saveTexture, RoomTextureIO.eErrorType.SUCCESS );
			_isRunning = false;
		}
		/*
		 * ファイルに保存する処理
		 */
		private IEnumerator saveCoroutine( int mySetNo, long saveTime, Texture2D saveTexture, System.Action<RoomTextureIO.eErrorType> endCallback )
		{
			// StartSave runs synchronously, and true here means only that it was not already
			// running.
			bool result = _thumbnailIO.StartSave( saveTexture, TEXTURE_DATA, mySetNo, saveTime, _textureIO, this );

			if( result == true )
			{
				LoadData loadData = null;
				// Refreshes a cached copy of this slot so later cache hits in loadCoroutine return
				// the new image instead of the old one.
				if( _loadDataDic.TryGetValue( mySetNo, out loadData ) )
				{
					try
					{
						Color[] colors = saveTexture.GetPixels();
						if( loadData.texture == null )
						{
							int w = saveTexture.width;
							int h = saveTexture.height;
							// Recreates an RGB24 texture at the saved size when Reset had
							// destroyed the previous one.
							loadData.SetTexture( new Texture2D( w, h, TextureFormat.RGB24, false ) );
						}
						loadData.texture.SetPixels( colors );
						loadData.texture.Apply();
					}
					catch
					{
						// Any exception while copying the pixels destroys the cached texture,
						// leaving a null texture in the entry.
						loadData.Reset();
					}
				}
			}

			// The callback gets the IO error whatever happened to the cache copy.
			endCallback( _thumbnailIO.errorType );
			_isRunning = false;
			yield break;
		}
		/*
		 * ファイルから読み込む処理
		 */
		private IEnumerator loadCoroutine( int mySetNo, long saveTime, int width, int height, System.Action<Texture2D, RoomTextureIO.eErrorType> endCallback )
		{
			Texture2D loadTexture = null;
			LoadData loadData = null;
			// On a cache hit the saveTime is not checked. The cached texture is returned with
			// SUCCESS even if Reset left it null.
			if( _loadDataDic.TryGetValue( mySetNo, out loadData ) )
			{
				loadData.AddRefCount();
				endCallback( loadData.texture, RoomTextureIO.eErrorType.SUCCESS );
			}
			else
			{
				// On a miss only a successful load creates an entry, with count 1. A failed load
				// passes a null texture and the IO error to the callback.
				bool result = _thumbnailIO.StartLoad( TEXTURE_DATA, width, height, mySetNo, saveTime, out loadTexture, _textureIO, this );
				if( result == true )
				{
					_loadDataDic.Add( mySetNo, new LoadData( loadTexture ) );
				}
				endCallback( loadTexture, _thumbnailIO.errorType );
			}
			_isRunning = false;
			yield break;
		}
	}
}
