/*
 * Shows a list of data items as instantiated UI rows and tracks one selected item by its ID. Each
 * data item is paired with its row in an ordered list, and that list also sets the rows' sibling
 * order. Changes to items, ordering or selection end in UpdateGUI, which highlights the selected
 * row and raises GUIUpdateRequested. The batch Set and Unset methods use private flags to hold
 * back per-item sorting, refreshes and selection events, then apply them once at the end. Next and
 * previous navigation follows the list order, either clamping at the ends or wrapping round.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCoreUI.TUI.TComponents.VerticalSelectionWidget
{
    public class VerticalSelectionWidget : MonoBehaviour
    {
        #region Events

        public event Action<VerticalSelectionWidget, VerticalSelectionWidgetItem> SelectionChanged;
        public event Action<VerticalSelectionWidget, int> ItemCountChanged;
        public event Action<VerticalSelectionWidget, int> GUIUpdateRequested;

        #endregion
        
        #region Fields

        [SerializeField]
        private RectTransform _itemContainer;        
        [SerializeField]
        private GameObject _itemPrefab;
        [SerializeField]
        private VerticalSelectionWidgetOrder _ordering;
        [SerializeField]
        private GetNextMode _getNextMode;

        /// <summary>
        /// Batch flags. The first stops SelectedID from refreshing and raising SelectionChanged.
        /// The second makes UpdateGUI do nothing. The force flag lets one assignment of an
        /// unchanged ID still run the setter's refresh and event.
        /// </summary>
        private bool _preventSelectedIDChangeInvoke;
        private bool _selectedIDForceSet;
        private bool _preventGUIUpdate;

        /// <summary>
        /// A list of pairs rather than a dictionary, because its order is the display order that
        /// Sort maintains and that index-based navigation reads.
        /// </summary>
        private List<KeyValuePair<VerticalSelectionWidgetItem, VerticalSelectionWidgetUIItem>> _itemMap = new List<KeyValuePair<VerticalSelectionWidgetItem, VerticalSelectionWidgetUIItem>>();

        #endregion

        #region Properties

        /// <summary>
        /// Int32.MaxValue stands for no selection: an empty widget starts with it, and removals
        /// fall back to it.
        /// </summary>
        private int _selectedID = Int32.MaxValue;
        public int SelectedID
        {
            get
            {
                return _selectedID;
            }
            set
            {
                // Equal values are ignored unless a forced set is pending; this one assignment
                // consumes the force flag.
                if (!_selectedIDForceSet && _selectedID == value)
                    return;

                _selectedIDForceSet = false;

                _selectedID = value;

                // The value is still stored while events are suppressed, so a batch can read the
                // latest selection afterwards.
                if (_preventSelectedIDChangeInvoke)
                    return;

                UpdateGUI(value);

                // GetItem returns null when the ID is not in the list, for example after a
                // fallback to Int32.MaxValue.
                SelectionChanged?.Invoke(this, GetItem(value));
            }
        }
        public int ItemCount
        {
            get
            {
                if (DotNetHelper.NullOrEmptyGeneric(_itemMap))
                    return 0;
                return _itemMap.Count;
            }
        }
        public VerticalSelectionWidgetOrder Ordering
        {
            get
            {
                return _ordering;
            }
            set
            {
                if (value == _ordering)
                    return;

                _ordering = value;
                Sort();

                UpdateGUI(_selectedID);
            }
        }

        #endregion
        
        #region Methods

        private void UpdateGUI(int selectedID)
        {
            if (_preventGUIUpdate)
                return;

            foreach (var x in _itemMap)
            {
                // Only the row whose ID matches is drawn active; when nothing matches, every row
                // is drawn inactive and listeners still get the event.
                if (x.Value && x.Key != null)
                    x.Value.Active = x.Key.ID == selectedID;
            }

            GUIUpdateRequested?.Invoke(this, selectedID);
        }

        public bool Set(VerticalSelectionWidgetItem item)
        {
            // IDs act as unique keys, so a second item with an ID already present is refused.
            if (item == null || GetItem(item.ID) != null)
                return false;

            var uiItem = CreateUIItem(item.Title);

            if (uiItem == null)
                return false;

            _itemMap.Add(new KeyValuePair<VerticalSelectionWidgetItem, VerticalSelectionWidgetUIItem>(item, uiItem));
            item.ItemChanged += HandleItemChanged;

            // Raised before sorting, so listeners see the new count while the rows may not yet be
            // in their final order.
            ItemCountChanged?.Invoke(this, ItemCount);

            Sort();

            // The first item added to an empty widget becomes selected automatically.
            if (_itemMap.Count == 1)
                SelectedID = item.ID;

            UpdateGUI(_selectedID);

            return true;
        }
        public void Set(ICollection<VerticalSelectionWidgetItem> items)
        {
            if (DotNetHelper.NullOrEmptyGeneric(items))
                return;

            // Sorting is turned off and refreshes are suppressed while adding, so the list is
            // sorted and redrawn once rather than once per item. A selection made for the first
            // item still raises SelectionChanged.
            var order = _ordering;
            _ordering = VerticalSelectionWidgetOrder.Unsorted;
            _preventGUIUpdate = true;

            foreach (var item in items)
                Set(item);

            _ordering = order;
            _preventGUIUpdate = false;

            Sort();

            UpdateGUI(_selectedID);
        }
        public bool Unset(VerticalSelectionWidgetItem item)
        {
            if (item == null)
                return false;

            var uiItem = GetUIItem(item);

            if (!uiItem)
                return false;

            // The replacement is picked before removal because GetNextItem works on indices in the
            // current list. With items A, B, C and C selected, Repeat mode gives index 3 % 3 = 0,
            // so A becomes selected. Clamp mode keeps the index at 2, which equals self, so it
            // steps back to B.
            bool resetSelectedID = SelectedID == item.ID;
            var nextItem = resetSelectedID ? GetNextItem(item.ID, _getNextMode, true) : null;

            uiItem.Clicked -= HandleUIItemClicked;
            Destroy(uiItem.gameObject);

            item.ItemChanged -= HandleItemChanged;

            // Entries with a null key are pruned along with the removed item.
            _itemMap.RemoveAll(x => x.Key == null || x.Key == item);

            if (resetSelectedID)
                SelectedID = nextItem != null ? nextItem.ID : Int32.MaxValue;

            ItemCountChanged?.Invoke(this, ItemCount);

            UpdateGUI(_selectedID);

            return true;
        }
        public void Unset(ICollection<VerticalSelectionWidgetItem> items)
        {
            if (DotNetHelper.NullOrEmptyGeneric(items))
                return;

            // Each Unset in the loop may move the selection while events are suppressed; the
            // starting ID is kept so the change can be announced once afterwards.
            int selectedID = SelectedID;
            _preventSelectedIDChangeInvoke = true;
            _preventGUIUpdate = true;

            foreach (var item in items)
                Unset(item);

            _preventGUIUpdate = false;
            _preventSelectedIDChangeInvoke = false;

            // If the selection ended on a different ID, a forced set of that same value runs the
            // setter's refresh and raises SelectionChanged once with the final item.
            if (selectedID != SelectedID)
            {
                _selectedIDForceSet = true;
                SelectedID = _selectedID;
            }

            UpdateGUI(_selectedID);
        }
        public void Clear()
        {
            // The keys are copied first because Unset removes entries from _itemMap while they are
            // being walked.
            Unset(_itemMap.Select(x => x.Key).ToArray());
        }

        private VerticalSelectionWidgetUIItem CreateUIItem(string title)
        {
            // The prefab is checked before instantiating, so nothing is created when it cannot
            // provide a row component.
            if (_itemPrefab == null || _itemPrefab.GetComponent<VerticalSelectionWidgetUIItem>() == null)
                return null;

            var go = Instantiate(_itemPrefab, _itemContainer);
            var uiItem = go.GetComponent<VerticalSelectionWidgetUIItem>();

            if (!uiItem)
            {
                Destroy(go);
                return null;
            }

            uiItem.Title = title;
            // New rows start unhighlighted; UpdateGUI decides which one becomes active.
            uiItem.Active = false;
            uiItem.Clicked += HandleUIItemClicked;

            return uiItem;
        }

        private void HandleItemChanged(VerticalSelectionWidgetItem item)
        {
            if (item == null)
                return;

            var uiItem = GetUIItem(item);

            if (!uiItem)
                return;

            uiItem.Title = item.Title;

            // Re-sorted after an item reports a change, since its place in the order may have
            // moved.
            Sort();
            UpdateGUI(_selectedID);
        }
        private void HandleUIItemClicked(VerticalSelectionWidgetUIItem uiItem)
        {
            var item = GetItem(uiItem);
            SelectedID = uiItem != null ? item.ID : Int32.MaxValue;
        }

        private void Sort()
        {
            // Unsorted keeps insertion order and leaves the rows where they are.
            if (_ordering == VerticalSelectionWidgetOrder.Unsorted)
                return;

            if (DotNetHelper.NullOrEmptyGeneric(_itemMap))
                return;

            // Order comes from the item type's CompareTo; Descending is the ascending result
            // reversed.
            _itemMap.Sort((x, y) => x.Key.CompareTo(y.Key));

            if (_ordering == VerticalSelectionWidgetOrder.Descending)
                _itemMap.Reverse();

            // Moving each row to the end in list order makes the container's child order match the
            // list.
            foreach (var x in _itemMap)
            {
                if (x.Value)
                    x.Value.transform.SetAsLastSibling();
            }
        }

        private KeyValuePair<VerticalSelectionWidgetItem, VerticalSelectionWidgetUIItem> GetMapping(int id)
        {
            // No match yields a default pair whose key and value are both null, which callers
            // treat as not found.
            return _itemMap.FirstOrDefault(x => x.Key != null && x.Key.ID == id);
        }
        private VerticalSelectionWidgetUIItem GetUIItem(int id)
        {
            return GetMapping(id).Value;
        }
        private VerticalSelectionWidgetUIItem GetUIItem(VerticalSelectionWidgetItem item)
        {
            return _itemMap.FirstOrDefault(x => x.Key == item).Value;
        }

        public VerticalSelectionWidgetItem GetItem(int id)
        {
            return GetMapping(id).Key;
        }
        public IEnumerable<VerticalSelectionWidgetItem> GetItems()
        {
            return _itemMap.Select(x => x.Key);
        }
        private VerticalSelectionWidgetItem GetItem(VerticalSelectionWidgetUIItem uiItem)
        {
            return _itemMap.FirstOrDefault(x => x.Value == uiItem).Key;
        }

        public int GetIndex(int id)
        {
            return _itemMap.FindIndex(x => x.Key != null && x.Key.ID == id);
        }
        /// <summary>
        /// Returns -1 for an index outside the list.
        /// </summary>
        public int GetID(int index)
        {
            if (index < 0 || index >= _itemMap.Count)
                return -1;
            return _itemMap[index].Key.ID;
        }

        /// <summary>
        /// With Clamp, the first item has no predecessor and stays put. With Repeat, index 0 of
        /// four items wraps to -1 + 4 = 3. excludeSelf turns a result equal to the starting index
        /// into a different index or -1, so a lone item yields nothing.
        /// </summary>
        private int GetPreviousIndex(int id, GetNextMode mode, bool excludeSelf)
        {
            int index = GetIndex(id);

            if (index < 0)
                return -1;

            int newIndex = index - 1;

            switch (mode)
            {
                case GetNextMode.Clamp:
                    newIndex = Mathf.Max(0, newIndex);

                    if (excludeSelf && newIndex == index)
                        newIndex = _itemMap.Count > 1 ? 1 : -1;

                    break;
                case GetNextMode.Repeat:
                    if (newIndex < 0)
                        newIndex += _itemMap.Count;

                    if (excludeSelf && newIndex == index)
                        newIndex = -1;

                    break;
            }

            return newIndex;
        }
        /// <summary>
        /// With Clamp, the last item stays put, or steps back one when excludeSelf is set. With
        /// Repeat, index 3 of four items wraps to 4 % 4 = 0. A single item with excludeSelf yields
        /// -1 in both modes.
        /// </summary>
        private int GetNextIndex(int id, GetNextMode mode, bool excludeSelf)
        {
            int index = GetIndex(id);

            if (index < 0)
                return -1;

            int newIndex = index + 1;

            switch (mode)
            {
                case GetNextMode.Clamp:
                    newIndex = Mathf.Min(_itemMap.Count - 1, newIndex);

                    if (excludeSelf && newIndex == index)
                        newIndex = _itemMap.Count > 1 ? newIndex - 1 : -1;

                    break;
                case GetNextMode.Repeat:
                    if (newIndex >= _itemMap.Count)
                        newIndex %= _itemMap.Count;

                    if (excludeSelf && newIndex == index)
                        newIndex = -1;

                    break;
            }

            return newIndex;
        }

        private VerticalSelectionWidgetItem GetPreviousItem(int id, GetNextMode mode, bool excludeSelf)
        {
            int index = GetPreviousIndex(id, mode, excludeSelf);

            if (index < 0)
                return null;

            return _itemMap[index].Key;
        }
        private VerticalSelectionWidgetItem GetNextItem(int id, GetNextMode mode, bool excludeSelf)
        {
            int index = GetNextIndex(id, mode, excludeSelf);

            if (index < 0)
                return null;

            return _itemMap[index].Key;
        }

        /// <summary>
        /// Uses excludeSelf false, so at a Clamp end the same ID is assigned again and the setter
        /// ignores it.
        /// </summary>
        public void SetNextItem()
        {
            var nextItem = GetNextItem(SelectedID, _getNextMode, false);

            if (nextItem != null)
                SelectedID = nextItem.ID;
        }
        public void SetPreviousItem()
        {
            var previousItem = GetPreviousItem(SelectedID, _getNextMode, false);

            if (previousItem != null)
                SelectedID = previousItem.ID;
        }

        #endregion
    }
}
