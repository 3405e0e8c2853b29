/*
 * Static helpers over Unity's Input class and the Win32 cursor API. Touch indices and mouse button
 * indices become bit i of an EPointerID mask, which the counting and query helpers then read. The
 * cursor section shares three static fields: the last cursor position, the timestamp it was
 * sampled at, and the cached delta. GetCursorPositionDelta and SetCursorPositionDeltaInit read and
 * write these fields. ReplaceCursorOnScreenEdges warps the cursor to the opposite edge and
 * rewrites the same fields with Time.frameCount, so delta callers see zero movement for the jump
 * only if they also pass Time.frameCount as their timestamp.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace NordaVan.TCore.TInput {
    public class InputHelper {

        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(out POINT lpPoint);
        [DllImport("User32.Dll")]
        public static extern long SetCursorPos(int x, int y);

        /// <summary>
        /// Called only by ResolutionDesktop, to get the primary screen width and height.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetSystemMetrics(SystemMetric smIndex);

        #region Pointer ID
        /// <summary>
        /// Button index i sets bit i, so button 2 gives 4. C# masks an int shift count to five
        /// bits, so 32 wraps back to 1.
        /// </summary>
        public static EPointerID MouseButtonToPointerID(int value) {
            return (EPointerID)(1 << value);
        }

        public static EPointerID TouchIDToPointerID(int value) {
            return (EPointerID)(1 << value);
        }

        /// <summary>
        /// Bit i comes from the touch's position in the touch list, not from its fingerId. Any
        /// phase other than Ended sets the bit, including Canceled.
        /// </summary>
        public static EPointerID TouchesDownPointerIDs() {
            EPointerID ePointerIDs = EPointerID.PointerIDNone;
            for (int i = 0; i < Input.touchCount; ++i) {
                if (Input.GetTouch(i).phase != TouchPhase.Ended) {
                    ePointerIDs |= (EPointerID)(1 << i);
                }
            }
            return ePointerIDs;
        }

        /// <summary>
        /// With count 3 and buttons 0 and 2 held, the result is 0b101, which is 5.
        /// </summary>
        public static EPointerID MouseButtonsDownPointerIDs(int mouseButtonCount) {
            EPointerID ePointerIDs = EPointerID.PointerIDNone;
            for (int i = 0; i < mouseButtonCount; i++) {
                ePointerIDs |= (EPointerID)(Input.GetMouseButton(i) ? (1 << i) : 0);
            }
            return ePointerIDs;
        }

        /// <summary>
        /// Checks bits 0 to N-1, where N is the number of EPointerID members rather than the
        /// highest flag value. Since &gt;&gt; binds tighter than &amp;, each step adds (pids
        /// &gt;&gt; i) &amp; 1.
        /// </summary>
        public static int PointerIDsCount(EPointerID pids) {
            int iLength = System.Enum.GetValues(typeof(EPointerID)).Length;
            int count = 0;
            for (int i = 0; i < iLength; ++i) {
                count += (int)pids >> i & 1;
            }
            return count;
        }

        /// <summary>
        /// Same bit count, but the caller sets the range, usually the mouse button count.
        /// </summary>
        public static int PointerIDsCount(EPointerID pids, int mouseButtonCount) {
            int count = 0;
            for (int i = 0; i < mouseButtonCount; ++i) {
                count += (int)pids >> i & 1;
            }
            return count;
        }
        #endregion

        #region Mouse Buttons
        public static bool AnyMouseButton(int mouseButtonsCount) {
            for (int i = 0; i < mouseButtonsCount; ++i) {
                if (Input.GetMouseButton(i)) return true;
            }
            return false;
        }

        public static bool AnyMouseButtonDown(int mouseButtonsCount) {
            for (int i = 0; i < mouseButtonsCount; ++i) {
                if (Input.GetMouseButtonDown(i)) return true;
            }
            return false;
        }

        public static bool AnyMouseButtonUp(int mouseButtonsCount) {
            for (int i = 0; i < mouseButtonsCount; ++i) {
                if (Input.GetMouseButtonUp(i)) return true;
            }
            return false;
        }

        /// <summary>
        /// Counts buttons held this frame; with buttons 0 and 1 held it returns 2.
        /// </summary>
        public static int MouseButtons(int mouseButtonsCount) {
            int iCount = 0;
            for (int i = 0; i < mouseButtonsCount; i++) {
                if (Input.GetMouseButton(i)) iCount++;
            }
            return iCount;
        }

        public static int MouseButtonsDown(int mouseButtonsCount) {
            int iCount = 0;
            for (int i = 0; i < mouseButtonsCount; i++) {
                if (Input.GetMouseButtonDown(i)) iCount++;
            }
            return iCount;
        }

        public static int MouseButtonsUp(int mouseButtonsCount) {
            int iCount = 0;
            for (int i = 0; i < mouseButtonsCount; i++) {
                if (Input.GetMouseButtonUp(i)) iCount++;
            }
            return iCount;
        }
        #endregion

        /// <summary>
        /// Returns true if the two masks share any bit, so a multi-bit id matches on partial
        /// overlap.
        /// </summary>
        public static bool PointerIDsContainID(EPointerID ids, EPointerID id) {
            return (ids & id) != 0;
        }

        /// <summary>
        /// For touch input, returns true only when every current touch is in the Began phase. With
        /// no touches, or for any non-touch source, it returns true.
        /// </summary>
        public static bool IsPointerDownStart(EPointerID ids, EPointerSource source) {
            bool bWholeImpulse = true;
            if (source == EPointerSource.PointerSourceTouch) {
                for (int i = 0; i < Input.touchCount; i++) {
                    if (Input.GetTouch(i).phase != TouchPhase.Began) {
                        bWholeImpulse = false;
                        break;
                    }
                }
            }

            return bWholeImpulse;
        }

        public static bool IsTouch() {
            return Input.touchCount > 0;
        }

        /// <summary>
        /// The edges count as inside: x equal to Screen.width still returns true.
        /// </summary>
        public static bool PointerInWindow(Vector2 pointerScreenPosition) {
            return !(pointerScreenPosition.x < 0 || pointerScreenPosition.x > Screen.width ||
                    pointerScreenPosition.y < 0 || pointerScreenPosition.y > Screen.height);
        }

        /// <summary>
        /// The mouse position is a Vector3 and is converted to a Vector2 here. Returns zero when
        /// the source is touch but there are no touches, and for any other source.
        /// </summary>
        public static Vector2 GetPointerPosition(EPointerSource inputSource, bool average = false) {
            if (inputSource == EPointerSource.PointerSourceMouse) {
                return Input.mousePosition;
            } else if (inputSource == EPointerSource.PointerSourceTouch && Input.touchCount > 0) {
                if (!average) {
                    Touch touch0 = Input.GetTouch(0);
                    return touch0.position;
                } else {
                    // Averages all touch positions: touches at (0,0) and (100,50) give (50,25).
                    Vector2 v2Average = Vector2.zero;
                    foreach (Touch touch in Input.touches) {
                        v2Average += touch.position;
                    }
                    v2Average /= Input.touchCount;
                    return v2Average;
                }
            }
            return Vector2.zero;
        }

        /// <summary>
        /// Returns the index in the current touch list of the touch with this fingerId. On a miss
        /// it returns 0 with the flag false; 0 is also a valid index, so callers must check the
        /// flag.
        /// </summary>
        public static int GetTouchFirstDown(int fingerID, out bool fingerIDFound) {
            for (int i = 0; i < Input.touchCount; i++) {
                if (Input.GetTouch(i).fingerId == fingerID) {
                    fingerIDFound = true;
                    return i;
                }
            }
            fingerIDFound = false;
            return 0;
        }

        /// <summary>
        /// Full screen divides by the monitor resolution, windowed mode by the window size. A delta
        /// of (192,108) at 1920x1080 becomes (0.1,0.1).
        /// </summary>
        public static Vector2 PixelToScreenSizeRelative(Vector2 delta) {
            if (Screen.fullScreen) {
                Resolution resolution = Screen.currentResolution;
                delta.x /= resolution.width;
                delta.y /= resolution.height;
            } else {
                delta.x /= Screen.width;
                delta.y /= Screen.height;
            }
            return delta;
        }

        /// <summary>
        /// Scales by width only, so one float delta is relative to the horizontal extent.
        /// </summary>
        public static float PixelToScreenSizeRelative(float delta) {
            if (Screen.fullScreen) {
                Resolution resolution = Screen.currentResolution;
                delta /= resolution.width;
            } else {
                delta /= Screen.width;
            }
            return delta;
        }

        #region Cursor Position Change

        /*
         * use cursor by y + (screen height - cursor height)
         * the "y = 0" is on the top of the screen
         */
        public static Vector2 GetCursorPosition() {
            POINT lpPoint;
            // If the OS call fails, the result is the origin.
            if (!GetCursorPos(out lpPoint)) {
                lpPoint.x = lpPoint.y = 0;
            }
            return new Vector2(lpPoint.x, lpPoint.y);
        }

        /// <summary>
        /// Baseline for the next delta, in OS screen coordinates.
        /// </summary>
        private static Vector2 __v2PositionCursor = Vector2.zero;
        private static Vector2 __v2PositionCursorDeltaCache = Vector2.zero;
        /// <summary>
        /// Frame or tick of the last sample. Repeated calls with this value reuse the cache.
        /// </summary>
        private static int __iPositionCursorTimestamp = 0;
        private static Resolution __resolutionDesktop;

        /// <summary>
        /// Samples the cursor once per timestamp. A baseline of (100,100) and a current position of
        /// (110,95) give (10,-5), which is cached for any later call with the same timestamp.
        /// </summary>
        public static Vector2 GetCursorPositionDelta(int timestamp) {
            if (timestamp == __iPositionCursorTimestamp) {
                return __v2PositionCursorDeltaCache;
            }

            Vector2 v2Cursor = GetCursorPosition();
            Vector2 v2CursorDelta = (v2Cursor - __v2PositionCursor);

            if (timestamp != __iPositionCursorTimestamp) {
                __v2PositionCursor = v2Cursor;
                __iPositionCursorTimestamp = timestamp;
                __v2PositionCursorDeltaCache = v2CursorDelta;
            }
            return v2CursorDelta;
        }

        /// <summary>
        /// Resets the baseline to the current cursor position so the next new timestamp measures
        /// from here. Does nothing if this timestamp is already recorded.
        /// </summary>
        public static void SetCursorPositionDeltaInit(int timestamp) {
            if (timestamp != __iPositionCursorTimestamp) {
                __v2PositionCursor = GetCursorPosition();
                __iPositionCursorTimestamp = timestamp;
                __v2PositionCursorDeltaCache = Vector2.zero;
            }
        }

        /// <summary>
        /// Fills in the size lazily the first time width is zero.
        /// </summary>
        private static Resolution ResolutionDesktop {
            get {
                if (__resolutionDesktop.width == 0) {
                    __resolutionDesktop.width = GetSystemMetrics(SystemMetric.SM_CXSCREEN);
                    __resolutionDesktop.height = GetSystemMetrics(SystemMetric.SM_CYSCREEN);
                }
                return __resolutionDesktop;
            }
        }

        /// <summary>
        /// If the OS cursor touches a screen edge, it is moved to the opposite edge. posCorrected
        /// gets the matching Unity screen position, where y grows upward. An OS top hit therefore
        /// maps to Unity y=1 near the bottom.
        /// </summary>
        public static void ReplaceCursorOnScreenEdges(ref Vector2 posCorrected) {
            POINT ptCursor;
            if (!GetCursorPos(out ptCursor)) {
                return;
            }

            Vector2 posScreenOld = Input.mousePosition;

            //The cursor is confined in the resolution bounds not in the window size
            Resolution screenRes = Screen.fullScreen ? ResolutionDesktop : Screen.currentResolution;

            bool bChanged = false;
            // With a width of 1920, x=0 warps to 1919, and the Unity x becomes Screen.width-1.
            if (ptCursor.x <= 0) {
                ptCursor.x = screenRes.width - 1;
                bChanged = true;
                posScreenOld.x = Screen.width - 1;
            } else if (ptCursor.x >= screenRes.width) {
                ptCursor.x = 1;
                bChanged = true;
                posScreenOld.x = 1;
            }

            // The vertical checks use height-2 and height-1 rather than the horizontal 0 and width
            // bounds, so the y ranges are offset by one.
            if (ptCursor.y <= 0) {
                ptCursor.y = screenRes.height - 2;
                bChanged = true;
                posScreenOld.y = 1;
            } else if (ptCursor.y >= screenRes.height - 1) {
                ptCursor.y = 1;
                bChanged = true;
                posScreenOld.y = Screen.height - 2;
            }

            // posCorrected is written only when a wrap happened; otherwise the caller's value
            // stays as it was.
            if (bChanged) {
                SetCursorPos(ptCursor.x, ptCursor.y);
                posCorrected.x = posScreenOld.x;
                posCorrected.y = posScreenOld.y;

                //Ignore for new delta calculation since it is correction and could mess the current camera rotation or position
                __v2PositionCursor = new Vector2(ptCursor.x, ptCursor.y);
                // Recording Time.frameCount means a GetCursorPositionDelta call this frame with
                // that same count returns the zeroed cache instead of the jump.
                __iPositionCursorTimestamp = Time.frameCount;
                __v2PositionCursorDeltaCache = Vector2.zero;
            }
        }

        #endregion

        /// <summary>
        /// Two 32-bit ints in declaration order, matching the Win32 POINT that GetCursorPos fills.
        /// </summary>
        public struct POINT {
            public int x;
            public int y;
        }
        /// <summary>
        /// Index values passed to GetSystemMetrics; only the first two are used here.
        /// </summary>
        public enum SystemMetric {
            SM_CXSCREEN = 0,
            SM_CYSCREEN = 1,
            SM_CXVSCROLL = 2,
            SM_CYHSCROLL = 3
        }
    }
}
