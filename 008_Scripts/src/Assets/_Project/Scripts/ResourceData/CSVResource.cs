/*
 * Holds serializable settings that describe which time-series CSV files to use and which start row
 * and column positions hold each quantity, such as time, generation, battery, consumption,
 * feed-in, charge, text IDs and heat pump consumption. Files pairs a key with a value, and RO24h
 * reads each key as a language ID and each value as a file path to verify. Every value comes from
 * serialized data and is exposed read-only.
 */
using System;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using UnityEngine;

[Serializable]
public class CSVResource
{
  //******************************************************************/
  //  Fields

  [SerializeField]
  private PairStringString[] _files;
  [SerializeField]
  private int _filterRadius;
  [SerializeField]
  private int _rowStart;
  [SerializeField]
  private int _columnTime;
  [SerializeField]
  private int _columnPowerGeneration;
  [SerializeField]
  private int _columnPowerBattery;
  [SerializeField]
  private int _columnPowerConsumption;
  [SerializeField]
  private int _columnPowerFeedIn;
  [SerializeField]
  private int _columnBatteryCharge;
  [SerializeField]
  private int _columnTextIDs;
  [SerializeField]
  private int _columnPowerHeatPumpConsumption;

  //******************************************************************/
  //  Properties

  public PairStringString[] Files { get { return _files; } }

  public int FilterRadius { get { return _filterRadius; } }

  public int RowStart { get { return _rowStart; } }

  public int ColumnTime { get { return _columnTime; } }

  public int ColumnPowerGeneration { get { return _columnPowerGeneration; } }

  public int ColumnPowerBattery { get { return _columnPowerBattery; } }

  public int ColumnPowerConsumption { get { return _columnPowerConsumption; } }

  public int ColumnPowerFeedIn { get { return _columnPowerFeedIn; } }

  public int ColumnBatteryCharge { get { return _columnBatteryCharge; } }

  public int ColumnTextIDs { get { return _columnTextIDs; } }

  public int ColumnPowerHeatPumpConsumption { get { return _columnPowerHeatPumpConsumption; } }
}
