/*
 * Splits capture event data into a float progress event and a texture event, so inspector
 * listeners can bind to plain argument types.
 */
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;


namespace NordaVan.TCoreContent.TMedia.TScreenshot
{
    /// <summary>
    /// Provide EventData arguments seperate through Unity events
    /// </summary>
    public class ScreenshotTakerEventDataArgumentsEventWrapper : MonoBehaviour
    {
        [SerializeField] private FloatArgumentEvent _onProgress;

        [SerializeField] private Texture2DArgumentEvent _onResult;

        /// <summary>
        /// Both events fire on every call, regardless of which capture stage raised it.
        /// </summary>
        public void HandleEvent(ScreenshotTakerEventData arg)
        {
            if (arg == null)
                return;
            if (_onProgress != null)
                _onProgress.Invoke(arg.Progress);
            if (_onResult != null)
                _onResult.Invoke(arg.Tex2DResult);
        }
    }
}
