/*
 * Fills a VerticalSelectionWidget with FloatItems built from a serialized float array and
 * republishes each selection as a float UnityEvent. Initialize runs on Start when
 * _initalizeOnStart is set, or when the owner calls it. It subscribes to language changes,
 * localises the unit text from _unitID, builds the items, replaces the widget's contents, and
 * selects DefaultValue if it is present. Language changes later re-localise the unit on the built
 * items. OnDestroy removes both subscriptions and clears the widget.
 */
namespace NordaVan.TCoreUI.TUI.TComponents.VerticalSelectionWidget
{
    using System;
    using System.Linq;
    using NordaVan.TCore.TUtilities;
    using NordaVan.TCore.TUtilities.TStatic;
    using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
    using NordaVan.TCoreContent.TUtilities.TLocalisation;
    using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
    using UnityEngine;

    public class FloatItemSelection : MonoBehaviour
    {
        #region Fields

        [SerializeField] private VerticalSelectionWidget _verticalSelectionWidget = null;
        [SerializeField] private bool _initalizeOnStart = false;
        [SerializeField] private byte _decimals = 0;
        [SerializeField] private float[] _values = null;
        [SerializeField] private string _unitID = default(string);
        [SerializeField] private FloatArgumentEvent _valueChanged = new FloatArgumentEvent();

        /// <summary>
        /// Keeps the built items so the Unit setter can update them. Before Initialize this is
        /// null, so setting Unit then has no effect.
        /// </summary>
        private FloatItem[] _valueItems = default(FloatItem[]);

        #endregion

        #region Properties

        public float[] Values
        {
            get { return _values; }
            // Only takes effect at the next Initialize, because items are built from a copy of
            // each value at that point.
            set { _values = value; }
        }
        /// <summary>
        /// When null, Initialize makes no explicit selection.
        /// </summary>
        public float? DefaultValue { get; set; }

        public byte Decimals
        {
            get { return _decimals; }
            set { _decimals = value; }
        }
        public FloatArgumentEvent ValueChanged
        {
            get { return _valueChanged; }
        }

        public string UnitID
        {
            get { return _unitID; }
            // Re-localises immediately when a localisation manager exists. Otherwise the new ID is
            // used at the next Initialize.
            set
            {
                _unitID = value;

                if(LocalisationManager.Instance != null)
                {
                    HandleLanguageChanged(LocalisationManager.Instance.Language);
                }
            }
        }

        public string Unit
        {
            set
            {
                if (_valueItems != null)
                {
                    foreach (FloatItem item in _valueItems)
                    {
                        item.Unit = value;
                    }
                }
            }
        }
        #endregion

        #region Overrides of MonoBehaviour

        private void Start()
        {
            if (_initalizeOnStart)
            {
                this.Initialize();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            // Without a widget, this component is removed through
            // ComponentDestroyDeleteEmptyGameObject and a warning is logged.
            if (!_verticalSelectionWidget)
            {
                this.ComponentDestroyDeleteEmptyGameObject(true);
                Debug.LogWarning("[FloatitemSelecter.Start] VerticalSelectionWidget not set");
                return;
            }

            // A null or empty array returns before any subscription, leaving the widget's current
            // contents untouched.
            if (_values.NullOrEmptyGeneric())
            {
                return;
            }

            string unitValue = null;
            if (LocalisationManager.Instance != null)
            {
                // Removing the handler before adding it keeps repeated Initialize calls from
                // subscribing more than once.
                LocalisationManager.InstanceQuery.LanguageChanged -= this.HandleLanguageChanged;
                LocalisationManager.InstanceQuery.LanguageChanged += this.HandleLanguageChanged;
                if (LocalisationManager.InstanceQuery.Language != null)
                {
                    // With no active language, unitValue stays null and titles show only the
                    // number.
                    unitValue = LocalisationManager.InstanceQuery.Language.GetText(_unitID);
                }
            }

            FloatItem[] valueItems = new FloatItem[_values.Length];

            for (int i = 0; i < _values.Length; i++)
            {
                valueItems[i] = new FloatItem() { Value = _values[i], Decimals = _decimals, Unit = unitValue };
            }
            _valueItems = valueItems;

            // Old items are cleared before the new set is added.
            _verticalSelectionWidget.Clear();

            _verticalSelectionWidget.SelectionChanged -= HandleValueChanged;
            _verticalSelectionWidget.SelectionChanged += HandleValueChanged;

            _verticalSelectionWidget.Set(valueItems);

            if (DefaultValue != null)
            {
                // Uses exact float equality, so DefaultValue must equal an array element exactly
                // (for example, 2.5 matches 2.5 but not 2.4999).
                FloatItem floatItem = Array.Find(valueItems, x => x.Value == DefaultValue.Value);
                if (floatItem != null)
                {
                    _verticalSelectionWidget.SelectedID = floatItem.ID;
                }
            }
        }

        private void HandleLanguageChanged(LocalisationLanguage language)
        {
            if(language == null)
            {
                return;
            }

            // Uses the UnitID property, so a UnitID set after Initialize is what gets localised
            // here.
            this.Unit = language.GetText(UnitID);
        }

        /// <summary>
        /// Occurs when [destroy].
        /// </summary>
        private void OnDestroy()
        {
            if (LocalisationManager.Instance != null)
            {
                LocalisationManager.InstanceQuery.LanguageChanged -= this.HandleLanguageChanged;
            }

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
            FloatItem valueItem = item as FloatItem;

            // Selections that are not FloatItems are ignored.
            if (valueItem == null)
            {
                return;
            }

            if (_valueChanged != null)
            {
                _valueChanged.Invoke(valueItem.Value);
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
        public void SetValue(float value)
        {
            if (_verticalSelectionWidget == null)
            {
                return;
            }

            // Exact float equality again. If nothing matches, the current selection is left
            // unchanged.
            VerticalSelectionWidgetItem valueItem = _verticalSelectionWidget.GetItems().Where(x => (x is FloatItem && ((FloatItem)x).Value == value)).FirstOrDefault();

            if (valueItem != null)
            {
                _verticalSelectionWidget.SelectedID = valueItem.ID;
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns></returns>
        public float GetValue()
        {
            if (_verticalSelectionWidget == null)
            {
                return 0;
            }

            // Returns 0 when there is no widget, no selected item, or the selected item is not a
            // FloatItem. Callers cannot tell these cases apart from a selected value of 0.
            VerticalSelectionWidgetItem item = _verticalSelectionWidget.GetItem(_verticalSelectionWidget.SelectedID);

            if (item == null)
            {
                return 0;
            }

            FloatItem valueItem = item as FloatItem;

            if (valueItem == null)
            {
                return 0;
            }

            return valueItem.Value;
        }
        #endregion
    }
}
