/*
 * Groups the four capture events (begin, camera setup, progress and done) so they can be wired in
 * the inspector and passed to a screenshot taker as one object.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.TCoreContent.TMedia.TScreenshot
{
    [System.Serializable]
    public class ScreenshotTakerCallbacks
    {
        /// <summary>
        /// Inline initialisation means each event exists even before serialization fills it; the
        /// getters below only read, so callers add listeners rather than replace the events.
        /// </summary>
        [SerializeField]
        private ScreenshotTakerEventDataArgumentsEvent _onCaptureBegin = new ScreenshotTakerEventDataArgumentsEvent();

        [SerializeField]
        private ScreenshotTakerEventDataArgumentsEvent _onCameraSetup = new ScreenshotTakerEventDataArgumentsEvent();

        [SerializeField]
        private ScreenshotTakerEventDataArgumentsEvent _onCaptureProgress = new ScreenshotTakerEventDataArgumentsEvent();
        
        [SerializeField]
        private ScreenshotTakerEventDataArgumentsEvent _onCaptureDone = new ScreenshotTakerEventDataArgumentsEvent();

        public ScreenshotTakerEventDataArgumentsEvent OnCaptureBegin => _onCaptureBegin;
        public ScreenshotTakerEventDataArgumentsEvent OnCameraSetup => _onCameraSetup;
        public ScreenshotTakerEventDataArgumentsEvent OnCaptureProgress => _onCaptureProgress;
        public ScreenshotTakerEventDataArgumentsEvent OnCaptureDone => _onCaptureDone;
    }
}
