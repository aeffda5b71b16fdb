// Stand-in for the engine's Component, Behaviour and MonoBehaviour: lifecycle messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
        public override string name { get { return _gameObject != null ? _gameObject.name : base.name; } set { if (_gameObject != null) _gameObject.name = value; else base.name = value; } }

        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }

        internal virtual void ResetForClone(GameObject owner) { _gameObject = owner; }

        internal override void DestroyNow()
        {
            if (_destroyed) return;
            if (this is Transform && !_gameObject._destroyed) { _gameObject.DestroyNow(); return; }
            OnDestroying();
            _destroyed = true;
            _gameObject?._components.Remove(this);
        }

        internal virtual void OnDestroying() { }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool _awoken;
        internal bool _enableCalled;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (!_awoken || !gameObject.activeInHierarchy) return;
                if (value) CallEnable(); else CallDisable();
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && _gameObject.activeInHierarchy; } }

        internal override void ResetForClone(GameObject owner)
        {
            base.ResetForClone(owner);
            _awoken = false;
            _enableCalled = false;
        }

        internal void OnBecameActive()
        {
            if (_destroyed) return;
            if (!_awoken)
            {
                _awoken = true;
                Engine.Track(this);
                OnAwake();
            }
            if (_enabled && !_destroyed && gameObject.activeInHierarchy) CallEnable();
        }

        internal void OnBecameInactive()
        {
            if (_enabled && _awoken) CallDisable();
            OnStopCoroutines();
        }

        private void CallEnable()
        {
            if (_enableCalled) return;
            _enableCalled = true;
            OnEnableMessage();
        }

        private void CallDisable()
        {
            if (!_enableCalled) return;
            _enableCalled = false;
            OnDisableMessage();
        }

        internal override void OnDestroying()
        {
            if (_awoken)
            {
                if (_enabled && _gameObject.activeInHierarchy) CallDisable();
                OnDestroyMessage();
            }
            OnStopCoroutines();
            Engine.Untrack(this);
        }

        internal virtual void OnAwake() { }
        internal virtual void OnEnableMessage() { }
        internal virtual void OnDisableMessage() { }
        internal virtual void OnDestroyMessage() { }
        internal virtual void OnStopCoroutines() { }
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool _started;
        internal List<Coroutine> _coroutines = new List<Coroutine>();

        // Finds a message method by name, private or public, declared on the class or a base class.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (_methods)
            {
                if (_methods.TryGetValue((type, name), out MethodInfo m)) return m;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && !x.IsGenericMethodDefinition)
                        .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                }
                _methods[(type, name)] = m;
                return m;
            }
        }

        internal object CallByName(string name, params object[] args)
        {
            MethodInfo m = FindMethod(GetType(), name);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] call = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                call[i] = i < args.Length ? args[i] : (ps[i].HasDefaultValue ? ps[i].DefaultValue : null);
            try
            {
                return m.Invoke(this, call);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal void SendLifecycle(string name, params object[] args)
        {
            object result = CallByName(name, args);
            if (result is IEnumerator e && !_destroyed) StartCoroutine(e);
        }

        internal override void OnAwake() { SendLifecycle("Awake"); }
        internal override void OnEnableMessage() { SendLifecycle("OnEnable"); }
        internal override void OnDisableMessage() { SendLifecycle("OnDisable"); }
        internal override void OnDestroyMessage() { SendLifecycle("OnDestroy"); }

        internal override void OnStopCoroutines() { StopAllCoroutines(); }

        internal override void ResetForClone(GameObject owner)
        {
            base.ResetForClone(owner);
            _started = false;
            _coroutines = new List<Coroutine>();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("StartCoroutine was given no routine.");
            var co = new Coroutine(this, routine);
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("No coroutine starts on '" + name + "': the object is inactive.");
                co._done = true;
                return co;
            }
            _coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = CallByName(methodName, value == null ? new object[0] : new[] { value });
            var e = result as IEnumerator;
            if (e == null) { Debug.LogError("No coroutine starts from '" + methodName + "': no such method gives one."); return null; }
            Coroutine co = StartCoroutine(e);
            co._methodName = methodName;
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in _coroutines.Where(c => c._routine == routine).ToList()) c.Stop();
        }

        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in _coroutines.Where(c => c._methodName == methodName).ToList()) c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var c in _coroutines.ToList()) c.Stop();
        }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }
}
