/*
 * Moves the model's left-menu state between Opened, Closed and Hidden. Toggle switches only
 * between Opened and Closed and ignores a Hidden menu. Closing or hiding also clears whichever
 * panel flags are selected in the inspector mask.
 */
namespace NordaVan.CoreOne4All.GUI.Model {
	using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
	using UnityEngine;

	public class LeftSideMenuControl : One4AllModelControl {

		/// <summary>
		/// Mask of the panels that SetInactive and SetHidden clear; SetActive leaves the panels
		/// untouched.
		/// </summary>
		[SerializeField, EnumFlags] O4APanel _closePanels;

		public void Toggle() {
			if (_model == null || _model.LeftMenuActive == OpenState.Hidden) {
				return;
			}

			if (_model.LeftMenuActive == OpenState.Closed) {
				SetActive();
			} else {
				SetInactive();
			}
		}

        public override void SetInactive() {
            if (_model == null) {
                return;
            }
            
            Close();
			_model.LeftMenuActive = OpenState.Closed;
        }

		public void SetActive() {
			if (_model == null) {
				return;
			}
			_model.LeftMenuActive = OpenState.Opened;
		}

		public void SetHidden() {
			if (_model == null) {
				return;
			}

			Close();
			_model.LeftMenuActive = OpenState.Hidden;
		}

		/// <summary>
		/// Panel flags are cleared before the state changes, so views react to the panels closing
		/// before the left-menu state moves.
		/// </summary>
		void Close() {
			if ((_closePanels & O4APanel.Settings) != 0) {
				_model.SettingsActive = false;
			}
			if ((_closePanels & O4APanel.Help) != 0) {
				_model.HelpActive = false;
			}
			if ((_closePanels & O4APanel.Legend) != 0) {
				_model.LegendActive = false;
			}
			if ((_closePanels & O4APanel.Infobox) != 0) {
				_model.InfoboxActive = false;
			}
		}
	}
}
