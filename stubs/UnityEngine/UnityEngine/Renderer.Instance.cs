// Stand-in for UnityEngine.Renderer (Unity engine), instance material and sorting part: `material` gives the renderer its own copy
// of its first material on first use (as Unity does); the sorting order is kept; global illumination is not computed.
namespace UnityEngine
{
    public partial class Renderer
    {
        [SerializeField] int m_SortingOrder;
        Material m_InstanceMaterial;

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0 || (object)m_Materials[0] == null)
                {
                    return null;
                }
                if (!ReferenceEquals(m_Materials[0], m_InstanceMaterial) || !m_InstanceMaterial)
                {
                    m_InstanceMaterial = new Material(m_Materials[0]) { name = m_Materials[0].name + " (Instance)" };
                    m_Materials[0] = m_InstanceMaterial;
                }
                return m_InstanceMaterial;
            }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
                m_InstanceMaterial = value;
            }
        }

        public void UpdateGIMaterials()
        {
        }
    }
}
