// Stand-in for the flash-animation runtime's FlMonoSingleton: a component found or made once, reached through Instance.
using UnityEngine;

namespace MELVEFEN.Main
{
    public class FlMonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType<T>();
                    if (s_instance == null)
                    {
                        var go = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(go);
                        s_instance = go.AddComponent<T>();
                    }
                }
                return s_instance;
            }
        }
    }
}
