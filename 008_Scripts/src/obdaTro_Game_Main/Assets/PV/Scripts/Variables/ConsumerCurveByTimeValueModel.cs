/*
 * Builds a consumer's AnimationCurve from the active-hour intervals that the TimeValueModel
 * returns for one property. The curve is rebuilt whenever that property is reported as changed.
 * Each interval, given in minutes, becomes flat-tangent keys in hours. Continous mode adds one
 * 0-1-0 bump over the whole interval, and StartEnd adds a short bump at the interval's start and
 * another at its end.
 */
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using UnityEngine;

public class ConsumerCurveByTimeValueModel : MonoBehaviour {
    [SerializeField] private int _startEndOffsetMinutes = 20;
    [SerializeField] private TimeValueModel.PropertyName _property;
    [SerializeField] private Mode _mode;
    [SerializeField] private TimeValueModel _timeValueModel;
    [SerializeField] private ConsumerState _consumer;

    public void HandleCurveChanged(TimeValueModel.PropertyName property) {
        if (_property != property || _timeValueModel == null || _consumer == null) {
            return;
        }

        PairFloatFloat[] values = _timeValueModel.GetActiveHours(property);
        if (values == null) {
            return;
        }

        AnimationCurve curve = new AnimationCurve();
        foreach (PairFloatFloat activeHours in values) {
            switch (_mode) {
                case Mode.Continous:
                    AddKey(curve, activeHours.Key, 0);
                    AddKey(curve, (activeHours.Key + activeHours.Value) * 0.5f, 1);
                    AddKey(curve, activeHours.Value, 0);
                    break;

                case Mode.StartEnd:
                    float start = 0; 
                    float end = 1;
                    start = activeHours.Key;
                    // Each bump lasts at most the offset and stays one minute inside the interval.
                    // For 480 to 600 with an offset of 20, keys fall at 480, 490, 500 and at 580,
                    // 590, 600, that is 8 to about 8.33 hours and about 9.67 to 10 hours.
                    end = Mathf.Min(start + _startEndOffsetMinutes, activeHours.Value - 1);
                    AddKey(curve, start, 0);
                    AddKey(curve, (start + end) * 0.5f, 1);
                    AddKey(curve, end, 0);

                    start = Mathf.Max(activeHours.Key + 1, activeHours.Value - _startEndOffsetMinutes);
                    end = activeHours.Value;
                    AddKey(curve, start, 0);
                    AddKey(curve, (start + end) * 0.5f, 1);
                    AddKey(curve, end, 0);
                    break;
            }
        }

        _consumer.Curve = curve;
    }

    private void AddKey(AnimationCurve curve, float time, float value) {
        if (curve == null) {
            return;
        }

        time /= 60;
        // Unity's AddKey does not add a key where one already exists, so intervals that touch
        // share one zero key.
        curve.AddKey(new Keyframe(time, value, 0.0f, 0.0f, 0.0f, 0.0f));
    }

    private enum Mode {
        Continous,
        StartEnd
    }
}
