namespace NordaVan.Albevex.TBatteryConfigurator
{
    using NordaVan.TCoreUI.TUI.TComponents.VerticalSelectionWidget;

    /// <summary>
    /// Vertical selection widget item selection of int values
    /// </summary>
    public class IntItemSelection : GenericItemSelection<int>
    {
    }
}
