// Stand-in for UnityEngine.Font's texture (Unity engine): the font material with its glyph texture, and Font.textureRebuilt
// (raised when a font's glyph texture is rebuilt; no glyphs are rasterised here, so it is never raised).
using System;

namespace UnityEngine
{
    public partial class Font
    {
        Material m_Material;

        public static event Action<Font> textureRebuilt;

        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material((Shader)null) { name = "Font Material" };
                    m_Material.mainTexture = new Texture2D(1, 1) { name = "Font Texture" };
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }
}
