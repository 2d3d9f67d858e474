// Stands in for UnityEngine.Input, Touch, TouchPhase and KeyCode: the host sets the touches and keys of each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>
    /// Only None and Escape are defined, where Unity's KeyCode has a value for every key.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Touch[] current = new Touch[0];
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static int touchCount => current.Length;
        public static Touch GetTouch(int index) => current[index];
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void Set(Touch[] touches)
        {
            current = touches ?? new Touch[0];
        }

        internal static void Clear()
        {
            current = new Touch[0];
            keys.Clear();
        }
    }
}
