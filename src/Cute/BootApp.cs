/*
 * Waits for Toolbox.BootSystem, then opens BootScene if set, else Title with an empty state.
 */
using UnityEngine;
using System.Collections;

namespace Cute {
    public class BootApp : MonoBehaviour {
        public static string BootScene = null;

        private IEnumerator Start() {
            while (Toolbox.BootSystem == null) yield return 0;

            // This is a reference check, so an empty BootScene string still counts as set.
            if(!System.Object.ReferenceEquals(BootScene, null)) {
                Toolbox.SceneManager.ChangeScene(BootScene);
            } else {
                Toolbox.SceneManager.ChangeScene(SceneType.Title, string.Empty);
            }
        }
    }
}
