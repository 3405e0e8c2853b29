/*
 * Answers "how deep is the scene under this screen point" for a given camera through one shared
 * instance, using one of several modes. The render-target modes keep a hidden camera that copies
 * the caller's camera and render a downsampled texture. They read a square around the point into a
 * mipmapped Texture2D and decode the smallest mip. Raycast mode uses physics, and External mode
 * delegates to an IDepthCameraExternal; Disabled and StaticCameraNearFar return an interpolation
 * between the near and far planes. SetValues stores sizes, then SetMode tears down the previous
 * mode's camera, textures and resolution subscription and builds the new ones. Results are cached
 * per position and frame.
 */
namespace NordaVan.TCore.TShader.TImageEffects.TDepth
{
    using NordaVan.TCore.TDebug;
    using NordaVan.TCore.TUtilities;
    using NordaVan.TCore.TUtilities.TStatic;
    using NordaVan.TCore.TUtilities.TTypes.TUnityExtended;
    using UnityEngine;
    using UnityEngine.Rendering;

    public class DepthCamera : SingletonCSharp<DepthCamera>
    {
        /// <summary>
        /// Remembers the last depth result together with the screen position and frame it was
        /// computed for; the constructor's frame -1 and float.MaxValue position make the first
        /// lookup miss.
        /// </summary>
        private class DepthCameraCache
        {
            public float Depth { get; private set; }

            public Vector2 SamplePosition { get; private set; }

            public int FrameNumber { get; private set; }

            public DepthCameraCache()
            {
                Depth = 1.0f;
                SamplePosition = new Vector2(float.MaxValue, float.MaxValue);
                FrameNumber = -1;
            }

            public void Set(float zDepth, Vector2 position, int frameNumber)
            {
                Depth = zDepth;
                SamplePosition = position;
                FrameNumber = frameNumber;
            }

            /// <summary>
            /// Both must match exactly: a different position in the same frame, or the same
            /// position in the next frame, triggers a new read.
            /// </summary>
            public bool IsFresh(Vector2 position, int frameNumber)
            {
                return SamplePosition == position && FrameNumber == frameNumber;
            }
        }

        private EDepthCameraMode _mode;
        /// <summary>
        /// Actual side of the read square: the desired size clamped to the render texture's smaller
        /// side and then snapped to a power of two.
        /// </summary>
        private int _sampleSizeCurrent;
        /// <summary>
        /// Mip level read from the read texture, log2 of _sampleSizeCurrent, which is the level
        /// where the square has shrunk to one pixel.
        /// </summary>
        private int _sampleLevels;
        /// <summary>
        /// Scale applied to the screen size and to sample positions, e.g. 0.5 for half resolution.
        /// </summary>
        private float _downsample;
        /// <summary>
        /// When true, the read rectangle's y is measured from the top as height minus position.
        /// </summary>
        private bool _flipReadRect;
        private int _blockSize;
        private Shader _shaderDepth;
        private Camera _componentCamera;
        private RenderTexture _renderTexture;
        private Texture2D _tex2DRenderTextureRead;
        private DepthRenderShader _scriptDepthRenderShader;

        /// <summary>
        /// Requested read size from SetValues, clamped there to 1..512.
        /// </summary>
        private int _sampleSizeDesired = 64;
        private DepthCameraCache _depthCameraCache = new DepthCameraCache();

        public float RaycastMaxDistance { get; set; }

        public LayerMask RaycastLayerMask { get; set; }

        public float DefaultValueNearFarRatio { get; set; }

        public string ReplacementTag { get; set; }

        public LayerMask LayerMaskCameraAdd { get; set; }
        
        public LayerMask LayerMaskCameraSubtract { get; set; }
        
        public GameObject PrefabPostEffectV2Camera { get; set; }

        public IDepthCameraExternal DepthCameraExternal { get; set; }

        /// <summary>
        /// In External mode with an interface set, this returns that interface's debug texture;
        /// every other case returns the internal render texture, which is null when none was
        /// created.
        /// </summary>
        public Texture RenderTextureCurrent
        {
            get
            {
                if(_mode == EDepthCameraMode.External && DepthCameraExternal != null)
                {
                    return DepthCameraExternal.DebugTexture;
                }

                return _renderTexture;
            }
        }

