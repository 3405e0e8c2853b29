// Stand-in for UnityEngine.AudioSource and UnityEngine.AudioClip (Unity engine): a source holding the clip it would play; no sound.
namespace UnityEngine
{
    public partial class AudioClip : Object
    {
    }

    public partial class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_AudioClip;

        public AudioClip clip
        {
            get { return m_AudioClip; }
            set { m_AudioClip = value; }
        }
    }
}
