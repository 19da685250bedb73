// Stand-in for the Unity engine: UnityEngine.RaycastHit, what Physics.Raycast reports for a hit.
// Nothing is ever hit here (no physics), so the engine only fills it when a hit exists.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }
    }
}