        /// <summary>
        /// Set by DepthCameraInterface after it applies its values, and checked by its only-once
        /// option.
        /// </summary>
        public bool IsSet { get; set; }

        /// <summary>
        /// Teardown comes first and still sees the previous _mode, so the old mode's external
        /// resources are freed before _mode is overwritten. Modes without a case here create no
        /// camera or textures, and PostEffectV2 only logs a warning.
        /// </summary>
        public void SetMode(EDepthCameraMode mode, Shader modeImageEffect, Shader modeDepthReplacement)
        {
            _shaderDepth = null;

            if(_scriptDepthRenderShader != null)
            {
                GameObject.Destroy(_scriptDepthRenderShader);
            }

            if(_componentCamera != null)
            {
                GameObject go = _componentCamera.gameObject;
                GameObject.Destroy(_componentCamera);
                GameObject.Destroy(go);
            }

            // Unsubscribing before a case resubscribes keeps mode switches from adding a second
            // HandleResolutionChanged subscription.
            UnregisterResolutionChange();
            DeleteRenderTextureSystem();

            if(_mode == EDepthCameraMode.External && DepthCameraExternal != null)
            {
                DepthCameraExternal.FreeResources();
            }

            _mode = mode;
            GameObject GORoot = null;

            switch(mode)
            {
                case EDepthCameraMode.ImageEffectShader:
                {
                    _shaderDepth = modeImageEffect;
                    CreateRenderTextureSystem(mode);
                    RegisterResolutionChange();
                    GORoot = new GameObject("DepthCameraImageEffectMode",typeof(Camera));
                    _componentCamera = GORoot.GetComponent<Camera>();
                    _scriptDepthRenderShader = _componentCamera.gameObject.AddComponent<DepthRenderShader>();
                    _scriptDepthRenderShader.RenderCamera = _componentCamera;
                    _scriptDepthRenderShader.Shader = _shaderDepth;
                    break;
                }

                case EDepthCameraMode.ReplacementShader:
                {
                    _shaderDepth = modeDepthReplacement;
                    CreateRenderTextureSystem(mode);
                    RegisterResolutionChange();
                    GORoot = new GameObject("DepthCameraReplacementMode",typeof(Camera));
                    _componentCamera = GORoot.GetComponent<Camera>();
                    break;
                }

                case EDepthCameraMode.ReplacementShaderInternal:
                {
                    // Uses the DepthNormals shader from the project's graphics settings instead of
                    // a supplied one; ReadDepth decodes its output from the blue and alpha
                    // channels.
                    _shaderDepth = GraphicsSettings.GetCustomShader(BuiltinShaderType.DepthNormals);
                    CreateRenderTextureSystem(mode);
                    RegisterResolutionChange();
                    GORoot = new GameObject("DepthCameraReplacementMode",typeof(Camera));
                    _componentCamera = GORoot.GetComponent<Camera>();
                    break;
                }

                case EDepthCameraMode.PostEffectV2:
                {
                    Debug.LogWarning("[DepthCamera.SetMode] PostProcessV2 not available");
                    break;
                }

                case EDepthCameraMode.External:
                {
                    // The external interface is set up and subscribed to resolution changes only
                    // when it exists.
                    if(DebugHelper.AssertNonNull(DepthCameraExternal,"[DepthCamera.Mode] External interface not set"))
                    {
                        RegisterResolutionChange();
                        DepthCameraExternal.Setup();
                    }

                    break;
                }
            }

            if(_componentCamera != null)
            {
                // Keeps the hidden depth camera alive across scene loads.
                GameObject.DontDestroyOnLoad(_componentCamera.gameObject);
            }

            if(GORoot != null)
            {
                // The camera object stays inactive; GetDepthRenderTarget activates it only around
                // its manual render.
                GORoot.SetActive(false);
            }
        }

