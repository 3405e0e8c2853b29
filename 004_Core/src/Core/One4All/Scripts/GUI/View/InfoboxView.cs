/*
 * Mirrors the model's infobox flag onto the infobox panel and its toggle button state, skipping
 * whichever of them is not assigned.
 */
namespace NordaVan.CoreOne4All.GUI.Model {
    using NordaVan.TCore.TModel.States;
    using UnityEngine;

    public class InfoboxView : One4AllModelView {

        [Header("UI")]
        [SerializeField] GameObject _panelInfobox;
        [SerializeField] BoolState _stateButtonInfobox;

        /// <summary>
        /// Only infobox changes are handled by this view.
        /// </summary>
        protected override HandlerType HandlerTypeValue => HandlerType.Infobox;

        protected override void HandleInfoboxActiveChanged(One4AllModel item, bool value) {
			if (_stateButtonInfobox != null) {
				_stateButtonInfobox.Value = value;
			}
            if (_panelInfobox != null) {
                _panelInfobox.SetActive(value);
            }
        }
    }
}
