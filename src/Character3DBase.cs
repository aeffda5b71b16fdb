using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Stage;

/// <summary>
/// Base of a 3D character: which card, dress and body it shows, the models that make it up,
/// the nodes its subclasses turn (head, neck, face), its face controller and its body motion.
/// The drawing, animation and cloth are the engine's; this holds their state.
/// </summary>
public class Character3DBase : MonoBehaviour
{
	/// <summary>
	/// What a character is made of: the card and chara, and the ids of its dress, accessory and
	/// body that pick its models.
	/// </summary>
	public class CharacterData
	{
		public int _cardId;
		public int _charaId;
		public int _dressId;
		public int _accId;
		public int _heightId;
		public int _weightId;
		public int _bustId;
		public int _skinId;
		/// <summary>
		/// The card's attribute less one, as the body and accessory textures are numbered.
		/// </summary>
		public int _colorId;
		/// <summary>
		/// The card's attribute (GameDefine.eAttributeType).
		/// </summary>
		public int _attribute;
		/// <summary>
		/// Height of the chara in centimetres.
		/// </summary>
		public int _height;

		public CharacterData(int cardId, int charaId, int dressId, int accId, int heightId, int weightId, int bustId, int skinId, int colorId, int height)
		{
			_cardId = cardId;
			_charaId = charaId;
			_dressId = dressId;
			_accId = accId;
			_heightId = heightId;
			_weightId = weightId;
			_bustId = bustId;
			_skinId = skinId;
			_colorId = colorId;
			_attribute = colorId + 1;
			_height = height;
		}

		/// <summary>
		/// The dress the models are made with; 0 stands for the default dress.
		/// </summary>
		public int activeDressId
		{
			get { return (_dressId == 0) ? StageUtil.DEFAULT_DRESS_ID : _dressId; }
		}

		/// <summary>
		/// Adds the asset bundles of the character's models and textures to the list.
		/// </summary>
		public void GetLoadCharacterAssetBundle(ref List<string> assetBundleList, bool isLod)
		{
			assetBundleList.Add(StageUtil.GetFaceAssetBundlePathDirect(_charaId, activeDressId, 0));
			assetBundleList.Add(StageUtil.GetBodyAssetBundlePathDirect(activeDressId));
			assetBundleList.Add(StageUtil.GetBodyMeshAssetBundlePathDirect(activeDressId, _heightId, _weightId, _bustId, isLod));
			assetBundleList.Add(StageUtil.GetBodyTextureAssetPathDirect(activeDressId, _skinId, _bustId, _colorId));
			// A dress without a common accessory has none to load.
			string accMesh = StageUtil.GetAccessoryMeshAssetPathDirect(_accId);
			if (!string.IsNullOrEmpty(accMesh))
			{
				assetBundleList.Add(accMesh);
				assetBundleList.Add(StageUtil.GetAccessoryTextureAssetPathDirect(_accId, _colorId));
			}
		}
	}

	private const string NODE_HEAD = "Head";
	private const string NODE_NECK = "Neck";

	protected CharacterData _data = null;
	public CharacterData data { get { return _data; } }

	protected bool _isLod = false;
	/// <summary>
	/// Whether the light (level of detail) body is used.
	/// </summary>
	public bool isLod { get { return _isLod; } }

	/// <summary>
	/// When true the models show as soon as they are made; otherwise SetMeshActive shows them.
	/// </summary>
	protected bool _isMeshActiveAuto = true;
	protected bool _isMeshActive = false;

	protected Camera _camera = null;
	protected GameObject _bodyMesh = null;
	protected GameObject _headMesh = null;
	protected GameObject _accMesh = null;

	protected Transform _bodyNodeHead = null;
	public Transform bodyNodeHead { get { return _bodyNodeHead; } }
	protected Transform _bodyNodeNeck = null;
	protected Transform _faceNodeHead = null;

	protected LipSyncController _lipSyncController = null;
	protected Transform _eyeTarget = null;

	protected AnimationClip _bodyAnimation = null;
	protected WrapMode _bodyAnimationWrapMode = WrapMode.Default;
	protected bool _isAnimationPause = false;

	/// <summary>
	/// Height of the chara in world units (metres).
	/// </summary>
	public float charaHeight
	{
		get { return (_data != null) ? _data._height * 0.01f : 0f; }
	}

	protected virtual void Awake()
	{
	}

	protected virtual void Update()
	{
	}

	private void LateUpdate()
	{
		AlterLateUpdate();
	}

	/// <summary>
	/// Runs after the frame's animation; subclasses turn nodes here on top of the motion.
	/// </summary>
	public virtual void AlterLateUpdate()
	{
	}