        /// <summary>
        /// When configuring, call this before SetMode: it rebuilds the textures for the current
        /// _mode, and SetMode rebuilds them again for the new mode using these values.
        /// </summary>
        public void SetValues(int sampleSize, float downsample, bool flipReadRect)
        {
            _sampleSizeDesired = Mathf.Clamp(sampleSize,1,512);
            _sampleLevels = 0;
            _downsample = downsample;
            _flipReadRect = flipReadRect;
            CreateRenderTextureSystem(_mode);
        }

        /// <summary>
        /// Switching to Disabled destroys the camera, the component and the textures before the
        /// singleton's own cleanup runs.
        /// </summary>
        protected override void Cleanup()
        {
            UnregisterResolutionChange();
            SetMode(EDepthCameraMode.Disabled,null,null);
            base.Cleanup();
        }

        public void RegisterResolutionChange()
        {
            if(ScreenManager.Instance != null)
            {
                ScreenManager.Instance.ResolutionChanged += HandleResolutionChanged;
            }
        }

        public void UnregisterResolutionChange()
        {
            if(ScreenManager.Instance != null)
            {
                ScreenManager.Instance.ResolutionChanged -= HandleResolutionChanged;
            }
        }

        /// <summary>
        /// Linear interpolation between the clip planes, e.g. near 0.3, far 1000 and ratio 0.5 give
        /// 500.15.
        /// </summary>
        private static float DepthDefault(Camera camera, float deafultNearFarRatio)
        {
            return Mathf.Lerp(camera.nearClipPlane,camera.farClipPlane,deafultNearFarRatio);
        }

        /// <summary>
        /// Disabled and StaticCameraNearFar skip the cache and always return the interpolated
        /// default. Other modes reuse a result computed for the same position in the same frame, so
        /// repeated queries at one point cost one render or raycast per frame.
        /// </summary>
        public float GetDepth(Camera camera, Vector2 screenPos)
        {
            if(_mode == EDepthCameraMode.Disabled || _mode == EDepthCameraMode.StaticCameraNearFar)
            {
                return DepthDefault(camera,DefaultValueNearFarRatio);
            }

            if(_depthCameraCache.IsFresh(screenPos,Time.frameCount))
            {
                return _depthCameraCache.Depth;
            }

            // A mode with no case below keeps 1.0, and that value is cached like any other.
            float result = 1.0f;

            switch(_mode)
            {
                case EDepthCameraMode.ReplacementShader:
                case EDepthCameraMode.ImageEffectShader:
                case EDepthCameraMode.ReplacementShaderInternal:
                case EDepthCameraMode.PostEffectV2:
                {
                    result = GetDepthRenderTarget(camera,screenPos);
                    break;
                }

                case EDepthCameraMode.Raycast:
                {
                    result = GetDepthRaycast(camera,screenPos);
                    break;
                }

                case EDepthCameraMode.External:
                {
                    // A missing interface, or a false return from its GetDepth, gives the default
                    // depth.
                    if(DepthCameraExternal == null || !DepthCameraExternal.GetDepth(camera,screenPos,out result))
                    {
                        result = DepthDefault(camera,DefaultValueNearFarRatio);
                    }

                    break;
                }
            }

            _depthCameraCache.Set(result,screenPos,Time.frameCount);
            return result;
        }

        /// <summary>
        /// Returns the hit point's z in the camera's local space; a null camera gives 1.0 and a
        /// miss gives the default depth.
        /// </summary>
        private float GetDepthRaycast(Camera camera, Vector2 screenPos)
        {
            if(camera == null)
            {
                return 1.0f;
            }

            Ray ray = camera.ScreenPointToRay(screenPos);
            RaycastHit hit;
            // The bool result is not used; a miss is detected instead by hit.transform being null.
            Physics.Raycast(ray,out hit,RaycastMaxDistance,RaycastLayerMask);

            if(hit.transform == null)
            {
                return DepthDefault(camera,DefaultValueNearFarRatio);
            }

            return camera.transform.worldToLocalMatrix.MultiplyPoint(hit.point).z;
        }

