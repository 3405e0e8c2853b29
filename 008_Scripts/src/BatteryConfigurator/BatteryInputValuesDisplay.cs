/*
 * Binds four selection widgets (topology, insolation, solar system power and yearly consumption)
 * to the configurator model in both directions. Model notifications refresh a widget's option list
 * or its selected value. A user's widget choice is forwarded to BatteryInputValuesControl rather
 * than written to the model directly. The two directions meet in a per-frame guard: whenever the
 * view pushes model data into widgets it stamps the current frame, and widget callbacks arriving
 * in that same frame are dropped, so pushed values are not sent back as user input.
 */
using System.ComponentModel;
using NordaVan.Albevex.SalesApp;
using NordaVan.TCore.TModel;
using UnityEngine;

namespace NordaVan.Albevex.TBatteryConfigurator
{
	public class BatteryInputValuesDisplay : GenericView<BatteryConfiguratorModel, BatteryConfiguratorModelComponent>
	{
		private const string Format = "N0";

		[SerializeField]
		private StringItemSelection _selectionTopology;
		[SerializeField]
		private IntItemSelection _selectionInsolation;
		[SerializeField]
		private IntItemSelection _selectionSystemPower;
		[SerializeField]
		private IntItemSelection _selectionConsumption;
		[SerializeField]
		private BatteryInputValuesControl _batteryInputValuesControl;

		/// <summary>
		/// Frame number during which widget callbacks are ignored. Starting at int.MaxValue means
		/// no real frame matches until the first stamp.
		/// </summary>
		private int _handleValueChangedPrevention = int.MaxValue;
		/// <summary>
		/// True only within the frame last stamped, so suppression ends by itself once the frame
		/// advances.
		/// </summary>
		private bool PreventHandleWidgetValueChanged
		{
			get
			{
				return Time.frameCount == _handleValueChangedPrevention;
			}
		}

		protected override void Register(BatteryConfiguratorModel model)
		{
			base.Register(model);
			model.PropertyChanged += HandlePropertyChanged;

			// Each widget is optional; the numeric widgets also get the N0 display format.
			if (_selectionTopology != null)
			{
				_selectionTopology.SetDefaultValue = false;
				_selectionTopology.ValueChanged += HandleTopolyWidgetValueChanged;
			}
			if (_selectionInsolation != null)
			{
				_selectionInsolation.SetDefaultValue = false;
				_selectionInsolation.Format = Format;
				_selectionInsolation.ValueChanged += HandleInsolationWidgetValueChanged;
			}
			if (_selectionSystemPower != null)
			{
				_selectionSystemPower.SetDefaultValue = false;
				_selectionSystemPower.Format = Format;
				_selectionSystemPower.ValueChanged += HandleSystemPowerWidgetValueChanged;
			}
			if (_selectionConsumption != null)
			{
				_selectionConsumption.SetDefaultValue = false;
				_selectionConsumption.Format = Format;
				_selectionConsumption.ValueChanged += HandleConsumptionWidgetValueChanged;
			}

			UpdateAvailableTopologies(model);

			// All widget writes below happen inside the stamped frame, so any ValueChanged events
			// they raise do not reach the control.
			SetIgnoreValueChangedEvent(true);

			SetTopologyValues(model);
			SetInsolationValues(model);
			SetConsumptionValues(model);
			SetSystemPowerValues(model);

			SetTopology(model);
			SetInsolation(model);
			SetConsumption(model);
			SetSystemPower(model);

			SetIgnoreValueChangedEvent(false);
		}

		protected override void Unregister(BatteryConfiguratorModel model)
		{
			if (model != null)
				model.PropertyChanged -= HandlePropertyChanged;
			if (_selectionTopology != null)
				_selectionTopology.ValueChanged -= HandleTopolyWidgetValueChanged;
			if (_selectionInsolation != null)
				_selectionInsolation.ValueChanged -= HandleInsolationWidgetValueChanged;
			if (_selectionSystemPower != null)
				_selectionSystemPower.ValueChanged -= HandleSystemPowerWidgetValueChanged;
			if (_selectionConsumption != null)
				_selectionConsumption.ValueChanged -= HandleConsumptionWidgetValueChanged;
		}

