/*
 * Declares the visual states of a selectable element and bit flags for picking which color-scheme
 * entries to apply.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI
{
    public enum SelectableState
    {
        Normal,
        Highlighted,
        PressedIn,
        PressedOut,
        Disabled
    }

    [System.Flags]
    public enum EColorSchemeSet
    {
        Normal = 1 << 0,
        Highlighted = 1 << 1,
        Pressed = 1 << 2,
        Disabled = 1 << 3,
        SetTargetWhite = 1 << 4
    }
}
