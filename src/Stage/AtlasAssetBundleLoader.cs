/*
 * Loads one atlas for UIAtlasManager, which creates one of these components per atlas path and
 * queues callbacks before calling LoadAssetBundleAsync. With a bundle name, a ResourcesManager
 * coroutine loads the bundle and then calls CompleteAssetBundleLoad; with null, that method runs
 * at once. Completion registers the bundle, instantiates the atlas and assigns its material. It
 * then renames the atlas, passes it to ResourcesManager.resizeUIAtlas and runs the queued
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Stage;

namespace Stage
{
	/// <summary>
	/// アトラスをアセットバンドルからロードして、ハーフ解像度を作成した上で、
	/// UIAtlasManagerで取得できるようにする機能を提供する
	/// UIAtlasManagerの補助クラスで、このクラスをUIAtlasManagerに登録して使用する
	/// </summary>
	public class AtlasAssetBundleLoader : MonoBehaviour
	{
		/// <summary>
		/// ロード完了時等に呼ばれるコールバックのリスト
		/// ロード完了時のコールバックがCompleteAssetBundleLoad()で呼ばれる
		/// </summary>
		List<Action> _callbackList;
		
		/// <summary>
		/// Atlasのパス
		/// </summary>
		string _atlasPath;
		
		/// <summary>
		/// AssetBundleの名前
		/// </summary>
		string _assetBundleName;
		
		/// <summary>
		/// ロード中フラグ.
		/// </summary>
		bool _loading = false;
		
		[SerializeField]
		string _name;

		public void Init()
		{
			_callbackList = new List<Action>();
		}

		public void AddCallback(Action callback)
		{
			_callbackList.Add(callback);
		}

		public void LoadAssetBundleAsync(string atlasPath, string assetBundleName)
		{
			// A second request made while a bundle load is pending is dropped; its callback,
			// already queued by the caller, runs when the pending load completes.
			if(_loading)
			{
				return;
			}

			_atlasPath = atlasPath;
			_assetBundleName = assetBundleName;

			if(assetBundleName != null)
			{
				_loading = true;
				StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.LoadAssetAsync(assetBundleName, CompleteAssetBundleLoad, false));
			}
			else
			{
				CompleteAssetBundleLoad();
			}

			_name = _atlasPath;
			// For "Atlas/Scene/LiveSelect/LiveSelect" the first and last segments are kept, giving
			// "Atlas/LiveSelect Loader"; paths with fewer than three segments do not match and
			// stay unchanged.
			Regex re = new Regex(@"^([\da-zA-Z_]*)/[\da-zA-Z_/]*/([\da-zA-Z_]*)");
			_name = re.Replace(_name, "$1/$2 Loader");
		}
		
		public void CompleteAssetBundleLoad()
		{
			_loading = false;
			var atlasManager = SingletonMonoBehaviour<UIAtlasManager>.instance;

			atlasManager.RegistAssetBundle(_atlasPath, _assetBundleName);
			
			// 共通アトラスだった場合、元からある共通アトラスプレハブを割り当てる
			if(_atlasPath == AtlasDefine.CommonPreAtlasPath || _atlasPath == (AtlasDefine.CommonPreAtlasPath + "_half"))
			{
				atlasManager.InstantiateAtlas(_atlasPath, _assetBundleName, false);
			}
			else
			{
				//ロード処理
				atlasManager.InstantiateAtlas(_atlasPath, _assetBundleName, true);
			}
			
			atlasManager.SetMaterial(_atlasPath);
			var uiAtlas = atlasManager.GetUIAtlas(_atlasPath);
			// The suffix marks bundle-loaded atlases, e.g. "Home" becomes "Home_ab".
			uiAtlas.name = atlasManager.GetAtlasName(_atlasPath) + (_assetBundleName != null ? "_ab" : string.Empty);
			
			// ハーフ解像度をロード
			if(_atlasPath == AtlasDefine.CommonPreAtlasPath)
			{
				// 共通アトラスの時は最低限のハーフ解像度をロードしておかないと初回が「大」で表示される
				//ハーフ解像度取得
				var uiAtlasHalf = atlasManager.LoadMaterial(_atlasPath + "_half");
				
				ResourcesManager.resizeUIAtlas(uiAtlas, atlasManager.gameObject, uiAtlasHalf);
			}
			else
			{
				ResourcesManager.resizeUIAtlas(uiAtlas, atlasManager.gameObject, null);
			}

			for(int i = 0, count = _callbackList.Count; i < count; ++i)
			{
				_callbackList[i]();
			}
		}
	}
}
