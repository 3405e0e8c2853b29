/*
 * MonoBehaviour base that holds a state of type T and exposes it two ways: ValueNullable reads and
 * writes T directly, while Value converts to and from S through the subclass's GetValue and
 * SetValue. Writes to ValueNullable initialize lazily, skip values equal to the current one, drop
 * writes nested inside event handlers, and raise changing events before storing and changed events
 * after.
 */
using UnityEngine;
using TPropertyAttribute = NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;

namespace NordaVan.TCore.TModel.States {
	public abstract class GenericNullableStructState<S, T> : MonoBehaviour {
		[SerializeField, TPropertyAttribute.Help("Prevents setting Value while Value is being set, e.g. setting Value in value changed event.", TPropertyAttribute.HelpAttribute.EHelpAttributeColor.LightGreen)]
		private bool _recursiveSetPreventions = true;

		/// <summary>
		/// Stays default(T) until the first write, since Initialize only runs from the setter.
		/// </summary>
		private T _value;

		private T _recursiveSetPreventionValue;

		private bool _initialized;

		////////////////////////////////////// ABSTRACT //////////////////////////////////////

		public abstract T UninitializedValue { get; }

		protected abstract void OnValueChanging(T value);

		protected abstract void OnValueChanged(T value);

		////////////////////////////////////// INTERFACE //////////////////////////////////////

		protected abstract S GetValue(T valueNullable);

		protected abstract void SetValue(S value);

		public S Value {
			get {
				// Reading converts the stored T with the subclass's GetValue, and writing hands S
				// to SetValue, which decides how T is updated.
				return GetValue(ValueNullable);
			}
			set {
				SetValue(value);
			}
		}

		public T ValueNullable {
			get {
				return _value;
			}
			set {
				if (!_initialized) {
					Initialize();
				}

				if (ValueEquals(value, _value)) {
					return;
				}

				// A guard value other than the sentinel means an outer write is still raising
				// events, so this nested write is dropped.
				if (_recursiveSetPreventions && !ValueEquals(_recursiveSetPreventionValue, UninitializedValue)) {
					// cannot set Value while Value is being set, that would result in recursive set
					return;
				}

				// Arms the guard with the incoming value for as long as the events run.
				_recursiveSetPreventionValue = value;

				T valueBefore = _value;

				// Handlers of the changing events still read the old value, because the field is
				// only updated afterwards.
				OnValueChanging(valueBefore);
				OnValueChangingAdvanced(value, valueBefore);

				_value = value;

				OnValueChanged(value);
				OnValueChangedAdvanced(value, valueBefore);

				_recursiveSetPreventionValue = UninitializedValue;
			}
		}

		////////////////////////////////////// METHODS //////////////////////////////////////

		private void Initialize() {
			_initialized = true;
			_value = UninitializedValue;
			_recursiveSetPreventionValue = UninitializedValue;
		}

		protected bool ValueEquals(T a, T b) {
			if (a == null && b == null) {
				return true;
			} else if (a == null || b == null) {
				return false;
			}

			return a.Equals(b);
		}

		/// <summary>
		/// Triggers before value is changed with new and before values as args.
		/// </summary>
		protected virtual void OnValueChangingAdvanced(T valueNow, T valueBefore) { }

		/// <summary>
		/// Triggers after value is changed with new and before values as args.
		/// </summary>
		protected virtual void OnValueChangedAdvanced(T valueNow, T valueBefore) { }
	}
}
