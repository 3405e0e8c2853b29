/*
 * Passes a consumer's on/off state to a set of StromleitungAnimation components by setting or
 * clearing one configured flag value on each of them.
 */
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

public class ConsumerSetActiveStromleitung : MonoBehaviour
{
    /// <summary>
    /// Numbering starts at 2, so Aquarium is 2, TVoben is 3 and so on up to Module at 9; these
    /// integers are what the animations receive.
    /// </summary>
    public enum StromleitungActiveBit
    {
        Aquarium = 2,
        TVoben,
        TVunten,
        Waschmaschine,
        Wallbox,
        Waermepumpe,
        Einspeisung,
        Module,
    }

    [SerializeField]
    private StromleitungActiveBit _bit;

    [SerializeField]
    private StromleitungAnimation[] _stromleitungAnimations;

    public void HandleConsumerStateChanged(ConsumerState.State state, int minutesOfDay)
    {
        SetActive(state == ConsumerState.State.On);
    }
    public void SetActive(bool value)
    {
        if (DotNetHelper.NullOrEmptyGeneric(_stromleitungAnimations))
        { return; }

        foreach (var stromleitungAnimation in _stromleitungAnimations)
        {
            if (value)
            { stromleitungAnimation.SetActiveFlag((int)_bit); }
            else
            { stromleitungAnimation.UnsetActiveFlag((int)_bit); }
        }
    }
}
