// Stand-in for the Unity engine: UnityEngine.UI.Text, a UI label that keeps its text, font and size.
// Its preferred size is a plain estimate from the text: nothing lays glyphs out here.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string m_Text = string.Empty;
        private Font m_Font;
        private int m_FontSize = 14;

        public virtual string text
        {
            get
            {
                return m_Text;
            }
            set
            {
                m_Text = value ?? string.Empty;
            }
        }

        public Font font
        {
            get
            {
                return m_Font;
            }
            set
            {
                m_Font = value;
            }
        }

        public int fontSize
        {
            get
            {
                return m_FontSize;
            }
            set
            {
                m_FontSize = value;
            }
        }

        // The width of the longest line: half the font size for an ASCII character, the full size for others.
        public virtual float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (string line in m_Text.Split('\n'))
                {
                    widest = Mathf.Max(widest, LineWidth(line));
                }
                return widest;
            }
        }

        // The height of the lines, wrapped at the rect's width when it has one.
        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform.rect.width;
                int lines = 0;
                foreach (string line in m_Text.Split('\n'))
                {
                    float lineWidth = LineWidth(line);
                    lines += width > 0f && lineWidth > width ? Mathf.CeilToInt(lineWidth / width) : 1;
                }
                return lines * m_FontSize;
            }
        }

        private float LineWidth(string line)
        {
            float width = 0f;
            foreach (char c in line)
            {
                width += c < 128 ? m_FontSize * 0.5f : m_FontSize;
            }
            return width;
        }
    }
}
