/*
 * Mirrors the model's legend flag onto the legend panel and its toggle button state; both must be
 * assigned.
 */
namespace NordaVan.CoreOne4All.GUI.Model {
    using NordaVan.TCore.TModel.States;
    using UnityEngine;

	public class LegendView : One4AllModelView {
		[Header("UI")]
		[SerializeField] GameObject _panelLegend;
		[SerializeField] BoolState _stateButtonLegend;

		protected override HandlerType HandlerTypeValue => HandlerType.Legend;

		protected override void HandleLegendActiveChanged(One4AllModel item, bool value) {
			_stateButtonLegend.Value = value;
			_panelLegend.SetActive(value);
		}
	}
}
