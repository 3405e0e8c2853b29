/*
 * Holds power-related time series as AnimationCurves keyed by minute of day and reports their
 * values at the current minute through events. SetValues rebuilds one curve as steps from
 * minute/value pairs; for Charge it also builds a 0/1 curve that marks where the charge rose.
 * HandleTimeChanged evaluates the curves at a minute and fires each event only when its value
 * differs from the last one reported. GetMinMaxValues and GetActiveHours read a curve's keys to
 * give its value range and the minute spans above its minimum.
 */
using System;
using System.Collections.Generic;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;
using UnityEngine.Events;

public class TimeValueModel : MonoBehaviour
{
    [Serializable]
    public class PropertyNameArgumentEvent : UnityEvent<PropertyName>
    {
    }

    //value animation curves
    [SerializeField]
    private AnimationCurve _curvePowerGeneration = new AnimationCurve();

    /// <summary>
    /// Unlike the serialized generation curve, these start empty and get keys only from SetValues.
    /// </summary>
    private AnimationCurve _curvePowerConsumption = new AnimationCurve();
    private AnimationCurve _curvePowerFeedIn = new AnimationCurve();
    private AnimationCurve _curveCharge = new AnimationCurve();
    private AnimationCurve _curveChargeStatus = new AnimationCurve();
    private AnimationCurve _curveTextIDs = new AnimationCurve();
    private AnimationCurve _curvePowerHeatPumpConsumption = new AnimationCurve();

    [SerializeField]
    private PropertyNameArgumentEvent _curveChanged;

    [SerializeField]
    private FloatArgumentEvent _powerGenerationChanged;

    [SerializeField]
    private FloatArgumentEvent _powerConsumptionChanged;

    [SerializeField]
    private FloatArgumentEvent _powerFeedInChanged;

    [SerializeField]
    private FloatArgumentEvent _powerChargeChanged;

    [SerializeField]
    private BoolArgumentEvent _powerChargeStatusChanged;

    [SerializeField]
    private IntArgumentEvent _textIDChanged;

    [SerializeField]
    private FloatArgumentEvent _powerHeatPumpConsumptionChanged;

    //memory of last value
    private int _time;

    /// <summary>
    /// The last reported values start at the type maximum, so the first evaluation normally differs
    /// and fires. The 0/1 charge status can never equal 255, so its first evaluation always fires.
    /// </summary>
    private float _powerGeneration = Single.MaxValue;
    private float _powerConsumption = Single.MaxValue;
    private float _powerFeedIn = Single.MaxValue;
    private float _charge = Single.MaxValue;
    private byte _chargeStatus = byte.MaxValue;
    private int _textIDs = Int32.MaxValue;
    private float _powerHeatPumpConsumption = Single.MaxValue;

    public void SetValues(PropertyName property, PairIntFloat[] values)
    {
        AnimationCurve curve = GetCurve(property);
        if (curve == null)
            return;
        // Old keys are cleared even when values is null or empty, which leaves the curve without
        // keys. For Charge the status curve is cleared as well, because it is rebuilt from the
        // same pairs.
        curve.keys = new Keyframe[0];
        if (property == PropertyName.Charge)
            _curveChargeStatus.keys = new Keyframe[0];
        if (!DotNetHelper.NullOrEmpty(values))
        {
            float f = float.MaxValue;
            foreach (PairIntFloat pair in values)
            {
                if (pair.Value != f)
                {
                    // Only a changed value adds keys, and a key one minute earlier repeats the old
                    // value so the curve stays flat until just before each change:
                    // (0,5),(60,5),(120,8) give the keys (0,5),(119,5),(120,8).
                    if (f != float.MaxValue)
                        curve.AddKey(new Keyframe(pair.Key - 1, f));
                    curve.AddKey(new Keyframe(pair.Key, pair.Value));
                    f = pair.Value;
                }

                if(property == PropertyName.TextIDs && float.IsNaN(pair.Value))
                    Debug.LogWarning("key: " + pair.Key);
            }

            if (property == PropertyName.Charge)
            {
                // Starts from the last pair's value, so the first pair is compared with the end of
                // the series.
                f = values[values.Length-1].Value;
                foreach (PairIntFloat pair in values)
                {
                    // Every pair adds a key here, repeats included: 1 where the value rose from
                    // the previous pair, otherwise 0. With 40, 50, 45 and 45 as the starting
                    // value, the keys are 0, 1, 0.
                    _curveChargeStatus.AddKey(new Keyframe(pair.Key, pair.Value > f ? 1 : 0));
                    f = pair.Value;
                }
            }
        }

        if (_curveChanged != null)
            _curveChanged.Invoke(property);
        // Evaluates again at the last known minute so listeners get the new curve's values without
        // waiting for a time change.
        HandleTimeChanged(_time);
    }

