/*
 * Drives a Unity camera that orbits a target point, described by target, elevation, azimut and
 * distance in a shared CameraStateCameraOrbit. Pointer drags, pinches and the scroll wheel write
 * only "input" values. Each frame, queued value interpolations run first, then ManualManipulation
 * smooth-damps the real state toward those inputs, and finally the transform is rebuilt from the
 * state. The public property setters write the state and the matching input together, so a direct
 * assignment or interpolation holds its value instead of being eased back. An optional
 * CameraOrbitPreset supplies azimut clamping, distance limits, elevation limits, a pan switch and
 * a collider that restricts the target, but it is ignored while any value interpolation is
 * running.
 */
using System;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TInput;
using NordaVan.TCore.TShader.TImageEffects.TDepth;
using NordaVan.TCore.TUI;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TInterpolation;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes;

using DelegatesBasicTypes = NordaVan.TCore.TUtilities.TTypes.DelegatesBasicTypes;


namespace NordaVan.TCore.TCamera.TCameraOrbit
{
    [RequireComponent(typeof(Camera))]
    public class CameraOrbit : CameraController
    {
        /// <summary>
        /// Selects which Unity callback calls UpdateMethod; with None, neither Update nor
        /// LateUpdate moves the camera.
        /// </summary>
        [SerializeField]
        private UpdateMode _updateMode = UpdateMode.Update;

        /// <summary>
        /// Applied in InitializeOverride through SetOrbitPreset with no interpolation; when null,
        /// the start state is read from the scene transform instead.
        /// </summary>
        public CameraOrbitPreset _cameraOrbitPresetInit;

        /// <summary>
        /// Read only by InitializeStateFromScene, and only when no initial preset is assigned.
        /// </summary>
        [Help("Use this for initializing the target position if <b>no OrbitPreset</b> is set.", HelpAttribute.EHelpAttributeColor.LightGreen)]
        public Transform _transformNullPresetTarget;

        /// <summary>
        /// Stored preset; most code reads it through the CameraOrbitPreset property, which hides it
        /// while interpolations are running.
        /// </summary>
        private CameraOrbitPreset _cameraOrbitPreset;

        // DELEGATES
        // =========
        public event DelegatesBasicTypes.DelegateVector3Argument _onTargetInputChanged;
        /// <summary>
        /// These events fire only when the stored raw input actually changes; the distance and
        /// target events pass the combined value that includes any pinch drag offset.
        /// </summary>
        public event DelegatesBasicTypes.DelegateFloatArgument _onAzimutInputChanged;
        public event DelegatesBasicTypes.DelegateFloatArgument _onElevationInputChanged;
        public event DelegatesBasicTypes.DelegateFloatArgument _onDistanceInputChanged;

        // PARAMETERS
        // ==========
        [Help("Initial pan type\n" +
            "<b>HoriCamXVertCamY</b>: Move the camera along the cameras view plane\n" +
            "<b>HoriCamXVertCamZFlat:</b>Vertical: move along cameras local x-axis. Horizontal: move along worlds xz plane (no y change)\n" +
            "<b>HoriCamXVertWorldY:</b>Vertical: move along cameras local x-axis. Horizontal: move along worlds y axis (no xz change)", HelpAttribute.EHelpAttributeColor.LightGreen)]
        public ECameraOrbitPanType _cameraOrbitPanTypeInit = ECameraOrbitPanType.HoriCamXVertCamY;

        /// <summary>
        /// Matched against the drag event's pressed IDs to decide whether a mouse drag rotates.
        /// </summary>
        [Help("Mouse key ID to rotate the camera", HelpAttribute.EHelpAttributeColor.LightGreen)]
        public EPointerID _epidMouseRotate = EPointerID.PointerID0;

        /// <summary>
        /// Matched against the active IDs on pointer down and the pressed IDs on drag to decide
        /// whether a mouse drag pans.
        /// </summary>
        [Help("Mouse key ID to pan the camera", HelpAttribute.EHelpAttributeColor.LightGreen)]
        public EPointerID _epidMousePan = EPointerID.PointerID1;

        /// <summary>
        /// ManualManipulation uses it on every frame to damp every orbit value, so it must be
        /// assigned before the first update.
        /// </summary>
        public CameraSmoothing _cameraSmoothingCurrent;

        /// <summary>
        /// Desired values set by input and by the property setters; the actual state in
        /// _cameraStateCurrentPartial is eased toward these.
        /// </summary>
        private float _fRotateAzimutInput = 0;
        private float _fRotateElevationInput = 0;
        private float _fDistanceInput = 0;

        private Vector3 _v3TargetPositionInput = Vector3.zero;

        /// <summary>
        /// Velocities passed by ref to the smoothing functions and kept between frames so the
        /// damping stays continuous.
        /// </summary>
        private float _fRotateAzimutVelocity = 0;
        private float _fRotateElevationVelocity = 0;
        private float _fDistanceVelocity = 0;
        private Vector3 _v3TargetPositionVelocity = new Vector3(0.0f, 0.0f, 0.0f);

        /// <summary>
        /// When set, the smoothed target follows this transform's position plus TargetInput, so
        /// TargetInput acts as an offset from it.
        /// </summary>
        [Help("Parent the camera to this trasform. <b>NOT FULLY SUPPORTED!</b>", HelpAttribute.EHelpAttributeColor.LightGreen)]
        public Transform _transformParentTo;

        /// <summary>
        /// Copied into the state at initialization; when true and a preset is active, targets are
        /// snapped onto the preset's collider.
        /// </summary>
        public bool _movementRestrictionInit = true;

        /// <summary>
        /// Holds the real pan type, target, elevation, azimut, distance and restriction flag; it is
        /// created in InitializeOverride and every orbit property reads it.
        /// </summary>
        private CameraStateCameraOrbit _cameraStateCurrentPartial;


        // DRAG VARIABLES
        // ==============
        private float _fDepth;
        /// <summary>
        /// _fDepth is the scene depth sampled under the pointer (or the pinch centre) at pan start,
        /// and it scales mouse panning and the pinch unprojection.
        /// </summary>
        private float _fDepthSensitivity;
        /// <summary>
        /// Set on the first pointer down only if the pointer is not over blockable UI, and cleared
        /// when PointerID0 is released.
        /// </summary>
        private bool _bEnableDrag;
        /// <summary>
        /// Snapshot of the camera taken when a pan or pinch starts, so the gesture is solved
        /// against the view as it was then even though the camera moves during the drag.
        /// </summary>
        private Vector3 _v3DragStartCameraPosition;
        private Matrix4x4 _m44DragStartWorldToClip;
        private Matrix4x4 _m44DragStartClipToWorld;
        private Matrix4x4 _m44DragStartWorldToCamera;

        /// <summary>
        /// Temporary pinch offsets added on top of TargetInput and DistanceInput; HandlePointerUp
        /// folds them into the stored inputs and resets them to zero.
        /// </summary>
        private Vector3 _v3DragTargetOffset;
        private float _fDragDistanceOffset;

