// Stand-in for the flash-animation runtime's FlRootManager: finds the wrapper of any animation object through the root above it.
using UnityEngine;

namespace MELVEFEN.Main
{
    public class FlRootManager : FlMonoSingleton<FlRootManager>
    {
        // Null when the object has no FlRoot above it.
        public T GetFlBaseFromGameObject<T>(GameObject target) where T : FlBase
        {
            if (target == null) return null;
            for (Transform t = target.transform.parent; t != null; t = t.parent)
            {
                FlRoot root = t.GetComponent<FlRoot>();
                if (root != null) return root.GetFlBase<T>(target);
            }
            return null;
        }

        // Frees cached animation data; the stand-in caches none.
        public void OptimizeAll()
        {
        }
    }
}
