/*
 * Works out the battery system's width, height, capacity, performance and pack count from a
 * BatteryConfiguratorModel and passes them to a BatteryOutputValuesControl. Register subscribes to
 * the model and to language changes, loads the performance table for the current language (or "en"
 * when there is no localisation manager), and then calculates once. A language change replaces the
 * table and recalculates. A change to any listed model property also recalculates.
 * _performanceValues is the only state shared between the language handlers and Calculate.
 */
namespace NordaVan.Albevex.TBatteryConfigurator
{
    using System;
    using NordaVan.TCore.TModel;
    using NordaVan.TCoreContent.TUtilities.TLocalisation;
    using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
    using NordaVan.TCoreUI.TUI.TComponents.UI;
    using UnityEngine;

    public class BatteryConfiguratorCalculation : GenericView<BatteryConfiguratorModel, BatteryConfiguratorModelComponent>
    {
        #region Fields

        private const string VariableDataFilePath = "data\\batteryconfigurator\\data_{0}.json";
        [SerializeField] private BatteryOutputValuesControl _batteryOutputValuesControl = default(BatteryOutputValuesControl);
        [SerializeField] private ChapterBatteryConfigurator _chapterBatteryConfigurator;
        /// <summary>
        /// Performance per stacked row count for the active language, indexed by rows - 1. It is
        /// null when no matching entry exists, and Calculate then reports a performance of 0.
        /// </summary>
        private int[] _performanceValues;

        #endregion

        #region Methods
        #region Overrides

        protected override void Register(BatteryConfiguratorModel model)
        {
            base.Register(model);

            model.PropertyChanged += HandlePropertyChanged;

            if(LocalisationManager.Instance != null)
            {
                LocalisationManager.Instance.LanguageChanged += HandleLanguageChanged;
                this.HandleLanguageChanged(LocalisationManager.Instance.Language);
            }
            else
            {
                this.HandleLanguageChanged("en");
            }
            
            // Calculate is called directly so that values appear even when the language lookup
            // returns early without calculating.
            Calculate(model);
        }

        protected override void Unregister(BatteryConfiguratorModel model)
        {
            if (model != null)
            {
                model.PropertyChanged -= HandlePropertyChanged;
            }

            if (LocalisationManager.Instance != null)
            {
                LocalisationManager.Instance.LanguageChanged -= HandleLanguageChanged;
            }
        }

        #endregion

        #region Language Handling

        /// <summary>
        /// Occurs when [language changed].
        /// </summary>
        /// <param name="obj">The object.</param>
        private void HandleLanguageChanged(LocalisationLanguage obj)
        {
            if (obj == null)
            {
                return;
            }

            // IDs are lowercased and then matched with exact string equality, so LanguageIDs
            // entries must also be lowercase to match.
            HandleLanguageChanged(obj.ID.ToLowerInvariant());
        }

        private void HandleLanguageChanged(string languageID)
        {
            // The table is reset first, so a failed lookup leaves no stale table from the previous
            // language.
            _performanceValues = null;

            if(_chapterBatteryConfigurator == null || _chapterBatteryConfigurator.Resource == null || _chapterBatteryConfigurator.Resource.PerformanceVariable == null)
            {
                return;
            }

            // Takes the first entry whose LanguageIDs contains this exact ID.
            ROBatteryConfigurator.VariablePerformance value = Array.Find(_chapterBatteryConfigurator.Resource.PerformanceVariable, x => x != null && x.LanguageIDs !=  null && Array.Exists(x.LanguageIDs, y => y == languageID));

            if(value == null)
            {
                // Falls back to the first entry listed for the wildcard "*".
                value = Array.Find(_chapterBatteryConfigurator.Resource.PerformanceVariable, x => x != null && x.LanguageIDs != null && Array.Exists(x.LanguageIDs, y => y == "*"));
            }

            if(value == null)
            {
                return;
            }

            _performanceValues = value.Values;

            Calculate(Model);
        }
        #endregion


        #region EventHandler

        private void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only these model fields trigger a recalculation. If the sender is not a
            // BatteryConfiguratorModel, the cast yields null and Calculate returns without doing
            // anything.
            switch (e.PropertyName)
            {
                case "_batterySystemRows":
                case "_batterySystemColumns":
                case "_insolation":
                case "_solarSystemPower":
                case "_consumptionPerYear":
                case "_topology":
                    {
                        this.Calculate(sender as BatteryConfiguratorModel);
                    }
                    break;
            }
        }

        #endregion


        /// <summary>
        /// Calculates the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        private void Calculate(BatteryConfiguratorModel model)
        {
            if(model == null || _batteryOutputValuesControl == null)
            {
                return;
            }

            int rows = model.BatterySystemRows;
            int columns = model.BatterySystemColumns;
            int numberBatteryPacks = rows * columns;
            // AC-3 reports zero capacity. Otherwise capacity is packs × CapacityPerPack, for
            // example 3 rows × 2 columns × 5 = 30.
            int capacity = model.Topology == "AC-3" ? 0 : numberBatteryPacks * model.CapacityPerPack;
            int perfomance = 0;

            // Performance is computed only for AC-1. It is the table value for the row count,
            // times the number of columns. For example, with 2 rows, a table of {a, b, c} and 3
            // columns the result is b × 3. A row count outside the table gives 0.
            if(_performanceValues != null && model.Topology == "AC-1")
            {
                int index = model.BatterySystemRows - 1;
                perfomance = index >= 0 && index < _performanceValues.Length ? _performanceValues[index] : 0;
                perfomance *= model.BatterySystemColumns;
            }

            // Height is ground distance + base + one pack height per row + one gap between each
            // pair of rows. For example, 50 + 100 + 3×200 + 2×10 = 770.
            int height = model.BatteryGroundDistance + model.BatteryBaseHeight + (rows * model.BatteryPackHeight) + ((rows - 1) * model.BatteryGapHeight);
            // Width works the same way without ground or base: columns × width + (columns - 1)
            // gaps.
            int width = (columns * model.BatteryWidth) + ((columns - 1) * model.BatteryGapWidth);

            _batteryOutputValuesControl.SetBatterySystemWidth(width);
            _batteryOutputValuesControl.SetBatterySystemHeight(height);
            _batteryOutputValuesControl.SetBatterySystemCapacity(capacity);
            _batteryOutputValuesControl.SetBatterySystemPerformance(perfomance);
            // Passes the pack count (rows × columns) as the autarky input.
            _batteryOutputValuesControl.SetBatterySystemAutarky(numberBatteryPacks);
        }

        #endregion
    }
}
