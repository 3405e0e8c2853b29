/*
 * Generic counterpart of FloatItemSelection. It builds GenericItem entries from _values using a
 * shared format string, fills a VerticalSelectionWidget, and raises the C# ValueChanged event on
 * each selection unless PreventValueChanged is set. It does not subscribe to language changes:
 * titles read the language culture when they are produced. Initialize clears the widget before
 * checking the values, so an empty array leaves the widget empty.
 */
namespace NordaVan.TCoreUI.TUI.TComponents.VerticalSelectionWidget
{
    using System;
    using System.Linq;
    using NordaVan.TCore.TUtilities;
    using NordaVan.TCore.TUtilities.TStatic;
    using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
    using UnityEngine;
    using UnityEngine.Events;

    public class GenericItemSelection<T> : MonoBehaviour where T : IComparable
    {
        #region Fields

        [SerializeField] private VerticalSelectionWidget _verticalSelectionWidget = null;
        [SerializeField] private bool _initalizeOnStart = false;
        [SerializeField] private string _format = null;
        /// <summary>
        /// Values and Format are copied into items only at Initialize, so changing either one
        /// afterwards needs another Initialize.
        /// </summary>
        [SerializeField] private T[] _values = null;

        #endregion

        #region Events

        public event Action<T> ValueChanged = null;

        #endregion

        #region Properties

        public T[] Values
        {
            get { return _values; }
            set { _values = value; }
        }

        public string Format
        {
            get { return _format; }
            set { _format = value; }
        }

        /// <summary>
        /// Defaults to default(T). Because SetDefaultValue is true by default, an unset
        /// DefaultValue with T as int selects the entry 0 if one is listed.
        /// </summary>
        public T DefaultValue { get; set; }

        public bool SetDefaultValue { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether [prevent value changed].
        /// This is used in some cases to skip triggering the value changed event.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [prevent value changed]; otherwise, <c>false</c>.
        /// </value>
        public bool PreventValueChanged { get; set; } = false;

        #endregion
        #region Methods
        #region Overrides of MonoBehaviour

        private void Start()
        {
            if (_initalizeOnStart)
            {
                this.Initialize();
            }
        }

        #endregion

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            if (!_verticalSelectionWidget)
            {
                this.ComponentDestroyDeleteEmptyGameObject(true);
                Debug.LogWarning("[GenericItemSelection.Initialize] VerticalSelectionWidget not set");
                return;
            }

            // Clearing happens before the empty check, unlike FloatItemSelection.
            this.Clear();

            if (_values.NullOrEmptyGeneric())
            {
                return;
            }

            GenericItem<T>[] valueItems = new GenericItem<T>[_values.Length];

            for(int i = 0; i < _values.Length; i++)
            {
                valueItems[i] = new GenericItem<T>() { Value = _values[i], Format = this.Format };
            }

            _verticalSelectionWidget.SelectionChanged -= HandleValueChanged;
            _verticalSelectionWidget.SelectionChanged += HandleValueChanged;

            _verticalSelectionWidget.Set(valueItems);

            if (this.SetDefaultValue)
            {
                // Matches with Equals on each item value against DefaultValue.
                GenericItem<T> defaultItem = Array.Find(valueItems, x => x.Value.Equals(this.DefaultValue));
                if (defaultItem != null)
                {
                    _verticalSelectionWidget.SelectedID = defaultItem.ID;
                }
            }
        }

        /// <summary>
        /// Occurs when [destroy].
        /// </summary>
        private void OnDestroy()
        {
            if (!_verticalSelectionWidget)
            {
                return;
            }

            _verticalSelectionWidget.SelectionChanged -= HandleValueChanged;
            _verticalSelectionWidget.Clear();
        }

        /// <summary>
        /// Handles the value changed.
        /// </summary>
        /// <param name="widget">The widget.</param>
        /// <param name="item">The item.</param>
        private void HandleValueChanged(VerticalSelectionWidget widget, VerticalSelectionWidgetItem item)
        {
            GenericItem<T> valueItem = item as GenericItem<T>;

            if (valueItem == null)
            {
                return;
            }

            this.OnValueChanged(valueItem.Value);
        }

        /// <summary>
        /// Protected so derived selections can raise the event themselves. The PreventValueChanged
        /// check applies on this path too.
        /// </summary>
        protected void OnValueChanged(T value)
        {
            // While PreventValueChanged is true, selections still reach HandleValueChanged, but
            // listeners are not notified.
            if (!PreventValueChanged && this.ValueChanged != null)
            {
                ValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            if (_verticalSelectionWidget != null)
            {
                _verticalSelectionWidget.Clear();
            }
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValue(T value)
        {
            if (_verticalSelectionWidget == null)
            {
                return;
            }

            // Matches with CompareTo == 0 rather than Equals, so any value that orders as equal
            // selects that entry. If nothing matches, the selection is left unchanged.
            VerticalSelectionWidgetItem valueItem = _verticalSelectionWidget.GetItems().Where(x => (x is GenericItem<T> && ((GenericItem<T>)x).Value.CompareTo(value) == 0)).FirstOrDefault();

            if (valueItem != null)
            {
                _verticalSelectionWidget.SelectedID = valueItem.ID;
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns></returns>
        public T GetValue()
        {
            if (_verticalSelectionWidget == null)
            {
                return default(T);
            }

            // Returns default(T) when there is no widget, no selected item, or an item of another
            // type. Callers cannot tell these cases apart from a selected default value.
            VerticalSelectionWidgetItem item = _verticalSelectionWidget.GetItem(_verticalSelectionWidget.SelectedID);

            if (item == null)
            {
                return default(T);
            }

            GenericItem<T> valueItem = item as GenericItem<T>;

            if (valueItem == null)
            {
                return default(T);
            }

            return valueItem.Value;
        }
        #endregion
    }
}
