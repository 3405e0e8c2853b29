// Stand-in for UnityEngine.RenderTextureFormat and UnityEngine.RenderTextureReadWrite (Unity engine): render target formats (names only).
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBFloat = 11,
        Default = 7,
        DefaultHDR = 9
    }

    public enum RenderTextureReadWrite
    {
        Default = 0,
        Linear = 1,
        sRGB = 2
    }
}
