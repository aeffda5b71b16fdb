using System.Collections.Generic;
using UnityEngine;

namespace Cute
{
    /// <summary>
    /// 読み込み済みアセットバンドル1つ分: the bundle while it stays open, and the assets read from it.
    /// </summary>
    public class AssetBundleObject
    {
        private AssetBundle _assetBundle;

        public List<AssetObject> objectArray = new List<AssetObject>();

        public void SetAssetBundle(AssetBundle assetBundle)
        {
            _assetBundle = assetBundle;
        }

        /// <summary>
        /// False once the bundle was unloaded, here or by the loader.
        /// </summary>
        public bool HasAssetBundle()
        {
            return _assetBundle != null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (_assetBundle != null)
            {
                _assetBundle.Unload(unloadAllLoadedObjects);
            }
            _assetBundle = null;
        }
    }
}
