// Stand-in for UnityEngine.Mesh (Unity engine): normal and triangle arrays; nothing is uploaded.
namespace UnityEngine
{
    public sealed partial class Mesh : Object
    {
        /// <summary>
        /// Indices are not checked against the vertex count or for a multiple of three here, unlike
        /// Unity, which rejects such triangles with an error.
        /// </summary>
        Vector3[] m_Normals = new Vector3[0];
        int[] m_Triangles = new int[0];

        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
            set { m_Normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set { m_Triangles = value != null ? (int[])value.Clone() : new int[0]; }
        }

        internal void CopyFrom(Mesh source)
        {
            m_Normals = source != null ? (Vector3[])source.m_Normals.Clone() : new Vector3[0];
            m_Triangles = source != null ? (int[])source.m_Triangles.Clone() : new int[0];
        }
    }
}
