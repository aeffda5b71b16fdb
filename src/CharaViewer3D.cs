/*
 * Shows one character card as a 3D model in its own camera viewport, with a camera controller
 * driven by input. Create instantiates the prefab. Init cancels the parent's scale and builds the
 * camera and controller from a ViewerParam. ChangeCharacter builds a hidden character from the
 * master card and chara data, which must be set first. LoadAll, LoadModel and LoadAnimation then
 * download and load asset bundles as coroutines, show the mesh and fill the clip list. The shared
 * _isLoading flag is cleared only by the outermost loader, and OnDestroy releases the model and
 * animation bundle groups.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharaViewer3D : MonoBehaviour
{
	/// <summary>
	/// Passed by ref to Init and SetupCamera; _viewportRect goes straight to Camera.rect, so it is
	/// in normalized viewport units, and _controllLockFlags is a bitmask of ControllType values.
	/// </summary>
	public struct ViewerParam
	{
		public Rect _viewportRect;
		public Rect _inputRect;
		public Vector3 _cameraOffsetPos;
		public float _cameraDistanceMax;
		public float _cameraDepth;
		public int _controllLockFlags;
		public float _controllRotateSensitivity;
		public float _controllMoveSensitivity;
		public float _controllPinchSensitivity;
		public bool _isUseAssetBundle;
		public bool _isSimpleMode;
	}

	public CharaViewer3DCharacter viewCharacter
	{
		get{ return _viewCharacter; }
	}

	public Stage.MasterCardData masterCardData
	{
		set{ _masterCardData = value; }
	}

	public Stage.MasterCharaData masterCharaData
	{
		set{ _masterCharaData = value; }
	}

	public bool isLoading
	{
		get{ return _isLoading; }
	}

	[SerializeField]
	private GameObject _cameraRoot;
	[SerializeField]
	private GameObject _characterRoot;
	[SerializeField]
	private GameObject _lookTarget;

	/// <summary>
	/// Created by ChangeCharacter and destroyed there when a different model is requested; most
	/// methods below dereference it without a check.
	/// </summary>
	private CharaViewer3DCharacter _viewCharacter = null;
	
	private Stage.MasterCardData _masterCardData = null;
	
	private Stage.MasterCharaData _masterCharaData = null;
	
	/// <summary>
	/// True while any loader coroutine runs; a nested loader leaves it set so the outer LoadAll
	/// clears it.
	/// </summary>
	private bool _isLoading = false;

	private CharaViewer3DCamera _viewCamera = null;
	private CharaViewer3DCameraController _viewCameraController = null;

	private bool _isSimpleMode = false;

	/// <summary>
	/// Bundle names registered through AddAnimationAsset; LoadAnimation downloads them and
	/// UnloadAnimation releases and clears them.
	/// </summary>
	private List<string> _animationAssetList = new List<string>();
	/// <summary>
	/// Instantiated clip copies that ChangeAnimation picks by index.
	/// </summary>
	private List<AnimationClip> _animationList = new List<AnimationClip>();

	private bool _isUseAssetBundle = true;

	/// <summary>
	/// Returns null if instantiation fails or the prefab has no CharaViewer3D; SetParent with false
	/// keeps the prefab's local transform under the new parent.
	/// </summary>
	public static CharaViewer3D Create(GameObject prefab, GameObject parent = null)
	{
		GameObject root = UnityEngine.Object.Instantiate(prefab);
		if(root == null){ return null; }
		if(parent != null) { root.transform.SetParent(parent.transform, false); }

		CharaViewer3D chara_viewer = root.GetComponent<CharaViewer3D>();

		return chara_viewer;
	}

	public static void CalcViewportRect(ref Rect viewport_rect, ref Rect draw_rect)
	{
		CalcViewportRect(ref viewport_rect, draw_rect.x, draw_rect.y, draw_rect.width, draw_rect.height);
	}

	/// <summary>
	/// Converts a pixel rect with a top-left origin into a normalized viewport rect with a
	/// bottom-left origin.
	/// </summary>
	public static void CalcViewportRect(ref Rect viewport_rect, float x, float y, float width, float height)
	{
		// 大きさを求める
		viewport_rect.width = width / Screen.width;
		viewport_rect.height = height / Screen.height;

		// 縦方向の位置を求める
		viewport_rect.x = x / Screen.width;
		// Flips the vertical axis: on a 1920x1080 screen, x=0, y=0, width=960, height=540 gives
		// width 0.5, height 0.5, x 0 and y = 1 - 0 - 0.5 = 0.5, the top-left quarter.
		viewport_rect.y = 1.0f - (y / Screen.height) - viewport_rect.height;
	}

	/// <summary>
	/// Default before Init overrides it from ViewerParam.
	/// </summary>
	void Awake()
	{
		_isUseAssetBundle = true;
	}
	
	void OnDestroy()
	{
		UnloadModel();

		UnloadAnimation();
	}

	public void Init(ref ViewerParam viewer_param)
	{
		_isUseAssetBundle = viewer_param._isUseAssetBundle;

		_isSimpleMode = viewer_param._isSimpleMode;

		// Inverse of the world scale, so the viewer ends up at world scale 1 whatever its parent;
		// a parent scale of 2 gives a local scale of 0.5.
		float parent = 1.0f / transform.lossyScale.x;
		float parentscale_y = 1.0f / transform.lossyScale.y;
		float z = 1.0f / transform.lossyScale.z;
		transform.localScale = new Vector3(parent, parentscale_y, z);

		SetupCamera(ref viewer_param);
	}

	public void SetupCamera(ref ViewerParam viewer_param)
	{
		// Without a camera root, neither the camera nor the controller is created and both stay
		// null.
		if(_cameraRoot == null){ return; }

		// Reuses a camera already present in the prefab's children; otherwise it creates one under
		// the camera root.
		_viewCamera = GetComponentInChildren<CharaViewer3DCamera>();
		if(_viewCamera == null)
		{
			GameObject camera = new GameObject();
			_viewCamera = camera.AddComponent<CharaViewer3DCamera>();
			_viewCamera.transform.SetParent(_cameraRoot.transform, false);
		}

		_viewCamera.myCamera.rect = viewer_param._viewportRect;
		_viewCamera.myCamera.depth = viewer_param._cameraDepth;
		_viewCamera.offsetPosition = viewer_param._cameraOffsetPos;
		_viewCamera.distanceMax = viewer_param._cameraDistanceMax;
		_viewCamera.isSimpleMode = viewer_param._isSimpleMode;

		// Pins the look target to the camera's position and rotation; LoadModel makes it the
		// character's eye target, so the eyes follow the camera.
		_lookTarget.transform.SetParent(_viewCamera.transform);
		_lookTarget.transform.localPosition = Vector3.zero;
		_lookTarget.transform.localEulerAngles = Vector3.zero;
		
		_viewCameraController = gameObject.AddComponent<CharaViewer3DCameraController>();
		_viewCameraController.viewCamera = _viewCamera;
		_viewCameraController.inputLimit = viewer_param._inputRect;
		_viewCameraController.controllLockFlags = viewer_param._controllLockFlags;
		_viewCameraController.rotateSensitivity = viewer_param._controllRotateSensitivity;
		_viewCameraController.moveSensitivity = viewer_param._controllMoveSensitivity;
		_viewCameraController.pinchSensitivity = viewer_param._controllPinchSensitivity;
		_viewCameraController.isSimpleMode = viewer_param._isSimpleMode;
	}

	public void SetCameraHeightLimit(float min_height, float max_height)
	{
		_viewCamera.minHeight = min_height;
		_viewCamera.maxHeight = max_height;
	}

	/// <summary>
	/// Needs a created character: the lower limit is the Hip bone height and the upper limit is the
	/// character's height.
	/// </summary>
	public void SetCameraHeightLimitCharaBase()
	{
		_viewCamera.minHeight = _viewCharacter.GetLookAtPosition("Hip").y;
		_viewCamera.maxHeight = _viewCharacter.charaHeight;
	}

	public void ChangeOrientation(CharaViewer3DCamera.Orientation orientation, Vector3 offset_pos)
	{
		_viewCamera.ChangeOrientation(orientation);

		_viewCamera.offsetPosition = offset_pos;

		// Landscape resets the camera distance and Portrait sets the camera height to the Root
		// bone; any other orientation changes only the orientation and the offset.
		switch(orientation)
		{
			case CharaViewer3DCamera.Orientation.Landscape:
			_viewCamera.CameraDistance(0f);
			break;
		case CharaViewer3DCamera.Orientation.Portrait:
			_viewCamera.SetCameraHeight(_viewCharacter.GetLookAtPosition("Root").y);
			break;
		}
	}

	public bool isExistAllAssetBundle()
	{
		if(isExistModelAssetBundle() == false)
		{
			return false;
		}

		return isExistAnimationAssetBundle();
	}

	/// <summary>
	/// Asks the character data for its bundle names at the current LOD; an empty list counts as all
	/// present.
	/// </summary>
	public bool isExistModelAssetBundle()
	{
		List<string> load_asset_group = new List<string>();
		_viewCharacter.data.GetLoadCharacterAssetBundle(ref load_asset_group, _viewCharacter.isLod);
		
		Stage.ResourcesManager resources_manager = Stage.ResourcesManager.instance;

		for(int index = 0; index < load_asset_group.Count; index++)
		{
			if(resources_manager.ExistsAssetBundle(load_asset_group[index]) == false)
			{
				return false;
			}
		}

		return true;
	}

	public bool isExistAnimationAssetBundle()
	{
		Stage.ResourcesManager resources_manager = Stage.ResourcesManager.instance;

		for(int index = 0; index < _animationAssetList.Count; index++)
		{
			if(resources_manager.ExistsAssetBundle(_animationAssetList[index]) == false)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Returns false and keeps the current model when isDifferentModel finds nothing to change; a
	/// card id missing from either dictionary makes the indexer throw.
	/// </summary>
	public bool ChangeCharacter(int card_id, int change_dress_id = 0, bool is_lod = false)
	{
		if(isDifferentModel(card_id, change_dress_id, is_lod) == false)
		{
			return false;
		}

		if(_viewCharacter != null)
		{
			UnloadModel();

			UnloadAnimation();

			// Destroyed at once rather than at frame end, so the old character is gone before the
			// new one is added under the same root.
			DestroyImmediate(_viewCharacter.gameObject);
			_viewCharacter = null;
		}

		GameObject chara = new GameObject();
		_viewCharacter = chara.AddComponent<CharaViewer3DCharacter>();
		if(_characterRoot != null)
		{
			_viewCharacter.transform.SetParent(_characterRoot.transform, false);
		}

		Stage.MasterCardData.CardData card_data = _masterCardData.dictionary[card_id];
		Stage.MasterCharaData.CharaData chara_data = _masterCharaData.dictionary[(int)card_data.charaId];
		_viewCharacter.Initialize(card_data, chara_data, _viewCamera.myCamera, change_dress_id, is_lod);

		// Kept hidden until LoadModel has built its resources.
		_viewCharacter.SetMeshActive(false);

		return true;
	}

	/// <summary>
	/// Runs the model load, then the animation load; both see _isLoading already true, so it stays
	/// set until the callback has run.
	/// </summary>
	public System.Collections.IEnumerator LoadAll(System.Collections.Generic.List<string> animation_resourece_list, System.Action callback = null)
	{
		_isLoading = true;

		yield return StartCoroutine(LoadModel());

		yield return StartCoroutine(LoadAnimation(animation_resourece_list));

		if(callback != null) { callback(); }

		_isLoading = false;

		yield break;
	}

	public void SaveCamera()
	{
		_viewCamera.SaveCamera();
	}

	public void ResetCamera()
	{
		_viewCamera.Reset();
	}

	public void SetCameraActive(bool is_active)
	{
		if(_viewCamera == null || _viewCamera.myCamera == null){ return; }

		_viewCamera.myCamera.enabled = is_active;
	}

	/// <summary>
	/// Replaces the whole mask; Add sets bits with OR and Sub clears them with AND NOT, so flags 3
	/// minus type 1 leaves 2.
	/// </summary>
	public void SetCameraControllLockFlag(int lock_flag)
	{
		if(_viewCameraController == null){ return; }

		_viewCameraController.controllLockFlags = lock_flag;
	}

	public void AddCameraControllLockFlag(CharaViewer3DCameraController.ControllType controll_type)
	{
		if(_viewCameraController == null){ return; }

		_viewCameraController.controllLockFlags |= (int)controll_type;
	}

	public void SubCameraControllLockFlag(CharaViewer3DCameraController.ControllType controll_type)
	{
		if(_viewCameraController == null){ return; }

		_viewCameraController.controllLockFlags &= ~(int)controll_type;
	}

	public System.Collections.IEnumerator LoadModel(System.Action callback = null)
	{
		// Remembers whether an outer LoadAll already set the flag, so this call does not clear it
		// early.
		bool is_prev_loading = _isLoading;

		_isLoading = true;

		if(_isUseAssetBundle == true)
		{
			if(_viewCharacter.data == null){ yield break; }
			
			List<string> assetbundle_name_list = new List<string>();
			// Shader bundles for indices 0 to 3 go first; the character's own bundles are appended
			// by ref, and the whole group is downloaded, then loaded.
			for(int index = 0; index < 4; index++)
			{
				assetbundle_name_list.Add(Stage.StageUtil.GetShaderAssetBundlePath(index));
			}
			_viewCharacter.data.GetLoadCharacterAssetBundle(ref assetbundle_name_list, _viewCharacter.isLod);

			yield return StartCoroutine(Stage.ResourcesManager.instance.DownloadAssetGroup(assetbundle_name_list));

			yield return StartCoroutine(Stage.ResourcesManager.instance.LoadAssetGroupAsync(assetbundle_name_list));
		}

		yield return StartCoroutine(_viewCharacter.CreateCharacterResources(_isUseAssetBundle));

		_viewCharacter.SetMeshActive(true);
		
		// Simple mode skips face setup, eye tracking and the per-card behavior.
		if(_isSimpleMode == false)
		{
			_viewCharacter.SetupFace();
			_viewCharacter.SetEyeTarget(_lookTarget);

			_viewCharacter.eyeTargetTrans = _lookTarget.transform;
			_viewCharacter.targetCameraTransform = _viewCamera.myCamera.transform;

			// カードでのビヘイビアの設定
			Stage.Master3DCharaData.Behavior behavior;
			Stage.MasterDataManager.instance.master3DCharaData.GetBehavior(_viewCharacter.data._charaId, _viewCharacter.data._cardId, out behavior);
			_viewCharacter.Behavior = behavior;
		}

		if(callback != null) { callback(); }

		if(is_prev_loading == false)
		{
			_isLoading = false;
		}

		yield break;
	}

	/// <summary>
	/// Releases only the character bundles for the current LOD; the shader bundles added in
	/// LoadModel are not in this list.
	/// </summary>
	public void UnloadModel()
	{
		if(_viewCharacter == null){ return; }

		if(Stage.ResourcesManager.IsInstanceEmpty() == true){ return; }

		List<string> assetbundle_name_list = new List<string>();
		_viewCharacter.data.GetLoadCharacterAssetBundle(ref assetbundle_name_list, _viewCharacter.isLod);
		Stage.ResourcesManager.instance.RemoveAssetGroup(assetbundle_name_list);
	}

	/// <summary>
	/// Decides whether the requested card, dress and LOD need a new model. No character or simple
	/// mode always counts as different; then the chara id, the normalized dress id and the LOD are
	/// compared in that order.
	/// </summary>
	public bool isDifferentModel(int card_id, int change_dress_id = 0, bool is_lod = false)
	{
		if(_viewCharacter == null){ return true; }

		if(_isSimpleMode == true) { return true; }

		int chara_id = (int)_masterCardData.dictionary[card_id].charaId;
		if(_viewCharacter.data._charaId != chara_id){ return true; }

		int model_dress_id = Stage.StageUtil.GetModelDressId(card_id);
		// A non-unit dress id of 0 or 100 and above becomes the card's model dress id, so passing
		// 0 with the current card and LOD returns false.
		if(Stage.DressUtil.IsUnitDressId(change_dress_id) == false)
		{
			if(change_dress_id == 0 || change_dress_id >= 100) // 初期値か100以上(ユーザーのドレス)だった場合
			{
				change_dress_id = model_dress_id;
			}
		}
		if(Stage.DressUtil.IsUnitDressId(change_dress_id) == true)
		{
			// Unit dress ids are mapped to a model id using the character's id and attribute
			// before comparison.
			change_dress_id = Stage.DressUtil.ConvertUnitDressModelId(change_dress_id, _viewCharacter.data._charaId, (Stage.GameDefine.eAttributeType)_viewCharacter.data._attribute);
		}

		if(_viewCharacter.data.activeDressId != change_dress_id){ return true; }

		if(_viewCharacter.isLod != is_lod){ return true; }


		return false;
	}

	public void SetModelActive(bool is_active)
	{
		if(_viewCharacter == null){ return; }

		_viewCharacter.SetMeshActive(is_active);
	}

	public void AddAnimationAsset(string assetbundle_name)
	{
		_animationAssetList.Add(assetbundle_name);
	}

	/// <summary>
	/// Fills _animationList from resource names after the registered bundles are loaded; objects
	/// that fail to load are skipped, so clip indices match the resource list only when every load
	/// succeeds.
	/// </summary>
	public System.Collections.IEnumerator LoadAnimation(System.Collections.Generic.List<string> animation_resourece_list, System.Action callback = null)
	{
		bool is_prev_loading = _isLoading;

		_isLoading = true;

		if(_isUseAssetBundle == true)
		{
			yield return StartCoroutine(Stage.ResourcesManager.instance.DownloadAssetGroup(_animationAssetList));

			yield return StartCoroutine(Stage.ResourcesManager.instance.LoadAssetGroupAsync(_animationAssetList));
		}

		_animationList.Clear();
		// Presized to the request count to avoid regrowth while adding.
		_animationList.Capacity = animation_resourece_list.Count;

		for(int index = 0; index < animation_resourece_list.Count; index++)
		{
			Object loaded_object = Stage.ResourcesManager.instance.LoadObject(animation_resourece_list[index], _isUseAssetBundle);
			if(loaded_object == null){ continue; }
			// A loaded object that is not an AnimationClip becomes a null entry, which
			// ChangeAnimation ignores.
			AnimationClip clip = UnityEngine.Object.Instantiate(loaded_object) as AnimationClip;

			_animationList.Add(clip);
		}

		if(callback != null) { callback(); }

		if(is_prev_loading == false)
		{
			_isLoading = false;
		}

		yield break;
	}

	public void UnloadAnimation()
	{
		// Nothing is released for an empty list; otherwise the list is cleared only after the
		// group is removed.
		if(_animationAssetList == null || _animationAssetList.Count == 0) { return; }

		if(Stage.ResourcesManager.IsInstanceEmpty() == true){ return; }

		Stage.ResourcesManager.instance.RemoveAssetGroup(_animationAssetList);

		_animationAssetList.Clear();
	}

	public void ChangeAnimation(int animation_index, bool is_pause)
	{
		// Ignores an index at or past the end of the list and null entries.
		if(animation_index >= _animationList.Count || _animationList[animation_index] == null)
		{
			return;
		}
		// Plays the clip looped, applies the pause state, then eases the camera's look target
		// toward the Neck bone.
		_viewCharacter.SetBodyAnimation(_animationList[animation_index], false, WrapMode.Loop);

		_viewCharacter.PauseAnimation(is_pause);

		_viewCamera.SetTargetLookAtPosition(_viewCharacter.GetLookAtPosition("Neck"), 0.75f);
	}

	public void PauseAnimation(bool is_pause)
	{
		_viewCharacter.PauseAnimation(is_pause);
	}

	public void ResetCharaCloth()
	{
		_viewCharacter.ResetCloth();
	}
}
