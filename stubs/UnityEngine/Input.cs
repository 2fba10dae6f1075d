// Stand-in for UnityEngine.Input: keys, mouse buttons and touches are set by the host (EngineHost);
// "down" and "up" last for the frame that follows the change.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only these keys exist, and their numbers differ from Unity's, where Space is 32.
    /// </summary>
    public enum KeyCode { None, LeftArrow, RightArrow, UpArrow, DownArrow, Space, Escape }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly bool[] mouseHeld = new bool[3];
        private static readonly bool[] mouseDown = new bool[3];
        private static readonly bool[] mouseUp = new bool[3];
        internal static readonly List<Touch> touches = new List<Touch>();

        /// <summary>
        /// The flag is only stored; nothing here reads it to turn touches into mouse presses, as
        /// Unity does while it is true.
        /// </summary>
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static int touchCount { get { return touches.Count; } }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return mouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
        public static Touch GetTouch(int index) { return touches[index]; }

        internal static void Key(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key))
            {
                down.Add(key);
            }
            else if (!pressed && held.Remove(key))
            {
                up.Add(key);
            }
        }

        internal static void Mouse(int button, bool pressed)
        {
            if (pressed != mouseHeld[button])
            {
                (pressed ? mouseDown : mouseUp)[button] = true;
            }
            mouseHeld[button] = pressed;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            for (int i = 0; i < 3; i++)
            {
                mouseDown[i] = mouseUp[i] = false;
            }
        }

        internal static void Reset()
        {
            EndFrame();
            held.Clear();
            touches.Clear();
            for (int i = 0; i < 3; i++)
            {
                mouseHeld[i] = false;
            }
        }
    }
}
