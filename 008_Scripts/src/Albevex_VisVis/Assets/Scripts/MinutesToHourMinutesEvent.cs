/*
 * Splits a minute of the day into an hour and a minute and raises them as two ints.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class IntintArgumentEvent : UnityEvent<int, int>
{ }

public class MinutesToHourMinutesEvent : MonoBehaviour
{ 
    [SerializeField]
    private IntintArgumentEvent _timeMinuteHourChanged;

    public void HandleTimeChanged(int minutesDay)
    {
        if (_timeMinuteHourChanged == null)
        { return; }

        int hour = minutesDay / 60;
        // For example, 605 gives hour 10 and minutes 5, because integer division truncates.
        int minutes = minutesDay - (hour * 60);

        _timeMinuteHourChanged.Invoke(hour, minutes);
    }
}