        /// <summary>
        /// Finger positions captured when a two-finger touch starts.
        /// </summary>
        private Vector2? _v2Touch1;
        private Vector2? _v2Touch2;
        /// <summary>
        /// Screen rectangle spanned by the two fingers at pinch start, widened to at least 32
        /// pixels per side.
        /// </summary>
        private Rect _rectPinchZoom;
        /// <summary>
        /// Rectangle the pinch currently maps to, rebuilt on each drag.
        /// </summary>
        private Rect  _rectPinchZoomDrag;

        /// <summary>
        /// When above zero, ZoomCamera may lower the desired distance to 0 instead of DistanceMin,
        /// and ManualManipulation then converts the shortfall into forward target movement.
        /// </summary>
        [Help("If the camera distance is smaller than this value, the camera target will be pushed in view direction", HelpAttribute.EHelpAttributeColor.LightGreen)]
        public float _fDistancePushTargetThreshhold = 0.0f;

        // PROPERTIES
        // ==========
        public UpdateMode UnityUpdateMode
        {
            get { return _updateMode; }
            set { _updateMode = value; }
        }
        /// <summary>
        /// Returns null while ValueInterpolationCount is above zero, which turns off azimut
        /// clamping, the distance limits, elevation clamping, the pan switch and collider snapping
        /// for the duration of a transition.
        /// </summary>
        private CameraOrbitPreset CameraOrbitPreset
        {
            get
            {
                // Disable orbit preset if camera is still interpolating
                return ValueInterpolationCount > 0 ? null : _cameraOrbitPreset;
            }
        }

        /// <summary>
        /// True when the camera's up vector points below the horizon; the setter flips only when
        /// the requested state differs.
        /// </summary>
        public bool UpsideDown
        {
            get { return (transform.up.y < 0.0f); }
            set { if (UpsideDown != value) { FlipUpsideDown(); } }
        }

        public ECameraOrbitPanType PanType
        {
            get { return _cameraStateCurrentPartial._panType; }
            set { if (value == PanType) { return; } _cameraStateCurrentPartial._panType = value; }
        }

        // CONTROLLER
        // ==========

        public override Vector3 Position
        {
            // Derived from the state on each read; for example target (0,0,0), elevation 0, azimut
            // 0 and distance 10 give rotation identity and the position (0,0,-10).
            get { return CalculateCameraPosition(Target, Elevation, Azimut, Distance); }
            // Converts a world position into spherical values around the current Target, so Target
            // must already be correct before this setter runs.
            set
            {
                float radianRotateElevation; // we need angle relative to center of this instance
                float radianRotateAzimut; // similar to rotateElevation
                float fDistance;
                Vector3 v3DeltaMouseCamera = value - Target;
                MathHelper.GetSphereCoordinates(Target, value, out radianRotateElevation, out radianRotateAzimut, out fDistance);

                // rotate so that z axis is 0 degrees
                radianRotateElevation *= MathHelper.RadianToDegree;
                radianRotateAzimut *= MathHelper.RadianToDegree;
                radianRotateElevation = 90.0f - radianRotateElevation;
                if (v3DeltaMouseCamera.z > 0) // if camera behind mouse, 180-270 degree
                {
                    radianRotateAzimut = 270.0f - radianRotateAzimut;
                }
                else // camera in front of mouse, 90-180 degree
                {
                    radianRotateAzimut = -radianRotateAzimut - 90.0f;
                }

                // apply
                Distance = fDistance;
                Elevation = radianRotateElevation;
                Azimut = radianRotateAzimut;

                // The Azimut setter may clamp through the preset; if the stored yaw differs from
                // the requested one, the running transition is cancelled.
                if (radianRotateAzimut != Azimut)
                {
                    CancelTransition();
                }

                // Reports the position rebuilt from the values just stored, which can differ from
                // the value passed in when azimut was clamped.
                OnPositionChanged(Position);
            }
        }

        public override Vector3 Target
        {
            get { return _cameraStateCurrentPartial._v3PositionTarget; }
            // Snaps the value onto the preset collider when restriction is on, then syncs
            // TargetInput so the smoothing does not pull the target back.
            set { _cameraStateCurrentPartial._v3PositionTarget = ClosestPointOnCollider(value); TargetInput = Target; OnTargetChanged(Target); }
        }

        public override Vector3 Destination
        {
            // Destination is the same value as Target; its setter raises the destination event
            // after the target events.
            get { return Target; }
            set { Target = value; OnDestinationChanged(Destination); }
        }

        public override Vector3 LookAt
        {
            get { return ToWorldPoint(_cameraStateCurrentPartial._v3PositionTarget); }
            // Keeps the camera where it is: the old position is saved, the target moved, and the
            // Position setter then recomputes angles and distance from the saved point.
            set
            {
                Vector3 v3OldPosition = Position;
                Target = ToLocalPoint(value);
                Position = v3OldPosition;
            }
        }

        public override Vector2 ViewAngles
        {
            // Packed as x = elevation and y = azimut, the order the setter expects.
            get { return new Vector2(Elevation, Azimut); }
            set
            {
                Elevation = value.x;
                Azimut = value.y;
            }
        }

        public override float Elevation
        {
            get { return _cameraStateCurrentPartial._fRotationElevation; }
            // Also syncs ElevationInput so smoothing holds the new value.
            set { _cameraStateCurrentPartial._fRotationElevation = value; ElevationInput = Elevation; OnElevationChanged(Elevation); }
        }
        public override float Azimut
        {
            // The stored yaw is clamped again on every read while a preset is active.
            get { return CameraOrbitPreset != null ? CameraOrbitPreset.RotateAzimutClamped(_cameraStateCurrentPartial._fRotationAzimut) : _cameraStateCurrentPartial._fRotationAzimut; }
            // Clamps before storing, then syncs AzimutInput to the stored value so input and state
            // agree.
            set { _cameraStateCurrentPartial._fRotationAzimut = CameraOrbitPreset != null ? CameraOrbitPreset.RotateAzimutClamped(value) : value; AzimutInput = _cameraStateCurrentPartial._fRotationAzimut; OnAzimutChanged(Azimut); }
        }

        public override float Distance
        {
            get { return _cameraStateCurrentPartial._fDistance; }
            // Stored unclamped here; SetDistance is the entry point that applies DistanceMin and
            // DistanceMax.
            set { _cameraStateCurrentPartial._fDistance = value; DistanceInput = Distance; OnDistanceChanged(Distance); }
        }

        // ORBIT SPECIFIC
        // ==============
        public Vector3 TargetInput
        {
            // Reading includes the pinch drag offset while writing stores the raw value, so a
            // compound assignment such as TargetInput += v folds the current drag offset into the
            // stored input.
            get { return _v3TargetPositionInput + _v3DragTargetOffset; }
            set
            {
                // Compared against the raw stored value, not the combined getter result.
                if (value == _v3TargetPositionInput) { return; }
                _v3TargetPositionInput = value;
                if (_onTargetInputChanged != null)
                {
                    _onTargetInputChanged(this, TargetInput);
                }
            }
        }

