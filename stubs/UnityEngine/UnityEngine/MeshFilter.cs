// Stand-in for UnityEngine.MeshFilter (Unity engine): the mesh of an object; `mesh` gives the object its own copy, as in Unity.
namespace UnityEngine
{
    public partial class MeshFilter : Component
    {
        [SerializeField] internal Mesh m_Mesh;
        internal Mesh m_InstancedMesh;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null || ((object)m_InstancedMesh != null && m_Mesh == m_InstancedMesh))
                {
                    // With no mesh this gives null; Unity makes one.
                    return m_Mesh;
                }
                Mesh copy = new Mesh();
                copy.CopyFrom(m_Mesh);
                copy.name = m_Mesh.name + " Instance";
                m_InstancedMesh = copy;
                m_Mesh = copy;
                return copy;
            }
            set
            {
                m_Mesh = value;
            }
        }
    }
}
