/*
 * Toggles the model's settings and help flags so that at most one of them is on: switching either
 * one on first switches the other off, and SetInactive turns both off. Calls do nothing until
 * Start has found the model.
 */
namespace NordaVan.CoreOne4All.GUI.Model {
	using UnityEngine;

	public class HelpSettingsControl : One4AllModelControl {

		public void ToggleSettings() {
			if (_model == null) {
				return;
			}

			var active = !_model.SettingsActive;
            // The other flag is cleared before this one is set, so listeners of this flag's event
            // never see both flags true.
            if (active) {
                _model.HelpActive = false;
            }
            _model.SettingsActive = active;
		}

		public void ToggleHelp() {
			if (_model == null) {
				return;
			}

			var active = !_model.HelpActive;
            if (active) {
                _model.SettingsActive = false;
            }
			_model.HelpActive = active;
		}

        public override void SetInactive() {
            if (_model == null) {
                return;
            }
            _model.SettingsActive = false;
            _model.HelpActive = false;
        }
    }
}
