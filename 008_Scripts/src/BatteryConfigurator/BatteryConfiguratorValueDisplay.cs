/*
 * Mirrors the configurator model's computed battery system figures into optional UI Text fields.
 * Register subscribes to the model's PropertyChanged event and fills every field at once. Each
 * later notification for one of the listed backing-field names redraws all fields from the sender,
 * and Unregister detaches the handler.
 */
using System.ComponentModel;
using NordaVan.Albevex.SalesApp;
using NordaVan.TCore.TModel;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.Albevex.TBatteryConfigurator
{
	public class BatteryConfiguratorValueDisplay : GenericView<BatteryConfiguratorModel, BatteryConfiguratorModelComponent>
	{
		private const string IntFormat = "N0";
		private const string FloatFormat = "F2";
		private const string Float1Format = "F1";
		private const string Float2Format = "F2";

		[SerializeField]
		private Text _textBase;
		[SerializeField]
		private Text _textPacks;
		[SerializeField]
		private Text _textWidth;
		[SerializeField]
		private Text _textHeight;
		[SerializeField]
		private Text _textCapacity;
		[SerializeField]
		private Text _textPerformance;
		[SerializeField]
		private Text _textAutarky;
		[SerializeField]
		private Text _textTopology;

		protected override void Register(BatteryConfiguratorModel model)
		{
			base.Register(model);
			model.PropertyChanged += HandlePropertyChanged;
			UpdateDisplay(model);
		}

		protected override void Unregister(BatteryConfiguratorModel model)
		{
			if (model != null)
				model.PropertyChanged -= HandlePropertyChanged;
		}

		private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Property names are compared as plain strings, so they must match exactly the names
			// the model raises, or the display stops refreshing.
			switch (e.PropertyName)
			{
				case "_batterySystemColumns":
				case "_batterySystemRows":
				case "_batterySystemWidth":
				case "_batterySystemHeight":
				case "_batterySystemCapacity":
				case "_batterySystemPerformance":
				case "_batterySystemAutarky":
				case "_topology":
				{
					UpdateDisplay(sender as BatteryConfiguratorModel);
					break;
				}
			}
		}

		/// <summary>
		/// Rewrites every assigned text from the model; Text references left unassigned are
		/// skipped, so one view can show any subset of the figures.
		/// </summary>
		private void UpdateDisplay(BatteryConfiguratorModel model)
		{
			if (model == null)
				return;

			if (_textBase != null)
				_textBase.text = LocalisationHelper.FormatValue<int>(model.BatterySystemColumns, IntFormat);
			// The pack count is rows times columns, e.g. 3 rows by 4 columns shows 12.
			if (_textPacks != null)
				_textPacks.text = LocalisationHelper.FormatValue<int>(model.BatterySystemRows * model.BatterySystemColumns, IntFormat);
			// Lengths are scaled by MillimeterToMeter (0.001), so a width of 1850 becomes 1.85
			// with two decimals.
			if (_textWidth != null)
				_textWidth.text = LocalisationHelper.FormatValue<float>(model.BatterySystemWidth * BatteryMatrix.MillimeterToMeter, Float2Format);
			if (_textHeight != null)
				_textHeight.text = LocalisationHelper.FormatValue<float>(model.BatterySystemHeight * BatteryMatrix.MillimeterToMeter, Float2Format);
			// Capacity and performance are scaled by 0.001, so 10240 is formatted with F1 from
			// 10.24. Zero or negative values show a dash instead of a number.
			if (_textCapacity != null)
				_textCapacity.text = model.BatterySystemCapacity > 0 ? LocalisationHelper.FormatValue<float>(model.BatterySystemCapacity * 0.001f, Float1Format) : "-";
			if (_textPerformance != null)
				_textPerformance.text = model.BatterySystemPerformance > 0 ? LocalisationHelper.FormatValue<float>(model.BatterySystemPerformance * 0.001f, Float2Format) : "-";
			if (_textAutarky != null)
				_textAutarky.text = model.BatterySystemAutarky > 0 ? model.BatterySystemAutarky.ToString() : "-";
			if (_textTopology != null)
				_textTopology.text = model.Topology;
		}
	}
}
