// Stand-in machinery (not a Unity API): keeps the native user32.dll stand-in (stubs/native/user32.c, built into libuser32.so)
// in step with this engine: it asks these hooks for the mouse (window client pixels, y down: y = Screen.height - mousePosition.y),
// moves the mouse on SetCursorPos, and takes the display size from Screen.currentResolution.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace UnityEngine.StandIn
{
    internal static partial class NativeUser32
    {
        private delegate void GetPointHook(out int x, out int y);
        private delegate void SetPointHook(int x, int y);

        // Kept in static fields so the collector never frees what the library calls.
        private static readonly GetPointHook s_GetMouse = GetMouse;
        private static readonly SetPointHook s_SetMouse = SetMouse;
        private static readonly GetPointHook s_GetDisplay = GetDisplay;

        [DllImport("libuser32.so")]
        private static extern void StandInSetHooks(GetPointHook getMouse, SetPointHook setMouse, GetPointHook getDisplay);

        // The library lies beside Assembly-CSharp.dll (and so beside this assembly) in the Player's and the tests' outputs;
        // elsewhere there is nothing to keep in step.
        [ModuleInitializer]
        internal static void Register()
        {
            try
            {
                StandInSetHooks(s_GetMouse, s_SetMouse, s_GetDisplay);
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }
        }

        private static void GetMouse(out int x, out int y)
        {
            Vector3 position = Input.mousePosition;
            x = Mathf.RoundToInt(position.x);
            y = Screen.height - Mathf.RoundToInt(position.y);
        }

        private static void SetMouse(int x, int y)
        {
            Input.FeedMousePosition(new Vector2(x, Screen.height - y));
        }

        private static void GetDisplay(out int width, out int height)
        {
            Resolution resolution = Screen.currentResolution;
            width = resolution.width;
            height = resolution.height;
        }
    }
}
