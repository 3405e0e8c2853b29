/*
 * Flips, sets or clears the model's infobox flag; each call does nothing while the model is
 * missing.
 */
namespace NordaVan.CoreOne4All.GUI.Model {
	public class InfoboxControl : One4AllModelControl {

		public void Toggle() {
			if (_model != null) {
				_model.InfoboxActive = !_model.InfoboxActive;
			}
		}

        public override void SetInactive() {
            if (_model != null) {
                _model.InfoboxActive = false;
            }
        }

		public void SetActive() {
			if (_model != null) {
				_model.InfoboxActive = true;
			}
		}
	}
}
