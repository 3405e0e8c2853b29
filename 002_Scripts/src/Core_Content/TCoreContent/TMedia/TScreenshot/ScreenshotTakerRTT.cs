using UnityEngine;

namespace NordaVan.TCoreContent.TMedia.TScreenshot
{
    /// <summary>
    /// This class provides general concepts for all derived implementations that use rendering to texture in some way.
    /// It also provides some functions used by a wide variety of implementations.
    /// </summary>
    public abstract class ScreenshotTakerRTT : ScreenshotTaker
    {
        #region Inspector view

        /// <summary>
        /// Reference to the <c>Shader</c> used to unpremultiply the rendering results.
        /// </summary>
        [Header("RTT Settings")] [SerializeField] protected Shader _shaderUnpremultiply;

        /// <summary>
        /// Reference to the <c>Shader</c> used to copy the RGB or alpha channel from another texture.
        /// </summary>
        [SerializeField] protected Shader _shaderCopyAlpha;
        #endregion



        /// <summary>
        /// <c>Material</c> used to unpremultiply the rendering results.
        /// </summary>
        protected Material _materialUnpremultiply = null;

        /// <summary>
        /// <c>Material</c> used to copy the RGB or alpha channel from another texture.
        /// </summary>
        protected Material _materialCopyAlpha = null;

        /// <summary>
        /// Returns (or creates) the <c>Material</c> to unpremultiply the alpha.<br/>
        /// It creates it from <c>[_shaderUnpremultiply]</c> if <c>[_materialUnpremultiply]</c> is null.
        /// </summary>
        protected Material MaterialUnpremultiply
        {
            get
            {
                return GetMaterial(ref _materialUnpremultiply, _shaderUnpremultiply);
            }
        }

        /// <summary>
        /// Returns (or creates) the <c>Material</c> to copy the alpha channel.<br/>
        /// It creates it from <c>[_shaderCopyAlpha]</c> if <c>[_materialCopyAlpha]</c> is null.
        /// </summary>
        protected Material MaterialCopyAlpha
        {
            get
            {
                return GetMaterial(ref _materialCopyAlpha, _shaderCopyAlpha);
            }
        }

        /// <summary>
        /// Sets up the <c>[CameraRender]</c> and <c>[CameraRenderAlpha]</c> based on a supplied camera.
        /// </summary>
        /// <param name="info"><c>ScreenshotTakerInfoRTT</c> to be used</param>
        protected void PrepareCamera(ScreenshotTakerInfoRTT info)
        {
            if (info == null)
            {
                return;
            }

            // Both render cameras copy from the source camera here. PrepareCameraAlpha later
            // copies the alpha camera again, this time from CameraRender.
            PrepareCamera(info.Camera, info.CameraRender);
            PrepareCamera(info.Camera, info.CameraRenderAlpha);
        }

        /// <summary>
        /// Retrieves the current projection matrix once (after global rendering options are applied to the rendering cameras) and stores it for both the rendering camera and rendering camera for alpha channel.
        /// </summary>
        /// <param name="info"><c>ScreenshotTakerInfoRTT</c> to be used</param>
        protected void PostPrepareCamera(ScreenshotTakerInfoRTT info)
        {
            // Without a main render camera nothing is stored, not even for the alpha camera. Call
            // this only after all rendering options are applied, because the matrix is read at
            // that moment.
            if (info == null || info.CameraRender == null)
            {
                return;
            }

            // StoreProjectionMatrix does nothing for a null camera or one without a
            // CameraMatrixStore, so a missing alpha camera is fine here.
            StoreProjectionMatrix(info.CameraRender);
            StoreProjectionMatrix(info.CameraRenderAlpha);
        }

        /// <summary>
        /// Copies the source camera's settings into the render camera and switches it on. If either
        /// camera is null, nothing changes.
        /// </summary>
        protected void PrepareCamera(Camera cameraSource, Camera cameraRender)
        {
            if (cameraSource == null || cameraRender == null)
            {
                return;
            }

            NordaVan.TCore.TUtilities.TStatic.CameraHelper.CopyCameraSettings(cameraSource, ref cameraRender);

            // The target is cleared after the copy so the render camera does not keep an old
            // texture. The caller assigns its own target before rendering.
            cameraRender.targetTexture = null;
            cameraRender.enabled = true;
            cameraRender.gameObject.SetActive(true);
        }

        /// <summary>
        /// Sets up the alpha channel rendering camera <c>CameraAlpha</c>.
        /// </summary>
        protected void PrepareCameraAlpha(ScreenshotTakerInfoRTT info)
        {
            if (info == null || info.CameraRenderAlpha == null)
            {
                return;
            }

            PrepareCamera(info.CameraRender, info.CameraRenderAlpha);
            info.CameraRenderAlpha.clearFlags = CameraClearFlags.SolidColor;
            info.CameraRenderAlpha.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        }

