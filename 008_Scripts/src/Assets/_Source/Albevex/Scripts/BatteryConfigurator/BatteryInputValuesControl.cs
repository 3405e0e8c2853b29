/*
 * Keeps the dependent input selections consistent with the resource's nested tables: each
 * insolation entry lists power entries, each power entry lists consumption entries, and each
 * consumption entry holds an autarky table indexed by pack count. The static setters form a chain
 * from insolation to power to consumption to autarky. Each step publishes the next level's option
 * list, picks the requested value or falls back to the first entry, then passes the next level's
 * current value down. Instance methods re-find the current path from the model's selections and
 * restart the chain higher up when a level no longer matches.
 */
using NordaVan.TCore.TModel;
using NordaVan.TCore.TUtilities.TStatic;
using System;
using System.Linq;
using UnityEngine;

namespace NordaVan.Albevex.TBatteryConfigurator {
	public class BatteryInputValuesControl : GenericControl<BatteryConfiguratorModel, BatteryConfiguratorModelComponent> {
		
		public const string IDAC1 = "AC-1";
		public const string IDAC3 = "AC-3";
		readonly string[] TopologiesA = new string[] {IDAC1, IDAC3, "DC" };
		readonly string[] TopologiesB = new string[] { IDAC3, "DC" };
		[SerializeField]
		ChapterBatteryConfigurator _chapterBatteryConfigurator;

		/// <summary>
		/// Chooses AC-1 when the matrix has at most 3 columns and at most 8 rows, else AC-3; e.g. 8
		/// by 3 gives AC-1, while 9 by 1 or 2 by 4 gives AC-3.
		/// </summary>
		public void SetTopology(int rows, int columns) {
			bool twoStrings = columns <= 3 && rows <= 8;
			SetTopology(twoStrings ? IDAC1 : IDAC3);
		}

		public void SetTopology(string value) {
			if (Model != null) {
				Model.Topology = value;
			}
		}

		public void SetTopologyValues(string[] values) {
			if (Model != null) {
				Model.TopologyValues = values;
			}
		}

		public void SetInsolation(int value) {
			if (Model == null) {
				return;
			}
			// Passes null infos when no resource is assigned, which resets insolation and every
			// level below it to 0.
			SetInsolationStatic(value, Model, _chapterBatteryConfigurator != null && _chapterBatteryConfigurator.Resource != null ? _chapterBatteryConfigurator.Resource.InsolationInfos : null);
		}

		/// <summary>
		/// The requested power is applied only when the current insolation is still found;
		/// otherwise the chain is rebuilt from insolation and the requested value is dropped.
		/// </summary>
		public void SetSystemPower(int value) {
			if (Model == null) {
				return;
			}
			if (_chapterBatteryConfigurator == null || _chapterBatteryConfigurator.Resource == null || _chapterBatteryConfigurator.Resource.InsolationInfos.NullOrEmpty()) {
				SetInsolationStatic(0, Model, null);
				return;
			}
			ROBatteryConfigurator.InsolationInfo insolationInfoSelected = System.Array.Find(_chapterBatteryConfigurator.Resource.InsolationInfos, x => x.Insolation == Model.Insolation);
			if (insolationInfoSelected == null) {
				// Passing 0 selects an entry with insolation 0 if one exists, else the first
				// entry.
				SetInsolationStatic(0, Model, _chapterBatteryConfigurator.Resource.InsolationInfos);
				return;
			}
			SetSystemPowerStatic(value, Model, insolationInfoSelected.PowerInfo);
		}