        /// <summary>
        /// Renders the scene from a hidden copy of the caller's camera into the downsampled
        /// texture, reads a square around the point and decodes one value from it. A missing
        /// shader, camera or texture, or a read texture whose size no longer matches the current
        /// sample size, gives the default depth.
        /// </summary>
        private float GetDepthRenderTarget(Camera camera, Vector2 screenPos)
        {
            if(_shaderDepth == null || camera == null || _componentCamera == null || _renderTexture == null)
            {
                return DepthDefault(camera,DefaultValueNearFarRatio);
            }

            if(_sampleSizeCurrent != _tex2DRenderTextureRead.width || _sampleSizeCurrent != _tex2DRenderTextureRead.height)
            {
                return DepthDefault(camera,DefaultValueNearFarRatio);
            }

            _componentCamera.gameObject.SetActive(true);
            // The screen position is first scaled into render-texture pixels, e.g. (800, 400) at
            // scale 0.5 becomes (400, 200).
            Rect readRect = GetRenderTextureReadRect(screenPos * _downsample, _sampleSizeCurrent, _renderTexture.width, _renderTexture.height, _flipReadRect);

            if(_mode == EDepthCameraMode.ImageEffectShader)
            {
                _scriptDepthRenderShader.DepthMin = 0.0f;
                _scriptDepthRenderShader.DepthMax = camera.farClipPlane;
            }

            // Order matters here: SetupCamera copies the source camera and sets solid-color
            // clearing, and only then does SetCameraBackground choose the clear color.
            DepthCamera.SetupCamera(camera,_componentCamera,LayerMaskCameraAdd,LayerMaskCameraSubtract,_renderTexture);
            DepthCamera.SetCameraBackground(_componentCamera,DefaultValueNearFarRatio,_mode);

            switch(_mode)
            {
                case EDepthCameraMode.ReplacementShader:
                {
                    _componentCamera.RenderWithShader(_shaderDepth, string.IsNullOrEmpty(ReplacementTag) ? null : ReplacementTag);
                    break;
                }

                case EDepthCameraMode.ReplacementShaderInternal:
                {
                    // The RenderType tag makes each object use the subshader with the matching tag
                    // from the DepthNormals shader.
                    _componentCamera.RenderWithShader(_shaderDepth, "RenderType");
                    break;
                }

                case EDepthCameraMode.PostEffectV2:
                {
                    _componentCamera.Render();
                    break;
                }

                default:
                {
                    _componentCamera.Render();
                    break;
                }
            }

            // A single color is enough, because the selected mip level holds the whole square
            // reduced to one pixel.
            Color[] colors = GetColorValues(_renderTexture,_tex2DRenderTextureRead, _sampleLevels, readRect);

            float result = DepthCamera.ReadDepth(colors,_componentCamera,_mode,DefaultValueNearFarRatio);
            _componentCamera.gameObject.SetActive(false);
            return result;
        }

        /// <summary>
        /// Centers a sampleSize square on pos and clamps it inside the texture, one pixel short of
        /// the far edge. Example: pos (100, 50), size 64, texture 960x540 gives x = 100 - 32 = 68
        /// and y = 50 - 32 = 18; with isFlipped, y = 540 - 50 - 32 = 458, both within the 0..475
        /// limit.
        /// </summary>
        public static Rect GetRenderTextureReadRect(Vector2 pos, int sampleSize, int width, int height, bool isFlipped)
        {
            int offset = 1;
            int halfSize = sampleSize >> 1;
            int sampleXClamped = Mathf.Clamp((int)pos.x - halfSize,0,width - offset - sampleSize);

            int sampleYClamped = Mathf.Clamp(isFlipped ? height - (int)pos.y - halfSize : (int)pos.y - halfSize,0,height - offset - sampleSize);
            return new Rect(sampleXClamped,sampleYClamped,sampleSize,sampleSize);
        }

        /// <summary>
        /// Layers present in both masks end up included because subtraction runs first, e.g. mask
        /// 1011, subtract 0010, add 0100 gives 1101 in binary.
        /// </summary>
        public static void SetupCamera(Camera source, Camera target, LayerMask add, LayerMask subtract, RenderTexture rt)
        {
            CameraHelper.CopyCameraSettings(source, ref target);
            target.cullingMask &= ~subtract;
            target.cullingMask |= add;
            target.clearFlags = CameraClearFlags.SolidColor;
            target.renderingPath = RenderingPath.VertexLit;
            target.depthTextureMode = DepthTextureMode.Depth;
            target.targetTexture = rt;
        }

