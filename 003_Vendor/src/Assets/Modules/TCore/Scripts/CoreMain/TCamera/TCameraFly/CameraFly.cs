/*
 * A free-flying camera controller that keeps two sets of view values: the actual azimuth,
 * elevation and position, and "input" targets for them. Pointer, wheel and axis handlers
 * registered in RegisterInput only change the targets and a touch drag offset. Each frame, Update
 * runs pending value interpolations, eases the actual values toward the targets through the
 * smoothing object, and writes them to the transform. An optional orbit preset supplies starting
 * values, clamps azimuth, limits elevation during drags, keeps positions inside its collider and
 * can turn panning off, but it is ignored while any value interpolation is running. The view can
 * also be saved to a camera state and restored from one, with optional interpolation toward the
 * restored values.
 */
using UnityEngine;

using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TShader.TImageEffects.TDepth;
using NordaVan.TCore.TInput;
using NordaVan.TCore.TCamera.TCameraOrbit;
using NordaVan.TCore.TUI;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes;
using NordaVan.TCore.TUtilities.TInterpolation;

namespace NordaVan.TCore.TCamera.TCameraFly
{
    [RequireComponent(typeof(UnityEngine.Camera))]
    public class CameraFly : CameraController
    {
        /// <summary>
        /// Applied once in InitializeOverride when set. When it is null, the starting view is read
        /// from the scene transform instead.
        /// </summary>
        public CameraOrbitPreset _cameraOrbitPresetInit;
        private CameraOrbitPreset _cameraOrbitPreset;
        /// <summary>
        /// Reads null while ValueInterpolationCount &gt; 0, so interpolations started by SetTarget,
        /// SetDestination or SetLookAt run without azimuth clamping, collider projection or pan
        /// limits. SetOrbitPreset, GetOrbitPreset, GetCameraState and the end of SetCameraState
        /// read the field directly and still see the preset.
        /// </summary>
        private CameraOrbitPreset CameraOrbitPreset
        {
            get
            {
                if (ValueInterpolationCount > 0) return null;
                return _cameraOrbitPreset;
            }
        }

        /// <summary>
        /// Shared scale for the three keyboard/axis handlers. Each of them also multiplies by the
        /// profile's PanXModify.
        /// </summary>
        [SerializeField]
        private float _fSensitivityAxisHorizontalVertical = 1f;
        [Help("Mouse key ID to rotate the camera", HelpAttribute.EHelpAttributeColor.LightGreen)]
        public EPointerID _epidMouseRotate = EPointerID.PointerID0;
        [Help("Mouse key ID to pan the camera", HelpAttribute.EHelpAttributeColor.LightGreen)]
        public EPointerID _epidMousePan = EPointerID.PointerID1;

        // Camera move smoothing
        public CameraSmoothing _cameraSmoothingCurrent;

        // Rotation
        private float _fRotateAzimutInput;
        /// <summary>
        /// Target elevation that _fElevation is eased toward in ManualManipulation. Drags and
        /// ElevationInput write it; the Elevation setter overwrites it too.
        /// </summary>
        private float _fRotateElevationInput;
        /// <summary>
        /// SmoothDamp velocity state carried from frame to frame by ManualManipulation. It is not
        /// reset when the targets jump.
        /// </summary>
        private float _fRotateAzimutVelocity;
        private float _fRotateElevationVelocity;
        /// <summary>
        /// Actual angles written to the transform in Update. Only the smoothing and the
        /// Elevation/Azimut setters change them.
        /// </summary>
        private float _fElevation;
        private float _fAzimut;
        /// <summary>
        /// Raised only from the input setters, and only when the stored value actually changes.
        /// </summary>
        public event DelegatesBasicTypes.DelegateFloatArgument _onAzimutInputChanged;
        public event DelegatesBasicTypes.DelegateFloatArgument _onElevationInputChanged;
        public event DelegatesBasicTypes.DelegateVector3Argument _onPositionInputChanged;
        /// <summary>
        /// Actual camera position, eased toward PositionInput (which includes the drag offset) and
        /// copied to transform.position every frame.
        /// </summary>
        private Vector3 _v3Position;
        private Vector3 _v3PositionVelocity = new Vector3(0f, 0f, 0f);
        /// <summary>
        /// Depth sampled from the depth buffer at pointer-down. It sets the world scale of mouse
        /// panning and the clip-space depth of the pinch rectangles.
        /// </summary>
        private float _fDepth;

        private float _fDepthSensitivity;
        /// <summary>
        /// Based on the transform written by the last Update. The setter only flips when the
        /// requested value differs from the current one.
        /// </summary>
        public bool UpsideDown
        {
            get { return transform.up.y < 0f; }
            set { if (UpsideDown != value) { FlipUpsideDown(); } }
        }

