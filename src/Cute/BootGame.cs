using UnityEngine;
using System.Collections;

namespace Cute
{
    /// <summary>
    /// "_Game"シーンの起動
    /// </summary>
    public class BootGame : MonoBehaviour, IManager
    {
        /// <summary>
        /// True once the system managers (and, with the network on, BootNetwork) are registered.
        /// </summary>
        public static bool IsBootCute { get; private set; }

        /// <summary>
        /// With false the boot does not wait for BootNetwork.
        /// </summary>
        public static bool IsEnableNetwork = true;

        private IEnumerator Start()
        {
            while (Toolbox.BootSystem == null) yield return 0;
            if (IsEnableNetwork)
            {
                while (Toolbox.BootNetwork == null) yield return 0;
            }
            Toolbox.BootGame = this;
            IsBootCute = true;
        }

        void OnDestroy()
        {
            IsBootCute = false;
        }
    }
}
