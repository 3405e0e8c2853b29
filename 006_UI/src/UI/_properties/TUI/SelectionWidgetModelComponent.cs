/*
 * Builds the model from the inspector array. When the array has entries, it fills the list and
 * preselects the first item; otherwise the model starts empty with no selection.
 */
using NordaVan.TCore.TModel;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCoreUI.TUI
{
	public class SelectionWidgetModelComponent : GenericModelComponent<SelectionWidgetModel>
	{
		[SerializeField]
		private SelectionWidgetItem[] _items;

		protected override SelectionWidgetModel CreateModel()
		{
			SelectionWidgetModel model = new SelectionWidgetModel();

			if (!_items.NullOrEmptyGeneric())
			{
				model.SetWidgetItems(_items);
				model.SelectedItem = _items[0];
			}

			return model;
		}
	}
}
