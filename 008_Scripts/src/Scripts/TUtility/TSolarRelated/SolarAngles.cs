/*
 * Holds an observer's local date, time, time zone, daylight-saving flag and position, and
 * recomputes the sun's azimuth and elevation whenever any of them changes. Each setter ignores an
 * unchanged value, stores the new one and calls UpdateSolarAngles. That method passes the state to
 * SolarAnglesHelper.Calculate and raises _onSolarAnglesChanged, and only then does the setter
 * raise its own change event. SetDate and SetTime write the backing fields directly and recompute
 * afterwards, instead of going through each setter.
 */
using System;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;
using UnityEngine.Events;


public class SolarAngles : MonoBehaviour
{
    // -------------------------------------------------------------------------
    // Events
    // -------------------------------------------------------------------------

    public SolarAnglesArgumentEvent _onSolarAnglesChanged;

    public IntArgumentEvent _onYearChanged;

    public IntArgumentEvent _onMonthChanged;

    public IntArgumentEvent _onDayChanged;

    public IntArgumentEvent _onHourChanged;

    public IntArgumentEvent _onMinuteChanged;

    public IntArgumentEvent _onTimezoneChanged;

    public BoolArgumentEvent _onIsDSTChanged;

    public FloatArgumentEvent _onLatitudeChanged;

    public FloatArgumentEvent _onLongitudeChanged;



    // -------------------------------------------------------------------------
    // Members
    // -------------------------------------------------------------------------


    private int _iTimezone;
    private int _iYear;
    private int _iMonth;
    private int _iDay;
    private int _iHour;
    private int _iMinute = 0;

    private bool _bIsDaylightSavingTime = false;

    private float _fLatitude;
    private float _fLongitude;



    public int Year
    {
        get { return _iYear; }
        set
        {
            if (_iYear == value)
            {
                return;
            }
            _iYear = value;

            UpdateSolarAngles();

            _onYearChanged.Invoke(Year);
        }
    }


    public int Month
    {
        get { return _iMonth; }
        set
        {
            // Out-of-range months are clamped rather than rejected, so 14 becomes 12 and 0 becomes
            // 1.
            value = Mathf.Clamp(value, 1, 12);
            if (_iMonth == value)
            {
                return;
            }
            _iMonth = value;

            UpdateSolarAngles();


            _onMonthChanged.Invoke(Month);
        }
    }

    public int Day
    {
        get { return _iDay; }
        set
        {
            // The upper bound uses the stored Year and Month, so set those first; with 2017 and 2,
            // a day of 31 becomes 28.
            value = Mathf.Clamp(value, 1, DateTime.DaysInMonth(Year, Month));
            if (_iDay == value)
            {
                return;
            }
            _iDay = value;

            UpdateSolarAngles();

            _onDayChanged.Invoke(Day);
        }
    }

    public int Hour
    {
        get { return _iHour; }
        set
        {
            // Hours clamp to 0..23 instead of wrapping, so 25 becomes 23.
            value = Mathf.Clamp(value, 0, 23);
            if (_iHour == value)
            {
                return;
            }
            _iHour = value;

            UpdateSolarAngles();


            _onHourChanged.Invoke(Hour);
        }
    }

    public int Minute
    {
        get { return _iMinute; }
        set
        {
            value = Mathf.Clamp(value, 0, 59);
            if (_iMinute == value)
            {
                return;
            }
            _iMinute = value;

            UpdateSolarAngles();

            _onMinuteChanged.Invoke(Minute);
        }
    }

    public int Timezone
    {
        get { return _iTimezone; }
        set
        {
            if (_iTimezone == value)
            {
                return;
            }
            _iTimezone = value;

            UpdateSolarAngles();

            _onTimezoneChanged.Invoke(Timezone);
        }
    }

    public bool IsDaylightSavingTime
    {
        get { return _bIsDaylightSavingTime; }
        set
        {
            if (IsDaylightSavingTime == value)
            {
                return;
            }
            _bIsDaylightSavingTime = value;

            UpdateSolarAngles();

            _onIsDSTChanged.Invoke(IsDaylightSavingTime);
        }
    }


