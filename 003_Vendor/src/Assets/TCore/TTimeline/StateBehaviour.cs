/*
 * Timeline playable behaviours that push a constant float, int or string from a clip into a bound
 * state component. On every processed frame, ProcessFrame casts the playerData supplied by
 * Timeline to the matching state type and assigns the clip's serialized value. The state is
 * therefore overwritten with the clip's value on each frame the clip is processed.
 */
using UnityEngine;
using UnityEngine.Playables;
using NordaVan.TCore.TModel.States;

namespace NordaVan.TCore.TTimeline.Model
{
  /// <summary>
  /// Clip data for FloatState bindings; Value exposes the configured number read-only.
  /// </summary>
  [System.Serializable]
  public class FloatStateBehaviour : PlayableBehaviour
  {
    #region Properties
    //
    // Properties
    // ---------------------------------------------------------------------//
    //

    public float Value
    {
      get
      {
        return _value;
      }
    }

    #endregion //Properties

    #region Fields

    //
    // Fields
    // ---------------------------------------------------------------------//
    //

    [SerializeField] float _value;

    #endregion //Fields

    #region Methods

    //
    // Methods
    // ---------------------------------------------------------------------//
    //

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
      // A null binding, or a binding of another type, fails the cast, and nothing is written.
      FloatState floatState = playerData as FloatState;

      if (floatState != null)
      {
        // Assigned on every processed frame even when unchanged, so whatever FloatState does on
        // assignment runs each frame.
        floatState.Value = _value;
      }
    }

    #endregion //Methods
  }

  [System.Serializable]
  public class IntStateBehaviour : PlayableBehaviour
  {
    #region Properties
    //
    // Properties
    // ---------------------------------------------------------------------//
    //

    public int Value
    {
      get
      {
        return _value;
      }
    }

    #endregion //Properties

    #region Fields

    //
    // Fields
    // ---------------------------------------------------------------------//
    //

    [SerializeField] int _value;

    #endregion //Fields

    #region Methods

    //
    // Methods
    // ---------------------------------------------------------------------//
    //

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
      // Same guarded cast as the float behaviour; an IntState binding receives the clip's integer
      // on each processed frame.
      IntState intState = playerData as IntState;

      if (intState != null)
      {
        intState.Value = _value;
      }
    }

    #endregion //Methods
  }

  /// <summary>
  /// Clip data for StringState bindings; the field is initialised at declaration, so a new clip
  /// never writes null.
  /// </summary>
  [System.Serializable]
  public class StringStateBehaviour : PlayableBehaviour
  {
    #region Properties
    //
    // Properties
    // ---------------------------------------------------------------------//
    //

    public string Value
    {
      get
      {
        return _value;
      }
    }

    #endregion //Properties

    #region Fields

    //
    // Fields
    // ---------------------------------------------------------------------//
    //

    [SerializeField] string _value = "";

    #endregion //Fields

    #region Methods

    //
    // Methods
    // ---------------------------------------------------------------------//
    //

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
      // Same guarded cast as the float and int behaviours; any other binding is left untouched.
      StringState stringState = playerData as StringState;

      if (stringState != null)
      {
        stringState.Value = _value;
      }
    }

    #endregion //Methods
  }
}
