/*
 * Raises ClickedOutside when a pointer misses every graphic the assigned GraphicRaycaster can hit.
 * It handles the InputProcessor's pointer down and up events while enabled. A press outside fires
 * at once. A release fires only when the press was inside, the release is a click, and it lands
 * outside, so one gesture never fires twice.
 */
using System.Collections.Generic;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TInput;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI
{
	public class OnUIOutsideClick : MonoBehaviour
	{
		[SerializeField]
		private UnityEvent _clickedOutside = new UnityEvent();

		public UnityEvent ClickedOutside
		{
			get
			{
				return _clickedOutside;
			}
		}

		[SerializeField]
		private GraphicRaycaster _raycaster;

		/// <summary>
		/// Set on pointer down and consumed on the next pointer up.
		/// </summary>
		private bool _downOutside;

		private void OnEnable()
		{
			if (InputProcessor.Instance != null)
			{
				// Unregistering first keeps the up handler attached once across repeated enables;
				// the down handler is registered without that step.
				InputProcessor.Instance.UnregisterPointerUp(HandlePointerUp);
				InputProcessor.Instance.RegisterPointerUp(HandlePointerUp, order: 0);

				InputProcessor.Instance.RegisterPointerDown(HandlePointerDown, order: 0);
			}
		}

		private void OnDisable()
		{
			if (InputProcessor.InstanceQuery != null)
			{
				InputProcessor.Instance.UnregisterPointerUp(HandlePointerUp);
				InputProcessor.Instance.UnregisterPointerDown(HandlePointerDown);
			}
		}

		private bool PanelHit(Vector2 pointerPosition)
		{
			PointerEventData pointerData = new PointerEventData(EventSystem.current);
			pointerData.position = pointerPosition;

			List<RaycastResult> results = new List<RaycastResult>();
			// Any graphic this raycaster reports counts as the panel, so an empty result list
			// means the pointer is outside.
			_raycaster.Raycast(pointerData, results);

			return results.Count > 0;
		}

		private void HandlePointerDown(object source, PointerDownEventArgs e)
		{
			_downOutside = !PanelHit(e.PositionPointer);
			if (_downOutside)
			{
				ClickedOutside?.Invoke();
			}
		}

		private void HandlePointerUp(object source, PointerUpEventArgs e)
		{
			// Read and clear first so a press outside cannot suppress a later, unrelated release.
			bool downOutside = _downOutside;
			_downOutside = false;
			if (!downOutside && e.IsClick && !PanelHit(e.PositionPointer))
			{
				ClickedOutside?.Invoke();
			}
		}
	}
}
