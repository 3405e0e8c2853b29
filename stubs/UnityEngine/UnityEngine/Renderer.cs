// Stand-in for UnityEngine.Renderer (Unity engine): holds its materials and enabled flag; draws nothing.
namespace UnityEngine
{
    public partial class Renderer : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        [SerializeField] internal Material[] m_Materials = new Material[0];

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }
    }
}
