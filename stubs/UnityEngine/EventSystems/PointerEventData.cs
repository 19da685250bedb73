// Stand-in for the Unity engine: UnityEngine.EventSystems.PointerEventData, one pointer (touch) event.
// The host fills it when it sends a click or drag to the handlers below.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        // Where the pointer is now, in screen pixels.
        public Vector2 position { get; set; }
        // How far the pointer moved since the last event.
        public Vector2 delta { get; set; }
        // Where the pointer went down.
        public Vector2 pressPosition { get; set; }
        // The camera of the canvas that took the press: none for a screen-space overlay canvas.
        public Camera pressEventCamera { get; set; }
    }
}
