/*
 * Turns solar angles into a local rotation: elevation, limited to a configurable range, becomes
 * pitch and azimuth becomes yaw.
 */
using UnityEngine;



public class SunSystem : MonoBehaviour
{



    [SerializeField]
    private Transform _transform = null;

    public void HandleSolarAnglesChanged(SolarAngles.SolarAnglesData angles)
    {
        if (_transform == null)
        {
            return;
        }


        float azimut = angles._fAzimut;
        float elevation = Mathf.Clamp(angles._fElevation, _elevationMin, _elevationMax);

        // Shifts azimuth by half a turn into -180..180, so 90 becomes -90 and 270 becomes 90.
        azimut += 180;
        if (azimut > 180)
        {
            azimut -= 360;
        }

        _transform.localRotation = Quaternion.Euler(elevation, azimut, 0);
    }

    [SerializeField]
    private float _elevationMin = -90f;

    [SerializeField]
    private float _elevationMax = 90f;
}
