/*
 * Drives a battery symbol. A positive value shows the charging bar, and zero or below shows the
 * discharging one. A percentage sets both bar widths as a fraction, so 75 becomes 0.75.
 */
using UnityEngine;

public class BatterySymbolControl : MonoBehaviour {
    [SerializeField] private TransAnimateWidth _tawCharge;
    [SerializeField] private TransAnimateWidth _tawDecharge;

    public void CheckBatteryChargingImage(float f) {
        if (_tawCharge != null) {
            _tawCharge.gameObject.SetActive(f > 0f);
        }

        if (_tawDecharge != null) {
            _tawDecharge.gameObject.SetActive(f <= 0f);
        }
    }

    public void SetBatteryLifeTo(float f) {
        if (_tawCharge != null) {
            _tawCharge.SetWidth(f * 0.01f);
        }

        if (_tawDecharge != null) {
            _tawDecharge.SetWidth(f * 0.01f);
        }
    }
}
