/*
 * A selection-widget entry holding a float, shown with a fixed number of decimals and an optional
 * unit. Changing the value, decimals or unit raises ItemChanged, and entries sort by numeric
 * value.
 */
namespace NordaVan.TCoreUI.TUI.TComponents.VerticalSelectionWidget
{
    using NordaVan.TCoreContent.TUtilities.TLocalisation;
    using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
    using UnityEngine;
    using NordaVan.TCore.TUtilities;
    using NordaVan.TCore.TUtilities.TStatic;

    public class FloatItem : VerticalSelectionWidgetItem
    {
        #region Fields
        /// <summary>
        /// Starting at float.MaxValue means the first assignment of any ordinary value counts as a
        /// change.
        /// </summary>
        private float _value = float.MaxValue;
        private byte _decimals = 0;
        private string _unit = null;

        #endregion

        #region Properties

        public float Value
        {
            get { return _value; }
            set
            {
                if (_value == value)
                {
                    return;
                }
                _value = value;
                this.OnItemChanged();
            }
        }

        public byte Decimals
        {
            get { return _decimals; }
            set
            {
                if (_decimals == value)
                {
                    return;
                }

                _decimals = value;
                this.OnItemChanged();
            }
        }

        /// <summary>
        /// Uses the current culture's fixed-point format. For example, 2.5 with 1 decimal and unit
        /// "kW" gives "2.5 kW", and a null unit drops the trailing space and unit.
        /// </summary>
        public override string Title { get { return $"{_value.ToString("F" + _decimals.ToString())}{(_unit != null ? " " + _unit : "")}"; } }

        public string Unit
        {
            set
            {
                // Raises ItemChanged even when the unit is unchanged.
                _unit = value;
                this.OnItemChanged();
            }
        }
        #endregion

        #region Overrides of VerticalSelectionWidgetItem

        public override int CompareTo(VerticalSelectionWidgetItem other)
        {
            FloatItem floatValueOther = other as FloatItem;

            if (floatValueOther == null)
            {
                // Any entry that is not a FloatItem sorts before this one.
                return 1;
            }

            return _value.CompareTo(floatValueOther.Value);
        }

        #endregion
    }
}
