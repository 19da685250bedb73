// Stand-in for the Unity engine: UnityEngine.UI.RawImage, a UI element showing a texture; it keeps the texture set on it.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        private Texture m_Texture;

        public Texture texture
        {
            get
            {
                return m_Texture;
            }
            set
            {
                m_Texture = value;
            }
        }
    }
}
