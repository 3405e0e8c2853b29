/*
 * Throttles rendering through Unity's OnDemandRendering. While idle, a frame is rendered only once
 * every 60 frames. Every frame is rendered while a key or mouse button is held, the camera
 * controller is interpolating, or the FairMode animation is playing. Update re-evaluates this each
 * frame from the camera controller and animation flag, which are cached by handlers subscribed in
 * Start. An optional Text shows the effective render rate and whether the current frame renders.
 */
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TUtilities;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class OnDemandRenderingSW : MonoBehaviour
{
    /// <summary>
    /// Used both as the target frame rate and as the idle render interval. Example: 60 frames per
    /// second divided by an interval of 60 gives about one rendered frame per second when idle.
    /// </summary>
    private const int IdleFrameIntervall = 60;

    [SerializeField]
    private Text _textCounter;

    private FairMode _fairMode;
    /// <summary>
    /// Searches the scene lazily. While no FairMode exists, each access repeats FindObjectOfType.
    /// </summary>
    private FairMode FairMode
    {
        get
        {
            if(_fairMode == null)
            {
                _fairMode = FindObjectOfType<FairMode>();
            }
            return _fairMode;
        }
    }
    private bool _fairModeAnimationPlaying;

    private CameraController _cameraController;

    private void Start()
    {
        Application.targetFrameRate = IdleFrameIntervall;
        // Starts in idle mode; Update overrides this from the next frame on.
        OnDemandRendering.renderFrameInterval = IdleFrameIntervall;
        Register();
    }

    private void OnDestroy()
    {
        Unregister();
    }

    private void Update()
    {
        bool anyKey = false;
        if (anyKey || Input.anyKey|| (_cameraController != null && _cameraController.ValueInterpolationCount > 0) || _fairModeAnimationPlaying)
        {
            OnDemandRendering.renderFrameInterval = 1;
        }
        else
        {
            OnDemandRendering.renderFrameInterval = IdleFrameIntervall;
        }
        if(_textCounter != null)
        {
            // "D2" pads the rate to two digits, for example 1 becomes "01".
            _textCounter.text = OnDemandRendering.effectiveRenderFrameRate.ToString("D2") + " " + OnDemandRendering.willCurrentFrameRender;
        }
    }

    private void Register()
    {
        // Clears an existing camera subscription first so Register cannot add the handler twice.
        Unregister();
        if(CameraManager.Instance != null)
        {
            CameraManager.Instance.MainCameraControllerChanged += HandleCameraControllerChanged;
            // Called once directly so a controller that already existed before subscribing is
            // picked up.
            HandleCameraControllerChanged(CameraManager.CurrentCameraController);
        }
        if(FairMode != null)
        {
            FairMode.AnimationPlayingChanged.AddListener(HandleFairModeAnimationPlayingChanged);
            // Reads the current animation state, since the event only reports later changes.
            HandleFairModeAnimationPlayingChanged(FairMode.AnimationPlaying);
        }
    }

    private void Unregister()
    {
        if (CameraManager.InstanceQuery != null)
        {
            CameraManager.InstanceQuery.MainCameraControllerChanged -= HandleCameraControllerChanged;
        }
    }

    private void HandleCameraControllerChanged(CameraController cameraController)
    {
        _cameraController = cameraController;
    }

    private void HandleFairModeAnimationPlayingChanged(bool value)
    {
        _fairModeAnimationPlaying = value;
    }
}
