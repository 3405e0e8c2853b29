/*
 * Raises one of two events depending on whether a power value is positive; zero and negative
 * values both count as zero, and NaN raises neither.
 */
using UnityEngine;
using UnityEngine.Events;

public class PowerGenerationHandler : MonoBehaviour
{
    [SerializeField]
    private UnityEvent _valueEqualZero;

    [SerializeField]
    private UnityEvent _valueGreaterZero;

    public void HandlePowerGenerationChanged(float value)
    {
        if (_valueEqualZero != null && value <= 0)
        { _valueEqualZero.Invoke(); }

        if (_valueGreaterZero != null && value > 0)
        { _valueGreaterZero.Invoke(); }
    }
}