	/// <summary>
	/// Sets which card the character shows. changeDressId 0, or 100 and above, gives the card's
	/// own dress; a unit dress is turned into its model for this chara and attribute.
	/// </summary>
	public void Initialize(MasterCardData.CardData cardData, MasterCharaData.CharaData charaData, Camera camera, int changeDressId, bool isLod)
	{
		int charaId = (int)charaData.charaId;
		int attribute = (int)cardData.attribute;
		int dressId = changeDressId;
		if (!DressUtil.IsUnitDressId(dressId) && (dressId == GameDefine.DRESS_DONTSET_ID || dressId >= GameDefine.DRESS_SSR_ID))
		{
			dressId = StageUtil.GetModelDressId(cardData);
		}
		if (DressUtil.IsUnitDressId(dressId))
		{
			dressId = DressUtil.ConvertUnitDressModelId(dressId, charaId, (GameDefine.eAttributeType)attribute);
		}

		_data = new CharacterData(
			(int)cardData.id,
			charaId,
			dressId,
			StageUtil.GetModelAccId(cardData),
			(int)charaData.modelHeightId,
			(int)charaData.modelWeightId,
			(int)charaData.modelBustId,
			(int)charaData.modelSkinId,
			attribute - 1,
			(int)charaData.height);
		_camera = camera;
		_isLod = isLod;
	}

	/// <summary>
	/// Sets the character from data made beforehand, as the Director does for the stage.
	/// </summary>
	public void SetData(CharacterData characterData, bool isLod)
	{
		_data = characterData;
		_isLod = isLod;
	}

	/// <summary>
	/// Makes the character's models from the loaded resources and finds the nodes to turn.
	/// </summary>
	public IEnumerator CreateCharacterResources(bool isUseAssetBundle)
	{
		if (_data == null)
		{
			yield break;
		}
		ResourcesManager resourcesManager = SingletonMonoBehaviour<ResourcesManager>.instance;
		int dressId = _data.activeDressId;

		_headMesh = CreateModel(resourcesManager.LoadObject(StageUtil.GetFaceMeshPathDirect(_data._charaId, dressId, 0), isUseAssetBundle));
		_bodyMesh = CreateModel(resourcesManager.LoadObject(StageUtil.GetBodyMeshPathDirect(dressId, _data._heightId, _data._weightId, _data._bustId, _isLod), isUseAssetBundle));
		string accPath = StageUtil.GetAccessoryMeshPathDirect(_data._accId);
		if (!string.IsNullOrEmpty(accPath))
		{
			_accMesh = CreateModel(resourcesManager.LoadObject(accPath, isUseAssetBundle));
		}

		if (_bodyMesh != null)
		{
			_bodyNodeHead = GameObjectUtility.FindChild(NODE_HEAD, _bodyMesh.transform);
			_bodyNodeNeck = GameObjectUtility.FindChild(NODE_NECK, _bodyMesh.transform);
		}
		if (_headMesh != null)
		{
			_faceNodeHead = GameObjectUtility.FindChild(NODE_HEAD, _headMesh.transform);
		}
		_lipSyncController = new LipSyncController();

		SetMeshActive(_isMeshActiveAuto);
		yield break;
	}

	private GameObject CreateModel(Object resource)
	{
		GameObject model = (resource != null) ? Instantiate(resource) as GameObject : null;
		if (model != null)
		{
			model.transform.SetParent(transform, false);
		}
		return model;
	}

	public void SetMeshActive(bool isActive)
	{
		_isMeshActive = isActive;
		if (_bodyMesh != null) { _bodyMesh.SetActive(isActive); }
		if (_headMesh != null) { _headMesh.SetActive(isActive); }
		if (_accMesh != null) { _accMesh.SetActive(isActive); }
	}

	/// <summary>
	/// Keeps the object the character's eyes are to follow; nothing here turns the eyes.
	/// </summary>
	public void SetEyeTarget(GameObject target)
	{
		_eyeTarget = (target != null) ? target.transform : null;
	}

	/// <summary>
	/// Keeps the body's motion, its wrap mode and whether it is paused; nothing here plays the
	/// motion or moves a node.
	/// </summary>
	public void SetBodyAnimation(AnimationClip clip, bool isPause, WrapMode wrapMode)
	{
		_bodyAnimation = clip;
		_bodyAnimationWrapMode = wrapMode;
		_isAnimationPause = isPause;
	}

	/// <summary>
	/// Keeps whether the body's motion is paused.
	/// </summary>
	public void PauseAnimation(bool isPause)
	{
		_isAnimationPause = isPause;
	}

	/// <summary>
	/// Puts the clothes back at rest after a jump in the motion; the cloth itself is simulated by
	/// the engine.
	/// </summary>
	public void ResetCloth()
	{
	}
}
