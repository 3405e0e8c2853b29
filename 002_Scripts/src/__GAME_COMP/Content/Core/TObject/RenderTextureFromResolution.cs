/*
 * Creates a RenderTexture sized from a screen resolution multiplied by a scale factor, keeps it in
 * _rt, and replaces it only when the requested size differs. Both resolution overloads compute the
 * scaled size and pass it to CreateRenderTexture(int, int). That overload destroys any old texture
 * before building the new one and announces each step through the created and destroyed events.
 * The static clear helper fills a texture's color and depth with a given color.
 */
using NordaVan.TCore.TUtilities.TTypes.TUnityExtended;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.TCoreContent.TObject
{
    public class RenderTextureFromResolution : MonoBehaviour
    {
        [System.Serializable]
        public class RenderTextureArgumentEvent : UnityEvent<RenderTexture>
        {
        }

        /// <summary>
        /// Inspector choice of depth buffer bits, translated to 0, 16 or 24 when the texture is
        /// built.
        /// </summary>
        private enum RenderTextureDepth
        {
            _0,
            _16,
            _24
        }

        [SerializeField]
        private float _fTextureScale = 1;
        [SerializeField]
        private bool _bAutoFormat = true;
        [SerializeField]
        private RenderTextureDepth _depthBufferFormat = RenderTextureDepth._0;
        [SerializeField]
        private RenderTextureFormat _format = RenderTextureFormat.ARGB32;
        [SerializeField]
        private RenderTextureReadWrite _readWriteMode = RenderTextureReadWrite.Default;
        [SerializeField]
        private RenderTextureArgumentEvent _onRenderTextureCreated;
        [SerializeField]
        private RenderTextureArgumentEvent _onRenderTextureDestroyed;

        RenderTexture _rt;

        private void OnDestroy()
        {
            DiscardRenderTexture(_rt);
        }
        /// <summary>
        /// The contents are discarded and the texture destroyed before listeners are told. Because
        /// Object.Destroy is deferred until after the current update loop, listeners still get a
        /// usable reference this frame.
        /// </summary>
        private void DiscardRenderTexture(RenderTexture rt)
        {
            if (rt != null)
            {
                rt.DiscardContents();
                Destroy(rt);
                if (_onRenderTextureDestroyed != null)
                {
                    _onRenderTextureDestroyed.Invoke(rt);
                }
            }
        }

        public void CreateRenderTexture(Resolution resolution)
        {
            // The scaled size is truncated to int and clamped to at least 2. For 1920x1080 at
            // scale 0.5 this gives 960x540; at scale 0.001 it gives 1x1, which is raised to 2x2.
            int width = Mathf.Max((int)(resolution.width * _fTextureScale), 2);
            int height = Mathf.Max((int)(resolution.height * _fTextureScale), 2);
            CreateRenderTexture(width, height);
        }
        public void CreateRenderTexture(ResolutionExtended resolution)
        {
            if (resolution == null)
            {
                return;
            }
            int width = Mathf.Max((int)(resolution.Width * _fTextureScale), 2);
            int height = Mathf.Max((int)(resolution.Height * _fTextureScale), 2);
            CreateRenderTexture(width, height);
        }

        public void CreateRenderTexture(int width, int height)
        {
            // Called directly, this overload has no minimum size, unlike the resolution overloads.
            // A zero size or a null created event leaves _rt as it is.
            if (_onRenderTextureCreated == null || width == 0 || height == 0)
            {
                return;
            }

            if (_rt != null && _rt.width == width && _rt.height == height)
            {
                // already created
                return;
            }

            if (_rt != null)
            {
                DiscardRenderTexture(_rt);
            }

            RenderTextureReadWrite readWrite = _readWriteMode;
            // With auto format on, the read/write mode follows the project's active color space
            // and _readWriteMode is ignored, so a linear project gets a linear texture.
            if (_bAutoFormat)
            {
                readWrite = QualitySettings.activeColorSpace == ColorSpace.Linear ? RenderTextureReadWrite.Linear : RenderTextureReadWrite.sRGB;
            }

            int depthBuffer = 0;
            switch(_depthBufferFormat)
            {
                case RenderTextureDepth._0:
                    depthBuffer = 0;
                    break;
                case RenderTextureDepth._16:
                    depthBuffer = 16;
                    break;
                case RenderTextureDepth._24:
                    depthBuffer = 24;
                    break;
            }

            _rt = new RenderTexture(width, height, depthBuffer, _format, readWrite);
            _onRenderTextureCreated.Invoke(_rt);
        }
        public void ClearRenderTexture()
        {
            ClearRenderTexture(_rt, Color.clear);
        }
        public void ClearRenderTexture(Color color)
        {
            ClearRenderTexture(_rt, color);
        }
        public static void ClearRenderTexture(RenderTexture rt, Color clearColor)
        {
            if (rt == null)
            {
                return;
            }

            // GL.Clear acts on the active render target, so the target is switched temporarily and
            // then restored, leaving other rendering undisturbed.
            RenderTexture restoreRt = RenderTexture.active;
            RenderTexture.active = rt;
            GL.Clear(true, true, clearColor);
            RenderTexture.active = restoreRt;
        }
    }
}
