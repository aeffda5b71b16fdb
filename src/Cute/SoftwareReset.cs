/*
 * Resets the running game in place: destroys the persistent _Game, _Network and _System roots,
 * empties data and asset caches, clears Toolbox, unloads unused assets and collects garbage, then
 * reloads _Boot to start again.
 */
using UnityEngine;
using MELVEFEN.Main;
using Stage;
using System;

namespace Cute {
    public class SoftwareReset : MonoBehaviour {

        private void Start() {
            var go = GameObject.Find("_Game");
            if (go != null) {
                Destroy(go);
            }
            // Each data manager is reset only when IsInstanceEmpty reports an instance.
            if (!MasterDataManager.IsInstanceEmpty()) {
                MasterDataManager.instance.ForceResetDatabases();
            }
            if (!LocalDataManager.IsInstanceEmpty()) {
                LocalDataManager.instance.Unload();
            }

            // Runs before Toolbox.Clear, so it acts on the asset manager Toolbox currently holds.
            if (Toolbox.AssetManager != null) {
                Toolbox.AssetManager.ClearAssetCacheAssetBundle();
                Toolbox.AssetManager.CloseDatabases();
            }

            go = GameObject.Find("_Network");
            if (go != null) {
                Destroy(go);
            }

            go = GameObject.Find("_System");
            if (go != null) {
                Destroy(go);
            }

            Toolbox.Clear();

            FlRootManager.Instance.OptimizeAll();
            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            ISoftwareReset.isSoftwareReset = false;
            Application.LoadLevel("_Boot");
            return;
        }
    }
}
