/*
 * Wraps a Spine SkeletonAnimation, added during Init, for characters, guests, room items and
 * effects. Each Change* method loads a SkeletonDataAsset from a formatted resource path, in some
 * cases falling back to a substitute, and hands it to ChangeSkeletonDataAsset. That method
 * detaches the old start, end and event handlers, resets the skeleton, attaches new start and end
 * handlers and builds a new colour property block. The start and end handlers keep animeName and
 * isPlayAnime current, and PlayAnimeEx reads animeName. Character animation loading goes through
 * the StageSpineResourceManager given to Init.
 */
using UnityEngine;
using Spine;

namespace Stage
{
	public class SpineAnimation : MonoBehaviour
	{
		//--------------------------------------------------------------------------------
		// 定数.

		/// <summary>
		/// スパインの基本Depth
		/// </summary>
		public const int BASIC_SPINE_DEPTH = 20000;

		//======= キャラクタースパインを表示する際のスケール値======
		public const float SPINE_SCALE	= 0.5f;

		// スパインの画像はプレハブ化してASSETに挟む。中にカードのIDを入れる
		// spineは[card+cardid+SkletonData].prefab
		// carsAssetは[card+cardid+SpriteTexture]
		// となる
		public const string SPC_NAME = "Card/{0:000000}/spine/SPC{0:000000}_SkeletonData";
		/// <summary>
		/// The format strings zero-pad the IDs: itemID 123 and level 2 give
		/// Room/Spine/RoomItem/000123/02/SPIB000123_02_SkeletonData. The L and R forms add the
		/// letter after the level.
		/// </summary>
		public const string SPIB_NAME = "Room/Spine/RoomItem/{0:000000}/{1:00}/SPIB{0:000000}_{1:00}_SkeletonData";
		public const string SPIBL_NAME = "Room/Spine/RoomItem/{0:000000}/{1:00}/SPIB{0:000000}_{1:00}L_SkeletonData";
		public const string SPIBR_NAME = "Room/Spine/RoomItem/{0:000000}/{1:00}/SPIB{0:000000}_{1:00}R_SkeletonData";
		
		public const string SPIF_NAME = "Room/Spine/RoomItem/{0:000000}/{1:00}/SPIF{0:000000}_{1:00}_SkeletonData";
		public const string SPIFL_NAME = "Room/Spine/RoomItem/{0:000000}/{1:00}/SPIF{0:000000}_{1:00}L_SkeletonData";
		public const string SPIFR_NAME = "Room/Spine/RoomItem/{0:000000}/{1:00}/SPIF{0:000000}_{1:00}R_SkeletonData";
		
		/// <summary>
		/// Effect IDs are padded to four digits, so 5 becomes 0005.
		/// </summary>
		public const string SPE_NAME = "Room/Spine/RoomEffect/{0:0000}/SPE{0:0000}_SkeletonData";

		/// <summary>
		/// Shared animation data for character skeletons; CreateCharaAsset picks S when spineSize
		/// is 0 and N otherwise.
		/// </summary>
		public const string SPC_SKELETON_S_ANIMETION_NAME = "Room/Spine/Common/SPSkeletonS.cysp";
		public const string SPC_SKELETON_N_ANIMETION_NAME = "Room/Spine/Common/SPSkeletonN.cysp";

		public const string SPC_GUEST_NAME = "Room/Spine/RoomGuest/{0:000000}/SPG{0:000000}_SkeletonData";

		//--------------------------------------------------------------------------------
		// プロパティ.

		public SkeletonAnimation	skeletonAnimation { get { return _skeletonAnimation; } }

		/// <summary>
		/// Kept equal to the renderer's sortingOrder by SetDepth.
		/// </summary>
		public int					depth { get { return _depth; } }

		/// <summary>
		/// Raised by the Start handler and lowered by the End handler of the current skeleton's
		/// state.
		/// </summary>
		public bool					isPlayAnime { get { return _isPlayAnime; } }

