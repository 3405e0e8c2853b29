/*
 * String state that raises serialized Unity events around each GenericState Value change, with
 * null as the unset marker. Pre-set events get the old value, or the new then the old; post-set
 * events get the new value, or the new then the old.
 */
using UnityEngine;
using TPropertyAttribute = NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;

namespace NordaVan.TCore.TModel.States {
	public class StringState : GenericState<string> {
		/// <summary>
		/// With null as the marker, the first write on a fresh component fires events even when the
		/// value is null, since that write skips the equality check, and new and old are then both
		/// null.
		/// </summary>
		public override string UninitializedValue => null;

		[Header("Pre Value Set. Advanced args values: new, old")]
		[SerializeField, TPropertyAttribute.ReorderableEvent]
		public StringArgumentEvent ValueChanging = new StringArgumentEvent();

		[SerializeField, TPropertyAttribute.ReorderableEvent]
		public StringStringArgumentEvent ValueChangingAdvanced = new StringStringArgumentEvent();

		[Header("Post Value Set. Advanced args values: new, old")]
		[SerializeField, TPropertyAttribute.ReorderableEvent]
		public StringArgumentEvent ValueChanged = new StringArgumentEvent();

		[SerializeField, TPropertyAttribute.ReorderableEvent]
		public StringStringArgumentEvent ValueChangedAdvanced = new StringStringArgumentEvent();

		protected override void OnValueChanged(string value) {
			if (ValueChanged != null) {
				ValueChanged.Invoke(value);
			}
		}

		protected override void OnValueChanging(string value) {
			if (ValueChanging != null) {
				ValueChanging.Invoke(value);
			}
		}

		protected override void OnValueChangingAdvanced(string valueNow, string valueBefore) {
			if (ValueChangingAdvanced != null) {
				ValueChangingAdvanced.Invoke(valueNow, valueBefore);
			}
		}

		protected override void OnValueChangedAdvanced(string valueNow, string valueBefore) {
			if (ValueChangedAdvanced != null) {
				ValueChangedAdvanced.Invoke(valueNow, valueBefore);
			}
		}
	}
}
