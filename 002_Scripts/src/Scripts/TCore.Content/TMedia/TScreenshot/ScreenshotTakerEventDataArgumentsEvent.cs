/*
 * Serializable UnityEvent carrying capture event data, so the inspector can display it.
 */
using UnityEngine.Events;

namespace NordaVan.TCoreContent.TMedia.TScreenshot
{
    [System.Serializable]
    public class ScreenshotTakerEventDataArgumentsEvent : UnityEvent<ScreenshotTakerEventData>
    {
    }
}
