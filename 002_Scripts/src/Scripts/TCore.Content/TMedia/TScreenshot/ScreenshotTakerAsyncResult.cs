/*
 * Mutable holder through which an asynchronous capture hands back its texture.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.TCoreContent.TMedia.TScreenshot
{
    [System.Serializable]
    public class ScreenshotTakerAsyncResult
    {
        public Texture2D Texture
        {
            get;
            set;
        }
    }
}
