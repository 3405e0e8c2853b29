/*
 * Shows the selection model's chosen item as the dropdown title and keeps a panel open or closed.
 * Start registers with the model from the assigned component, sets the title and closes the panel.
 * Each later SelectedItem change updates the title and closes the panel again.
 */
using System.ComponentModel;
using NordaVan.TCore.TDebug;
using NordaVan.TCore.TModel.States;
using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
using UnityEngine;

namespace NordaVan.TCoreUI.TUI
{
	public class UISelectionWidgetDropdown : MonoBehaviour
	{
		[SerializeField]
		private UILocalisedText _title;
		[SerializeField]
		private BoolState _stateTitle;
		[SerializeField]
		private GameObject _dropdownPanel;
		[SerializeField]
		private SelectionWidgetModelComponent _modelComponent;

		/// <summary>
		/// Stays null if Initialize stops early, in which case Unregister does nothing.
		/// </summary>
		private SelectionWidgetModel Model { get; set; }
		public bool DropdownOpened
		{
			// Treats the not-yet-set null as closed.
			get { return _dropdownOpened == true; }
			set
			{
				// Null never matches here, so the first assignment always applies and brings the
				// panel and title state in step, even when the value is false.
				if (_dropdownOpened != null && _dropdownOpened.Value == value)
				{
					return;
				}
				_dropdownOpened = value;
				if (_dropdownPanel != null)
				{
					_dropdownPanel.SetActive(value);
				}
				if (_stateTitle != null)
				{
					_stateTitle.Value = value;
				}
			}
		}
		private bool? _dropdownOpened;

		private void Start()
		{
			Initialize();
		}
		private void OnDestroy()
		{
			Unregister(Model);
		}
		protected virtual void Initialize()
		{
			// Each failed check logs an error and stops, leaving the widget unregistered.
			if (!DebugHelper.AssertNonNull(_modelComponent, "[" + GetType() + ".Initialize] " + typeof(SelectionWidgetModelComponent) + " not found", this, LogType.Error))
			{
				return;
			}
			if (!DebugHelper.AssertNonNull(_modelComponent.Model, "[" + GetType() + ".Initialize] Model not set", this, LogType.Error))
			{
				return;
			}
			Model = _modelComponent.Model;
			Register(Model);
			DropdownOpened = false;
		}
		protected void Register(SelectionWidgetModel model)
		{
			if (model == null)
			{
				return;
			}
			model.PropertyChanged += HandlePropertyChanged;
			if (model.SelectedItem != null)
			{
				SetTitle(model.SelectedItem.Title);
			}
		}
		protected void Unregister(SelectionWidgetModel model)
		{
			if (model != null)
			{
				model.PropertyChanged -= HandlePropertyChanged;
			}
		}
		#region Event handler
		private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			SelectionWidgetModel model = sender as SelectionWidgetModel;
			if (model == null)
			{
				return;
			}
			if (e.PropertyName == "SelectedItem")
			{
				SetTitle(model.SelectedItem.Title);
				// Closing follows every selection, so picking an item dismisses the panel.
				DropdownOpened = false;
			}
		}
		private void SetTitle(string titleID)
		{
			if (_title != null)
			{
				_title.ID = titleID;
			}
		}
		#endregion
	}
}