        public Vector3 TargetInputDrag
        {
            get { return _v3DragTargetOffset; }
            set
            {
                // Changing the drag offset changes the combined target, so the target event fires
                // with the new sum.
                if (value == TargetInputDrag) { return; }
                _v3DragTargetOffset = value;
                if (_onTargetInputChanged != null)
                {
                    _onTargetInputChanged(this, TargetInput);
                }
            }
        }

        public float ElevationInput
        {
            get { return _fRotateElevationInput; }
            set
            {
                // Assigning an equal value raises no event.
                if (value == ElevationInput) { return; }
                _fRotateElevationInput = value;
                if (_onElevationInputChanged != null)
                {
                    _onElevationInputChanged(this, ElevationInput);
                }
            }
        }

        public float AzimutInput
        {
            get { return _fRotateAzimutInput; }
            set
            {
                // Clamped through the preset before the equality check, so a request outside the
                // allowed range lands on the limit.
                value = CameraOrbitPreset != null ? CameraOrbitPreset.RotateAzimutClamped(value) : value;
                if (value == AzimutInput) { return; }
                _fRotateAzimutInput = value;
                if (_onAzimutInputChanged != null)
                {
                    _onAzimutInputChanged(this, AzimutInput);
                }
            }
        }

        public float DistanceInput
        {
            // Same split as TargetInput: reads add the pinch offset, writes store only the raw
            // distance.
            get { return _fDistanceInput + DistanceInputDrag; }
            set
            {
                if (value == _fDistanceInput) { return; }
                _fDistanceInput = value;
                if (_onDistanceInputChanged != null)
                {
                    _onDistanceInputChanged(this, DistanceInput);
                }
            }
        }

        public float DistanceInputDrag
        {
            get { return _fDragDistanceOffset; }
            set
            {
                // The distance event carries the combined distance including this offset.
                if (value == DistanceInputDrag) { return; }
                _fDragDistanceOffset = value;
                if (_onDistanceInputChanged != null)
                {
                    _onDistanceInputChanged(this, DistanceInput);
                }
            }
        }

        public float DistanceMin
        {
            // Without a preset the lower bound is float.Epsilon, the smallest positive float, so
            // SetDistance clamping keeps the distance above zero.
            get { return CameraOrbitPreset != null ? CameraOrbitPreset.DistanceMin : float.Epsilon; }
        }

        public float DistanceMax
        {
            // Without a preset there is no practical upper bound.
            get { return CameraOrbitPreset != null ? CameraOrbitPreset.DistanceMax : float.MaxValue; }
        }

        public bool MovementRestriction
        {
            get { return _cameraStateCurrentPartial.MovementRestriction; }
            set { _cameraStateCurrentPartial.MovementRestriction = value; }
        }

        /// <summary>
        /// The partial state must exist before anything else, because every orbit property
        /// dereferences it; pan type and restriction are copied in, then the base initializes, then
        /// either the preset or the scene decides the start values, and UpdateInitialState runs
        /// last on the finished state.
        /// </summary>
        protected override void InitializeOverride()
        {
            _cameraStateCurrentPartial = new CameraStateCameraOrbit();
            _cameraStateCurrentPartial._panType = _cameraOrbitPanTypeInit;
            _cameraStateCurrentPartial.MovementRestriction = _movementRestrictionInit;

            base.InitializeOverride();

            if (_cameraOrbitPresetInit != null)
            {
                SetOrbitPreset(_cameraOrbitPresetInit, null); // also changes rotation, variableDistance, etc.
            }
            else
            {
                InitializeStateFromScene();
            }

            UpdateInitialState();
        }

        private void InitializeStateFromScene()
        {
            Vector3 v3CameraPosition = transform.position;
            // With no target transform the target is put one unit ahead of the camera.
            Vector3 v3TargetPosition = _transformNullPresetTarget != null ? _transformNullPresetTarget.position : v3CameraPosition + (transform.forward * 1.0f);
            // A target on top of the camera would give a zero distance and undefined angles, so it
            // is nudged one unit forward.
            if (v3TargetPosition == v3CameraPosition)
            {
                v3TargetPosition += (transform.forward * 1.0f);
            }

            // Target has to be set first, because the Position setter measures angles and distance
            // relative to it.
            Target = v3TargetPosition;
            Position = v3CameraPosition;
            // Field of view is read back from the camera's projection matrix.
            FieldOfView = CameraHelper.GetFieldOfViewFromProjectionMatrix(Camera);
        }

        protected void Update()
        {
            if (_updateMode == UpdateMode.Update)
                UpdateMethod();
        }

        protected void LateUpdate()
        {
            if (_updateMode == UpdateMode.LateUpdate)
                UpdateMethod();
        }

        /// <summary>
        /// Order matters: interpolations write properties, which also sync the inputs; smoothing
        /// then eases the state toward the inputs; only then is the transform written from the
        /// result.
        /// </summary>
        private void UpdateMethod()
        {
            ApplyValueInterpolations();
            ManualManipulation();
            // Rotation is built as pitch = Elevation and yaw = Azimut with no roll, the same
            // convention CalculateCameraPosition uses.
            transform.rotation = Quaternion.Euler(Elevation, Azimut, 0.0f);
            transform.position = Position;
        }

        private Vector3 CalculateCameraPosition(Vector3 targetPosition, Quaternion rotation, float distance)
        {
            // Places the camera distance units behind the target along the rotated view axis; for
            // identity rotation and distance 5 the offset is (0,0,-5).
            return (rotation * new Vector3(0, 0, -distance)) + targetPosition;
        }

        private Vector3 CalculateCameraPosition(Vector3 targetPosition, float elevationDegCustom, float azimutDegCustom, float distance)
        {
            Quaternion rotation = Quaternion.Euler(elevationDegCustom, azimutDegCustom, 0.0f);
            return CalculateCameraPosition(targetPosition, rotation, distance);
        }


#region Input

