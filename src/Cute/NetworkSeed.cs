/*
 * Additively loads the _Network scene unless an object named _Network already exists, then
 * destroys itself once no level load is in progress.
 */
using UnityEngine;

namespace Cute {
    public class NetworkSeed : MonoBehaviour {

        private void Awake() {
            if(GameObject.Find("_Network") == null) {
                Application.LoadLevelAdditive("_Network");
            }
        }

        private void Update() {
            if(!Application.isLoadingLevel) {
                Destroy(gameObject);
            }
        }
    }
}
