/*
 * A selection-widget entry wrapping any comparable value. Setting the value or format raises
 * ItemChanged only on an actual change. The title uses the format with the active language's
 * culture when the value supports formatting.
 */
namespace NordaVan.TCoreUI.TUI.TComponents.VerticalSelectionWidget
{
    using System;
    using System.Globalization;
    using NordaVan.TCoreContent.TUtilities.TLocalisation;

    public class GenericItem<T> : VerticalSelectionWidgetItem where T : IComparable
    {
        #region Fields

        private T _value;
        private string _format;

        #endregion

        #region Properties

        public T Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Equality is checked through the incoming value's Equals, so assigning an equal
                // value raises no event.
                if (value.Equals(_value))
                {
                    return;
                }
                _value = value;
                this.OnItemChanged();
            }
        }
        
        public string Format
        {
            get
            {
                return _format;
            }
            set
            {
                if (_format == value)
                {
                    return;
                }
                _format = value;
                this.OnItemChanged();
            }
        }


        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public override string Title
        {
            get
            {
                // All four conditions must hold before the format and language culture are used.
                // Otherwise the value's plain ToString is returned. For example, 1234.5 with "N1"
                // is written with the language culture's group and decimal separators.
                if ((_value is IFormattable) && _format != null && LocalisationManager.Instance != null && LocalisationManager.Instance.Language != null)
                {
                    IFormattable formatable = _value as IFormattable;
                    CultureInfo cultureInfo = LocalisationManager.Instance.Language.CultureInfo;

                    return formatable.ToString(_format, cultureInfo);
                }
                return _value.ToString();
            }
        }
        #endregion
    }
}
