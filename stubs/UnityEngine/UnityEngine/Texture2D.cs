// Stand-in for UnityEngine.Texture2D (Unity engine): a texture holding its pixels in memory (blank until set); nothing is uploaded or drawn.
namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public partial class Texture2D : Texture
    {
        internal Color[] m_Pixels;

        public TextureFormat format { get; private set; }
        public bool mipChain { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            format = textureFormat;
            this.mipChain = mipChain;
            m_Pixels = new Color[width * height];
        }

        // Row by row from the bottom left, as Unity orders them.
        public Color[] GetPixels()
        {
            return (Color[])m_Pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_Width * m_Height)
            {
                throw new System.ArgumentException("SetPixels: the array must hold width * height colors");
            }
            m_Pixels = (Color[])colors.Clone();
        }

        public void Apply()
        {
        }
    }
}
