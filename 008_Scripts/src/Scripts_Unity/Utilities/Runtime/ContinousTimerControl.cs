/*
 * Applies Stop, StartReset or StartAndTrigger to every ContinousTimer returned by
 * FindObjectsOfType. That call skips timers on inactive GameObjects, so those timers are not
 * reached, even though StartReset would activate them.
 */
using UnityEngine;

public class ContinousTimerControl : MonoBehaviour
{
    public void StopAll()
    {
        ContinousTimer[] timers = FindObjectsOfType<ContinousTimer>();
        foreach(ContinousTimer timer in timers)
        {
            timer.Stop();
        }
    }

    public void StartResetAll()
    {
        ContinousTimer[] timers = FindObjectsOfType<ContinousTimer>();
        foreach (ContinousTimer timer in timers)
        {
            timer.StartReset();
        }
    }

    public void StartAndTriggerAll()
    {
        ContinousTimer[] timers = FindObjectsOfType<ContinousTimer>();
        foreach (ContinousTimer timer in timers)
        {
            timer.StartAndTrigger();
        }
    }
}
