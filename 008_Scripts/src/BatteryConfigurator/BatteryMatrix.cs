/*
 * Abstract base for the 3D battery-rack views: it listens to the configurator model and hands
 * subclasses the grid size and dimensions as plain integers through two hooks. The limits hook
 * builds or repositions the full set of objects for the maximum grid. The matrix hook shows or
 * hides them for the current rows and columns. Wherever both are called, the limits hook runs
 * first.
 */
using NordaVan.Albevex.SalesApp;
using NordaVan.TCore.TModel;

namespace NordaVan.Albevex.TBatteryConfigurator
{
	public abstract class BatteryMatrix : GenericView<BatteryConfiguratorModel, BatteryConfiguratorModelComponent>
	{
		/// <summary>
		/// Scale from the model's millimetre dimensions to scene units, shared with the subclasses
		/// and the value display.
		/// </summary>
		public const float MillimeterToMeter = 0.001f;

		protected abstract void HandleMatrixChanged(int rows, int columns, int rowLimit, int columnLimit, int batteryWidth, int batteryHeight, int gapWidth, int gapHeight, int groundDistance, int baseHeight);
		protected abstract void HandleMatrixLimitsChanged(int rowLimit, int columnLimit, int batteryWidth, int batteryHeight, int gapWidth, int gapHeight, int groundDistance, int baseHeight);

		protected override void Register(BatteryConfiguratorModel model)
		{
			base.Register(model);
			model.PropertyChanged += HandlePropertyChanged;
			// Objects must exist before their visibility can be set, hence limits before matrix.
			HandleMatrixLimitsChanged(model);
			HandleMatrixChanged(model);
		}

		protected override void Unregister(BatteryConfiguratorModel model)
		{
			if (model == null)
				return;

			model.PropertyChanged -= HandlePropertyChanged;
		}

		private void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "_batteryStackRowLimit":
				case "_batteryStackColumnLimit":
				case "_batteryWidth":
				case "_batteryGapWidth":
				case "_batteryGapHeight":
				case "_batteryPackHeight":
				{
					// update (instantiate or destroy) gap objects if needed
					HandleMatrixLimitsChanged(sender as BatteryConfiguratorModel);
					HandleMatrixChanged(sender as BatteryConfiguratorModel);
					break;
				}
				// A plain row or column count change keeps the existing layout and only toggles
				// visibility.
				case "_batterySystemRows":
				case "_batterySystemColumns":
				{
					// update visibility of gap objects
					HandleMatrixChanged(sender as BatteryConfiguratorModel);
					break;
				}
			}
		}

		private void HandleMatrixChanged(BatteryConfiguratorModel model)
		{
			// BatteryPackHeight is passed in the batteryHeight position, so the argument order
			// must stay aligned with the abstract signature.
			HandleMatrixChanged(model.BatterySystemRows, model.BatterySystemColumns, model.BatteryStackRowLimit, model.BatteryStackColumnLimit, model.BatteryWidth, model.BatteryPackHeight, model.BatteryGapWidth, model.BatteryGapHeight, model.BatteryGroundDistance, model.BatteryBaseHeight);
		}

		private void HandleMatrixLimitsChanged(BatteryConfiguratorModel model)
		{
			HandleMatrixLimitsChanged(model.BatteryStackRowLimit, model.BatteryStackColumnLimit, model.BatteryWidth, model.BatteryPackHeight, model.BatteryGapWidth, model.BatteryGapHeight, model.BatteryGroundDistance, model.BatteryBaseHeight);
		}
	}
}
