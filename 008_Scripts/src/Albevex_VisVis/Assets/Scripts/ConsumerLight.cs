/*
 * Switches a referenced Light on or off in response to consumer state events; the minutes
 * arguments are ignored, and a missing Light turns every handler into a no-op.
 */
using UnityEngine;

public class ConsumerLight : MonoBehaviour
{
    [SerializeField]
    private Light _light;

    public void HandleConsumerStateChanged(ConsumerState.State state, int minutesOfDay)
    {
        SetLight(state == ConsumerState.State.On);
    }

    public void HandleCosumerStateOn(int minutes)
    {
        SetLight(true);
    }

    public void HandleConsumerStateOff(int minutes)
    {
        SetLight(false);
    }

    private void SetLight(bool value)
    {
        if (_light == null)
        { return; }

        _light.enabled = value;
    }
}
