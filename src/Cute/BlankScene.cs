/*
 * Acts as a throwaway transition object: it frees assets, loads the next scene and hands the
 * requested state to that scene's StateMachine, then destroys itself. Every input comes from
 * Toolbox.SceneManager.SceneChangeParameter.
 */
using UnityEngine;
using System.Collections;

namespace Cute {
    public class BlankScene : MonoBehaviour {

        private IEnumerator Start() {
            // LoadLevel unloads the current scene, so without this the object and its coroutine
            // would be destroyed mid-transition.
            DontDestroyOnLoad(gameObject);

            yield return StartCoroutine(ClearResource(Toolbox.SceneManager.SceneChangeParameter.KeepAssets));
            yield return StartCoroutine(LoadLevel(Toolbox.SceneManager.SceneChangeParameter.NextScene));
            
            SetState(Toolbox.SceneManager.SceneChangeParameter.NextState);

            Destroy(gameObject);
        }

        #region Resource management

        /// <summary>
        /// シーンが持っている使わないリソースをアンロードします。
        /// </summary>
        private IEnumerator ClearResource(bool keep_assets) {

            if (!keep_assets) yield return Toolbox.AssetManager.UnloadAssetAll();
            yield return Resources.UnloadUnusedAssets();

            System.GC.Collect();
        }

        #endregion


        #region Load Scene
        private IEnumerator LoadLevel(SceneType scene) {

            Application.LoadLevel(scene.ToString());
            while (Application.isLoadingLevel) yield return 0;
        }
        #endregion

        /// <summary>
        /// Does nothing for a null or empty state or when no object named StateMachine exists;
        /// ChangeState only records the target, which takes effect on that machine's next Update.
        /// </summary>
        private void SetState(string state) {
            if(string.IsNullOrEmpty(state)) return;

            GameObject state_machine = GameObject.Find("StateMachine");
            if(state_machine == null) return;

            StateMachine sm = state_machine.GetComponent<StateMachine>();
            sm.ChangeState(state);
        }
    }
}
