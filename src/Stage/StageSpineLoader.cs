/*
 * Keeps one StageSpineLoader reachable through GetInstance and stores a threading flag set by
 * Init. The first instance to wake becomes the shared instance, later ones do not replace it, and
 * destroying the current one clears it.
 */
using UnityEngine;

namespace Stage
{
	public class StageSpineLoader : MonoBehaviour
	{
        private static StageSpineLoader instance = null;
        private bool _isThread;

        public void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        public static StageSpineLoader GetInstance()
        {
            return instance;
        }

        public void Init(bool thread)
        {
            _isThread = thread;
        }

        public bool isThread { get { return _isThread; } }
    }
}
