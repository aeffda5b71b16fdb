// Stand-in for the engine's Application, Time and Debug. The host sets the data paths; scene loads go to Engine.
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static string s_loadedLevelName = "";
        private static string s_dataRoot = Path.Combine(Path.GetTempPath(), "game-player");

        /// <summary>Set by the host: the folder under which persistent, cache and data paths lie.</summary>
        public static string DataRoot
        {
            get { return s_dataRoot; }
            set { s_dataRoot = value; }
        }

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }
        public static string dataPath { get { return Folder("data"); } }
        public static string streamingAssetsPath { get { return Folder("streaming"); } }

        private static string Folder(string name)
        {
            string path = Path.Combine(s_dataRoot, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string version { get; set; } = "1.0.0";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string loadedLevelName { get { return s_loadedLevelName; } }
        public static int loadedLevel { get { return Engine.SceneNames.IndexOf(s_loadedLevelName); } }
        public static bool isLoadingLevel { get { return Engine.IsLoading; } }

        public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
        public static void LoadLevel(int index) { Engine.RequestLoad(Engine.SceneNames[index], false); }
        public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            Engine.RequestLoad(name, false);
            return new AsyncOperation();
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            Engine.RequestLoad(name, true);
            return new AsyncOperation();
        }

        public static void Quit() { Engine.Quit(); }

        /// <summary>Opens nothing on this player; the address is only logged.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        internal static void Log(string message, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(message, stackTrace, type);
        }
    }

    public static class Time
    {
        public const float FrameTime = 1f / 60f;
        private static readonly Stopwatch s_clock = Stopwatch.StartNew();

        public static float time { get; private set; }
        public static float deltaTime { get { return FrameTime * timeScale; } }
        public static float unscaledDeltaTime { get { return FrameTime; } }
        public static float unscaledTime { get; private set; }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return Engine.FrameCount; } }
        public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }
        public static float timeSinceLevelLoad { get { return time; } }

        internal static void Advance()
        {
            time += deltaTime;
            unscaledTime += FrameTime;
        }

        internal static void Reset()
        {
            time = 0f;
            unscaledTime = 0f;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Application.Log(Convert.ToString(message), "", LogType.Log); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Application.Log(Convert.ToString(message), "", LogType.Warning); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Application.Log(Convert.ToString(message), "", LogType.Error); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void Break() { }
        public static void DebugBreak() { }
        public static void ClearDeveloperConsole() { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }
}