		/// <summary>
		/// Recorded from AnimationName when a track starts, not when PlayAnime is called.
		/// </summary>
		public string				animeName { get { return _animeName; } }

		//--------------------------------------------------------------------------------
		// 内部変数.
		private SkeletonAnimation	_skeletonAnimation;
		private int					_depth;

		/// <summary>
		/// Stored so that DestroyCallBack can unsubscribe these exact instances before the skeleton
		/// data is swapped.
		/// </summary>
		private Spine.AnimationState.StartEndDelegate	_startEndDelegate;
		private Spine.AnimationState.StartEndDelegate	_startStartDelegate;
		private Spine.AnimationState.EventDelegate		_eventDelegate;

		private bool				_isPlayAnime;

		private Renderer			_renderer;
		/// <summary>
		/// Created by ChangeSkeletonDataAsset, so SetColor needs a Change* call first.
		/// </summary>
		private MaterialPropertyBlock	_materialPropertyBlock;
		private int 				_colorID;
		private string				_animeName = string.Empty;

		/// <summary>
		/// Optional. IsEnableAnimationId treats null as enabled, while loading and unloading call
		/// it directly and so need one to be set.
		/// </summary>
		private StageSpineResourceManager	_resouceManager;

		//--------------------------------------------------------------------------------
		// パブリックメソッド.
		public void Init(GameObject parentGameObject, StageSpineResourceManager resouceManager = null)
		{
			// The MeshRenderer is looked up after the SkeletonAnimation is added, and SetDepth
			// needs it, so the order of these steps matters.
			_skeletonAnimation = gameObject.AddComponent<SkeletonAnimation>();
			
			transform.parent = parentGameObject.transform;
			// Vector2.one converts to a Vector3 of (1, 1, 0).
			transform.localScale = Vector2.one;
			
			_renderer = GetComponent<MeshRenderer>();

			SetDepth(BASIC_SPINE_DEPTH);

			_resouceManager = resouceManager;
		}

		/// <summary>
		/// Same as the other Init but keeps the current parent.
		/// </summary>
		public void Init(StageSpineResourceManager resouceManager = null)
		{
			_skeletonAnimation = gameObject.AddComponent<SkeletonAnimation>();

			transform.localScale = Vector2.one;
			
			_renderer = GetComponent<MeshRenderer>();
			
			SetDepth(BASIC_SPINE_DEPTH);

			_resouceManager = resouceManager;
		}

		public void SetDepth(int depth)
		{
			_depth = depth;
			
			_renderer.sortingOrder = depth;
		}

		public void SetColor(Color color)
		{
			// Sets _Color through the block, so the material asset itself is not edited.
			_materialPropertyBlock.SetColor(_colorID, color);
			_renderer.SetPropertyBlock(_materialPropertyBlock);
		}

		public bool IsAnimation(string animeName)
		{
			return _skeletonAnimation.skeleton.data.IsAnimation(animeName);
		}

		public System.Collections.Generic.Dictionary<string, Spine.Animation> GetAnimations()
		{
			return _skeletonAnimation.skeleton.data.animations;
		}

		//--------------------------------------------------------------------------------
		// プライベートメソッド

		void ChangeSkeletonDataAsset(SkeletonDataAsset skeletonDataAsset)
		{

			// Handlers leave the current state before the asset is swapped and Reset, then are
			// attached to whatever state Reset leaves. The event delegate is dropped and not added
			// back, so SetAnimeEventDelegate has to be called again after each change.
			DestroyCallBack();
			
			_skeletonAnimation.skeletonDataAsset = skeletonDataAsset;
			// Scale is set on the asset before Reset so the rebuilt skeleton uses 0.5.
			_skeletonAnimation.skeletonDataAsset.scale = SPINE_SCALE;
			gameObject.SetActive(true);
			_skeletonAnimation.Reset();

			EntryCallBack();

			// Each swap starts a new block holding white; the block reaches the renderer only on
			// the next SetColor.
			_colorID = Shader.PropertyToID("_Color");
			_materialPropertyBlock = new MaterialPropertyBlock();
			_materialPropertyBlock.AddColor(_colorID, Color.white);
		}

