/*
 * Shows the settings and help panels and their button states from the model's two flags. Whenever
 * either flag changes, the shared help/settings root is shown if either flag is on, and the info
 * content root is shown only when both are off.
 */
namespace NordaVan.CoreOne4All.GUI.Model {
    using NordaVan.TCore.TModel.States;
    using UnityEngine;

	public class HelpSettingsView : One4AllModelView {
		[Header("Relevant root panels")]
        [SerializeField] GameObject _panelRootHelpSettings;
        [SerializeField] GameObject _panelRootInfoContent;

		[Header("Settings")]
		[SerializeField] GameObject _panelSettings;
		[SerializeField] BoolState _stateButtonSettings;

		[Header("Help")]
		[SerializeField] GameObject _panelHelp;
		[SerializeField] BoolState _stateButtonHelp;

		/// <summary>
		/// Declares settings and help as the model changes this view handles.
		/// </summary>
		protected override HandlerType HandlerTypeValue => HandlerType.Settings | HandlerType.Help;

		protected override void HandleSettingsActiveChanged(One4AllModel item, bool value) {
			_stateButtonSettings.Value = value;
			_panelSettings.SetActive(value);
            SupportChanged(item);
        }

		protected override void HandleHelpActiveChanged(One4AllModel item, bool value) {
			_stateButtonHelp.Value = value;
			_panelHelp.SetActive(value);
            SupportChanged(item);
        }

        /// <summary>
        /// Reads both flags from the model rather than the event value, so the result is the same
        /// whichever flag changed. Either root may be left unassigned.
        /// </summary>
        void SupportChanged(One4AllModel model) {
            if (model == null) {
                return;
            }
            var supportModule = model.HelpActive || model.SettingsActive;
            if (_panelRootHelpSettings != null) {
                _panelRootHelpSettings.SetActive(supportModule);
            }
            if (_panelRootInfoContent != null) {
                _panelRootInfoContent.SetActive(!supportModule);
            }
        }
    }
}
