// Stands in for UnityEngine.Input, Touch, TouchPhase and KeyCode: the host sets the touches and keys of each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27 }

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
        internal static Touch[] current = new Touch[0];
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Vector3 lastMouse;

        public static Touch[] touches => (Touch[])current.Clone();
        public static int touchCount => current.Length;
        public static Touch GetTouch(int index) => current[index];

        public static Vector3 mousePosition => lastMouse;

        static bool FirstTouch(int button, bool ended) =>
            button == 0 && current.Length > 0 && (current[0].phase == TouchPhase.Ended || current[0].phase == TouchPhase.Canceled) == ended;

        public static bool GetMouseButtonDown(int button) => FirstTouch(button, false) && current[0].phase == TouchPhase.Began;
        public static bool GetMouseButton(int button) => FirstTouch(button, false);
        public static bool GetMouseButtonUp(int button) => FirstTouch(button, true);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void Set(Touch[] touches)
        {
            current = touches ?? new Touch[0];
            if (current.Length > 0)
                lastMouse = current[0].position;
        }

        internal static void Clear(bool all)
        {
            current = new Touch[0];
            keys.Clear();
            if (all)
                lastMouse = Vector3.zero;
        }
    }
}
