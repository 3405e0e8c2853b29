// Stand-in for RenderTexture.DiscardContents (Unity engine): the pixels become undefined; here they go back to blank.
namespace UnityEngine
{
    public partial class RenderTexture
    {
        public void DiscardContents()
        {
            m_RenderPixels = null;
        }
    }
}
