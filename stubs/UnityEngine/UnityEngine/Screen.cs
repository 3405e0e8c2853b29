// Stand-in for UnityEngine.Screen (Unity engine) with Resolution, FullScreenMode, ScreenOrientation and SleepTimeout: a 1920x1080 display.
using System;

namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }

    public sealed partial class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    [Serializable]
    public partial struct Resolution
    {
        [SerializeField] private int m_Width;
        [SerializeField] private int m_Height;
        [SerializeField] private int m_RefreshRate;

        public int width { get { return m_Width; } set { m_Width = value; } }
        public int height { get { return m_Height; } set { m_Height = value; } }
        public int refreshRate { get { return m_RefreshRate; } set { m_RefreshRate = value; } }

        public override string ToString()
        {
            return m_Width + " x " + m_Height + " @ " + m_RefreshRate + "Hz";
        }
    }

    public sealed partial class Screen
    {
        internal const int DesktopWidth = 1920;
        internal const int DesktopHeight = 1080;
        private const int DesktopRefreshRate = 60;

        private static int s_Width = DesktopWidth;
        private static int s_Height = DesktopHeight;
        private static FullScreenMode s_FullScreenMode = FullScreenMode.FullScreenWindow;
        private static ScreenOrientation s_Orientation = ScreenOrientation.LandscapeLeft;
        private static int s_SleepTimeout = SleepTimeout.SystemSetting;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        /// <summary>
        /// This stub always gives 96, unlike Unity, which reports the display's measured dpi, or 0
        /// when it cannot be read.
        /// </summary>
        public static float dpi { get { return 96f; } }

        public static bool fullScreen
        {
            get { return s_FullScreenMode != FullScreenMode.Windowed; }
            set { s_FullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        }

        public static FullScreenMode fullScreenMode
        {
            get { return s_FullScreenMode; }
            set { s_FullScreenMode = value; }
        }

        // The display's mode: the desktop's when windowed, the player's size when full screen.
        public static Resolution currentResolution
        {
            get
            {
                return fullScreen
                    ? new Resolution { width = s_Width, height = s_Height, refreshRate = DesktopRefreshRate }
                    : new Resolution { width = DesktopWidth, height = DesktopHeight, refreshRate = DesktopRefreshRate };
            }
        }

        // The display's modes, smallest first.
        public static Resolution[] resolutions
        {
            // This stub gives the same five modes whatever the window or monitor, unlike Unity,
            // which asks the monitor for its supported modes.
            get
            {
                return new[]
                {
                    new Resolution { width = 1024, height = 768, refreshRate = 60 },
                    new Resolution { width = 1280, height = 720, refreshRate = 60 },
                    new Resolution { width = 1366, height = 768, refreshRate = 60 },
                    new Resolution { width = 1600, height = 900, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 60 }
                };
            }
        }

        public static ScreenOrientation orientation
        {
            get { return s_Orientation; }
            set { s_Orientation = value; }
        }

        public static int sleepTimeout
        {
            get { return s_SleepTimeout; }
            set { s_SleepTimeout = value; }
        }

        public static Rect safeArea
        {
            get { return new Rect(0f, 0f, s_Width, s_Height); }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed, 0);
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed, preferredRefreshRate);
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            SetResolution(width, height, fullscreenMode, 0);
        }

        /// <summary>
        /// This stub ignores preferredRefreshRate and shows the new size in width and height at
        /// once, unlike Unity, which applies the change only at the end of the frame.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate)
        {
            if (width <= 0 || height <= 0)
            {
                return;
            }
            s_Width = width;
            s_Height = height;
            s_FullScreenMode = fullscreenMode;
        }

        internal static void ResetStatic()
        {
            s_Width = DesktopWidth;
            s_Height = DesktopHeight;
            s_FullScreenMode = FullScreenMode.FullScreenWindow;
            s_Orientation = ScreenOrientation.LandscapeLeft;
            s_SleepTimeout = SleepTimeout.SystemSetting;
        }
    }
}
