// Stand-in for UnityEngine.Skybox (Unity engine): the sky material a camera would draw; nothing is drawn.
namespace UnityEngine
{
    public partial class Skybox : Behaviour
    {
        [SerializeField] private Material m_CustomSkybox;

        public Material material
        {
            get { return m_CustomSkybox; }
            set { m_CustomSkybox = value; }
        }
    }
}
