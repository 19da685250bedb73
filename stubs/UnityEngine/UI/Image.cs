// Stand-in for the Unity engine: UnityEngine.UI.Image, a UI element showing a sprite; it keeps the sprite set on it,
// and its native size is the sprite's rect (at the canvas' reference 100 pixels per unit, as in Unity).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private const float ReferencePixelsPerUnit = 100f;

        private Sprite m_Sprite;

        public Sprite sprite
        {
            get
            {
                return m_Sprite;
            }
            set
            {
                m_Sprite = value;
            }
        }

        public virtual float preferredWidth
        {
            get
            {
                return m_Sprite == null ? 0f : m_Sprite.rect.width / PixelsPerUnit();
            }
        }

        public virtual float preferredHeight
        {
            get
            {
                return m_Sprite == null ? 0f : m_Sprite.rect.height / PixelsPerUnit();
            }
        }

        // Sizes the rect to the sprite's own size.
        public virtual void SetNativeSize()
        {
            if (m_Sprite == null)
            {
                return;
            }
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(preferredWidth, preferredHeight);
        }

        private float PixelsPerUnit()
        {
            return m_Sprite.pixelsPerUnit / ReferencePixelsPerUnit;
        }
    }
}
