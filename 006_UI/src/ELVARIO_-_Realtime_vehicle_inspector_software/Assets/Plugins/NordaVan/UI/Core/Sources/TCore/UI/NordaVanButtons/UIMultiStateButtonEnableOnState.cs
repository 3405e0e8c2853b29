/*
 * Shows ReferenceGameObject (the assigned _go, or this object when none is assigned) only while
 * the watched multi-state button's index is one of _iStatesEnabled. The current index is applied
 * once at Start and then on every change.
 */
using NordaVan.TCore.TUtilities.TStatic;
using static NordaVan.TCore.TUtilities.TTypes.DelegatesBasicTypes;
using UnityEngine;

namespace NordaVan.TCoreUI.TUI
{
	public class UIMultiStateButtonEnableOnState : MonoBehaviour
	{
		public UIMultiStateButton _uiMultiStateButton;
		public GameObject _go;
		public int[] _iStatesEnabled;

		GameObject ReferenceGameObject
		{
			get
			{
				if (_go == null)
				{
					return gameObject;
				}
				else
				{
					return _go;
				}
			}
		}

		void Start()
		{
			_uiMultiStateButton._onStateChanged += HandleStateChanged;
			HandleStateChanged(null, _uiMultiStateButton.State);

			this.enabled = false;
		}

		void OnDestroy()
		{
			_uiMultiStateButton._onStateChanged -= HandleStateChanged;
		}

		void HandleStateChanged(object sender, int state)
		{
			foreach (int iState in _iStatesEnabled)
			{
				if (iState == state)
				{
					ReferenceGameObject.SetActive(true);
					return;
				}
			}
			// Reached when no entry matches, which includes an empty list.
			ReferenceGameObject.SetActive(false);
		}
	}
}
