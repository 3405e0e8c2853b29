using NordaVan.TCore.PostEffectStackv2;
using NordaVan.TCore.TUtilities.TStatic;
using System.Collections;
using UnityEngine;
using Debug = NordaVan.TCore.TDebug.DebugHelper;
using Time = UnityEngine.Time;

namespace NordaVan.TCoreContent.TMedia.TScreenshot
{
    /// <summary>
    /// <c>ScreenshotTakerInfo</c> implementation for <c>ScreenshotTakerRTTAccumulation</c>.
    /// </summary>
    [System.Serializable]
    public class ScreenshotTakerInfoRTTAccumulation : ScreenshotTakerInfoRTT
    {
        /// <summary>
        /// How many samples are taken for the jitter supersampling.
        /// </summary>
        public int JitterSamples
        {
            get
            {
                return _iJitterSamples;
            }
        }

        /// <summary>
        /// Amount of movement (see <c>_jitterMultipler</c>).
        /// </summary>
        public float JitterMultiplier
        {
            get
            {
                return _jitterMultiplier;
            }
        }

        /// <summary>
        /// Number of jittered renders per capture, 16 by default.
        /// </summary>
        [SerializeField]
        private int _iJitterSamples = 16;

        /// <summary>
        /// Amount of movement of the effective camera displacement.
        /// </summary>
        [SerializeField]
        private float _jitterMultiplier = 1.0f;

        public ScreenshotTakerInfoRTTAccumulation()
        {
        }

        /// <summary>
        /// Shared fields are copied by the base constructor. src must not be null.
        /// </summary>
        public ScreenshotTakerInfoRTTAccumulation(ScreenshotTakerInfoRTTAccumulation src) : base(src)
        {
            _iJitterSamples = src.JitterSamples;
            _jitterMultiplier = src.JitterMultiplier;
        }
    }

    /// <summary>
    /// Implementation of <c>ScreenshotTakerRTT</c> which uses accumulation buffers to improve the rendering results.<br/>
    /// It utilises jittered supersampling (adding offsets to the camera frushtum), accumulates sample results in RenderTextures and divides by the total sample count at the very end.<br/>
    /// Coroutines are used to delay synchronization and adding.
    /// </summary>
    public class ScreenshotTakerRTTAccumulation : ScreenshotTakerRTT
    {
        #region Inspector view

        /// <summary>
        /// Reference to the type-specific <c>ScreenshotTakerInfoRTTAccumulation</c>.
        /// </summary>
        [Header("RTT Accumulation settings")]
        [SerializeField] private ScreenshotTakerInfoRTTAccumulation _info;

        /// <summary>
        /// Reference to a <c>Shader</c> used to accumulate texture results.
        /// </summary>
        [SerializeField] private Shader _shaderBlendAdd;

        /// <summary>
        /// Reference to a <c>Shader</c> used to reset all channels to the provided color.
        /// </summary>
        [SerializeField] private Shader _shaderClearColor;
        #endregion




        /// <summary>
        /// <c>Material</c> used to sum up the accumulated texture and the latest sampling texture.
        /// </summary>
        private Material _materialBlendAdd;

        /// <summary>
        /// <c>Material</c> used to reset all channels to the provided color.
        /// </summary>
        private Material _materialClearColor;

        /// <summary>
        /// How many samples will be taken.
        /// </summary>
        private int _iSampleCount = 100;

        /// <summary>
        /// Current sample that is to be taken.
        /// </summary>
        private int _iSampleIndex = 0;

        /// <summary>
        /// Returns (or creates) the <c>Material</c> to perform on render textures to blend them additively<br/>
        /// It creates it from <c>[_shaderBlendAdd]</c> if <c>[_materialBlendAdd]</c> is null.
        /// </summary>
        private Material MaterialBlendAdd
        {
            get
            {
                if (_materialBlendAdd == null && _shaderBlendAdd != null)
                {
                    _materialBlendAdd = new Material(_shaderBlendAdd);
                }

                return _materialBlendAdd;
            }
        }

