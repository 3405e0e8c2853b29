/*
 * Works out one alpha value a frame for a UI element from up to four optional fades: distance to
 * the camera, facing angle, nearness to the screen edge, and occlusion against the depth buffer.
 * Update starts at AlphaMax and takes the minimum of each enabled fade. It then writes through the
 * Alpha setter, which clamps the value to [AlphaMin, AlphaMax] and raises the delegate and the
 * serialized event only when the value changes. The camera comes from CameraManager, and Update
 * does nothing until one is set. Each fade measures from its own anchor override, else from
 * _transformAnchor, else from this transform.
 */
using UnityEngine;
using UnityEngine.Events;

using NordaVan.TCore.TUtilities.TTypes;
using NordaVan.TCore.TShader.TImageEffects.TDepth;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using static NordaVan.TCore.TUtilities.TTypes.DelegatesBasicTypes;

#region Namespace
namespace NordaVan.TCoreUI.TUI
{
    #region UIAlphaCalculator

    [AddComponentMenu("UI/NordaVan/UIAlphaCalculator")]
    public class UIAlphaCalculator : MonoBehaviour
    {
        #region Private Variables

        Camera _camera;

        /// <summary>
        /// Starts at float.MaxValue so the first clamped assignment, which is at most 1, always
        /// differs and fires the change notifications.
        /// </summary>
        float _fAlpha = float.MaxValue;
        float _fAlphaMin;
        float _fAlphaMax = 1;

        public Transform _transformAnchor;

        public bool _bUseDistanceFade;
        public Transform _transformDistanceFadeAnchorOverride;
        public AnimationCurve _animationCurveDistanceFade;

        public bool _bUseOrientationFade;
        public Transform _transformOrientationFadeAnchorOverride;
        public AnimationCurve _animationCurveOrientationFade;

        public bool _bUseOcclusion;
        public float _fOcclusionAlphaAdaptionSpeed = 1;
        public Transform _transformOcclusionAnchorOverride;
        float _fOcclusionAlpha = 1;

        public bool _bUseOffscreenFade;
        public float _fOffscreenFade = 0.1f;
        public Transform _transformOffscreenFadeAnchorOverride;

        #endregion

        #region Delegates

        /// <summary>
        /// Invoked with this component as the sender, before the serialized event.
        /// </summary>
        public DelegateFloatArgument _onAlphaChanged;

        #endregion

        #region Public Variables

        [SerializeField]
        FloatArgumentEvent _alphaChanged;

        public float Alpha
        {
            get { return _fAlpha; }
            set
            {
                // Clamps before comparing, so equal results return early and listeners only see
                // real changes; with AlphaMin 0.2, assigning 0.1 stores 0.2.
                value = Mathf.Clamp(value, AlphaMin, AlphaMax);
                if (value == Alpha)
                    return;

                _fAlpha = value;
                if (_onAlphaChanged != null)
                    _onAlphaChanged.Invoke(this, Alpha);
                if (_alphaChanged != null)
                    _alphaChanged.Invoke(_fAlpha);
            }
        }

        public float AlphaMin
        {
            get { return _fAlphaMin; }
            set
            {
                // Kept within [0, AlphaMax], and a current Alpha below the new minimum is raised
                // to it.
                value = Mathf.Clamp(value, 0, AlphaMax);
                if (value == AlphaMin)
                    return;

                _fAlphaMin = value;
                if (Alpha < AlphaMin)
                    Alpha = AlphaMin;
            }
        }

        public float AlphaMax
        {
            get { return _fAlphaMax; }
            set
            {
                // Kept within [AlphaMin, 1], so the minimum can never exceed the maximum.
                value = Mathf.Clamp(value, AlphaMin, 1);
                if (value == AlphaMax)
                    return;

                _fAlphaMax = value;
                if (Alpha > AlphaMax)
                    Alpha = AlphaMax;
            }
        }

        public FloatArgumentEvent AlphaChanged { get => _alphaChanged; }

        #endregion

        #region Delegated Properties

        Transform Anchor => _transformAnchor != null ? _transformAnchor : transform;

        Transform DistanceAnchor => _transformDistanceFadeAnchorOverride != null ? _transformDistanceFadeAnchorOverride : Anchor;
        Transform OrientationFadeAnchor => _transformOrientationFadeAnchorOverride != null ? _transformOrientationFadeAnchorOverride : Anchor;
        Transform OcclusionAnchor => _transformOcclusionAnchorOverride != null ? _transformOcclusionAnchorOverride : Anchor;
        Transform OffscreenAnchor => _transformOffscreenFadeAnchorOverride != null ? _transformOffscreenFadeAnchorOverride : Anchor;

