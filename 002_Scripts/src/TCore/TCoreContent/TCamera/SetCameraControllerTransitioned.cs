/*
 * Drives a CameraController's azimuth, elevation, distance, target, position and field of view
 * toward new values through transitions instead of jumps. Each setter takes a Preset, either
 * passed in or the active one, and builds a PropertyInterpolation from the preset's mode and the
 * controller's current value. Most setters then hand the target and that interpolation to the
 * controller. Field of view and the 360-degree turns instead queue the interpolation with
 * AddValueInterpolation. SetPresetActive picks the active preset by ID and it stays in use across
 * calls, falling back to a default preset that is created on demand.
 */
using UnityEngine;

namespace NordaVan.TCoreContent.TCamera
{
    using TCore.TCamera;
    using TCore.TUtilities;
    using TCore.TUtilities.TStatic;
    using TCore.TUtilities.TTypes;
    using TCore.TUtilities.TInterpolation;

    public class SetCameraControllerTransitioned : MonoBehaviour
    {
        /// <summary>
        /// Selects which PropertyInterpolationHelper factory builds a transition. Linear and
        /// LinearCurve interpolate from the current value to the target over Duration, with
        /// LinearCurve shaping it by Curve. SmoothDamp chases the target using SmoothTime and
        /// MaxSpeed and is given no start value.
        /// </summary>
        public enum ETransitionMode
        {
            Linear,
            LinearCurve,
            SmoothDamp
        }

        /// <summary>
        /// Serializable bundle of transition settings found by ID. Its fields are grouped by the
        /// mode that reads them: SmoothDamp ignores Duration and Curve, and the linear modes ignore
        /// SmoothTime and MaxSpeed. A new instance defaults to Linear with a Duration of 1.
        /// </summary>
        [System.Serializable()]
        public class Preset
        {
            /// <summary>
            /// Matched by exact string equality in SetPresetActive. ID has no setter, so a Preset
            /// created in code keeps a null ID and can only be passed to the setters directly.
            /// </summary>
            [SerializeField] private string _sID;
            [SerializeField] private ETransitionMode _mode = ETransitionMode.Linear;

            [Header("Linear + Linear Curve")]
            [SerializeField]
            private float _fDuration = 1f;
            [Header("Linear Curve")]
            [SerializeField]
            private AnimationCurve _curve;
            [Header("Smooth Damp")]
            [SerializeField]
            private float _fSmoothTime = 0.25f;
            [SerializeField]
            private float _fMaxSpeed = 100f;

            public string ID
            {
                get { return _sID; }
            }

            public ETransitionMode Mode
            {
                get { return _mode; }
                set { _mode = value; }
            }

            /// <summary>
            /// Write-only integer form of Mode, cast without a range check using enum order: 0 is
            /// Linear, 1 is LinearCurve and 2 is SmoothDamp. A value such as 5 is stored as is,
            /// matches no case in the setters' switches and leaves their interpolation null.
            /// </summary>
            public int ModeInt
            {
                set { _mode = (ETransitionMode)value; }
            }

            public float Duration
            {
                get { return _fDuration; }
                set { _fDuration = value; }
            }

            public AnimationCurve Curve
            {
                get { return _curve;}
                set { _curve = value; }
            }

            public float SmoothTime
            {
                get { return _fSmoothTime; }
                set { _fSmoothTime = value; }
            }

            public float MaxSpeed
            {
                get { return _fMaxSpeed; }
                set { _fMaxSpeed = value; }
            }
        }

        /// <summary>
        /// Every setter and offset method returns without effect while this is null.
        /// </summary>
        [SerializeField] private CameraController _cc;
        public CameraController CameraController
        {
            get { return _cc; }
            set { _cc = value; }
        }

        [SerializeField] private Preset _presetDefault;
        /// <summary>
        /// Returns the serialized default preset. When none was assigned, it creates one with the
        /// field-initializer defaults and an empty curve, then caches it in the field so later
        /// calls and PresetActive share that instance.
        /// </summary>
        private Preset PresetDefault
        {
            get
            {
                if (_presetDefault == null)
                {
                    _presetDefault = new Preset();
                    _presetDefault.Curve = new AnimationCurve();
                }
                return _presetDefault;
            }
        }

        /// <summary>
        /// Candidates for SetPresetActive. The first element with a matching ID wins, so a later
        /// preset with a duplicate ID is never selected.
        /// </summary>
        [SerializeField] private Preset[] _presets;

        private Preset _presetActive;
        /// <summary>
        /// Reading never yields null, because an unset or null-assigned active preset resolves to
        /// PresetDefault. Assigning null therefore resets the selection to the default on the next
        /// read.
        /// </summary>
        private Preset PresetActive
        {
            get
            {
                if (_presetActive == null)
                {
                    _presetActive = PresetDefault;
                }

                return _presetActive;
            }
            set
            {
                _presetActive = value;
            }
        }

