/*
 * Makes screen-space overlay canvases appear in a capture camera's render by temporarily switching
 * them to camera space on that camera. IncludeScreenSpaceUI takes camera-setup event data and
 * converts each active overlay canvas. It also rescales the canvas's CanvasScaler reference
 * resolution to the capture size and records the original value. RevertItems must be called
 * afterwards to restore overlay mode and the recorded resolutions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace NordaVan.TCoreContent.TMedia.TScreenshot
{
    /// <summary>
    /// Utility class to render ScreenSpace UI elements after camera setup by <see cref="ScreenshotTakerCameraSetup"/>.
    /// Example: Activate "IncludeScreenSpaceUI" method during camera setup event.
    /// </summary>
    public class ScreenshotTakerRenderScreenSpaceUI : MonoBehaviour
    {
        /// <summary>
        /// Records a converted canvas and the scaler reference resolution it had before conversion;
        /// the resolution stays zero when the canvas has no scaler.
        /// </summary>
        private class ScreenshotTakerRenderScreenSpaceUIItem
        {
            private Canvas _canvas;
            private Vector2 _v2ReferenceResolution;

            public Canvas Canvas => _canvas;

            public Vector2 ReferenceResolution
            {
                get => _v2ReferenceResolution;
                set => _v2ReferenceResolution = value;
            }

            public ScreenshotTakerRenderScreenSpaceUIItem(
                Canvas canvas, Vector2 referenceResolution)
            {
                _canvas = canvas;
                _v2ReferenceResolution = referenceResolution;
            }
        }


        /// <summary>
        /// Fraction of the camera's near-to-far clip range at which converted canvases are placed.
        /// </summary>
        [SerializeField, Header("Requires async mode"), Range(0, 1f)]
        private float _fPlaneDistance = 0.01f;


        private List<ScreenshotTakerRenderScreenSpaceUIItem> _items;

        public void IncludeScreenSpaceUI(ScreenshotTakerEventData arg)
        {
            if (arg == null || arg.Camera == null || arg.Info == null)
            {
                return;
            }
            Camera camera = arg.Camera;
            Canvas[] canvases = GameObject.FindObjectsOfType<Canvas>();
            if(canvases == null) return;
            if (_items == null)
                _items = new List<ScreenshotTakerRenderScreenSpaceUIItem>();
            // Clearing drops records from a previous capture, so RevertItems only restores
            // canvases converted by the latest call.
            _items.Clear();
            foreach (Canvas canvas in canvases)
            {
                // Only active overlay canvases are changed; inactive ones and those already in
                // camera or world space keep their settings.
                if (canvas.gameObject.activeInHierarchy && canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                {
                    canvas.renderMode = RenderMode.ScreenSpaceCamera;
                    canvas.worldCamera = camera;
                    // Example: near 0.3, far 1000 and factor 0.01 give 0.3 + 999.7 × 0.01 ≈ 10.3
                    // units in front of the camera.
                    canvas.planeDistance = camera.nearClipPlane + (camera.farClipPlane - camera.nearClipPlane) * _fPlaneDistance;
                    ScreenshotTakerRenderScreenSpaceUIItem item = new ScreenshotTakerRenderScreenSpaceUIItem(canvas, Vector2.zero);
                    _items.Add(item);
                    CanvasScaler scaler = canvas.gameObject.GetComponent<CanvasScaler>();
                    if (scaler != null)
                    {
                        Vector2 referenceResolution = scaler.referenceResolution;
                        item.ReferenceResolution = referenceResolution;
                        // Screen size divided by render size: a 1920-wide screen rendered at 3840
                        // gives 0.5, so a 1920 reference width becomes 960.
                        float fScaleX = (float)Screen.width / (float)arg.Info.RenderWidth;
                        float fScaleY = (float)Screen.height / (float)arg.Info.RenderHeight;
                        scaler.referenceResolution = new Vector2(referenceResolution.x * fScaleX,
                            referenceResolution.y * fScaleY);
                    }
                }
            }

            // The delay is requested only when a canvas was converted; the setter only raises it,
            // so a larger configured delay is kept.
            if (_items.Count > 0)
            {
                //DUE TO UNITY BUG it is required to wait 1-2 frame after screenspace Canvas change render mode and update....
                arg.Info.DelayFramesAfterCameraSetup = 1;
            }
        }

        /// <summary>
        /// Restores overlay mode, clears the world camera and puts back each recorded reference
        /// resolution. The list is not emptied, so calling again reapplies the same values.
        /// </summary>
        public void RevertItems()
        {
            if (_items == null)
                return;
            foreach (var item in _items)
            {
                Canvas canvas = item.Canvas;
                canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                canvas.worldCamera = null;
                CanvasScaler scaler = canvas.gameObject.GetComponent<CanvasScaler>();
                if (scaler != null)
                    scaler.referenceResolution = item.ReferenceResolution;
            }
        }
    }
}
