// Stand-in for UnityEngine.Input: no mouse or keyboard here; one touch, that the host's press and release commands set.
using System;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        /// <summary>The finger on the screen, or null (not Unity API: the host sets it).</summary>
        public static Vector2? touch;
        public static int touchCount { get { return touch == null ? 0 : 1; } }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static Touch GetTouch(int index)
        {
            if (index >= touchCount) throw new ArgumentException("Index out of bounds.");
            return new Touch { position = touch.Value };
        }
        /// <summary>True for the frame in which the host's click or release lifts the finger (not Unity API).</summary>
        public static bool lifted;
        public static bool GetMouseButtonUp(int button) { return lifted; }
        public static bool GetKeyDown(KeyCode key) { return false; }
    }
}