        /// <summary>
        /// Eases the real state toward the input values by one frame step; azimut uses the angle
        /// damping and is wrapped with ModAngle afterwards, elevation uses the default angle
        /// damping.
        /// </summary>
        protected void ManualManipulation()
        {
            // apply the smooth rotation to the actual variables
            _cameraStateCurrentPartial._fRotationAzimut = _cameraSmoothingCurrent.SmoothDampAngle(_cameraStateCurrentPartial._fRotationAzimut, AzimutInput, ref _fRotateAzimutVelocity);
            _cameraStateCurrentPartial._fRotationElevation = _cameraSmoothingCurrent.SmoothDampAngleDefault(_cameraStateCurrentPartial._fRotationElevation, ElevationInput, ref _fRotateElevationVelocity);
            _cameraStateCurrentPartial._fRotationAzimut = MathHelper.ModAngle(_cameraStateCurrentPartial._fRotationAzimut);

            // in case of zooming in, push target in look direction
            float fDistanceValue = DistanceInput;
            // Skipped while a pinch offset is active, so the push happens only once the pinch has
            // been committed.
            if (DistanceInputDrag == 0.0f)
            {
                // A desired distance below the minimum is turned into forward movement of the
                // target; for example DistanceMin 2 and DistanceInput 0.5 give a delta of -1.5, so
                // the target moves 1.5 units along the view and the distance is set to 2.
                float fDelta = fDistanceValue - DistanceMin;
                if (fDelta < 0.0f)
                {
                    TargetInput += transform.forward * Mathf.Abs(fDelta);
                    DistanceInput = DistanceMin;
                    fDistanceValue = DistanceMin;
                }
            }

            // The smoothed distance uses the local value, which already includes any pinch offset
            // through the DistanceInput getter.
            _cameraStateCurrentPartial._fDistance = _cameraSmoothingCurrent.SmoothDampDistance(_cameraStateCurrentPartial._fDistance, fDistanceValue, ref _fDistanceVelocity);
            if (_transformParentTo == null)
            {
                _cameraStateCurrentPartial._v3PositionTarget = _cameraSmoothingCurrent.SmoothDampTarget(_cameraStateCurrentPartial._v3PositionTarget, TargetInput, ref _v3TargetPositionVelocity);
            }
            else
            {
                // With a parent, TargetInput is treated as an offset from the parent's current
                // position, so the target follows the parent as it moves.
                _cameraStateCurrentPartial._v3PositionTarget = _cameraSmoothingCurrent.SmoothDampTarget(_cameraStateCurrentPartial._v3PositionTarget, _transformParentTo.position + TargetInput, ref _v3TargetPositionVelocity);
            }
        }

        /// <summary>
        /// The preset is cleared first so that, while its values are applied, no azimut clamping or
        /// collider snapping from the old or new preset interferes. Each value is either queued as
        /// an interpolation when AddPropertyInterpolation accepts it, or assigned immediately. A
        /// null preset leaves the camera with no preset.
        /// </summary>
        public void SetOrbitPreset(CameraOrbitPreset orbitPresetNew, NullInterpolation interpolation = null)
        {
            _cameraOrbitPreset = null; // temporarily deactivate orbit function

            if (orbitPresetNew == null)
            {
                return;
            }


            if (!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "Azimut", typeof(float), Azimut, orbitPresetNew.RotateAzimut, InterpolationInterpolator.InterpolationValueType.Angle))
            {
                Azimut = orbitPresetNew.RotateAzimut;
            }

            if (!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "Elevation", typeof(float), Elevation, orbitPresetNew.RotateElevation, InterpolationInterpolator.InterpolationValueType.Angle))
            {
                Elevation = orbitPresetNew.RotateElevation;
            }

