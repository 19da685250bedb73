// Stand-in for the Unity engine: UnityEngine.UI.VertexHelper and UIVertex, the mesh a Graphic fills in OnPopulateMesh.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;

        // A vertex at the origin, white.
        public static UIVertex simpleVert
        {
            get
            {
                UIVertex vertex;
                vertex.position = Vector3.zero;
                vertex.color = new Color32(255, 255, 255, 255);
                return vertex;
            }
        }
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public int currentVertCount
        {
            get
            {
                return m_Vertices.Count;
            }
        }

        public void Clear()
        {
            m_Vertices.Clear();
            m_Indices.Clear();
        }

        // Adds four vertices and the two triangles (0, 1, 2) and (2, 3, 0) between them.
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = m_Vertices.Count;
            for (int i = 0; i < 4; i++)
            {
                m_Vertices.Add(verts[i]);
            }
            m_Indices.Add(start);
            m_Indices.Add(start + 1);
            m_Indices.Add(start + 2);
            m_Indices.Add(start + 2);
            m_Indices.Add(start + 3);
            m_Indices.Add(start);
        }
    }
}
