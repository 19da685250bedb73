// Stand-in for the Unity engine: Input. There is no screen to touch: no touches. A key is down for the one frame
// after the host presses it (EngineHost.PressKey).
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static int touchCount
        {
            get
            {
                return 0;
            }
        }

        public static Touch GetTouch(int index)
        {
            throw new UnityException("Index out of bounds: there is no touch " + index + ".");
        }

        internal static KeyCode s_KeyDown;

        public static bool GetKeyDown(KeyCode key)
        {
            return key != KeyCode.None && key == s_KeyDown;
        }
    }
}
