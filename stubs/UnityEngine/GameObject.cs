// Stand-in for the engine's GameObject: the object tree, activation and component lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keepOnLoad;
        private Transform m_transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Engine.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get { return m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
        }

        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive == isActive) return;
            foreach (GameObject go in SelfAndDescendants().Where(g => g.m_activeSelf).ToList())
            {
                if (isActive) go.Activate(); else go.Deactivate();
            }
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in m_transform.m_children.ToList())
                foreach (GameObject g in child.gameObject.SelfAndDescendants()) yield return g;
        }

        internal void Activate()
        {
            if (!activeInHierarchy || Engine.DeferAwake) return;
            foreach (var mb in m_components.OfType<Behaviour>().ToList()) mb.OnBecameActive();
        }

        private void Deactivate()
        {
            foreach (var mb in m_components.OfType<Behaviour>().ToList()) mb.OnBecameInactive();
        }

        // Runs Awake and OnEnable on every active object of a tree made while Awake was deferred.
        internal void AwakeTree()
        {
            foreach (GameObject go in SelfAndDescendants().ToList()) go.Activate();
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            c.name = name;
            m_components.Add(c);
            if (c is Behaviour b && activeInHierarchy && !Engine.DeferAwake) b.OnBecameActive();
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            return m_components.FirstOrDefault(c => !c.m_destroyed && type.IsInstanceOfType(c));
        }

        public Component GetComponent(string type)
        {
            return m_components.FirstOrDefault(c => !c.m_destroyed && c.GetType().Name == type);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component[] GetComponents(Type type)
        {
            return m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

        private IEnumerable<GameObject> Searched(bool includeInactive)
        {
            return SelfAndDescendants().Where(g => includeInactive || g.activeInHierarchy);
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return Searched(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return Searched(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            foreach (var mb in m_components.OfType<MonoBehaviour>().ToList())
                mb.CallByName(methodName, value == null ? new object[0] : new[] { value });
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject root in Engine.Roots().Where(r => r.activeInHierarchy && r.name == parts[0]))
                {
                    Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            return Engine.AllObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

        internal GameObject CloneTree(Dictionary<Object, Object> map, Transform parent)
        {
            var clone = new GameObject(name);
            clone.m_activeSelf = m_activeSelf;
            clone.layer = layer;
            clone.tag = tag;
            map[this] = clone;
            map[m_transform] = clone.m_transform;
            clone.m_transform.m_localPosition = m_transform.m_localPosition;
            clone.m_transform.m_localRotation = m_transform.m_localRotation;
            clone.m_transform.m_localScale = m_transform.m_localScale;
            if (parent != null) clone.m_transform.SetParent(parent, false);
            foreach (Component c in m_components.Where(c => !(c is Transform) && !c.m_destroyed))
            {
                var copy = (Component)c.ShallowCopy();
                copy.ResetForClone(clone);
                clone.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in m_transform.m_children.ToList())
                child.gameObject.CloneTree(map, clone.m_transform);
            return clone;
        }

        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            foreach (Transform child in m_transform.m_children.ToList()) child.gameObject.DestroyNow();
            foreach (Component c in m_components.Where(c => !(c is Transform)).ToList()) c.DestroyNow();
            m_transform.SetParent(null, false);
            m_transform.m_destroyed = true;
            m_destroyed = true;
            Engine.Unregister(this);
        }
    }
}