		public void ChangeSpriteCharacter(int charaCardID, int spineSize)
		{
			ChangeSkeletonDataAsset(CreateCharaAsset(charaCardID, spineSize));
		}

		public void ChangeSpriteGuestCharacter(int guestID)
		{
			ChangeSkeletonDataAsset(CreateGuestCharaAsset(guestID));
		}
		
		public void ChangeSpriteItemBase(int itemID, int level)
		{
			ChangeSkeletonDataAsset(CreateItemBaseAsset(itemID, level));
		}

		public void ChangeSpriteItemBaseLeft(int itemID, int level)
		{
			ChangeSkeletonDataAsset(CreateItemBaseAssetLeft(itemID, level));
		}

		public void ChangeSpriteItemBaseRight(int itemID, int level)
		{
			ChangeSkeletonDataAsset(CreateItemBaseAssetRight(itemID, level));
		}

		public void ChangeSpriteItemFront(int itemID, int level)
		{
			ChangeSkeletonDataAsset(CreateItemFrontAsset(itemID, level));
		}

		public void ChangeSpriteItemFrontLeft(int itemID, int level)
		{
			ChangeSkeletonDataAsset(CreateItemFrontAssetLeft(itemID, level));
		}
		
		public void ChangeSpriteItemFrontRight(int itemID, int level)
		{
			ChangeSkeletonDataAsset(CreateItemFrontAssetRight(itemID, level));
		}

		public void ChangeSpriteEffect(int effectID)
		{
			ChangeSkeletonDataAsset(CreateEffectAsset(effectID));
		}

		public void SetAnimeEventDelegate(Spine.AnimationState.EventDelegate eDelegate)
		{
			// Only the first delegate is kept until the next asset change drops it; later calls
			// are ignored.
			if (_eventDelegate != null)
			{
				return;
			}
			_eventDelegate = eDelegate;
			_skeletonAnimation.state.Event += _eventDelegate;
		}

		SkeletonDataAsset CreateCharaAsset(int charaCardID, int spineSize)
		{
			SkeletonDataAsset skeletonDataAsset;
			bool isGrayScale = false;
			
			// チームカードのスパインの取得
			skeletonDataAsset = ResourcesManager.instance.LoadObject<SkeletonDataAsset>(string.Format(SPC_NAME, charaCardID), true, false);
			// A missing card falls back to the asset under ID 999999.
			if (skeletonDataAsset == null)
			{
				// 無かったらノーチェ表を読み込む
				skeletonDataAsset = ResourcesManager.instance.LoadObject<SkeletonDataAsset>(string.Format(SPC_NAME, 999999), true, false);
			}

			// 0ならS、それ以外ならNを見る
			// 操作パターンスパインの取得
			TextAsset cyspTextAsset = null;
			// spineSize 0 picks the S set; 1, 2 or any other value picks N.
			if (spineSize == 0)
			{
				cyspTextAsset = ResourcesManager.instance.LoadObject<TextAsset>(SPC_SKELETON_S_ANIMETION_NAME, true, false);
			}
			else
			{
				cyspTextAsset = ResourcesManager.instance.LoadObject<TextAsset>(SPC_SKELETON_N_ANIMETION_NAME, true, false);
			}

			// RoomIdolExtensionの情報を基にグレースケールにするか決める
			MasterRoomIdolExtension masterRoomIdolExtension = MasterDataManager.instance.masterRoomIdolExtension;
			var roomIdolExtensionList = masterRoomIdolExtension.dictionary;
			// Grayscale is on when any room-idol-extension master entry has this card's ID; the
			// scan stops at the first match.
			if (roomIdolExtensionList != null && 0 < roomIdolExtensionList.Count)
			{
				foreach (var info in roomIdolExtensionList.Values)
				{
					if (info.cardId == charaCardID)
					{
						isGrayScale = true;
						break;
					}
				}
			}

			// Animeの作成
			skeletonDataAsset.CreateSkeltonCysp(cyspTextAsset, SPINE_SCALE, false, isGrayScale);
			
			return skeletonDataAsset;
		}
		
