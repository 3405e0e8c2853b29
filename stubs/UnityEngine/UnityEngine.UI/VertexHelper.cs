// Stand-in for UnityEngine.UI.VertexHelper (Unity UI package): collects the vertices and triangles a Graphic emits in
// OnPopulateMesh and its mesh effects change (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public partial class VertexHelper : IDisposable
    {
        readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();

        public VertexHelper()
        {
        }

        public int currentVertCount
        {
            get { return m_Vertices.Count; }
        }

        public int currentIndexCount
        {
            get { return m_Indices.Count; }
        }

        public void Clear()
        {
            m_Vertices.Clear();
            m_Indices.Clear();
        }

        public void Dispose()
        {
            Clear();
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = m_Vertices[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            m_Vertices[i] = vertex;
        }

        public void AddVert(Vector3 position, Color32 color, Vector4 uv0, Vector4 uv1, Vector3 normal, Vector4 tangent)
        {
            m_Vertices.Add(new UIVertex { position = position, color = color, uv0 = uv0, uv1 = uv1, normal = normal, tangent = tangent });
        }

        public void AddVert(Vector3 position, Color32 color, Vector4 uv0, Vector4 uv1, Vector4 uv2, Vector4 uv3, Vector3 normal, Vector4 tangent)
        {
            m_Vertices.Add(new UIVertex { position = position, color = color, uv0 = uv0, uv1 = uv1, uv2 = uv2, uv3 = uv3, normal = normal, tangent = tangent });
        }

        public void AddVert(Vector3 position, Color32 color, Vector4 uv0)
        {
            AddVert(position, color, uv0, Vector4.zero, UIVertex.simpleVert.normal, UIVertex.simpleVert.tangent);
        }

        public void AddVert(UIVertex v)
        {
            m_Vertices.Add(v);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }

        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = m_Vertices.Count;
            for (int i = 0; i < 4; i++)
            {
                m_Vertices.Add(verts[i]);
            }
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }

        /// <summary>
        /// Each index is shifted by the number of vertices already held, so with four present an
        /// index 0 points at the fifth vertex; Unity's VertexHelper adds the indices unchanged.
        /// </summary>
        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            int start = m_Vertices.Count;
            if (verts != null)
            {
                m_Vertices.AddRange(verts);
            }
            if (indices != null)
            {
                foreach (int i in indices)
                {
                    m_Indices.Add(start + i);
                }
            }
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null)
            {
                return;
            }
            int start = m_Vertices.Count;
            m_Vertices.AddRange(verts);
            for (int i = 0; i < verts.Count; i++)
            {
                m_Indices.Add(start + i);
            }
        }

        // One vertex per triangle corner.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            if (stream == null)
            {
                return;
            }
            stream.Clear();
            foreach (int i in m_Indices)
            {
                stream.Add(m_Vertices[i]);
            }
        }

        internal List<UIVertex> Vertices
        {
            get { return m_Vertices; }
        }
    }
}
