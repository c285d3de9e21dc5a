// Stands in for the Unity engine: UnityEngine.Input. No device: no touches, keys or acceleration
// unless a caller feeds them (SetTouches, PressKey, SetAcceleration).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static Touch[] s_Touches = new Touch[0];
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
        static AccelerationEvent[] s_Acceleration = new AccelerationEvent[0];

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool compensateSensors { get; set; } = true;
        public static string inputString { get; private set; } = "";
        /// <summary>
        /// This can be set in the stub, unlike Unity, where deviceOrientation is read-only.
        /// </summary>
        public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.LandscapeLeft;

        public static int touchCount => s_Touches.Length;
        public static Touch[] touches => (Touch[])s_Touches.Clone();
        public static Touch GetTouch(int index) => s_Touches[index];

        /// <summary>
        /// EndFrame also clears held keys, so a fed key counts as held for one frame only, whereas
        /// in Unity anyKey stays true while a key is held.
        /// </summary>
        public static bool anyKey => s_KeysHeld.Count > 0 || s_Touches.Length > 0;
        public static bool anyKeyDown => s_KeysDown.Count > 0;
        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);

        public static Vector3 acceleration => s_Acceleration.Length > 0 ? s_Acceleration[s_Acceleration.Length - 1].acceleration : Vector3.zero;
        public static int accelerationEventCount => s_Acceleration.Length;
        public static AccelerationEvent[] accelerationEvents => (AccelerationEvent[])s_Acceleration.Clone();

        // Feeding: the touches stay until fed again; a pressed key is down for the next frame only.
        public static void SetTouches(params Touch[] touches) => s_Touches = touches ?? new Touch[0];
        public static void PressKey(KeyCode key, string text = "") { s_KeysDown.Add(key); s_KeysHeld.Add(key); inputString = text; }
        public static void SetAcceleration(params AccelerationEvent[] events) => s_Acceleration = events ?? new AccelerationEvent[0];

        internal static void EndFrame()
        {
            s_KeysDown.Clear();
            s_KeysHeld.Clear();
            inputString = "";
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct AccelerationEvent
    {
        public AccelerationEvent(Vector3 acceleration, float deltaTime) { this.acceleration = acceleration; this.deltaTime = deltaTime; }
        public Vector3 acceleration { get; }
        public float deltaTime { get; }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }
}
