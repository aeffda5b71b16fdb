/*
 * Caches emblem textures in two dictionaries keyed by emblem id, one per icon size.
 * LoadTextureObject returns the cached texture, or loads it through ResourcesManager from the path
 * built by GetTexturePath and caches it only when the load succeeds. RemoveListTexture forgets an
 * entry without unloading it. UnloadAllTexture, also run from OnDestroy, removes each cached id's
 * asset bundle, named by GetAssetBundlePath, and then empties both pools.
 */
using Cute;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 駅員テクスチャ管理クラス
	/// </summary>
	public class EmblemTextureManager : MonoBehaviour
	{
		//==============================================
		// privateメンバ変数

		/// <summary>テクスチャプールL</summary>
		private Dictionary<int, Texture2D> _texturePoolL = new Dictionary<int, Texture2D>();

		/// <summary>テクスチャプールS</summary>
		private Dictionary<int, Texture2D> _texturePoolS = new Dictionary<int, Texture2D>();

		/// <summary>
		/// テクスチャPathを取得
		/// </summary>
		/// <param name="emblem_id"></param>
		/// <returns></returns>
		static public string GetTexturePath(int emblem_id, EmblemDefine.IconSize icon_size)
		{
			// Only Size_L maps to "l", and any other size maps to "s". D7 pads the id to seven
			// digits, so id 42 with Size_L gives "Emblem/0000042/emblem_0000042_l".
			var size_label = icon_size == EmblemDefine.IconSize.Size_L ? "l" : "s";
			return string.Format("Emblem/{0:D7}/emblem_{0:D7}_{1}", emblem_id, size_label);
		}

		/// <summary>
		/// アセットバンドルのパスを取得する
		/// </summary>
		/// <param name="emblem_id"></param>
		/// <returns></returns>
		static public string GetAssetBundlePath(int emblem_id, EmblemDefine.IconSize icon_size)
		{
			// Here only Size_S maps to "_s", and any other size maps to "_l". For example, id 42
			// with Size_S gives "emblem_0000042_s.unity3d".
			if(icon_size == EmblemDefine.IconSize.Size_S)
			{
				return string.Format("emblem_{0:D7}_s.unity3d", emblem_id);
			}

			return string.Format("emblem_{0:D7}_l.unity3d", emblem_id);
		}

		/// <summary>
		/// ロード済みかどうか
		/// </summary>
		/// <returns></returns>
		public bool isLoadedTexture(int emblem_id, EmblemDefine.IconSize icon_size)
		{
			// The S pool is checked for Size_S and the L pool otherwise.
			return icon_size == EmblemDefine.IconSize.Size_S ? _texturePoolS.ContainsKey(emblem_id) : _texturePoolL.ContainsKey(emblem_id);
		}

		/// <summary>
		/// テクスチャオブジェクトを取得
		/// </summary>
		/// <returns></returns>
		public Texture2D LoadTextureObject(int emblem_id, EmblemDefine.IconSize icon_size)
		{
			// The L pool is used for Size_L and the S pool otherwise, matching GetTexturePath.
			Dictionary<int, Texture2D> texture_pool = icon_size == EmblemDefine.IconSize.Size_L ? _texturePoolL : _texturePoolS;

			if (texture_pool.ContainsKey(emblem_id))
			{
				return texture_pool[emblem_id];
			}

			// Without a ResourcesManager, null is returned and nothing is cached.
			if (SingletonMonoBehaviour<ResourcesManager>.IsInstanceEmpty())
			{
				return null;
			}

			string path = GetTexturePath(emblem_id, icon_size);
			Texture2D new_texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path, true, false);
			// A failed load is not cached, so a later call tries again.
			if (new_texture != null)
			{
				texture_pool.Add(emblem_id, new_texture);
			}

			return new_texture;
		}

		/// <summary>
		/// テクスチャはUTILITYがアンロードしてくれるのでリストから削除するのみ
		/// </summary>
		/// <param name="emblem_id"></param>
		/// <param name="icon_size"></param>
		public void RemoveListTexture(int emblem_id, EmblemDefine.IconSize icon_size)
		{
			Dictionary<int, Texture2D> texture_pool = icon_size == EmblemDefine.IconSize.Size_L ? _texturePoolL : _texturePoolS;
			if (texture_pool.ContainsKey(emblem_id))
			{
				texture_pool.Remove(emblem_id);
			}
		}

		/// <summary>
		/// テクスチャ全Unload
		/// </summary>
		/// <returns></returns>
		public void UnloadAllTexture()
		{
			// Without a ResourcesManager, the pools are left intact.
			if (SingletonMonoBehaviour<ResourcesManager>.IsInstanceEmpty())
			{
				return;
			}

			var resource_manager = SingletonMonoBehaviour<ResourcesManager>.instance;
			// Removes the asset bundle of each cached id, large textures first, then small.
			foreach (var card_id in _texturePoolL.Keys)
			{
				string bundle_path = GetAssetBundlePath(card_id, EmblemDefine.IconSize.Size_L);
				resource_manager.RemoveAsset(bundle_path);
			}

			foreach (var card_id in _texturePoolS.Keys)
			{
				string bundle_path = GetAssetBundlePath(card_id, EmblemDefine.IconSize.Size_S);
				resource_manager.RemoveAsset(bundle_path);
			}

			// The pools are cleared only after every bundle removal call.
			_texturePoolL.Clear();
			_texturePoolS.Clear();
		}

		/// <summary>
		/// Destroying the component unloads every cached bundle.
		/// </summary>
		private void OnDestroy()
		{
			UnloadAllTexture();
		}
	}
}
