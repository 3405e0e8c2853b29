/*
 * Holds capture settings: the source camera, how the output size is derived, the mode, frame
 * delays for asynchronous capture and a time-freeze flag. RenderWidth and RenderHeight compute the
 * final pixel size either from fixed values or from the camera's pixel rect scaled by a factor,
 * and always clamp it to 2..16384. The copy constructor copies every field into a new instance;
 * the camera is shared by reference because it is a Unity object.
 */
using UnityEngine;

namespace NordaVan.TCoreContent.TMedia.TScreenshot
{
    [System.Serializable]
    public class ScreenshotTakerInfo
    {
        [SerializeField, Header("General settings")]
        private Camera _camera;

        [SerializeField] private EScreenshotSizeMode _sizeMode = EScreenshotSizeMode.Relative;

        /// <summary>
        /// Scale factor applied to the camera's pixel rect in Relative mode; 1 keeps the camera's
        /// resolution.
        /// </summary>
        [SerializeField] private float _fRenderSizeRelative = 1f;

        /// <summary>
        /// Read by RenderWidth only in Fixed mode; the same applies to the height below.
        /// </summary>
        [SerializeField] private int _iRenderWidthFixed;

        [SerializeField] private int _iRenderHeightFixed;

        [SerializeField] private EScreenshotTakerMode _mode;

        [SerializeField, Header("Async settings")]
        private int _iDelayFramesBeforeBegin;

        [SerializeField] private int _iDelayFramesAfterBegin;
        [SerializeField] private int _iDelayFramesAfterCameraSetup = 0;

        [SerializeField] private bool _bFreezeTime;

        public Camera Camera
        {
            get => _camera;
            set => _camera = value;
        }

        public EScreenshotSizeMode SizeMode
        {
            get => _sizeMode;
            set => _sizeMode = value;
        }

        public float RenderSizeRelative
        {
            get => _fRenderSizeRelative;
            set => _fRenderSizeRelative = value;
        }

        /// <summary>
        /// No access modifier makes this private; outside code sets the fixed width through
        /// RenderWidth's setter.
        /// </summary>
        int RenderWidthFixed
        {
            get => _iRenderWidthFixed;
            set => _iRenderWidthFixed = value;
        }

        int RenderHeightFixed
        {
            get => _iRenderHeightFixed;
            set => _iRenderHeightFixed = value;
        }

        public EScreenshotTakerMode Mode => _mode;

        public int DelayFramesBeforeBegin
        {
            get => _iDelayFramesBeforeBegin;
            // Mathf.Max with the current value means the setter can only raise the delay: setting
            // 3 and then 1 leaves 3. Several handlers can therefore each demand a minimum without
            // lowering what another asked for.
            set => _iDelayFramesBeforeBegin = Mathf.Max(DelayFramesBeforeBegin, value);
        }

        public int DelayFramesAfterBegin
        {
            get => _iDelayFramesAfterBegin;
            set => _iDelayFramesAfterBegin = Mathf.Max(DelayFramesAfterBegin, value);
        }

        public int DelayFramesAfterCameraSetup
        {
            get => _iDelayFramesAfterCameraSetup;
            // Same raise-only rule; ScreenshotTakerRenderScreenSpaceUI sets this to 1 to request
            // at least one frame.
            set => _iDelayFramesAfterCameraSetup = Mathf.Max(DelayFramesAfterCameraSetup, value);
        }

        public bool FreezeTime
        {
            get => _bFreezeTime;
            set => _bFreezeTime = value;
        }

        public int RenderWidth
        {
            get
            {
                // Starts at 1, so a size mode outside the two cases below still yields a value,
                // which the clamp then raises to 2.
                int iWidth = 1;
                switch (_sizeMode)
                {
                    case EScreenshotSizeMode.Fixed:
                        iWidth = _iRenderWidthFixed;
                        break;
                    case EScreenshotSizeMode.Relative:
                        // The cast truncates: a 1921-pixel-wide camera at factor 0.5 gives 960.
                        // With no camera, 100 is used.
                        iWidth = _camera != null ? (int) (_camera.pixelRect.width * _fRenderSizeRelative) : 100;
                        break;
                }

                // Keeps the size between 2 and 16384; for example, a fixed width of 0 becomes 2.
                return Mathf.Clamp(iWidth, 2, 16384);
            }
            // Writes the fixed width whatever SizeMode is, so the value only matters in Fixed
            // mode; anything below 1 is stored as 1.
            set => _iRenderWidthFixed = Mathf.Max(1, value);
        }

        public int RenderHeight
        {
            get
            {
                int iHeight = 1;
                switch (_sizeMode)
                {
                    case EScreenshotSizeMode.Fixed:
                        iHeight = _iRenderHeightFixed;
                        break;
                    case EScreenshotSizeMode.Relative:
                        iHeight = _camera != null ? (int) (_camera.pixelRect.height * _fRenderSizeRelative) : 100;
                        break;
                }

                return Mathf.Clamp(iHeight, 2, 16384);
            }
            set => _iRenderHeightFixed = Mathf.Max(1, value);
        }

        public ScreenshotTakerInfo()
        {
        }

        public ScreenshotTakerInfo(ScreenshotTakerInfo src)
        {
            // src is dereferenced directly, so it must not be null.
            _camera = src.Camera;
            _sizeMode = src.SizeMode;
            _fRenderSizeRelative = src.RenderSizeRelative;
            _iRenderWidthFixed = src.RenderWidthFixed;
            _iRenderHeightFixed = src.RenderHeightFixed;
            _mode = src.Mode;
            _iDelayFramesAfterBegin = src.DelayFramesAfterBegin;
            _iDelayFramesBeforeBegin = src.DelayFramesBeforeBegin;
            _iDelayFramesAfterCameraSetup = src.DelayFramesAfterCameraSetup;
            _bFreezeTime = src.FreezeTime;
        }

        public virtual bool Validate()
        {
            // Usable only once a camera is assigned; virtual so subclasses can add requirements.
            return _camera != null;
        }
    }
}
