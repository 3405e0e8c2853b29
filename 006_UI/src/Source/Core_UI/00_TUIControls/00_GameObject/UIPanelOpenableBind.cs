/*
 * Keeps a multi-state button and an openable panel in step and drives other panels from the
 * panel's state. Start subscribes both ways: a button index of 1 opens the panel and any other
 * index closes it, while each panel state is copied to the button. State 0 opens every panel in
 * the open list, and state 1 closes every panel in the close list.
 */
using UnityEngine;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TTypes;

namespace NordaVan.TCoreUI.TUI {
	public class UIPanelOpenableBind : MonoBehaviour {
        public UIPanelOpenable     _uiPanelOpenable;
        public UIMultiStateButton  _uiMultiStateButton;
        public UIPanelOpenable[]   _uiPanelOpenableBindOpen;
        public UIPanelOpenable[]   _uiPanelOpenableBindClose;

        private void Start() {
            _uiMultiStateButton._onStateChanged += HandleButtonStateChanged;
            _uiPanelOpenable._onStateChanged    += HandlePanelStateChanged;

            // Called only after both subscriptions are in place, so any state event it raises
            // already reaches HandlePanelStateChanged and syncs the button and bound panels to the
            // starting state.
            _uiPanelOpenable.InvokeOnStateChanged();
        }

        private void OnDestroy() {
            if ( _uiMultiStateButton != null )
                _uiMultiStateButton._onStateChanged -= HandleButtonStateChanged;
            if ( _uiPanelOpenable    != null )
                _uiPanelOpenable   ._onStateChanged -= HandlePanelStateChanged;
        }

        private void HandleButtonStateChanged (object sender, int index) {
            _uiPanelOpenable.Open = index == 1 ? true : false;
        }

        private void HandlePanelStateChanged(object sender, int state) {
            _uiMultiStateButton.State = state;

            if ( state == 0 )
                foreach ( UIPanelOpenable panel in _uiPanelOpenableBindOpen ) panel.Open = true;

            if ( state == 1 )
                foreach ( UIPanelOpenable panel in _uiPanelOpenableBindClose ) panel.Open = false;
        }
    }
}
