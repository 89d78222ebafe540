// Stand-in for UnityEngine.Input: there is no touch screen, mouse or keyboard here, so nothing is ever pressed.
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
        public static int touchCount { get { return 0; } }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
    }
}
