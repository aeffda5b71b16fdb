/*
 * Waits for Toolbox.BootSystem, then switches to the Title scene with an empty state.
 */
using UnityEngine;
using System.Collections;

namespace Cute {
    public class SplashController : MonoBehaviour {

        private IEnumerator Start() {
            while (Toolbox.BootSystem == null) yield return 0;
            Toolbox.SceneManager.ChangeScene(SceneType.Title, string.Empty);
        }
    }
}