        /// <summary>
        /// Returns (or creates) the <c>Material</c> to reset all color channels of a texture (e.g. the "accumulated" texture).<br/>
        /// It creates it from <c>[_shaderClearColor]</c> if <c>[_materialClearColor]</c> is null.
        /// </summary>
        private Material MaterialClearColor
        {
            get
            {
                if (_materialClearColor == null && _shaderClearColor != null)
                {
                    _materialClearColor = new Material(_shaderClearColor);
                }

                return _materialClearColor;
            }
        }

        /// <summary>
        /// <c>ScreenshotTakerInfoRTTAccumulation</c> instance with values set identical to the inspector settings.
        /// </summary>
        /// <returns>inspector <c>ScreenshotTakerInfoRTTAccumulation</c> instance</returns>
        public override ScreenshotTakerInfo GetInfoCopy()
        {
            return new ScreenshotTakerInfoRTTAccumulation(_info);
        }

        /// <summary>
        /// Renders to texture with the inspector settings.<br/>
        /// Rendering happens immediately as there is no asynchronous rendering.
        /// Not HDR!
        /// </summary>
        /// <param name="camera"><c>Camera</c> to perform screenshot with</param>
        public override void TakeScreenshot(Camera camera)
        {
            // This is a copy, so assigning the camera leaves the inspector settings untouched.
            ScreenshotTakerInfoRTTAccumulation info = new ScreenshotTakerInfoRTTAccumulation(_info);
            info.Camera = camera;

            TakeScreenshot(info, base.Callbacks);
        }

        /// <summary>
        /// Renders to texture with the specified settings.<br/>
        /// Returns a <c>Texture2D</c> result immediately as there is no asynchronous rendering.
        /// Note that this will not work on <c>TextMeshProGUI</c>, because these elements are handled by the <c>[CameraUI]</c>.
        /// Not HDR!
        /// </summary>
        /// <param name="info">Specific <c>ScreenshotTakerInfoRTTAccumulation</c> to render with</param>
        public override Texture2D TakeScreenshot(ScreenshotTakerInfo info, ScreenshotTakerCallbacks callbacks)
        {
            if (info == null || !info.Validate())
            {
                return null;
            }

            // An info of another type returns null before any callback fires.
            ScreenshotTakerInfoRTTAccumulation infoCast = info as ScreenshotTakerInfoRTTAccumulation;
            if (infoCast == null)
            {
                return null;
            }

            ScreenshotTakerEventData eventData = new ScreenshotTakerEventData(infoCast.CameraRender, info);
            InvokeOnCaptureBegin(eventData, callbacks);

            // Order matters here. OnCameraSetup callbacks can still change CameraRender. The alpha
            // camera is then copied from CameraRender, so it inherits those changes. Projection
            // matrices are stored only after both cameras are set.
            PrepareCamera(infoCast);
            InvokeOnCameraSetup(eventData, callbacks);
            PrepareCameraAlpha(infoCast);
            PostPrepareCamera(infoCast);

            RenderTexture rt = null, rtAccumulation = null, rtAccumulationAlpha = null;
            PreRender(out rt, out rtAccumulation, out rtAccumulationAlpha, infoCast);

            // factor turns the sum into an average: 16 samples add 0.0625 each, which totals 1.
            // With 0 samples the loop does not run, and the cleared accumulation texture is
            // resolved.
            float numSamples = infoCast.JitterSamples;
            float factor = 1.0f / numSamples;
            for (float i = 0; i < numSamples; i++)
            {
                Render(ref rt, ref rtAccumulation, ref rtAccumulationAlpha, infoCast, factor);
            }

            Texture2D tex2D = PostRender(ref rt, ref rtAccumulation, ref rtAccumulationAlpha, infoCast);
            PostCamera(infoCast);

            eventData.Tex2DResult = tex2D;
            InvokeOnCaptureDone(eventData, callbacks);

            return tex2D;
        }

