// Stand-in for the engine's Application, Time and Debug. The host sets the data paths; scene loads go to Engine.
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public enum LogType { Log, Warning, Error, Exception }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        private static string _dataRoot = Path.Combine(Path.GetTempPath(), "game-player");

        /// <summary>Set by the host: the folder under which persistent, cache and data paths lie.</summary>
        public static string DataRoot
        {
            get { return _dataRoot; }
            set { _dataRoot = value; }
        }

        public static event Action<string, string, LogType> logMessageReceived;

        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }
        public static string dataPath { get { return Folder("data"); } }

        private static string Folder(string name)
        {
            string path = Path.Combine(_dataRoot, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; set; } = "1.0.0";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>The last scene loaded (not additively); set before the scene's objects wake.</summary>
        public static string loadedLevelName { get { return _loadedLevelName; } }
        internal static string _loadedLevelName = "";
        public static bool isLoadingLevel { get { return Engine.IsLoading; } }

        public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
        public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }

        public static void Quit() { Engine.Quit(); }

        /// <summary>Opens nothing on this player; the address is only logged.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        internal static void Log(string message, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(message, stackTrace, type);
        }
    }

    /// <summary>Game time moves by each frame's length (Engine.Frame); realtimeSinceStartup is the process clock.</summary>
    public static class Time
    {
        internal const float FrameTime = 1f / 60f;
        internal const float FixedStep = 0.02f;
        private static readonly Stopwatch _clock = Stopwatch.StartNew();

        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        public static float deltaTime { get; private set; } = FrameTime;
        public static float unscaledDeltaTime { get { return deltaTime; } }
        public static float unscaledTime { get { return time; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float realtimeSinceStartup { get { return (float)_clock.Elapsed.TotalSeconds; } }

        internal static void Advance(float seconds)
        {
            deltaTime = seconds;
            time += seconds;
            frameCount++;
        }

        internal static void Reset()
        {
            time = 0f;
            frameCount = 0;
            deltaTime = FrameTime;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Application.Log(Convert.ToString(message), "", LogType.Log); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Application.Log(Convert.ToString(message), "", LogType.Warning); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Application.Log(Convert.ToString(message), "", LogType.Error); }
        public static void LogError(object message, Object context) { LogError(message); }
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
