// Stand-in for the engine's UnityEngine.Object: identity, destruction, cloning and lookups.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool _destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        // Objects compare by reference; a destroyed object also compares equal to null.
        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        private static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o._destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null)) return !IsAlive(b);
            if (ReferenceEquals(b, null)) return !IsAlive(a);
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
            if (IsAlive(obj)) obj.DestroyNow();
        }

        internal virtual void DestroyNow() { _destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            Transform t = go.transform;
            while (t.parent != null) t = t.parent;
            t.gameObject._keepOnLoad = true;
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

        public static Object Instantiate(Object original) { return Clone(original); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }

        private static Object Clone(Object original)
        {
            if (!IsAlive(original)) throw new ArgumentException("Instantiate was given no object.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                copy.OwnCopy();
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = source.CloneTree(map, null);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Value is Component c) RemapFields(c, map);
            }
            clone.AwakeTree();
            return original is GameObject ? clone : map[original];
        }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        // After a memberwise copy: gives the copy its own copies of what it holds, so that it shares nothing with the original.
        internal virtual void OwnCopy() { }

        // A cloned component's fields: references into the copied tree point at the copies, and lists,
        // arrays and serializable classes are copied too; other objects and assets stay shared.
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

        private static readonly MethodInfo _memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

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
            object clone = t.IsValueType ? v : _memberwiseClone.Invoke(v, null);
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
