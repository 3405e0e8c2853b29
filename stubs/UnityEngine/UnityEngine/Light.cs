// Stand-in for UnityEngine.Light (Unity engine): a plain holder of the light's settings; nothing is lit.
namespace UnityEngine
{
    public partial class Light : Behaviour
    {
        [SerializeField] float m_Intensity = 1f;
        [SerializeField] Color m_Color = Color.white;

        public float intensity
        {
            get { return m_Intensity; }
            set { m_Intensity = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }
}