        /// <summary>
        /// Renders to texture with the inspector settings, provid ing visual feedback via events.<br/>
        /// Note that this will not work on <c>TextMeshProGUI</c> within GUI, because these elements are handled by the <c>[CameraUI]</c>.
        /// Not HDR!
        /// </summary>
        /// <param name="camera"><c>Camera</c> to perform screenshot with</param>
        public override void TakeScreenshotAsync(Camera camera)
        {
            ScreenshotTakerInfoRTTAccumulation info = new ScreenshotTakerInfoRTTAccumulation(_info);
            info.Camera = camera;

            // make sure to start routine on active gameObject
            this.gameObject.SetActive(true);

            StartCoroutine(TakeScreenshotAsync(info, base.Callbacks, null));
        }

        /// <summary>
        /// Renders to texture with the provided settings, providing visual feedback via events.<br/>
        /// Note that this will not work on <c>TextMeshProGUI</c> within GUI, because these elements are handled by the <c>[CameraUI]</c>.
        /// Not HDR!
        /// </summary>
        /// <param name="info">Specific <c>ScreenshotTakerInfoRTTAccumulation</c> to render with</param>
        public override IEnumerator TakeScreenshotAsync(ScreenshotTakerInfo info, ScreenshotTakerCallbacks callbacks, ScreenshotTakerAsyncResult result)
        {
            if (info == null || !info.Validate())
            {
                yield break;
            }

            ScreenshotTakerInfoRTTAccumulation infoCast = info as ScreenshotTakerInfoRTTAccumulation;
            if (infoCast == null)
            {
                yield break;
            }

            ScreenshotTakerEventData eventData = new ScreenshotTakerEventData(infoCast.CameraRender, info);

            // Time is restored only when this routine froze it. If timeScale was already 0, it is
            // left as found.
            float timeScaleBak = 0.0f;
            if (info.FreezeTime && Time.timeScale != 0.0f)
            {
                timeScaleBak = Time.timeScale;
                Time.timeScale = 0.0f;
            }

            for (int iFrame = 0; iFrame < info.DelayFramesBeforeBegin; iFrame++)
            {
                yield return null;
            }

            InvokeOnCaptureBegin(eventData, callbacks);

            for (int iFrame = 0; iFrame < info.DelayFramesAfterBegin; iFrame++)
            {
                yield return null;
            }

            PrepareCamera(infoCast);
            InvokeOnCameraSetup(eventData, callbacks);
            PrepareCameraAlpha(infoCast);
            PostPrepareCamera(infoCast);

            RenderTexture rt = null, rtAccumulation = null, rtAccumulationAlpha = null;
            PreRender(out rt, out rtAccumulation, out rtAccumulationAlpha, infoCast);

            for (int iFrame = 0; iFrame < info.DelayFramesAfterCameraSetup; iFrame++)
            {
                yield return null;
            }

            float numSamples = infoCast.JitterSamples;
            float factor = 1.0f / numSamples;

            for (float i = 0; i < numSamples; i++)
            {
                Render(ref rt, ref rtAccumulation, ref rtAccumulationAlpha, infoCast, factor);

                // Progress is reported before the current sample counts as done, so it runs from 0
                // to (n-1)/n. With 16 samples the last event reports 0.9375.
                eventData.Progress = i / numSamples;
                InvokeOnCaptureProgress(eventData, callbacks);

                // One sample is rendered per frame.
                yield return null;
            }

            Texture2D tex2D = PostRender(ref rt, ref rtAccumulation, ref rtAccumulationAlpha, infoCast);
            PostCamera(infoCast);

            eventData.Tex2DResult = tex2D;
            InvokeOnCaptureDone(eventData, callbacks);

            if (result != null)
            {
                result.Texture = tex2D;
            }

            if (timeScaleBak != 0.0f)
            {
                Time.timeScale = timeScaleBak;
            }
        }

