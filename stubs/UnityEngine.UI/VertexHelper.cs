// Stand-in for UnityEngine.UI.VertexHelper (Unity UI): a graphic's mesh as a plain list of vertices (triangles are taken, not kept).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();

        public int currentVertCount
        {
            get { return m_Verts.Count; }
        }

        public void Clear()
        {
            m_Verts.Clear();
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = m_Verts[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            m_Verts[i] = vertex;
        }

        public void AddVert(UIVertex v)
        {
            m_Verts.Add(v);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
        }

        // Four corners in order make two triangles: 0-1-2 and 2-3-0.
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = currentVertCount;
            for (int i = 0; i < 4; i++)
                AddVert(verts[i]);
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }
    }
}