		/// <summary>
		/// Walks insolation, then power, from the model's current values and rebuilds from the
		/// first level that no longer matches; the requested consumption is applied only when both
		/// are found.
		/// </summary>
		public void SetConsumption(int value) {
			if (Model == null) {
				return;
			}
			if (_chapterBatteryConfigurator == null || _chapterBatteryConfigurator.Resource == null || _chapterBatteryConfigurator.Resource.InsolationInfos.NullOrEmpty()) {
				SetInsolationStatic(0, Model, null);
				return;
			}
			ROBatteryConfigurator.InsolationInfo insolationInfoSelected = System.Array.Find(_chapterBatteryConfigurator.Resource.InsolationInfos, x => x.Insolation == Model.Insolation);
			if (insolationInfoSelected == null) {
				SetInsolationStatic(0, Model, _chapterBatteryConfigurator.Resource.InsolationInfos);
				return;
			}
			ROBatteryConfigurator.PowerInfo powerInfoSelected = System.Array.Find(insolationInfoSelected.PowerInfo, x => x.Power == Model.SolarSystemPower);
			if (powerInfoSelected == null) {
				SetSystemPowerStatic(0, Model, insolationInfoSelected.PowerInfo);
				return;
			}
			SetConsumptionPerYearStatic(value, Model, powerInfoSelected.ConsumptionInfo);
		}

		/// <summary>
		/// Unlike the other setters, a failed lookup here only zeroes the autarky and leaves the
		/// selections as they are; more than 10 packs always gives 0.
		/// </summary>
		public void SetAutarky(int packs) {
			if (Model == null) {
				return;
			}
			if (packs > 10) {
				Model.BatterySystemAutarky = 0;
				return;
			}
			if (_chapterBatteryConfigurator == null || _chapterBatteryConfigurator.Resource == null || _chapterBatteryConfigurator.Resource.InsolationInfos.NullOrEmpty()) {
				SetAutarkyStatic(Model, null, 0);
				return;
			}
			ROBatteryConfigurator.InsolationInfo insolationInfoSelected = System.Array.Find(_chapterBatteryConfigurator.Resource.InsolationInfos, x => x.Insolation == Model.Insolation);
			if (insolationInfoSelected == null) {
				SetAutarkyStatic(Model, null, 0);
				return;
			}
			ROBatteryConfigurator.PowerInfo powerInfoSelected = System.Array.Find(insolationInfoSelected.PowerInfo, x => x.Power == Model.SolarSystemPower);
			if (powerInfoSelected == null) {
				SetAutarkyStatic(Model, null, 0);
				return;
			}
			ROBatteryConfigurator.ConsumptionInfo consumptionInfoSelected = System.Array.Find(powerInfoSelected.ConsumptionInfo, x => x.Consumption == Model.ConsumptionPerYear);
			if (consumptionInfoSelected == null) {
				SetAutarkyStatic(Model, null, 0);
				return;
			}
			SetAutarkyStatic(Model, consumptionInfoSelected.Autarkies, packs);
		}

		#region static
		/// <summary>
		/// Falls back to the first entry when value matches none, so a non-empty table never leaves
		/// an insolation outside it. The current SolarSystemPower is passed on, so it survives an
		/// insolation change when the new power list still contains it.
		/// </summary>
		public static void SetInsolationStatic(int value, BatteryConfiguratorModel model, ROBatteryConfigurator.InsolationInfo[] infos) {
			if (model == null) {
				return;
			}
			if (infos.NullOrEmpty()) {
				model.Insolation = 0;
				SetSystemPowerValuesStatic(model, null);
				SetSystemPowerStatic(0, model, null);
				return;
			}
			ROBatteryConfigurator.InsolationInfo insolationInfoSelected = System.Array.Find(infos, x => value == x.Insolation);
			if (insolationInfoSelected == null) {
				insolationInfoSelected = infos[0];
			}

			model.Insolation = insolationInfoSelected.Insolation;
			// The option list is published before the selection, so the selected value is already
			// among the listed options when its change is raised.
			SetSystemPowerValuesStatic(model, insolationInfoSelected.PowerInfo);
			SetSystemPowerStatic(model.SolarSystemPower, model, insolationInfoSelected.PowerInfo);
		}

		/// <summary>
		/// Assigns a new array only when the set of values changed, so identical lists raise no
		/// change; null infos publish an empty array.
		/// </summary>
		public static void SetSystemPowerValuesStatic(BatteryConfiguratorModel model, ROBatteryConfigurator.PowerInfo[] infos) {
			if (model == null) {
				return;
			}
			int[] values = infos != null ? infos.Select(x => x.Power).ToArray() : new int[0];
			if (ArraysDifferent(values, model.SolarSystemPowerValues)) {
				model.SolarSystemPowerValues = values;
			}
		}

