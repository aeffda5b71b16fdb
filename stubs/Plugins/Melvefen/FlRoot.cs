// Stand-in for the flash-animation runtime's FlRoot: the component at the top of an animation tree. It finds the tree's objects by name, wraps each once, and moves its motions on every frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MELVEFEN.Main
{
    public class FlRoot : MonoBehaviour
    {
        private readonly Dictionary<GameObject, FlBase> m_objects = new Dictionary<GameObject, FlBase>();

        // The root's first motion named after FlCommon.RootName.
        public FlMotion RootMotion
        {
            get { return FindUI<FlMotion>(gameObject, FlCommon.RootName, false); }
        }

        public void SetVisible(bool visible)
        {
        }

        // The object under parent at path ("a/b/c", names split by '/'), wrapped as T. With
        // fullMatch the path must match the end of the object's path below parent; otherwise it
        // may appear anywhere in it. The shallowest match wins. Null when there is none, or when
        // the object is already wrapped as another kind.
        public T FindUI<T>(GameObject parent, string path, bool fullMatch = false) where T : FlBase
        {
            GameObject found = FindObject(parent, path, fullMatch);
            if (found == null) return null;
            return GetFlBase<T>(found);
        }

        internal static GameObject FindObject(GameObject parent, string path, bool fullMatch)
        {
            if (parent == null || string.IsNullOrEmpty(path)) return null;
            var queue = new Queue<KeyValuePair<Transform, string>>();
            foreach (Transform child in parent.transform) queue.Enqueue(new KeyValuePair<Transform, string>(child, child.name));
            while (queue.Count > 0)
            {
                KeyValuePair<Transform, string> item = queue.Dequeue();
                string relative = item.Value;
                bool match = fullMatch
                    ? relative == path || relative.EndsWith("/" + path, StringComparison.Ordinal)
                    : relative.IndexOf(path, StringComparison.Ordinal) >= 0;
                if (match) return item.Key.gameObject;
                foreach (Transform child in item.Key) queue.Enqueue(new KeyValuePair<Transform, string>(child, relative + "/" + child.name));
            }
            return null;
        }

        // The wrapper of an object of this tree, made on first use: a motion for a "MOT_" name,
        // a plane for "PLN_", a text for "TXT_", otherwise the kind asked for.
        internal T GetFlBase<T>(GameObject target) where T : FlBase
        {
            FlBase flBase;
            if (!m_objects.TryGetValue(target, out flBase))
            {
                flBase = Create(typeof(T), target.name);
                flBase.Bind(this, target);
                m_objects[target] = flBase;
            }
            return flBase as T;
        }

        private static FlBase Create(Type wanted, string name)
        {
            Type kind = null;
            if (name.StartsWith("MOT_", StringComparison.Ordinal)) kind = typeof(FlMotion);
            else if (name.StartsWith("PLN_", StringComparison.Ordinal)) kind = typeof(FlPlane);
            else if (name.StartsWith("TXT_", StringComparison.Ordinal)) kind = typeof(FlText);
            if (kind == null || !wanted.IsAssignableFrom(kind)) kind = wanted == typeof(FlBase) ? typeof(FlObject) : wanted;
            return (FlBase)Activator.CreateInstance(kind);
        }

        // The motions wrapped so far whose objects lie below target.
        internal List<FlMotion> MotionsBelow(GameObject target)
        {
            var list = new List<FlMotion>();
            foreach (KeyValuePair<GameObject, FlBase> pair in m_objects)
            {
                FlMotion motion = pair.Value as FlMotion;
                if (motion == null || pair.Key == null || pair.Key == target) continue;
                for (Transform t = pair.Key.transform.parent; t != null; t = t.parent)
                {
                    if (t.gameObject == target)
                    {
                        list.Add(motion);
                        break;
                    }
                }
            }
            return list;
        }

        private void Update()
        {
            var motions = new List<FlMotion>();
            foreach (FlBase flBase in m_objects.Values)
            {
                FlMotion motion = flBase as FlMotion;
                if (motion != null) motions.Add(motion);
            }
            foreach (FlMotion motion in motions) motion.Update(false);
        }
    }
}
