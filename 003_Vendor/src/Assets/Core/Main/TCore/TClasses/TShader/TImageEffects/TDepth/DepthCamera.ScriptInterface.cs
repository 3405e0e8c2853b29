/*
 * Holds the inspector settings for the DepthCamera singleton and pushes them into
 * DepthCamera.Instance, either from Start or when SetValues is called directly. These settings
 * cover the mode, sampling, raycast, shaders, layers and external source. The mode is the default
 * unless a per-graphics-device override matches. Sample size and scale are applied before the
 * mode, so the render textures the mode builds already use them. The component then disables
 * itself once the values are applied.
 */
namespace NordaVan.TCore.TShader.TImageEffects.TDepth
{
    using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
    using NordaVan.TCore.TUtilities.TStatic;
    using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
    using UnityEngine;

    public class DepthCameraInterface : MonoBehaviour
    {
        /// <summary>
        /// When true, Start applies the settings; otherwise SetValues has to be called from
        /// elsewhere.
        /// </summary>
        [SerializeField] private bool _setValuesOnStart = true;
        /// <summary>
        /// When true, SetValues does nothing if DepthCamera.Instance.IsSet is already true, so the
        /// first interface to apply its values wins over later ones.
        /// </summary>
        [SerializeField] private bool _onlySetOnce = true;

        [Header("Mode")]
        [SerializeField,Help("<b>Unity 5.4 and earlier:</b> Use ImageEffectShader\n<b>Unity 5.5 and later:</b> use ReplacementShader\n\n<b>Set overrides:</b>\nOpenGL ES 2.0: ImageEffect\nDX9: StaticCameraNearFar")] private EDepthCameraMode _modeDefault = EDepthCameraMode.ReplacementShaderInternal;
        /// <summary>
        /// Per-device mode overrides, checked in array order by GetInitialMode; the first entry
        /// whose key equals the current graphics device type replaces _modeDefault.
        /// </summary>
        [SerializeField] private PairEGraphicsDeviceTypeEDepthCameraMode[] _modeOverrides;

        [Space(12),Header("Replacement and Image Effect Shader Mode")]
        [SerializeField,Range(1.0f,16.0f),Help("Reduce the render resolution by this factor.")] private int _downsample = 2;
        /// <summary>
        /// Side length in pixels of the square read around the sample point; OnValidate keeps it a
        /// power of two, and DepthCamera clamps it again to 1..512 and to the render texture size.
        /// </summary>
        [SerializeField,Range(1.0f,256.0f)] private int _sampleSize = 64;

        [Space(12),Header("Raycast Mode")]
        [SerializeField] private float _raycastMaxDistance = float.MaxValue;

        [Space(12),Header("Undefined or miss value")]
        [SerializeField] private float _defaultValueNearFarRatio = 0.5f;

        public void OnValidate()
        {
            // ClosestPowerOfTwo snaps to the nearer power, so 100 becomes 128 and 90 becomes 64.
            _sampleSize = Mathf.ClosestPowerOfTwo(_sampleSize);
        }

        private void Start()
        {
            if(_setValuesOnStart)
            {
                SetValues();
            }
        }

        /// <summary>
        /// Returns _modeDefault unless an override matches the device type reported by
        /// GraphicsHelper; the loop breaks on the first match, so later entries with the same key
        /// are never reached.
        /// </summary>
        private EDepthCameraMode GetInitialMode()
        {
            EDepthCameraMode targetMode = _modeDefault;
            GraphicsHelper.EGraphicsDeviceType graphicsDeviceType = GraphicsHelper.GraphicsDeviceType();

            foreach(PairEGraphicsDeviceTypeEDepthCameraMode pair in _modeOverrides)
            {
                if(pair.Key == graphicsDeviceType)
                {
                    targetMode = pair.Value;
                    break;
                }
            }

            return targetMode;
        }

        public void SetValues()
        {
            // Without a singleton there is nothing to configure; with _onlySetOnce, a DepthCamera
            // already configured by any interface is left untouched.
            if(DepthCamera.Instance == null || (_onlySetOnce && DepthCamera.Instance.IsSet))
            {
                return;
            }

            DepthCamera camera = DepthCamera.Instance;
            camera.RaycastMaxDistance = _raycastMaxDistance;
            camera.RaycastLayerMask = _raycastLayerMask;
            camera.DefaultValueNearFarRatio = _defaultValueNearFarRatio;
            camera.ReplacementTag = _replacementTag;
            camera.LayerMaskCameraAdd = _layerMaskCameraAdd;
            camera.LayerMaskCameraSubtract = _layerMaskCameraSubtract;
            camera.PrefabPostEffectV2Camera = _prefabCameraPostEffectV2;
            // An unassigned external component yields a null interface, and External mode then
            // falls back to the default depth.
            camera.DepthCameraExternal = _depthCameraExternalInterface != null ? _depthCameraExternalInterface.Interface : null;
            // This has to run before SetMode, because SetMode rebuilds the render textures from
            // the sample size and scale stored here.
            camera.SetValues(_sampleSize, 1.0f / _downsample, GraphicsHelper.TextureCoordinateYIsFlipped());
            camera.SetMode(GetInitialMode(),_shaderDepthImageEffect,_shaderDepthReplacement);
            camera.IsSet = true;
            enabled = false;
        }
        
        [Space(12), Header("Replacement Shader Mode")]
        [SerializeField,Help("Use DepthObject.shader (Hidden/NordaVan/Depth/DepthObject)")] private Shader _shaderDepthReplacement;
        [SerializeField] private string _replacementTag;
        
        [Space(12), Header("Image Effect Shader Mode")]
        [SerializeField,Help("Use DepthRenderShader.shader (Hidden/NordaVan/Depth/DepthRenderShader)")] private Shader _shaderDepthImageEffect;
        
        [Space(12), Header("PostEffectV2 Mode")]
        [SerializeField,Help("A prefab containing a camera component and a configured PostProcessLayer")] private GameObject _prefabCameraPostEffectV2;

        [SerializeField,Help("Also add these layers to the depth render camera.")] private LayerMask _layerMaskCameraAdd;

        [SerializeField,Help("Remove these layers from the depth render camera.")] private LayerMask _layerMaskCameraSubtract;

        [SerializeField] private LayerMask _raycastLayerMask;

        [Space(12), Header("External Mode")]
        [SerializeField] private DepthCameraExternalInterface _depthCameraExternalInterface;

        /// <summary>
        /// Non-generic serializable subclass of Pair so that Unity can serialize the override
        /// array.
        /// </summary>
        [System.Serializable]
        public class PairEGraphicsDeviceTypeEDepthCameraMode : Pair<GraphicsHelper.EGraphicsDeviceType,EDepthCameraMode>
        {

        }
    }
}