            if (!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "Distance", typeof(float), Distance, orbitPresetNew.Distance, InterpolationInterpolator.InterpolationValueType.Default))
            {
                Distance = orbitPresetNew.Distance;
            }

            if (!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "Target", typeof(Vector3), Target, orbitPresetNew.PositionCenter, InterpolationInterpolator.InterpolationValueType.Default))
            {
                Target = orbitPresetNew.PositionCenter;
            }

            if (!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "FieldOfView", typeof(float), FieldOfView, orbitPresetNew.FOV, InterpolationInterpolator.InterpolationValueType.Default))
            {
                FieldOfView = orbitPresetNew.FOV;
            }

            // Near, far and perspective offset are applied only when the preset asks for them.
            if (orbitPresetNew.SetNear)
            {
                if (!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "NearClipPlane", typeof(float), NearClipPlane, orbitPresetNew.Near, InterpolationInterpolator.InterpolationValueType.Default))
                {
                    NearClipPlane = orbitPresetNew.Near;
                }
            }

            if (orbitPresetNew.SetFar)
            {
                if (!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "FarClipPlane", typeof(float), FarClipPlane, orbitPresetNew.Far, InterpolationInterpolator.InterpolationValueType.Default))
                {
                    FarClipPlane = orbitPresetNew.Far;
                }
            }

            if (orbitPresetNew.SetPerspectiveOffset)
            {
                if (!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "PerspectiveOffset", typeof(Vector2), PerspectiveOffset, orbitPresetNew.PerspectiveOffset, InterpolationInterpolator.InterpolationValueType.Default))
                {
                    PerspectiveOffset = orbitPresetNew.PerspectiveOffset;
                }
            }

            // Assigned last; while any of the interpolations queued above are running, the
            // CameraOrbitPreset property still reports null.
            _cameraOrbitPreset = orbitPresetNew;
        }

        public CameraOrbitPreset GetOrbitPreset()
        {
            return _cameraOrbitPreset;
        }


        public override CameraState GetCameraState(bool fromTransition)
        {
            // Starts from the base snapshot and adds the orbit values; the preset is stored by its
            // GameObject name, or the string "null" when there is none.
            CameraStateCameraOrbit cs = new CameraStateCameraOrbit(base.GetCameraState(fromTransition));
            
            cs._sGoOrbitPreset = _cameraOrbitPreset == null ? "null" : _cameraOrbitPreset.name;
            cs._v3PositionCamera = Position;
            cs._v3PositionTarget = Target;
            cs._fDistance = Distance;
            // Both angles are wrapped with ModAngle before they are stored.
            cs._fRotationAzimut = MathHelper.ModAngle(Azimut);
            cs._fRotationElevation = MathHelper.ModAngle(Elevation);
            cs._panType = _cameraStateCurrentPartial._panType;
            cs.UpdateMode = _updateMode;

            return cs;
        }

        /// <summary>
        /// Cancels running transitions and snapshots the current values first, because
        /// base.SetCameraState and SetOrbitPreset may overwrite them. Those values are then
        /// restored, so each interpolation starts from what was on screen before the call. A state
        /// that is not a CameraStateCameraOrbit is handled by the base only.
        /// </summary>
        public override void SetCameraState(CameraState cs, NullInterpolation interpolation)
        {
            CancelTransition(true);
            float fRotateXOld = Azimut;
            float fRotateYOld = Elevation;
            float fDistanceOld = Distance;
            Vector3 v3TargetOld = Target;
            float fFieldOfViewOld = FieldOfView;
            float fFieldOfViewNearOld = Camera.nearClipPlane;
            float fFieldOfViewFarOld = Camera.farClipPlane;
            Vector2 v2PerspectiveOffsetOld = PerspectiveOffset;

            base.SetCameraState(cs, interpolation);

            CameraStateCameraOrbit csCameraOrbit = cs as CameraStateCameraOrbit;

            if (csCameraOrbit == null)
                return;

            // The preset is looked up by name in the scene; a stored "null" name is searched the
            // same way, and when nothing is found the preset step is skipped.
            GameObject goCameraOrbitPresetNew = GameObject.Find(csCameraOrbit._sGoOrbitPreset);
            if (goCameraOrbitPresetNew != null)
            {
                CameraOrbitPreset cop = goCameraOrbitPresetNew.GetComponent<CameraOrbitPreset>();
                if (cop != null)
                {
                    // in case of orbit preset being interpolated, don't overwrite values
                    Camera.nearClipPlane = cop.SetNear ? fFieldOfViewNearOld : cs.nearClipPlane;
                    Camera.farClipPlane = cop.SetFar ? fFieldOfViewFarOld : cs.farClipPlane;
                    FieldOfView = fFieldOfViewOld;
                    PerspectiveOffset = v2PerspectiveOffsetOld;

                    SetOrbitPreset(cop, interpolation);
                }
            }
            // Restores the pre-call values so the interpolations below animate from them rather
            // than from values the base or preset step applied directly.
            Azimut = fRotateXOld;
            Elevation = fRotateYOld;
            Distance = fDistanceOld;
            Target = v3TargetOld;
            FieldOfView = fFieldOfViewOld;
            PerspectiveOffset = v2PerspectiveOffsetOld;

            if (!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "Azimut", typeof(float), Azimut, csCameraOrbit._fRotationAzimut, InterpolationInterpolator.InterpolationValueType.Angle))
            {
                Azimut = csCameraOrbit._fRotationAzimut;
            }

            if (!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "Elevation", typeof(float), Elevation, csCameraOrbit._fRotationElevation, InterpolationInterpolator.InterpolationValueType.Angle))
            {
                Elevation = csCameraOrbit._fRotationElevation;
            }

            if (!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "Distance", typeof(float), Distance, csCameraOrbit._fDistance, InterpolationInterpolator.InterpolationValueType.Default))
            {
                Distance = csCameraOrbit._fDistance;
            }

            if (!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "Target", typeof(Vector3), Target, csCameraOrbit._v3PositionTarget, InterpolationInterpolator.InterpolationValueType.Default))
            {
                Target = csCameraOrbit._v3PositionTarget;
            }

            if (!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "FieldOfView", typeof(float), FieldOfView, csCameraOrbit.fieldOfView, InterpolationInterpolator.InterpolationValueType.Default))
            {
                FieldOfView = csCameraOrbit.fieldOfView;
            }

            if (!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "PerspectiveOffset", typeof(Vector2), PerspectiveOffset, csCameraOrbit._v2PerspectiveOffset, InterpolationInterpolator.InterpolationValueType.Default))
            {
                PerspectiveOffset = csCameraOrbit._v2PerspectiveOffset;
            }

            if (_cameraOrbitPreset != null)
            {
                // The state's orthographic flag is written onto the active preset.
                _cameraOrbitPreset._bIsOrtho = csCameraOrbit.orthographic;
            }

            _cameraStateCurrentPartial._panType = csCameraOrbit._panType;
            // The saved pan type and update mode are applied directly, without interpolation.
            _updateMode = csCameraOrbit.UpdateMode;
        }

        /// <summary>
        /// The target is snapped onto the collider before the interpolation receives it, so the
        /// animation ends on the restricted point; a null, invalid or rejecting interpolation falls
        /// back to an immediate assignment.
        /// </summary>
        public override void SetTarget(Vector3 value, ValueInterpolation interpolation)
        {
            value = ClosestPointOnCollider(value);
            if (interpolation == null || !interpolation.IsValid || !interpolation.SetTargetValue(value))
            {
                Target = value; // don't add interpolation if invalid
            }
            else
            {
                AddValueInterpolation(interpolation);
            }
        }

        public override void SetDestination(Vector3 value, ValueInterpolation interpolation)
        {
            value = ClosestPointOnCollider(value);
            if (interpolation == null || !interpolation.IsValid || !interpolation.SetTargetValue(value))
            {
                Destination = value; // don't add interpolation if invalid
            }
            else
            {
                AddValueInterpolation(interpolation);
            }
        }

        public override void SetLookAt(Vector3 value, ValueInterpolation interpolation)
        {
            // LookAt works in world space while collider snapping takes a local point, so the
            // value is converted to local, snapped and converted back.
            value = ToLocalPoint(value);
            value = ClosestPointOnCollider(value);
            value = ToWorldPoint(value);

            if (interpolation == null || !interpolation.IsValid || !interpolation.SetTargetValue(value))
            {
                LookAt = value; // don't add interpolation if invalid
            }
            else
            {
                AddValueInterpolation(interpolation);
            }
        }

        public override void SetDistance(float value, ValueInterpolation interpolation)
        {
            // Clamped to the preset limits before it is either interpolated or stored.
            value = Mathf.Clamp(value, DistanceMin, DistanceMax);
            if (interpolation == null || !interpolation.IsValid || !interpolation.SetTargetValue(value))
            {
                Distance = value; // don't add interpolation if invalid
            }
            else
            {
                AddValueInterpolation(interpolation);
            }
        }

        public void HandlePointerUp(object source, PointerUpEventArgs e)
        {
            // Ending a two-finger touch commits the pinch: the combined distance and target, which
            // include the drag offsets, are written as the new raw inputs and then the offsets are
            // zeroed.
            if(e.Source == EPointerSource.PointerSourceTouch && Input.touchCount == 2 && _bEnableDrag)
            {
                OnUserInput();
                float fOldDistance = DistanceInput;

                // in case of zooming in, push target in look direction
                float fDelta = fOldDistance - DistanceMin;
                // Same push rule as ManualManipulation: a distance below the minimum moves the
                // target forward by the shortfall.
                if (fDelta < 0.0f)
                {
                    TargetInput += transform.forward * Mathf.Abs(fDelta);
                    fOldDistance = DistanceMin;
                }

                DistanceInput = Mathf.Clamp(fOldDistance, DistanceMin, DistanceMax);
                // Reading TargetInput here still includes the drag offset, so this write stores
                // the full pinched target before the offset is cleared below.
                TargetInput = ClosestPointOnCollider(TargetInput);

                _v2Touch1 = null;
                _v2Touch2 = null;
                TargetInputDrag = Vector3.zero;
                DistanceInputDrag = 0;
            }

            // Drag stays enabled until the primary pointer is released.
            if (e.IDs == EPointerID.PointerID0)
            {
                _bEnableDrag = false;
            }
        }

        public void HandlePointerDown(object source, PointerDownEventArgs e)
        {
            // Only the pointer that starts a gesture decides whether the gesture may drive the
            // camera.
            if (InputHelper.IsPointerDownStart(e.IDs, e.Source))
            {
                _bEnableDrag = !UIRaycaster.Instance.PointerOverBlockable(e.PositionPointer);
            }

            // A pan or pinch starts when the pan button is among the active mouse IDs, or when a
            // second finger touches down.
            if (e.Source == EPointerSource.PointerSourceMouse && InputHelper.PointerIDsContainID(e.IDActive, _epidMousePan) ||
            (e.Source == EPointerSource.PointerSourceTouch && Input.touchCount == 2))
            {
                if (_bEnableDrag)
                {
                    OnUserInput();

                    // Calculate area center position for pinch zoom
                    if (e.Source == EPointerSource.PointerSourceTouch)
                    {
                        _v2Touch1 = Input.GetTouch(0).position;
                        _v2Touch2 = Input.GetTouch(1).position;
                        if (_v2Touch1.HasValue && _v2Touch2.HasValue)
                        {
                            Vector2 bottomLeft = Vector2.Min(_v2Touch1.Value, _v2Touch2.Value);
                            Vector2 topRight = Vector2.Max(_v2Touch1.Value, _v2Touch2.Value);

                            // Depth is sampled at the midpoint between the two fingers.
                            _fDepth = DepthCamera.GetDepthStatic(Camera, (topRight + bottomLeft) * 0.5f); // only uses forward from input
                            _rectPinchZoom = new Rect(bottomLeft, topRight - bottomLeft);

                            // Each side is widened to at least 32 pixels, so the pinch ratio in
                            // HandlePointerDrag divides by at least 64; for fingers 10 by 200
                            // pixels apart the rectangle becomes 32 by 200 around the same centre.
                            float fSizeX = Mathf.Clamp(_rectPinchZoom.width, 32.0f, float.PositiveInfinity);
                            float fSizeY = Mathf.Clamp(_rectPinchZoom.height, 32.0f, float.PositiveInfinity);
                            _rectPinchZoom = new Rect(_rectPinchZoom.center - new Vector2(fSizeX, fSizeY) * 0.5f, new Vector2(fSizeX, fSizeY));
                        }
                    }
                    else
                    {
                        _fDepth = DepthCamera.GetDepthStatic(Camera, e.PositionPointer);
                    }

                    // set up world to clip matrix
                    Camera cam = CameraManager.CurrentCamera;

                    // World-to-camera, world-to-clip and its inverse are frozen from
                    // CameraManager.CurrentCamera together with its position; the drag solves
                    // against these instead of the moving camera.
                    _m44DragStartWorldToCamera = cam.worldToCameraMatrix;
                    _m44DragStartWorldToClip = (cam.projectionMatrix * cam.worldToCameraMatrix);
                    _m44DragStartClipToWorld = _m44DragStartWorldToClip.inverse;
                    _v3DragStartCameraPosition = cam.transform.position;
                }
            }
        }

		/// <summary>
		/// The sensitivity profile is chosen by input source and the drag is ignored without one. A
		/// rotate drag changes azimut and elevation inputs, a pan drag either solves a pinch
		/// against the frozen frustum or moves the target in screen-plane units, and a two-finger
		/// touch under the other pan types zooms by pinch delta.
		/// </summary>
		public void HandlePointerDrag(object source, PointerDragEventArgs e)
        {
            if(!_bEnableDrag)
            {
                return;
            }
            
            SetInputSensitivityProfile(e.Source);
			CameraInputSensitivity cis = InputSensitivityProfile;
			if(cis == null)
			{
				return;
			}

            // Only the HoriCamXVertCamY pan type uses the frustum-based pinch; the other types use
            // the pinch-delta zoom at the end of this method.
            bool bMoveHoriEnable = _cameraStateCurrentPartial._panType == ECameraOrbitPanType.HoriCamXVertCamY;

            if (e.Source == EPointerSource.PointerSourceMouse && InputHelper.PointerIDsContainID(e.IDs, _epidMouseRotate) ||
                (e.Source == EPointerSource.PointerSourceTouch && Input.touchCount == 1))
            {
                if (_bEnableDrag)
                {
                    OnUserInput();
                    Vector2 v2RelDelta = InputHelper.PixelToScreenSizeRelative(e.Delta);

                    // Horizontal movement drives the yaw and is reversed while the camera is
                    // upside down.
                    float fVerticalInput = v2RelDelta.x * cis.RotateXResult;
                    float fVerticalInvert = UpsideDown ? -1.0f : 1.0f;

                    float fAzimutTmp = MathHelper.ModAngle(AzimutInput + (fVerticalInput * fVerticalInvert));
                    // Both the candidate and the current yaw are shifted into positive degrees so
                    // their difference can be measured.
                    float fAzimutNormal =  fAzimutTmp < 0.0f ? fAzimutTmp + 360.0f : fAzimutTmp;
                    float fAzimutCurrent = _cameraStateCurrentPartial._fRotationAzimut < 0.0f ? _cameraStateCurrentPartial._fRotationAzimut + 360.0f : _cameraStateCurrentPartial._fRotationAzimut;
                    // The difference is measured in the direction of the drag; a value below -180
                    // wrapped past 0, so 360 is added. Example: current 350 and a drag to 20 give
                    // 20 - 350 = -330, and adding 360 gives 30.
                    float fAzimutDelta = (fVerticalInput * fVerticalInvert < 0.0f) ? fAzimutCurrent - fAzimutNormal : fAzimutNormal - fAzimutCurrent;
                    if (fAzimutDelta < -180)
                    {
                        fAzimutDelta += 360;
                    }
                    else
                    {
                        fAzimutDelta = Mathf.Abs(fAzimutDelta);
                    }
                    // The new yaw input is accepted only while it stays less than 90 degrees ahead
                    // of the smoothed yaw, which keeps a fast drag from winding the input far
                    // beyond the camera.
                    if (fAzimutDelta < 90)
                    {
                        AzimutInput = fAzimutTmp;
                    }

                    // Vertical movement lowers the pitch input; with a preset that clamps
                    // elevation it is limited to the preset's range.
                    ElevationInput = ElevationInput - (v2RelDelta.y * cis.RotateYResult);
                    if (CameraOrbitPreset != null && CameraOrbitPreset.RotateElevationClamp)
                    {
                        ElevationInput = MathHelper.ClampAngle(ElevationInput, CameraOrbitPreset.RotateElevationMin, CameraOrbitPreset.RotateElevationMax);
                    }
                }
            }

            if (e.Source == EPointerSource.PointerSourceMouse && InputHelper.PointerIDsContainID(e.IDs, _epidMousePan) ||
                (e.Source == EPointerSource.PointerSourceTouch && Input.touchCount >= 2))
			{
                if (_bEnableDrag)
				{
					OnUserInput();

                    // pinch zoom and drag displacement
                    if (e.Source == EPointerSource.PointerSourceTouch && bMoveHoriEnable)
                    {
                        // Calculate area for pinch zoom
                        Vector2 v2Touch1 = Input.GetTouch(0).position;
                        Vector2 v2Touch2 = Input.GetTouch(1).position;
                        Vector2 bottomLeft = Vector2.Min(v2Touch1, v2Touch2);
                        Vector2 topRight = Vector2.Max(v2Touch1, v2Touch2);

                        Rect rectPinchZoomDrag = new Rect(bottomLeft, topRight - bottomLeft);

                        // scale the start rectangle by the pinch ratio and center it on the current touches
                        Vector2 v2RectPinchZoomDragSize = (rectPinchZoomDrag.width + rectPinchZoomDrag.height) / (_rectPinchZoom.width + _rectPinchZoom.height) * _rectPinchZoom.size;
                        Rect rectPinchZoomDragApprox = new Rect(rectPinchZoomDrag.center - (v2RectPinchZoomDragSize * 0.5f), v2RectPinchZoomDragSize);

                        // adjust rectPinchZoomDrag size
                        float fSizeX = Mathf.Clamp(rectPinchZoomDragApprox.width, 32.0f, float.PositiveInfinity);
                        float fSizeY = Mathf.Clamp(rectPinchZoomDragApprox.height, 32.0f, float.PositiveInfinity);
                        rectPinchZoomDragApprox = new Rect(rectPinchZoomDragApprox.center - (new Vector2(fSizeX, fSizeY) * 0.5f), new Vector2(fSizeX, fSizeY));

                        _rectPinchZoomDrag = rectPinchZoomDragApprox;

                        // The start rectangle's corners are unprojected at the sampled depth
                        // through the frozen clip-to-world matrix, giving the world points that
                        // were under the fingers.
                        Vector3 v3ClipSpaceMin = CameraHelper.ScreenToClipSpace(_rectPinchZoom.min, _fDepth, Camera);
                        Vector3 v3ClipSpaceMax = CameraHelper.ScreenToClipSpace(_rectPinchZoom.max, _fDepth, Camera);

                        Vector3 v3WorldSpaceMin = _m44DragStartClipToWorld.MultiplyPoint(v3ClipSpaceMin);
                        Vector3 v3WorldSpaceMax = _m44DragStartClipToWorld.MultiplyPoint(v3ClipSpaceMax);

                        Vector3 v3ClipSpaceMinDrag = CameraHelper.ScreenToClipSpace(_rectPinchZoomDrag.min, _fDepth, Camera);
                        Vector3 v3ClipSpaceMaxDrag = CameraHelper.ScreenToClipSpace(_rectPinchZoomDrag.max, _fDepth, Camera);

                        // calculate planes
                        Vector4 v4TopPlaneWorld = CameraHelper.GetOffsetClipPlane(CameraHelper.EClipPlane.Top, v3ClipSpaceMaxDrag.y);
                        Vector4 v4LeftPlaneWorld = CameraHelper.GetOffsetClipPlane(CameraHelper.EClipPlane.Left, v3ClipSpaceMinDrag.x);
                        Vector4 v4RightPlaneWorld = CameraHelper.GetOffsetClipPlane(CameraHelper.EClipPlane.Right, -v3ClipSpaceMaxDrag.x);
                        Vector4 v4BottomPlaneWorld = CameraHelper.GetOffsetClipPlane(CameraHelper.EClipPlane.Bottom, -v3ClipSpaceMinDrag.y);

                        // convert planes into world space
                        v4TopPlaneWorld = _m44DragStartWorldToClip.transpose * v4TopPlaneWorld;
                        v4LeftPlaneWorld = _m44DragStartWorldToClip.transpose * v4LeftPlaneWorld;
                        v4RightPlaneWorld = _m44DragStartWorldToClip.transpose * v4RightPlaneWorld;
                        v4BottomPlaneWorld = _m44DragStartWorldToClip.transpose * v4BottomPlaneWorld;

                        // move planes to go through points
                        v4TopPlaneWorld = CameraHelper.MakePlaneTouchAffine(v4TopPlaneWorld, v3WorldSpaceMax);
                        v4LeftPlaneWorld = CameraHelper.MakePlaneTouchAffine(v4LeftPlaneWorld, v3WorldSpaceMin);
                        v4RightPlaneWorld = CameraHelper.MakePlaneTouchAffine(v4RightPlaneWorld, v3WorldSpaceMax);
                        v4BottomPlaneWorld = CameraHelper.MakePlaneTouchAffine(v4BottomPlaneWorld, v3WorldSpaceMin);

                        // intersect all 3 planes and convert in world space
                        Vector3 v3IntersectionPointWorldSpace = CameraHelper.IntersectionPoint(v4TopPlaneWorld, v4LeftPlaneWorld, v4BottomPlaneWorld);
                       
                        Vector3 v3IntersectionPointCameraSpace = _m44DragStartWorldToCamera.MultiplyPoint(v3IntersectionPointWorldSpace);

                        DistanceInputDrag = v3IntersectionPointCameraSpace.z;
                        v3IntersectionPointCameraSpace.z = 0.0f;
                        // Panning needs a non-zero pan sensitivity and either no preset or a
                        // preset with panning enabled; otherwise the pinch changes only the
                        // distance.
                        bool bMoveEnable = cis.PanXResult != 0.0f && (CameraOrbitPreset == null || (CameraOrbitPreset != null && CameraOrbitPreset._bPanEnable));
                        Vector3 v3TargetOffset = ToLocalVector(_m44DragStartWorldToCamera.inverse.MultiplyPoint(v3IntersectionPointCameraSpace));
                        // The solved point, with its depth removed, is expressed relative to the
                        // start camera position and becomes the target drag offset.
                        TargetInputDrag = bMoveEnable ? (-_v3DragStartCameraPosition + v3TargetOffset) : Vector3.zero;
                    }
                    else if(cis.PanXResult > 0.0f)
                    {
                        if ((CameraOrbitPreset == null || (CameraOrbitPreset != null && CameraOrbitPreset._bPanEnable)))
                        {
                            Vector2 v2Delta = e.Delta;
                            Vector3 v3DirectionPosition = Vector3.zero;
                            Vector3 v3Forward = ToLocalVector(transform.forward);
                            Vector3 v3Right = ToLocalVector(transform.right);
                            Vector3 v3Up = ToLocalVector(transform.up);

                            // vertical vector
                            switch (_cameraStateCurrentPartial._panType)
                            {
                                case ECameraOrbitPanType.HoriCamXVertCamY:
                                    v3DirectionPosition = v3Up;
                                    break;
                                case ECameraOrbitPanType.HoriCamXVertCamZFlat:
                                    v3DirectionPosition = v3Forward;
                                    v3DirectionPosition.y = 0;
                                    v3DirectionPosition.Normalize();
                                    break;
                                case ECameraOrbitPanType.HoriCamXVertWorldY:
                                    v3DirectionPosition = Vector3.up;
                                    break;
                                default:
                                    break;
                            }
                            
                            // Converts pixel movement into world units at the sampled depth, since
                            // the view height at depth d is 2 * d * tan(fov / 2); for fov 60,
                            // depth 10 and a 54 pixel move on a 1080 pixel screen this gives 0.1 *
                            // 10 * tan(30°), about 0.58 units. The horizontal offset is also
                            // scaled by the aspect ratio.
                            float fOffsetX = 2.0f * (v2Delta.x / Camera.pixelWidth) * _fDepth * Mathf.Tan((CameraHelper.GetFieldOfViewFromProjectionMatrix(Camera) * 0.5f) * MathHelper.DegreeToRadian) * Camera.aspect;
                            float fOffsetY = 2.0f * (v2Delta.y / Camera.pixelHeight) * _fDepth * Mathf.Tan((CameraHelper.GetFieldOfViewFromProjectionMatrix(Camera) * 0.5f) * MathHelper.DegreeToRadian);

                            Vector3 v3UpDrag = (v3DirectionPosition * fOffsetY) + (v3Right * fOffsetX);
                            Vector3 v3TargetMove = TargetInput + v3UpDrag;
                            // The moved target is snapped onto the collider when restriction
                            // applies.
                            TargetInput = ClosestPointOnCollider(v3TargetMove);
                        }
                    }
                }
            }

            if (!bMoveHoriEnable && e.Source == EPointerSource.PointerSourceTouch && InputProcessor.Instance.GetPointerCountSinceFirstDown() == 2)
            {
                if (_bEnableDrag)
                {
                    // For pan types other than HoriCamXVertCamY, a two-finger gesture zooms by the
                    // pinch delta in screen-relative units.
                    float fDelta = InputHelper.PixelToScreenSizeRelative(InputProcessor.Instance.GetTouchPinch());
                    ZoomCamera(fDelta * cis.ZoomResult);
                }
            }
		}

        /// <summary>
        /// Only the sign of the wheel value is used, so each event zooms one fixed step; positive
        /// scroll maps to -1, which shortens the distance, and input over blockable UI is ignored.
        /// </summary>
        private void HandleWheel(object sender, AxisEventArgs e)
        {
            SetInputSensitivityProfile(EPointerSource.PointerSourceMouse);
			CameraInputSensitivity cis = InputSensitivityProfile;
			if(cis == null)
			{
				return;
			}
			if(!UIRaycaster.Instance.PointerOverBlockable(InputHelper.GetPointerPosition(EPointerSource.PointerSourceMouse)))
			{
                float fInput = e.FValue > 0.0f ? -1.0f : 1.0f;
                ZoomCamera(fInput * cis.ZoomResult);
			}
        }

        /// <summary>
        /// The step is proportional to the current smoothed distance, so zoom speed scales with how
        /// far out the camera is; for distance 10 and delta -0.1 the desired distance drops by 1.
        /// </summary>
        private void ZoomCamera(float delta)
        {
            OnUserInput();
            float fCameraRaise = delta * _cameraStateCurrentPartial._fDistance;
            float fDistanceNew = DistanceInput + fCameraRaise;
            // The lower bound is 0 when the push threshold is positive, letting ManualManipulation
            // turn the shortfall into forward target motion; otherwise it is DistanceMin.
            DistanceInput = Mathf.Clamp(fDistanceNew, _fDistancePushTargetThreshhold > 0.0f ? 0.0f : DistanceMin, DistanceMax);
        }

        public override void RegisterInput()
        {
            base.RegisterInput();

            // Adds the pointer and scroll wheel handlers after the base registration, then calls
            // RegisterInputPost.
            InputProcessor.Instance.RegisterPointerUp(new PointerUpEvent(HandlePointerUp));
            InputProcessor.Instance.RegisterPointerDown(new PointerDownEvent(HandlePointerDown));
            InputProcessor.Instance.RegisterPointerDrag(new PointerDragEvent(HandlePointerDrag));
            InputProcessor.Instance.RegisterAxis("Mouse ScrollWheel", new AxisEvent(HandleWheel));

            RegisterInputPost();
        }

        public override void UnregisterInput()
        {
            base.UnregisterInput();

            // Removes the same handlers with new delegate instances built from the same methods.
            InputProcessor.Instance.UnregisterPointerUp(new PointerUpEvent(HandlePointerUp));
            InputProcessor.Instance.UnregisterPointerDown(new PointerDownEvent(HandlePointerDown));
            InputProcessor.Instance.UnregisterPointerDrag(new PointerDragEvent(HandlePointerDrag));
            InputProcessor.Instance.UnregisterAxis("Mouse ScrollWheel", new AxisEvent(HandleWheel));

            UnregisterInputPost();
        }

