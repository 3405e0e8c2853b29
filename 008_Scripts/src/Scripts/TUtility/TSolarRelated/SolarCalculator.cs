using System;
using UnityEngine;



/// <summary>
/// Position in decimal degrees, which the Angle, Minutes and Seconds properties split. The casts
/// truncate toward zero, so for negative values every part carries the sign: -51.5 gives -51 and
/// -30.
/// </summary>
public class EartCoordinates
{


    private float _fLatitude; // In Degree (Grad)
    private float _fLongitude;


    public float Latitude
    {
        get { return _fLatitude; }
        set
        {
            if (value == _fLatitude)
            {
                return;
            }

            _fLatitude = value;
        }
    }
    public int LatitudeAngle
    {
        get { return (int)_fLatitude; }

    }
    public int LatitudeMinutes
    {
        get
        {
            float absolute = _fLatitude - LatitudeAngle;
            return (int)(60f * absolute);
        }
    }
    /// <summary>
    /// Example: 51.05849 leaves 0.05849, which is 3.5094 minutes truncated to 3, and 210.56 - 180 =
    /// 30.56 seconds.
    /// </summary>
    public float LatitudeSeconds
    {
        get
        {
            float absolute = _fLatitude - LatitudeAngle;
            float minutes = 60f * absolute;
            return (3600f * absolute) - 60f * (int)minutes;
        }
    }

    public float Longitude
    {
        get { return _fLongitude; }
        set
        {
            if (value == _fLongitude)
            {
                return;
            }

            _fLongitude = value;
        }
    }

    public int LongitudeAngle
    {
        get { return (int)_fLongitude; }
    }
    public int LongitudeMinutes
    {
        get
        {
            float absolute = _fLongitude - LongitudeAngle;
            return (int)(60f * absolute);
        }
    }
    public float LongitudeSeconds
    {
        get
        {
            float absolute = _fLongitude - LongitudeAngle;
            float minutes = 60f * absolute;
            return (3600f * absolute) - 60f * (int)minutes;
        }
    }



    public EartCoordinates(float latitude, float longitude)
    {
        _fLatitude = latitude;
        _fLongitude = longitude;
    }

    public EartCoordinates(int angleLat, int minutesLat, float secondsLat, int angleLong, int minutesLong, float secondsLong)
    {
        _fLatitude = ToAngle(angleLat, minutesLat, secondsLat);
        _fLongitude = ToAngle(angleLong, minutesLong, secondsLong);
    }



    /// <summary>
    /// The parts are simply added, so a negative angle needs negative minutes and seconds as well.
    /// Example: 51, 3, 30.56 gives 51.05849.
    /// </summary>
    public static float ToAngle(int angle, int minutes, float seconds)
    {
        return angle + (minutes / 60f) + (seconds / 3600f);
    }

    /// <summary>
    /// Unlike the properties, minutes are floored here. For negative values they round away from
    /// zero and the seconds come out positive: -51.51 gives -51, -31 and 24.
    /// </summary>
    public static void ToSplit(float value, out int angle, out int minutes, out float seconds)
    {
        angle = (int)value;
        float interim = value - (int)value;
        minutes = Mathf.FloorToInt(60f * interim);
        seconds = (3600f * interim) - 60f * minutes;
    }

    public void SetLatitude(int angle, int minutes, float seconds)
    {
        Latitude = angle + (minutes / 60f) + (seconds / 3600f);
    }

    public void SetLongitude(int angle, int minutes, float seconds)
    {
        Longitude = angle + (minutes / 60f) + (seconds / 3600f);
    }

    public override String ToString()
    {
        return Latitude.ToString() + " (" + LatitudeAngle.ToString() + "deg " + LatitudeMinutes.ToString() + "' " + LatitudeSeconds.ToString() + '\"' + ") " + Longitude.ToString() + " (" + LongitudeAngle.ToString() + "deg " + LongitudeMinutes.ToString() + "' " + LongitudeSeconds.ToString() + '\"' + ")";
    }
}


/// <summary>
/// Solar position routines. t is in Julian centuries since J2000.0, and angles are in degrees
/// unless noted.
/// </summary>
public class SolarAnglesHelper
{

