/*
 * Swaps the live main camera for a still frame while the update step reports UpdateInit. Freezing
 * disables the main camera and asks the ScreenshotTaker to capture it. The canvas, whose RawImage
 * shows the captured texture, appears only when the capture callback arrives. Any other step
 * result re-enables the camera and hides the canvas.
 */
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TUtilities;
using NordaVan.TCoreContent.TMedia.TScreenshot;
using UnityEngine;
using UnityEngine.UI;

public class FreezeCameraFrame : MonoBehaviour {
    [SerializeField] private ScreenshotTaker _screenshotTaker;
    [SerializeField] private RawImage _image;
    [SerializeField] private GameObject _canvas;

    public Camera RenderCamera {
        get {
            if (CameraManager.Instance == null || CameraManager.Instance.CameraControllerMain == null) {
                return null;
            }

            return CameraManager.Instance.CameraControllerMain.Camera;
        }
    }

    /// <summary>
    /// Null until the first step, so the first call always freezes or unfreezes; after that, a step
    /// that keeps the same state does nothing.
    /// </summary>
    private bool? _isFrozen = null;
    public void HandleUpdateStep(UpdateLogicStepResult stepResult) {
        bool freeze = false;
        if (stepResult.Result == UpdateLogicResult.UpdateInit) {
            freeze = true;
        }

        if (_isFrozen.HasValue && _isFrozen.Value == freeze) {
            return;
        }

        _isFrozen = freeze;

        if (freeze) {
            Freeze();
        } else {
            Unfreeze();
        }
    }

    private void Unfreeze() {
        Camera cam = RenderCamera;
        if (cam != null) {
            cam.enabled = true;
        }

        if (_canvas != null) {
            _canvas.SetActive(false);
        }
    }

    private void Freeze() {
        Camera cam = RenderCamera;
        if (cam == null) {
            return;
        }

        cam.enabled = false;
        ScreenshotTakerCallbacks callbacks = new ScreenshotTakerCallbacks();
        callbacks.OnCaptureDone.AddListener(HandleScreenshotTaken);
        ScreenshotTakerInfo snapshotInfo = _screenshotTaker.GetInfoCopy();
        // The capture targets the main camera, whatever camera the taker's info held.
        snapshotInfo.Camera = cam;
        _screenshotTaker.TakeScreenshot(snapshotInfo, callbacks);
    }

    private void HandleScreenshotTaken(ScreenshotTakerEventData data) {
        if (_image != null) {
            _image.texture = data.Tex2DResult;
        }

        if (_canvas != null) {
            _canvas.SetActive(true);
        }
    }
}
