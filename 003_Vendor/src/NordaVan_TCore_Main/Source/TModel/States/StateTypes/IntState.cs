/*
 * Integer state that raises serialized Unity events around each GenericState Value change, with
 * int.MaxValue as the unset marker, plus helpers that treat the value as a bit mask. Pre-set
 * events get the old value, or the new then the old; post-set events get the new value, or the new
 * then the old.
 */
using UnityEngine;
using TPropertyAttribute = NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;

namespace NordaVan.TCore.TModel.States {
	public class IntState : GenericState<int> {
		public override int UninitializedValue => int.MaxValue;

		[Header("Pre Value Set. Advanced args values: new, old")]
		[SerializeField, TPropertyAttribute.ReorderableEvent]
		public IntArgumentEvent ValueChanging = new IntArgumentEvent();

		[SerializeField, TPropertyAttribute.ReorderableEvent]
		public IntIntArgumentEvent ValueChangingAdvanced = new IntIntArgumentEvent();

		[Header("Post Value Set. Advanced args values: new, old")]
		[SerializeField, TPropertyAttribute.ReorderableEvent]
		public IntArgumentEvent ValueChanged = new IntArgumentEvent();

		[SerializeField, TPropertyAttribute.ReorderableEvent]
		public IntIntArgumentEvent ValueChangedAdvanced = new IntIntArgumentEvent();

		protected override void OnValueChanged(int value) {
			if (ValueChanged != null) {
				ValueChanged.Invoke(value);
			}
		}

		protected override void OnValueChanging(int value) {
			if (ValueChanging != null) {
				ValueChanging.Invoke(value);
			}
		}

		protected override void OnValueChangingAdvanced(int valueNow, int valueBefore) {
			if (ValueChangingAdvanced != null) {
				ValueChangingAdvanced.Invoke(valueNow, valueBefore);
			}
		}

		protected override void OnValueChangedAdvanced(int valueNow, int valueBefore) {
			if (ValueChangedAdvanced != null) {
				ValueChangedAdvanced.Invoke(valueNow, valueBefore);
			}
		}

		public void AddFlag(int value) {
			// Takes a bit index, not a mask, so AddFlag(3) on 0 sets Value to 8; C# masks the
			// shift count to 0 to 31, so AddFlag(32) sets bit 0.
			Value |= 1 << value;
		}

		public void RemoveFlag(int value) {
			// Clears one bit; for example, RemoveFlag(3) turns 12 into 4.
			Value &= ~(1 << value);
		}
	}
}
