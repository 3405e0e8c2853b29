/*
 * Pushes either inspector values or the current local date, time and daylight-saving state, plus
 * the configured time zone and coordinates, into a SolarAngles component through its setters.
 */
using System;
using UnityEngine;

public class SolarAnglesInit : MonoBehaviour {


    public SolarAngles _solarAngles;

    public bool _bUseCurrentDateTime = false;

    public int _iYear = 2017;
    public int _iMonth = 3;
    public int _iDay = 31;
    public int _iHour = 13;
    public int _iMinute = 0;
    public int _iTimezone = 1;
    public bool _bIsDaylightSavingTime = false;

    public float _fLatitude = 51.058490f;
    public float _fLongitude = 13.784497f;


    public void SetValues()
    {
        // Even with the current time, the time zone still comes from _iTimezone.
        if(_bUseCurrentDateTime)
        {
            DateTime now = DateTime.Now;
            _iYear = now.Year;
            _iMonth = now.Month;
            _iDay = now.Day;
            _iHour = now.Hour;
            _iMinute = now.Minute;
            _bIsDaylightSavingTime = now.IsDaylightSavingTime();
        }


        // Year and Month go before Day because the Day setter clamps against the stored year and
        // month.
        _solarAngles.Year = _iYear;
        _solarAngles.Month = _iMonth;
        _solarAngles.Day = _iDay;
        _solarAngles.Hour = _iHour;
        _solarAngles.Minute = _iMinute;
        // Assigning the inverse first makes the second assignment differ, so _onIsDSTChanged fires
        // with the final value.
        _solarAngles.IsDaylightSavingTime = !_bIsDaylightSavingTime;
        _solarAngles.IsDaylightSavingTime = _bIsDaylightSavingTime;
        _solarAngles.Timezone = _iTimezone;



        _solarAngles.Latitude = _fLatitude;
        _solarAngles.Longitude = _fLongitude;
    }
}