		SkeletonDataAsset CreateGuestCharaAsset(int guestID)
		{
			SkeletonDataAsset skeletonDataAsset = ResourcesManager.instance.LoadObject<SkeletonDataAsset>(string.Format(SPC_GUEST_NAME, guestID), true, false);
			
			return skeletonDataAsset;
		}

		SkeletonDataAsset CreateItemBaseAsset(int itemID, int level)
		{
			SkeletonDataAsset skeletonDataAsset = ResourcesManager.instance.LoadObject<SkeletonDataAsset>(string.Format(SPIB_NAME, itemID, level), true, false);
			// Base, base-left and base-right items fall back to ID 999999 at level 1. The
			// front-left, front-right and effect loaders below return whatever the load gives.
			if (skeletonDataAsset == null)
			{
				skeletonDataAsset = ResourcesManager.instance.LoadObject<SkeletonDataAsset>(string.Format(SPIB_NAME, 999999, 1), true, false);
			}
			return skeletonDataAsset;
		}

		SkeletonDataAsset CreateItemBaseAssetLeft(int itemID, int level)
		{
			SkeletonDataAsset skeletonDataAsset = ResourcesManager.instance.LoadObject<SkeletonDataAsset>(string.Format(SPIBL_NAME, itemID, level), true, false);
			if (skeletonDataAsset == null)
			{
				skeletonDataAsset = ResourcesManager.instance.LoadObject<SkeletonDataAsset>(string.Format(SPIBL_NAME, 999999, 1), true, false);
			}
			return skeletonDataAsset;
		}

		SkeletonDataAsset CreateItemBaseAssetRight(int itemID, int level)
		{
			SkeletonDataAsset skeletonDataAsset = ResourcesManager.instance.LoadObject<SkeletonDataAsset>(string.Format(SPIBR_NAME, itemID, level), true, false);
			if (skeletonDataAsset == null)
			{
				skeletonDataAsset = ResourcesManager.instance.LoadObject<SkeletonDataAsset>(string.Format(SPIBR_NAME, 999999, 1), true, false);
			}
			return skeletonDataAsset;
		}

		SkeletonDataAsset CreateItemFrontAsset(int itemID, int level)
		{
			SkeletonDataAsset skeletonDataAsset = ResourcesManager.instance.LoadObject<SkeletonDataAsset>(string.Format(SPIF_NAME, itemID, level), true, false);
			if (skeletonDataAsset == null)
			{
				skeletonDataAsset = ResourcesManager.instance.LoadObject<SkeletonDataAsset>(string.Format(SPIF_NAME, 999999, 1), true, false);
			}
			return skeletonDataAsset;
		}

		SkeletonDataAsset CreateItemFrontAssetLeft(int itemID, int level)
		{
			return ResourcesManager.instance.LoadObject<SkeletonDataAsset>(string.Format(SPIFL_NAME, itemID, level), true, false);
		}

		SkeletonDataAsset CreateItemFrontAssetRight(int itemID, int level)
		{
			return ResourcesManager.instance.LoadObject<SkeletonDataAsset>(string.Format(SPIFR_NAME, itemID, level), true, false);
		}

		SkeletonDataAsset CreateEffectAsset(int effectID)
		{
			return ResourcesManager.instance.LoadObject<SkeletonDataAsset>(string.Format(SPE_NAME, effectID), true, false);
		}