    // -------------------------------------------------------------------------
    // Calculate
    // -------------------------------------------------------------------------

    public static float calcTimeJulianCent(float jd)
    {
        // Julian centuries since J2000.0 (JD 2451545.0), at 36525 days per century.
        float T = (jd - 2451545.0f) / 36525;
        return T;
    }


    public static float calcJDFromJulianCent(float t)
    {
        float JD = t * 36525.0f + 2451545.0f;
        return JD;
    }


    // is the given (Gregorian) year a leap year ?
    public static bool isLeapYear(int yr)
    {
        return ((yr % 4 == 0 && yr % 100 != 0) || (yr % 400 == 0));
    }

    public static float calcDoyFromJD(float jd)
    {
        float z = Mathf.Floor(jd + 0.5f);
        float f = (jd + 0.5f) - z;
        float A = 0;
        float alpha, B, C, E, F;

        // Julian Days before 2299161 fall in the Julian calendar and need no century correction.
        if (z < 2299161)
        {
            A = z;
        }
        else
        {
            alpha = Mathf.Floor((z - 1867216.25f) / 36524.25f);
            A = z + 1 + alpha - Mathf.Floor(alpha / 4);
        }
        B = A + 1524;
        C = Mathf.Floor((B - 122.1f) / 365.25f);
        E = Mathf.Floor(365.25f * C);
        F = Mathf.Floor((B - E) / 30.6001f);
        float day = B - E - Mathf.Floor(30.6001f * F) + f;
        float month = (F < 14) ? F - 1 : F - 13;
        float year = (month > 2) ? C - 4716 : C - 4715;

        int ityear = (int)year;
        float k = (isLeapYear(ityear)) ? 1 : 2;
        // Day of year, where k is 1 in leap years and 2 otherwise. For example, 1 March gives 61
        // in a leap year and 60 in other years.
        float doy = Mathf.Floor(((275 * month) / 9.0f)) - k * Mathf.Floor((month + 9) / 12.0f) + day - 30;
        return doy;
    }

    public static float radToDeg(float angleRad)
    {
        return (180.0f * angleRad / Mathf.PI);
    }

    public static float degToRad(float angleDeg)
    {
        return (Mathf.PI * angleDeg / 180.0f);
    }


    /**
     *
     * returns the Geometric Mean Longitude of the Sun (in degrees)
     * @param {Number} t : number of Julian centuries since J2000.0
     */
    public static float calcGeomMeanLongSun(float t)
    {
        float L0 = 280.46646f + t * (36000.76983f + 0.0003032f * t);
        // Wraps the mean longitude into 0..360.
        while (L0 > 360.0f)
        {
            L0 -= 360.0f;
        }
        while (L0 < 0.0f)
        {
            L0 += 360.0f;
        }
        return L0;      // in degrees
    }


    /**
     *
     * returns the Geometric Mean Anomaly of the Sun (in degrees)
     * @param {Number} t : number of Julian centuries since J2000.0
     */
    public static float calcGeomMeanAnomalySun(float t)
    {
        float M = 357.52910f + t * (35999.05030f - 0.0001537f * t);
        return M;           // in degrees
    }


    /**
     *
     * returns the eccentricity of earth's orbit
     * @param {Number} t : number of Julian centuries since J2000.0
     */
    public static float calcEccentricityEarthOrbit(float t)
    {
        float e = 0.016708634f - t * (0.000042037f + 0.0000001267f * t);
        return e;           // unitless
    }


    /**
     *
     * returns the equation of center for the sun (in degrees)
     * @param {Number} t : number of Julian centuries since J2000.0
     */
    public static float calcSunEqOfCenter(float t)
    {
        float m = degToRad(calcGeomMeanAnomalySun(t));
        float sinm = Mathf.Sin(m);
        float sin2m = Mathf.Sin(m + m);
        float sin3m = Mathf.Sin(m + m + m);
        float C = sinm * (1.914602f - t * (0.004817f + 0.000014f * t)) + sin2m * (0.019993f - 0.000101f * t) + sin3m * 0.000289f;
        return C;           // in degrees
    }


