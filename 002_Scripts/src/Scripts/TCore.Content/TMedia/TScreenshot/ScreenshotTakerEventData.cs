using UnityEngine;


namespace NordaVan.TCoreContent.TMedia.TScreenshot
{
    /// <summary>
    /// Event data class holding the info / parameters for screenshot when callbacks are called.
    /// </summary>
    public class ScreenshotTakerEventData
    {
        /// <summary>
        /// Camera and Info are fixed at construction. Handlers may still change fields inside Info.
        /// </summary>
        public Camera Camera { get; private set; }
        public ScreenshotTakerInfo Info { get; private set; }

        /// <summary>
        /// Progress and Tex2DResult are written by the taker as the capture proceeds. Tex2DResult
        /// is null until a texture exists.
        /// </summary>
        public float Progress { get; set; }
        public Texture2D Tex2DResult { get; set; }

        public ScreenshotTakerEventData(Camera camera, ScreenshotTakerInfo info)
        {
            Camera = camera;
            Info = info;
        }
    }
}
