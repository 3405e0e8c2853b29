// Stand-in for UnityEngine.RenderTexture (Unity engine): a render target type; nothing is rendered.
namespace UnityEngine
{
    public partial class RenderTexture : Texture
    {
    }
}
