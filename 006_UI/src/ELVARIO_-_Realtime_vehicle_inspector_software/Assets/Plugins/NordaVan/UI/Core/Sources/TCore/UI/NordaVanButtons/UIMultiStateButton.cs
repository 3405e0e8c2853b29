/*
 * Drives a button that cycles through an ordered array of visual states, each of which toggles a
 * set of transforms and fires enable or disable UnityEvents. A click on the sibling Button either
 * advances the index directly or, in Bound mode, only requests the next index through
 * _onStateChangeRequest and waits for a listener to assign it. The three index setters share one
 * wrap rule: below zero goes to the last state, and past the end goes to 0. They differ in whether
 * they skip an unchanged index and whether they raise the change events.
 */
using System;
using NordaVan.TCore.TUtilities.TStatic;
using static NordaVan.TCore.TUtilities.TTypes.DelegatesBasicTypes;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI
{
	[AddComponentMenu("UI/NordaVan/UIMultiStateButton")]
	public class UIMultiStateButton : MonoBehaviour
	{
		[Serializable]
		public class UIMultiStateButtonState
		{
			[SerializeField]
			private Transform _transform;
			[SerializeField]
			private Transform[] _transforms;

			[SerializeField]
			private UnityEvent _onEnable;
			[SerializeField]
			private UnityEvent _onDisable;

			/// <summary>
			/// Toggles the single transform and every non-null array entry, then fires _onEnable or
			/// _onDisable, so the events fire even when no transform is assigned.
			/// </summary>
			public void SetActive(bool active)
			{
				if (_transform != null)
				{
					_transform.gameObject.SetActive(active);
				}
				if (_transforms != null)
				{
					foreach (Transform t in _transforms)
					{
						if (t != null)
						{
							t.gameObject.SetActive(active);
						}
					}
				}
				if (active)
				{
					if (_onEnable != null)
					{
						_onEnable.Invoke();
					}
				}
				else
				{
					if (_onDisable != null)
					{
						_onDisable.Invoke();
					}
				}
			}
		}

		public enum EUIMultiStateButtonMode
		{
			SelfDriven, // User's input drives the states
			Bound, // _onStateChangeRequest drives
		}

		public enum EUIMultiStateButtonSetMode
		{
			DisableAllEnableActive,
			SequentialSetActive,
		}

		public enum EUIMultiStateButtonStartState
		{
			DontSet,
			ForceSetCurrentState,
			ForceSetCustomState
		}

		[SerializeField]
		private EUIMultiStateButtonStartState _eUIMultiStateButtonStartState = EUIMultiStateButtonStartState.ForceSetCurrentState;

		/// <summary>
		/// Negative sentinel that no wrapped index can equal, so the first State or StateNoEvent
		/// assignment is never skipped as unchanged; if Start reads it under ForceSetCurrentState,
		/// it wraps to the last state.
		/// </summary>
		private int _iState = -2147483647; // set in first setter
		[SerializeField]
		private int _iStateInitial;
		[SerializeField]
		public UIMultiStateButtonState[] _states;

		[SerializeField]
		private EUIMultiStateButtonSetMode _setMode = EUIMultiStateButtonSetMode.SequentialSetActive;

		private Button _uiButton;

		[SerializeField]
		private EUIMultiStateButtonMode _mode;
		public IntArgumentEvent _onStateChangeRequest;
		public IntArgumentEvent _onStateIsGoingToChangeUnity;
		public IntArgumentEvent _onStateChangedUnity;
		public event DelegateIntArgument _onStateChanged;

		/// <summary>
		/// Example with 3 states: assigning -1 selects 2, assigning 3 selects 0, and assigning the
		/// current index does nothing.
		/// </summary>
		public int State
		{
			get
			{
				return _iState;
			}
			set
			{
				if (_states.Length == 0)
					return;
				if (value < 0)
					value = (_states.Length - 1);
				if (value >= _states.Length)
					value = 0;
				if (_iState == value)
					return;
				this.StateForce = value;
			}
		}

		/// <summary>
		/// Applies even when the index is unchanged. The going-to-change event sees the new index
		/// before _iState is updated; the visuals, the C# event and the UnityEvent follow in that
		/// order.
		/// </summary>
		public int StateForce
		{
			set
			{
				if (_states.Length == 0)
					return;
				if (value < 0)
					value = (_states.Length - 1);
				if (value >= _states.Length)
					value = 0;

				if (_onStateIsGoingToChangeUnity != null)
				{
					_onStateIsGoingToChangeUnity.Invoke(value);
				}

				_iState = value;
				SetState(_iState);
				if (_onStateChanged != null)
					_onStateChanged(this, _iState);
				if (_onStateChangedUnity != null)
				{
					_onStateChangedUnity.Invoke(_iState);
				}
			}
		}

		/// <summary>
		/// Updates the visuals only and raises none of the three events.
		/// </summary>
		public int StateNoEvent
		{
			set
			{
				if (_states.Length == 0)
					return;
				if (value < 0)
					value = (_states.Length - 1);
				if (value >= _states.Length)
					value = 0;
				if (_iState == value)
					return;
				_iState = value;
				SetState(_iState);
			}
		}

		void Start()
		{
			this.InitializeOnce();

			if (_eUIMultiStateButtonStartState == EUIMultiStateButtonStartState.ForceSetCurrentState)
			{
				// State still holds the sentinel unless something set it earlier, so this normally
				// selects the last state.
				this.StateForce = this.State;
			}
			else if (_eUIMultiStateButtonStartState == EUIMultiStateButtonStartState.ForceSetCustomState)
			{
				StateForce = _iStateInitial;
			}

			// Only stops Unity callbacks on this component; the click listener lives on the Button
			// and stays registered.
			this.enabled = false;
		}

		#region State
		/// <summary>
		/// If no Button is found, _uiButton stays null and the lookup is retried on every later
		/// call.
		/// </summary>
		public void InitializeOnce()
		{
			if (_uiButton != null)
			{
				return;
			}
			_uiButton = GetComponent<Button>();
			BindButtonStateChange();
		}

		public void BindButtonStateChange()
		{
			// Removing the listener first keeps repeated binds from adding HandleButtonClick
			// twice.
			UnbindButtonStateChange();

			if (_uiButton != null)
			{
				_uiButton.onClick.AddListener(HandleButtonClick);
			}
		}

		public void UnbindButtonStateChange()
		{
			if (_uiButton != null)
			{
				_uiButton.onClick.RemoveListener(HandleButtonClick);
			}
		}

		public void HandleButtonClick()
		{
			switch (_mode)
			{
				case EUIMultiStateButtonMode.SelfDriven:
					// The setter wraps past the end, so the last state steps back to 0.
					State = State + 1;
					break;
				case EUIMultiStateButtonMode.Bound:
					{
						// The state is not changed here; it only moves if a listener assigns it,
						// for instance through SetState(object, int).
						int stateRequested = (State + 1) % _states.Length;
						_onStateChangeRequest.Invoke(stateRequested);
					}
					break;
			}
		}

		/// <summary>
		/// Matches the sender and index pair that _onStateChanged passes; it goes through State, so
		/// wrapping and the unchanged-index skip apply.
		/// </summary>
		public void SetState(object sender, int i)
		{
			State = i;
		}
		private void SetState(int stateIndex)
		{
			InitializeOnce();

			// Each state receives exactly one SetActive call, in array order, with true only at
			// stateIndex.
			if (_setMode == EUIMultiStateButtonSetMode.SequentialSetActive)
			{
				int currentIndex = 0;
				foreach (UIMultiStateButtonState state in _states)
				{
					bool setActive = currentIndex == stateIndex;
					state.SetActive(setActive);
					currentIndex++;
				}
			}
			else if (_setMode == EUIMultiStateButtonSetMode.DisableAllEnableActive)
			{
				// The chosen state is switched off and then on again, so it fires _onDisable
				// before _onEnable; an out-of-range index leaves every state off.
				foreach (UIMultiStateButtonState state in _states)
				{
					state.SetActive(false);
				}
				UIMultiStateButtonState activeState = GetButtonState(stateIndex);
				if (activeState != null)
				{
					activeState.SetActive(true);
				}
			}
		}

		private UIMultiStateButtonState GetButtonState(int index)
		{
			if (_states == null || index < 0 || index >= _states.Length)
			{
				return null;
			}
			return _states[index];
		}
		#endregion
	}
}
