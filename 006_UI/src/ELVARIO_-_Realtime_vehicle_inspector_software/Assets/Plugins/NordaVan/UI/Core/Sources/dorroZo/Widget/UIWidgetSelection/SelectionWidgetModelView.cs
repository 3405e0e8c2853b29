/*
 * Builds one UI item per entry of a selection model and keeps a map from model items to their UI
 * items. It keeps highlighting, sibling order and the built list in step with the model. Register
 * subscribes to model and language changes, builds the items, highlights the selected one and
 * sorts by the current language. Clicks go back to the model through the control object, and
 * highlighting changes only when the model reports a new SelectedItem. Each sort raises
 * SortingChanged with the new order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NordaVan.TCore.TModel;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using UnityEngine;

namespace NordaVan.TCoreUI.TUI
{
	public class SelectionWidgetModelView : GenericViewDirectReference<SelectionWidgetModel, SelectionWidgetModelComponent>
	{
		public enum SortingOrder
		{
			Unsorted,
			Ascending,
			Descending,
		}

		[SerializeField]
		private GameObject _prefabWidgetItem;
		[SerializeField]
		private Transform _itemContainer;

		[SerializeField]
		private SortingOrder _sorting;
		[SerializeField]
		private SelectionWidgetModelControl _widgetControl;

		/// <summary>
		/// Keyed by model item and also searched by value to map a clicked UI item back to its
		/// model item.
		/// </summary>
		private Dictionary<SelectionWidgetItem, UISelectionWidgetItem> _itemMap = new Dictionary<SelectionWidgetItem, UISelectionWidgetItem>();
		private LocalisationLanguage _language;
		private SelectionWidgetItemArgumentEvent _activeChanged = new SelectionWidgetItemArgumentEvent();

		public event Action<SelectionWidgetItem[]> SortingChanged;
		public SelectionWidgetItemArgumentEvent ActiveChanged
		{
			get { return _activeChanged; }
		}
		/// <summary>
		/// Caches the manager's language on first read; HandleLanguageChanged replaces it later.
		/// </summary>
		private LocalisationLanguage Language
		{
			get
			{
				if (_language == null && LocalisationManager.Instance != null)
				{
					_language = LocalisationManager.Instance.Language;
				}
				return _language;
			}
			set { _language = value; }
		}

		protected override void Register(SelectionWidgetModel model)
		{
			if (model == null)
			{
				return;
			}
			model.PropertyChanged += HandlePropertyChanged;
			if (LocalisationManager.Instance != null)
			{
				LocalisationManager.Instance.LanguageChanged += HandleLanguageChanged;
			}
			BuildUI(model.ItemList, model.SelectedItem);
			SetItemActive(model.SelectedItem);
			if (LocalisationManager.Instance != null)
			{
				HandleLanguageChanged(LocalisationManager.Instance.Language);
			}
		}
		protected override void Unregister(SelectionWidgetModel model)
		{
			if (model != null)
			{
				model.PropertyChanged -= HandlePropertyChanged;
			}
			if (LocalisationManager.InstanceQuery != null)
			{
				LocalisationManager.Instance.LanguageChanged -= HandleLanguageChanged;
			}
		}

		private void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			SelectionWidgetModel model = sender as SelectionWidgetModel;
			if (model == null)
			{
				return;
			}
			switch (e.PropertyName)
			{
				// Refreshes highlighting and forwards the new selection to ActiveChanged
				// listeners.
				case "SelectedItem":
					{
						SetItemActive(model.SelectedItem);
						if (_activeChanged != null)
						{
							_activeChanged.Invoke(model.SelectedItem);
						}
						break;
					}
				// Rebuilds all items; any other property name is ignored.
				case "SelectedItemList":
					{
						BuildUI(model.ItemList, model.SelectedItem);
						break;
					}
			}
		}
		private void HandleLanguageChanged(LocalisationLanguage obj)
		{
			// Translated titles can change alphabetical order, so the items are sorted again.
			Language = obj;
			Sort();
		}
		private void BuildUI(ICollection<SelectionWidgetItem> widgetItems, SelectionWidgetItem activeItem)
		{
			// Without a usable prefab or container, the existing items are left in place.
			if (_prefabWidgetItem == null || _itemContainer == null || _prefabWidgetItem.GetComponent<UISelectionWidgetItem>() == null)
			{
				return;
			}
			if (_itemMap != null)
			{
				// Old instances are destroyed before new ones are created.
				foreach (var item in _itemMap.Values)
				{
					UnityEngine.Object.Destroy(item.gameObject);
				}
				_itemMap.Clear();
			}
			foreach (var item in widgetItems)
			{
				UISelectionWidgetItem uiItem = UnityEngine.Object.Instantiate(_prefabWidgetItem, _itemContainer).GetComponent<UISelectionWidgetItem>();
				uiItem.TitleID = item.Title;
				uiItem.Active = item == activeItem;
				uiItem.Clicked += HandleUIWidgetClicked;
				// Dictionary.Add throws if widgetItems holds the same item twice.
				_itemMap.Add(item, uiItem);
			}
			Sort();
			SetItemActive(activeItem);
		}

		private void HandleUIWidgetClicked(UISelectionWidgetItem item)
		{
			if (item == null || _widgetControl == null || _itemMap.NullOrEmptyGeneric())
			{
				return;
			}
			// Finds the model item by scanning the map's values.
			foreach (SelectionWidgetItem key in _itemMap.Keys)
			{
				if (_itemMap[key] == item)
				{
					_widgetControl.SetActiveItem(key);
				}
			}
		}
		private void Sort()
		{
			// Unsorted keeps creation order and raises no SortingChanged.
			if (_sorting == SortingOrder.Unsorted || _itemMap.NullOrEmptyGeneric())
			{
				return;
			}
			List<SelectionWidgetItem> itemTitles = new List<SelectionWidgetItem>();
			itemTitles.AddRange(_itemMap.Keys);
			itemTitles.Sort((x, y) => SortByLanguageIDs(x.Title, y.Title));
			if (_sorting == SortingOrder.Descending)
			{
				itemTitles.Reverse();
			}
			// Moving each item to the end in sorted order leaves the siblings in that order. For
			// titles translated as B, A, C, the ascending pass moves A, then B, then C to the end,
			// giving A, B, C.
			foreach (SelectionWidgetItem itemTitle in itemTitles)
			{
				_itemMap[itemTitle].transform.SetAsLastSibling();
			}
			if (SortingChanged != null)
			{
				SortingChanged.Invoke(itemTitles.ToArray());
			}
		}
		private int SortByLanguageIDs(string id1, string id2)
		{
			// Compares the translated strings rather than the IDs, using string.CompareTo.
			string x = Language.GetText(id1);
			string y = Language.GetText(id2);
			return x.CompareTo(y);
		}

		private void SetItemActive(SelectionWidgetItem activeItem)
		{
			// A null selection leaves every highlight as it was.
			if (activeItem == null || _itemMap.NullOrEmptyGeneric())
			{
				return;
			}
			foreach (SelectionWidgetItem item in _itemMap.Keys)
			{
				_itemMap[item].Active = activeItem == item;
			}
		}
	}
}
