// Stand-in for Renderer.sharedMaterial (Unity engine): the first of the renderer's materials.
namespace UnityEngine
{
    public partial class Renderer
    {
        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }
    }
}
