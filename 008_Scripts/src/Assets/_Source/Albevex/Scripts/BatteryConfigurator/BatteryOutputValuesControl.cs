/*
 * Forwards computed system size, capacity and performance into the model and does nothing when no
 * model is bound. Autarky is not written here: the pack count goes to the linked input control,
 * which holds the resource tables the lookup needs.
 */
using NordaVan.TCore.TModel;
using UnityEngine;

namespace NordaVan.Albevex.TBatteryConfigurator {
	public class BatteryOutputValuesControl : GenericControl<BatteryConfiguratorModel, BatteryConfiguratorModelComponent> {

		[SerializeField]
		BatteryInputValuesControl _batteryInputValuesControl;

		public void SetBatterySystemWidth(int value) {
			if (Model != null) {
				Model.BatterySystemWidth = value;
			}
		}
		public void SetBatterySystemHeight(int value) {
			if (Model != null) {
				Model.BatterySystemHeight = value;
			}
		}
		public void SetBatterySystemCapacity(int value) {
			if (Model != null) {
				Model.BatterySystemCapacity = value;
			}
		}
		public void SetBatterySystemPerformance(int value) {
			if (Model != null) {
				Model.BatterySystemPerformance = value;
			}
		}
		/// <summary>
		/// Does nothing when no input control is assigned, leaving the previous autarky in place.
		/// </summary>
		public void SetBatterySystemAutarky(int packs) {
			if (_batteryInputValuesControl != null) {
				_batteryInputValuesControl.SetAutarky(packs);
			}
		}
	}
} //end of namespace
