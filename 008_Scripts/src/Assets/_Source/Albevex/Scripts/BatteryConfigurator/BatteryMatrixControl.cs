/*
 * Clamps a requested matrix to at least 2 rows and 1 column and at most the model's limits, then
 * writes both at once; e.g. with a row limit of 6, 9 rows become 6.
 */
using NordaVan.TCore.TModel;
using UnityEngine;

namespace NordaVan.Albevex.TBatteryConfigurator {
	public class BatteryMatrixControl : GenericControl<BatteryConfiguratorModel, BatteryConfiguratorModelComponent> {
		public void SetBatterySystemMatrix(int rows, int columns) {
			if (Model != null) {
				rows = Mathf.Clamp(rows, 2, Model.BatteryStackRowLimit);
				columns = Mathf.Clamp(columns, 1, Model.BatteryStackColumnLimit);
				Model.SetBatterySystemMatrix(rows, columns);
			}
		}
	}
} //end of namespace
