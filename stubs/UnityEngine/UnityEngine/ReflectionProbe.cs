// Stand-in for UnityEngine.ReflectionProbe (Unity engine): a plain holder of the probe's settings; nothing is reflected.
namespace UnityEngine
{
    public partial class ReflectionProbe : Behaviour
    {
        [SerializeField] float m_Intensity = 1f;

        public float intensity
        {
            get { return m_Intensity; }
            set { m_Intensity = value; }
        }
    }
}
