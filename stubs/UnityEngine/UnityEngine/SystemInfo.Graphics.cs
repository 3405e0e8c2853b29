// Stand-in for UnityEngine.SystemInfo (Unity engine), graphics part: the stand-in renders nothing, so its device type is Null (as Unity's -nographics player) and every render texture format is supported.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed partial class SystemInfo
    {
        public static GraphicsDeviceType graphicsDeviceType
        {
            get { return GraphicsDeviceType.Null; }
        }

        public static bool SupportsRenderTextureFormat(RenderTextureFormat format)
        {
            return true;
        }
    }
}
