/* Stand-in for the UnityMonitorInfo native plug-in (Windows): the monitor list WindowHelper reads. There is one monitor,
   the stand-in's display (the desktop's size in Screen, taken through a hook that UnityEngine/StandIn/NativeMonitorInfo.cs
   registers), at the origin of the desktop, with the id 0; the player's window is on it. Each monitor is 5 ints:
   left, top, right, bottom (Windows desktop pixels, y down) and id. Built by the build into libUnityMonitorInfo.so;
   Mono finds it through the dllmap in Assembly-CSharp.dll.config. */
#include <stdint.h>
#include <stddef.h>

typedef void (*GetSizeHook)(int32_t *width, int32_t *height);

static GetSizeHook s_getDisplay;

enum { MonitorValues = 5 };

void StandInSetDisplayHook(GetSizeHook getDisplay)
{
    s_getDisplay = getDisplay;
}

int32_t GetMonitorCountExtern(void)
{
    return 1;
}

void GetMonitorInfoExtern(int32_t *values, int32_t length)
{
    int32_t width = 1920, height = 1080;
    if (values == NULL || length < MonitorValues)
        return;
    if (s_getDisplay != NULL)
        s_getDisplay(&width, &height);
    values[0] = 0;
    values[1] = 0;
    values[2] = width;
    values[3] = height;
    values[4] = 0;
}

int32_t GetMonitorForActiveWindowExtern(void)
{
    return 0;
}

void ReleaseResourcesExtern(void)
{
}
