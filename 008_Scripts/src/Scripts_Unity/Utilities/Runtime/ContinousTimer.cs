/*
 * Fires OnTimeoutReached every _timeout seconds of Time.time while enabled, and stops itself after
 * the first firing when _singleUse is set. StartReset begins a fresh countdown, StartAndTrigger
 * makes the next Update fire at once, and Stop disables the component so Update no longer runs.
 */
using NordaVan.TCore.TUtilities;

using UnityEngine;
using UnityEngine.Events;

public class ContinousTimer : MonoBehaviour
{
    [SerializeField]
    private float _timeout = 60;

    [SerializeField]
    private bool _singleUse = true;

    [SerializeField]
    public UnityEvent OnTimeoutReached = new UnityEvent();

    private float _timeLastCheck = 0;

    public void StartReset()
    {
        this._timeLastCheck = Time.time;
        this.gameObject.SetActive(true);
        this.enabled = true;
        Debug.Log("[ContinousTimer.StartReset]");
    }

    public void StartAndTrigger()
    {
        // With float.MaxValue, the distance to Time.time exceeds any _timeout, so the first Update
        // fires and then restarts the countdown from that frame.
        this._timeLastCheck = float.MaxValue;
        this.gameObject.SetActive(true);
        this.enabled = true;
        Debug.Log("[ContinousTimer.StartAndTrigger]");
    }

    public void Stop()
    {
        this.enabled = false;
        Debug.Log("[ContinousTimer.Stop]");
    }

    void Update()
    {
        // Example: with _timeout 60 and the last check at 10, it fires on the first frame where
        // Time.time is past 70. The absolute value is what lets the StartAndTrigger sentinel pass
        // this check.
        if(Mathf.Abs(Time.time - this._timeLastCheck) > _timeout)
        {
            this._timeLastCheck = Time.time;
            Debug.Log("[ContinousTimer.Update] Timeout reached");
            // The timer is disabled before listeners run, so a listener that calls StartReset
            // keeps the timer running.
            if (this._singleUse)
            {
                this.Stop();
            }
            if(this.OnTimeoutReached != null)
            {
                this.OnTimeoutReached.Invoke();
            }
        }
    }
}
