/*
 * Holds the battery configurator's state as change-notifying properties. These cover fixed pack
 * geometry and stack limits, the chosen insolation, solar power, yearly consumption and topology
 * with the option lists each is picked from, the stack matrix, and the computed system outputs.
 * Every property setter passes its name constant to SetProperty, and the controls in this
 * namespace read and write these properties, so listeners bound to those names follow each step of
 * the input cascade. SetBatterySystemMatrix writes two fields at once and raises the notifications
 * itself.
 */
using NordaVan.TCore.TModel;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCoreContent.TUtilities;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.Albevex.TBatteryConfigurator {
	public class BatteryConfiguratorModel : BindableModel {

		#region public properties
		/// <summary>
		/// Each name constant holds the backing field's name, not the property's, so a listener
		/// comparing against the property name would not match; compare against these constants.
		/// </summary>
		public const string CapacityPerPackProperty = "_capacityPerPack";
		private int _capacityPerPack;
		public int CapacityPerPack {
			get { return _capacityPerPack; }
			set {
				SetProperty<int>(ref _capacityPerPack, value, CapacityPerPackProperty);
			}
		}
		public const string BatteryWidthProperty = "_batteryWidth";
		private int _batteryWidth;
		public int BatteryWidth {
			get { return _batteryWidth; }
			set {
				SetProperty<int>(ref _batteryWidth, value, BatteryWidthProperty);
			}
		}
		public const string BatteryPackHeightProperty = "_batteryPackHeight";
		private int _batteryPackHeight;
		public int BatteryPackHeight {
			get { return _batteryPackHeight; }
			set {
				SetProperty<int>(ref _batteryPackHeight, value, BatteryPackHeightProperty);
			}
		}
		public const string BatteryBaseHeightProperty = "_batteryBaseHeight";
		private int _batteryBaseHeight;
		public int BatteryBaseHeight {
			get { return _batteryBaseHeight; }
			set {
				SetProperty<int>(ref _batteryBaseHeight, value, BatteryBaseHeightProperty);
			}
		}
		public const string BatteryGapWidthProperty = "_batteryGapWidth";
		private int _batteryGapWidth;
		public int BatteryGapWidth {
			get { return _batteryGapWidth; }
			set {
				SetProperty<int>(ref _batteryGapWidth, value, BatteryGapWidthProperty);
			}
		}
		public const string BatteryGapHeightProperty = "_batteryGapHeight";
		private int _batteryGapHeight;
		public int BatteryGapHeight {
			get { return _batteryGapHeight; }
			set {
				SetProperty<int>(ref _batteryGapHeight, value, BatteryGapHeightProperty);
			}
		}
		public const string BatteryGroundDistanceProperty = "_batteryGroundDistance";
		private int _batteryGroundDistance;
		public int BatteryGroundDistance {
			get { return _batteryGroundDistance; }
			set {
				SetProperty<int>(ref _batteryGroundDistance, value, BatteryGroundDistanceProperty);
			}
		}
		/// <summary>
		/// Upper bounds for the stack matrix; BatteryMatrixControl clamps rows to
		/// 2..BatteryStackRowLimit and columns to 1..BatteryStackColumnLimit before calling
		/// SetBatterySystemMatrix.
		/// </summary>
		public const string BatteryStackRowLimitProperty = "_batteryStackRowLimit";
		private int _batteryStackRowLimit;
		public int BatteryStackRowLimit {
			get { return _batteryStackRowLimit; }
			set {
				SetProperty<int>(ref _batteryStackRowLimit, value, BatteryStackRowLimitProperty);
			}
		}
		public const string BatteryStackColumnLimitProperty = "_batteryStackColumnLimit";
		private int _batteryStackColumnLimit;
		public int BatteryStackColumnLimit {
			get { return _batteryStackColumnLimit; }
			set {
				SetProperty<int>(ref _batteryStackColumnLimit, value, BatteryStackColumnLimitProperty);
			}
		}

		/// <summary>
		/// SetInsolationStatic writes either the insolation of an entry from the resource's table
		/// or 0 when the table is empty, so this value is normally one of InsolationValues.
		/// </summary>
		public const string InsolationProperty = "_insolation";
		private int _insolation;
		public int Insolation {
			get { return _insolation; }
			set {
				SetProperty<int>(ref _insolation, value, InsolationProperty);
			}
		}

		/// <summary>
		/// Options for Insolation, filled once by the model component; the power and consumption
		/// option lists below are instead refreshed by the input control whenever the selection
		/// above them changes.
		/// </summary>
		public const string InsolationValuesProperty = "_insolationValues";
		private int[] _insolationValues;
		public int[] InsolationValues {
			get { return _insolationValues; }
			set {
				SetProperty<int[]>(ref _insolationValues, value, InsolationValuesProperty);
			}
		}

		public const string SolarSystemPowerProperty = "_solarSystemPower";
		private int _solarSystemPower;
		public int SolarSystemPower {
			get { return _solarSystemPower; }
			set {
				SetProperty<int>(ref _solarSystemPower, value, SolarSystemPowerProperty);
			}
		}

		public const string SolarSystemPowerValuesProperty = "_solarSystemPowerValues";
		private int[] _solarSystemPowerValues;
		public int[] SolarSystemPowerValues {
			get { return _solarSystemPowerValues; }
			set {
				SetProperty<int[]>(ref _solarSystemPowerValues, value, SolarSystemPowerValuesProperty);
			}
		}

		public const string ConsumptionPerYearProperty = "_consumptionPerYear";
		private int _consumptionPerYear;
		public int ConsumptionPerYear {
			get { return _consumptionPerYear; }
			set {
				SetProperty<int>(ref _consumptionPerYear, value, ConsumptionPerYearProperty);
			}
		}

		public const string ConsumptionPerYearValuesProperty = "_consumptionPerYearValues";
		private int[] _consumptionPerYearValues;
		public int[] ConsumptionPerYearValues {
			get { return _consumptionPerYearValues; }
			set {
				SetProperty<int[]>(ref _consumptionPerYearValues, value, ConsumptionPerYearValuesProperty);
			}
		}

		/// <summary>
		/// When Topology equals BatteryInputValuesControl.IDAC3 the autarky is forced to 0; the
		/// model component leaves it null, so autarky is looked up until a topology is set.
		/// </summary>
		public const string TopologyProperty = "_topology";
		private string _topology;
		public string Topology {
			get { return _topology; }
			set {
				SetProperty<string>(ref _topology, value, TopologyProperty);
			}
		}
		public const string TopologyValuesProperty = "_topologyValues";
		private string[] _topologyValues;
		public string[] TopologyValues {
			get { return _topologyValues; }
			set {
				SetProperty<string[]>(ref _topologyValues, value, TopologyValuesProperty);
			}
		}

		/// <summary>
		/// Rows times columns gives the pack count that SetConsumptionPerYearStatic uses as the
		/// index into the autarky table, e.g. 2 rows by 1 column reads entry 2.
		/// </summary>
		public const string BatterySystemRowsProperty = "_batterySystemRows";
		private int _batterySystemRows;
		public int BatterySystemRows {
			get { return _batterySystemRows; }
			set {
				SetProperty<int>(ref _batterySystemRows, value, BatterySystemRowsProperty);
			}
		}
		public const string BatterySystemColumnsProperty = "_batterySystemColumns";
		private int _batterySystemColumns;
		public int BatterySystemColumns {
			get { return _batterySystemColumns; }
			set {
				SetProperty<int>(ref _batterySystemColumns, value, BatterySystemColumnsProperty);
			}
		}
		public const string BatterySystemWidthProperty = "_batterySystemWidth";
		private int _batterySystemWidth;
		public int BatterySystemWidth {
			get { return _batterySystemWidth; }
			set {
				SetProperty<int>(ref _batterySystemWidth, value, BatterySystemWidthProperty);
			}
		}
		public const string BatterySystemHeightProperty = "_batterySystemHeight";
		private int _batterySystemHeight;
		public int BatterySystemHeight {
			get { return _batterySystemHeight; }
			set {
				SetProperty<int>(ref _batterySystemHeight, value, BatterySystemHeightProperty);
			}
		}
		public const string BatterySystemCapacityProperty = "_batterySystemCapacity";
		private int _batterySystemCapacity;
		public int BatterySystemCapacity {
			get { return _batterySystemCapacity; }
			set {
				SetProperty<int>(ref _batterySystemCapacity, value, BatterySystemCapacityProperty);
			}
		}
		public const string BatterySystemPerformanceProperty = "_batterySystemPerformance";
		private int _batterySystemPerformance;
		public int BatterySystemPerformance {
			get { return _batterySystemPerformance; }
			set {
				SetProperty<int>(ref _batterySystemPerformance, value, BatterySystemPerformanceProperty);
			}
		}
		/// <summary>
		/// Taken from the autarky table as is; 0 stands for no matching entry, a pack count out of
		/// range or the AC-3 topology.
		/// </summary>
		public const string BatterySystemAutarkyProperty = "_batterySystemAutarky";
		private int _batterySystemAutarky;
		public int BatterySystemAutarky {
			get { return _batterySystemAutarky; }
			set {
				SetProperty<int>(ref _batterySystemAutarky, value, BatterySystemAutarkyProperty);
			}
		}
		#endregion


		#region public methods
		/// <summary>
		/// Writes both fields before raising anything, so a listener reacting to the rows change
		/// already sees the new column count; each notification is raised only if its value
		/// differs, rows before columns.
		/// </summary>
		public void SetBatterySystemMatrix(int rows, int columns) {
			bool rowChanged = !(_batterySystemRows == rows);
			bool columnChanged = !(_batterySystemColumns == columns);
			_batterySystemRows = rows;
			_batterySystemColumns = columns;
			if (rowChanged) {
				RaisePropertyChanged(BatterySystemRowsProperty);
			}
			if (columnChanged) {
				RaisePropertyChanged(BatterySystemColumnsProperty);
			}
		}
		#endregion


		private string _infotextID;
	}
} //end of namespace
