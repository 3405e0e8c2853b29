// Stand-in for UnityEngine.RenderTexture (Unity engine), rendering part: size, the active target and temporary targets; its pixels stay blank unless blitted into.
namespace UnityEngine
{
    public partial class RenderTexture : Texture
    {
        static RenderTexture s_Active;

        internal Color[] m_RenderPixels;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default)
        {
        }

        /// <summary>
        /// The depth, format and readWrite arguments are dropped in this stub, unlike Unity, which
        /// keeps them on the texture.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            m_Width = width;
            m_Height = height;
        }

        // null: the screen.
        public static RenderTexture active
        {
            get { return s_Active; }
            set { s_Active = value; }
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default, RenderTextureReadWrite.Default, 1);
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            return GetTemporary(width, height, depthBuffer, format, RenderTextureReadWrite.Default, 1);
        }

        /// <summary>
        /// This stub always builds a new texture and drops antiAliasing, unlike Unity, which can
        /// hand back a released temporary texture of the same description from its pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing)
        {
            return new RenderTexture(width, height, depthBuffer, format, readWrite);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null)
            {
                if (s_Active == temp)
                {
                    s_Active = null;
                }
                Destroy(temp);
            }
        }

        // Row by row from the bottom left; blank until written.
        internal Color[] RenderPixels
        {
            get
            {
                int count = Mathf.Max(0, m_Width) * Mathf.Max(0, m_Height);
                if (m_RenderPixels == null || m_RenderPixels.Length != count)
                {
                    m_RenderPixels = new Color[count];
                }
                return m_RenderPixels;
            }
        }
    }
}