        #region Basic Functions
        /// <summary>
        /// Makes the preset with this ID the one used by every setter called without an explicit
        /// preset. An empty list or an empty id selects the default silently, while an unknown id
        /// logs a warning and also selects the default.
        /// </summary>
        public void SetPresetActive(string id)
        {
            if (DotNetHelper.NullOrEmpty(_presets) || string.IsNullOrEmpty(id))
            {
                // The raw field may be null here; the PresetActive getter still resolves it to the
                // default on the next read.
                PresetActive = _presetDefault;
                return;
            }

            // Array.Find scans in order and returns the first match, or null when none matches.
            Preset p = System.Array.Find(_presets, x => x.ID == id);
            if (p == null)
            {
                Debug.LogWarning("[SetCameraControllerTransitioned.SetPresetActive] Preset id: " + id + " not found");
            }

            PresetActive = p ?? PresetDefault;
        }
        #endregion

        /// <summary>
        /// Relative rotation: with Azimut at 30 and value 15, the active preset animates to 45.
        /// </summary>
        public void SetAzimutOffset(float value)
        {
            if (CameraController != null)
            {
                SetAzimut(CameraController.Azimut + value);
            }
        }

        public void SetAzimut(float value)
        {
            SetAzimut(value, PresetActive);
        }

        /// <summary>
        /// Returns early on a null preset or a missing controller, so nothing is built or sent. The
        /// switch reads only the fields its mode uses; if Mode matches no case, pi stays null and
        /// is passed to the controller as is.
        /// </summary>
        public void SetAzimut(float value, Preset preset)
        {
            if (preset == null)
                return;

            CameraController cameraController = CameraController;
            if (cameraController == null)
                return;
                
            // Create value interpolation for current preset
            PropertyInterpolation pi = null;
            switch (preset.Mode)
            {
                // The Angle value type marks Azimut as an angle for the interpolator; the
                // Distance, Target and Position setters leave this argument out.
                case ETransitionMode.Linear:
                    pi = PropertyInterpolationHelper.GetLinearTimeInterpolation(
                        cameraController
                        , "Azimut"
                        , preset.Duration
                        , cameraController.Azimut, value
                        , InterpolationInterpolator.InterpolationValueType.Angle
                    );
                    break;
                case ETransitionMode.LinearCurve:
                    // LinearCurve passes preset.Curve. A PresetDefault created in code supplies an
                    // empty AnimationCurve here rather than null.
                    pi = PropertyInterpolationHelper.GetLinearCurveInterpolation(
                        cameraController
                        , "Azimut"
                        , preset.Duration
                        , preset.Curve
                        , cameraController.Azimut, value
                        , InterpolationInterpolator.InterpolationValueType.Angle
                    );
                    break;
                case ETransitionMode.SmoothDamp:
                    // SmoothDamp receives only the target, with no start value, unlike the two
                    // linear modes.
                    pi = PropertyInterpolationHelper.GetSmoothDampInterpolation(
                        cameraController
                        , "Azimut"
                        , preset.SmoothTime
                        , preset.MaxSpeed
                        , value
                        , InterpolationInterpolator.InterpolationValueType.Angle
                    );
                    break;
            }

            // Set target with interpolation to override defaults.
            cameraController.SetAzimut(
                value
                , pi
            );
        }

        /// <summary>
        /// Adds value to the current Elevation, so 10 plus -5 requests 5 through the active preset.
        /// </summary>
        public void SetElevationOffset(float value)
        {
            if (CameraController != null)
            {
                SetElevation(CameraController.Elevation + value);
            }
        }

        public void SetElevation(float value)
        {
            SetElevation(value, PresetActive);
        }

        /// <summary>
        /// Same flow as SetAzimut with an explicit preset, applied to Elevation and likewise
        /// passing the Angle value type.
        /// </summary>
        public void SetElevation(float value, Preset preset)
        {
            if (preset == null)
                return;

            CameraController cameraController = CameraController;
            if (cameraController == null)
                return;

            // Create value interpolation for current preset
            PropertyInterpolation pi = null;
            switch (preset.Mode)
            {
                case ETransitionMode.Linear:
                    pi = PropertyInterpolationHelper.GetLinearTimeInterpolation(
                        cameraController
                        , "Elevation"
                        , preset.Duration
                        , cameraController.Elevation, value
                        , InterpolationInterpolator.InterpolationValueType.Angle
                    );
                    break;
                case ETransitionMode.LinearCurve:
                    pi = PropertyInterpolationHelper.GetLinearCurveInterpolation(
                        cameraController
                        , "Elevation"
                        , preset.Duration
                        , preset.Curve
                        , cameraController.Elevation, value
                        , InterpolationInterpolator.InterpolationValueType.Angle
                    );
                    break;
                case ETransitionMode.SmoothDamp:
                    pi = PropertyInterpolationHelper.GetSmoothDampInterpolation(
                        cameraController
                        , "Elevation"
                        , preset.SmoothTime
                        , preset.MaxSpeed
                        , value
                        , InterpolationInterpolator.InterpolationValueType.Angle
                    );
                    break;
            }

            // Set target with interpolation to override defaults.
            cameraController.SetElevation(
                value
                , pi
            );
        }