        /// <summary>
        /// Builds the single-frame target, which is HDR if the camera renders HDR, and the float
        /// accumulation textures. The alpha accumulation exists only when there is both an alpha
        /// camera and a copy-alpha material; otherwise the alpha pass is skipped throughout. Both
        /// cameras share rt.
        /// </summary>
        private void PreRender(out RenderTexture rt, out RenderTexture rtAccumulation, out RenderTexture rtAccumulationAlpha, ScreenshotTakerInfoRTTAccumulation infoCast)
        {
            // Generate and prepare render textures
            bool isCameraRenderingHDR = infoCast.CameraRender.CameraIsHDR();
            int width = infoCast.RenderWidth;
            int height = infoCast.RenderHeight;

            rt = InitializeSingleFrameRenderTexture(width, height, isCameraRenderingHDR);
            rtAccumulation = InitializeAccumulationRenderTexture(width, height);
            rtAccumulationAlpha = null;

            if (infoCast.CameraRenderAlpha != null && MaterialCopyAlpha != null)
            {
                rtAccumulationAlpha = InitializeAccumulationRenderTexture(width, height);
            }

            infoCast.CameraRender.targetTexture = rt;
            if (infoCast.CameraRenderAlpha != null)
            {
                infoCast.CameraRenderAlpha.targetTexture = rt;
            }
        }

        private void Render(ref RenderTexture rt, ref RenderTexture rtAccumulation, ref RenderTexture rtAccumulationAlpha, ScreenshotTakerInfoRTTAccumulation infoCast, float t)
        {
            // The offset is set once per sample, before both renders, so color and alpha get the
            // same jitter. The Halton index advances by one per sample.
            SetProjectionMatrix(infoCast);

            RenderSample(infoCast.CameraRender, rt, rtAccumulation, t);

            if (rtAccumulationAlpha != null)
            {
                RenderSample(infoCast.CameraRenderAlpha, rt, rtAccumulationAlpha, t);
            }
        }

        /// <summary>
        /// Applies jittering information to the <c>Camera</c> properties of the two rendering cameras.
        /// </summary>
        /// <param name="infoCast">Specific settings for values like the jittering amplifier, etc.</param>
        private void SetProjectionMatrix(ScreenshotTakerInfoRTTAccumulation infoCast)
        {
            if (infoCast == null || infoCast.CameraRender == null)
            {
                return;
            }

            Camera camera = infoCast.CameraRender;
            // Aspect follows the output size, not the screen; for example, 1920x1080 gives 1.778.
            camera.aspect = (float)infoCast.RenderWidth / (float)infoCast.RenderHeight;

            Vector2 offset = GenerateRandomOffset() * infoCast.JitterMultiplier;
            // This scale cancels against the division by half camera.pixelWidth in
            // GetPerspectiveProjectionMatrix, so the offset ends up in output pixels. With
            // multiplier 1 the frustum moves by less than one output pixel.
            offset.x *= (float)infoCast.CameraRender.pixelWidth / (float)infoCast.RenderWidth;
            offset.y *= (float)infoCast.CameraRender.pixelHeight / (float)infoCast.RenderHeight;

            // The unshifted perspective goes into nonJitteredProjectionMatrix, so anything reading
            // that property gets the centred frustum.
            Matrix4x4 projectionMatrixPersp = Matrix4x4.Perspective(camera.GetFieldOfViewFromProjectionMatrix(), camera.aspect, camera.nearClipPlane, camera.farClipPlane);
            Matrix4x4 perspectiveProjectionMatrix = GetPerspectiveProjectionMatrix(camera, offset);

            infoCast.CameraRender.nonJitteredProjectionMatrix = projectionMatrixPersp;
            infoCast.CameraRender.projectionMatrix = perspectiveProjectionMatrix;

            // The alpha camera gets the same matrices so its coverage lines up with the color
            // sample.
            if (infoCast.CameraRenderAlpha != null)
            {
                infoCast.CameraRenderAlpha.nonJitteredProjectionMatrix = projectionMatrixPersp;
                infoCast.CameraRenderAlpha.projectionMatrix = perspectiveProjectionMatrix;
            }
        }

