/*
 * Sets a reflection probe's intensity from a curve sampled at a time of day given in minutes.
 */
using UnityEngine;



public class UpdateReflectionProbe : MonoBehaviour
{

#pragma warning disable 0649    // Disable warning: field is never assigned to, and will always have its default value XYZ.
    [SerializeField]
    private ReflectionProbe _reflectionProbeEnvironment = null;


    [SerializeField]
    private AnimationCurve _intensity = null;
#pragma warning restore 0649

    public void HandleTimeChange(int time)
    {
        if (_reflectionProbeEnvironment == null)
        {
            return;
        }
        // Minutes become hours, so the curve is keyed in hours; 810 samples it at 13.5.
        float value = time / 60.0f;

        _reflectionProbeEnvironment.intensity = _intensity.Evaluate(value);

    }
}
