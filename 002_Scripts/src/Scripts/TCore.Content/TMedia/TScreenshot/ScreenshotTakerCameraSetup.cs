/*
 * Provides handlers with the event-data signature, so they can be hooked to a screenshot taker's
 * events to prepare the capture camera. The handlers copy from the info's camera or from a preset,
 * or reset the projection and aspect. Each handler returns silently when a camera it needs is
 * missing.
 */
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCoreContent.TMedia.TScreenshot
{
    public class ScreenshotTakerCameraSetup : MonoBehaviour
    {
        [SerializeField] private Camera _preset;

        /// <summary>
        /// Selects which settings CopySettings takes from _preset.
        /// </summary>
        [SerializeField, EnumFlags] private CameraHelper.ECameraCopyFlags _copyFlags;
        
        private bool CameraValid(ScreenshotTakerEventData arg)
        {
            return arg != null && arg.Camera != null;
        }

        /// <summary>
        /// Also requires the two cameras to differ, so a camera is never copied onto itself.
        /// </summary>
        private bool CamerasValid(ScreenshotTakerEventData arg)
        {
            return arg != null && arg.Camera != null &&
                   arg.Info != null && arg.Info.Camera != null &&
                   arg.Camera != arg.Info.Camera;
        }

        public void CopyFrom(ScreenshotTakerEventData arg)
        {
            if (!CamerasValid(arg)) return;

            arg.Camera.CopyFrom(arg.Info.Camera);
        }

        public void CopyProjectionMatrix(ScreenshotTakerEventData arg)
        {
            if (!CamerasValid(arg)) return;

            arg.Camera.projectionMatrix = arg.Info.Camera.projectionMatrix;
        }

        public void CopySettings(ScreenshotTakerEventData arg)
        {
            // Only the event camera is needed here, because the source is the preset rather than
            // the info camera.
            if (!CameraValid(arg) || _preset == null) return;

            Camera cam = arg.Camera;
            // Passed through a local variable because the helper takes the camera by ref.
            CameraHelper.CopyCameraSettingsManual(_preset, ref cam, _copyFlags);
        }

        public void ResetProjectionMatrix(ScreenshotTakerEventData arg)
        {
            if (!CameraValid(arg)) return;

            arg.Camera.ResetProjectionMatrix();
        }

        public void ResetAspect(ScreenshotTakerEventData arg)
        {
            if (!CameraValid(arg)) return;

            arg.Camera.ResetAspect();
        }
    }
}
