/*
 * Shows a fading gizmo around the orbit camera's target whenever the user moves the camera. The
 * gizmo is red, green and blue lines along the world X, Y and Z axes drawn in OnGUI, plus a small
 * sphere at the target. Input events from the CameraOrbit on the same GameObject are subscribed on
 * enable and removed on disable, and each event restarts the fade timer. Drawing and sphere
 * placement read CameraManager's current camera and controller, which need not be the subscribed
 * CameraOrbit.
 */
namespace NordaVan.TCoreContent.TCamera.TCameraOrbit
{
    using TCore.TCamera;
    using TCore.TCamera.TCameraOrbit;
    using TCore.TUtilities;
    using TCore.TUtilities.TStatic;
    using TCore.TUtilities.TTypes;

    using UnityEngine;

    public class CameraOrbitTargetVisualisation : MonoBehaviour
    {
        /// <summary>
        /// Bit flags so the parts can be combined. Each bit gates one element: Center gates the
        /// sphere and the others gate one axis line each. The default enables all four.
        /// </summary>
        [System.Flags]
        public enum ETargetVisualiation
        {
            Center = 1,
            Up = 2,
            Right = 4,
            Forward = 8
        }
    
        [TCore.TEditor.TUtility.TPropertyAttribute.EnumFlags]
        public ETargetVisualiation _targetVisualization = ETargetVisualiation.Center | ETargetVisualiation.Up | ETargetVisualiation.Right | ETargetVisualiation.Forward;
        /// <summary>
        /// Peak alpha of the lines, multiplied by the curve's visibility; for example, 0.1 at
        /// visibility 0.5 draws at 0.05.
        /// </summary>
        public float _fTargetVisTransparency = 0.1f;

        // Used to fade out target visualization
        private float _fTargetVisTime;
        /// <summary>
        /// Sampled at the time accumulated since the last input, using unscaled time so the fade
        /// runs regardless of timescale. The gizmo stays up until this evaluates to 0 or below, so
        /// a curve that never reaches 0 keeps it shown.
        /// </summary>
        public AnimationCurve _animationCurveTargetVisVisibility;

        /// <summary>
        /// Setting true marks the gizmo as shown and restarts the fade at time 0. Setting false
        /// only hides the sphere and leaves _bShowTripod unchanged, so the lines stop only when
        /// OnGUI sees the curve reach zero.
        /// </summary>
        private bool Show
        {
            get { return _bShowTripod; }
            set
            {
                if (value)
                {
                    _bShowTripod = value;
                    _fTargetVisTime = 0;
                }

                UpdateGoTargetVis(value);
            }
        }

        private bool _bShowTripod;
        private CameraOrbit _camera;
        /// <summary>
        /// Cached lookup of the CameraOrbit on this GameObject. Inside this class the property
        /// hides the UnityEngine.Camera type, which is why OnGUI names that type in full.
        /// </summary>
        private CameraOrbit Camera
        {
            get 
            {
                if (_camera == null)
                {
                    _camera = gameObject.GetComponent<CameraOrbit>();
                }
                return _camera;
            }
        }
        private GameObject _goTargetVis;

        /// <summary>
        /// Creates the target sphere once; it starts tiny and hidden until an input shows it.
        /// </summary>
        private void Start()
        {
            _goTargetVis = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            _goTargetVis.name = "CameraOrbitTargetVisualisation";
            _goTargetVis.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            UpdateGoTargetVis(false);
        }

        private void OnEnable()
        {
            RegisterInput();
        }

        private void OnDisable()
        {
            UnregisterInput();
            Show = false;
        }

        /// <summary>
        /// Unsubscribing first keeps repeated calls from attaching the handlers twice, and removing
        /// a handler that is not attached does nothing for C# events. Without a CameraOrbit nothing
        /// is subscribed, so Show never becomes true.
        /// </summary>
        private void RegisterInput()
        {
            if (Camera == null)
            {
                return;
            }

            UnregisterInput();
            Camera._onAzimutInputChanged += HandleUserInputAzimut;
            Camera._onElevationInputChanged += HandleUserInputElevation;
            Camera._onTargetInputChanged += HandleUserInputTarget;
            Camera._onDistanceInputChanged += HandleUserInputDistance;
        }

        private void UnregisterInput()
        {
            if (Camera == null)
            {
                return;
            }
            Camera._onAzimutInputChanged -= HandleUserInputAzimut;
            Camera._onElevationInputChanged -= HandleUserInputElevation;
            Camera._onTargetInputChanged -= HandleUserInputTarget;
            Camera._onDistanceInputChanged -= HandleUserInputDistance;
        }