        /// <summary>
        /// Sets the clear color to the default ratio encoded as a color, in two channels for
        /// ReplacementShaderInternal and four otherwise. In linear color space each channel is
        /// raised to the power 0.454545 before it is stored.
        /// </summary>
        public static void SetCameraBackground(Camera camera, float defaultValue, EDepthCameraMode mode)
        {
            if(camera == null)
            {
                return;
            }

            Color cameraValue = new Color(0.0f,0.0f,0.0f,0.0f);

            if(mode == EDepthCameraMode.ReplacementShaderInternal)
            {
                cameraValue = CameraHelper.EncodeFloatRG(defaultValue);
            }

            else
            {
                cameraValue = CameraHelper.EncodeFloatRGBA(defaultValue);
            }

            if(QualitySettings.activeColorSpace == ColorSpace.Linear)
            {
                cameraValue.r = Mathf.Pow(cameraValue.r, 0.454545f);
                cameraValue.g = Mathf.Pow(cameraValue.g, 0.454545f);
                cameraValue.b = Mathf.Pow(cameraValue.b, 0.454545f);
                cameraValue.a = Mathf.Pow(cameraValue.a, 0.454545f);
            }

            camera.backgroundColor = cameraValue;
        }

        /// <summary>
        /// Temporarily makes rt the active render texture so that ReadPixels copies readRect into
        /// tex at (0,0). Apply(true) then regenerates tex's mipmaps, and the previous active
        /// texture is restored afterwards. The mipLevel argument picks which reduced level is
        /// returned.
        /// </summary>
        public static Color[] GetColorValues(RenderTexture rt, Texture2D tex, int mipLevel, in Rect readRect)
        {
            RenderTexture restorerRenderTexture = RenderTexture.active;
            RenderTexture.active = rt;
            tex.ReadPixels(readRect,0,0);
            tex.Apply(true);
            RenderTexture.active = restorerRenderTexture;

            return tex.GetPixels(mipLevel);
        }

        /// <summary>
        /// Null or empty input returns the default depth; otherwise only colors[0] is decoded.
        /// </summary>
        public static float ReadDepth(Color[] colors, Camera camera, EDepthCameraMode mode, float defaultNearFarRatio)
        {
            if(colors.NullOrEmptyGeneric())
            {
                return DepthDefault(camera,defaultNearFarRatio);
            }

            float depthCameraValue;

            switch(mode)
            {
                case EDepthCameraMode.ReplacementShaderInternal:
                {
                    // The 0..1 linear value is mapped between the clip planes, e.g. 0.25 with near
                    // 1 and far 101 gives 0.75 + 25.25 = 26.
                    float linear01DepthNormal = CameraHelper.DecodeFloatRG(colors[0].b, colors[0].a);
                    depthCameraValue = (1.0f - linear01DepthNormal) * camera.nearClipPlane + linear01DepthNormal * camera.farClipPlane;
                    break;
                }

                case EDepthCameraMode.ReplacementShader:
                {
                    float shaderInputData = CameraHelper.DecodeFloatRGBA(colors[0]);
                    // Scales the decoded value by 1.25 times the far plane, e.g. 0.4 with far 100
                    // gives 50; decoded values above 0.79 are replaced by the default depth.
                    depthCameraValue = 1.25f * shaderInputData * camera.farClipPlane;

                    if(shaderInputData > 0.79f)
                    {
                        depthCameraValue = DepthDefault(camera,defaultNearFarRatio);
                    }

                    break;
                }

                case EDepthCameraMode.PostEffectV2:
                {
                    float shaderInputData = CameraHelper.DecodeFloatRGBA(colors[0]);
                    depthCameraValue = 1.25f * shaderInputData * camera.farClipPlane;

                    if(shaderInputData > 0.79f)
                    {
                        depthCameraValue = DepthDefault(camera,defaultNearFarRatio);
                    }

                    break;
                }

                // Any mode without a decoding branch above returns the default depth.
                default:
                {
                    depthCameraValue = DepthDefault(camera,defaultNearFarRatio);
                    break;
                }
            }

            return depthCameraValue;
        }

