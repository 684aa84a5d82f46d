// Stand-in for UnityEngine's Input (the engine is not rebuilt here): no touches; keys come from the
// console's `key` command, down for one frame and up the next.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27, D = 100, R = 114 }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { return new Touch(); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        internal static void Press(KeyCode key) { pressed.Add(key); }
        internal static void Reset() { pressed.Clear(); down.Clear(); held.Clear(); up.Clear(); }

        internal static void BeginFrame()
        {
            up = held;
            down = pressed;
            held = new HashSet<KeyCode>(pressed);
            pressed = new HashSet<KeyCode>();
        }
    }
}
