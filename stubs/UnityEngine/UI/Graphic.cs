// Stand-in for the Unity engine: UnityEngine.UI.Graphic and MaskableGraphic, the base of UI elements that draw.
// A graphic keeps its colour and material; nothing is drawn, so its mesh is never rebuilt.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private static Material s_DefaultMaterial;

        private Material m_Material;
        private Color m_Color = Color.white;

        public virtual Color color
        {
            get
            {
                return m_Color;
            }
            set
            {
                m_Color = value;
            }
        }

        // The material set on the graphic, else the one default material that all UI graphics share (as in Unity).
        public virtual Material material
        {
            get
            {
                if (m_Material is object)
                {
                    return m_Material;
                }
                if (s_DefaultMaterial is null)
                {
                    s_DefaultMaterial = new Material();
                    s_DefaultMaterial.name = "Default UI Material";
                }
                return s_DefaultMaterial;
            }
            set
            {
                m_Material = value;
            }
        }

        public RectTransform rectTransform
        {
            get
            {
                return transform as RectTransform;
            }
        }

        // The nearest Canvas at or above the graphic.
        public Canvas canvas
        {
            get
            {
                return GetComponentInParent<Canvas>();
            }
        }

        // Asks for the mesh to be rebuilt; nothing draws here, so there is nothing to rebuild.
        public virtual void SetAllDirty()
        {
        }

        // Fills the mesh that would be drawn: by default one quad over the rect in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform.rect;
            vh.Clear();
            UIVertex[] quad = new UIVertex[4];
            for (int i = 0; i < 4; i++)
            {
                quad[i] = UIVertex.simpleVert;
                quad[i].color = color;
            }
            quad[0].position = new Vector2(r.xMin, r.yMin);
            quad[1].position = new Vector2(r.xMin, r.yMax);
            quad[2].position = new Vector2(r.xMax, r.yMax);
            quad[3].position = new Vector2(r.xMax, r.yMin);
            vh.AddUIVertexQuad(quad);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
