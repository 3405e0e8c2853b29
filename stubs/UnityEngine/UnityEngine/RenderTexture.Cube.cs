// Stand-in for UnityEngine.RenderTexture (Unity engine), cube map part: the dimension, and ConvertToEquirect, which writes the cube
// map's (blank or cleared) pixels into a 2D target as one equirectangular picture (its first face's colour where it has one).
using UnityEngine.Rendering;

namespace UnityEngine
{
    public partial class RenderTexture
    {
        internal TextureDimension m_Dimension = TextureDimension.Tex2D;

        public TextureDimension dimension
        {
            get { return m_Dimension; }
            set { m_Dimension = value; }
        }

        public void ConvertToEquirect(RenderTexture equirect, Camera.MonoOrStereoscopicEye eye = Camera.MonoOrStereoscopicEye.Mono)
        {
            if (m_Dimension != TextureDimension.Cube)
            {
                Debug.LogError("ConvertToEquirect: the source render texture must be a cube map.");
                return;
            }
            if (equirect == null || equirect.m_Dimension != TextureDimension.Tex2D)
            {
                Debug.LogError("ConvertToEquirect: the target must be a 2D render texture.");
                return;
            }
            Color[] from = RenderPixels;
            Color fill = from.Length > 0 ? from[0] : new Color(0f, 0f, 0f, 0f);
            Color[] to = equirect.RenderPixels;
            for (int i = 0; i < to.Length; i++)
            {
                to[i] = fill;
            }
        }
    }
}
