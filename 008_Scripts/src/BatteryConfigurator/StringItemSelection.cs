namespace NordaVan.Albevex.TBatteryConfigurator
{
    using NordaVan.TCoreUI.TUI.TComponents.VerticalSelectionWidget;

    /// <summary>
    /// Vertical selection widget item selection of string values
    /// </summary>
    public class StringItemSelection : GenericItemSelection<string>
    {
    }
}