        /// <summary>
        /// Adds value to the current Distance, so 8 plus 2 requests 10 through the active preset.
        /// </summary>
        public void SetDistanceOffset(float value)
        {
            if (CameraController != null)
            {
                SetDistance(CameraController.Distance + value);
            }
        }

        public void SetDistance(float value)
        {
            SetDistance(value, PresetActive);
        }

        /// <summary>
        /// Distance is interpolated as a plain value with no Angle type, otherwise following the
        /// SetAzimut flow.
        /// </summary>
        public void SetDistance(float value, Preset preset)
        {
            if (preset == null)
                return;

            CameraController cameraController = CameraController;
            if (cameraController == null)
                return;

            // Create value interpolation for current preset
            PropertyInterpolation pi = null;
            switch (preset.Mode)
            {
                case ETransitionMode.Linear:
                    pi = PropertyInterpolationHelper.GetLinearTimeInterpolation(
                        cameraController
                        , "Distance"
                        , preset.Duration
                        , cameraController.Distance, value
                    );
                    break;
                case ETransitionMode.LinearCurve:
                    pi = PropertyInterpolationHelper.GetLinearCurveInterpolation(
                        cameraController
                        , "Distance"
                        , preset.Duration
                        , preset.Curve
                        , cameraController.Distance, value
                    );
                    break;
                case ETransitionMode.SmoothDamp:
                    pi = PropertyInterpolationHelper.GetSmoothDampInterpolation(
                        cameraController
                        , "Distance"
                        , preset.SmoothTime
                        , preset.MaxSpeed
                        , value
                    );
                    break;
            }

            // Set target with interpolation to override defaults.
            cameraController.SetDistance(
                value
                , pi
            );
        }

        /// <summary>
        /// Vector offset: a Target of (1,0,2) plus (0,1,0) requests (1,1,2) using the active
        /// preset.
        /// </summary>
        public void SetTargetOffset(Vector3 value)
        {
            if (CameraController != null)
            {
                SetTarget(CameraController.Target + value);
            }
        }

        public void SetTarget(Vector3 value)
        {
            SetTarget(value, PresetActive);
        }

        /// <summary>
        /// Same mode switch as the float setters, building the interpolation over the Vector3
        /// Target with no value type argument.
        /// </summary>
        public void SetTarget(Vector3 value, Preset preset)
        {
            if (preset == null)
                return;

            CameraController cameraController = CameraController;
            if (cameraController == null)
                return;

            // Create value interpolation for current preset
            PropertyInterpolation pi = null;
            switch (preset.Mode)
            {
                case ETransitionMode.Linear:
                    pi = PropertyInterpolationHelper.GetLinearTimeInterpolation(
                        cameraController
                        , "Target"
                        , preset.Duration
                        , cameraController.Target, value
                    );
                    break;
                case ETransitionMode.LinearCurve:
                    pi = PropertyInterpolationHelper.GetLinearCurveInterpolation(
                        cameraController
                        , "Target"
                        , preset.Duration
                        , preset.Curve
                        , cameraController.Target, value
                    );
                    break;
                case ETransitionMode.SmoothDamp:
                    pi = PropertyInterpolationHelper.GetSmoothDampInterpolation(
                        cameraController
                        , "Target"
                        , preset.SmoothTime
                        , preset.MaxSpeed
                        , value
                    );
                    break;
            }

            // Set target with interpolation to override defaults.
            cameraController.SetTarget(
                value
                , pi
            );
        }

        public void SetPositionOffset(Vector3 value)
        {
            if (CameraController != null)
            {
                SetPosition(CameraController.Position + value);
            }
        }

        public void SetPosition(Vector3 value)
        {
            SetPosition(value, PresetActive);
        }

        /// <summary>
        /// Same flow as SetTarget, applied to the controller's Position vector.
        /// </summary>
        public void SetPosition(Vector3 value, Preset preset)
        {
            if (preset == null)
                return;

            CameraController cameraController = CameraController;
            if (cameraController == null)
                return;

            // Create value interpolation for current preset
            PropertyInterpolation pi = null;
            switch (preset.Mode)
            {
                case ETransitionMode.Linear:
                    pi = PropertyInterpolationHelper.GetLinearTimeInterpolation(
                        cameraController
                        , "Position"
                        , preset.Duration
                        , cameraController.Position, value
                    );
                    break;
                case ETransitionMode.LinearCurve:
                    pi = PropertyInterpolationHelper.GetLinearCurveInterpolation(
                        cameraController
                        , "Position"
                        , preset.Duration
                        , preset.Curve
                        , cameraController.Position, value
                    );
                    break;
                case ETransitionMode.SmoothDamp:
                    pi = PropertyInterpolationHelper.GetSmoothDampInterpolation(
                        cameraController
                        , "Position"
                        , preset.SmoothTime
                        , preset.MaxSpeed
                        , value
                    );
                    break;
            }

            // Set target with interpolation to override defaults.
            cameraController.SetPosition(
                value
                , pi
            );
        }

