using System.Collections;
using UnityEngine;

namespace NordaVan.TCoreContent.TMedia.TScreenshot
{
    /// <summary>
    /// Captures the whole screen through ScreenCapture. The camera in the info is only passed along
    /// in the event data.
    /// </summary>
    public class ScreenshotTakerUnity : ScreenshotTaker
    {
        [SerializeField] private ScreenshotTakerInfo _info;

        public override ScreenshotTakerInfo GetInfoCopy()
        {
            return new ScreenshotTakerInfo(_info);
        }

        public override void TakeScreenshot(Camera camera)
        {
            ScreenshotTakerInfo info = new ScreenshotTakerInfo(_info);
            info.Camera = camera;

            TakeScreenshot(info, Callbacks);
        }
        /// <summary>
        /// Always yields a null texture in the synchronous path, but still fires begin, setup and
        /// done callbacks so listeners see a complete cycle.
        /// </summary>
        public override Texture2D TakeScreenshot(ScreenshotTakerInfo info, ScreenshotTakerCallbacks callbacks)
        {
            if (info == null || !info.Validate())
                return null;

            ScreenshotTakerEventData eventData = new ScreenshotTakerEventData(info.Camera, info);

            //begin
            InvokeOnCaptureBegin(eventData, callbacks);

            //camera setup
            InvokeOnCameraSetup(eventData, callbacks);

            //synchron result
            Texture2D result2D = null;

            //problem with async call, would be able to do this in post render callbacks
            Debug.LogWarning("[ScreenshotTakerUnity.TakeScreenshot] This function is only available in async call or set SCREENSHOTTAKER_UNITY_UNSAFE");

            //set resulting texture of current rendering, possible switch back to sync data
            eventData.Tex2DResult = result2D;

            //done, screenshot taken
            InvokeOnCaptureDone(eventData, callbacks);

            return result2D;
        }

        public override void TakeScreenshotAsync(Camera camera)
        {
            ScreenshotTakerInfo infoCopy = new ScreenshotTakerInfo(_info);
            infoCopy.Camera = camera;

            // Unity cannot start a coroutine on an inactive GameObject.
            gameObject.SetActive(true);
            StartCoroutine(TakeScreenshotAsync(infoCopy, Callbacks, null));
        }
        public override IEnumerator TakeScreenshotAsync(ScreenshotTakerInfo info, ScreenshotTakerCallbacks callbacks, ScreenshotTakerAsyncResult result)
        {
            if (info == null || !info.Validate())
                yield break;

            ScreenshotTakerEventData eventData = new ScreenshotTakerEventData(info.Camera, info);

            //before begin
            float timeScale = Time.timeScale;
            if (info.FreezeTime)
                Time.timeScale = 0;
            int frameCounter = 0;
            // Each yield waits one frame. A delay of zero or less skips the loop.
            for (frameCounter = 0; frameCounter < info.DelayFramesBeforeBegin; ++frameCounter)
            {
                yield return null;
            }

            //don't manipulate camera until after the async screenshot has started

            //begin
            InvokeOnCaptureBegin(eventData, callbacks);

            //after begin
            for (frameCounter = 0; frameCounter < info.DelayFramesAfterBegin; ++frameCounter)
            {
                yield return null;
            }

            //camera setup
            InvokeOnCameraSetup(eventData, callbacks);

            //after camera setup
            for (frameCounter = 0; frameCounter < info.DelayFramesAfterCameraSetup; ++frameCounter)
            {
                yield return null;
            }

            //render scene
            Texture2D result2D = null;
            // ScreenCapture must run after the frame has finished rendering, otherwise the screen
            // contents are not ready.
            yield return new UnityEngine.WaitForEndOfFrame();
            // The argument is a supersize factor, cast to int. For example, 2 doubles width and
            // height.
            result2D = ScreenCapture.CaptureScreenshotAsTexture((int)info.RenderSizeRelative);

            //set resulting texture of current rendering, possible switch back to sync data
            eventData.Tex2DResult = result2D;

            //done, screenshot taken
            InvokeOnCaptureDone(eventData, callbacks);

            //after everything done
            if (result != null)
                result.Texture = result2D;
            // Puts back the time scale saved before FreezeTime set it to zero.
            Time.timeScale = timeScale;
        }
    }
}
