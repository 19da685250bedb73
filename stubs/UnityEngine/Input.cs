// Stand-in for the Unity engine: Input. There is no screen to touch and no keyboard: no touches, no keys down.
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

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }
    }
}
