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
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Behaviour> _behaviours = new List<Behaviour>();
        private static readonly List<(Object obj, float time)> _destroy = new List<(Object, float)>();
        private static readonly List<(string name, bool additive)> _loads = new List<(string, bool)>();
        private static readonly List<Invocation> _invokes = new List<Invocation>();
        private static List<GameObject> _loading;
        private static List<GameObject> _unwoken;
        private static float _fixedTime;

        /// <summary>Builds the named scene's root objects; false when there is no such scene.</summary>
        public static Func<string, bool> SceneLoader;
        /// <summary>Scene names in build order, for OnLevelWasLoaded's index.</summary>
        public static List<string> SceneNames = new List<string>();
        /// <summary>Raised after each scene load with the scene's name.</summary>
        public static event Action<string> SceneLoaded;

        public static bool QuitRequested { get; private set; }
        internal static int FrameCount { get; private set; }

        internal static bool DeferAwake { get { return _loading != null; } }
        internal static bool IsLoading { get { return _loads.Count > 0; } }

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
            _loading?.Add(go);
        }

        internal static void Unregister(GameObject go) { _objects.Remove(go); }
        internal static void Track(Behaviour b) { _behaviours.Add(b); }
        internal static void Untrack(Behaviour b) { _behaviours.Remove(b); }

        // A scene's new objects are left out of lookups while the old scene goes.
        internal static IEnumerable<GameObject> AllObjects()
        {
            return _objects.Where(g => !g._destroyed && (_unwoken == null || !_unwoken.Contains(g))).ToList();
        }
        internal static IEnumerable<GameObject> Roots() { return AllObjects().Where(g => g.transform.parent == null); }

        internal static IEnumerable<Object> FindObjectsOfType(Type type)
        {
            foreach (GameObject go in AllObjects().Where(g => g.activeInHierarchy))
            {
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go._components.ToList())
                    if (!c._destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay) { _destroy.Add((obj, Time.time + delay)); }

        internal static void RequestLoad(string name, bool additive) { _loads.Add((name, additive)); }

        internal static void Quit() { QuitRequested = true; }

        /// <summary>
        /// Loads a scene now, as the player does at launch. The scene is built first; a name the loader does not
        /// know is logged and the current scene stays. Otherwise the old roots go (unless kept), the scene's
        /// name is set, and the new objects wake.
        /// </summary>
        public static void LoadScene(string name, bool additive)
        {
            _loading = new List<GameObject>();
            bool found;
            List<GameObject> made;
            try
            {
                found = SceneLoader != null && SceneLoader(name);
            }
            finally
            {
                made = _loading;
                _loading = null;
            }
            if (!found)
            {
                foreach (GameObject go in made) go.DestroyNow();
                Debug.LogError("Scene '" + name + "' is not in the scene table, so it was not loaded.");
                return;
            }
            if (!additive)
            {
                _unwoken = made;
                try
                {
                    foreach (GameObject root in Roots().Where(r => !r._keepOnLoad).ToList()) root.DestroyNow();
                }
                finally
                {
                    _unwoken = null;
                }
                Application._loadedLevelName = name;
            }
            foreach (GameObject go in made.Where(g => g.transform.parent == null)) go.AwakeTree();
            // What Awake destroyed is gone before anything else is sent to it.
            RunDueDestroys();
            SceneLoaded?.Invoke(name);
            if (!additive)
            {
                int index = SceneNames.IndexOf(name);
                foreach (var mb in Alive().OfType<MonoBehaviour>()) mb.CallByName("OnLevelWasLoaded", index);
            }
        }

        private static List<Behaviour> Alive()
        {
            return _behaviours.Where(b => !b._destroyed && b.enabled && b.gameObject.activeInHierarchy).ToList();
        }

        private static void SendAll(string message, params object[] args)
        {
            foreach (var mb in Alive().OfType<MonoBehaviour>())
                if (!mb._destroyed) mb.CallByName(message, args);
        }

        /// <summary>Runs one frame of a sixtieth of a second.</summary>
        public static void Frame() { Frame(Time.FrameTime); }

        /// <summary>
        /// Runs one frame of the given length: Start, FixedUpdate (once per fixed step passed), Update, Invoke,
        /// coroutines, LateUpdate, then the end of the frame: end-of-frame coroutines, due destroys and scene loads.
        /// </summary>
        public static void Frame(float seconds)
        {
            FrameCount++;
            Time.Advance(seconds);
            RunDueDestroys();
            foreach (var mb in Alive().OfType<MonoBehaviour>())
            {
                if (mb._started || mb._destroyed) continue;
                mb._started = true;
                mb.SendLifecycle("Start");
            }
            while (_fixedTime + Time.FixedStep <= Time.time)
            {
                _fixedTime += Time.FixedStep;
                SendStarted("FixedUpdate");
            }
            SendStarted("Update");
            RunInvokes();
            RunCoroutines(false);
            SendStarted("LateUpdate");
            RunCoroutines(true);
            RunDueDestroys();
            while (_loads.Count > 0)
            {
                var load = _loads[0];
                LoadScene(load.name, load.additive);
                _loads.RemoveAt(0);
            }
        }

        private static void SendStarted(string message)
        {
            foreach (var mb in Alive().OfType<MonoBehaviour>())
                if (mb._started && mb.isActiveAndEnabled && !mb._destroyed) mb.CallByName(message);
        }

        /// <summary>
        /// What the player sends when its run ends: the application pauses, loses focus and quits. The objects stay,
        /// as the process ends next.
        /// </summary>
        public static void EndRun()
        {
            SendAll("OnApplicationPause", true);
            SendAll("OnApplicationFocus", false);
            SendAll("OnApplicationQuit");
        }

        private static void RunDueDestroys()
        {
            foreach (var d in _destroy.Where(d => d.time <= Time.time).ToList())
            {
                _destroy.Remove(d);
                if (d.obj) d.obj.DestroyNow();
            }
        }

        // Coroutines of an object that is no longer active stop, as the engine stops them.
        private static void RunCoroutines(bool endOfFrame)
        {
            var all = _behaviours.OfType<MonoBehaviour>().Where(b => !b._destroyed)
                .SelectMany(b => b._coroutines.ToList()).ToList();
            foreach (Coroutine co in all)
            {
                if (co._done || co._owner._destroyed) continue;
                if (!co._owner.gameObject.activeInHierarchy) { co.Stop(); continue; }
                if (co._atEndOfFrame != endOfFrame || (!endOfFrame && co._stepFrame == FrameCount)) continue;
                if (co.Ready()) co.Step();
            }
        }

        private static void RunInvokes()
        {
            foreach (Invocation inv in _invokes.ToList())
            {
                if (inv.owner._destroyed) { _invokes.Remove(inv); continue; }
                if (inv.time > Time.time) continue;
                if (inv.repeat < 0f) _invokes.Remove(inv); else inv.time += Math.Max(inv.repeat, Time.deltaTime);
                if (inv.owner.isActiveAndEnabled || inv.repeat < 0f) inv.owner.CallByName(inv.method);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            _invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            _invokes.RemoveAll(i => i.owner == owner && (i.method == method));
        }

        /// <summary>Destroys every object and clears all state, as at a fresh launch.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Roots().ToList()) go.DestroyNow();
            _objects.Clear();
            _behaviours.Clear();
            _destroy.Clear();
            _loads.Clear();
            _invokes.Clear();
            QuitRequested = false;
            FrameCount = 0;
            _fixedTime = 0f;
            Application._loadedLevelName = "";
            Time.Reset();
            Resources.Clear();
        }

        private class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
        }
    }

    /// <summary>What a coroutine waits on that finishes by itself (AsyncOperation, WWW).</summary>
    internal interface IEngineWait
    {
        bool isDone { get; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class WaitForFixedUpdate { }

    public class AsyncOperation : IEngineWait
    {
        public bool isDone { get; internal set; } = true;
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _routine;
        internal string _methodName;
        internal bool _done;
        internal bool _atEndOfFrame;
        internal int _stepFrame = -1;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _wait;
        private float _resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            _done = true;
            _owner._coroutines.Remove(this);
        }

        internal bool Ready()
        {
            if (_wait is WaitForSeconds) return Time.time >= _resumeAt;
            if (_wait is Coroutine c) return c._done;
            if (_wait is IEngineWait w) return w.isDone;
            return true;
        }

        internal void Step()
        {
            _stepFrame = Engine.FrameCount;
            while (!_done)
            {
                IEnumerator top = _stack.Peek();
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
                if (_done) return;
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { _stack.Push(nested); continue; }
                _wait = current;
                _atEndOfFrame = current is WaitForEndOfFrame;
                if (current is WaitForSeconds s) _resumeAt = Time.time + s._seconds;
                if (current is Coroutine c && c._done) continue;
                return;
            }
        }
    }
}