        /// <summary>
        /// Disables both rendering cameras and their <c>GameObject</c>s.
        /// </summary>
        protected void PostCamera(ScreenshotTakerInfoRTT info)
        {
            if (info == null)
            {
                return;
            }

            PostCamera(info.CameraRender);
            PostCamera(info.CameraRenderAlpha);
        }

        /// <summary>
        /// Disables the <c>Camera</c> and its <c>GameObject</c>.
        /// </summary>
        protected void PostCamera(Camera cameraRender)
        {
            if (cameraRender == null)
            {
                return;
            }

            cameraRender.enabled = false;
            cameraRender.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns the provided <c>material</c> or creates it from the supplied <c>shader</c> if null.<br/>
        /// </summary>
        protected Material GetMaterial(ref Material material, Shader shader)
        {
            // The material is created once and cached through the ref field. With no shader the
            // result stays null, so callers must check it.
            if (material == null && shader != null)
            {
                material = new Material(shader);
            }

            return material;
        }

        /// <summary>
        /// Takes a texture alpha to rely on, converts it to use only the alpha channel and uses it to copy the alpha channel to the other texture.
        /// </summary>
        /// <param name="rt"><c>RenderTexture</c> to copy the information to</param>
        /// <param name="rtAlpha"><c>RenderTexture</c> to copy the alpha channel from (gets converted)</param>
        protected void CopyAlpha(RenderTexture rt, RenderTexture rtAlpha)
        {
            // Without an alpha texture there is nothing to merge, and rt is left unchanged.
            if (rtAlpha == null)
            {
                return;
            }

            if (!NordaVan.TCore.TDebug.DebugHelper.AssertNonNull(MaterialCopyAlpha, "[ScreenshotTakerRTT.CopyAlpha] MaterialCopyAlpha is null", this))
            {
                return;
            }

            if (!NordaVan.TCore.TDebug.DebugHelper.Assert(MaterialCopyAlpha.HasProperty("_AlphaTex"), "[ScreenshotTakerRTT.CopyAlpha] MaterialCopyAlpha has no property _AlphaTex", this))
            {
                return;
            }

            // This is a float temporary of rt's size with no depth buffer. The blit goes through
            // it because one blit cannot read and write rt at the same time.
            RenderTexture tempRT = RenderTexture.GetTemporary(rt.width, rt.height, 0, RenderTextureFormat.ARGBFloat);

            // rtAlpha is bound as _AlphaTex while rt is the blit's main texture, so the shader
            // sees both.
            MaterialCopyAlpha.SetTexture("_AlphaTex", rtAlpha);
            Graphics.Blit(rt, tempRT, MaterialCopyAlpha);
            Graphics.Blit(tempRT, rt);

            // The temporary goes back to the pool; otherwise each call would hold on to one more
            // texture.
            RenderTexture.ReleaseTemporary(tempRT);
        }

        /// <summary>
        /// Generates a <c>RenderTexture</c> for a single frame.
        /// </summary>
        /// <param name="width">width of the texture</param>
        /// <param name="height">height of the texture</param>
        /// <param name="renderHDR">is the texture HDR?</param>
        /// <returns>a <c>RenderTexture</c> usable for a single frame</returns>
        protected static RenderTexture InitializeSingleFrameRenderTexture(int width, int height, bool renderHDR)
        {
            // Sizes are kept in 1..16384: zero or negative becomes 1, and 20000 becomes 16384.
            width = Mathf.Clamp(width, 1, 16384);
            height = Mathf.Clamp(height, 1, 16384);

            // The 24-bit depth is there because a camera renders into this texture. It comes from
            // the temporary pool, so the caller must release it with ReleaseTemporary.
            return RenderTexture.GetTemporary(width, height, 24, renderHDR ? RenderTextureFormat.DefaultHDR : RenderTextureFormat.Default);
        }

        /// <summary>
        /// Gathers the current projection matrix of a provided camera and stores it via <c>CameraMatrixStore</c> component if available.
        /// </summary>
        /// <param name="camera"><c>Camera</c> to use for matrix extraction</param>
        protected static void StoreProjectionMatrix(Camera camera)
        {
            if (camera == null)
            {
                return;
            }

            NordaVan.TCore.PostEffectStackv2.CameraMatrixStore cameraMatrixStore = camera.GetComponent<NordaVan.TCore.PostEffectStackv2.CameraMatrixStore>();
            if (cameraMatrixStore != null)
            {
                cameraMatrixStore.Store();
            }
        }
    }
}
