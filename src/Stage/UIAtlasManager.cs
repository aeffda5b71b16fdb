/*
 * Central registry and cache for UI atlases, keyed by atlas path. Start fills a name-to-path map
 * and a path-to-bundle-name map. LoadUIAtlas resolves a bundle, then hands the work to a per-path
 * AtlasAssetBundleLoader component, whose completion calls back into RegistAssetBundle,
 * InstantiateAtlas, SetMaterial and GetUIAtlas here. Instantiated atlases become children of this
 * object and stay in the cache until UnLoadUIAtlas destroys them and releases their bundle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class UIAtlasManager : SingletonMonoBehaviour<UIAtlasManager>
	{
		/// <summary>
		/// Instantiated UIAtlas components by path; an entry is added only by InstantiateAtlas and
		/// removed only by UnLoadUIAtlas, and its presence makes LoadUIAtlas return at once.
		/// </summary>
		private Dictionary<string, UIAtlas> _atlasDictionary;
		
		/// <summary>
		/// Atlas name to path, filled by RegisterAtlasInfo; GetAtlasName searches it in reverse.
		/// </summary>
		private Dictionary<string, string> _atlasPathDictionary;
		
		/// <summary>
		/// Atlas path to bundle name; paths registered with a null bundle, such as CommonPre, have
		/// no entry, so GetAtlasAssetBundleName returns null for them.
		/// </summary>
		private Dictionary<string, string> _atlasAssetBundleNameDictionary;

		/// <summary>
		/// アトラスに対応するAssetBundleを登録しておく
		/// UnloadUnusedAssetsを呼ぶと参照が切れてしまう為、再回収防止の為に保持しておく
		/// </summary>
		private Dictionary<string, string> _loadedAtlasAssetBundleNameDictionary;
		/// <summary>
		/// One loader component per path, created on first load and destroyed on unload, so
		/// repeated requests for a path share its callback queue.
		/// </summary>
		private Dictionary<string, AtlasAssetBundleLoader> _assetBundleLoaderDictionary;

		private void Start()
		{
			// The maps are created here rather than in Awake, so among the lookups only
			// GetAtlasPath, GetUIAtlas and SetMaterial tolerate calls made before Start; the
			// others would dereference null.
			_atlasDictionary = new Dictionary<string, UIAtlas>();
			_atlasPathDictionary = new Dictionary<string, string>();
			_atlasAssetBundleNameDictionary = new Dictionary<string, string>();
			_loadedAtlasAssetBundleNameDictionary = new Dictionary<string, string>();
			_assetBundleLoaderDictionary = new Dictionary<string, AtlasAssetBundleLoader>();
			
			// CommonPre is registered without a bundle, so lookups by its path yield no bundle
			// name and LoadMaterial takes its non-bundle branch.
			RegisterAtlasInfo(AtlasDefine.CommonPreAtlasName,		AtlasDefine.CommonPreAtlasPath,			null);
			RegisterAtlasInfo(AtlasDefine.CommonAtlasName, 			AtlasDefine.CommonAtlasPath, 			"atlas_commonnew.unity3d");
			RegisterAtlasInfo(AtlasDefine.StoryAtlasName, 			AtlasDefine.StoryAtlasPath, 			"atlas_story.unity3d");
			RegisterAtlasInfo(AtlasDefine.HomeAtlasName, 			AtlasDefine.HomeAtlasPath, 				"atlas_home.unity3d");
			RegisterAtlasInfo(AtlasDefine.TutorialAtlasName, 		AtlasDefine.TutorialAtlasPath, 			"atlas_tutorial.unity3d");
			RegisterAtlasInfo(AtlasDefine.LiveSelectAtlasName, 		AtlasDefine.LiveSelectAtlasPath,		"atlas_scene_liveselect.unity3d");
			RegisterAtlasInfo(AtlasDefine.LiveUIAtlasName, 			AtlasDefine.LiveUIAtlasPath, 			"atlas_live.unity3d");
			RegisterAtlasInfo(AtlasDefine.LiveResultAtlasName, 		AtlasDefine.LiveResultAtlasPath, 		"atlas_scene_liveresult.unity3d");
			RegisterAtlasInfo(AtlasDefine.LiveCommonAtlasName, 		AtlasDefine.LiveCommonAtlasPath, 		"atlas_scene_livecommon.unity3d");
			RegisterAtlasInfo(AtlasDefine.ItemAtlasName, 			AtlasDefine.ItemAtlasPath, 				"atlas_item.unity3d");
			RegisterAtlasInfo(AtlasDefine.MenuAtlasName, 			AtlasDefine.MenuAtlasPath, 				"atlas_menu.unity3d");
			RegisterAtlasInfo(AtlasDefine.AlbumAtlasName,			AtlasDefine.AlbumAtlasPath, 			"atlas_album.unity3d");
			RegisterAtlasInfo(AtlasDefine.PresentAtlasName,			AtlasDefine.PresentAtlasPath, 			"atlas_present.unity3d");
			RegisterAtlasInfo(AtlasDefine.GossipAtlasName, 			AtlasDefine.GossipAtlasPath, 			"atlas_gossip.unity3d");
			RegisterAtlasInfo(AtlasDefine.ProducerRankAtlasName,	 AtlasDefine.ProducerRankAtlasPath,		"atlas_producerrank.unity3d");
			RegisterAtlasInfo(AtlasDefine.FriendAtlasName, 			AtlasDefine.FriendAtlasPath, 			"atlas_friend.unity3d");
			RegisterAtlasInfo(AtlasDefine.ProfileAtlasName, 		AtlasDefine.ProfileAtlasPath, 			"atlas_profile.unity3d");
			RegisterAtlasInfo(AtlasDefine.CardIconCommonAtlasName, 	AtlasDefine.CardIconCommonAtlasPath,	"atlas_cardiconcommon.unity3d");
			RegisterAtlasInfo(AtlasDefine.DetailAtlasName, 			AtlasDefine.DetailAtlasPath, 			"atlas_detail.unity3d");
			RegisterAtlasInfo(AtlasDefine.SupportAtlasName, 		AtlasDefine.SupportAtlasPath, 			"atlas_support.unity3d");
			RegisterAtlasInfo(AtlasDefine.GachaCommonName, 			AtlasDefine.GachaCommonPath, 			"atlas_gacha_common.unity3d");
			RegisterAtlasInfo(AtlasDefine.GachaSelectName, 			AtlasDefine.GachaSelectPath, 			"atlas_gacha.unity3d");
			RegisterAtlasInfo(AtlasDefine.MemberAtlasName, 			AtlasDefine.MemberAtlasPath, 			"atlas_member.unity3d");
			RegisterAtlasInfo(AtlasDefine.MemberCardStorageAtlasName, AtlasDefine.MemberCardStorageAtlasPath,	"atlas_membercardstorage.unity3d");
			RegisterAtlasInfo(AtlasDefine.RoomCommonName, 			AtlasDefine.RoomCommonPath, 			"atlas_room_common.unity3d");
			RegisterAtlasInfo(AtlasDefine.ShopAtlasName, 			AtlasDefine.ShopAtlasPath, 				"atlas_shop.unity3d");
			RegisterAtlasInfo(AtlasDefine.AtaponAtlasName, 			AtlasDefine.AtaponAtlasPath, 			"atlas_ataponcommon.unity3d");
			RegisterAtlasInfo(AtlasDefine.CaravanAtlasName, 		AtlasDefine.CaravanAtlasPath, 			"atlas_caravancommon.unity3d");
			RegisterAtlasInfo(AtlasDefine.MedleyAtlasName, 			AtlasDefine.MedleyAtlasPath, 			"atlas_medleycommon.unity3d");
			RegisterAtlasInfo(AtlasDefine.PartyAtlasName, 			AtlasDefine.PartyAtlasPath, 			"atlas_partycommon.unity3d");
			RegisterAtlasInfo(AtlasDefine.EventCommonAtlasName, 	AtlasDefine.EventCommonAtlasPath, 		"atlas_eventcommon.unity3d");
			RegisterAtlasInfo(AtlasDefine.MissionCommonAtlasName, 	AtlasDefine.MissionCommonAtlasPath, 	"atlas_mission.unity3d");
			RegisterAtlasInfo(AtlasDefine.EmblemAtlasName, 			AtlasDefine.EmblemAtlasPath, 			"atlas_emblem.unity3d");
			RegisterAtlasInfo(AtlasDefine.GalleryAtlasName, 		AtlasDefine.GalleryAtlasPath, 			"atlas_gallery.unity3d");
			RegisterAtlasInfo(AtlasDefine.NameCardAtlasName,		AtlasDefine.NameCardAtlasPath, 			"atlas_namecardcommon.unity3d");
			RegisterAtlasInfo(AtlasDefine.AnniversaryAtlasName,		AtlasDefine.AnniversaryAtlasPath, 		"atlas_anniversary.unity3d");
			RegisterAtlasInfo(AtlasDefine.DressSelectAtlasName,		AtlasDefine.DressSelectAtlasPath, 		"atlas_dressselect.unity3d");
			RegisterAtlasInfo(AtlasDefine.TourAtlasName,			AtlasDefine.TourAtlasPath, 				"atlas_tourcommon.unity3d");
			RegisterAtlasInfo(AtlasDefine.LotteryAtlasName,			AtlasDefine.LotteryAtlasPath, 			"atlas_campaign_lottery.unity3d");
			RegisterAtlasInfo(AtlasDefine.DressShopAtlasName,		AtlasDefine.DressShopAtlasPath, 		"atlas_dressshop.unity3d");
		}
		
		public void RegisterAtlasInfo(string atlasName, string atlasPath, string assetBundleName)
		{
			// Duplicate names are ignored and the first registration wins; a null bundle leaves
			// the path out of the bundle map.
			if(!_atlasPathDictionary.ContainsKey(atlasName))
			{
				_atlasPathDictionary.Add(atlasName, atlasPath);
				if(assetBundleName != null)
				{
					_atlasAssetBundleNameDictionary.Add(atlasPath, assetBundleName);
				}
			}
		}

		public string GetAtlasPath(string atlasName)
		{
			if(_atlasPathDictionary != null && _atlasPathDictionary.ContainsKey(atlasName))
			{
				return _atlasPathDictionary[atlasName];
			}
			
			return null;
		}

		public string GetAtlasName(string atlasPath)
		{
			// Reverse lookup over the name map: "Atlas/Home/Home" yields "Home"; if several names
			// share a path, whichever the enumeration reaches first is returned, and an unknown
			// path yields null.
			if(_atlasPathDictionary.ContainsValue(atlasPath))
			{
				foreach(KeyValuePair<string, string> pair in _atlasPathDictionary)
				{
					if(pair.Value == atlasPath)
					{
						return pair.Key;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The map is keyed by path, and every caller passes a path.
		/// </summary>
		public string GetAtlasAssetBundleName(string atlasPath)
		{
			if(_atlasAssetBundleNameDictionary.ContainsKey(atlasPath))
			{
				return _atlasAssetBundleNameDictionary[atlasPath];
			}
			return null;
		}
		
		public UIAtlas GetUIAtlas(string atlasPath)
		{
			if(_atlasDictionary == null || atlasPath == null)
			{
				return null;
			}
			
			if(_atlasDictionary.ContainsKey(atlasPath))
			{
				return _atlasDictionary[atlasPath];
			}
			
			return null;
		}

		public void SetMaterial(string atlasPath)
		{
			
			if(_atlasDictionary == null || atlasPath == null)
			{
				return;
			}
			
			if(_atlasDictionary.ContainsKey(atlasPath))
			{
				var uiAtlas = _atlasDictionary[atlasPath];
				// The material comes from LoadMaterial and replaces the atlas's sprite material;
				// paths not yet instantiated are left alone.
				var atlasMaterial = LoadMaterial(atlasPath);
				uiAtlas.spriteMaterial = atlasMaterial;
			}

		}

		public Material LoadMaterial(string atlasPath)
		{
			Material atlasMaterial = null;
			var atlasAssetBundleName = GetAtlasAssetBundleName(atlasPath);
			
			// CommonPre paths pass false for the flag that follows the path, where other paths
			// pass true. The "_half" path is not registered, so its bundle name is null and it is
			// loaded by path.
			if(atlasPath == AtlasDefine.CommonPreAtlasPath || atlasPath == AtlasDefine.CommonPreAtlasPath + "_half")
			{
				if(atlasAssetBundleName != null)
				{
					atlasMaterial = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Material>(atlasAssetBundleName, atlasPath, false);
				}
				else
				{
					atlasMaterial = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Material>(atlasPath, false, false);
				}
			}
			else
			{
				if(atlasAssetBundleName != null)
				{
					atlasMaterial = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Material>(atlasAssetBundleName, atlasPath, true);
				}
				else
				{
					atlasMaterial = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Material>(atlasPath, true, false);
				}
			}
			return atlasMaterial;
		}

		public void LoadUIAtlasList(List<string> atlasPathList, Action callback = null)
		{
			int atlasListCount = atlasPathList.Count;
			int completeLoadCount = 0;
			
			// Calls are counted in a shared captured counter, and callback fires when the count
			// equals the list size, e.g. after the third completion for three paths; with an empty
			// list the lambda never runs, so callback is not invoked.
			Action onCompleteLoad = () => 
													  {
														++completeLoadCount;
														
														if(completeLoadCount == atlasListCount)
														{
															if(callback != null)
															{
																callback();
															}
														}
													  };

			for(int i = 0; i < atlasListCount; ++i)
			{
				var atlasPath = atlasPathList[i];
				// A null bundle name lets LoadUIAtlas look the bundle up from the registry by
				// path.
				LoadUIAtlas(atlasPath, onCompleteLoad, null, true);
			}
		}

		/// <summary>
		/// AssetBundleからアトラスをロードする
		/// </summary>
		/// <param name="atlasPath">Atlasのパス.</param>
		/// <param name="callback">ロード完了・インスタンス化終了時に呼ばれるコールバック.</param>
		/// <param name="assetBundleName">AssetBundle名.</param>
		/// <param name="loadAsset">アセットのみのアトラスの場合はtrue.</param>
		public void LoadUIAtlas(string atlasPath, Action callback = null, string assetBundleName = null, bool loadAsset = true)
		{
			if(atlasPath == null)
			{
				if(callback != null)
				{
					callback();
				}
				
				return;
			}
			
			// Already instantiated: only the callback runs, so repeated loads do not instantiate
			// again.
			if(_atlasDictionary.ContainsKey(atlasPath))
			{
				if(callback != null)
				{
					callback();
				}

				return;
			}
			
			// アトラスPreだった場合、元から入ってるプレハブを使う
			if(atlasPath != AtlasDefine.CommonPreAtlasPath)
			{
				// Only non-CommonPre paths reach here; an explicit bundle name overrides the
				// registry.
				if(assetBundleName == null)
				{
					assetBundleName = GetAtlasAssetBundleName(atlasPath);
				}
				
				// When the bundle does not exist, the callback runs with nothing cached, so
				// GetUIAtlas still returns null for this path.
				if(SingletonMonoBehaviour<ResourcesManager>.instance.ExistsAssetBundle(assetBundleName) == false)
				{
					// アセットバンドル名が存在しない場合、スキップしてリソースフォルダからロードさせる
					if(callback != null)
					{
						callback();
					}

					return;
				}
			}
			
			// CommonPre arrives here with the caller's bundle name, null by default, in which case
			// its loader finishes synchronously inside LoadAssetBundleAsync.
			AtlasAssetBundleLoader assetBundleLoader = null;
			
			// コールバックの呼び出し等を各アトラスごとに行う為、個別のローダーを用意する
			if(_assetBundleLoaderDictionary.ContainsKey(atlasPath) == false)
			{
				assetBundleLoader = gameObject.AddComponent<AtlasAssetBundleLoader>();
				assetBundleLoader.Init();
				_assetBundleLoaderDictionary.Add(atlasPath, assetBundleLoader);
			}
			else
			{
				assetBundleLoader = _assetBundleLoaderDictionary[atlasPath];
			}
			
			// The callback is queued before LoadAssetBundleAsync so that, if a load for this path
			// is already pending and the call is dropped, the callback still runs when that load
			// completes.
			if(callback != null)
			{
				assetBundleLoader.AddCallback(callback);
			}
			
			assetBundleLoader.LoadAssetBundleAsync(atlasPath, assetBundleName);
		}

		/// <summary>
		/// アトラスに対応するAssetBundleを登録しておく
		/// UnloadUnusedAssetsを呼ぶと参照が切れてしまう為、回収防止の為に保持しておく
		/// </summary>
		/// <param name="atlasPath">Atlas path.</param>
		/// <param name="assetBundleName">Asset bundle name.</param>
		public void RegistAssetBundle(string atlasPath, string assetBundleName)
		{
			if(assetBundleName != null)
			{
				// Each path is registered once, so RegistTemporaryAsset is called at most once per
				// path until UnLoadUIAtlas removes the entry; a null bundle name registers
				// nothing.
				if(_loadedAtlasAssetBundleNameDictionary.ContainsKey(atlasPath) == false)
				{
					SingletonMonoBehaviour<ResourcesManager>.instance.RegistTemporaryAsset(assetBundleName);
					_loadedAtlasAssetBundleNameDictionary.Add(atlasPath, assetBundleName);
				}
			}
		}

		/// <summary>
		/// アトラスをインスタンス化してlistに登録する.
		/// </summary>
		public void InstantiateAtlas(string atlasPath, string assetBundleName, bool loadAsset)
		{
			GameObject atlasObject = null;
			UIAtlas uIAtlas = null;
			
			// The loadAsset flag is passed through to LoadObject; CommonPre comes here with false.
			if(assetBundleName != null)
			{
				atlasObject = Instantiate<GameObject>(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<GameObject>(assetBundleName, atlasPath, loadAsset));
			}
			else
			{
				atlasObject = Instantiate<GameObject>(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<GameObject>(atlasPath, loadAsset, false));
			}
			
			// インスタンス化が成功したらアトラスを登録する
			if(atlasObject != null)
			{
				uIAtlas = atlasObject.GetComponent<UIAtlas>();
				atlasObject.transform.SetParent(this.transform);
				// Add throws on a path already present; LoadUIAtlas avoids this by returning early
				// for cached paths.
				_atlasDictionary.Add(atlasPath, uIAtlas);
			}
		}

		public void UnLoadUIAtlasList(List<string> atlasPathList)
		{
			for(int i = 0, count = atlasPathList.Count; i < count; ++i)
			{
				UnLoadUIAtlas(atlasPathList[i]);
			}
		}
		
		public void UnLoadUIAtlas(string atlasPath)
		{
			if(_atlasDictionary.ContainsKey(atlasPath))
			{
				var atlas = _atlasDictionary[atlasPath];
				atlas.spriteMaterial = null;
				
				var atlasObject = atlas.gameObject;
				// Matches a scene object named after the atlas object plus "_half", e.g.
				// "Home_ab_half" for a bundle-loaded Home atlas, and destroys it too.
				var halfAtlasObject = GameObject.Find(atlasObject.name + "_half");
				
				if(halfAtlasObject != null)
				{
					Destroy(halfAtlasObject);
				}
				
				Destroy(atlasObject);
				
				_atlasDictionary.Remove(atlasPath);
				
				
				// Removing the loader means the next LoadUIAtlas for this path creates a fresh
				// loader with an empty callback queue; Destroy here removes only that component,
				// not the manager's GameObject.
				var assetBundleLoader = _assetBundleLoaderDictionary[atlasPath];
				_assetBundleLoaderDictionary.Remove(atlasPath);

				Destroy(assetBundleLoader);
			}
						
			// This runs even when the atlas was not instantiated, so a registered bundle is
			// released whenever its path has an entry.
			if(_loadedAtlasAssetBundleNameDictionary.ContainsKey(atlasPath))
			{
				var assetBundleName = _loadedAtlasAssetBundleNameDictionary[atlasPath];
				
				SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetTemporary(assetBundleName);
				SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetTemporary(assetBundleName);
				SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset(assetBundleName);
				// Removing the entry lets a later load register the bundle as temporary again.
				_loadedAtlasAssetBundleNameDictionary.Remove(atlasPath);
			}
		}
	}
}
