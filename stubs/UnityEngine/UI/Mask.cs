// Stand-in for the Unity engine: UnityEngine.UI.Mask, which clips its children's drawing; nothing is drawn here,
// so it only keeps enabled.
namespace UnityEngine.UI
{
    public class Mask : MonoBehaviour
    {
    }
}
