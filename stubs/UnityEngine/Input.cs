// Stand-in for Unity's Input, Time, Screen: state the host sets, frame edges computed per Step.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds host-set mouse and key state; Advance moves pending state into the current frame and
    /// keeps the last, so Down and Up compare two frames.
    /// </summary>
    public static class Input
    {
        internal static Vector3 mouse;
        internal static readonly bool[] pendMouse = new bool[3];
        static bool[] cur = new bool[3], last = new bool[3];
        internal static readonly HashSet<KeyCode> pendKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> curKeys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();

        internal static void Advance()
        {
            last = cur; cur = (bool[])pendMouse.Clone();
            lastKeys = curKeys; curKeys = new HashSet<KeyCode>(pendKeys);
        }
        internal static void Clear()
        {
            mouse = Vector3.zero;
            pendMouse[0] = pendMouse[1] = pendMouse[2] = false;
            cur = new bool[3]; last = new bool[3];
            pendKeys.Clear(); curKeys.Clear(); lastKeys.Clear();
        }

        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int button) => cur[button];
        public static bool GetMouseButtonDown(int button) => cur[button] && !last[button];
        public static bool GetMouseButtonUp(int button) => !cur[button] && last[button];
        public static bool GetKey(KeyCode key) => curKeys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => curKeys.Contains(key) && !lastKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !curKeys.Contains(key) && lastKeys.Contains(key);
        public static Touch GetTouch(int index) => default;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchPressureSupported => false;
    }

    public struct Touch
    {
        public float pressure { get; set; }
        public float maximumPossiblePressure { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27,
        B = 98, D = 100, K = 107
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Advance(float frame)
        {
            frameCount++;
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
            unscaledTime += frame;
            // Real time only moves by the frame step here, whereas Unity reads the clock.
            realtimeSinceStartup += frame;
        }
        internal static void Clear()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes here; Unity reports the real display.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
        public static float dpi => 320;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