        /// <summary>
        /// Position is projected onto the preset collider first. The same value is then stored as
        /// the input target, so the smoothing step does not pull the camera back toward an old
        /// target.
        /// </summary>
        public override Vector3 Position
        {
            get
            {
                return _v3Position;
            }
            set
            {
                _v3Position = ClosestPointOnCollider(value);
                PositionInput = Position;
                OnPositionChanged(Position);
            }
        }
        /// <summary>
        /// The target is always one unit ahead along the current forward, which matches the
        /// constant Distance of 1. Setting it turns the transform right away, then reads the
        /// resulting angles back through the Elevation/Azimut setters so the angles and their input
        /// targets agree. Position is left unchanged.
        /// </summary>
        public override Vector3 Target
        {
            get
            {
                return Position + transform.forward;
            }
            set
            {
                transform.LookAt(value);
                Vector3 euler = transform.eulerAngles;
                Elevation = MathHelper.ModAngle(euler.x);
                Azimut = MathHelper.ModAngle(euler.y);
                OnTargetChanged(Target);
            }
        }
        /// <summary>
        /// Same point as Target. The only difference is that setting it also raises the
        /// destination-changed notification.
        /// </summary>
        public override Vector3 Destination
        {
            get
            {
                return Target;
            }
            set
            {
                Target = value;
                OnDestinationChanged(Destination);
            }
        }
        /// <summary>
        /// Plain alias for Target, with no destination notification.
        /// </summary>
        public override Vector3 LookAt
        {
            get
            {
                return Target;
            }
            set
            {
                Target = value;
            }
        }
        /// <summary>
        /// Packed as x = elevation, y = azimuth, the order used by Quaternion.Euler in Update.
        /// </summary>
        public override Vector2 ViewAngles
        {
            get
            {
                return new Vector2(Elevation, Azimut);
            }
            set
            {
                Elevation = value.x;
                Azimut = value.y;
            }
        }
        /// <summary>
        /// Writes the actual value and the input target together, so the change is instant with no
        /// smoothing. No clamp is applied here; elevation limits are only applied during drags.
        /// </summary>
        public override float Elevation
        {
            get
            {
                return _fElevation;
            }
            set
            {
                _fElevation = value;
                ElevationInput = Elevation;
                OnElevationChanged(Elevation);
            }
        }
        /// <summary>
        /// Clamped by the preset when one is active. The clamped result becomes both the actual
        /// value and the target.
        /// </summary>
        public override float Azimut
        {
            get
            {
                return _fAzimut;
            }
            set
            {
                _fAzimut = CameraOrbitPreset != null ? CameraOrbitPreset.RotateAzimutClamped(value) : value;
                AzimutInput = _fAzimut;
                OnAzimutChanged(Azimut);
            }
        }
        /// <summary>
        /// Fixed at 1 with a setter that does nothing, so restoring Distance in SetCameraState has
        /// no effect.
        /// </summary>
        public override float Distance
        {
            get
            {
                return 1f;
            }
            set { }
        }

        // Position
        private Vector3 _v3PositionInput = Vector3.zero;
        /// <summary>
        /// The getter adds the touch-pan offset, so smoothing aims at stored input plus offset. The
        /// setter compares and stores only the raw part, while the event reports the combined
        /// value.
        /// </summary>
        public Vector3 PositionInput
        {
            get { return _v3PositionInput + _v3DragOffset; }
            set {
                if(value == _v3PositionInput)
                    return;
                _v3PositionInput = value;
                _onPositionInputChanged?.Invoke(this, PositionInput);
            }
        }

        // Rotation
        public float ElevationInput
        {
            // The equality check stops events from repeating when a drag leaves the value
            // unchanged.
            get { return _fRotateElevationInput; }
            set
            {
                if (value == ElevationInput)
                    return;
                _fRotateElevationInput = value;
                _onElevationInputChanged?.Invoke(this, ElevationInput);
            }
        }
        public float AzimutInput
        {
            // Applies the same preset clamp as Azimut before the equality check. A drag past the
            // limit then sticks at the limit and raises no event.
            get { return _fRotateAzimutInput; }
            set
            {
                value = CameraOrbitPreset != null ? CameraOrbitPreset.RotateAzimutClamped(value) : value;
                if(value == AzimutInput)
                    return;
                _fRotateAzimutInput = value;
                _onAzimutInputChanged?.Invoke(this, AzimutInput);
            }
        }

        /// <summary>
        /// A preset, when given, sets the view with no interpolation argument. Otherwise the
        /// current transform and projection are adopted.
        /// </summary>
        protected override void InitializeOverride()
        {
            base.InitializeOverride();
            if(_cameraOrbitPresetInit != null)
                SetOrbitPreset(_cameraOrbitPresetInit);
            else
                InitializeStateFromScene();
            UpdateInitialState();
        }

        /// <summary>
        /// The target is built from the transform's own forward, so the yaw and pitch are kept. Any
        /// roll is lost, because Update rebuilds the rotation with zero roll.
        /// </summary>
        private void InitializeStateFromScene()
        {
            var pos = transform.position;
            var tar = pos + transform.forward;
            Target = tar;
            Position = pos;
            FieldOfView = CameraHelper.GetFieldOfViewFromProjectionMatrix(Camera);
        }

        /// <summary>
        /// Interpolations run first so the values they set this frame become the smoothing targets.
        /// Only after smoothing is the transform written, always with zero roll.
        /// </summary>
        protected void Update()
        {
            ApplyValueInterpolations();

            ManualManipulation();

            transform.rotation = Quaternion.Euler(Elevation, Azimut, 0f);
            transform.position = Position;
        }

