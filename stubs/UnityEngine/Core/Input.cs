// Stand-in for the Unity engine (Input, Touch, TouchPhase, KeyCode): one finger and key presses fed by EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Only three key codes are defined here, with the same numbers Unity gives them; Unity's
    /// KeyCode has many more.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27, Space = 32 }

    public static class Input
    {
        static bool s_Down, s_WantDown, s_WantUp;
        static Vector2 s_WantPos;
        static Touch s_Touch;
        static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>(), s_Keys = new HashSet<KeyCode>();

        /// <summary>
        /// At most one touch is ever reported here, unlike Unity, which tracks several fingers at
        /// once.
        /// </summary>
        public static int touchCount => s_Down ? 1 : 0;
        public static Touch GetTouch(int index) => s_Down && index == 0 ? s_Touch : throw new System.ArgumentException("Index out of bounds.");
        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key);

        internal static void Press(Vector2 pos) { if (!s_Down || s_WantUp || s_Touch.phase == TouchPhase.Ended) s_WantDown = true; s_WantPos = pos; }
        internal static void Release() { if (s_Down || s_WantDown) s_WantUp = true; }
        internal static void Key(KeyCode k) => s_Pending.Add(k);

        internal static void BeginFrame()
        {
            s_Keys.Clear(); s_Keys.UnionWith(s_Pending); s_Pending.Clear();
            if (s_Down && s_Touch.phase == TouchPhase.Ended) s_Down = false;
            if (!s_Down)
            {
                if (!s_WantDown) return;
                s_WantDown = false; s_Down = true;
                s_Touch = new Touch { fingerId = 0, position = s_WantPos, phase = TouchPhase.Began };
                return;
            }
            var t = s_Touch;
            if (s_WantUp) { s_WantUp = false; t.phase = TouchPhase.Ended; t.position = s_WantPos; }
            else if (s_WantPos != t.position) { t.phase = TouchPhase.Moved; t.position = s_WantPos; }
            else { t.phase = TouchPhase.Stationary; }
            s_Touch = t;
        }

        internal static void Reset() { s_Down = s_WantDown = s_WantUp = false; s_WantPos = Vector2.zero; s_Touch = default; s_Pending.Clear(); s_Keys.Clear(); }
    }
}