    public float Latitude
    {
        get { return _fLatitude; }
        set
        {
            if (Latitude == value)
            {
                return;
            }
            _fLatitude = value;

            UpdateSolarAngles();

            _onLatitudeChanged.Invoke(Latitude);
        }
    }



    public float Longitude
    {
        get { return _fLongitude; }
        set
        {
            if (Longitude == value)
            {
                return;
            }
            _fLongitude = value;

            UpdateSolarAngles();

            _onLongitudeChanged.Invoke(Longitude);
        }
    }


    private void UpdateSolarAngles()
    {
        float fAzimut = 0;
        float fElevation = 0;



        EartCoordinates earthCoordinates = new EartCoordinates(Latitude, Longitude);

        DateTime dateTime = DateTime.Now;
        bool bIsDateValid = true;

        // Going through the setters trims a day left past the month's end. After SetDate(2017, 4,
        // 31) the day becomes 30, which re-enters this method through the Day setter and raises
        // _onDayChanged before this call finishes.
        Month = Mathf.Clamp(Month, 1, 12);
        Day = Mathf.Clamp(Day, 1, DateTime.DaysInMonth(Year, Month));

        // The DateTime constructor throws for values it cannot represent; the message is logged
        // and both angles stay zero.
        try
        {
            dateTime = new DateTime(Year, Month, Day, Hour, Minute, 0);
        }
        catch (Exception e)
        {
            bIsDateValid = false;
            Debug.Log("Error: " + e.Message);
        }
        if (bIsDateValid)
        {
            SolarAnglesHelper.Calculate(dateTime, IsDaylightSavingTime, Timezone, earthCoordinates.Latitude, earthCoordinates.Longitude, out fAzimut, out fElevation);
        }

        // The event is raised even when the date was invalid, then carrying azimuth and elevation
        // of 0.
        SolarAnglesData data = new SolarAnglesData(fAzimut, fElevation);

        if (_onSolarAnglesChanged != null)
        {
            _onSolarAnglesChanged.Invoke(data);
        }
    }


    /// <summary>
    /// Sun direction in degrees: azimuth normalised to 0..360 and elevation refraction-corrected,
    /// both rounded to two decimals by SolarAnglesHelper.calcAzEl.
    /// </summary>
    public struct SolarAnglesData
    {

        public float _fAzimut;
        public float _fElevation;

        public SolarAnglesData(float azimut, float elevation)
        {
            _fAzimut = azimut;
            _fElevation = elevation;
        }


        public override String ToString()
        {
            return "Azimut: " + _fAzimut.ToString() + " Elevation: " + _fElevation.ToString();
        }
    }

    /// <summary>
    /// The non-generic subclass is needed so Unity can serialize the event and show it in the
    /// Inspector.
    /// </summary>
    [Serializable]
    public class SolarAnglesArgumentEvent : UnityEvent<SolarAngles.SolarAnglesData> { }


    /// <summary>
    /// Raises all three date events after a single recompute, even for unchanged values; the day is
    /// only clamped to 31 here, and UpdateSolarAngles then trims it to the month's length.
    /// </summary>
    public void SetDate(int year, int month, int day)
    {
        _iYear = year;
        _iMonth = Mathf.Clamp(month, 1, 12);
        _iDay = Mathf.Clamp(day, 1, 31);

        UpdateSolarAngles();


        _onYearChanged.Invoke(Year);
        _onMonthChanged.Invoke(Month);
        _onDayChanged.Invoke(Day);
    }

    public void SetTime(int hour, int minute)
    {
        // The flags compare the raw arguments, so 30 for an hour already at 23 counts as a change
        // even though clamping stores 23 again.
        bool bChangedHour = !(Hour == hour);
        bool bChangedMinute = !(Minute == minute);

        if (!bChangedHour && !bChangedMinute)
        {
            return;
        }

        _iHour = Mathf.Clamp(hour, 0, 23);
        _iMinute = Mathf.Clamp(minute, 0, 59);

        UpdateSolarAngles();


        // Unlike SetDate, only components whose argument differed raise their events.
        if (bChangedHour)
        {
            _onHourChanged.Invoke(Hour);
        }

        if (bChangedMinute)
        {
            _onMinuteChanged.Invoke(Minute);
        }

    }
}
