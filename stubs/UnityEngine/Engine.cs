// Stand-in for the engine's player loop: object registry, frames, coroutines, Invoke, deferred Destroy and scene loads.
// The host (stubs/Player) sets SceneLoader and calls Frame(); the game's scripts never call this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
        private static readonly List<(Object obj, float time)> s_destroy = new List<(Object, float)>();
        private static readonly List<(string name, bool additive)> s_loads = new List<(string, bool)>();
        private static readonly List<Invocation> s_invokes = new List<Invocation>();
        private static List<GameObject> s_loading;

        /// <summary>Builds the named scene's root objects; false when there is no such scene.</summary>
        public static Func<string, bool> SceneLoader;
        /// <summary>Scene names in build order, for LoadLevel(int) and loadedLevel.</summary>
        public static List<string> SceneNames = new List<string>();
        /// <summary>Raised after each scene load with the scene's name.</summary>
        public static event Action<string> SceneLoaded;

        public static bool QuitRequested { get; internal set; }
        public static int FrameCount { get; private set; }

        internal static bool DeferAwake { get { return s_loading != null; } }
        internal static bool IsLoading { get { return s_loads.Count > 0; } }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
            s_loading?.Add(go);
        }

        internal static void Unregister(GameObject go) { s_objects.Remove(go); }
        internal static void Track(Behaviour b) { s_behaviours.Add(b); }
        internal static void Untrack(Behaviour b) { s_behaviours.Remove(b); }

        internal static IEnumerable<GameObject> AllObjects() { return s_objects.Where(g => !g.m_destroyed).ToList(); }
        internal static IEnumerable<GameObject> Roots() { return AllObjects().Where(g => g.transform.parent == null); }

        internal static IEnumerable<Object> FindObjectsOfType(Type type)
        {
            foreach (GameObject go in AllObjects().Where(g => g.activeInHierarchy))
            {
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_components.ToList())
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay) { s_destroy.Add((obj, Time.time + delay)); }

        internal static void RequestLoad(string name, bool additive) { s_loads.Add((name, additive)); }

        internal static void Quit() { QuitRequested = true; }

        /// <summary>Loads a scene now, as the player does at launch.</summary>
        public static void LoadScene(string name, bool additive)
        {
            if (!additive)
            {
                foreach (GameObject root in Roots().Where(r => !r.m_keepOnLoad).ToList()) root.DestroyNow();
            }
            s_loading = new List<GameObject>();
            bool found;
            List<GameObject> made;
            try
            {
                found = SceneLoader != null && SceneLoader(name);
            }
            finally
            {
                made = s_loading;
                s_loading = null;
            }
            if (!found)
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in made.Where(g => g.transform.parent == null)) go.AwakeTree();
            if (!additive) Application.s_loadedLevelName = name;
            SceneLoaded?.Invoke(name);
            if (!additive)
            {
                int index = SceneNames.IndexOf(name);
                foreach (var mb in Alive().OfType<MonoBehaviour>()) mb.CallByName("OnLevelWasLoaded", index);
            }
        }

        private static List<Behaviour> Alive()
        {
            return s_behaviours.Where(b => !b.m_destroyed && b.enabled && b.gameObject.activeInHierarchy).ToList();
        }

        /// <summary>Runs one frame: Start, Update, Invoke, coroutines, LateUpdate, then the end of the frame.</summary>
        public static void Frame()
        {
            FrameCount++;
            Time.Advance();
            foreach (var mb in Alive().OfType<MonoBehaviour>())
            {
                if (mb.m_started || mb.m_destroyed) continue;
                mb.m_started = true;
                mb.SendLifecycle("Start");
            }
            foreach (var mb in Alive().OfType<MonoBehaviour>())
                if (mb.m_started && mb.isActiveAndEnabled && !mb.m_destroyed) mb.CallByName("Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (var mb in Alive().OfType<MonoBehaviour>())
                if (mb.m_started && mb.isActiveAndEnabled && !mb.m_destroyed) mb.CallByName("LateUpdate");
            RunCoroutines(true);
            foreach (var d in s_destroy.Where(d => d.time <= Time.time).ToList())
            {
                s_destroy.Remove(d);
                if (d.obj) d.obj.DestroyNow();
            }
            while (s_loads.Count > 0)
            {
                var load = s_loads[0];
                LoadScene(load.name, load.additive);
                s_loads.RemoveAt(0);
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            var all = s_behaviours.OfType<MonoBehaviour>().Where(b => !b.m_destroyed)
                .SelectMany(b => b.m_coroutines.ToList()).ToList();
            foreach (Coroutine co in all)
            {
                if (co.m_done || co.m_owner.m_destroyed) continue;
                if (co.m_atEndOfFrame != endOfFrame || (!endOfFrame && co.m_stepFrame == FrameCount)) continue;
                if (co.Ready()) co.Step();
            }
        }

        private static void RunInvokes()
        {
            foreach (Invocation inv in s_invokes.ToList())
            {
                if (inv.owner.m_destroyed) { s_invokes.Remove(inv); continue; }
                if (inv.time > Time.time) continue;
                if (inv.repeat < 0f) s_invokes.Remove(inv); else inv.time += Math.Max(inv.repeat, Time.deltaTime);
                if (inv.owner.isActiveAndEnabled || inv.repeat < 0f) inv.owner.CallByName(inv.method);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            s_invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_invokes.Any(i => i.owner == owner && i.method == method);
        }

        /// <summary>Destroys every object and clears all state, as at a fresh launch.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Roots().ToList()) go.DestroyNow();
            s_objects.Clear();
            s_behaviours.Clear();
            s_destroy.Clear();
            s_loads.Clear();
            s_invokes.Clear();
            QuitRequested = false;
            FrameCount = 0;
            Application.s_loadedLevelName = "";
            Time.Reset();
            Resources.Clear();
            Input.ResetState();
        }

        private class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
        }
    }

    public class YieldInstruction { }

    /// <summary>What a coroutine waits on that finishes by itself (AsyncOperation, WWW).</summary>
    public interface IEngineWait
    {
        bool isDone { get; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction, IEngineWait
    {
        public bool isDone { get; internal set; } = true;
        public float progress { get { return isDone ? 1f : 0f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal string m_methodName;
        internal bool m_done;
        internal bool m_atEndOfFrame;
        internal int m_stepFrame = -1;
        private readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        private object m_wait;
        private float m_resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
            m_stack.Push(routine);
        }

        internal void Stop()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
        }

        internal bool Ready()
        {
            if (m_wait is WaitForSeconds) return Time.time >= m_resumeAt;
            if (m_wait is Coroutine c) return c.m_done;
            if (m_wait is IEngineWait w) return w.isDone;
            return true;
        }

        internal void Step()
        {
            m_stepFrame = Engine.FrameCount;
            while (!m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_done) return;
                if (!more)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { m_stack.Push(nested); continue; }
                m_wait = current;
                m_atEndOfFrame = current is WaitForEndOfFrame;
                if (current is WaitForSeconds s) m_resumeAt = Time.time + s.m_Seconds;
                if (current is Coroutine c && c.m_done) continue;
                return;
            }
        }
    }
}
