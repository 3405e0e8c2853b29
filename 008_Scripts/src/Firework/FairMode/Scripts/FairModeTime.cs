/*
 * Converts between seconds and slider positions, with _step seconds per slider unit.
 */
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;
using UnityEngine.UI;

public class FairModeTime : MonoBehaviour
{
	[SerializeField] private Text _txtTime;
	[SerializeField] private Slider _slider;

	[SerializeField] private float _step = 30;

	public FloatArgumentEvent ValueSecondsChanged;

	public void HandleIdleTimeChanged(float value)
	{
		if (_txtTime != null)
		{
			_txtTime.text = value.ToString("F0") + " s";
		}

		// Example with _step 30: 95 s gives Round(3.17) = 3, and slider position 3 later reports
		// 90 s.
		var sliderValue = Mathf.Round(value / _step);

		if (sliderValue != _slider.value)
		{
			_slider.value = sliderValue;
		}
	}

	public void HandleSliderValueChanged(float value)
	{
		var steppedValue = Mathf.Round(value * _step);

		if (ValueSecondsChanged != null)
		{
			ValueSecondsChanged.Invoke(steppedValue);
		}
	}
}
