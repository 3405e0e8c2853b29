/*
 * Combines the values of several FloatCalculatorModule components into one clamped float. The
 * result is recomputed every frame in Update, or on demand through Calculate. In Min mode the
 * result is the smallest module value, and in Max mode the largest. The Value setter clamps it to
 * the configured range and raises ValueChanged only when the stored value differs.
 */
using UnityEngine;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TDebug;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;

namespace NordaVan.TCore.TModel.States
{
  public class FloatCalculator : MonoBehaviour
  {
    #region Nested Types, Enums, Constants

    //
    // Nested Types, Enums, Constants
    // ---------------------------------------------------------------------//
    //

    public enum Mode
    {
      Min,
      Max
    }

    #endregion //Nested Types, Enums, Constants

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
      set
      {
        // Clamped before comparing, so a result outside the range that clamps to the current value
        // raises nothing; the comparison is exact float equality.
        value = Mathf.Clamp(value, ValueMin, ValueMax);
        if (value == _value)
          return;

        _value = value;

        if (_valueChanged != null)
          _valueChanged.Invoke(value);
      }
    }

    public float ValueMin
    {
      get
      {
        return _valueMin;
      }
      set
      {
        if (value == _valueMin)
          return;

        _valueMin = value;
        // Writes the field directly, so narrowing the range pulls the value in without raising
        // ValueChanged; the next Calculate compares against the already clamped value.
        if (_value < _valueMin)
          _value = _valueMin;
      }
    }

    public float ValueMax
    {
      get
      {
        return _valueMax;
      }
      set
      {
        if (value == _valueMax)
          return;

        _valueMax = value;
        if (_value > _valueMax)
          _value = _valueMax;
      }
    }

    public Mode ModeCurrent
    {
      get
      {
        return _mode;
      }
      set
      {
        _mode = value;
      }
    }

    public FloatArgumentEvent ValueChanged
    {
      get
      {
        return _valueChanged;
      }
    }

    #endregion //Properties

    #region Fields

    //
    // Fields
    // ---------------------------------------------------------------------//
    //

    [SerializeField] float _valueMin;
    [SerializeField] float _valueMax = 1f;
    [SerializeField] Mode _mode;
    /// <summary>
    /// Null entries are skipped in Calculate.
    /// </summary>
    [SerializeField] FloatCalculatorModule[] _modules;
    [SerializeField]  FloatArgumentEvent _valueChanged;

    /// <summary>
    /// Starting above any clamped result makes the first Calculate raise ValueChanged, unless the
    /// range itself reaches float.MaxValue.
    /// </summary>
    float _value = float.MaxValue;

    #endregion //Fields

    #region Methods (Unity)

    //
    // Methods (Unity)
    // ---------------------------------------------------------------------//
    //

    void Update()
    {
      Calculate();
    }

    #endregion //Methods (Unity)

    #region Methods (Functions)

    //
    // Methods (Functions)
    // ---------------------------------------------------------------------//
    //

    //Calculate on Demand
    public void Calculate()
    {
      //Initial Value
      float valueInternal = (_mode == Mode.Min) ? _valueMax : _valueMin;

      //Mode - Min
      if (_mode == Mode.Min)
      {
        // Starting from _valueMax, each module can only lower the result, and once it reaches
        // _valueMin the remaining modules are not queried. For a range of 0..1 with modules 0.7,
        // 0.3, -0.2 and 0.5, the result goes 1, 0.7, 0.3, -0.2, then stops, and Value clamps it to
        // 0. With no modules, the result is _valueMax.
        foreach (FloatCalculatorModule module in _modules)
        {
          if (module == null)
            continue;

          if (valueInternal > _valueMin)
            valueInternal = Mathf.Min(valueInternal, module.GetValue());
        }
      }
      //Mode - Max
      else
      {
        // Mirror of Min mode: starts at _valueMin and stops querying once the result reaches
        // _valueMax; with no modules, the result is _valueMin.
        foreach (FloatCalculatorModule module in _modules)
        {
          if (module == null)
            continue;

          if (valueInternal < _valueMax)
            valueInternal = Mathf.Max(valueInternal, module.GetValue());
        }
      }

      Value = valueInternal;
    }

    #endregion Methods (Functions)
  }
}
