/*
 * Forwards both screenshot calls to ScreenshotTaker. Without one, the synchronous call returns
 * null and the asynchronous call returns an enumerator that ends immediately, so callers can still
 * run it as a coroutine.
 */
using System.Collections;
using UnityEngine;

namespace NordaVan.TCoreContent.TMedia.TScreenshot
{
    public partial class ScreenshotTakerProxy
    {
        #region Forwarding

        public override Texture2D TakeScreenshot(ScreenshotTakerInfo info, ScreenshotTakerCallbacks callbacks)
        {
            if (!ScreenshotTaker) return null;
            return ScreenshotTaker.TakeScreenshot(info, callbacks);
        }

        public override IEnumerator TakeScreenshotAsync(ScreenshotTakerInfo info, ScreenshotTakerCallbacks callbacks,
            ScreenshotTakerAsyncResult result)
        {
            if (!ScreenshotTaker) return NoScreenshot();
            return ScreenshotTaker.TakeScreenshotAsync(info, callbacks, result);
        }

        private static IEnumerator NoScreenshot()
        {
            yield break;
        }

        #endregion
    }
}
