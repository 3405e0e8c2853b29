/*
 * Chooses which localised note a UILocalisedText shows for the current battery configuration. AC-3
 * topology gets its own note, more than ten packs get the no-autarky note, and everything else
 * gets the default note. Register subscribes to the model and sets the text once. After that, only
 * row, column and topology changes re-evaluate it.
 */
namespace NordaVan.Albevex.TBatteryConfigurator
{
    using System.ComponentModel;
    using NordaVan.TCore.TModel;
    using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
    using UnityEngine;

    public class BatteryConfiguratorHintText : GenericView<BatteryConfiguratorModel, BatteryConfiguratorModelComponent>
    {
        #region Fields

        [SerializeField] private string _idDefault = "C_BATTERYCONFIG_NOTE";
        [SerializeField] private string _idAC3 = "C_BATTERYCONFIG_NOTE_AC3";
        [SerializeField] private string _idNoAutarky = "C_BATTERYCONFIG_NOTE_NOAUTARKY";
        [SerializeField] private UILocalisedText _uiLocalisedText = default(UILocalisedText);

        #endregion

        #region Methods

        #region Overrides

        protected override void Register(BatteryConfiguratorModel model)
        {
            base.Register(model);

            model.PropertyChanged += HandlePropertyChanged;

            this.UpdateHintText(model);
        }

        protected override void Unregister(BatteryConfiguratorModel model)
        {
            if (model != null)
            {
                model.PropertyChanged -= HandlePropertyChanged;
            }
        }

        #endregion

        #region EventHandler

        private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "_batterySystemRows":
                case "_batterySystemColumns":
                case "_topology":
                    {
                        UpdateHintText(sender as BatteryConfiguratorModel);
                    }
                    break;
            }
        }

        private void UpdateHintText(BatteryConfiguratorModel model)
        {
            if (model == null || _uiLocalisedText == null)
            {
                return;
            }

            string id = _idDefault;

            // The topology check comes first, so AC-3 shows its note regardless of pack count.
            if (model.Topology == "AC-3")
            {
                id = _idAC3;
            }
            else if (model.BatterySystemRows * model.BatterySystemColumns > 10)
            {
                id = _idNoAutarky;
            }

            // The ID is assigned only when it actually differs from the current one.
            if (id != _uiLocalisedText.ID)
            {
                _uiLocalisedText.ID = id;
            }
        }

        #endregion

        #endregion
    }
}
