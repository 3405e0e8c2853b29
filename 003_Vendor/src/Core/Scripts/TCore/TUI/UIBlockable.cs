/*
 * Registers its own GameObject as a UI block list with the UIRaycaster singleton while the
 * component is enabled, and removes that list on disable. An object enabled with no parent waits
 * in a coroutine until it has one, then registers; otherwise it registers at once. When the parent
 * changes, the list is rebuilt if the GraphicRaycaster found among the new parents differs from
 * the one the list holds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NordaVan.TCore.TUtilities;

namespace NordaVan.TCore.TUI
{
	[AddComponentMenu("UI/NordaVan/UIBlockable")]
	public class UIBlockable : MonoBehaviour
	{
		private UIBlockList _uiBlockList;
		/// <summary>
		/// Non-null only while RegisterDelayed is still waiting for a parent, so OnDisable can stop
		/// it.
		/// </summary>
		private Coroutine _coroutine;

		private void OnEnable()
		{
			if (transform.parent == null) // Check if this component was added via script.
			{
				gameObject.SetActive(true);
				_coroutine = StartCoroutine(RegisterDelayed());
			} 
			else
			{
				Register();
			}
		}

		private void OnDisable()
		{
			if (_coroutine != null)
			{
				StopCoroutine(_coroutine);
			}

			Unregister();
		}

		private IEnumerator RegisterDelayed()
		{
			while (transform.parent == null)
			{
				yield return null;
			}
			Register();
			_coroutine = null;
		}

		private void Register(GraphicRaycaster graphicRaycaster = null)
		{
			// Removing any earlier list first keeps at most one list per component registered with
			// the raycaster.
			Unregister();

			if (SingletonCSharp<UIRaycaster>.Instance != null)
			{
				UIBlockList uiBlockList = new UIBlockList(graphicRaycaster, new List<GameObject>(new GameObject[] { gameObject} ));
				uiBlockList.AutoFix();

				// If the list still fails validation after AutoFix, nothing is stored or added, so
				// a later Unregister has nothing to remove.
				if (uiBlockList.Validate())
				{
					_uiBlockList = uiBlockList;
					SingletonCSharp<UIRaycaster>.Instance.AddUIBlockList(_uiBlockList);
				}
			}
		}

		private void Unregister()
		{
			if (_uiBlockList != null)
			{
				// InstanceQuery is used here and not Instance, so unregistering never needs a live
				// raycaster; the stored list is cleared either way.
				if (SingletonCSharp<UIRaycaster>.InstanceQuery != null)
				{
					SingletonCSharp<UIRaycaster>.InstanceQuery.RemoveUIBlockList(_uiBlockList);
				}
				_uiBlockList = null;
			}
		}

		private void OnTransformParentChanged()
		{
			if (_uiBlockList == null || SingletonCSharp<UIRaycaster>.InstanceQuery == null)
			{
				return;
			}

			GraphicRaycaster graphicRaycaster = transform.GetComponentInParent<GraphicRaycaster>();

			if (_uiBlockList.GraphicRaycaster != graphicRaycaster)
			{
				Register(graphicRaycaster);
			}
		}
	}
}
