/*
 * Base Unity component for views that follow panel-visibility changes on the shared One4AllModel.
 * On Start it finds the scene's One4AllModelComponent, and if both it and its Model exist,
 * Register subscribes the handlers picked by the subclass's HandlerTypeValue flags and calls each
 * once with the current value. Subclasses override the empty Handle methods to react, and
 * OnDestroy unsubscribes them through Unregister.
 */
using NordaVan.TCore.TDebug;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace NordaVan.CoreOne4All.GUI.Model
{
    public abstract class One4AllModelView : MonoBehaviour
    {
        /// <summary>
        /// Bit values let a subclass combine several handler kinds with |; for example Help |
        /// Legend is 6, and 6 &amp; Settings (1) is 0, so settings changes are not subscribed.
        /// </summary>
        [System.Flags]
        protected enum HandlerType { Settings = 1, Help = 2, Legend = 4, Infobox = 8, LeftSideMenu = 16 };

        One4AllModelComponent _modelComponent;

        // MARK: - Life Cycle

        void Start()
        {
            this._modelComponent = FindObjectOfType<One4AllModelComponent>();
            // If the component or its Model is missing, the check logs an error and Start returns
            // without registering, so no handler will run.
            if (!DebugHelper.AssertNonNull(this._modelComponent, "[One4AllModelView.Start] One4AllModelComponent not found", this, LogType.Error))
            {
                return;
            }
            if (!DebugHelper.AssertNonNull(this._modelComponent.Model, "[One4AllModelView.Start] Model not set", this, LogType.Error))
            {
                return;
            }
            this.Register(this._modelComponent.Model);
        }

        void OnDestroy()
        {
            // Model is read through the property, which yields null once the component is gone,
            // and Unregister then does nothing.
            this.Unregister(this.Model);
        }

        // MARK: - Model

        protected One4AllModel Model => this._modelComponent != null ? this._modelComponent.Model : null;

        // MARK: - Register Model

        protected abstract HandlerType HandlerTypeValue { get; }

        protected virtual void Register(One4AllModel model)
        {
            if (model == null) return;
            if (HasHandlerType(this.HandlerTypeValue, HandlerType.Settings))
            {
                model.SettingsActiveChanged += HandleSettingsActiveChanged;
                // Called once right away with the current state so the view matches the model
                // before any change event fires.
                HandleSettingsActiveChanged(model, model.SettingsActive);
            }
            if (HasHandlerType(this.HandlerTypeValue, HandlerType.Help))
            {
                model.HelpActiveChanged += HandleHelpActiveChanged;
                HandleHelpActiveChanged(model, model.HelpActive);
            }
            if (HasHandlerType(this.HandlerTypeValue, HandlerType.Legend))
            {
                model.LegendActiveChanged += HandleLegendActiveChanged;
                HandleLegendActiveChanged(model, model.LegendActive);
            }
            if (HasHandlerType(this.HandlerTypeValue, HandlerType.Infobox))
            {
                model.InfoboxActiveChanged += HandleInfoboxActiveChanged;
                HandleInfoboxActiveChanged(model, model.InfoboxActive);
            }
            if (HasHandlerType(this.HandlerTypeValue, HandlerType.LeftSideMenu))
            {
                model.LeftMenuActiveChanged += HandleLeftSideMenuChanged;
                HandleLeftSideMenuChanged(model, model.LeftMenuActive);
            }
        }

        protected virtual void Unregister(One4AllModel model)
        {
            if (model == null) return;
            // All five handlers are removed whatever HandlerTypeValue says, so unregistering does
            // not depend on the flags.
            model.SettingsActiveChanged -= HandleSettingsActiveChanged;
            model.HelpActiveChanged -= HandleHelpActiveChanged;
            model.LegendActiveChanged -= HandleLegendActiveChanged;
            model.InfoboxActiveChanged -= HandleInfoboxActiveChanged;
            model.LeftMenuActiveChanged -= HandleLeftSideMenuChanged;
        }

        // MARK: - Handlers

        protected virtual void HandleSettingsActiveChanged(One4AllModel item, bool value) { }
        protected virtual void HandleHelpActiveChanged(One4AllModel item, bool value) { }
        protected virtual void HandleLegendActiveChanged(One4AllModel item, bool value) { }
        protected virtual void HandleInfoboxActiveChanged(One4AllModel item, bool value) { }
        protected virtual void HandleLeftSideMenuChanged(One4AllModel item, OpenState value) { }

        // MARK: - Helper

        bool HasHandlerType(HandlerType a, HandlerType b) => (a & b) != 0;
    }
}
