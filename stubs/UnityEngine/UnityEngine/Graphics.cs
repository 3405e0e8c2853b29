// Stand-in for UnityEngine.Graphics (Unity engine): Blit copies the source's pixels (a material's effect is not applied); DrawMesh draws nothing.
namespace UnityEngine
{
    public partial class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            Blit(source, dest, null);
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            // A null dest returns here; Unity blits to the screen instead.
            if (dest == null || source == null)
            {
                return;
            }
            Color[] from = source is RenderTexture rt ? rt.RenderPixels : source is Texture2D tex ? tex.m_Pixels : null;
            Color[] to = dest.RenderPixels;
            if (from == null || source.width <= 0 || source.height <= 0)
            {
                return;
            }
            for (int y = 0; y < dest.height; y++)
            {
                int sy = y * source.height / dest.height;
                for (int x = 0; x < dest.width; x++)
                {
                    // Always nearest-pixel, whatever the source's filter mode.
                    to[y * dest.width + x] = from[sy * source.width + x * source.width / dest.width];
                }
            }
        }

        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows, bool receiveShadows)
        {
        }
    }
}
