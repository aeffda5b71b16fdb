/*
 * Holds the room scene's references and hands them out through read-only properties: the layer
 * parents, grid and finger sprites, line textures, capture camera and thumbnail manager. Its many
 * AddChild overloads put a copy of a prefab under one of those layers through NGUITools.AddChild.
 * The prefab is either passed in or loaded by path through ResourcesManager, and some overloads
 * also attach a component of type T and return it. Init caches the ResourcesManager and
 * RoomUIManager singletons, so it must run before any path-based overload is used.
 * InitScreenCapture sets up the capture camera and CameraRenderCapture once for each capture type.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// リソースを読み込む用のクラス
    /// </summary>
	public class RoomResourceManager : SingletonMonoBehaviour<RoomResourceManager>
	{
		// スタジオのマップ機能を持つRootオブジェクト
		[SerializeField] 
		private GameObject _spineLoadGameObj;		// Spineの読み込みを担当するオブジェクトのアタッチ
		[SerializeField] 
		private GameObject _mapGameObj;				// Mapの読み込みを担当するオブジェクトのアタッチ
		[SerializeField] 
		private GameObject _scalingGameObj;			// スケーリングを直接担当するオブジェクトのアタッチ
		[SerializeField] 
		private GameObject _mapObjGameObj;			// オブジェクトの読み込みを担当するオブジェクトのアタッチ
		[SerializeField] 
		private GameObject _itemGameObj;			// アイテムの読見込みを制御を担当する子オブジェクー
		[SerializeField] 
		private GameObject _charaGameObj;			// キャラ表示用のゲームオブジェクト
		[SerializeField] 
		private GameObject _gridGameObj;			// グリットの読み込みを担当するオブジェクトのアタッチ
		[SerializeField] 
		private GameObject _effectGameObj;			// エフェクト表示用のゲームオブジェクト
		[SerializeField] 
		private GameObject _jointBaseGameObj;		// CameraJointオブジェクト読み込み時に使用するベース
		[SerializeField] 
		private GameObject _jointGameObj;			// CameraJointの回転移動を制御しているゲームオブジェクト
		[SerializeField]
		private GameObject _animeRootObject;		// アニメーションマネージャ が保持しているRootGameObject
		[SerializeField]
		private CameraRenderCapture _roomScreenCapture;		// スクリーンキャプチャー用のコンポーネント
		/// <summary>
		/// Not serialized, so it starts at the enum's default value; only InitScreenCapture assigns
		/// it.
		/// </summary>
		private RoomDefine.eScreenCaptureType _screenCaptureType;	// スクリーンキャプチャーのタイプ
		/// <summary>
		/// InitScreenCapture overwrites this camera's orthographicSize and aspect each time it
		/// actually reinitializes.
		/// </summary>
		[SerializeField]
		private Camera _creenCaptureCamera;			// スクリーンキャプチャ用のカメラ
		[SerializeField]
		private RoomCaptureDraw _captureDraw;		// キャラアイコンの描画用のクラス
		[SerializeField]
		private GameObject _roomMask;				// 読み込み中のマスク
		[SerializeField]
		private RoomMysetThumbnailManager _mysetThumbnailManager;	// マイセットサムネイルマネージャ
		[SerializeField]
		private SpriteHandle _spriteFloor;			// 床グリッド
		[SerializeField]
		private SpriteHandle _spriteWall;			// 壁グリッド
		[SerializeField]
		private SpriteHandle _spriteBuild;			// 設置可能グリッド
		[SerializeField]
		private SpriteHandle _spriteFloorGrid;		// 床グリッド地点
		[SerializeField]
		private SpriteHandle _spriteWallGrid;		// 壁グリッド地点
		[SerializeField]
		private SpriteHandle _spriteFingerOpen;		// 指暗転
		[SerializeField]
		private SpriteHandle _spriteFingerClose;	// 掴み
		[SerializeField]
		private UITexture _lineTextureD;			// フィツカワ(Boy)
		[SerializeField]
		private UITexture _lineTextureU;			// フィツカワ(Girl)
		[SerializeField]
		private GameObject _anchorLeftTop;			// UINGUIの左上
		[SerializeField]
		private GameObject _animeObjectMask;		// マスク
		[SerializeField]
        private UIAtlas _roomCommon;				// 3種共通のテクスチャ
		
		/// <summary>
		/// Cached by Init; stays null until then, and every path-based AddChild overload
		/// dereferences it.
		/// </summary>
		private ResourcesManager resourcesManager;				// リソース管理用クラスのインスタンスを取得
		/// <summary>
		/// Cached by Init; only the path-based AddChildUICenter overloads read it, while the
		/// GameObject-based ones fetch the singleton on each call.
		/// </summary>
		private RoomUIManager roomUIManager;					// UI管理用クラスのインスタンスを取得

		/// <summary>
		/// No method of this class writes to this dictionary; callers fill and read it through
		/// roomItemThumbnailDic.
		/// </summary>
		private Dictionary<int, UIAtlas> _roomItemThumbnailDic = new Dictionary<int, UIAtlas>();	// マイセットで使用しているテクスチャ
		
		public GameObject spineLoadGameObj 					{ get { return this._spineLoadGameObj; } }
		public GameObject mapGameObj 						{ get { return this._mapGameObj; } }
		public GameObject scalingGameObj					{ get { return this._scalingGameObj; } }
		public GameObject mapObjGameObj						{ get { return this._mapObjGameObj; } }
		public GameObject itemGameObj						{ get { return this._itemGameObj; } }
		public GameObject charaGameObj						{ get { return this._charaGameObj; } }
		public GameObject gridGameObj						{ get { return this._gridGameObj; } }
		public GameObject effectGameObj						{ get { return this._effectGameObj; } }
		public GameObject jointBaseGameObj					{ get { return this._jointBaseGameObj; } }
		public GameObject jointGameObj						{ get { return this._jointGameObj; } }
		public GameObject animeRootObject					{ get { return this._animeRootObject; } }
		public CameraRenderCapture roomScreenCapture		{ get { return this._roomScreenCapture; } }
		public RoomDefine.eScreenCaptureType screenCaptureType		{ get { return this._screenCaptureType; } }
		public RoomCaptureDraw captureDraw						{ get { return this._captureDraw; } }
		public GameObject roomMask								{ get { return this._roomMask; } }
		public RoomMysetThumbnailManager mysetThumbnailManager	{ get { return this._mysetThumbnailManager; } }
		public SpriteHandle spriteFloor							{ get { return this._spriteFloor; } }			// 床グリッド
		public SpriteHandle spriteWall							{ get { return this._spriteWall; } }			// 壁グリッド
		public SpriteHandle spriteBuild							{ get { return this._spriteBuild; } }			// 設置可能グリッド
		public SpriteHandle spriteFloorGrid						{ get { return this._spriteFloorGrid; } }		// 床グリッド地点
		public SpriteHandle spriteWallGrid						{ get { return this._spriteWallGrid; } }		// 壁グリッド地点
		public SpriteHandle spriteFingerOpen					{ get { return this._spriteFingerOpen; } }		// 指暗転
		public SpriteHandle spriteFingerClose					{ get { return this._spriteFingerClose; } }		// 掴み
		public UITexture lineTextureD							{ get { return this._lineTextureD; } }			// フィツカワ(Boy)
		public UITexture lineTextureU							{ get { return this._lineTextureU; } }			// フィツカワ(Girl)
		public GameObject anchorLeftTop							{ get { return this._anchorLeftTop; } }			// UINGUIの左上
		public GameObject animeObjectMask						{ get { return this._animeObjectMask; } }		// アニメーション再生中のマスク
		public UIAtlas roomCommon								{ get { return this._roomCommon; } }			// 3種共通のテクスチャ
		/// <summary>
		/// Returns the live dictionary rather than a copy, so callers' additions and removals
		/// change this manager's own state.
		/// </summary>
		public Dictionary<int, UIAtlas> roomItemThumbnailDic	{ get { return _roomItemThumbnailDic; } }

		/// <summary>
        /// マスクを非表示にし、重複したインスタンスを破棄する
        /// </summary>
        private void Awake()
		{
            // The mask is hidden before the duplicate check, so this also runs on an instance that
            // is about to be discarded.
            _roomMask.SetActive(false);

			// Destroy(this) removes only this component; the GameObject and its other components
			// stay in the scene.
			if(this != SingletonMonoBehaviour<RoomResourceManager>.instance)
			{
				Destroy(this);
				return;
			}
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			// Both singletons are cached here because the path-based overloads use these fields
			// without checking them for null.
			resourcesManager = SingletonMonoBehaviour<ResourcesManager>.instance;
			roomUIManager = SingletonMonoBehaviour<RoomUIManager>.instance;
			
			// The preload request is issued only after the managers are cached.
			SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.PreLoadExec();
		}
		
		/// <summary>
		/// スクリーンキャプチャの初期化
		/// </summary>
		public bool InitScreenCapture(RoomDefine.eScreenCaptureType type)
		{
			// Asking again for the type already set up, once the capture is initialized, changes
			// nothing and returns false.
			if(	_screenCaptureType == type 
				&& _roomScreenCapture.IsInit())
			{
				return false;
			}
			
			// While the capture object is active, the camera and capture settings are left
			// unchanged and false is returned. True is returned only when the camera has been
			// reconfigured.
			if(_roomScreenCapture.gameObject.activeSelf)
			{
				return false;
			}
			
			_screenCaptureType = type;
			
			Camera cam = _creenCaptureCamera;
            // The capture uses a fixed 1.6 aspect. Screens narrower than 1.5 get a smaller
            // orthographic size, worked out from the screen ratio. Example: at 1024x768 the ratio
            // is 1.333, so s = 1.333 / 1.6 + 0.05 ≈ 0.883. At 1920x1080 the ratio is 1.778, so s
            // stays 1.0.
            float aspect = 1.6f;
            float ret = ((float)Screen.width / (float)Screen.height);
            float s = 1.0f;
            if (ret < 1.5f)
            {
                s = ret / aspect + 0.05f;
            }
            else
            {
                s = 1.0f;
            }
            cam.orthographicSize = s;
            cam.aspect = aspect;
			// The capture height is looked up by capture type, so a type with no entry in
			// ROOM_SCREEN_CAPTURE_HEIGHT_DIC throws KeyNotFoundException. RGB24 stores no alpha
			// channel.
			_roomScreenCapture.Init(RoomDefine.ROOM_SCREEN_CAPTURE_HEIGHT_DIC[_screenCaptureType], TextureFormat.RGB24);
			// The camera is registered only after its size and aspect are set above.
			_roomScreenCapture.AddCamera(cam);
			
			return true;
		}
		
		/// <summary>
		/// 子に(MapRoot)を追加する
		/// </summary>
		/// <param name="childGameObj"></param>
		public GameObject AddChildMap(GameObject childGameObj)
		{
			// NGUITools.AddChild instantiates a copy of the given prefab as a child of the layer
			// object and returns that new instance, not the argument. The overloads below differ
			// only in the parent they use.
			return NGUITools.AddChild(_mapGameObj, childGameObj);
		}
		
		/// <summary>
		/// 子に(Scaling)を追加する
		/// </summary>
		/// <param name="childGameObj"></param>
		public GameObject AddChildScaling(GameObject childGameObj)
		{
			return NGUITools.AddChild(_scalingGameObj, childGameObj);
		}
		
		/// <summary>
		/// 子に(Object)を追加する
		/// </summary>
		/// <param name="childGameObj"></param>
		public GameObject AddChildObject(GameObject childGameObj)
		{
			return NGUITools.AddChild(_mapObjGameObj, childGameObj);
		}
		
		/// <summary>
		/// 子に(Item)を追加する
		/// </summary>
		/// <param name="childGameObj"></param>
		public GameObject AddChildItem(GameObject childGameObj)
		{
			return NGUITools.AddChild(_itemGameObj, childGameObj);
		}
		
		/// <summary>
		/// 子に(Chara)を追加する
		/// </summary>
		/// <param name="childGameObj"></param>
		public GameObject AddChildChara(GameObject childGameObj)
		{
			return NGUITools.AddChild(_charaGameObj, childGameObj);
		}
		
		/// <summary>
		/// 子に(Grid)を追加する
		/// </summary>
		/// <param name="childGameObj"></param>
		public GameObject AddChildGrid(GameObject childGameObj)
		{
			return NGUITools.AddChild(_gridGameObj, childGameObj);
		}
		
		/// <summary>
		/// 子に(Effect)を追加する
		/// </summary>
		/// <param name="childGameObj"></param>
		public GameObject AddChildEffect(GameObject childGameObj)
		{
			return NGUITools.AddChild(_effectGameObj, childGameObj);
		}
		
		/// <summary>
		/// 子に(UICenter)を追加する
		/// </summary>
		/// <param name="childGameObj"></param>
		public GameObject AddChildUICenter(GameObject childGameObj)
		{
			// Reads the RoomUIManager singleton directly, so this overload works before Init,
			// unlike the path overload further down.
			return NGUITools.AddChild(SingletonMonoBehaviour<RoomUIManager>.instance.roomUICenter.gameObject, childGameObj);
		}
		
		/// <summary>
		/// 親に(MapRoot)を追加する
		/// </summary>
		/// <param name="path"></param>
		public GameObject AddChildMap(string path, bool loadFlag)
		{
			// The path-based overloads load the prefab through the cached ResourcesManager,
			// passing loadFlag through and false as the last argument, and then instantiate it
			// under the layer. Calling them before Init fails on the null resourcesManager.
			return NGUITools.AddChild(_mapGameObj, resourcesManager.LoadObject<GameObject>(path, loadFlag, false));
		}
		
		/// <summary>
		/// 親に(Scaling)を追加する
		/// </summary>
		/// <param name="path"></param>
		public GameObject AddChildScaling(string path, bool loadFlag)
		{
			return NGUITools.AddChild(_scalingGameObj, resourcesManager.LoadObject<GameObject>(path, loadFlag, false));
		}
		
		/// <summary>
		/// 親に(Object)を追加する
		/// </summary>
		/// <param name="path"></param>
		public GameObject AddChildObject(string path, bool loadFlag)
		{
			return NGUITools.AddChild(_mapObjGameObj, resourcesManager.LoadObject<GameObject>(path, loadFlag, false));
		}
		
		/// <summary>
		/// 親に(Item)を追加する
		/// </summary>
		/// <param name="path"></param>
		public GameObject AddChildItem(string path, bool loadFlag)
		{
			return NGUITools.AddChild(_itemGameObj, resourcesManager.LoadObject<GameObject>(path, loadFlag, false));
		}
		
		/// <summary>
		/// 親に(Chara)を追加する
		/// </summary>
		/// <param name="path"></param>
		public GameObject AddChildChara(string path, bool loadFlag)
		{
			return NGUITools.AddChild(_charaGameObj, resourcesManager.LoadObject<GameObject>(path, loadFlag, false));
		}
		
		/// <summary>
		/// 親に(Grid)を追加する
		/// </summary>
		/// <param name="path"></param>
		public GameObject AddChildGrid(string path, bool loadFlag)
		{
			return NGUITools.AddChild(_gridGameObj, resourcesManager.LoadObject<GameObject>(path, loadFlag, false));
		}
		
		/// <summary>
		/// 親に(Grid)を追加する
		/// </summary>
		/// <param name="path"></param>
		public GameObject AddChildGrid(GameObject parentObj, string path, bool loadFlag)
		{
			// Despite its name, this overload parents the copy under the caller's parentObj rather
			// than the grid layer.
			return NGUITools.AddChild(parentObj, resourcesManager.LoadObject<GameObject>(path, loadFlag, false));
		}
		
		/// <summary>
		/// 親に(Effect)を追加する
		/// </summary>
		/// <param name="path"></param>
		public GameObject AddChildEffect(string path, bool loadFlag)
		{
			return NGUITools.AddChild(_effectGameObj, resourcesManager.LoadObject<GameObject>(path, loadFlag, false));
		}
		
		/// <summary>
		/// 親に(UICenter)を追加する
		/// </summary>
		/// <param name="path"></param>
		public GameObject AddChildUICenter(string path, bool loadFlag)
		{
			// Uses the RoomUIManager cached by Init, so it needs Init to have run first.
			return NGUITools.AddChild(roomUIManager.roomUICenter.gameObject, resourcesManager.LoadObject<GameObject>(path, loadFlag, false));
		}
		
		/// <summary>
		/// 親に(MapRoot)を追加し、コンポーネントを設定.
		/// </summary>
		/// <param name="childGameObj"></param>
		public T AddChildMap<T>(GameObject childGameObj) where T : Component
		{
			// The generic overloads attach a new T to the fresh copy with AddComponent rather than
			// fetching a T the prefab may already carry. They return that component, and the
			// instance can be reached through its gameObject.
			return NGUITools.AddChild(_mapGameObj, childGameObj).AddComponent<T>();
		}
		
		/// <summary>
		/// 親に(Scaling)を追加し、コンポーネントを設定.
		/// </summary>
		/// <param name="childGameObj"></param>
		public T AddChildScaling<T>(GameObject childGameObj) where T : Component
		{
			return NGUITools.AddChild(_scalingGameObj, childGameObj).AddComponent<T>();
		}
		
		/// <summary>
		/// 親に(Object)を追加し、コンポーネントを設定.
		/// </summary>
		/// <param name="childGameObj"></param>
		public T AddChildObject<T>(GameObject childGameObj) where T : Component
		{
			return NGUITools.AddChild(_mapObjGameObj, childGameObj).AddComponent<T>();
		}
		
		/// <summary>
		/// 親に(Item)を追加し、コンポーネントを設定.
		/// </summary>
		/// <param name="childGameObj"></param>
		public T AddChildItem<T>(GameObject childGameObj) where T : Component
		{
			return NGUITools.AddChild(_itemGameObj, childGameObj).AddComponent<T>();
		}
		
		/// <summary>
		/// 親に(Chara)を追加し、コンポーネントを設定.
		/// </summary>
		/// <param name="childGameObj"></param>
		public T AddChildChara<T>(GameObject childGameObj) where T : Component
		{
			return NGUITools.AddChild(_charaGameObj, childGameObj).AddComponent<T>();
		}
		
		/// <summary>
		/// 親に(Grid)を追加し、コンポーネントを設定.
		/// </summary>
		/// <param name="childGameObj"></param>
		public T AddChildGrid<T>(GameObject childGameObj) where T : Component
		{
			return NGUITools.AddChild(_gridGameObj, childGameObj).AddComponent<T>();
		}
		
		/// <summary>
		/// 親に(Effect)を追加し、コンポーネントを設定.
		/// </summary>
		/// <param name="childGameObj"></param>
		public T AddChildEffect<T>(GameObject childGameObj) where T : Component
		{
			return NGUITools.AddChild(_effectGameObj, childGameObj).AddComponent<T>();
		}
		
		/// <summary>
		/// 親に(UICenter)を追加し、コンポーネントを設定.
		/// </summary>
		/// <param name="childGameObj"></param>
		public T AddChildUICenter<T>(GameObject childGameObj) where T : Component
		{
			// Like the non-generic GameObject version, it fetches RoomUIManager on each call
			// instead of using the cached field.
			return NGUITools.AddChild(SingletonMonoBehaviour<RoomUIManager>.instance.roomUICenter.gameObject, childGameObj).AddComponent<T>();
		}
		
		/// <summary>
		/// 親に(MapRoot)を追加し、コンポーネントを設定.
		/// </summary>
		/// <param name="path"></param>
		public T AddChildMap<T>(string path, bool loadFlag) where T : Component
		{
			// Loads by path, instantiates under the map layer, then attaches T; this needs Init,
			// as the other path overloads do.
			return NGUITools.AddChild(_mapGameObj, resourcesManager.LoadObject<GameObject>(path, loadFlag, false)).AddComponent<T>();
		}
		
		/// <summary>
		/// 親に(Scaling)を追加し、コンポーネントを設定.
		/// </summary>
		/// <param name="path"></param>
		public T AddChildScaling<T>(string path, bool loadFlag) where T : Component
		{
			return NGUITools.AddChild(_scalingGameObj, resourcesManager.LoadObject<GameObject>(path, loadFlag, false)).AddComponent<T>();
		}
		
		/// <summary>
		/// 親に(Object)を追加し、コンポーネントを設定.
		/// </summary>
		/// <param name="path"></param>
		public T AddChildObject<T>(string path, bool loadFlag) where T : Component
		{
			return NGUITools.AddChild(_mapObjGameObj, resourcesManager.LoadObject<GameObject>(path, loadFlag, false)).AddComponent<T>();
		}
		
		/// <summary>
		/// 親に(Item)を追加し、コンポーネントを設定.
		/// </summary>
		/// <param name="path"></param>
		public T AddChildItem<T>(string path, bool loadFlag) where T : Component
		{
			return NGUITools.AddChild(_itemGameObj, resourcesManager.LoadObject<GameObject>(path, loadFlag, false)).AddComponent<T>();
		}
		
		/// <summary>
		/// 親に(Chara)を追加し、コンポーネントを設定.
		/// </summary>
		/// <param name="path"></param>
		public T AddChildChara<T>(string path, bool loadFlag) where T : Component
		{
			return NGUITools.AddChild(_charaGameObj, resourcesManager.LoadObject<GameObject>(path, loadFlag, false)).AddComponent<T>();
		}
		
		/// <summary>
		/// 親に(Grid)を追加し、コンポーネントを設定.
		/// </summary>
		/// <param name="path"></param>
		public T AddChildGrid<T>(string path, bool loadFlag) where T : Component
		{
			return NGUITools.AddChild(_gridGameObj, resourcesManager.LoadObject<GameObject>(path, loadFlag, false)).AddComponent<T>();
		}
		
		/// <summary>
		/// 親に(Effect)を追加し、コンポーネントを設定.
		/// </summary>
		/// <param name="path"></param>
		public T AddChildEffect<T>(string path, bool loadFlag) where T : Component
		{
			return NGUITools.AddChild(_effectGameObj, resourcesManager.LoadObject<GameObject>(path, loadFlag, false)).AddComponent<T>();
		}
		
		/// <summary>
		/// 親に(UICenter)を追加し、コンポーネントを設定.
		/// </summary>
		/// <param name="path"></param>
		public T AddChildUICenter<T>(string path, bool loadFlag) where T : Component
		{
			// Depends on both fields cached by Init: the loader and the RoomUIManager whose
			// roomUICenter becomes the parent.
			return NGUITools.AddChild(roomUIManager.roomUICenter.gameObject, resourcesManager.LoadObject<GameObject>(path, loadFlag, false)).AddComponent<T>();
		}
    }
}
