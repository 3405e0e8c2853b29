/*
 * Holds settings for the module configurator chapter. Three ArrayElement selectors cover power per
 * module, insolation and bifaciality. Each has allowed values, a default, a unit localisation ID,
 * a calculation multiplier and a display precision. Plain fields hold module size and spacing,
 * plus format strings for sizes, power and yield. There are no external files, and only the unit
 * IDs of assigned selectors go to optional localisation verification.
 */
using System;
using System.Collections.Generic;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

public class ROModuleConfigurator : ResourceObject
{
  /// <summary>
  /// One selectable quantity. The multiplier starts at 1 for new instances, so an element without a
  /// stored multiplier leaves values unscaled.
  /// </summary>
  [Serializable]
  public class ArrayElement
  {
    [SerializeField]
    private float[] _values;
    [SerializeField]
    private float _defaultValue;

    [SerializeField]
    private string _unitID;
    [SerializeField]
    private float _calculationMultiplier = 1;
    [SerializeField]
    private byte _decimals;

    public float[] Values { get { return _values; } }
    public float DefaultValue { get { return _defaultValue; } }

    public string UnitID { get { return _unitID; } }
    public byte Decimals { get { return _decimals; } }
    /// <summary>
    /// Builds a fixed-point format string. For example, 2 decimals gives F2, which formats 3.14159
    /// as 3.14.
    /// </summary>
    public string DecimalsFormat { get { return "F" + _decimals.ToString(); } }
    public float CalculationMultiplier { get { return _calculationMultiplier; } }
  }

  //******************************************************************/
  //  Fields

  [SerializeField]
  private ArrayElement _powerPerModule;
  [SerializeField]
  private ArrayElement _insolation;
  [SerializeField]
  private ArrayElement _bifaciality;

  [SerializeField]
  private float _moduleWidth;
  [SerializeField]
  private float _moduleHeight;
  [SerializeField]
  private int _moduleWidthHeightDecimals;
  [SerializeField]
  private string _moduleWidthHeightUnitID;

  [SerializeField]
  private float _moduleDistanceHorizontal;
  [SerializeField]
  private float _moduleDistanceVertical;


  [SerializeField]
  private int _powerDecimals;
  [SerializeField]
  private int _yieldDecimals;

  //******************************************************************/
  //  Properties

  public ArrayElement PowerPerModule { get { return _powerPerModule; } }
  public ArrayElement Insolation { get { return _insolation; } }
  public ArrayElement Bifaciality { get { return _bifaciality; } }

  public float ModuleWidth { get { return _moduleWidth; } }
  public float ModuleHeight { get { return _moduleHeight; } }

  public float ModuleDistanceHorizontal { get { return _moduleDistanceHorizontal; } }
  public float ModuleDistanceVertical { get { return _moduleDistanceVertical; } }

  public string ModuleWidthHeightUnitID { get { return _moduleWidthHeightUnitID; } }
  /// <summary>
  /// Returns a format string such as F1, not the decimal count.
  /// </summary>
  public string ModuleWidthHeightDecimals { get { return "F" + _moduleWidthHeightDecimals.ToString(); } }

  /// <summary>
  /// N formats add group separators. For example, N1 turns 12345.67 into 12,345.7 under the
  /// invariant culture.
  /// </summary>
  public string PowerDecimalsFormat { get { return "N" + _powerDecimals.ToString(); } }
  public string YieldDecimalsFormat { get { return "N" + _yieldDecimals.ToString(); } }

  //******************************************************************/
  //  Methods - Virtual Public

  protected override ExternalResource[] GetExternalResourceLinks(ResourceVerifyImportance importance)
  {
    return null;
  }

  protected override string[] GetLocalisationResourceLinks(ResourceVerifyImportance importance)
  {
    if (importance == ResourceVerifyImportance.Optional)
    {
      List<string> localisationIDs = new List<string>();

      // Unassigned selectors are skipped, so their unit IDs are not checked.
      if (_powerPerModule != null)
      {
        localisationIDs.Add(_powerPerModule.UnitID);
      }

      if (_insolation != null)
      {
        localisationIDs.Add(_insolation.UnitID);
      }

      if (_bifaciality != null)
      {
        localisationIDs.Add(_bifaciality.UnitID);
      }

      // done
      if (localisationIDs.Count <= 1)
      {
        return null;
      }

      return localisationIDs.ToArray();
    }

    return null;
  }


}