        /// <summary>
        /// External mode forwards the new resolution to the interface; other modes rebuild the
        /// render texture and the read texture at the new screen size.
        /// </summary>
        private void HandleResolutionChanged(object sender, ResolutionExtended resolution)
        {
            if(_mode == EDepthCameraMode.External && DepthCameraExternal != null)
            {
                DepthCameraExternal.HandleResolutionChanged(resolution);
                return;
            }

            CreateRenderTextureSystem(_mode);
        }

        /// <summary>
        /// Detaches the texture from the camera before destroying it, then destroys both textures
        /// and clears their fields so the next creation starts fresh.
        /// </summary>
        private void DeleteRenderTextureSystem()
        {
            if(_componentCamera != null)
            {
                _componentCamera.targetTexture = null;
            }

            if(_tex2DRenderTextureRead != null)
            {
                GameObject.Destroy(_tex2DRenderTextureRead);
                _tex2DRenderTextureRead = null;
            }

            if(_renderTexture != null)
            {
                GameObject.Destroy(_renderTexture);
                _renderTexture = null;
            }
        }

        /// <summary>
        /// Always starts from a deleted state. Disabled, Raycast and StaticCameraNearFar stop
        /// there. Every other mode gets an ARGB32 texture at screen size times _downsample with a
        /// 24-bit depth buffer, plus a square mipmapped read texture.
        /// </summary>
        private void CreateRenderTextureSystem(EDepthCameraMode mode)
        {
            DeleteRenderTextureSystem();

            switch(mode)
            {
                case EDepthCameraMode.Disabled:
                case EDepthCameraMode.Raycast:
                case EDepthCameraMode.StaticCameraNearFar:
                {
                    return;
                }
            }

            if(_renderTexture == null)
            {
                _renderTexture = new RenderTexture((int)(Screen.width * _downsample),(int)(Screen.height * _downsample),24,RenderTextureFormat.ARGB32,RenderTextureReadWrite.Linear);
                _renderTexture.hideFlags = HideFlags.HideAndDontSave;
            }

            // Example: a 1920x1080 screen at 0.5 gives 960x540; the desired 64 stays 64 because it
            // is under 540 and already a power of two, so _sampleLevels = log2(64) = 6, the 1x1
            // mip of a 64x64 texture.
            _sampleSizeCurrent = Mathf.Max(1,Mathf.Min(_sampleSizeDesired,Mathf.Min(_renderTexture.height,_renderTexture.width)));
            _sampleSizeCurrent = Mathf.ClosestPowerOfTwo(_sampleSizeCurrent);
            _sampleLevels = (int)Mathf.Log(_sampleSizeCurrent,2.0f);

            if(_tex2DRenderTextureRead == null || _tex2DRenderTextureRead.width != _sampleSizeCurrent || _tex2DRenderTextureRead.height != _sampleSizeCurrent)
            {
                _tex2DRenderTextureRead = new Texture2D(_sampleSizeCurrent,_sampleSizeCurrent,TextureFormat.ARGB32,true,false);
            }
        }

        /// <summary>
        /// A null camera gives 1.0; without a DepthCamera instance the midpoint of the clip planes
        /// is returned in place of the configured ratio.
        /// </summary>
        public static float GetDepthStatic(Camera camera, Vector2 screenPos)
        {
            if(camera == null)
            {
                return 1.0f;
            }

            if(DepthCamera.Instance == null)
            {
                return (camera.nearClipPlane + camera.farClipPlane) * 0.5f;
            }

            return DepthCamera.Instance.GetDepth(camera,screenPos);
        }

        /// <summary>
        /// Uses the depth as the z distance that ScreenToWorldPoint expects, giving the world
        /// position under the screen point; a null camera gives Vector3.zero.
        /// </summary>
        public static Vector3 GetDepthWorldPointStatic(Camera camera, Vector2 screenPos)
        {
            if(camera == null)
            {
                return Vector3.zero;
            }

            Vector3 screenPosition = screenPos;
            screenPosition.z = GetDepthStatic(camera,screenPosition);
            return camera.ScreenToWorldPoint(screenPosition);
        }
    }
}
