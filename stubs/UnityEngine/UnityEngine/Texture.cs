// Stand-in for UnityEngine.Texture (Unity engine): base of textures; holds its size and sampling settings, draws nothing.
namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3
    }

    public partial class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public virtual int width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public virtual int height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public TextureWrapMode wrapMode { get; set; }
    }
}
