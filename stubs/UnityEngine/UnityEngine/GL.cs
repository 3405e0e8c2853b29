// Stand-in for UnityEngine.GL (Unity engine): immediate-mode drawing; Clear fills the active render texture's pixels (the screen
// holds none).
namespace UnityEngine
{
    public sealed partial class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            RenderTexture target = RenderTexture.active;
            if (!clearColor || target == null)
            {
                return;
            }
            Color[] pixels = target.RenderPixels;
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = backgroundColor;
            }
        }
    }
}
