/*
 * Keeps the left menu in step with the panel flags and renders its three states. While any panel
 * flag is on, the menu is opened and the panels chosen in the inspector mask are forced on. If
 * configured, the menu is hidden once every panel is off. The left-menu state decides the menu
 * panel, its open indicator, the open button and a set of extra objects.
 */
namespace NordaVan.CoreOne4All.GUI.Model {
	using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
	using NordaVan.TCore.TModel.States;
	using NordaVan.TCore.TUtilities.TStatic;
	using UnityEngine;
	using UnityEngine.UI;

	public class LeftSideMenuView : One4AllModelView {

		/// <summary>
		/// Panels forced on whenever any panel is on. Setting them raises further flag changes,
		/// which end once the values stop changing.
		/// </summary>
		[SerializeField, EnumFlags] O4APanel _forceOpenPanels;
		[SerializeField] bool setHiddenWhenMenusInactive;

		[Header("UI")]
		[SerializeField] GameObject _panelLeftMenu;
		[SerializeField] GameObject _panelLeftMenuOpenIndicator;
		[SerializeField] BoolState _stateButtonOpen;
		[SerializeField] GameObject[] _gosHidingWhenButtonHides;

		/// <summary>
		/// This view handles all four panel changes plus the left-menu state.
		/// </summary>
		protected override HandlerType HandlerTypeValue => HandlerType.Settings | HandlerType.Help | HandlerType.Legend | HandlerType.Infobox | HandlerType.LeftSideMenu;

		protected override void HandleSettingsActiveChanged(One4AllModel item, bool value) {
			MenuChanged(item);
		}

		protected override void HandleHelpActiveChanged(One4AllModel item, bool value) {
			MenuChanged(item);
		}

		protected override void HandleLegendActiveChanged(One4AllModel item, bool value) {
			MenuChanged(item);
		}

		protected override void HandleInfoboxActiveChanged(One4AllModel item, bool value) {
			MenuChanged(item);
		}

		/// <summary>
		/// When configured, a Closed state with no panel on becomes Hidden. The new value raises
		/// another left-menu change, and returning here leaves the visuals to that pass. Otherwise,
		/// Opened shows the menu and indicator; Closed hides them but keeps the button visible;
		/// Hidden also hides and disables the button and hides the extra objects.
		/// </summary>
		protected override void HandleLeftSideMenuChanged(One4AllModel item, OpenState value) {
			if (value == OpenState.Closed && setHiddenWhenMenusInactive && !CheckMenusActive(item)) {
				item.LeftMenuActive = OpenState.Hidden;
				return;
			}

			var active = value != OpenState.Hidden;
			var status = value == OpenState.Opened;
            if (_panelLeftMenu != null) {
				_panelLeftMenu.SetActive(status);
            }
			if (_panelLeftMenuOpenIndicator != null) {
				_panelLeftMenuOpenIndicator.SetActive(status);
			}
			if (_stateButtonOpen != null) {
                var button = _stateButtonOpen.GetComponent<Button>();
				if (button != null) {
                    button.interactable = active;
                }
                _stateButtonOpen.gameObject.SetActive(active);
                _stateButtonOpen.Value = status;
            }
			if (!DotNetHelper.NullOrEmptyGeneric(_gosHidingWhenButtonHides)) {
                foreach (var go in _gosHidingWhenButtonHides) {
                    go.SetActive(active);
                }
            }
		}

		void MenuChanged(One4AllModel model) {
			if (model == null) {
				return;
			}

			// Uses the model's current flags, so the result does not depend on which panel raised
			// the change.
			if (model.HelpActive || model.SettingsActive || model.LegendActive || model.InfoboxActive) {
				if ((_forceOpenPanels & O4APanel.Settings) != 0) {
					model.SettingsActive = true;
				}
				if ((_forceOpenPanels & O4APanel.Help) != 0) {
					model.HelpActive = true;
				}
				if ((_forceOpenPanels & O4APanel.Legend) != 0) {
                    model.LegendActive = true;
				}
				if ((_forceOpenPanels & O4APanel.Infobox) != 0) {
					model.InfoboxActive = true;
				}
                model.LeftMenuActive = OpenState.Opened;
            } else {
                if (setHiddenWhenMenusInactive) {
                    model.LeftMenuActive = OpenState.Hidden;
                }
            }
		}

		bool CheckMenusActive(One4AllModel model) {
			return model.HelpActive || model.SettingsActive || model.LegendActive || model.InfoboxActive;
		}
	}
}
