// Stand-in for UnityEngine.Texture2D (Unity engine), rendering part: reading the active render target into the texture and mip levels (box filtered).
namespace UnityEngine
{
    public partial class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain)
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        // Copies the rect of the active render target (blank for the screen) to (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            Color[] from = rt != null ? rt.RenderPixels : null;
            int fromWidth = rt != null ? rt.width : Screen.width;
            int fromHeight = rt != null ? rt.height : Screen.height;
            int x0 = (int)source.x;
            int y0 = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = x0 + x;
                    int sy = y0 + y;
                    int dx = destX + x;
                    int dy = destY + y;
                    if (dx < 0 || dy < 0 || dx >= m_Width || dy >= m_Height)
                    {
                        continue;
                    }
                    bool inside = sx >= 0 && sy >= 0 && sx < fromWidth && sy < fromHeight;
                    m_Pixels[dy * m_Width + dx] = inside && from != null ? from[sy * fromWidth + sx] : new Color(0f, 0f, 0f, 0f);
                }
            }
        }

        // Level n is the texture halved n times (at least 1x1), each pixel the mean of the block it covers.
        public Color[] GetPixels(int miplevel)
        {
            if (miplevel <= 0)
            {
                return GetPixels();
            }
            int w = Mathf.Max(1, m_Width >> miplevel);
            int h = Mathf.Max(1, m_Height >> miplevel);
            int blockW = Mathf.Max(1, m_Width / w);
            int blockH = Mathf.Max(1, m_Height / h);
            Color[] result = new Color[w * h];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    Color sum = new Color(0f, 0f, 0f, 0f);
                    int n = 0;
                    for (int by = y * blockH; by < Mathf.Min(m_Height, (y + 1) * blockH); by++)
                    {
                        for (int bx = x * blockW; bx < Mathf.Min(m_Width, (x + 1) * blockW); bx++)
                        {
                            sum += m_Pixels[by * m_Width + bx];
                            n++;
                        }
                    }
                    result[y * w + x] = n > 0 ? sum / n : sum;
                }
            }
            return result;
        }
    }
}