        public void SetFieldOfViewOffset(float value)
        {
            if (CameraController != null)
            {
                SetFieldOfView(CameraController.FieldOfView + value);
            }
        }

        public void SetFieldOfView(float value)
        {
            SetFieldOfView(value, PresetActive);
        }

        /// <summary>
        /// Builds the interpolation like the other setters but has no SetFieldOfView call that
        /// carries value. Instead it queues pi with AddValueInterpolation, so the target reaches
        /// the controller only inside pi, and an unmatched Mode passes just a null interpolation.
        /// </summary>
        public void SetFieldOfView(float value, Preset preset)
        {
            if (preset == null)
                return;

            CameraController cameraController = CameraController;
            if (cameraController == null)
                return;

            // Create value interpolation for current preset
            PropertyInterpolation pi = null;
            switch (preset.Mode)
            {
                case ETransitionMode.Linear:
                    pi = PropertyInterpolationHelper.GetLinearTimeInterpolation(
                        cameraController
                        , "FieldOfView"
                        , preset.Duration
                        , cameraController.FieldOfView, value
                    );
                    break;
                case ETransitionMode.LinearCurve:
                    pi = PropertyInterpolationHelper.GetLinearCurveInterpolation(
                        cameraController 
                        , "FieldOfView"
                        , preset.Duration
                        , preset.Curve
                        , cameraController.FieldOfView, value
                    );
                    break;
                case ETransitionMode.SmoothDamp:
                    pi = PropertyInterpolationHelper.GetSmoothDampInterpolation(
                        cameraController
                        , "FieldOfView"
                        , preset.SmoothTime
                        , preset.MaxSpeed
                        , value
                    );
                    break;
            }

            // Add value interpolation for current preset
            cameraController.AddValueInterpolation(pi, true);
        }

        /// <summary>
        /// Full turn over the active preset's Duration. Any direction of 0 or above, including 0,
        /// turns in the positive direction.
        /// </summary>
        public void Do360Direction(int direction)
        {
            DoAzimut360(direction, PresetActive.Duration, PresetActive);
        }

        /// <summary>
        /// The duration argument overrides the preset's Duration, but it has no effect when the
        /// active preset uses SmoothDamp.
        /// </summary>
        public void Do360Positive(float duration)
        {
            DoAzimut360(1, duration, PresetActive);
        }

        public void Do360Negative(float duration)
        {
            DoAzimut360(-1, duration, PresetActive);
        }

        /// <summary>
        /// Turns the azimuth by one full revolution from its current value; for example, Azimut 90
        /// with direction -1 targets -270. The duration argument replaces preset.Duration for the
        /// linear modes, while SmoothDamp uses the preset's SmoothTime and MaxSpeed. Unlike
        /// SetAzimut, no Angle value type is passed, and the result is queued with
        /// AddValueInterpolation rather than sent through SetAzimut.
        /// </summary>
        public void DoAzimut360(int direction, float duration, Preset preset)
        {
            if (preset == null)
                return;

            CameraController cameraController = CameraController;
            if (cameraController == null)
                return;

            // Calculate target
            float targetValue = cameraController.Azimut + (direction >= 0 ? 360f : -360f);

            // Create value interpolation for current preset.
            PropertyInterpolation pi = null;
            switch (preset.Mode)
            {
                case ETransitionMode.Linear:
                    pi = PropertyInterpolationHelper.GetLinearTimeInterpolation(
                        cameraController
                        , "Azimut"
                        , duration
                        , cameraController.Azimut, targetValue
                    );
                    break;
                case ETransitionMode.LinearCurve:
                    pi = PropertyInterpolationHelper.GetLinearCurveInterpolation(
                        cameraController
                        , "Azimut"
                        , duration
                        , preset.Curve
                        , cameraController.Azimut, targetValue
                    );
                    break;
                case ETransitionMode.SmoothDamp:
                    pi = PropertyInterpolationHelper.GetSmoothDampInterpolation(
                        cameraController
                        , "Azimut"
                        , preset.SmoothTime
                        , preset.MaxSpeed
                        , targetValue
                    );
                    break;
            }

            // Add value interpolation
            cameraController.AddValueInterpolation(pi, true);
        }
    }
}
