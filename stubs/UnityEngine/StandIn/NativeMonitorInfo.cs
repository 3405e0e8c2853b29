// Stand-in machinery (not a Unity API): gives the native UnityMonitorInfo plug-in stand-in (stubs/native/UnityMonitorInfo.c,
// built into libUnityMonitorInfo.so) the display's size: the desktop's, whatever size the player has.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace UnityEngine.StandIn
{
    internal static partial class NativeMonitorInfo
    {
        private delegate void GetSizeHook(out int width, out int height);

        // Kept in a static field so the collector never frees what the library calls.
        private static readonly GetSizeHook s_GetDisplay = GetDisplay;

        [DllImport("libUnityMonitorInfo.so")]
        private static extern void StandInSetDisplayHook(GetSizeHook getDisplay);

        // The library lies beside Assembly-CSharp.dll (and so beside this assembly) in the Player's and the tests' outputs.
        [ModuleInitializer]
        internal static void Register()
        {
            try
            {
                StandInSetDisplayHook(s_GetDisplay);
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }
        }

        private static void GetDisplay(out int width, out int height)
        {
            width = Screen.DesktopWidth;
            height = Screen.DesktopHeight;
        }
    }
}
