// Stand-in for the engine's device side: Screen, SystemInfo and Input. The screen keeps the size and settings it is given;
// there are no touches, keys, buttons or mouse on this player.
namespace UnityEngine
{
    public enum ScreenOrientation { LandscapeLeft, LandscapeRight, AutoRotation }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    namespace Rendering
    {
        public enum GraphicsDeviceType { }
    }

    /// <summary>A player without a graphics device: the device type is the enum's default and the name says so.</summary>
    public static class SystemInfo
    {
        public static string deviceName { get { return System.Environment.MachineName; } }
        public static string graphicsDeviceName { get { return "none"; } }
        public static Rendering.GraphicsDeviceType graphicsDeviceType { get { return default(Rendering.GraphicsDeviceType); } }
        public static bool supportsImageEffects { get { return true; } }
        public static bool supportsRenderTextures { get { return true; } }

        /// <summary>Megabytes of memory the process may use.</summary>
        public static int systemMemorySize
        {
            get { return (int)(System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return supportsRenderTextures; }
    }

    // In this order: TouchManager maps a phase to its own touch kinds by the phase's number.
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static Vector3 acceleration { get { return Vector3.zero; } }

        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetButton(string buttonName) { return false; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
    }
}
