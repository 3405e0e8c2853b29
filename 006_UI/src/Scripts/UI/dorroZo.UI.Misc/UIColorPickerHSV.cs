/*
 * HSV color picker built from a hue slider and a two-axis saturation/value slider. Input on either
 * slider rebuilds the color from the widgets and assigns it through Color, which ignores equal
 * values. ColorForce always stores the color, pushes it back into the widgets and raises the
 * change callback. Start subscribes to both sliders before pushing the initial color, so the
 * widgets and listeners begin in agreement.
 */
using NordaVan.TCore.TUtilities.TStatic;
using static NordaVan.TCore.TUtilities.TTypes.DelegatesBasicTypes;
using NordaVan.TCoreUI.TUI.TComponents;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI
{
	public class UIColorPickerHSV : MonoBehaviour
	{
		public UISlider2D _uiSlider2DSaturationValue;
		public Slider _uiSliderHue;
		public Image _uiImageColorOverlay;
		public Image _uiImageColorOut;
		
		private Color _colorCurrent = Color.white;

		public DelegateColorArgument _onColorChanged;
		public DelegateBoolArgument _onVisibilityChanged;

		public Color Color { get => _colorCurrent; set
		{
			// Skipping equal colors avoids redundant widget syncs and duplicate change
			// notifications when slider callbacks feed the same color back.
			if (value == _colorCurrent)
				return;
			ColorForce = value;
		} }

		public Color ColorForce { set
		{
			_colorCurrent = value;
			this.UpdateWidgets(_colorCurrent);
			this.FireOnColorChanged();
		} }
		
		public bool Visible { get => gameObject.activeSelf; set
		{
			if (value == Visible)
				return;
			gameObject.SetActive(value);
			this.FireOnVisibilityChanged();
		} }

		public void FireOnVisibilityChanged()
		{
			if (_onVisibilityChanged != null)
				_onVisibilityChanged.Invoke(this, Visible);
		}

		public void FireOnColorChanged()
		{
			if (_onColorChanged != null)
				_onColorChanged.Invoke(this, _colorCurrent);
		}

		private void Start()
		{
			this._uiSlider2DSaturationValue._onValueChanged += HandleSaturationValueSliderChanged;
			this._uiSliderHue.onValueChanged.AddListener(HandleSliderValueChanged);
			ColorForce = Color;
		}

		private void OnDestroy()
		{
			if (_uiSlider2DSaturationValue != null)
			{
				_uiSlider2DSaturationValue._onValueChanged -= HandleSaturationValueSliderChanged;
			}
		}
		
		private void HandleSaturationValueSliderChanged(object sender, Vector2 value)
		{
			Color = this.GetColorFromWidgets();
		}
		
		public void HandleSliderValueChanged(float value)
		{
			Color = this.GetColorFromWidgets();
		}

		private Color GetColorFromWidgets()
		{
			Color color = Color.white;
			Vector2 v2SatVal = _uiSlider2DSaturationValue.Value;
			GraphicsHelper.HSVToRGB(_uiSliderHue.value, v2SatVal.x, v2SatVal.y, ref color);
			return color;
		}

		private void UpdateWidgets(Color color)
		{
			float fHue = 0, fSaturation = 0, fValue = 0;
			GraphicsHelper.RGBToHSV(color, ref fHue, ref fSaturation, ref fValue);
			// Setting without notify keeps the hue listener from re-entering the Color setter
			// while the widgets are being synced.
			_uiSliderHue.SetValueWithoutNotify(fHue);
			_uiSlider2DSaturationValue.Value = new Vector2(fSaturation, fValue);
			Color colorBackground = Color.white;
			// The overlay shows the pure hue at full saturation and value, so the saturation/value
			// area is tinted independently of the picked color.
			GraphicsHelper.HSVToRGB(fHue, 1, 1, ref colorBackground);
			_uiImageColorOverlay.color = colorBackground;
			if (_uiImageColorOut != null)
				_uiImageColorOut.color = color;
		}
	}
}
