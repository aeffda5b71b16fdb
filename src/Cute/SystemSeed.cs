using UnityEngine;

namespace Cute {
	public class SystemSeed : MonoBehaviour {
		private void Awake() {
			// Additively loads the "_System" scene only if no "_System" object exists yet.
			if(GameObject.Find("_System") == null) {
				Application.LoadLevelAdditive("_System");
			}
		}

		private void Update() {
			// Once loading ends, this object destroys itself.
			if(Application.isLoadingLevel == false) {
				Destroy(gameObject);
			}
		}
	}
}
