/*
 * Turns a float number of seconds into a TimeSpan and raises it through a serializable UnityEvent,
 * whose argument matches TimeSpanArgumentEventWrapper.HandleTimeSpan.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.TCoreContent.TTime
{
  public class ToTimeSpanConverter : MonoBehaviour
  {
    [Serializable]
    public class TimeSpanArgumentEvent : UnityEvent<TimeSpan>
    {
    }

    [SerializeField]
    private TimeSpanArgumentEvent _onTimeSpan = new TimeSpanArgumentEvent();

    public TimeSpanArgumentEvent OnTimeSpan
    {
      get
      {
        return _onTimeSpan;
      }
    }
    
    public void FloatSecondsToTimeSpanEvent(float value)
    {
      if (OnTimeSpan != null)
      {
        OnTimeSpan.Invoke(FloatSecondsToTimeSpan(value));
      }
    }

    /// <summary>
    /// The float widens to double; 90.5 gives 1 min 30 s 500 ms. NaN, or a value beyond TimeSpan's
    /// range, makes TimeSpan.FromSeconds throw.
    /// </summary>
    public static TimeSpan FloatSecondsToTimeSpan(float value)
    {
      return TimeSpan.FromSeconds(value);
    }
  }
}
