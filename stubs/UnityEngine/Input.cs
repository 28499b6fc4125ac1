// Stand-in for UnityEngine.Input (Unity engine): no device; the start may press keys, hold mouse buttons and
// put touches for one frame (stand-in only: PressKey, SetMouse, SetTouches).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        A = 97,
        D = 100,
        E = 101,
        S = 115,
        W = 119,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        LeftShift = 304,
        Mouse0 = 323,
        Mouse1 = 324
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static Touch[] _touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported => true;
        public static bool anyKey => _held.Count > 0;
        public static bool anyKeyDown => _down.Count > 0;
        public static int touchCount => _touches.Length;
        public static Touch[] touches => (Touch[])_touches.Clone();

        public static void PressKey(KeyCode key)
        {
            _down.Add(key);
            _up.Add(key);
            _held.Add(key);
        }

        public static void SetTouches(params Touch[] touches) => _touches = touches ?? new Touch[0];

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static bool GetKey(KeyCode key) => _held.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static Touch GetTouch(int index) => _touches[index];
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static bool GetButton(string buttonName) => false;
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButtonUp(string buttonName) => false;

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
            _held.Clear();
            _touches = new Touch[0];
        }

        internal static void ResetAll()
        {
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }
}