		public void PlayAnime(string animeName,bool loop)
		{
			// Loop is set before the name because assigning AnimationName is what starts the
			// animation.
			_skeletonAnimation.loop = loop;
			_skeletonAnimation.AnimationName = animeName;
		}

		public void PlayAnimeEx(string animeName, bool loop)
		{
			// Skips only when the name equals the one recorded by the last Start event. Calling
			// with "idle" while "idle" is running does not restart it, but a name set by PlayAnime
			// whose track has not started yet is not matched.
			if (_animeName == animeName)
			{
				return;
			}
			_skeletonAnimation.loop = loop;
			_skeletonAnimation.AnimationName = animeName;
		}

		public void EntryAnime(string animeName,bool loop , float delay = 0)
		{
			// Queues animeName on track 0 behind the current entry, always looping, after delay
			// seconds.
			_skeletonAnimation.state.AddAnimation(0, animeName, true, delay);
		}

		void EntryCallBack()
		{
			_startEndDelegate = new Spine.AnimationState.StartEndDelegate(AnimeEndCallBack);
			_skeletonAnimation.state.End += _startEndDelegate;
			_startStartDelegate = new Spine.AnimationState.StartEndDelegate(AnimeStartCallBack);
			_skeletonAnimation.state.Start += _startStartDelegate;
		}
		
		void DestroyCallBack()
		{
			// Each handler is removed only if it is registered and is then set to null, so calling
			// this twice, or before EntryCallBack, has no effect.
			if (_startEndDelegate != null)
			{
				_skeletonAnimation.state.End -= _startEndDelegate;
				_startEndDelegate = null;
			}
			if (_startStartDelegate != null)
			{
				_skeletonAnimation.state.Start -= _startStartDelegate;
				_startStartDelegate = null;
			}
			if (_eventDelegate != null)
			{
				_skeletonAnimation.state.Event -= _eventDelegate;
				_eventDelegate = null;
			}
		}

		void AnimeStartCallBack(Spine.AnimationState state, int trackIndex)
		{
			_animeName = _skeletonAnimation.AnimationName;
			_isPlayAnime = true;
		}
		
		void AnimeEndCallBack(Spine.AnimationState state, int trackIndex)
		{
			_isPlayAnime = false;
		}

		public void LoadCharacterAnimation(int animeId, int spineSize, System.Action<int> loadEndCallback, System.Func<string, System.Collections.Generic.HashSet<string>, object, bool> animeEnableCallback, object animeEnableCallbackObj)
		{
			// Builds a load request keyed by animeId and spineSize through RoomUtil and tied to
			// the current skeleton data, then gives it to the resource manager. loadEndCallback
			// and animeEnableCallback are passed through unchanged.
			StageSpineResourceManager.LoadDataRequest request = new StageSpineResourceManager.LoadDataRequest(RoomUtil.GetCharaAnimationKey(animeId, spineSize), RoomUtil.GetCharaAnimationLoadName(animeId, spineSize), _skeletonAnimation.skeletonDataAsset, loadEndCallback, animeEnableCallback, animeEnableCallbackObj);
			_resouceManager.StartLoadAnimation(request);
		}

		public void UnloadCharacterAnimation(int animeId, int spineSize, bool isSetEnd)
		{
			// Unloads by the same key that LoadCharacterAnimation used.
			_resouceManager.UnloadAnimation(RoomUtil.GetCharaAnimationKey(animeId, spineSize), _skeletonAnimation, isSetEnd);
		}

		public bool IsEnableAnimationId(int animeId, int spineSize)
		{
			if (_resouceManager == null)
			{
				return true;
			}

			// Asks whether the key is in use for the current skeleton data.
			return _resouceManager.IsUseKey(RoomUtil.GetCharaAnimationKey(animeId, spineSize), _skeletonAnimation.skeletonDataAsset);
		}
	}
}
