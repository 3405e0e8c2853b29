/*
 * Forwards item and selection commands to the bound model; each call does nothing while Model is
 * null.
 */
using NordaVan.TCore.TModel;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.TCoreUI.TUI
{
	public class SelectionWidgetModelControl : GenericControlDirectReference<SelectionWidgetModel, SelectionWidgetModelComponent>
	{
		/// <summary>
		/// A null or empty id, or one no item carries, selects null and clears the selection. When
		/// several items share an id, the first in the list wins.
		/// </summary>
		public void SetActiveItem(string id)
		{
			if (Model == null)
			{
				return;
			}

			SelectionWidgetItem item = string.IsNullOrEmpty(id) ? null : Model.ItemList.Find(x => x.ID == id);
			SetActiveItem(item);
		}

		public void SetActiveItem(SelectionWidgetItem item)
		{
			if (Model != null)
			{
				Model.SelectedItem = item;
			}
		}

		public void AddItem(SelectionWidgetItem item)
		{
			if (Model != null)
			{
				Model.AddWidgetItem(item);
			}
		}

		public void AddItems(SelectionWidgetItem[] items)
		{
			if (Model != null)
			{
				Model.AddWidgetItems(items);
			}
		}

		public void RemoveItem(SelectionWidgetItem item)
		{
			if (Model != null)
			{
				Model.RemoveWidgetItem(item);
			}
		}

		public void SetItemList(SelectionWidgetItem[] items)
		{
			if (Model != null)
			{
				Model.SetWidgetItems(items);
			}
		}
	}
}