#endregion

#region Misc

        /// <summary>
        /// Returns the point unchanged when there is no active preset, including during
        /// interpolation, or when restriction is off. Otherwise it returns the closest point on the
        /// preset's collider, which is enabled only for the query and disabled again afterwards.
        /// </summary>
        public Vector3 ClosestPointOnCollider(Vector3 position)
        {
            if (CameraOrbitPreset == null || !_cameraStateCurrentPartial.MovementRestriction)
            {
                return position;
            }

            position = ToWorldPoint(position);

            CameraOrbitPreset.Collider.enabled = true;
            Vector3 v3Target = CameraOrbitPreset.Collider.ClosestPoint(position);
            CameraOrbitPreset.Collider.enabled = false;

            v3Target = ToLocalPoint(v3Target);
            return v3Target;
        }

        /// <summary>
        /// Keeps the view direction but reverses the up vector; for example elevation 30 and azimut
        /// 10 become 150 and 190, which look the same way with the camera upside down.
        /// </summary>
        public void FlipUpsideDown()
        {
            Elevation = MathHelper.ModAngle(180.0f - Elevation);
            Azimut = MathHelper.ModAngle(Azimut + 180.0f);
        }

        public override CameraSmoothing GetCameraSmoothing()
        {
            return _cameraSmoothingCurrent;
        }

        /// <summary>
        /// Converts the target input between parent-relative and world form: the old parent's
        /// position is added back and the new parent's position subtracted; for a target at (5,0,0)
        /// and a new parent at (2,0,0) the stored offset becomes (3,0,0).
        /// </summary>
        public void SetParent(Transform t)
        {
            if (t == _transformParentTo)
            {
                return;
            }

            Vector3 v3Target = TargetInput;
            if (_transformParentTo != null)
            {
                v3Target += _transformParentTo.position;
            }

            _transformParentTo = t;

            if (_transformParentTo != null)
            {
                v3Target -= _transformParentTo.position;
            }

            // Both the desired and the actual target take the converted value.
            TargetInput = _cameraStateCurrentPartial._v3PositionTarget = v3Target;
        }

        public Transform Parent
        {
            // The getter reports the transform's real parent, while the setter routes through
            // SetParent.
            get { return transform.parent; }
            set { SetParent(value); }
        }

        /// <summary>
        /// All four conversions return their argument unchanged, so local and world coordinates are
        /// the same throughout this controller.
        /// </summary>
        public Vector3 ToLocalPoint(Vector3 worldValue)
        {
            // NO CONVERSION NEEDED
            return worldValue;
        }
        public Vector3 ToWorldPoint(Vector3 localValue)
        {
            // NO CONVERSION NEEDED
            return localValue;
            
        }
        public Vector3 ToLocalVector(Vector3 worldValue)
        {
            // NO CONVERSION NEEDED
            return worldValue;
        }
        public Vector3 ToWorldVector(Vector3 localValue)
        {
            // NO CONVERSION NEEDED
            return localValue;
        }

        /// <summary>
        /// Chooses the vertical pan axis for mouse panning, and whether two fingers solve a pinch
        /// against the frustum or zoom by pinch delta.
        /// </summary>
        public enum ECameraOrbitPanType
        {
            HoriCamXVertCamY,
            HoriCamXVertCamZFlat,
            HoriCamXVertWorldY,
        };
        /// <summary>
        /// None disables both per-frame update paths.
        /// </summary>
        public enum UpdateMode
        {
            Update,
            LateUpdate,
            None
        };

        #endregion
    }
}
