namespace NordaVan.TCoreUI.TUI.TComponents.VerticalSelectionWidget
{
    /// <summary>
    /// Order of the items in a vertical selection widget
    /// </summary>
    public enum VerticalSelectionWidgetOrder
    {
        Unsorted = 0,
        Ascending = 1,
        Descending = 2
    }
}