    /**
     *
     * returns the true longitude of the sun (in degrees)
     * @param {Number} t : number of Julian centuries since J2000.0
     */
    public static float calcSunTrueLong(float t)
    {
        float l0 = calcGeomMeanLongSun(t);
        float c = calcSunEqOfCenter(t);
        float O = l0 + c;
        return O;           // in degrees
    }


    /**
     *
     * returns the true anamoly of the sun (in degrees)
     * @param {Number} t : number of Julian centuries since J2000.0
     */
    public static float calcSunTrueAnomaly(float t)
    {
        float m = calcGeomMeanAnomalySun(t);
        float c = calcSunEqOfCenter(t);
        float v = m + c;
        return v;           // in degrees
    }


    /**
     *
     * returns the distance to the sun in AU
     * @param {Number} t : number of Julian centuries since J2000.0
     */
    public static float calcSunRadVector(float t)
    {
        float v = calcSunTrueAnomaly(t);
        float e = calcEccentricityEarthOrbit(t);
        float R = (1.000001018f * (1 - e * e)) / (1 + e * Mathf.Cos(degToRad(v)));
        return R;           // in AUs
    }

    /**
     *
     * returns the apparent longitude of the sun (in degrees)
     * @param {Number} t : number of Julian centuries since J2000.0
     */
    public static float calcSunApparentLong(float t)
    {
        float o = calcSunTrueLong(t);
        float omega = 125.04f - 1934.136f * t;
        float lambda = o - 0.00569f - 0.00478f * Mathf.Sin(degToRad(omega));
        return lambda;      // in degrees
    }
    /**
     *
     * returns the mean obliquity of the ecliptic (in degrees)
     * @param {Number} t : number of Julian centuries since J2000.0
     */
    public static float calcMeanObliquityOfEcliptic(float t)
    {
        float seconds = 21.448f - t * (46.8150f + t * (0.00059f - t * (0.001813f)));
        float e0 = 23.0f + (26.0f + (seconds / 60.0f)) / 60.0f;
        return e0;          // in degrees
    }
    /**
     *
     * returns the corrected obliquity of the ecliptic (in degrees)
     * @param {Number} t : number of Julian centuries since J2000.0
     */
    public static float calcObliquityCorrection(float t)
    {
        float e0 = calcMeanObliquityOfEcliptic(t);
        float omega = 125.04f - 1934.136f * t;
        float e = e0 + 0.00256f * Mathf.Cos(degToRad(omega));
        return e;           // in degrees

    }
    /**
     *
     * returns the right ascension of the sun (in degrees)
     * @param {Number} t : number of Julian centuries since J2000.0
     */
    public static float calcSunRtAscension(float t)
    {
        float e = calcObliquityCorrection(t);
        float lambda = calcSunApparentLong(t);
        float tananum = (Mathf.Cos(degToRad(e)) * Mathf.Sin(degToRad(lambda)));
        float tanadenom = (Mathf.Cos(degToRad(lambda)));
        float alpha = radToDeg(Mathf.Atan2(tananum, tanadenom));
        return alpha;       // in degrees
    }
    /**
     *
     * returns the declination of the sun (in degrees)
     * @param {Number} t : number of Julian centuries since J2000.0
     */
    public static float calcSunDeclination(float t)
    {
        float e = calcObliquityCorrection(t);
        float lambda = calcSunApparentLong(t);

        float sint = Mathf.Sin(degToRad(e)) * Mathf.Sin(degToRad(lambda));
        float theta = radToDeg(Mathf.Asin(sint));
        return theta;       // in degrees

    }
    /**
     *
     * returns the difference between true solar time and mean solar time
     * @param {Number} t : number of Julian centuries since J2000.0
     */
    public static float calcEquationOfTime(float t)
    {
        float epsilon = calcObliquityCorrection(t);
        float l0 = calcGeomMeanLongSun(t);
        float e = calcEccentricityEarthOrbit(t);
        float m = calcGeomMeanAnomalySun(t);

        float y = Mathf.Tan(degToRad(epsilon) / 2.0f);
        y *= y;

        float sin2l0 = Mathf.Sin(2.0f * degToRad(l0));
        float sinm = Mathf.Sin(degToRad(m));
        float cos2l0 = Mathf.Cos(2.0f * degToRad(l0));
        float sin4l0 = Mathf.Sin(4.0f * degToRad(l0));
        float sin2m = Mathf.Sin(2.0f * degToRad(m));

        float Etime = y * sin2l0 - 2.0f * e * sinm + 4.0f * e * y * sinm * cos2l0 - 0.5f * y * y * sin4l0 - 1.25f * e * e * sin2m;
        // Converts radians to degrees, then to 4 minutes of time per degree, since the sun covers
        // 360 degrees in 1440 minutes.
        return radToDeg(Etime) * 4.0f;  // in minutes of time
    }
    /**
     *
     * returns the hour angle of the sun at sunrise for the latitude (in radians)
     * @param {Number} lat : latitude of observer in degrees
     * @param {Number} solarDec : declination angle of sun in degrees
     */
    public static float calcHourAngleSunrise(float lat, float solarDec)
    {
        float latRad = degToRad(lat);
        float sdRad = degToRad(solarDec);
        // 90.833 degrees is the zenith used for sunrise, allowing for refraction and the solar
        // disc. Where the sun neither rises nor sets that day, the argument leaves -1..1 and Acos
        // returns NaN.
        float HAarg = (Mathf.Cos(degToRad(90.833f)) / (Mathf.Cos(latRad) * Mathf.Cos(sdRad)) - Mathf.Tan(latRad) * Mathf.Tan(sdRad));
        float HA = Mathf.Acos(HAarg);
        return HA;
        // in radians (for sunset, use -HA)
    }

