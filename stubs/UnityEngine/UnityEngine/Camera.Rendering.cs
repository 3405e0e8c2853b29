// Stand-in for UnityEngine.Camera (Unity engine), rendering part, and UnityEngine.DepthTextureMode: the depth texture flags and replacement-shader rendering (draws no objects, only clears).
using System;

namespace UnityEngine
{
    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1
    }

    public partial class Camera : Behaviour
    {
        [SerializeField] private DepthTextureMode m_DepthTextureMode;

        public DepthTextureMode depthTextureMode
        {
            get { return m_DepthTextureMode; }
            set { m_DepthTextureMode = value; }
        }

        // Draws no objects: a target texture cleared to a solid colour holds that colour afterwards.
        public void RenderWithShader(Shader shader, string replacementTag)
        {
            RenderTexture target = targetTexture;
            if (target != null && clearFlags == CameraClearFlags.SolidColor)
            {
                Color[] pixels = target.RenderPixels;
                for (int i = 0; i < pixels.Length; i++)
                {
                    pixels[i] = backgroundColor;
                }
            }
        }
    }
}
