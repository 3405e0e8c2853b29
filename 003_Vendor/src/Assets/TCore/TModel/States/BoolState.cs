/*
 * Boolean state that raises Inspector UnityEvents around value changes. It maps the nullable
 * storage of GenericNullableStructState to plain bools, reading null as false. Each overridden
 * change hook raises its general event with the bool, then exactly one of its False or True
 * events.
 */
using UnityEngine;
using UnityEngine.Events;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;

namespace NordaVan.TCore.TModel.States
{
  public class BoolState : GenericNullableStructState<bool, bool?>
  {
    #region Fields

    [Header("Pre Value Change")]
    [SerializeField] public BoolArgumentEvent ValueChanging;
    [SerializeField] public UnityEvent ValueChangingFromFalse;
    [SerializeField] public UnityEvent ValueChangingFromTrue;

    [Header("Post Value Change")]
    [SerializeField] public BoolArgumentEvent ValueChanged;
    [SerializeField] public UnityEvent ValueChangedToFalse;
    [SerializeField] public UnityEvent ValueChangedToTrue;

    #endregion //Fields

    #region Properties

    //
    // Properties
    // ---------------------------------------------------------------------//
    //

    public override bool? UninitializedValue
    {
      // null marks the uninitialized state, which every conversion in this class reads as false.
      get
      {
        return null;
      }
    }

    #endregion //Properties

    #region Methods (Protected/Internal)

    //
    // Methods (Protected/Internal)
    // ---------------------------------------------------------------------//
    //

    protected override void OnValueChanging(bool? value)
    {
      // An unset (null) value counts as false here, so it raises ValueChanging with false,
      // followed by ValueChangingFromFalse.
      bool valueInternal = value.HasValue ? value.Value : false;

      if (ValueChanging != null)
        ValueChanging.Invoke(valueInternal);

      // The two checks are mutually exclusive, so after ValueChanging exactly one of the From
      // events fires.
      if (!valueInternal)
      {
        if (ValueChangingFromFalse != null)
          ValueChangingFromFalse.Invoke();
      }

      if (valueInternal)
      {
        if (ValueChangingFromTrue != null)
          ValueChangingFromTrue.Invoke();
      }
    }

    protected override void OnValueChanged(bool? value)
    {
      // Same null-as-false rule as OnValueChanging: ValueChanged fires first, then exactly one of
      // ValueChangedToFalse or ValueChangedToTrue.
      bool valueInternal = value.HasValue ? value.Value : false;

      if (ValueChanged != null)
        ValueChanged.Invoke(valueInternal);

      if (!valueInternal)
      {
        if (ValueChangedToFalse != null)
          ValueChangedToFalse.Invoke();
      }

      if (valueInternal)
      {
        if (ValueChangedToTrue != null)
          ValueChangedToTrue.Invoke();
      }
    }

    protected override bool GetValue(bool? valueNullable)
    {
      if (!valueNullable.HasValue)
        return false;

      return valueNullable.Value;
    }

    protected override void SetValue(bool value)
    {
      // Writes through the base ValueNullable property rather than a field, so any logic in that
      // setter applies.
      ValueNullable = value;
    }

    #endregion //Methods (Protected/Internal)
  }
}
