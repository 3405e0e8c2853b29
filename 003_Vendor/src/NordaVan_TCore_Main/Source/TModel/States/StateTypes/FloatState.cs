/*
 * Float state that raises serialized Unity events around each change made through GenericState's
 * Value setter. Before the value is stored, ValueChanging gets the old value and
 * ValueChangingAdvanced gets the new then the old; after it is stored, ValueChanged gets the new
 * value and ValueChangedAdvanced gets the new then the old.
 */
using UnityEngine;
using TPropertyAttribute = NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;

namespace NordaVan.TCore.TModel.States {
	public class FloatState : GenericState<float> {
		/// <summary>
		/// float.MaxValue marks the unset state, so the first write reports it as the old value;
		/// for example, setting 2 first raises the advanced events with (2, float.MaxValue).
		/// </summary>
		public override float UninitializedValue => float.MaxValue;

		[Header("Pre Value Set. Advanced args values: new, old")]
		[SerializeField, TPropertyAttribute.ReorderableEvent]
		public FloatArgumentEvent ValueChanging = new FloatArgumentEvent();

		[SerializeField, TPropertyAttribute.ReorderableEvent]
		public FloatFloatArgumentEvent ValueChangingAdvanced = new FloatFloatArgumentEvent();

		[Header("Post Value Set. Advanced args values: new, old")]
		[SerializeField, TPropertyAttribute.ReorderableEvent]
		public FloatArgumentEvent ValueChanged = new FloatArgumentEvent();

		[SerializeField, TPropertyAttribute.ReorderableEvent]
		public FloatFloatArgumentEvent ValueChangedAdvanced = new FloatFloatArgumentEvent();

		protected override void OnValueChanged(float value) {
			if (ValueChanged != null) {
				ValueChanged.Invoke(value);
			}
		}

		protected override void OnValueChanging(float value) {
			// Receives the value from before the change, not the incoming one.
			if (ValueChanging != null) {
				ValueChanging.Invoke(value);
			}
		}

		protected override void OnValueChangingAdvanced(float valueNow, float valueBefore) {
			if (ValueChangingAdvanced != null) {
				ValueChangingAdvanced.Invoke(valueNow, valueBefore);
			}
		}

		protected override void OnValueChangedAdvanced(float valueNow, float valueBefore) {
			if (ValueChangedAdvanced != null) {
				ValueChangedAdvanced.Invoke(valueNow, valueBefore);
			}
		}
	}
}
