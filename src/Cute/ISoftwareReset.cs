using UnityEngine;

namespace Cute
{
    /// <summary>
    /// ソフトウェアリセット
    /// Starts a SoftwareReset, which tears the managers down and loads "_Boot" again.
    /// </summary>
    public static class ISoftwareReset
    {
        /// <summary>
        /// True from the request until SoftwareReset loads "_Boot".
        /// </summary>
        public static bool isSoftwareReset;

        public static void SoftwareReset()
        {
            SoftwareReset(null);
        }

        /// <summary>
        /// bootScene is the scene BootApp changes to after the boot; null means Title.
        /// </summary>
        public static void SoftwareReset(string bootScene)
        {
            if (isSoftwareReset)
            {
                return;
            }
            isSoftwareReset = true;
            BootApp.BootScene = bootScene;
            new GameObject("SoftwareReset").AddComponent<SoftwareReset>();
        }
    }
}
