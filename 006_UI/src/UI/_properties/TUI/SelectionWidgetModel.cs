/*
 * Bindable model for a selection widget: an item list plus the selected item, with change
 * notifications raised under the two name constants. The selection is stored separately from the
 * list, so removing or replacing items does not change SelectedItem. Duplicate checks use
 * List.Contains, which for SelectionWidgetItem compares references because the class does not
 * override Equals. SetWidgetItems replaces the contents of the same List instance.
 */
using System;
using System.Collections.Generic;
using NordaVan.TCore.TModel;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.TCoreUI.TUI
{
	[Serializable]
	public class SelectionWidgetItemArgumentEvent : UnityEvent<SelectionWidgetItem>
	{
	}

	[Serializable]
	public class SelectionWidgetItem
	{
		[SerializeField]
		private string _id;

		[SerializeField]
		private string _titleID;

		public string ID
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		public string Title
		{
			get
			{
				return _titleID;
			}
			set
			{
				_titleID = value;
			}
		}
	}

	public class SelectionWidgetModel : BindableModel
	{
		private SelectionWidgetItem _selectedItem = null;

		private List<SelectionWidgetItem> _selectionWidgetItems = new List<SelectionWidgetItem>();

		public const string SelectedItemProperty = "SelectedItem";

		public SelectionWidgetItem SelectedItem
		{
			get
			{
				return _selectedItem;
			}
			set
			{
				SetProperty(ref _selectedItem, value, SelectedItemProperty);
			}
		}

		/// <summary>
		/// The constant's text differs from the property name ItemList, so listeners must match on
		/// this constant.
		/// </summary>
		public const string WidgetItemListProperty = "SelectedItemList";

		public List<SelectionWidgetItem> ItemList
		{
			get
			{
				return _selectionWidgetItems;
			}
			private set
			{
				SetProperty(ref _selectionWidgetItems, value, WidgetItemListProperty);
			}
		}

		public void AddWidgetItem(SelectionWidgetItem item)
		{
			// Null and an item already in the list are both ignored without notification.
			if (item == null || ItemList.Contains(item))
			{
				return;
			}

			ItemList.Add(item);
			RaisePropertyChanged(WidgetItemListProperty);
		}

		/// <summary>
		/// Nulls in the input are not filtered here, but duplicates are, including repeats within
		/// the input. Example: list [A], input [A, B, B] gives [A, B] and one notification, because
		/// the count grew from 1 to 2.
		/// </summary>
		public void AddWidgetItems(ICollection<SelectionWidgetItem> items)
		{
			if (items.NullOrEmptyGeneric())
			{
				return;
			}

			int count = ItemList.Count;

			foreach (SelectionWidgetItem item in items)
			{
				if (!ItemList.Contains(item))
				{
					ItemList.Add(item);
				}
			}

			if (ItemList.Count != count)
			{
				RaisePropertyChanged(WidgetItemListProperty);
			}
		}

		/// <summary>
		/// An input rejected by the NullOrEmptyGeneric check leaves the list unchanged, so this
		/// cannot clear it. Unlike the Add methods, duplicates are not filtered.
		/// </summary>
		public void SetWidgetItems(ICollection<SelectionWidgetItem> items)
		{
			if (items.NullOrEmptyGeneric())
			{
				return;
			}

			ItemList.Clear();
			ItemList.AddRange(items);
			RaisePropertyChanged(WidgetItemListProperty);
		}

		/// <summary>
		/// Removes only the first occurrence and notifies only when something was actually removed.
		/// </summary>
		public void RemoveWidgetItem(SelectionWidgetItem item)
		{
			if (ItemList.Remove(item))
			{
				RaisePropertyChanged(WidgetItemListProperty);
			}
		}
	}
}
