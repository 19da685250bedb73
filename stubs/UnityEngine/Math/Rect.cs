// Stand-in for the Unity engine: UnityEngine.Rect, a rectangle given by its position and size (size may be negative).
using System.Globalization;

namespace UnityEngine
{
    public struct Rect
    {
        private float m_XMin;
        private float m_YMin;
        private float m_Width;
        private float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_XMin = x;
            m_YMin = y;
            m_Width = width;
            m_Height = height;
        }

        public float x
        {
            get { return m_XMin; }
            set { m_XMin = value; }
        }

        public float y
        {
            get { return m_YMin; }
            set { m_YMin = value; }
        }

        public float width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public float height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public Vector2 position
        {
            get { return new Vector2(m_XMin, m_YMin); }
            set
            {
                m_XMin = value.x;
                m_YMin = value.y;
            }
        }

        public Vector2 size
        {
            get { return new Vector2(m_Width, m_Height); }
            set
            {
                m_Width = value.x;
                m_Height = value.y;
            }
        }

        /// <summary>
        /// xMin, yMin, xMax and yMax are read-only here. In Unity each can also be set, which moves
        /// that edge while the opposite edge stays put.
        /// </summary>
        public float xMin
        {
            get { return m_XMin; }
        }

        public float yMin
        {
            get { return m_YMin; }
        }

        public float xMax
        {
            get { return m_XMin + m_Width; }
        }

        public float yMax
        {
            get { return m_YMin + m_Height; }
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }
}
