/*
 * Shows a minute-of-day count as two-digit hour and minute texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeOfDayDisplay : MonoBehaviour
{
    [SerializeField] private Text _textHour = default;
    [SerializeField] private Text _textMinute = default;

    public void HandleTimeChanged(int minuteOfDay)
    {
        int hour = minuteOfDay / 60;
        // For example, 605 gives hour 10 and minute 5, shown "10" and "05"; values of 1440 or more
        // are not wrapped.
        int minute = minuteOfDay - hour * 60;

        if (_textHour != null)
        {
            _textHour.text = hour.ToString("D2");
        }
        if (_textMinute != null)
        {
            _textMinute.text = minute.ToString("D2");
        }
    }
}
