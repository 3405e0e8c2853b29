namespace NordaVan.TCoreUI.TUI.TComponents.VerticalSelectionWidget
{
    /// <summary>
    /// How the next or previous item is found at the ends of the list
    /// </summary>
    public enum GetNextMode
    {
        /// <summary>Stay at the first / last item</summary>
        Clamp = 0,
        /// <summary>Wrap around to the other end</summary>
        Repeat = 1
    }
}