    public void HandleTimeChanged(int minuteOfDay)
    {
        // Keeps the minute for SetValues to reuse; the calls below fire their events in this
        // order.
        _time = minuteOfDay;
        float time = minuteOfDay;
        EvaluateCurveFloat(_curvePowerGeneration, time, _powerGenerationChanged, ref _powerGeneration);
        EvaluateCurveFloat(_curvePowerConsumption, time, _powerConsumptionChanged, ref _powerConsumption);
        EvaluateCurveFloat(_curvePowerFeedIn, time, _powerFeedInChanged, ref _powerFeedIn);
        EvaluateCurveFloat(_curveCharge, time, _powerChargeChanged, ref _charge);
        EvaluateCurveBool(_curveChargeStatus, time, _powerChargeStatusChanged, ref _chargeStatus);
        EvaluateCurveFloat(_curvePowerHeatPumpConsumption, time, _powerHeatPumpConsumptionChanged,
            ref _powerHeatPumpConsumption);
        EvaluateCurveInt(_curveTextIDs, time, _textIDChanged, ref _textIDs);
    }

    private void EvaluateCurveFloat(AnimationCurve curve, float time, FloatArgumentEvent callback, ref float value)
    {
        // Without an event nothing is evaluated, and the stored value stays as it was.
        if (callback == null)
            return;
        var floatValue = curve.Evaluate(time);
        if (floatValue != value)
        {
            value = floatValue;
            callback.Invoke(floatValue);
        }
    }

    private void EvaluateCurveBool(AnimationCurve curve, float time, BoolArgumentEvent callback, ref byte value)
    {
        if (callback == null)
            return;
        // Any curve value above 0 counts as true.
        var byteValue = (byte) (curve.Evaluate(time) > 0 ? 1 : 0);
        if (byteValue != value)
        {
            value = byteValue;
            callback.Invoke(byteValue != 0);
        }
    }

    private void EvaluateCurveInt(AnimationCurve curve, float time, IntArgumentEvent callback, ref int value)
    {
        if (callback == null)
            return;
        // Rounds to the nearest whole number, so a value blended between two keys resolves to a
        // single integer.
        var intValue = Mathf.RoundToInt(curve.Evaluate(time));
        if (intValue != value)
        {
            value = intValue;
            callback.Invoke(intValue);
        }
    }

    public PairFloatFloat GetMinMaxValues(PropertyName property)
    {
        AnimationCurve curve = GetCurve(property);
        if (curve == null)
            return null;
        // Starts at the opposite extremes so that any key replaces them; a curve without keys
        // returns Key float.MaxValue and Value float.MinValue.
        float min = float.MaxValue;
        float max = float.MinValue;
        foreach (Keyframe key in curve.keys)
        {
            if (key.value < min)
                min = key.value;
            if (key.value > max)
                max = key.value;
        }

        return new PairFloatFloat
        {
            Key = min,
            Value = max
        };
    }

    public PairFloatFloat[] GetActiveHours(PropertyName property)
    {
        PairFloatFloat minMaxValues = GetMinMaxValues(property);
        if (minMaxValues == null)
            return null;
        AnimationCurve curve = GetCurve(property);
        if (curve == null)
            return null;
        // The threshold sits 1% of the range above the minimum: min 0 and max 500 give 5.
        float value = minMaxValues.Key;
        value += (minMaxValues.Value - minMaxValues.Key) * 0.01f;
        List<PairFloatFloat> hours = new List<PairFloatFloat>();
        PairFloatFloat pair = null;
        for (int i = 0; i < curve.keys.Length; i++)
        {
            Keyframe key = curve.keys[i];
            if (pair == null)
            {
                // A span opens at the key before the first key above the threshold (index 0 if
                // that is the first key) and closes at the next key at or below the threshold.
                if (key.value > value)
                {
                    pair = new PairFloatFloat
                    {
                        Key = curve.keys[Mathf.Max(0, i - 1)].time
                    };
                }
            }
            else if (key.value <= value)
            {
                // For example, the keys (0,0),(359,0),(360,300),(1020,0) with threshold 3 give the
                // span (359,1020); a span still open after the last key is not returned.
                pair.Value = key.time;
                hours.Add(pair);
                pair = null;
            }
        }

        return hours.ToArray();
    }

    private AnimationCurve GetCurve(PropertyName property)
    {
        AnimationCurve curve = null;
        // Values outside the six enum members leave curve null, and every caller treats that as
        // nothing to do.
        switch (property)
        {
            case PropertyName.PowerGeneration:
                curve = _curvePowerGeneration;
                break;
            case PropertyName.PowerConsumption:
                curve = _curvePowerConsumption;
                break;
            case PropertyName.PowerFeedIn:
                curve = _curvePowerFeedIn;
                break;
            case PropertyName.Charge:
                curve = _curveCharge;
                break;
            case PropertyName.TextIDs:
                curve = _curveTextIDs;
                break;
            case PropertyName.PowerHeatPumpConsumption:
                curve = _curvePowerHeatPumpConsumption;
                break;
        }

        return curve;
    }

    public enum PropertyName
    {
        PowerGeneration,
        PowerConsumption,
        PowerFeedIn,
        Charge,
        TextIDs,
        PowerHeatPumpConsumption,
    }
}
