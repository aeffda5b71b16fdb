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
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
        public override string name { get { return m_gameObject != null ? m_gameObject.name : base.name; } set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }

        public bool CompareTag(string t) { return m_gameObject.CompareTag(t); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public Component GetComponentInChildren(Type type) { return m_gameObject.GetComponentInChildren(type); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type) { return m_gameObject.GetComponentsInChildren(type); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return m_gameObject.GetComponentsInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component GetComponentInParent(Type type) { return m_gameObject.GetComponentInParent(type); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }

        internal virtual void ResetForClone(GameObject owner) { m_gameObject = owner; }

        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            if (this is Transform && !m_gameObject.m_destroyed) { m_gameObject.DestroyNow(); return; }
            OnDestroying();
            m_destroyed = true;
            m_gameObject?.m_components.Remove(this);
        }

        internal virtual void OnDestroying() { }
    }

    public class Behaviour : Component
    {
        private bool m_enabled = true;
        internal bool m_awoken;
        internal bool m_enableCalled;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (!m_awoken || !gameObject.activeInHierarchy) return;
                if (value) CallEnable(); else CallDisable();
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && m_gameObject.activeInHierarchy; } }

        internal override void ResetForClone(GameObject owner)
        {
            base.ResetForClone(owner);
            m_awoken = false;
            m_enableCalled = false;
        }

        internal void OnBecameActive()
        {
            if (m_destroyed) return;
            if (!m_awoken)
            {
                m_awoken = true;
                Engine.Track(this);
                OnAwake();
            }
            if (m_enabled && !m_destroyed && gameObject.activeInHierarchy) CallEnable();
        }

        internal void OnBecameInactive()
        {
            if (m_enabled && m_awoken) CallDisable();
            OnStopCoroutines();
        }

        private void CallEnable()
        {
            if (m_enableCalled) return;
            m_enableCalled = true;
            OnEnableMessage();
        }

        private void CallDisable()
        {
            if (!m_enableCalled) return;
            m_enableCalled = false;
            OnDisableMessage();
        }

        internal override void OnDestroying()
        {
            if (m_awoken)
            {
                if (m_enabled && m_gameObject.activeInHierarchy) CallDisable();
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
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool m_started;
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        // Finds a message method by name, private or public, declared on the class or a base class.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (s_methods)
            {
                if (s_methods.TryGetValue((type, name), out MethodInfo m)) return m;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && !x.IsGenericMethodDefinition)
                        .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                }
                s_methods[(type, name)] = m;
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

        internal bool HasMessage(string name) { return FindMethod(GetType(), name) != null; }

        internal void SendLifecycle(string name, params object[] args)
        {
            object result = CallByName(name, args);
            if (result is IEnumerator e && !m_destroyed) StartCoroutine(e);
        }

        internal override void OnAwake() { SendLifecycle("Awake"); }
        internal override void OnEnableMessage() { SendLifecycle("OnEnable"); }
        internal override void OnDisableMessage() { SendLifecycle("OnDisable"); }
        internal override void OnDestroyMessage() { SendLifecycle("OnDestroy"); }

        internal override void OnStopCoroutines() { StopAllCoroutines(); }

        internal override void ResetForClone(GameObject owner)
        {
            base.ResetForClone(owner);
            m_started = false;
            typeof(MonoBehaviour).GetField(nameof(m_coroutines), BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, new List<Coroutine>());
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine(this, routine);
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                co.m_done = true;
                return co;
            }
            m_coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = CallByName(methodName, value == null ? new object[0] : new[] { value });
            var e = result as IEnumerator;
            if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            Coroutine co = StartCoroutine(e);
            co.m_methodName = methodName;
            return co;
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in m_coroutines.Where(c => c.m_routine == routine).ToList()) c.Stop();
        }

        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in m_coroutines.Where(c => c.m_methodName == methodName).ToList()) c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var c in m_coroutines.ToList()) c.Stop();
        }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { Engine.CancelInvoke(this, null); }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
