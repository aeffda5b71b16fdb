// Stand-in for the engine's UnityEngine.Object: identity, destruction, cloning and lookups.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId = 1;
        private readonly int m_id = s_nextId++;
        private string m_name = "";
        internal bool m_destroyed;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public int GetInstanceID() { return m_id; }

        public override int GetHashCode() { return m_id; }

        public override bool Equals(object other) { return this == other as Object; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        private static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = IsAlive(a), bAlive = IsAlive(b);
            if (!aAlive || !bAlive) return aAlive == bAlive;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return IsAlive(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyObject(Object obj) { Destroy(obj); }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj)) return;
            obj.DestroyNow();
        }

        internal virtual void DestroyNow() { m_destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.FindObjectsOfType(type).FirstOrDefault();
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjectsOfType(type).ToArray(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object Instantiate(Object original) { return Clone(original, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object o = Clone(original, null);
            Transform t = o is GameObject g ? g.transform : (o as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return o;
        }

        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent); }

        private static Object Clone(Object original, Transform parent)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.m_name = original.m_name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = source.CloneTree(map, parent);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Value is Component c) RemapFields(c, map);
            }
            clone.AwakeTree();
            return original is GameObject ? clone : map[original];
        }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        private static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    var value = f.GetValue(c) as Object;
                    if (!ReferenceEquals(value, null) && map.TryGetValue(value, out Object mapped)) f.SetValue(c, mapped);
                }
            }
        }
    }
}
