/*
 * Splits a TimeSpan into seconds, minutes and hours events plus a formatted string event, each
 * raised only when its event is set.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;

namespace NordaVan.TCoreContent.TTime
{
  public class TimeSpanArgumentEventWrapper : MonoBehaviour
  {

    [SerializeField]
    private IntArgumentEvent _onSeconds;
    
    [SerializeField]
    private IntArgumentEvent _onMinutes;

    [SerializeField]
    private IntArgumentEvent _onHours;

    [SerializeField]
    private StringArgumentEvent _onFomatedTime;

    /// <summary>
    /// Format arguments are {0} hours, {1} minutes, {2} seconds and {3} milliseconds.
    /// </summary>
    [SerializeField]
    private string _sFormat = "{0:D2}:{1:D2}:{2:D2}";
    
    public void HandleTimeSpan(TimeSpan timeSpan)
    {
      if (_onSeconds != null)
      {
        _onSeconds.Invoke(timeSpan.Seconds);
      }

      if (_onMinutes != null)
      {
        _onMinutes.Invoke(timeSpan.Minutes);
      }
      
      if (_onHours != null)
      {
        // Hours is only the hours component, 0 to 23, and days are dropped, so 1 day 2 h 3 min 4 s
        // formats as "02:03:04".
        _onHours.Invoke(timeSpan.Hours);
      }

      if (_onFomatedTime != null)
      {
        string result = null;
        // A bad format string throws FormatException. It is logged and the string event is
        // skipped, while the number events have already fired.
        try
        {
          result = String.Format(_sFormat, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds,
            timeSpan.Milliseconds);
        }
        catch (Exception ex)
        {
          Debug.LogError("[TimeSpanArgumentEventWrapper.HandleTimeSpan] Exception: " + ex.Message);
        }

        if (result != null)
        {
          _onFomatedTime.Invoke(result);
        }
      }
    }
  }
}
