/*
 * On start, sets Screen.sleepTimeout to -1, Unity's SleepTimeout.NeverSleep, after logging the old
 * and requested values.
 */
using UnityEngine;

public class ScreenStayAwake : MonoBehaviour
{
    void Start()
    {
        StayAwake();
    }

    public void StayAwake()
    {
        SetSleepTimeout(-1);
    }

    public void SetSleepTimeout(int value)
    {
        Debug.Log("[ScreenStayAwake.SetSleepTimeout] Screen.sleepTimeout: " + Screen.sleepTimeout +" value: " + value);
        Screen.sleepTimeout = value;
    }
}
