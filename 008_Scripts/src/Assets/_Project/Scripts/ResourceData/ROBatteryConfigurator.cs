/*
 * Holds configuration for the battery configurator chapter: stack grid limits, millimetre
 * dimensions, per-pack capacity, default inputs and a nested lookup table. The table goes from
 * insolation to power to consumption and ends in an array of autarky values. A lookup walks
 * InsolationInfos, then PowerInfo, then ConsumptionInfo. All values come from serialized data and
 * are exposed read-only. The class names no external files and its localisation list comes back
 * null, so verification adds only the source entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

public class ROBatteryConfigurator : ResourceObject
{
  /// <summary>
  /// Outer level of the lookup table, and each PowerInfo inside belongs to this insolation value.
  /// </summary>
  [Serializable]
  public class InsolationInfo
  {
    [SerializeField]
    private int _insolation;
    [SerializeField]
    private PowerInfo[] _powerInfo;

    public int Insolation { get { return _insolation; } }

    public PowerInfo[] PowerInfo { get { return _powerInfo; } }
  }

  /// <summary>
  /// Middle level, holding the consumption entries that apply at one power value under its parent
  /// insolation.
  /// </summary>
  [Serializable]
  public class PowerInfo
  {
    [SerializeField]
    private int _power;
    [SerializeField]
    private ConsumptionInfo[] _consumptionInfo;

    public int Power { get { return _power; } }

    public ConsumptionInfo[] ConsumptionInfo { get { return _consumptionInfo; } }
  }

  /// <summary>
  /// Innermost level, holding the autarky values for one consumption figure under its parent power
  /// and insolation.
  /// </summary>
  [Serializable]
  public class ConsumptionInfo
  {
    [SerializeField]
    private int _consumption;
    [SerializeField]
    private int[] _autarkies;

    public int Consumption { get { return _consumption; } }

    public int[] Autarkies { get { return _autarkies; } }
  }

  /// <summary>
  /// Keeps language IDs and integer values as two separate arrays rather than as pairs.
  /// </summary>
  [Serializable]
  public class VariablePerformance
  {
    [SerializeField]
    private string[] _languageIDs;
    [SerializeField]
    private int[] _values;

    public string[] LanguageIDs { get { return _languageIDs; } }
    public int[] Values { get { return _values; } }
  }

  //******************************************************************/
  //  Fields

  [SerializeField]
  private int _batteryStackRowLimit;
  [SerializeField]
  private int _batteryStackColumnLimit;

  /// <summary>
  /// Sizes and gaps in millimetres, and the MM suffix carries the unit because the fields are plain
  /// ints.
  /// </summary>
  [SerializeField]
  private int _batteryWidthMM;
  [SerializeField]
  private int _batteryPackHeightMM;
  [SerializeField]
  private int _batteryBaseHeightMM;
  [SerializeField]
  private int _batteryGapWidthMM;
  [SerializeField]
  private int _batteryGapHeightMM;
  [SerializeField]
  private int _batteryGroundDistanceMM;

  /// <summary>
  /// Capacity of one pack, and the unit is not stored here.
  /// </summary>
  [SerializeField]
  private int _capacityPerPack;
  /// <summary>
  /// Starting values for insolation, solar system power and yearly consumption.
  /// </summary>
  [SerializeField]
  private int _insolationDefault;
  [SerializeField]
  private int _solarSystemPowerDefault;
  [SerializeField]
  private int _consumptionPerYearDefault;

  [SerializeField]
  private VariablePerformance[] _performanceVariable;

  [SerializeField]
  private InsolationInfo[] _insolationInfo;

  //******************************************************************/
  //  Properties

  public int BatteryStackRowLimit { get { return _batteryStackRowLimit; } } 
  public int BatteryStackColumnLimit { get { return _batteryStackColumnLimit; } }

  public int BatteryWidthMM { get { return _batteryWidthMM; } }

  public int BatteryPackHeightMM { get { return _batteryPackHeightMM; } }

  public int BatteryBaseHeightMM { get { return _batteryBaseHeightMM; } }

  public int BatteryGapWidthMM { get { return _batteryGapWidthMM; } }

  public int BatteryGapHeightMM { get { return _batteryGapHeightMM; } }

  public int BatteryGroundDistanceMM { get { return _batteryGroundDistanceMM; } }


  public int CapacityPerPack { get { return _capacityPerPack; } }

  public int InsolationDefault { get { return _insolationDefault; } }

  public int SolarSystemPowerDefault { get { return _solarSystemPowerDefault; } }

  public int ConsumptionPerYearDefault { get { return _consumptionPerYearDefault; } }

  public VariablePerformance[] PerformanceVariable { get { return _performanceVariable; } }

  public InsolationInfo[] InsolationInfos { get { return _insolationInfo; } }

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