    // -------------------------------------------------------------------------


    public static float getJD(int year, int month, int day)
    {
        // January and February count as months 13 and 14 of the previous year. Example: 2000-01-01
        // becomes year 1999, month 13, A = 19, B = -13, and 2452653 + 428 + 1 - 13 - 1524.5 =
        // 2451544.5, which is midnight at the start of that day.
        if (month <= 2)
        {
            year -= 1;
            month += 12;
        }


        float A = Mathf.Floor(year / 100f);
        float B = 2f - A + Mathf.Floor(A / 4f);
        float jd = Mathf.Floor(365.25f * (year + 4716f)) + Mathf.Floor(30.6001f * (month + 1)) + day + B - 1524.5f;
        return jd;
    }

    /// <summary>
    /// Minutes since midnight in standard time, e.g. 14:30 with DST gives 13 * 60 + 30 = 810. An
    /// hour of 0 with DST gives a negative value.
    /// </summary>
    public static float getTimeLocal(int hour, int minute, bool isDST)
    {
        if (isDST)
        {
            hour--;
        }
        return (hour * 60.0f + minute);
    }


    public static float calcAzEl(float T, float localtime, float latitude, float longitude, int zone, out float azimut, out float elevation, out float equationOfTime, out float solarDeclination)
    {
        float eqTime = calcEquationOfTime(T);
        float decl = calcSunDeclination(T);
        equationOfTime = Mathf.Floor(eqTime * 100.0f + 0.5f) / 100.0f;
        solarDeclination = Mathf.Floor(decl * 100.0f + 0.5f) / 100.0f;

        // Four minutes per degree of longitude, less the zone offset in minutes, plus the equation
        // of time, shifts local clock minutes to true solar time.
        float timeDst = eqTime + (4.0f * longitude) - 60.0f * zone;

        float sunRadVector = calcSunRadVector(T);
        float timeUTC = localtime + timeDst;

        // Only values above 1440 are reduced; negative times are left as they are.
        for (; timeUTC > (1440.0f); timeUTC -= 1440.0f)
        {
        }

        // Hour angle in degrees, 0 at true solar noon (720 minutes) and negative before it. For
        // example, 600 minutes gives -30.
        float hourAngle = (timeUTC / 4.0f) - 180.0f;
        if (hourAngle < -180.0f)
        {
            hourAngle += 360.0f;
        }
        float haRad = degToRad(hourAngle);
        float csz = Mathf.Sin(degToRad(latitude)) *
                    Mathf.Sin(degToRad(decl)) +
                    Mathf.Cos(degToRad(latitude)) *
                    Mathf.Cos(degToRad(decl)) *
                    Mathf.Cos(haRad);
        // Rounding can push the cosine just past plus or minus 1, where Acos would return NaN.
        if (csz > 1.0f)
        {
            csz = 1.0f;
        }
        else if (csz < -1.0f)
        {
            csz = -1.0f;
        }
        float zenith = radToDeg(Mathf.Acos(csz));
        float azDenom = (Mathf.Cos(degToRad(latitude)) * Mathf.Sin(degToRad(zenith)));
        float azRad = 0;
        float azimuth = 0;
        // The denominator vanishes at the poles or with the sun at the zenith. The fallback then
        // gives 180 for northern latitudes and 0 otherwise.
        if (Mathf.Abs(azDenom) > 0.001f)
        {
            azRad = ((Mathf.Sin(degToRad(latitude)) * Mathf.Cos(degToRad(zenith))) - Mathf.Sin(degToRad(decl))) / azDenom;

            if (Mathf.Abs(azRad) > 1.0f)
            {
                if (azRad < 0)
                {
                    azRad = -1.0f;
                }
                else
                {
                    azRad = 1.0f;
                }
            }

            // Azimuth counts clockwise from north. Positions with a positive hour angle are
            // mirrored, then wrapped into 0..360 below.
            azimuth = 180.0f - radToDeg(Mathf.Acos(azRad));

            if (hourAngle > 0.0f)
            {
                azimuth = -azimuth;
            }
        }
        else
        {
            if (latitude > 0.0)
            {
                azimuth = 180.0f;
            }
            else
            {
                azimuth = 0.0f;
            }
        }
        if (azimuth < 0.0)
        {
            azimuth += 360.0f;
        }

        float exoatmElevation = 90 - zenith;

        // Refraction is computed in arcseconds in three elevation bands and converted to degrees
        // below. None is applied above 85 degrees.
        float refractionCorrection = 0.0f;
        if (exoatmElevation > 85.0f)
        {
            refractionCorrection = 0.0f;
        }
        else
        {
            float te = Mathf.Tan(degToRad(exoatmElevation));
            if (exoatmElevation > 5.0f)
            {
                refractionCorrection = 58.1f / te - 0.07f / (te * te * te) + 0.000086f / (te * te * te * te * te);
            }
            else if (exoatmElevation > -0.575f)
            {
                refractionCorrection = 1735.0f + exoatmElevation * (-518.2f + exoatmElevation * (103.4f + exoatmElevation * (-12.79f + exoatmElevation * 0.711f)));
            }
            else
            {
                refractionCorrection = -20.774f / te;
            }
            refractionCorrection = refractionCorrection / 3600;
        }

        float solarZen = zenith - refractionCorrection;

        // Rounded to two decimals, so 123.456 becomes 123.46. The return value is the unrounded
        // azimuth.
        azimut = Mathf.Floor(azimuth * 100 + 0.5f) / 100;
        elevation = Mathf.Floor((90 - solarZen) * 100 + 0.5f) / 100;

        return azimuth;
    }


    public static void Calculate(DateTime dateTime, bool isDaylightSavingTime, int timezone, float latitude, float longitude, out float azimut, out float elevation)
    {

        float jd = getJD(dateTime.Year, dateTime.Month, dateTime.Day);
        float localTime = getTimeLocal(dateTime.Hour, dateTime.Minute, isDaylightSavingTime);
        // Shifts the local date and time to UTC as a day fraction. For example, 13:00 in zone 1
        // adds 780/1440 - 1/24 = 0.5 days, which is noon UTC.
        float time = calcTimeJulianCent(jd + localTime / 1440.0f - (float)(timezone) / 24.0f);

        float solarDeclination = 0f;
        float equationOfTime = 0f;


        calcAzEl(time, localTime, latitude, longitude, timezone, out azimut, out elevation, out equationOfTime, out solarDeclination);

    }

}
