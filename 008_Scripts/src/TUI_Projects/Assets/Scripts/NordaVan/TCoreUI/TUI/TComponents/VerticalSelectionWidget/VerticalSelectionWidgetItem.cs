/*
 * Base class for selection-widget entries. Subclasses supply the Title and call OnItemChanged when
 * it changes. The ID comes from GetHashCode, and entries sort by Title.
 */
namespace NordaVan.TCoreUI.TUI.TComponents.VerticalSelectionWidget
{
    using System;

    public abstract class VerticalSelectionWidgetItem : IComparable<VerticalSelectionWidgetItem>
    {
        #region Events

        /// <summary>
        /// Occurs when [item changed].
        /// </summary>
        public event Action<VerticalSelectionWidgetItem> ItemChanged;

        #endregion

        #region Properties

        public abstract string Title { get; }

        public virtual int ID
        {
            // Uses GetHashCode, which is reference-based unless a subclass overrides it. Two
            // entries with equal values can therefore have different IDs. The empty private setter
            // means the ID cannot be stored.
            get { return this.GetHashCode(); }
            private set { }
        }

        #endregion

        #region Methods
        #region Implementation of IComparable

        public virtual int CompareTo(VerticalSelectionWidgetItem other)
        {
            // A null Title on this entry is treated as empty. The comparison is the
            // culture-sensitive string.CompareTo, which ranks any string after a null other Title.
            return (this.Title ?? string.Empty).CompareTo(other.Title);
        }

        /// <summary>
        /// Called when [item changed].
        /// </summary>
        protected void OnItemChanged()
        {
            if (this.ItemChanged != null)
            {
                this.ItemChanged.Invoke(this);
            }
        }
        #endregion

        #region Overrides of Object

        public override string ToString()
        {
            return base.ToString() + " ID: " + this.ID.ToString() + " Title: " + this.Title;
        }
        #endregion

        #endregion

    }
}