        /// <summary>
        /// The azimuth is wrapped after damping because SmoothDampAngle can leave it outside the
        /// ModAngle range. The position aims at PositionInput, so a live touch-pan offset is
        /// followed smoothly.
        /// </summary>
        protected void ManualManipulation()
        {
            _fAzimut = _cameraSmoothingCurrent.SmoothDampAngle(_fAzimut, AzimutInput, ref _fRotateAzimutVelocity);
            _fElevation = _cameraSmoothingCurrent.SmoothDampAngleDefault(_fElevation, ElevationInput, ref _fRotateElevationVelocity);
            _fAzimut = MathHelper.ModAngle(_fAzimut);
            _v3Position = _cameraSmoothingCurrent.SmoothDampTarget(_v3Position, PositionInput, ref _v3PositionVelocity);
        }

        /// <summary>
        /// Passing null only clears the preset and leaves the view as it is. For each property, the
        /// helper is asked to queue an interpolation; when it declines, the value is assigned
        /// directly. Near and far are touched only when the preset's SetNear/SetFar flags are set.
        /// The Azimut setter called here clamps with the new preset unless interpolations are
        /// running.
        /// </summary>
        public void SetOrbitPreset(CameraOrbitPreset orbitPresetNew, NullInterpolation interpolation = null)
        {
            _cameraOrbitPreset = orbitPresetNew;
            if (_cameraOrbitPreset == null)
                return;
            if(!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "Azimut", typeof(float), Azimut, _cameraOrbitPreset.RotateAzimut, InterpolationInterpolator.InterpolationValueType.Angle))
                Azimut = _cameraOrbitPreset.RotateAzimut;
            if(!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "Elevation", typeof(float), Elevation, _cameraOrbitPreset.RotateElevation, InterpolationInterpolator.InterpolationValueType.Angle))
                Elevation = _cameraOrbitPreset.RotateElevation;
            if(!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "Position", typeof(Vector3), Position, _cameraOrbitPreset.Position, InterpolationInterpolator.InterpolationValueType.Default))
                Position = _cameraOrbitPreset.Position;
            if(!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "FieldOfView", typeof(float), FieldOfView, _cameraOrbitPreset.FOV, InterpolationInterpolator.InterpolationValueType.Default))
                FieldOfView = _cameraOrbitPreset.FOV;
            if(_cameraOrbitPreset.SetNear && !CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, Camera, "nearClipPlane", typeof(float), Camera.nearClipPlane, _cameraOrbitPreset.Near, InterpolationInterpolator.InterpolationValueType.Default))
                Camera.nearClipPlane = _cameraOrbitPreset.Near;
            if(_cameraOrbitPreset.SetFar && !CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, Camera, "farClipPlane", typeof(float), Camera.farClipPlane, _cameraOrbitPreset.Far, InterpolationInterpolator.InterpolationValueType.Default))
                Camera.farClipPlane = _cameraOrbitPreset.Far;
            if(!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "PerspectiveOffset", typeof(Vector2), PerspectiveOffset, _cameraOrbitPreset.PerspectiveOffset, InterpolationInterpolator.InterpolationValueType.Default))
                PerspectiveOffset = _cameraOrbitPreset.PerspectiveOffset;
        }
        /// <summary>
        /// Returns the stored preset even while interpolations make CameraOrbitPreset read null.
        /// </summary>
        public CameraOrbitPreset GetOrbitPreset()
        {
            return _cameraOrbitPreset;
        }

        // State
        public override CameraState GetCameraState(bool fromTransition)
        {
            // The preset is saved by GameObject name, or the string "null" when there is none.
            // SetCameraState resolves it again with GameObject.Find, so restoring needs an active
            // object with that name. Angles are wrapped before saving.
            return new CameraStateCameraOrbit(base.GetCameraState(fromTransition))
            {
                // Contain axis angle, position targets, and distance
                _sGoOrbitPreset = _cameraOrbitPreset == null ? "null" : _cameraOrbitPreset.name,
                _v3PositionCamera = Position,
                _v3PositionTarget = Target,
                _fDistance = Distance,
                _fRotationAzimut = MathHelper.ModAngle(Azimut),
                _fRotationElevation = MathHelper.ModAngle(Elevation)
            };
        }
        /// <summary>
        /// The pre-call view is captured first so that, after base and the preset have assigned
        /// their values, the view can be put back. The final interpolations then start from what
        /// was on screen. If the state is not an orbit state, only the base part is applied.
        /// </summary>
        public override void SetCameraState(CameraState cs, NullInterpolation interpolation = null)
        {
            CancelTransition(true);
            var azimutOld = Azimut;
            var elevationOld = Elevation;
            var distanceOld = Distance;
            var targetOld = Target;
            var fovOld = FieldOfView;
            var nearOld = Camera.nearClipPlane;
            var farOld = Camera.farClipPlane;
            var perspOld = PerspectiveOffset;

            base.SetCameraState(cs, interpolation);

            var ccameraorbitstate = cs as CameraStateCameraOrbit;
            if(ccameraorbitstate == null)
                return;
            // If no object or preset component is found, _cameraOrbitPreset keeps its previous
            // value.
            var preset = GameObject.Find(ccameraorbitstate._sGoOrbitPreset);
            if(preset != null)
            {
                var orbitpreset = preset.GetComponent<CameraOrbitPreset>();
                if(orbitpreset != null)
                {
                    // When the preset controls a clip plane, the old value is kept so
                    // SetOrbitPreset can interpolate from it. Otherwise the state's value is used
                    // directly.
                    Camera.nearClipPlane = orbitpreset.SetNear ? nearOld : cs.nearClipPlane;
                    Camera.farClipPlane = orbitpreset.SetFar ? farOld : cs.farClipPlane;
                    FieldOfView = fovOld;
                    PerspectiveOffset = perspOld;

                    SetOrbitPreset(orbitpreset, interpolation); // init, changes props set later
                }
            }

            // Puts back the values captured before base and SetOrbitPreset changed them.
            Azimut = azimutOld;
            Elevation = elevationOld;
            Distance = distanceOld;
            Target = targetOld;

            FieldOfView = fovOld;
            PerspectiveOffset = perspOld;

            // Same queue-or-assign pattern as SetOrbitPreset, now aiming at the saved state's
            // values.
            if(!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "Azimut", typeof(float), Azimut, ccameraorbitstate._fRotationAzimut, InterpolationInterpolator.InterpolationValueType.Angle))
                Azimut = ccameraorbitstate._fRotationAzimut;
            if(!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "Elevation", typeof(float), Elevation, ccameraorbitstate._fRotationElevation, InterpolationInterpolator.InterpolationValueType.Angle))
                Elevation = ccameraorbitstate._fRotationElevation;
            if(!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "Position", typeof(Vector3), Position, ccameraorbitstate._v3PositionCamera, InterpolationInterpolator.InterpolationValueType.Default))
                Position = ccameraorbitstate._v3PositionCamera;
            if(!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "FieldOfView", typeof(float), FieldOfView, ccameraorbitstate.fieldOfView, InterpolationInterpolator.InterpolationValueType.Default))
                FieldOfView = ccameraorbitstate.fieldOfView;
            if(!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "PerspectiveOffset", typeof(Vector2), PerspectiveOffset, ccameraorbitstate._v2PerspectiveOffset, InterpolationInterpolator.InterpolationValueType.Default))
                PerspectiveOffset = ccameraorbitstate._v2PerspectiveOffset;

            // Copies the saved projection mode into the current preset. This uses the field, so it
            // also happens during interpolation.
            if(_cameraOrbitPreset != null)
                _cameraOrbitPreset._bIsOrtho = ccameraorbitstate.orthographic;
        }

        /// <summary>
        /// The value is projected onto the preset collider first. If the interpolation is missing,
        /// invalid or rejects the value, it is applied at once. Otherwise it is queued, which makes
        /// CameraOrbitPreset read null until it finishes.
        /// </summary>
        public override void SetTarget(Vector3 value, ValueInterpolation interpolation)
        {
            value = ClosestPointOnCollider(value);
            if(interpolation == null || !interpolation.IsValid || !interpolation.SetTargetValue(value))
            {
                Target = value;
                return;
            }

            AddValueInterpolation(interpolation);
        }
        /// <summary>
        /// Same flow as SetTarget, ending in Destination.
        /// </summary>
        public override void SetDestination(Vector3 value, ValueInterpolation interpolation)
        {
            value = ClosestPointOnCollider(value);
            if(interpolation == null || !interpolation.IsValid || !interpolation.SetTargetValue(value))
            {
                Destination = value;
                return;
            }

            AddValueInterpolation(interpolation);
        }
        /// <summary>
        /// Same flow as SetTarget, ending in LookAt.
        /// </summary>
        public override void SetLookAt(Vector3 value, ValueInterpolation interpolation)
        {
            value = ClosestPointOnCollider(value);
            if(interpolation == null || !interpolation.IsValid || !interpolation.SetTargetValue(value))
            {
                LookAt = value;
                return;
            }

            AddValueInterpolation(interpolation);
        }

        /// <summary>
        /// Touch positions captured when a two-finger press starts. They are cleared when that
        /// press ends.
        /// </summary>
        private Vector2?  _v2Touch1;
        private Vector2?  _v2Touch2;
        /// <summary>
        /// When a finger lifts while two touches are counted, the pan offset is folded into the
        /// stored input. That input is projected onto the collider and the offset is zeroed, so the
        /// camera does not jump back. Releasing pointer 0 ends dragging.
        /// </summary>
        public void HandlePointerUp(object source, PointerUpEventArgs e)
        {
            if(e.Source == EPointerSource.PointerSourceTouch && Input.touchCount == 2)
            {
                if(_bEnableDrag)
                {
                    OnUserInput();
                    // The getter already includes _v3DragOffset, so this stores raw input plus
                    // offset as the new raw input before the offset is cleared below.
                    PositionInput = ClosestPointOnCollider(PositionInput);
                    _v2Touch1 = null;
                    _v2Touch2 = null;
                    _v3DragOffset = Vector3.zero;
                }
            }

            if(e.IDs == EPointerID.PointerID0)
                _bEnableDrag = false;
        }

        /// <summary>
        /// Decided at the start of each press: true only when the pointer is not over blocking UI.
        /// Every drag handler and the two-finger pointer-up step check it.
        /// </summary>
        private bool _bEnableDrag = false;
        /// <summary>
        /// At the start of a pan (pan mouse button or two fingers), the depth under the pointer is
        /// sampled and the current camera's matrices are saved. Later drag events work relative to
        /// this snapshot.
        /// </summary>
        public void HandlePointerDown(object source, PointerDownEventArgs e)
        {
            if(InputHelper.IsPointerDownStart(e.IDs, e.Source))
                _bEnableDrag = !SingletonCSharp<UIRaycaster>.Instance.PointerOverBlockable(e.PositionPointer);

            if(e.Source == EPointerSource.PointerSourceMouse && InputHelper.PointerIDsContainID(e.IDActive, _epidMousePan) || e.Source == EPointerSource.PointerSourceTouch && Input.touchCount == 2)
            {
                if(_bEnableDrag)
                {
                    OnUserInput();
                    if(e.Source == EPointerSource.PointerSourceTouch)
                    {
                        _v2Touch1 = Input.GetTouch(0).position;
                        _v2Touch2 = Input.GetTouch(1).position;
                        if(_v2Touch1 != null && _v2Touch2 != null)
                        {
                            // The pinch rectangle is the bounding box of the two touches, at least
                            // 32 px per side and centred. For example, touches (100,200) and
                            // (110,300) give a 10x100 box. It is widened to 32 wide around x =
                            // 105, spanning x 89 to 121, and depth is sampled at (105,250).
                            Vector2 min = Vector2.Min(_v2Touch1.Value, _v2Touch2.Value);
                            Vector2 max = Vector2.Max(_v2Touch1.Value, _v2Touch2.Value);
                            _fDepth = DepthCamera.GetDepthStatic(Camera, (min + max) * 0.5f);
                            _rectPinchZoom = new Rect(min, max - min);
                            float width = Mathf.Clamp(_rectPinchZoom.width, 32f, Mathf.Infinity);
                            float height = Mathf.Clamp(_rectPinchZoom.height, 32f, Mathf.Infinity);
                            _rectPinchZoom = new Rect(_rectPinchZoom.center - new Vector2(width, height) * 0.5f, 
                                new Vector2(width, height));
                        }
                    }
                    else
                    {
                        _fDepth = DepthCamera.GetDepthStatic(Camera, e.PositionPointer);
                    }
                    // Uses CameraManager.CurrentCamera rather than this component's Camera for the
                    // snapshot.
                    UnityEngine.Camera currentCamera = CameraManager.CurrentCamera;
                    // Save camera info at the start for drag movement
                    _m44DragStartWorldToCamera = currentCamera.worldToCameraMatrix;
                    _m44DragStartWorldToClip = currentCamera.projectionMatrix * currentCamera.worldToCameraMatrix;
                    _m44DragStartClipToWorld = _m44DragStartWorldToClip.inverse;
                    _v3DragStartCameraPosition = currentCamera.transform.position;
                }
            }
        }
        /// <summary>
        /// Drag-start snapshots, so the world reference for the pinch stays fixed while the camera
        /// moves during the drag.
        /// </summary>
        private Vector3 _v3DragStartCameraPosition;
        private Matrix4x4 _m44DragStartWorldToClip;
        private Matrix4x4 _m44DragStartClipToWorld;
        private Matrix4x4 _m44DragStartWorldToCamera;

        // Drag offset
        private Vector3 _v3DragOffset = Vector3.zero;

        // Drag touch zoom
        private Rect _rectPinchZoom;
        /// <summary>
        /// Start pinch rectangle rescaled to the current spread and centred on the current touch
        /// midpoint.
        /// </summary>
        private Rect _rectPinchZoomDrag;
        /// <summary>
        /// The sensitivity profile follows the event source, and drags are dropped when no profile
        /// exists. One-finger or rotate-button drags turn the camera. Two-or-more-finger or
        /// pan-button drags pan it. With the mouse, both blocks run if both buttons are held.
        /// </summary>
        public void HandlePointerDrag(object source, PointerDragEventArgs e)
        {
            if(!_bEnableDrag) return;

            SetInputSensitivityProfile(e.Source);
            CameraInputSensitivity cis = InputSensitivityProfile; if(cis == null) return;
            if(e.Source == EPointerSource.PointerSourceMouse && InputHelper.PointerIDsContainID(e.IDs, _epidMouseRotate)
                || e.Source == EPointerSource.PointerSourceTouch && Input.touchCount == 1)
            {
                if(_bEnableDrag)
                {
                    OnUserInput();
                    // The azimuth step is the screen-relative x delta times RotateXResult. It is
                    // reversed when upside down so the drag direction still matches the screen.
                    Vector2 delta = InputHelper.PixelToScreenSizeRelative(e.Delta);
                    float azimut = delta.x * cis.RotateXResult;
                    if(UpsideDown)
                        azimut *= -1f;
                    float azimutInput = MathHelper.ModAngle(AzimutInput + azimut);
                    // Both angles are moved into 0..360. The difference is then measured along the
                    // drag direction, and a value below -180 is wrapped. For example, current 350
                    // and new input 5 moving positive give 5 - 350 = -345, then +360 = 15.
                    float azimutInputPositive = azimutInput < 0f ? azimutInput + 360f : azimutInput;
                    float azimutCurrentPositive = _fAzimut < 0f ? _fAzimut + 360f : _fAzimut;
                    float azimutDiff = azimut < 0f ? azimutCurrentPositive - azimutInputPositive : azimutInputPositive - azimutCurrentPositive;
                    if(azimutDiff < -180f)
                        azimutDiff += 360f;
                    else
                        azimutDiff = Mathf.Abs(azimutDiff);
                    // A step is only accepted while the target stays within 90 degrees of the
                    // smoothed azimuth. For example, current 0 and new input 95 moving positive
                    // give 95, so the step is dropped until smoothing catches up.
                    if(azimutDiff < 90f)
                        AzimutInput = azimutInput;
                    // Dragging up lowers the elevation target. The preset clamp is only applied
                    // when it enables elevation clamping.
                    ElevationInput -= delta.y * cis.RotateYResult;
                    if(CameraOrbitPreset != null && CameraOrbitPreset.RotateElevationClamp)
                        ElevationInput = MathHelper.ClampAngle(ElevationInput, CameraOrbitPreset.RotateElevationMin, CameraOrbitPreset.RotateElevationMax);
                }
            }

            if(e.Source == EPointerSource.PointerSourceMouse && InputHelper.PointerIDsContainID(e.IDs, _epidMousePan) 
                || e.Source == EPointerSource.PointerSourceTouch && Input.touchCount >= 2)
            {
                if(_bEnableDrag)
                {
                    OnUserInput();
                    if(e.Source == EPointerSource.PointerSourceTouch)
                    {
                        Vector2 v2Touch1 = Input.GetTouch(0).position;
                        Vector2 v2Touch2 = Input.GetTouch(1).position;
                        //
                        // Camera zoom using touches
                        //
                        Vector2 min = Vector2.Min(v2Touch1, v2Touch2);
                        Vector2 max = Vector2.Max(v2Touch1, v2Touch2);
                        // The start rectangle is scaled by the ratio of the current box's
                        // width+height to the start's width+height, keeping the start rectangle's
                        // shape. For example, start 32x100 (sum 132) and current 50x214 (sum 264)
                        // give a ratio of 2 and a size of 64x200.
                        Rect curRect = new Rect(min, max - min);
                        // Change rect's scale based on the length of the diagonal of the previous and new rects, and keep rect size
                        Vector2 vRectSize = (curRect.width + curRect.height) / (_rectPinchZoom.width + _rectPinchZoom.height) * _rectPinchZoom.size;
                        Rect curRectNew = new Rect(curRect.center - vRectSize * 0.5f, vRectSize);
                        float width = Mathf.Clamp(curRectNew.width, 32f, Mathf.Infinity);
                        float height = Mathf.Clamp(curRectNew.height, 32f, Mathf.Infinity);
                        curRectNew = new Rect(curRectNew.center - new Vector2(width, height) * 0.5f, 
                            new Vector2(width, height));
                        _rectPinchZoomDrag = curRectNew;
                        //
                        // Touch zoom end
                        //
                        // Convert rect of the current camera into a clip space
                        Vector3 min3 = CameraHelper.ScreenToClipSpace(_rectPinchZoom.min, _fDepth, Camera);
                        Vector3 max3 = CameraHelper.ScreenToClipSpace(_rectPinchZoom.max, _fDepth, Camera);
                        // Then convert that clip space into a world space, using the initial drag transform matrix
                        Vector3 v3WorldMin = _m44DragStartClipToWorld.MultiplyPoint(min3);
                        Vector3 v3WorldMax = _m44DragStartClipToWorld.MultiplyPoint(max3);
                        // Do the same, but for the new zoom rect imposed by the current drag event
                        Vector3 v3CSMinDrag = CameraHelper.ScreenToClipSpace(_rectPinchZoomDrag.min, _fDepth, Camera);
                        Vector3 v3CSMaxDrag = CameraHelper.ScreenToClipSpace(_rectPinchZoomDrag.max, _fDepth, Camera);
                        // Construct view rectangle planes, using the current rect as reference. 
                        // Obtain plane D coefficient right off the bat.
                        Vector4 planeTop = CameraHelper.GetOffsetClipPlane(CameraHelper.EClipPlane.Top, v3CSMaxDrag.y);
                        Vector4 planeLeft = CameraHelper.GetOffsetClipPlane(CameraHelper.EClipPlane.Left, v3CSMinDrag.x);
                        Vector4 planeRight = CameraHelper.GetOffsetClipPlane(CameraHelper.EClipPlane.Right, -v3CSMaxDrag.x);
                        Vector4 planeBottom = CameraHelper.GetOffsetClipPlane(CameraHelper.EClipPlane.Bottom, -v3CSMinDrag.y);
                        // Convert these planes into world space, using the current camera's view and projection, 
                        // and the transform matrice at the start of the drag. Transpose the plane's matrice is 
                        // required.
                        planeTop = _m44DragStartWorldToClip.transpose * planeTop;
                        planeLeft = _m44DragStartWorldToClip.transpose * planeLeft;
                        planeRight = _m44DragStartWorldToClip.transpose * planeRight;
                        planeBottom = _m44DragStartWorldToClip.transpose * planeBottom;
                        // Find a unique intersection "plane touch position" between the forward vector of the original camera, 
                        // and the new planes positioned in world space. 
                        // This gets complicated. The three world space points are found by first...
                        // obtaining the plane D coefficient f_D of
                        //      f(x, y, z) = Ax + By + Cz + D = 0,
                        //                            D        D  
                        //      f(z) = Cz + D = 0 <=> z = - --- = ---,
                        //                            C       -C 
                        // where z = 0, (0, 0, -f_D / f_C) -> [actual]
                        // Then, using the old plane's (with the original position) D coefficient for the new plane's plane equation, 
                        // and perform three intersection tests against the three used planes. Since these planes were positioned in 
                        // screen space, we obtain 3 points that are a direct conversion from old world space to the new one. 
                        // We MUST do this for every plane, since there generally won't be a single point of intersection for our ray.
                        planeTop = CameraHelper.MakePlaneTouchAffine(planeTop, v3WorldMax);
                        planeLeft = CameraHelper.MakePlaneTouchAffine(planeLeft, v3WorldMin);
                        planeRight = CameraHelper.MakePlaneTouchAffine(planeRight, v3WorldMax);
                        planeBottom = CameraHelper.MakePlaneTouchAffine(planeBottom, v3WorldMin);
                        // Finally, calcualte the position of the point that is the intersection of all 3 planes.
                        Vector3 v3PlaneTouchPos = CameraHelper.IntersectionPoint(planeTop, planeLeft, planeBottom);
                        // Bring this point into the local coordinates of the old camera, and obtain the distance of the forward vector
                        // from the camera origin to the point of intersection with the plane. This will be our axis alignment. 
                        // We subtract this from our drag delta when calculating our offset.
                        Vector3 v3TouchDeltaPosToLocal = _m44DragStartWorldToCamera.MultiplyPoint(v3PlaneTouchPos);
                        // Zoom is expressed as a move along -forward by the local depth of the
                        // intersection point, replacing any earlier offset from this drag.
                        _v3DragOffset = -transform.forward * v3TouchDeltaPosToLocal.z;
                        // We now have a plane which we should use to apply our screen drag operation on, since by augmenting the scale of 
                        // our originally tested rect (to deal with camera rotation etc.), we obtain the new orientations of that rect 
                        // after transforming the mouse/touch drag delta using the rotation of the old camera origin. Ensure we null the z value.
                        v3TouchDeltaPosToLocal.z = 0f;
                        //
                        // Get pan drag delta
                        //
                        bool bInvalidPan = (cis.PanXResult == 0f) 
                            || (CameraOrbitPreset != null && !CameraOrbitPreset._bPanEnable);
                        // Result is a world offset
                        _v3DragOffset += bInvalidPan ? 
                            Vector3.zero 
                            : (-_v3DragStartCameraPosition + _m44DragStartWorldToCamera.inverse.MultiplyPoint(v3TouchDeltaPosToLocal));
                        // The touch offset is not projected onto the collider here. It reaches the
                        // camera through the PositionInput getter and is only projected when the
                        // pinch ends in HandlePointerUp.
                        return;
                    }

                    // Mouse panning runs only when the profile allows it (PanXResult > 0) and the
                    // preset, if any, has panning enabled.
                    if(cis.PanXResult > 0f)
                    {
                        if(CameraOrbitPreset == null 
                            || (CameraOrbitPreset != null && CameraOrbitPreset._bPanEnable))
                        {
                            Vector2 delta = e.Delta;
                            Vector3 n = transform.up;
                            // Converts the pixel delta into world units at the sampled depth. The
                            // visible height there is 2 * depth * tan(fov/2), and width is that
                            // times the aspect. For example, fov 60, depth 10, 1000 px high and a
                            // 100 px y delta give about 1.155 units.
                            float fWorldPixelDeltaX = 2f * (delta.x / Camera.pixelWidth) * _fDepth * Mathf.Tan(CameraHelper.GetFieldOfViewFromProjectionMatrix(Camera) * 0.5f * Mathf.Deg2Rad) * Camera.aspect;
                            float fWorldPixelDeltaY = 2f * (delta.y / Camera.pixelHeight) * _fDepth * Mathf.Tan(CameraHelper.GetFieldOfViewFromProjectionMatrix(Camera) * 0.5f * Mathf.Deg2Rad);
                            // Moves the target along the camera's up and right axes, then keeps it
                            // inside the preset collider.
                            Vector3 v3Offset = PositionInput + (n * fWorldPixelDeltaY + transform.right * fWorldPixelDeltaX);
                            PositionInput = ClosestPointOnCollider(v3Offset);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scrolling is ignored while the mouse is over blocking UI, but _bEnableDrag is not
        /// checked. A positive wheel value gives a negative step, which moves backwards when
        /// ZoomResult is positive.
        /// </summary>
        private void HandleWheel(object sender, AxisEventArgs e)
        {
            SetInputSensitivityProfile(EPointerSource.PointerSourceMouse); // wheel is mouse
            CameraInputSensitivity cis = InputSensitivityProfile; if(cis == null) return;
            if(!SingletonCSharp<UIRaycaster>.Instance.PointerOverBlockable(InputHelper.GetPointerPosition(EPointerSource.PointerSourceMouse)))
            {
                float sign = e.FValue > 0f ? -1f : 1f;
                ZoomCamera(sign * cis.ZoomResult);
            }
        }
        /// <summary>
        /// Moves the target along the camera's right axis. The result is not projected onto the
        /// collider, and OnUserInput is not called.
        /// </summary>
        private void HandleHorizontalAxis(object sender, AxisEventArgs e)
        {
            CameraInputSensitivity cis = InputSensitivityProfile; if(cis == null) return;
            PositionInput += transform.right * e.FValue * _fSensitivityAxisHorizontalVertical * cis.PanXModify;
        }
        /// <summary>
        /// Same as the horizontal axis, but along the camera's up axis.
        /// </summary>
        private void HandleHorizontalZAxis(object sender, AxisEventArgs e)
        {
            CameraInputSensitivity cis = InputSensitivityProfile; if(cis == null) return;
            PositionInput += transform.up * e.FValue * _fSensitivityAxisHorizontalVertical * cis.PanXModify;
        }
        /// <summary>
        /// Same as the horizontal axis, but along the camera's forward axis.
        /// </summary>
        private void HandleVerticalAxis(object sender, AxisEventArgs e)
        {
            CameraInputSensitivity cis = InputSensitivityProfile; if(cis == null) return;
            PositionInput += transform.forward * e.FValue * _fSensitivityAxisHorizontalVertical * cis.PanXModify;
        }

        /// <summary>
        /// Zooms by moving the camera along forward, not by changing field of view. The result is
        /// not projected onto the collider.
        /// </summary>
        private void ZoomCamera(float delta)
        {
            OnUserInput();
            PositionInput += delta * transform.forward;
        }

        /// <summary>
        /// RegisterInputPost is called only after every pointer and axis handler is registered.
        /// UnregisterInput mirrors this list.
        /// </summary>
        public override void RegisterInput()
        {
            base.RegisterInput();
            // Pointer
            InputProcessor.Instance.RegisterPointerUp(new PointerUpEvent(HandlePointerUp));
            InputProcessor.Instance.RegisterPointerDown(new PointerDownEvent(HandlePointerDown));
            InputProcessor.Instance.RegisterPointerDrag(new PointerDragEvent(HandlePointerDrag));
            // Axis
            InputProcessor.Instance.RegisterAxis("Mouse ScrollWheel", new AxisEvent(HandleWheel));
            InputProcessor.Instance.RegisterAxis("Horizontal", new AxisEvent(HandleHorizontalAxis));
            InputProcessor.Instance.RegisterAxis("HorizontalZ", new AxisEvent(HandleHorizontalZAxis));
            InputProcessor.Instance.RegisterAxis("Vertical", new AxisEvent(HandleVerticalAxis));
            RegisterInputPost();
        }

        public override void UnregisterInput()
        {
            base.UnregisterInput();
            InputProcessor.Instance.UnregisterPointerUp(new PointerUpEvent(HandlePointerUp));
            InputProcessor.Instance.UnregisterPointerDown(new PointerDownEvent(HandlePointerDown));
            InputProcessor.Instance.UnregisterPointerDrag(new PointerDragEvent(HandlePointerDrag));
            InputProcessor.Instance.UnregisterAxis("Mouse ScrollWheel", new AxisEvent(HandleWheel));
            InputProcessor.Instance.UnregisterAxis("Horizontal", new AxisEvent(HandleHorizontalAxis));
            InputProcessor.Instance.UnregisterAxis("HorizontalZ", new AxisEvent(HandleHorizontalZAxis));
            InputProcessor.Instance.UnregisterAxis("Vertical", new AxisEvent(HandleVerticalAxis));
            UnregisterInputPost();
        }

        /// <summary>
        /// Returns the point unchanged when no preset is active, including during interpolations.
        /// The collider stays disabled except around the query. Points inside it come back
        /// unchanged, so it acts as a bounding volume.
        /// </summary>
        public Vector3 ClosestPointOnCollider(Vector3 position)
        {
            if(CameraOrbitPreset == null)
                return position;
            CameraOrbitPreset.Collider.enabled = true;
            Vector3 newPos = CameraOrbitPreset.Collider.ClosestPoint(position);
            CameraOrbitPreset.Collider.enabled = false;
            return newPos;
        }

        /// <summary>
        /// This gives the same forward direction with the up vector flipped. For example, elevation
        /// 30 and azimuth 0 become 150 and 180. The change is instant because the setters also set
        /// the targets.
        /// </summary>
        public void FlipUpsideDown()
        {
            Elevation = MathHelper.ModAngle(180f - Elevation);
            Azimut = MathHelper.ModAngle(Azimut + 180f);
        }

        /// <summary>
        /// Returns the same public smoothing object that ManualManipulation uses.
        /// </summary>
        public override CameraSmoothing GetCameraSmoothing()
        {
            return _cameraSmoothingCurrent;
        }
    }
}
