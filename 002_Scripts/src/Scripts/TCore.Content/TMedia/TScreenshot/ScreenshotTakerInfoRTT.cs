/*
 * Extends the capture settings with a separate render camera, an optional camera supplying the
 * alpha channel, and flags choosing which render-texture channels are resolved.
 */
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using UnityEngine;
using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.TCoreContent.TMedia.TScreenshot
{
    [System.Serializable]
    public class ScreenshotTakerInfoRTT : ScreenshotTakerInfo
    {
        [SerializeField, Header("RTT settings")]
        protected Camera _cameraRender;

        [SerializeField, Help("optional camera to render alpha channel.\nIf set, alpha from render camera will be replaced by this ones alpha")]
        protected Camera _cameraRenderAlpha;

        /// <summary>
        /// EnumFlags allows several bits at once; the default combines Color and Alpha.
        /// </summary>
        [SerializeField, EnumFlags]
        protected CameraHelper.ERenderTextureResolveFlags _resolveFlags =
            CameraHelper.ERenderTextureResolveFlags.Color |
            CameraHelper.ERenderTextureResolveFlags.Alpha;

        public Camera CameraRender => _cameraRender;
        public Camera CameraRenderAlpha => _cameraRenderAlpha;

        public CameraHelper.ERenderTextureResolveFlags RenderTextureResolveFlags => _resolveFlags;


        public ScreenshotTakerInfoRTT()
        {
        }

        /// <summary>
        /// Chains to the base copy constructor for the shared fields, then copies the three added
        /// ones; src must not be null.
        /// </summary>
        public ScreenshotTakerInfoRTT(ScreenshotTakerInfoRTT src) : base(src)
        {
            _cameraRender = src.CameraRender;
            _resolveFlags = src.RenderTextureResolveFlags;
            _cameraRenderAlpha = src.CameraRenderAlpha;
        }
    }
}