		private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Every notification stamps the frame first, whether or not its name matches, so
			// widget changes raised by the updates below are ignored.
			SetIgnoreValueChangedEvent(true);
			switch (e.PropertyName)
			{
				case "_topologyValues":
				{
					SetTopologyValues(sender as BatteryConfiguratorModel);
					break;
				}
				case "_insolationValues":
				{
					SetInsolationValues(sender as BatteryConfiguratorModel);
					break;
				}
				case "_consumptionPerYearValues":
				{
					SetConsumptionValues(sender as BatteryConfiguratorModel);
					break;
				}
				case "_solarSystemPowerValues":
				{
					SetSystemPowerValues(sender as BatteryConfiguratorModel);
					break;
				}
				case "_topology":
				{
					SetTopology(sender as BatteryConfiguratorModel);
					break;
				}
				case "_insolation":
				{
					SetInsolation(sender as BatteryConfiguratorModel);
					break;
				}
				case "_consumptionPerYear":
				{
					SetConsumption(sender as BatteryConfiguratorModel);
					break;
				}
				case "_solarSystemPower":
				{
					SetSystemPower(sender as BatteryConfiguratorModel);
					break;
				}
				// A change in battery rows or columns passes the new grid size to the control's
				// SetTopology(rows, columns) overload.
				case "_batterySystemRows":
				case "_batterySystemColumns":
				{
					UpdateAvailableTopologies(sender as BatteryConfiguratorModel);
					break;
				}
			}
			SetIgnoreValueChangedEvent(false);
		}

		/// <summary>
		/// Reads rows and columns straight from the model and hands them to the control when one is
		/// assigned.
		/// </summary>
		private void UpdateAvailableTopologies(BatteryConfiguratorModel model)
		{
			if (_batteryInputValuesControl != null)
				_batteryInputValuesControl.SetTopology(model.BatterySystemRows, model.BatterySystemColumns);
		}

		private void SetTopology(BatteryConfiguratorModel model)
		{
			if (model == null || _selectionTopology == null)
				return;
			_selectionTopology.SetValue(model.Topology);
		}

		/// <summary>
		/// Replacing the option list reinitialises the widget and then reapplies the model's
		/// current value. The Insolation, Consumption and SystemPower pairs below follow the same
		/// pattern.
		/// </summary>
		private void SetTopologyValues(BatteryConfiguratorModel model)
		{
			if (model == null || _selectionTopology == null)
				return;
			_selectionTopology.Values = model.TopologyValues;
			_selectionTopology.Initialize();
			SetTopology(model);
		}

		private void SetInsolation(BatteryConfiguratorModel model)
		{
			if (model == null || _selectionInsolation == null)
				return;
			_selectionInsolation.SetValue(model.Insolation);
		}

		private void SetInsolationValues(BatteryConfiguratorModel model)
		{
			if (model == null || _selectionInsolation == null)
				return;
			_selectionInsolation.Values = model.InsolationValues;
			_selectionInsolation.Initialize();
			SetInsolation(model);
		}

		private void SetConsumption(BatteryConfiguratorModel model)
		{
			if (model == null || _selectionConsumption == null)
				return;
			_selectionConsumption.SetValue(model.ConsumptionPerYear);
		}

		private void SetConsumptionValues(BatteryConfiguratorModel model)
		{
			if (model == null || _selectionConsumption == null)
				return;
			_selectionConsumption.Values = model.ConsumptionPerYearValues;
			_selectionConsumption.Initialize();
			SetConsumption(model);
		}

		private void SetSystemPower(BatteryConfiguratorModel model)
		{
			if (model == null || _selectionSystemPower == null)
				return;
			_selectionSystemPower.SetValue(model.SolarSystemPower);
		}

		private void SetSystemPowerValues(BatteryConfiguratorModel model)
		{
			if (model == null || _selectionSystemPower == null)
				return;
			_selectionSystemPower.Values = model.SolarSystemPowerValues;
			_selectionSystemPower.Initialize();
			SetSystemPower(model);
		}

		/// <summary>
		/// Only the current frame number is recorded; suppression lasts until the frame advances.
		/// </summary>
		private void SetIgnoreValueChangedEvent(bool value)
		{
			_handleValueChangedPrevention = Time.frameCount;
		}

		/// <summary>
		/// Forwards a user-chosen consumption to the control unless this frame was stamped or no
		/// control is assigned. The three handlers below work the same way for their own widgets.
		/// </summary>
		private void HandleConsumptionWidgetValueChanged(int value)
		{
			if (!PreventHandleWidgetValueChanged && _batteryInputValuesControl != null)
				_batteryInputValuesControl.SetConsumption(value);
		}

		private void HandleSystemPowerWidgetValueChanged(int value)
		{
			if (!PreventHandleWidgetValueChanged && _batteryInputValuesControl != null)
				_batteryInputValuesControl.SetSystemPower(value);
		}

		private void HandleInsolationWidgetValueChanged(int value)
		{
			if (!PreventHandleWidgetValueChanged && _batteryInputValuesControl != null)
				_batteryInputValuesControl.SetInsolation(value);
		}

		private void HandleTopolyWidgetValueChanged(string value)
		{
			if (!PreventHandleWidgetValueChanged && _batteryInputValuesControl != null)
				_batteryInputValuesControl.SetTopology(value);
		}
	}
}
