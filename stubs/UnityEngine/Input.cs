// Stand-in for the Unity engine's Input (no touches; the mouse position moved by the console's drag), Touch and TouchPhase.
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }
        public static Vector3 mousePosition { get; set; }
    }
}
