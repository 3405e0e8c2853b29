/*
 * Reports a fixed tracking-consent state: not available, already set, not accepted. The dialog
 * calls, PrintStatus and the component's coroutine do nothing.
 */
using System.Collections;
using UnityEngine;

public class AppTrackingTransparency
{
    public static void ShowDialog()
    {
    }

    public static bool IsAvailable
    {
        get
        {
            return false;
        }
    }

    public static bool IsSet
    {
        get
        {
            return true;
        }
    }

    public static bool IsAccepted
    {
        get
        {
            return false;
        }
    }

    public static void PrintStatus()
    {
    }
}

public class AppTrackingTransparencyDialog : MonoBehaviour
{
    public void ShowDialog()
    {
    }

    IEnumerator QueryAccepted()
    {
        yield break;
    }
}
