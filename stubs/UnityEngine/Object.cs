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

        // The engine copies what a component holds: references into the copied tree point at the copies, and
        // lists, arrays and serializable classes are copied too; other objects and assets stay shared.
        private static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && f.FieldType.IsValueType) continue;
                    f.SetValue(c, CopyValue(f.GetValue(c), map, copies, 0));
                }
            }
        }

        private static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static object CopyValue(object v, Dictionary<Object, Object> map, Dictionary<object, object> copies, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || depth > 8) return v;
            if (copies.TryGetValue(v, out object done)) return done;
            if (v is Array array)
            {
                var copy = (Array)array.Clone();
                copies[v] = copy;
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, copies, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var source = (System.Collections.IList)v;
                var copy = (System.Collections.IList)Activator.CreateInstance(t, source.Count);
                copies[v] = copy;
                foreach (object item in source) copy.Add(CopyValue(item, map, copies, depth + 1));
                return copy;
            }
            if (!t.IsValueType && !t.IsDefined(typeof(SerializableAttribute), false)) return v;
            object clone = t.IsValueType ? v : s_memberwiseClone.Invoke(v, null);
            if (!t.IsValueType) copies[v] = clone;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.IsInitOnly) continue;
                f.SetValue(clone, CopyValue(f.GetValue(clone), map, copies, depth + 1));
            }
            return clone;
        }
    }
}
