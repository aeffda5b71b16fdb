using UnityEngine;

namespace Cute
{
    /// <summary>
    /// "_System"シーンの起動
    /// </summary>
    public class BootSystem : MonoBehaviour, IManager
    {
        [SerializeField]
        private GameObject _bootCamera;

        void Start()
        {
            // Registered in Start, after the other "_System" managers have woken.
            Toolbox.BootSystem = this;
        }

        /// <summary>
        /// 起動用カメラの表示切替
        /// </summary>
        public void VisibleBootCamera(bool visible)
        {
            if (_bootCamera != null)
            {
                _bootCamera.SetActive(visible);
            }
        }
    }
}
