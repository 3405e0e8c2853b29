/*
 * Forwards capture calls to another screenshot taker and re-raises that taker's events through its
 * own callbacks. Listeners wired to the proxy therefore receive events from whichever taker is
 * currently assigned. The target is resolved lazily from the serialized instance on first access
 * to ScreenshotTaker. Assigning a new target unsubscribes the proxy's handlers from the old
 * target's callbacks and subscribes them to the new one's.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.TCoreContent.TMedia.TScreenshot
{
    /// <summary>
    /// Proxy class to ease the connection between screenshot takers and event mergers or other screenshot takers in the
    /// hierarchy.
    ///
    /// Example: Merger assigned differently in editor to connected screenshot takers (here the proxy):
    ///
    /// merger constellation for a-sync: 
    ///                 merger             merger_child
    ///                   /                /           \
    ///      screenshotTakerProxy     screenshotTakerCRT   screenshotTakerERT
    ///                /
    ///      screenshotTakerRT
    /// 
    /// merger constellation for sync: 
    ///                 merger             merger_child
    ///                   /                /           \
    ///      screenshotTakerProxy     screenshotTakerRT    screenshotTakerERT
    ///                /
    ///      screenshotTakerRT
    /// 
    /// The proxy needs all required event callbacks for async and synchronous capturing (which is implemented by the
    /// specific screenshot taker), and have to forward those internal events.
    /// </summary>
    public partial class ScreenshotTakerProxy : ScreenshotTaker
    {
        /// <summary>
        /// Serialized default target; copied into _screenshotTaker on access while that field is
        /// still null.
        /// </summary>
        [SerializeField]
        private ScreenshotTaker _screenshotTakerInstance;

        /// <summary>
        /// Target whose events are currently subscribed. It is kept apart from the serialized field
        /// so that reassigning can unregister the previous target.
        /// </summary>
        private ScreenshotTaker _screenshotTaker;

        public ScreenshotTaker ScreenshotTaker
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed taker as null, so a
                // destroyed target is replaced by the serialized instance on the next access.
                if (_screenshotTaker == null)
                {
                    // Assigns through the setter so the handlers get registered.
                    ScreenshotTaker = _screenshotTakerInstance;
                }

                return _screenshotTaker;
            }
            set
            {
                // Skipping an equal assignment avoids re-registering the same handlers.
                if (value == _screenshotTaker)
                    return;
                // The old target is unsubscribed first; otherwise it would keep raising the
                // proxy's events after being replaced.
                Unregister(_screenshotTaker);

                _screenshotTaker = value;
                Register(_screenshotTaker);
            }
        }

        private void Unregister(ScreenshotTaker screenshotTaker)
        {
            if (screenshotTaker == null || screenshotTaker.Callbacks == null)
                return;

            if (screenshotTaker.Callbacks.OnCaptureBegin != null)
            {
                screenshotTaker.Callbacks.OnCaptureBegin.RemoveListener(HandleOnCaptureBegin);
            }

            if (screenshotTaker.Callbacks.OnCaptureDone != null)
            {
                screenshotTaker.Callbacks.OnCaptureDone.RemoveListener(HandleOnCaptureDone);
            }

            if (screenshotTaker.Callbacks.OnCaptureProgress != null)
            {
                screenshotTaker.Callbacks.OnCaptureProgress.RemoveListener(HandleOnCaptureProgress);
            }
            
            if (screenshotTaker.Callbacks.OnCameraSetup != null)
            {
                screenshotTaker.Callbacks.OnCameraSetup.RemoveListener(HandleOnCameraSetup);
            }
        }

        private void Register(ScreenshotTaker screenshotTaker)
        {
            // Removing before adding keeps each handler subscribed at most once, even if Register
            // runs twice on the same taker.
            Unregister(screenshotTaker);

            if (screenshotTaker == null || screenshotTaker.Callbacks == null)
                return;

            if (screenshotTaker.Callbacks.OnCaptureBegin != null)
            {
                screenshotTaker.Callbacks.OnCaptureBegin.AddListener(HandleOnCaptureBegin);
            }

            if (screenshotTaker.Callbacks.OnCaptureDone != null)
            {
                screenshotTaker.Callbacks.OnCaptureDone.AddListener(HandleOnCaptureDone);
            }

            if (screenshotTaker.Callbacks.OnCaptureProgress != null)
            {
                screenshotTaker.Callbacks.OnCaptureProgress.AddListener(HandleOnCaptureProgress);
            }
            
            if (screenshotTaker.Callbacks.OnCameraSetup != null)
            {
                screenshotTaker.Callbacks.OnCameraSetup.AddListener(HandleOnCameraSetup);
            }
        }

        public override ScreenshotTakerInfo GetInfoCopy()
        {
            // The implicit bool of a Unity object is false when it is null or destroyed; reading
            // the property also performs the lazy lookup.
            if (!ScreenshotTaker) return null;
            return ScreenshotTaker.GetInfoCopy();
        }

        public override void TakeScreenshot(Camera camera)
        {
            // Without a target the call does nothing; the async overload below behaves the same
            // way.
            if (ScreenshotTaker)
                ScreenshotTaker.TakeScreenshot(camera);
        }

        public override void TakeScreenshotAsync(Camera camera)
        {
            if (ScreenshotTaker)
                ScreenshotTaker.TakeScreenshotAsync(camera);
        }


        /// <summary>
        /// Re-raises on the proxy's own serialized callbacks with the same data object, so Camera
        /// and Info still describe the inner taker's capture.
        /// </summary>
        private void HandleOnCaptureBegin(ScreenshotTakerEventData data)
        {
            InvokeOnCaptureBegin(data, _callbacks);
        }

        private void HandleOnCaptureProgress(ScreenshotTakerEventData data)
        {
            InvokeOnCaptureProgress(data, _callbacks);
        }

        private void HandleOnCaptureDone(ScreenshotTakerEventData data)
        {
            InvokeOnCaptureDone(data, _callbacks);
        }

        private void HandleOnCameraSetup(ScreenshotTakerEventData data)
        {
            InvokeOnCameraSetup(data, _callbacks);
        }
    }
}
