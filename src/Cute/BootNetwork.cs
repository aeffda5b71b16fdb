/*
 * Keeps a persistent network bootstrapper that registers itself as Toolbox.BootNetwork once the
 * boot system and network manager exist, and runs certification login either at start (_autoSetup)
 * or on request. IsDoneSetupNetwork is never set true in this class, so the waits in Start and
 * SetupNetworkCertification end only when other code sets it.
 */
using UnityEngine;
using System.Collections;

namespace Cute {
    public class BootNetwork : MonoBehaviour {
        public bool _autoSetup;

        private void Awake() {
            // Keeps this object, and any running setup coroutine, alive across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        private IEnumerator Start() {
            while (Toolbox.BootSystem == null) yield return 0;
            while (Toolbox.NetworkManager == null) yield return 0;
            // Registered before login, as the version check sets IsDoneSetupNetwork through
            // Toolbox.BootNetwork. Without _autoSetup, login runs later through
            // SetupNetworkCertification.
            Toolbox.BootNetwork = this;
            if(_autoSetup) {
                SetupNetwork();
                while (!IsDoneSetupNetwork) yield return 0;
            }
        }
        private void OnDestroy() {
        }

        public bool IsDoneSetupNetwork { set; get; }
        public void SetupNetwork() {
            if(!IsDoneSetupNetwork) {
                StartCoroutine(SetupNetworkCoroutine());
            }
        }

        private IEnumerator SetupNetworkCoroutine() {
            if (IsDoneSetupNetwork) yield break;

            // 認証実行
            Certification cert = Toolbox.NetworkManager.GetComponent<Certification>();
            yield return StartCoroutine(cert.Login());
        }

        public IEnumerator SetupNetworkCertification() {
            SetupNetwork();
            while (!IsDoneSetupNetwork) yield return 0;

            // The asset manifest is initialized only after network setup is done, with both
            // arguments passed as null.
            yield return StartCoroutine(Toolbox.AssetManager.InitializeManifest(null, null));
        }
    }
}
