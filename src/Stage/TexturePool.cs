/*
 * Caches Texture2D assets by asset path and loads missing ones through ResourcesManager, then
 * hands them to UITextures or callbacks. A single load downloads the named bundle, loads it, and
 * then pulls the texture out. A list load does the same for a group while a counter lets
 * CoroutineAttachPoolTextureForPresent wait for it. Bundle names are recorded so that
 * RemoveAllAsset can pass them back to ResourcesManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class TexturePool : MonoBehaviour
	{
		/// <summary>
		/// Both loaders check the texture before adding it, so the values they add are never null;
		/// ReleasePoolTexture only drops the entry.
		/// </summary>
		Dictionary<string, Texture2D> texturePoolDictionary = new Dictionary<string, Texture2D>();
		List<string> _loadedAssetBundleNameList = new List<string>();
		/// <summary>
		/// Number of list loads in progress; present requests wait while it is above zero.
		/// </summary>
		int _loadingListCount = 0;


		public void AttachPoolTextureForPresent(int id, string assetPath, System.Action<Texture2D, int> callback) {
			StartCoroutine(CoroutineAttachPoolTextureForPresent(id, assetPath, callback));
		}

		/// <summary>
		/// Never starts a load itself. It returns a cached texture, or waits for running list loads
		/// and checks once more, and otherwise calls back with null. The id is only passed through
		/// so the caller can match the reply.
		/// </summary>
		public IEnumerator CoroutineAttachPoolTextureForPresent(int id, string assetPath, System.Action<Texture2D, int> callback) {
			if (texturePoolDictionary.ContainsKey(assetPath)) {
				callback(texturePoolDictionary[assetPath], id);
				yield break;
			} else if (_loadingListCount > 0) {
				while (_loadingListCount > 0) yield return null;
				if (texturePoolDictionary.ContainsKey(assetPath)) {
					callback(texturePoolDictionary[assetPath], id);
					yield break;
				}
			}
			callback(null, id);
		}

		public void AttachPoolTexture(string assetName, string assetPath, UITexture uiTexture)
		{
			Texture texture = GetPoolTexture(assetPath);
			if (texture)
			{
				uiTexture.mainTexture = texture;
			}
			else
			{
				// The callback assigns whatever is pooled afterwards, which is null if the load
				// found no texture.
				LoadTextureToPool(assetName, assetPath, () =>
				{
					uiTexture.mainTexture = GetPoolTexture(assetPath);
				});
			}
		}

		public Texture GetPoolTexture(string assetPath)
		{
			if (texturePoolDictionary.ContainsKey(assetPath))
			{
				return texturePoolDictionary[assetPath];
			}
			return null;
		}

		public void ReleasePoolTexture(string assetPath)
		{
			if (texturePoolDictionary.ContainsKey(assetPath))
			{
				texturePoolDictionary.Remove(assetPath);
			}
		}

		public void LoadTextureToPool(string assetName, string assetPath, System.Action callback = null)
		{
			StartCoroutine(CoroutineLoadTextureToPool(assetName, assetPath, callback));
		}

		public IEnumerator CoroutineLoadTextureToPool(string assetName, string assetPath, System.Action callback = null)
		{
			if(texturePoolDictionary.ContainsKey(assetPath) && texturePoolDictionary[assetPath] != null)
			{
				if(callback != null)
				{
					callback();
				}
				yield break;
			}
			else
			{
				yield return StartCoroutine(ResourcesManager.instance.DownloadAsset(assetName, null, false));
			}
			// Another coroutine may have filled the entry while the download yielded, so the cache
			// is checked again before loading.
			if(texturePoolDictionary.ContainsKey(assetPath) && texturePoolDictionary[assetPath] != null)
			{
				if(callback != null)
				{
					callback();
				}
				yield break;
			}
			else
			{
				yield return StartCoroutine(ResourcesManager.instance.LoadAssetAsync(assetName, null, false));
			}
			// A null entry would make the ContainsKey check below skip the load, so it is removed
			// first.
			if(texturePoolDictionary.ContainsKey(assetPath) && texturePoolDictionary[assetPath] == null)
			{
				texturePoolDictionary.Remove(assetPath);
			}
			if (!texturePoolDictionary.ContainsKey(assetPath))
			{
				Texture2D texture = ResourcesManager.instance.LoadObject<Texture2D>(assetPath, true, false);
				if (texture)
				{
					texturePoolDictionary.Add(assetPath, texture);
					_loadedAssetBundleNameList.Add(assetName);
				}
			}
			// This is also reached when no texture was found, so callbacks must handle a missing
			// texture.
			if(callback != null)
			{
				callback();
			}
		}

		/// <summary>
		/// Names and paths are paired by index, so assetPaths needs at least as many entries as
		/// assetNames. A name that is already recorded is not downloaded again, but its path is
		/// still looked up.
		/// </summary>
		public IEnumerator CoroutineLoadTextureListToPool(List<string> assetNames, List<string> assetPaths) {
			_loadingListCount++;

			List<string> loadAssetNames = new List<string>();
			for (int i = 0; i < assetNames.Count; i++) {
				if (!_loadedAssetBundleNameList.Contains(assetNames[i])) {
					_loadedAssetBundleNameList.Add(assetNames[i]);
					loadAssetNames.Add(assetNames[i]);
				}
			}
			yield return StartCoroutine(ResourcesManager.instance.DownloadAssetGroupWithLoadAsset(loadAssetNames, null, true, false));
			for (int i = 0; i < assetNames.Count; i++) {
				if (!texturePoolDictionary.ContainsKey(assetPaths[i])) {
					Texture2D texture = ResourcesManager.instance.LoadObject<Texture2D>(assetPaths[i], true, false);
					if (texture) {
						texturePoolDictionary.Add(assetPaths[i], texture);
					}
				}
			}
			_loadingListCount--;
		}

		public void RemoveAllAsset() {
			ResourcesManager.instance.RemoveAssetGroup(_loadedAssetBundleNameList);
		}
	}
}
