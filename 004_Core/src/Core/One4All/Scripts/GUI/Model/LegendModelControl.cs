/*
 * Flips or clears the model's legend flag, doing nothing while the model is missing.
 */
namespace NordaVan.CoreOne4All.GUI.Model {
	public class LegendControl : One4AllModelControl {

		public void Toggle() {
			if (_model != null) {
				_model.LegendActive = !_model.LegendActive;
			}
		}

        public override void SetInactive() {
			if (_model != null) {
				_model.LegendActive = false;
			}
		}
	}
}
