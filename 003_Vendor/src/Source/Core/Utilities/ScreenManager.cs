/*
 * Polls Unity's Screen every frame and keeps a persistent singleton copy of width, height and
 * fullscreen, along with precomputed reciprocals and the width-to-height ratio. When any of the
 * three values differs from the stored ones, it updates them and raises ResolutionChanged with a
 * fresh ResolutionExtended snapshot built from the stored fields.
 */
using NordaVan.TCore.TUtilities.TTypes.TUnityExtended;
using System;
using UnityEngine;

namespace NordaVan.TCore.TUtilities
{
    public class ScreenManager : SingletonMonoBehaviourNonNullablePersistent<ScreenManager>
    {
        /// <summary>
        /// Starting at 1 rather than 0 keeps the inverses and ratio finite before the first Update;
        /// any screen size other than 1x1 then counts as a change on the first frame.
        /// </summary>
        private int _width = 1;
        private int _height = 1;
        private float _widthInv = 1;
        private float _heightInv = 1;
        private float _widthHeightRatio = 1;
        private bool _fullscreen;

        public event Action<object, ResolutionExtended> ResolutionChanged;

        public int ScreenWidth
        {
            get { return _width; }
            private set
            {
                _width = value;
                // Each setter recomputes the derived values from the current fields; a value of 0
                // would give an infinite float inverse.
                _widthInv = 1f / value;
                _widthHeightRatio = (float)value / (float)_height;
            }
        }

        public int ScreenHeight
        {
            get { return _height; }
            private set
            {
                _height = value;
                _heightInv = 1f / value;
                _widthHeightRatio = (float)_width / (float)value;
            }
        }

        public float ScreenWidthInv
        {
            get { return _widthInv; }
        }

        public float ScreenHeightInv
        {
            get { return _heightInv; }
        }

        public float ScreenWidthHeightRatio
        {
            get { return _widthHeightRatio; }
        }

        public bool ScreenFullscreen
        {
            get { return _fullscreen; }
            private set
            {
                _fullscreen = value;
            }
        }

        private void Awake()
        {
            // If another ScreenManager is already registered, this newer one is destroyed by the
            // helper.
            SingletonMonoBehaviourHelper.IsValidSingleton(Instance, this);
        }

        private void Update()
        {
            if (Screen.width != _width || Screen.height != _height || Screen.fullScreen != _fullscreen)
            {
                // Width is set before height, so the ratio is first computed with the old height
                // and then recomputed by the height setter; for 1920x1080 the final ratio is
                // 1920/1080, about 1.78.
                ScreenWidth = Screen.width;
                ScreenHeight = Screen.height;
                ScreenFullscreen = Screen.fullScreen;
                if (ResolutionChanged != null)
                {
                    ResolutionChanged(this, GetResolution());
                }
            }
        }

        public ResolutionExtended GetResolution()
        {
            return new ResolutionExtended(_width, _height, _fullscreen);
        }
    }
}