        #endregion

        #region Methods

        #region Unity Callback Methods

        /// <summary>
        /// Without a CameraManager instance there is no subscription, _camera stays null and Update
        /// returns every frame; the direct call picks up a camera that was already active before
        /// subscribing.
        /// </summary>
        void Start () {
            if (CameraManager.InstanceQuery == null)
                return;
            CameraManager.Instance.MainCameraControllerChanged += HandleCameraChanged;
            HandleCameraChanged(CameraManager.CurrentCameraController);
		}

        /// <summary>
        /// Unsubscribes so the manager stops invoking this handler once the component is destroyed.
        /// </summary>
        void OnDestroy() {
            if (CameraManager.InstanceQuery != null)
                CameraManager.Instance.MainCameraControllerChanged -= HandleCameraChanged;
        }
		
		void Update () {
            if (_camera == null)
                return;

            float alpha = AlphaMax;
            if (_bUseDistanceFade)
                alpha = Mathf.Min(GetDistanceFade(), alpha);
            // Later fades are skipped once alpha is at or below AlphaMin, since the setter clamps
            // to it anyway; occlusion comes last, so its smoothed value only advances in frames
            // where it is reached.
            if (alpha > AlphaMin && _bUseOrientationFade)
                alpha = Mathf.Min(GetOrientationFade(), alpha);
            if (alpha > AlphaMin && _bUseOffscreenFade)
                alpha = Mathf.Min(GetOffscreenFade(), alpha);
            if (alpha > AlphaMin && _bUseOcclusion)
                alpha = Mathf.Min(GetOcclusionFade(), alpha);

            Alpha = alpha;
		}

        #endregion

        /// <summary>
        /// A null controller is ignored and the previous camera stays in use.
        /// </summary>
        void HandleCameraChanged(CameraController cc) {
            if (cc == null)
                return;
            _camera = cc.Camera;
        }

        float GetDistanceFade() {
            // The curve maps world distance between camera and anchor to alpha.
            return _animationCurveDistanceFade.Evaluate(Vector3.Distance(_camera.transform.position, DistanceAnchor.position));
        }

        float GetOrientationFade() {
            // The dot product is 1 when the anchor's front faces the camera head-on, 0 when
            // edge-on and -1 when it faces away; the curve maps that value to alpha.
            var dot = Vector3.Dot(-OrientationFadeAnchor.forward, _camera.transform.forward);
            return _animationCurveOrientationFade.Evaluate(dot);
        }

        float GetOcclusionFade() {
            var t = OcclusionAnchor;

            // Projects the anchor to a pixel and takes the world point DepthCamera returns for it;
            // if that point is nearer the camera than the anchor, something is in front of it.
            Vector3 positionScrenPoint = _camera.WorldToScreenPoint(t.position);
            Vector3 positionWorld = DepthCamera.GetDepthWorldPointStatic(_camera, positionScrenPoint);

            var sqrDistWorld = (t.position - _camera.transform.position).sqrMagnitude;
            var sqrDistbuffer = (positionWorld - _camera.transform.position).sqrMagnitude;
            // Squared distances keep the comparison without square roots; alpha moves toward 0
            // while hidden and toward 1 otherwise, at speed per second, so speed 1 at 0.02 s per
            // frame changes it by 0.02.
            _fOcclusionAlpha = Mathf.Clamp(_fOcclusionAlpha + (sqrDistbuffer < sqrDistWorld ? -_fOcclusionAlphaAdaptionSpeed : _fOcclusionAlphaAdaptionSpeed) * Time.deltaTime, 0, 1);
            return _fOcclusionAlpha;
        }

        float GetOffscreenFade() {
            var t = OffscreenAnchor;
            // Viewport coordinates run 0 to 1 across the screen, and fadeFac turns the edge band
            // width into a ramp.
            var screenPoint = _camera.WorldToViewportPoint(t.position);
            var fadeFac = 1f / _fOffscreenFade;
            // Uses the smallest distance to any edge, scaled and capped at 1: with _fOffscreenFade
            // 0.1, x = 0.05 gives 0.5 and the centre gives 1; off-screen values go negative and
            // are clamped to AlphaMin by the setter.
            return Mathf.Min(Mathf.Min(Mathf.Min(Mathf.Min(1, screenPoint.x * fadeFac), (1 - screenPoint.x) * fadeFac), screenPoint.y * fadeFac), (1 - screenPoint.y) * fadeFac);
        }

        #endregion
    }

    #endregion
}
#endregion
