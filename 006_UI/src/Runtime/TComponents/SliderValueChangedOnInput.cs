/*
 * Adds slider events driven by pointer input rather than by values set from code. A left-button
 * press fires the begin event and records the starting value, and each drag reports the new value.
 * Release reports the last input value if it differs from the start, then fires the end event.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI.TComponents
{
	using TCore.TUtilities.TTypes.TUnityEvents;

	public class SliderValueChangedOnInput : Slider
	{

		[UnityEngine.SerializeField]
		private FloatArgumentEvent _onValueChangedOnInput;
		[UnityEngine.SerializeField]
		private FloatArgumentEvent _onValueChangedOnInputUp;
		[UnityEngine.SerializeField]
		private FloatArgumentEvent _onValueInputEditBegin;
		[UnityEngine.SerializeField]
		private FloatArgumentEvent _onValueInputEditEnd;

		private float _fValueOnPointerDown = 0f;
		private float _fValueLastInput = 0f;

		private bool MayDrag(PointerEventData eventData)
		{
			return this.IsActive() && this.IsInteractable() && eventData.button == PointerEventData.InputButton.Left;
		}

		public override void OnPointerDown(PointerEventData eventData)
		{
			if (!MayDrag(eventData))
			{
				return;
			}

			if (_onValueInputEditBegin != null)
			{
				_onValueInputEditBegin.Invoke(value);
			}

			// Recorded before the base call, which can jump the value to the clicked spot;
			// comparing afterwards fires the change event only when the click itself moved the
			// value.
			_fValueOnPointerDown = value;
			base.OnPointerDown(eventData);
			_fValueLastInput = value;

			if (_onValueChangedOnInput != null && value != _fValueOnPointerDown)
			{
				_onValueChangedOnInput.Invoke(value);
			}
		}

		public override void OnDrag(PointerEventData eventData)
		{
			if (!MayDrag(eventData))
			{
				return;
			}

			base.OnDrag(eventData);

			_fValueLastInput = value;

			if (_onValueChangedOnInput != null)
			{
				_onValueChangedOnInput.Invoke(value);
			}
		}

		public override void OnPointerUp(PointerEventData eventData)
		{
			base.OnPointerUp(eventData);

			// A drag that ends where it began, e.g. 0.5 to 0.8 and back to 0.5, fires no up event;
			// the end event fires regardless.
			if (_onValueChangedOnInputUp != null && _fValueLastInput != _fValueOnPointerDown)
			{
				_onValueChangedOnInputUp.Invoke(_fValueLastInput);
			}

			if (_onValueInputEditEnd != null)
			{
				_onValueInputEditEnd.Invoke(_fValueLastInput);
			}
		}
	}
}
