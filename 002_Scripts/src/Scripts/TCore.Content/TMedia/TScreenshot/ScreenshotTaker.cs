/*
 * Base component for screenshot capturers. Subclasses implement capture from a camera, both
 * synchronously and as a coroutine, or from an explicit settings object and callback set. The base
 * class holds the inspector-assigned callbacks and provides one helper per callback event to raise
 * it. The Begin and End sequence hooks are empty here, so overriding them is optional.
 */
using System.Collections;
using UnityEngine;

namespace NordaVan.TCoreContent.TMedia.TScreenshot
{
    public abstract class ScreenshotTaker : MonoBehaviour
    {
        [SerializeField]
        protected ScreenshotTakerCallbacks _callbacks;

        /// <summary>
        /// Virtual so a subclass can expose a callback set other than the serialized one; the proxy
        /// subscribes to whatever this property returns.
        /// </summary>
        public virtual ScreenshotTakerCallbacks Callbacks => _callbacks;

        public virtual void BeginScreenshotSequence(ScreenshotTakerInfo info)
        {
        }

        public virtual void EndScreenshotSequence(ScreenshotTakerInfo info)
        {
        }
        
        public abstract ScreenshotTakerInfo GetInfoCopy();
        public abstract void TakeScreenshot(Camera camera);
        /// <summary>
        /// Returns the captured texture directly, whereas the Camera-only overloads return nothing.
        /// </summary>
        public abstract Texture2D TakeScreenshot(ScreenshotTakerInfo info, ScreenshotTakerCallbacks callbacks);
        public abstract void TakeScreenshotAsync(Camera camera);
        /// <summary>
        /// Runs as a coroutine; because an iterator method cannot return the texture, the result
        /// object carries it out.
        /// </summary>
        public abstract IEnumerator TakeScreenshotAsync(ScreenshotTakerInfo info, ScreenshotTakerCallbacks callbacks,
            ScreenshotTakerAsyncResult result);


        /// <summary>
        /// Both the callback set and the event are null-checked, so a subclass may pass null
        /// callbacks to raise nothing; the three helpers below follow the same pattern.
        /// </summary>
        protected void InvokeOnCaptureBegin(ScreenshotTakerEventData data, ScreenshotTakerCallbacks callbacks)
        {
            if (callbacks != null && callbacks.OnCaptureBegin != null)
            {
                callbacks.OnCaptureBegin.Invoke(data);
            }
        }

        protected void InvokeOnCaptureProgress(ScreenshotTakerEventData data, ScreenshotTakerCallbacks callbacks)
        {
            if (callbacks != null && callbacks.OnCaptureProgress != null)
            {
                callbacks.OnCaptureProgress.Invoke(data);
            }
        }
        
        protected void InvokeOnCaptureDone(ScreenshotTakerEventData data, ScreenshotTakerCallbacks callbacks)
        {
            if (callbacks != null && callbacks.OnCaptureDone != null)
            {
                callbacks.OnCaptureDone.Invoke(data);
            }
        }
        
        protected void InvokeOnCameraSetup(ScreenshotTakerEventData data, ScreenshotTakerCallbacks callbacks)
        {
            if (callbacks != null && callbacks.OnCameraSetup != null)
            {
                callbacks.OnCameraSetup.Invoke(data);
            }
        }

    }
}