		public static void SetSystemPowerStatic(int value, BatteryConfiguratorModel model, ROBatteryConfigurator.PowerInfo[] infos) {
			if (model == null) {
				return;
			}
			// Empty or null infos zero the power, clear the consumption options and value, and end
			// with autarky 0.
			if (infos.NullOrEmpty()) {
				model.SolarSystemPower = 0;
				SetConsumptionPerYearValuesStatic(model, null);
				SetConsumptionPerYearStatic(0, model, null);
				return;
			}
			ROBatteryConfigurator.PowerInfo powerInfoSelected = System.Array.Find(infos, x => value == x.Power);
			if (powerInfoSelected == null) {
				powerInfoSelected = infos[0];
			}
			
			model.SolarSystemPower = powerInfoSelected.Power;
			SetConsumptionPerYearValuesStatic(model, powerInfoSelected.ConsumptionInfo);
			SetConsumptionPerYearStatic(model.ConsumptionPerYear, model, powerInfoSelected.ConsumptionInfo);
		}

		public static void SetConsumptionPerYearValuesStatic(BatteryConfiguratorModel model, ROBatteryConfigurator.ConsumptionInfo[] infos) {
			if (model == null) {
				return;
			}
			int[] values = infos != null ? infos.Select(x => x.Consumption).ToArray() : new int[0];
			if (ArraysDifferent(values, model.ConsumptionPerYearValues)) {
				model.ConsumptionPerYearValues = values;
			}
		}

		public static void SetConsumptionPerYearStatic(int value, BatteryConfiguratorModel model, ROBatteryConfigurator.ConsumptionInfo[] infos) {
			if (model == null) {
				return;
			}
			if (infos.NullOrEmpty()) {
				model.ConsumptionPerYear = 0;
				SetAutarkyStatic(model, null, 0);
				return;
			}
			ROBatteryConfigurator.ConsumptionInfo consumptionInfoSelected = System.Array.Find(infos, x => x.Consumption == value);
			if (consumptionInfoSelected == null) {
				consumptionInfoSelected = infos[0];
			}
			model.ConsumptionPerYear = consumptionInfoSelected.Consumption;
			// The pack count is rows times columns, e.g. a 3 by 2 matrix reads Autarkies[6].
			SetAutarkyStatic(model, consumptionInfoSelected.Autarkies, model.BatterySystemRows * model.BatterySystemColumns);
		}

		public static void SetAutarkyStatic(BatteryConfiguratorModel model, int[] infos, int packs) {
			if (model == null) {
				return;
			}
			// A missing table, negative packs, an index past the end or the AC-3 topology all give
			// 0; e.g. a table of 11 entries accepts 0 to 10 packs.
			if (infos == null || packs < 0 || packs >= infos.Length || model.Topology == IDAC3) {
				model.BatterySystemAutarky = 0;
				return;
			}
			model.BatterySystemAutarky = infos[packs];
		}

		/// <summary>
		/// Compares as sets: lengths must match and every element of each array must occur in the
		/// other, so order is ignored; e.g. {1,2} and {2,1} count as equal, and so do {1,1,2} and
		/// {1,2,2}.
		/// </summary>
		public static bool ArraysDifferent<T>(T[] a, T[] b) {
			if (a == null && b == null) {
				return false;
			} else if (a != null && b == null) {
				return true;
			} else if (a == null && b != null) {
				return true;
			} else if (a.Length != b.Length) {
				return true;
			} else {
				foreach (T valueA in a) {
					if (!Array.Exists(b, x => x.Equals(valueA))) {
						return true;
					}
				}
				foreach (T valueB in b) {
					if (!Array.Exists(a, x => x.Equals(valueB))) {
						return true;
					}
				}
			}
			return false;
		}
		#endregion
	}
} //end of namespace