        /// <summary>
        /// Resolves the accumulated result and cleans up temporary data.
        /// </summary>
        private Texture2D PostRender(ref RenderTexture rt, ref RenderTexture rtAccumulation, ref RenderTexture rtAccumulationAlpha, ScreenshotTakerInfoRTTAccumulation infoCast)
        {
            // rt is only a per-sample scratch target and can be released first.
            RenderTexture.ReleaseTemporary(rt);

            // Alpha must be merged into the accumulation before it is resolved.
            CopyAlpha(rtAccumulation, rtAccumulationAlpha);
            RenderTexture.ReleaseTemporary(rtAccumulationAlpha);

            // Resolve reads rtAccumulation, so it is released only afterwards.
            Texture2D tex2D = CameraHelper.ResolveRenderingData(rtAccumulation, infoCast.RenderTextureResolveFlags, MaterialUnpremultiply);

            RenderTexture.ReleaseTemporary(rtAccumulation);

            // Targets are cleared so the cameras no longer point at released textures.
            infoCast.CameraRender.targetTexture = null;

            if (infoCast.CameraRenderAlpha != null)
            {
                infoCast.CameraRenderAlpha.targetTexture = null;
            }

            return tex2D;
        }

        private RenderTexture InitializeAccumulationRenderTexture(int width, int height)
        {
            width = Mathf.Clamp(width, 1, 16384);
            height = Mathf.Clamp(height, 1, 16384);

            RenderTexture rtAccumulation = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.ARGBFloat);
            // Temporary textures can come back from the pool with old contents, so the
            // accumulation is cleared to transparent black. Without the clear material, the
            // texture keeps whatever it held.
            if (Debug.AssertNonNull(MaterialClearColor, "[ScreenshotTakerRTTAccumulation.InitializeRendering] MaterialClearColor is null", this))
            {
                MaterialClearColor.SetColor("_Color", new Color(0.0f, 0.0f, 0.0f, 0.0f));
                Graphics.Blit(null, rtAccumulation, MaterialClearColor); // clear with blit instead of whole-screen-render
            }

            return rtAccumulation;
        }

        /// <summary>
        /// Renders to a <c>RenderTexture</c>, adds the result to another <c>RenderTexture</c> with a factor and resets the rendering target of the <c>Camera</c>.
        /// </summary>
        /// <param name="cam"><c>Camera</c> to render with</param>
        /// <param name="rt"><c>RenderTexture</c> to render to</param>
        /// <param name="rtAccumulation"><c>RenderTexture</c> to add the result to</param>
        /// <param name="addValue">Fraction of the result relative to all results</param>
        private void RenderSample(Camera cam, RenderTexture rt, RenderTexture rtAccumulation, float addValue)
        {
            if (!Debug.Assert(cam != null && rt != null && rtAccumulation != null && MaterialBlendAdd != null, "[ScreenshotTakerRTTAccumulation.RenderSample] invalid parameters", this))
            {
                return;
            }

            // Render into rt, then add the result to the accumulation before the next render
            // reuses rt.
            cam.targetTexture = rt;

            // The matrix is stored right before rendering so the saved matrix is this sample's
            // jittered one.
            StoreProjectionMatrix(cam);
            cam.Render();

            cam.targetTexture = null;

            // _Factor scales this sample before it is added, for example 0.0625 for 16 samples.
            MaterialBlendAdd.SetFloat("_Factor", addValue);
            Graphics.Blit(rt, rtAccumulation, MaterialBlendAdd);
        }