        /// <summary>
        /// Runs the fade and draws the lines on each GUI call while shown. Time advances after
        /// sampling, so the first call after an input reads the curve at 0.
        /// </summary>
        private void OnGUI()
        {
            if (!Show)
            {
                UpdateGoTargetVis(false);
                return;
            }

            // Show/Hide target visualization
            float fTargetVisibility = _animationCurveTargetVisVisibility.Evaluate(_fTargetVisTime);
            _fTargetVisTime += Time.unscaledDeltaTime;
            if (fTargetVisibility <= 0)
            {
                // Clearing the flag makes the next call take the early-return branch and hide the
                // sphere.
                _bShowTripod = false;
            }

            // Calculate positions in screen space
            UnityEngine.Camera cameraRender = CameraManager.CurrentCamera;
            Vector3 pCenter = CameraManager.CurrentCameraController.GetTargetPosition();
            // The axis lines are a quarter of the current camera distance long in world units.
            float fOffset = CameraManager.CurrentCameraController.GetDistance() * 0.25f;
            
            // Show target visualization
            float fLineWidth = 4;
            float fLineAlpha = _fTargetVisTransparency * fTargetVisibility;
            Vector2 sTargetScreenSpace = cameraRender.WorldToScreenPoint(pCenter);
            // WorldToScreenPoint measures y from the bottom and GUI drawing from the top, so y is
            // flipped; each axis endpoint below gets the same flip.
            sTargetScreenSpace.y = Screen.height - sTargetScreenSpace.y;

            // Show line towards x-axis
            if ((_targetVisualization & ETargetVisualiation.Right) != 0)
            {
                Vector2 sRightScreenSpace = cameraRender.WorldToScreenPoint(pCenter + Vector3.right * fOffset);
                sRightScreenSpace.y = Screen.height - sRightScreenSpace.y;
                // Skips a line when its endpoint projects onto the target point, which would give
                // a zero-length segment.
                if (sRightScreenSpace != sTargetScreenSpace)
                {
                    Drawing.DrawLine(sRightScreenSpace, sTargetScreenSpace, Color.red, fLineWidth, false, fLineAlpha);
                }
            }

            // Show line towards y-axis
            if ((_targetVisualization & ETargetVisualiation.Up) != 0)
            {
                Vector2 sUpScreenSpace = cameraRender.WorldToScreenPoint(pCenter + Vector3.up * fOffset);
                sUpScreenSpace.y = Screen.height - sUpScreenSpace.y;
                if (sUpScreenSpace != sTargetScreenSpace)
                {
                    Drawing.DrawLine(sTargetScreenSpace, sUpScreenSpace, Color.green, fLineWidth, false, fLineAlpha);
                }
            }

            // Show line towards z-axis
            if ((_targetVisualization & ETargetVisualiation.Forward) != 0)
            {
                Vector2 sForwardScreenSpace = cameraRender.WorldToScreenPoint(pCenter + Vector3.forward * fOffset);
                sForwardScreenSpace.y = Screen.height - sForwardScreenSpace.y;
                if (sForwardScreenSpace != sTargetScreenSpace)
                {
                    Drawing.DrawLine(sTargetScreenSpace, sForwardScreenSpace, Color.blue, fLineWidth, false, fLineAlpha);
                }
            }

            UpdateGoTargetVis(true);
        }

        /// <summary>
        /// Shows the sphere only when the Center flag is set and isEnabled is true, and hides it
        /// otherwise. With a current CameraOrbit the scale is 0.25 × 2 × (distance − min) / (max −
        /// min); for a range of 1 to 11 that gives 0.25 at distance 6, 0 at the minimum and 0.5 at
        /// the maximum. Without a CameraOrbit the scale is fixed at 0.25 and the position is left
        /// unchanged.
        /// </summary>
        private void UpdateGoTargetVis(bool isEnabled)
        {
            if (_goTargetVis == null)
            {
                return;
            }

            // Get and check current camera to ensure this functionality can be used.
            CameraOrbit cameraOrbit = CameraManager.CurrentCameraController as CameraOrbit;

            if (((_targetVisualization & ETargetVisualiation.Center) != 0) && isEnabled)
            {
                _goTargetVis.SetActive(true);
                
                float fNewScale = cameraOrbit != null ? 2 * (cameraOrbit.GetDistance() - cameraOrbit.DistanceMin) / (cameraOrbit.DistanceMax - cameraOrbit.DistanceMin) : 1;
                fNewScale *= 0.25f;
                _goTargetVis.transform.localScale = new Vector3(fNewScale, fNewScale, fNewScale);
                if (cameraOrbit != null)
                {
                    _goTargetVis.transform.position = cameraOrbit.GetTargetPosition();
                }

            }
            else
            {
                _goTargetVis.SetActive(false);
            }
        }

        /// <summary>
        /// Every input kind funnels here, ignoring sender and value, and restarts the fade.
        /// </summary>
        private void HandleUserInput(object sender)
        {
            Show = true;
        }

        private void HandleUserInputTarget(object sender, Vector3 v)
        {
            HandleUserInput(sender);
        }

        private void HandleUserInputAzimut(object sender, float v)
        {
            HandleUserInput(sender);
        }

        private void HandleUserInputElevation(object sender, float v)
        {
            HandleUserInput(sender);
        }

        private void HandleUserInputDistance(object sender, float v)
        {
            HandleUserInput(sender);
        }
    }
}
