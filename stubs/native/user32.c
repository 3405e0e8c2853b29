/* Stand-in for user32.dll (Windows): the calls the scripts import (GetCursorPos, SetCursorPos, GetSystemMetrics,
   SetWindowPos, GetActiveWindow). The cursor and the display come from the Unity stand-in through hooks it registers
   (UnityEngine/StandIn/NativeUser32.cs), so the cursor follows the stand-in's mouse; coordinates as on Windows
   (screen pixels, origin top-left, y down). Built by the build into libuser32.so; Mono finds it through the dllmap in
   Assembly-CSharp.dll.config. */
#include <stdint.h>
#include <stddef.h>

typedef struct { int32_t x; int32_t y; } POINT;
typedef void (*GetPointHook)(int32_t *x, int32_t *y);
typedef void (*SetPointHook)(int32_t x, int32_t y);

static GetPointHook s_getMouse;    /* the mouse in the window's client pixels, y down */
static SetPointHook s_setMouse;
static GetPointHook s_getDisplay;  /* the display's size in pixels */
static int32_t s_windowX, s_windowY; /* the window's top-left on the display */

enum { SM_CXSCREEN = 0, SM_CYSCREEN = 1, SM_CXVSCROLL = 2, SM_CYHSCROLL = 3 };
enum { SWP_NOSIZE = 0x0001, SWP_NOMOVE = 0x0002 };

void StandInSetHooks(GetPointHook getMouse, SetPointHook setMouse, GetPointHook getDisplay)
{
    s_getMouse = getMouse;
    s_setMouse = setMouse;
    s_getDisplay = getDisplay;
    s_windowX = 0;
    s_windowY = 0;
}

int32_t GetCursorPos(POINT *point)
{
    int32_t x = 0, y = 0;
    if (point == NULL)
        return 0;
    if (s_getMouse != NULL)
        s_getMouse(&x, &y);
    point->x = s_windowX + x;
    point->y = s_windowY + y;
    return 1;
}

/* declared by the scripts as returning a C# long */
int64_t SetCursorPos(int32_t x, int32_t y)
{
    if (s_setMouse != NULL)
        s_setMouse(x - s_windowX, y - s_windowY);
    return 1;
}

int32_t GetSystemMetrics(int32_t index)
{
    int32_t width = 1920, height = 1080;
    if (s_getDisplay != NULL)
        s_getDisplay(&width, &height);
    switch (index)
    {
    case SM_CXSCREEN: return width;
    case SM_CYSCREEN: return height;
    case SM_CXVSCROLL:
    case SM_CYHSCROLL: return 17;
    default: return 0;
    }
}

/* The one window: the player's. Moving it moves the client origin the cursor is measured from; sizes are left to
   Screen.SetResolution (the scripts pass SWP_NOSIZE). */
static int32_t s_window;

void *GetActiveWindow(void)
{
    return &s_window;
}

int32_t SetWindowPos(void *window, int32_t insertAfter, int32_t x, int32_t y, int32_t cx, int32_t cy, int32_t flags)
{
    (void)insertAfter; (void)cx; (void)cy;
    if (window != &s_window)
        return 0;
    if (!(flags & SWP_NOMOVE))
    {
        s_windowX = x;
        s_windowY = y;
    }
    return 1;
}
