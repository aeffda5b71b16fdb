// Stand-in for the engine's device side: Screen, SystemInfo and Input. The screen keeps the size and settings it is given;
// there are no touches, keys or mouse buttons unless a test or the host sets them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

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
        public enum GraphicsDeviceType { OpenGL2 = 0, Direct3D9 = 1, Direct3D11 = 2, Null = 4, OpenGLES2 = 8, OpenGLES3 = 11, OpenGLCore = 17 }
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return System.Environment.MachineName; } }
        public static string graphicsDeviceName { get; set; } = "Null Device";
        public static Rendering.GraphicsDeviceType graphicsDeviceType { get; set; } = Rendering.GraphicsDeviceType.Null;
        public static bool supportsImageEffects { get; set; } = true;
        public static bool supportsRenderTextures { get; set; } = true;

        /// <summary>Megabytes of memory the process may use.</summary>
        public static int systemMemorySize
        {
            get { return (int)(System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return supportsRenderTextures; }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        private static Touch[] s_touches = new Touch[0];
        private static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<string> s_buttons = new HashSet<string>();
        private static readonly HashSet<string> s_buttonsDown = new HashSet<string>();
        private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        private static readonly bool[] s_mouseHeld = new bool[3];
        private static readonly bool[] s_mouseDown = new bool[3];
        private static readonly bool[] s_mouseUp = new bool[3];

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }

        public static int touchCount { get { return s_touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
        public static Touch GetTouch(int index) { return s_touches[index]; }

        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_mouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_mouseUp[button]; }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        public static bool GetButton(string buttonName) { return s_buttons.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return s_buttonsDown.Contains(buttonName); }
        public static float GetAxis(string axisName) { return s_axes.TryGetValue(axisName, out float v) ? v : 0f; }

        /// <summary>For tests and the host: the touches seen until set again.</summary>
        public static void SetTouches(params Touch[] touches) { s_touches = (Touch[])(touches ?? new Touch[0]).Clone(); }

        /// <summary>For tests and the host: a mouse button's state until set again.</summary>
        public static void SetMouseButton(int button, bool held, bool down, bool up)
        {
            s_mouseHeld[button] = held;
            s_mouseDown[button] = down;
            s_mouseUp[button] = up;
        }

        /// <summary>For tests and the host: whether a key reads as pressed this frame, until set again.</summary>
        public static void SetKeyDown(KeyCode key, bool down) { if (down) s_keysDown.Add(key); else s_keysDown.Remove(key); }

        /// <summary>For tests and the host: a virtual button's state until set again.</summary>
        public static void SetButton(string buttonName, bool held, bool down)
        {
            if (held) s_buttons.Add(buttonName); else s_buttons.Remove(buttonName);
            if (down) s_buttonsDown.Add(buttonName); else s_buttonsDown.Remove(buttonName);
        }

        /// <summary>For tests and the host: a virtual axis's value until set again.</summary>
        public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }

        /// <summary>No touches, keys, buttons or axes, as at launch (Engine.Reset).</summary>
        internal static void ResetState()
        {
            s_touches = new Touch[0];
            s_keysDown.Clear();
            s_buttons.Clear();
            s_buttonsDown.Clear();
            s_axes.Clear();
            for (int i = 0; i < 3; i++) s_mouseHeld[i] = s_mouseDown[i] = s_mouseUp[i] = false;
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
        }
    }
}
