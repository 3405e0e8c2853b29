/*
 * Reads monitor rectangles from a native plugin and moves the active window onto a chosen monitor,
 * resizing it according to flags. GetMonitorRectInfos asks the plugin for the count, fills a flat
 * int buffer of five values per monitor and wraps each group in a MonitorRectInfo.
 * SetWindowMonitor returns early when the target is missing, invalid or already active. Otherwise
 * it resizes and moves a windowed player immediately, or for fullscreen it runs a coroutine on
 * HelperMonoBehaviour.Instance that leaves fullscreen, moves, and re-enters fullscreen across
 * frames. Each branch ends by invoking callbackDone, in the fullscreen case after the coroutine's
 * frames.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TStatic
{
    public class WindowHelper : MonoBehaviour
    {
        /// <summary>
        /// Fullscreen mode reads only FullscreenScaleUp, and windowed mode reads only the two
        /// windowed flags.
        /// </summary>
        [Flags]
        public enum SetWindowMonitorFlags
        {
            FullscreenScaleUp = 1,
            WindowedScaleUp = 2, //attempt to scale up the screen size to the monitor size in windowed mode to the native
            WindowedScaleDown = 4, //attempt to scale down the screen size to the monitor size in windowed mode to the native
        }
        /// <summary>
        /// This is a Win32 import, so moving the window relies on user32.dll being present.
        /// </summary>
        [DllImport("user32.dll")]
        static extern bool SetWindowPos(IntPtr hwnd, int hWndInsertAfter, int x, int Y, int cx, int cy, int wFlags);
        [DllImport("user32.dll")]
        static extern IntPtr GetActiveWindow();
        [DllImport("UnityMonitorInfo")]
        private static extern int GetMonitorCountExtern();
        /// <summary>
        /// Five ints per monitor, read at the loop below in the order X1, Y1, X2, Y2, ID.
        /// </summary>
        private const int MonitorRectInfoValuesStrife = 5;
        [DllImport("UnityMonitorInfo")]
        private static extern void GetMonitorInfoExtern([In] [Out] int[] values, int length);
        [DllImport("UnityMonitorInfo")]
        private static extern int GetMonitorForActiveWindowExtern();
        [DllImport("UnityMonitorInfo")]
        private static extern void ReleaseResourcesExtern();

        #region Public Functions
        public static int GetMonitorCount()
        {
            return GetMonitorCountExtern();
        }

        public static MonitorRectInfo GetMonitorRectInfo(int monitor)
        {
            // A negative index is rejected before the plugin is queried.
            if (monitor < 0)
            {
                return null;
            }

            // Every call re-queries all monitors, and there is no cache.
            MonitorRectInfo[] arInfoResult = GetMonitorRectInfos();
            if (arInfoResult == null || monitor >= arInfoResult.Length)
            {
                return null;
            }

            return arInfoResult[monitor];
        }

        public static MonitorRectInfo[] GetMonitorRectInfos()
        {
            int iMonitorCount = GetMonitorCount();
            // Two monitors need 10 ints, and a count of 0 gives empty arrays and a null result
            // from GetMonitorRectInfo.
            int[] piMonitorInfoValues = new int[iMonitorCount * MonitorRectInfoValuesStrife];
            GetMonitorInfoExtern(piMonitorInfoValues, piMonitorInfoValues.Length);
            MonitorRectInfo[] parMonitorInfos = new MonitorRectInfo[iMonitorCount];
            for (int i = 0; i < iMonitorCount; ++i)
            {
                // For example, monitor 1 reads indices 5 to 9.
                int iArrayIndex = i * MonitorRectInfoValuesStrife;
                parMonitorInfos[i] = new MonitorRectInfo(piMonitorInfoValues[iArrayIndex], piMonitorInfoValues[iArrayIndex + 1],
                    piMonitorInfoValues[iArrayIndex + 2], piMonitorInfoValues[iArrayIndex + 3], piMonitorInfoValues[iArrayIndex + 4]);
            }

            return parMonitorInfos;
        }

        //always clears due to it being called in a function called to often
        public static int GetMonitorForActiveWindow()
        {
            // Removing before adding keeps repeated calls from stacking duplicate ReleaseResources
            // listeners on the quit event.
            HelperMonoBehaviour instance = HelperMonoBehaviour.Instance;
            if (instance != null)
            {
                instance.OnApplicationQuitEvent.RemoveListener(ReleaseResources); //always clear
                instance.OnApplicationQuitEvent.AddListener(ReleaseResources);
            }
            return GetMonitorForActiveWindowExtern();
        }

        public static void ReleaseResources()
        {
            ReleaseResourcesExtern();
        }
        #endregion

        #region Set Active Monitor
        public static void SetWindowMonitor(int monitor, SetWindowMonitorFlags flags, bool force, Action callbackDone = null)
        {
            MonitorRectInfo monitorRect = GetMonitorRectInfo(monitor);
            if (monitorRect == null || !monitorRect.IsValid)
            {
                if (callbackDone != null)
                {
                    callbackDone();
                }
                return;
            }

            // Unless forced, a window already on the target monitor is left alone and only the
            // callback runs.
            if (!force && GetMonitorForActiveWindow() == monitorRect.ID)
            {
                if (callbackDone != null)
                {
                    callbackDone();
                }
                return;
            }

            int iCurrWidth = Screen.width;
            int iCurrHeight = Screen.height;
            bool bStartFullscreen = Screen.fullScreen;
            // The size comes from the rect corners: X1 1920 and X2 3840 give a width of 1920.
            int iNeededWidth = monitorRect.X2 - monitorRect.X1;
            int iNeededHeight = monitorRect.Y2 - monitorRect.Y1;
            int iEndWidth = iCurrWidth;
            int iEndHeight = iCurrHeight;
            if (bStartFullscreen)
            {
                if ((flags & SetWindowMonitorFlags.FullscreenScaleUp) != 0)
                {
                    if (iNeededWidth > iCurrWidth || iNeededHeight > iCurrHeight)
                    {
                        iEndWidth = iNeededWidth;
                        iEndHeight = iNeededHeight;
                    }
                }

                // In fullscreen the size is always capped to the monitor, so a 2560x1440 screen
                // moving to a 1920x1080 monitor ends at 1920x1080.
                if (iEndWidth > iNeededWidth)
                {
                    iEndWidth = iNeededWidth;
                }

                if (iEndHeight > iNeededHeight)
                {
                    iEndHeight = iNeededHeight;
                }

                HelperMonoBehaviour instance = HelperMonoBehaviour.Instance;
                if (instance != null)
                {
                    // Both exit and enter are passed as true here, so the coroutine drops to
                    // windowed, moves, then goes fullscreen again.
                    instance.StartCoroutine(SetWindowMonitorCoroutine(monitorRect.X1, monitorRect.Y1, iEndWidth, iEndHeight,
                        bStartFullscreen, bStartFullscreen, callbackDone));
                }
                else if (callbackDone != null)
                {
                    // Without a helper instance, the window is neither resized nor moved, and only
                    // the callback runs.
                    callbackDone();
                }
            }
            else
            {
                // If either dimension is smaller than the monitor, both are replaced by the
                // monitor size: 1280x720 on a 1920x1080 monitor becomes 1920x1080.
                if ((flags & SetWindowMonitorFlags.WindowedScaleUp) != 0)
                {
                    if (iNeededWidth > iCurrWidth || iNeededHeight > iCurrHeight)
                    {
                        iEndWidth = iNeededWidth;
                        iEndHeight = iNeededHeight;
                    }
                }

                // ScaleDown is checked after ScaleUp. With both flags set, any size difference
                // snaps to the monitor size.
                if ((flags & SetWindowMonitorFlags.WindowedScaleDown) != 0)
                {
                    if (iNeededWidth < iCurrWidth || iNeededHeight < iCurrHeight)
                    {
                        iEndWidth = iNeededWidth;
                        iEndHeight = iNeededHeight;
                    }
                }

                // SetResolution is skipped when nothing changed, leaving the current resolution
                // untouched.
                if (iEndWidth != iCurrWidth || iEndHeight != iCurrHeight)
                {
                    Screen.SetResolution(iEndWidth, iEndHeight, false);
                }

                // The window's top-left corner is placed at the monitor's X1, Y1 in the same frame
                // as the resize.
                SetWindowPosition(monitorRect.X1, monitorRect.Y1);
                if (callbackDone != null)
                {
                    callbackDone();
                }
            }
        }

        private static IEnumerator SetWindowMonitorCoroutine(int x, int y, int width, int height, bool exitFullscreen, bool enterFullscreen, Action callbackDone)
        {
            //https://answers.unity.com/questions/437090/set-monitor-to-fullscreen.html
            if (exitFullscreen)
            {
                // Fullscreen is left first, at the target size, so the window can be moved.
                Screen.SetResolution(width, height, false);
            }

            // Waiting a frame lets the resolution change take effect before the move.
            yield return null;

            SetWindowPosition(x, y);

            // Another frame passes, so fullscreen is re-entered after the move and on the monitor
            // the window now sits on.
            yield return null;

            if (enterFullscreen)
            {
                Screen.SetResolution(width, height, enterFullscreen);
            }

            if (callbackDone != null)
            {
                callbackDone();
            }
        }

        public static void SetWindowPosition(int x, int y)
        {
            // https://forum.unity.com/threads/move-the-window-on-launch-in-standalone.38612/
            IntPtr hwnd = GetActiveWindow();
            // Flag 0x0001 is SWP_NOSIZE, so the zero width and height are ignored and only the
            // position changes.
            SetWindowPos(hwnd, 0, x, y, 0, 0, 0x0001);
        }
        #endregion

        #region Monitor Info Accessors
        /// <summary>
        /// A monitor's corner coordinates plus the ID the plugin reports; SetWindowMonitor compares
        /// that ID with GetMonitorForActiveWindow.
        /// </summary>
        public class MonitorRectInfo
        {
            public int X1
            {
                get;
                set;
            }
            public int Y1
            {
                get;
                set;
            }
            public int X2
            {
                get;
                set;
            }
            public int Y2
            {
                get;
                set;
            }
            public int ID
            {
                get;
                set;
            }

            /// <summary>
            /// Checks to see if any of the values are not 0
            /// </summary>
            public bool IsValid
            {
                // SetWindowMonitor treats an all-zero rect as no monitor and only invokes the
                // callback.
                get { return X1 != 0 || Y1 != 0 || X2 != 0 || Y2 != 0; }
            }

            public MonitorRectInfo(int x1, int y1, int x2, int y2, int id)
            {
                X1 = x1;
                Y1 = y1;
                X2 = x2;
                Y2 = y2;
                ID = id;
            }
        }
        #endregion
    }
}
