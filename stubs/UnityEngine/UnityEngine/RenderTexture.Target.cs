// Stand-in for UnityEngine.RenderTexture (Unity engine), target settings part: the anti-aliasing sample count is kept; Release frees nothing (nothing is allocated).
namespace UnityEngine
{
    public partial class RenderTexture
    {
        int m_AntiAliasing = 1;

        public int antiAliasing
        {
            get { return m_AntiAliasing; }
            set { m_AntiAliasing = value < 1 ? 1 : value; }
        }

        /// <summary>
        /// Frees nothing, unlike Unity, which releases the texture's hardware resources.
        /// </summary>
        public void Release()
        {
        }
    }
}
