/*
 * Sets a light's intensity and color from how steeply it points downward, recomputing only on
 * frames where its forward vector has changed. Intensity comes from a curve over the downward
 * cosine, and color from a gradient over a rescaled, clamped position. Without a Light on the same
 * object, Update does nothing.
 */
using UnityEngine;

public class AutoIntensity : MonoBehaviour
{
    [Header("Light")]
    [SerializeField]
    private Gradient _nightDayColor;

    [SerializeField]
    private AnimationCurve _curveIntensity;

    [SerializeField]
    private float _minPoint = -0.2f;

    private Light _mainLight;
    private Vector3 _prevForward = Vector3.zero;

    void Start()
    {
        _mainLight = GetComponent<Light>();
    }

    private void Update()
    {
        if (_mainLight == null)
        { return; }

        if (_prevForward != _mainLight.transform.forward)
        {
            _prevForward = _mainLight.transform.forward;

            float max = -0.37f;
            float min = 1f;

            float angle = Vector3.Angle(_mainLight.transform.forward, Vector3.down);
            float raw = Mathf.Cos((angle) * Mathf.Deg2Rad);
            // Rescales the cosine so -0.37 gives 0 and 1 (pointing straight down) gives 1; a
            // horizontal light (raw 0) gives 0.37 / 1.37 ≈ 0.27.
            float bez = (raw - max) / (min - max);

            float skydot = Vector3.Dot(_mainLight.transform.forward, Vector3.down);

            float denom = (1 - _minPoint);
            // With _minPoint -0.2, a bez of 0 becomes 0.2 / 1.2 ≈ 0.17 and a bez of 1 stays 1;
            // anything outside that range is clamped.
            float pos = Mathf.Clamp01((bez - _minPoint) / denom);
            // skydot is the same downward cosine, floored at 0 so a light pointing upward samples
            // the curve at 0.
            float intensity = _curveIntensity.Evaluate(Mathf.Max(0, skydot));

            _mainLight.intensity = intensity;
            _mainLight.color = _nightDayColor.Evaluate(pos);
        }
    }
}
