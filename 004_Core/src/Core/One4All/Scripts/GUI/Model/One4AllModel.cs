/*
 * Holds the shared GUI state: four panel flags and the left-menu open state, written by the
 * control components and observed by the view components. Each setter stores the value and raises
 * its event only when the value differs, passing the model and the new value. Because of this,
 * listeners can write back into the model without looping forever.
 */
namespace NordaVan.CoreOne4All.GUI.Model {
	using System;
	using UnityEngine;

	public class One4AllModel {
        /// <summary>
        /// Writing the current value again raises nothing.
        /// </summary>
        public OpenState LeftMenuActive {
            get => _leftMenuActive;
            set {
                if (_leftMenuActive == value) {
                    return;
                }
                _leftMenuActive = value;
                LeftMenuActiveChanged?.Invoke(this, value);
            }
        }

        public bool SettingsActive {
			get => _settingsActive;
			set {
				if (_settingsActive == value) {
					return;
				}
				_settingsActive = value;
				SettingsActiveChanged?.Invoke(this, value);
			}
		}

		public bool HelpActive {
			get => _helpActive;
			set {
				if (_helpActive == value) {
					return;
				}
				_helpActive = value;
				HelpActiveChanged?.Invoke(this, value);
			}
		}

		public bool LegendActive {
			get => _legendActive;
			set {
				if (_legendActive == value) {
					return;
				}
				_legendActive = value;
				LegendActiveChanged?.Invoke(this, value);
            }
        }

		public bool InfoboxActive {
			get => _infoBoxActive;
				set {
					if (_infoBoxActive == value) {
						return;
					}
					_infoBoxActive = value;
					InfoboxActiveChanged?.Invoke(this, value);
				}
		}

		public event Action<One4AllModel, bool> SettingsActiveChanged;
		public event Action<One4AllModel, bool> HelpActiveChanged;
		public event Action<One4AllModel, bool> LegendActiveChanged;
		public event Action<One4AllModel, bool> InfoboxActiveChanged;
        public event Action<One4AllModel, OpenState> LeftMenuActiveChanged;

        bool _settingsActive;
		bool _helpActive;
		bool _legendActive;
		bool _infoBoxActive;
        /// <summary>
        /// The menu starts Hidden, and the panel flags start false.
        /// </summary>
        OpenState _leftMenuActive = OpenState.Hidden;
    }
}
