/*
 * Shows or hides a panel GameObject, or this component's own GameObject when none is assigned,
 * according to a serialized open flag. Awake applies the flag once without raising the event;
 * after that, only a changed Open value re-applies it and notifies listeners.
 */
using UnityEngine;
using NordaVan.TCore.TUtilities.TTypes;

namespace NordaVan.TCoreUI.TUI
{
	/// <summary>
	/// A panel that can be opened and closed; reports its state (0 closed, 1 open) through _onStateChanged.
	/// </summary>
	public class UIPanelOpenable : MonoBehaviour
	{
		#region fields

		[SerializeField]
		private GameObject _goPanel;
		[SerializeField]
		private bool _bOpen;

		public event DelegatesBasicTypes.DelegateIntArgument _onStateChanged;

		#endregion

		#region properties

		private GameObject Panel
		{
			get { return _goPanel != null ? _goPanel : gameObject; }
		}

		public bool Open
		{
			get { return _bOpen; }
			set
			{
				// Setting the current value returns early, with no SetActive call and no event.
				if (value == _bOpen)
					return;

				_bOpen = value;
				Apply();
				InvokeOnStateChanged();
			}
		}

		#endregion

		#region mono behaviour

		private void Awake()
		{
			Apply();
		}

		#endregion

		#region methods

		public void InvokeOnStateChanged()
		{
			if (_onStateChanged != null)
				_onStateChanged(this, _bOpen ? 1 : 0);
		}

		private void Apply()
		{
			Panel.SetActive(_bOpen);
		}

		#endregion
	}
}
