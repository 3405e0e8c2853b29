/*
 * Pairs a Unity Resolution with a full-screen flag and exposes width, height and the flag through
 * read-only properties, while the backing fields stay public and writable.
 */
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TTypes.TUnityExtended
{
    public class ResolutionExtended
    {
        public Resolution _resolution;
        public bool _bFullScreen;
        public int Width { get { return _resolution.width; } }
        public int Height { get { return _resolution.height; } }
        public bool Fullscreen {  get { return _bFullScreen; } }
        public Resolution Resolution { get { return _resolution; } }

        public ResolutionExtended(Resolution resolution, bool isFullscreen)
        {
            _resolution = resolution;
            _bFullScreen = isFullscreen;
        }

        /// <summary>
        /// Builds the Resolution from width and height alone, and its other fields keep their
        /// struct defaults.
        /// </summary>
        public ResolutionExtended(int width, int height, bool isFullscreen)
        {
            _resolution = new Resolution();
            _resolution.width = width;
            _resolution.height = height;
            _bFullScreen = isFullscreen;
        }
    }
}