        /// <summary>
        /// Calculates a modulo based on some value and computes a fraction of it in relation to a radix.
        /// </summary>
        /// <param name="index">index of the sequence element</param>
        /// <param name="radix">base of the sequence</param>
        /// <returns>a value between 0 and 1</returns>
        private float GetHaltonValue(int index, int radix)
        {
            // Mirrors the digits of index in base radix behind the point. For index 6 with radix
            // 2, that is 110 in binary, giving 0.011, which is 0.375. Index 0 gives 0. radix must
            // be at least 2; with 1 the loop never ends.
            float result = 0.0f;
            float fraction = 1.0f / (float)radix;

            while (index > 0)
            {
                result += (float)(index % radix) * fraction;

                index /= radix;
                fraction /= (float)radix;
            }

            return result;
        }

        private Vector2 GenerateRandomOffset()
        {
            // Halton pairs in bases 2 and 3 spread the samples evenly over [0,1) in both axes.
            // Index 0 gives (0, 0), index 1 gives (0.5, 0.333), and index 2 gives (0.25, 0.667).
            // Offsets are never negative.
            var offset = new Vector2(GetHaltonValue(_iSampleIndex & 1023, 2), GetHaltonValue(_iSampleIndex & 1023, 3));
            // The index wraps at _iSampleCount (100) and is kept between captures, so a new
            // capture continues the sequence where the last one stopped.
            if (++_iSampleIndex >= _iSampleCount)
            {
                _iSampleIndex = 0;
            }

            return offset;
        }

        /// <summary>
        /// Returns an offset projection matrix.
        /// </summary>
        private Matrix4x4 GetPerspectiveProjectionMatrix(Camera camera, Vector2 offset)
        {
            // These are the near-plane half-extents per unit distance. A 60° field of view gives
            // vertical 0.577, and with aspect 1.778 horizontal is 1.026.
            float vertical = Mathf.Tan(0.5f * Mathf.Deg2Rad * camera.GetFieldOfViewFromProjectionMatrix());
            float horizontal = vertical * camera.aspect;

            // Converts pixels to tangent units: one camera pixel spans 2*horizontal/pixelWidth.
            offset.x *= horizontal / (0.5f * camera.pixelWidth);
            offset.y *= vertical / (0.5f * camera.pixelHeight);

            // Frustum bounds on the near plane, shifted by the offset. The size stays the same;
            // only the centre moves.
            float left = (offset.x - horizontal) * camera.nearClipPlane;
            float right = (offset.x + horizontal) * camera.nearClipPlane;
            float top = (offset.y + vertical) * camera.nearClipPlane;
            float bottom = (offset.y - vertical) * camera.nearClipPlane;

            Matrix4x4 matrix = new Matrix4x4();

            // This is an off-centre perspective frustum. [0,2] and [1,2] are zero when the offset
            // is zero, which gives a plain symmetric perspective.
            matrix[0, 0] = (2.0f * camera.nearClipPlane) / (right - left);
            matrix[0, 1] = 0.0f;
            matrix[0, 2] = (right + left) / (right - left);
            matrix[0, 3] = 0.0f;

            matrix[1, 0] = 0.0f;
            matrix[1, 1] = (2.0f * camera.nearClipPlane) / (top - bottom);
            matrix[1, 2] = (top + bottom) / (top - bottom);
            matrix[1, 3] = 0.0f;

            matrix[2, 0] = 0.0f;
            matrix[2, 1] = 0.0f;
            matrix[2, 2] = -(camera.farClipPlane + camera.nearClipPlane) / (camera.farClipPlane - camera.nearClipPlane);
            matrix[2, 3] = -(2.0f * camera.farClipPlane * camera.nearClipPlane) / (camera.farClipPlane - camera.nearClipPlane);

            matrix[3, 0] = 0.0f;
            matrix[3, 1] = 0.0f;
            matrix[3, 2] = -1.0f;
            matrix[3, 3] = 0.0f;

            return matrix;
        }
    }
}
