// Stands in for the Unity engine: Input, driven by the start through Host.Tap, Host.Drag, Host.Hold, Host.Tilt and Host.PressKey.
// A tap presses mouse button 0 and one touch (Began) in one frame and releases them (Ended) in the
// next, at the centre of the screen; a drag moves them (Moved) between press and release. While
// either lasts, Physics2D's point queries answer with the pressed object's 2D colliders (Physics2D.cs),
// so the game's own raycast from the pointer lands on it as a finger would. A hold presses at a point of
// the screen (no object) and keeps the touch there (Stationary) until its release. Axes stay zero;
// acceleration is the start's last tilt.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>(), s_KeysHeld = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>();
        internal static bool s_Down, s_Held, s_Up;
        internal static GameObject s_Target;
        static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
        public static bool GetMouseButton(int button) { return button == 0 && s_Held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }
        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static bool GetKey(KeyCode key) { return s_KeysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }
        public static float GetAxis(string axisName) { return 0f; }
        public static Vector3 acceleration { get; internal set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static string[] GetJoystickNames() { return new string[0]; }

        internal static void Press(GameObject target, float? x = null)
        {
            s_Target = target;
            mousePosition = new Vector3(x ?? Screen.width / 2f, Screen.height / 2f, 0f);
            s_Down = s_Held = true; s_Up = false;
            s_Touches = new[] { new Touch { position = mousePosition, phase = TouchPhase.Began } };
        }
        internal static void Move(Vector2 delta)
        {
            s_Down = false;
            mousePosition += (Vector3)delta;
            s_Touches = new[] { new Touch { position = mousePosition, deltaPosition = delta, phase = delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved } };
        }
        internal static void Release()
        {
            s_Down = s_Held = false; s_Up = true;
            s_Touches = new[] { new Touch { position = mousePosition, phase = TouchPhase.Ended } };
        }
        internal static void Clear()
        {
            s_Target = null;
            s_Down = s_Held = s_Up = false;
            s_Touches = new Touch[0];
        }
        internal static void Reset()
        {
            Clear();
            mousePosition = acceleration = Vector3.zero;
            s_KeysDown.Clear(); s_KeysHeld.Clear(); s_KeysUp.Clear();
            multiTouchEnabled = true;
        }
    }
}
