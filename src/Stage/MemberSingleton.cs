/*
 * Keeps one lazily created instance of T per closed generic type. CreateInstance builds it on the
 * first call, instance returns it (or null before that), and SafeInstance drops it so the next
 * CreateInstance makes a new one.
 */
namespace Stage
{
    using System.Runtime.CompilerServices;

    public class MemberSingleton<T> where T: class, new()
    {
        private static T _instance;

        public static T CreateInstance()
        {
            if ((object) _instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }

        public static void SafeInstance()
        {
            if ((object) _instance != null)
            {
                _instance = default(T);
            }
        }

        public static T instance
        {
            get
            {
                return _instance;
            }
        }
    }
}
