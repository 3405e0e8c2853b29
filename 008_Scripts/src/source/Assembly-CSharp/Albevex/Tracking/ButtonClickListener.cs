/*
 * Records which UI button the user pressed into a shared ButtonClickModel. Initialize stores the
 * model and subscribes HandlePointerDown to the input processor. On each press over UI, it
 * raycasts every UI element under the pointer, keeps the hits whose GameObject has a Button, and
 * takes the first in raycast order. The label written is that object's name. When the button's
 * parent has a HighlightCircleItem, the name of the ProductAction from the ProductSelecter wired
 * to its onClick is written instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NordaVan.TCore.TInput;
using NordaVan.TCore.TUI;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Events;
using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
namespace NordaVan.Albevex.Tracking
{
	public class ButtonClickListener : MonoBehaviour
	{
		private ButtonClickModel Model
		{
			get;
			set;
		}

		private InputProcessor InputProcessor
		{
			get;
			set;
		}

		public void Initialize(ButtonClickModel model, InputProcessor processor)
		{
			Model = model;
			// The model is assigned before registering, so it is set by the time the handler first
			// fires.
			InputProcessor = processor;
			InputProcessor.RegisterPointerDown(HandlePointerDown);
		}

		private IEnumerable<RaycastResult> GetButtonsUnderPointer(Vector2 pointerPosition)
		{
			PointerEventData pointerEventData = new PointerEventData(EventSystem.current)
			{
				position = pointerPosition
			};
			List<RaycastResult> results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(pointerEventData, results);
			// GetComponent returns null when there is no Button, and the Unity Object converts to
			// false, so only button hits pass. The query is lazy and re-runs the filter each time
			// it is enumerated.
			return results.Where((RaycastResult element) => element.gameObject.GetComponent<Button>());
		}

		private void HandlePointerDown(object source, PointerDownEventArgs e)
		{
			if (UIRaycaster.PointerOverAnyUI(e.PositionPointer))
			{
				IEnumerable<RaycastResult> buttonsUnderPointer = GetButtonsUnderPointer(e.PositionPointer);
				if (buttonsUnderPointer.Count() > 0)
				{
					RaycastResult hit = buttonsUnderPointer.ToArray()[0];
					string buttonLabel = GetButtonLabel(hit.gameObject);
					// Enum.GetName returns null for a value that is not defined in ProductAction,
					// so such a press leaves the previous label in place.
					if (buttonLabel != null)
					{
						Model.Label = buttonLabel;
					}
				}
			}
		}

		private string GetButtonLabel(GameObject go)
		{
			// The hit object must have a parent transform for this check.
			if (go.transform.parent.gameObject.GetComponent<HighlightCircleItem>() != null)
			{
				Button button = go.GetComponent<Button>();
				ProductSelecter productSelecter = FindProductSelector(button);
				if (productSelecter == null)
				{
					return go.name;
				}
				return Enum.GetName(typeof(ProductSelecter.ProductAction), productSelecter.Action);
			}
			return go.name;
		}

		/// <summary>
		/// Only persistent listeners set in the Inspector are visible through GetPersistentTarget,
		/// so listeners added at runtime are not scanned. The first ProductSelecter target wins.
		/// With none, an error is logged and null makes the caller fall back to the object name.
		/// </summary>
		private ProductSelecter FindProductSelector(Button button)
		{
			int persistentEventCount = button.onClick.GetPersistentEventCount();
			for (int i = 0; i < persistentEventCount; i++)
			{
				object persistentTarget = button.onClick.GetPersistentTarget(i);
				ProductSelecter productSelecter = persistentTarget as ProductSelecter;
				if (productSelecter != null)
				{
					return productSelecter;
				}
			}
			Debug.LogError("Could not find attached ProductSelecter on button " + button.name);
			return null;
		}
	}
}
