// Stand-in for the engine's GameObject: the object tree, activation and component lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _keepOnLoad;
        private readonly Transform _transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            Engine.Register(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive == isActive) return;
            if (isActive) AwakeTree(); else SleepTree();
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in _transform._children.ToList())
                foreach (GameObject g in child.gameObject.SelfAndDescendants()) yield return g;
        }

        // This object and the descendants that are active below it.
        private IEnumerable<GameObject> ActiveTree()
        {
            yield return this;
            foreach (Transform child in _transform._children.ToList())
                if (child.gameObject._activeSelf)
                    foreach (GameObject g in child.gameObject.ActiveTree()) yield return g;
        }

        // Runs Awake and OnEnable on every active object of a tree that has become active or was made while Awake was deferred.
        internal void AwakeTree()
        {
            foreach (GameObject go in ActiveTree().ToList())
            {
                if (!go.activeInHierarchy || Engine.DeferAwake) continue;
                foreach (var b in go._components.OfType<Behaviour>().ToList()) b.OnBecameActive();
            }
        }

        // Sends OnDisable to, and stops the coroutines of, every object of a tree that has become inactive.
        internal void SleepTree()
        {
            foreach (GameObject go in ActiveTree().ToList())
                foreach (var b in go._components.OfType<Behaviour>().ToList()) b.OnBecameInactive();
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req._required) == null) AddComponent(req._required);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c._gameObject = this;
            _components.Add(c);
            if (c is Behaviour b && activeInHierarchy && !Engine.DeferAwake) b.OnBecameActive();
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component GetComponent(Type type)
        {
            return _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        private Component[] GetComponents(Type type)
        {
            return _components.Where(c => !c._destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

        private IEnumerable<GameObject> Searched(bool includeInactive)
        {
            return SelfAndDescendants().Where(g => includeInactive || g.activeInHierarchy);
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)Searched(false).Select(g => g.GetComponent(typeof(T))).FirstOrDefault(c => c != null);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Searched(includeInactive).SelectMany(g => g.GetComponents(typeof(T))).Cast<T>().ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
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

        internal GameObject CloneTree(Dictionary<Object, Object> map, Transform parent)
        {
            var clone = new GameObject(name);
            clone._activeSelf = _activeSelf;
            clone.layer = layer;
            clone.tag = tag;
            map[this] = clone;
            map[_transform] = clone._transform;
            clone._transform._localPosition = _transform._localPosition;
            clone._transform._localRotation = _transform._localRotation;
            clone._transform._localScale = _transform._localScale;
            if (parent != null) clone._transform.SetParent(parent, false);
            foreach (Component c in _components.Where(c => !(c is Transform) && !c._destroyed))
            {
                var copy = (Component)c.ShallowCopy();
                copy.ResetForClone(clone);
                clone._components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in _transform._children.ToList())
                child.gameObject.CloneTree(map, clone._transform);
            return clone;
        }

        internal override void DestroyNow()
        {
            if (_destroyed) return;
            foreach (Transform child in _transform._children.ToList()) child.gameObject.DestroyNow();
            foreach (Component c in _components.Where(c => !(c is Transform)).ToList()) c.DestroyNow();
            _transform.SetParent(null, false);
            _transform._destroyed = true;
            _destroyed = true;
            Engine.Unregister(this);
        }
    }
}
