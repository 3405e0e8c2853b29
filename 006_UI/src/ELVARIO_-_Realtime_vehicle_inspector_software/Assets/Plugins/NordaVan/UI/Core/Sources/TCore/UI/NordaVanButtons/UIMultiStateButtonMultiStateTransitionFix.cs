/*
 * Calls Apply on the UIMultiStateTransition beside a UIMultiStateButton every time the button's
 * state changes. If either component is missing at Start, it passes itself to
 * ComponentHelper.ComponentDestroyDeleteEmptyGameObject and subscribes to nothing.
 */
using UnityEngine;
using NordaVan.TCore.TUtilities.TStatic;
using static NordaVan.TCore.TUtilities.TTypes.DelegatesBasicTypes;

namespace NordaVan.TCoreUI.TUI
{
	public class UIMultiStateButtonMultiStateTransitionFix : MonoBehaviour
	{
		UIMultiStateTransition _uiMultiStateTransition;
		void Start()
		{
			_uiMultiStateTransition = gameObject.GetComponent<UIMultiStateTransition>();

			UIMultiStateButton uiMultiStateButton = gameObject.GetComponent<UIMultiStateButton>();
			if (uiMultiStateButton == null || _uiMultiStateTransition == null)
			{
				ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this, true, false);
				return;
			}

			uiMultiStateButton._onStateChanged += HandleMultiStateButtonStateChanged;

			this.enabled = false;
		}
		void OnDestroy()
		{
			// The button is looked up again instead of stored; when Start bailed out, removing a
			// handler that was never added has no effect.
			UIMultiStateButton uiMultiStateButton = gameObject.GetComponent<UIMultiStateButton>();
			if (uiMultiStateButton != null)
			{
				uiMultiStateButton._onStateChanged -= HandleMultiStateButtonStateChanged;
			}
		}

		void HandleMultiStateButtonStateChanged(object sender, int state)
		{
			_uiMultiStateTransition.Apply();
		}
	}
}
