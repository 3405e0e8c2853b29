/*
 * Holds a time of day in minutes, wrapped to one day and clamped to a configurable window, and
 * raises _timeChanged with each new value.
 */
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;



public class TimeOfDay : MonoBehaviour
{
    public static readonly float MinutesPerDayInv = 1f / MinutesPerDay;
    private const int MinutesPerDay = 24 * 60;


    [SerializeField]
    private int _timeMin = 0;
    [SerializeField]
    private int _timeMax = MinutesPerDay;


    /// <summary>
    /// Starting at int.MaxValue makes the first assignment differ, so even 0 raises the event.
    /// </summary>
    private int _time = int.MaxValue;
    public int Time
    {
        get
        {
            return _time;
        }
        set
        {
            // Wraps, then clamps: 1500 becomes 60, while a negative value stays negative under %
            // and is clamped up to _timeMin.
            value %= MinutesPerDay;
            value = Mathf.Clamp(value, _timeMin, _timeMax);

            if (value == _time)
            {
                return;
            }
            _time = value;
            OnTimeChanged(_time);
        }
    }

    public int TimeMin
    {
        get { return _timeMin; }
        set
        {
            if (value == _timeMin)
            {
                return;
            }
            _timeMin = value;
            // Re-applies the current time so it falls inside the new window.
            Time = Time;
        }
    }

    public int TimeMax
    {
        get { return _timeMax; }
        set
        {
            if (value == _timeMax)
            {
                return;
            }
            _timeMax = value;
            Time = Time;
        }
    }


    public void SetHour(int hour)
    {
        // 13 gives 780; 24 gives 1440, which wraps to 0.
        Time = hour * 60;
    }

    [SerializeField]
    [ReorderableEvent]
    private IntArgumentEvent _timeChanged;
    private void OnTimeChanged(int time)
    {
        if (_timeChanged != null)
        {
            _timeChanged.Invoke(time);
        }
    }
}
