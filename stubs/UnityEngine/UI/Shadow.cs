// Stand-in for the Unity engine: UnityEngine.UI.Shadow and Outline, text and image effects that keep their colour.
namespace UnityEngine.UI
{
    public class Shadow : MonoBehaviour
    {
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor
        {
            get
            {
                return m_EffectColor;
            }
            set
            {
                m_EffectColor = value;
            }
        }
    }

    public class Outline : Shadow
    {
    }
}
