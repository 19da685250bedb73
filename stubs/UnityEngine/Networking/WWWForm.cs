// Stand-in for the Unity engine: UnityEngine.WWWForm, the fields of a form to post. Only AddBinaryData, which the game's
// Facebook share calls to put the screenshot in the form it hands to FB.API; no stand-in sends a form over HTTP, so the
// fields are not kept.
namespace UnityEngine
{
    public class WWWForm
    {
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
        }
    }
}
