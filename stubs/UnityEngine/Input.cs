// Stand-in for UnityEngine.Input (Unity engine): no device; the start may press keys and hold mouse buttons
// (stand-in only: PressKey); there are no touches.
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

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static Touch[] _touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static int touchCount => _touches.Length;

        public static void PressKey(KeyCode key)
        {
            _up.Add(key);
            _held.Add(key);
        }

        /// <summary>
        /// A key from PressKey reads as both held and released within the same frame, unlike Unity,
        /// where GetKeyUp marks only the frame a key is let go.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static bool GetKey(KeyCode key) => _held.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static Touch GetTouch(int index) => _touches[index];

        internal static void EndFrame()
        {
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
