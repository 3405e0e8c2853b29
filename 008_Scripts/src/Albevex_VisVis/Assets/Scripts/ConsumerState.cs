/*
 * Turns a minute of the day into an on/off state by sampling an animation curve, and raises events
 * only when that state actually changes. Listeners get the specific Off or On event first, then
 * the general event carrying both the state and the minute. Replacing the curve re-evaluates the
 * last time seen, so listeners update immediately.
 */
using System;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class StateInArguemntEvent : UnityEvent<ConsumerState.State, int>
{ }

public class ConsumerState : MonoBehaviour
{
    public enum State
    {
        Unset,
        Off,
        On
    }

    [SerializeField, ReorderableEvent]
    private StateInArguemntEvent _stateChanged;

    [SerializeField, ReorderableEvent]
    private IntArgumentEvent _stateChangedOff;

    [SerializeField, ReorderableEvent]
    private IntArgumentEvent _stateChangedOn;

    [SerializeField]
    private AnimationCurve _curve = new AnimationCurve();

    /// <summary>
    /// Starts as Unset, so the first HandleTimeChanged call always differs from it and fires
    /// events.
    /// </summary>
    private State _state = State.Unset;
    private int _time = 0;

    public AnimationCurve Curve
    {
        set
        {
            _curve = value ?? new AnimationCurve();
            HandleTimeChanged(_time);
        }
    }
    public State StateProperty => _state;

    public void HandleTimeChanged(int minuteOfDay)
    {
        _time = minuteOfDay;
        // The curve's x axis is in hours: minute 390 samples it at 6.5.
        float t = minuteOfDay / 60f;
        State state = _curve.Evaluate(t) > 0 ? State.On : State.Off;

        if (state == _state)
        { return; }

        _state = state;

        if (_state == State.Off && _stateChangedOff != null)
        { _stateChangedOff.Invoke(minuteOfDay); }

        if (_state == State.On && _stateChangedOn != null)
        { _stateChangedOn.Invoke(minuteOfDay); }
        
        if (_stateChanged != null)
        { _stateChanged.Invoke(_state, minuteOfDay); }
    }
}
