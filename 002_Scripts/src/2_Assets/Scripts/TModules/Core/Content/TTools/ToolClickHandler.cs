/*
 * Routes pointer-up and pointer-hold events from InputProcessor to serialized lists of click and
 * click-and-hold hooks. Each hook wraps a ClickAction that is checked against the assigned
 * CameraController. Hold handling marks hooks Used when their action consumes the pointer. The
 * next pointer-up clears those flags and, if any was set, skips the plain click hooks, so a
 * release ending a hold is not also counted as a click. Both paths ignore pointers over blockable
 * UI reported by UIRaycaster, and hooks can be toggled per action at runtime.
 */
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TInput;
using NordaVan.TCore.TUI;
using NordaVan.TCore.TUtilities;
using UnityEngine;
using UnityEngine.UI;
using NordaVan.TCoreContent.TInput;


namespace NordaVan.TCoreContent.TTools
{
	#region Independent
	public class ToolClickHandler : Tool
	{
		#region Public
		public CameraController CameraController { set { _cameraController = value; } get { return _cameraController; } }
		#endregion Public

		#region Protected properties
		[SerializeField]
		private CameraController _cameraController = null;
		#endregion Protected properties

		#region Private
		[SerializeField]
		private ClickActionHook[] _clickActionHooks = null;

		[SerializeField]
		private ClickAndHoldActionHook[] _clickAndHoldActionHooks = null;
		#endregion Private

		protected override bool InitializeOverride()
		{
			return true;
		}

		protected override void SetActiveOverride(bool value)
		{
			if (value)
				Register ();
			else
				Unregister ();
		}

		private void Register()
		{
			// Unregistering first prevents duplicate subscriptions when the tool is activated
			// repeatedly.
			this.Unregister ();

			if (InputProcessor.Instance != null)
			{
				InputProcessor.Instance.RegisterPointerUp (CheckClickActions);
				InputProcessor.Instance.RegisterPointerHold (CheckClickAndHoldActions);
			}
		}

		private void Unregister()
		{
			if (InputProcessor.Instance != null)
			{
				InputProcessor.Instance.UnregisterPointerUp (CheckClickActions);
				InputProcessor.Instance.UnregisterPointerHold (CheckClickAndHoldActions);
			}
		}

		/// <summary>
		/// Called by input processor during regular click drag and click.
		/// </summary>
		/// <param name="source">Source.</param>
		/// <param name="e">E.</param>
		protected void CheckClickActions(object source, PointerUpEventArgs e)
		{
			bool used = false;

			// Clears every hold hook's Used flag while remembering whether any was set, so the
			// flags last only until the next release.
			foreach (ClickAndHoldActionHook clickAndHoldActionHook in _clickAndHoldActionHooks)
			{
				used |= clickAndHoldActionHook.Used;
				clickAndHoldActionHook.Used = false;
			}

			if (used)
				return;

			if (_clickActionHooks == null || _clickActionHooks.Length == 0)
				return;

			// Only real clicks, with a camera controller assigned and no blockable UI under the
			// pointer, reach the hooks.
			if ((_cameraController != null) &&
				(e.IsClick) &&
				UIRaycaster.Instance != null && 
				!UIRaycaster.Instance.PointerOverBlockable(e.PositionPointer))
			{
				foreach (ClickActionHook clickActionHook in _clickActionHooks)
				{
					// A hook fires when it is enabled and the source matches: for mouse input its
					// mouse ID set must contain the active pointer ID, and for touch input its
					// touch flag must be set. Iteration stops only when the action consumed the
					// click and the hook is blocking, so a non-blocking or non-consuming hook lets
					// later hooks try.
					if (
						((e.Source == EPointerSource.PointerSourceMouse && InputHelper.PointerIDsContainID(clickActionHook._epidMouse, e.IDActive) ||
							e.Source == EPointerSource.PointerSourceTouch && clickActionHook._bTouch) &&
						 (clickActionHook._bEnabled)) && 
						clickActionHook._clickAction.CheckConsume(_cameraController, e.PositionPointer) && clickActionHook._bBlocking)
						break;
				}
			}
		}

		/// <summary>
		/// Called by input processor during click and hold.
		/// </summary>
		/// <param name="source">Source.</param>
		/// <param name="e">E.</param>
		protected void CheckClickAndHoldActions(object source, PointerHoldEventArgs e)
		{
			if (this._clickAndHoldActionHooks == null || this._clickAndHoldActionHooks.Length == 0)
				return;

			// Any hook with BlockOther set suppresses all hold handling for this event.
			foreach (ClickAndHoldActionHook clickAndHoldActionHook in _clickAndHoldActionHooks)
			{
				if (clickAndHoldActionHook.BlockOther)
					return;
			}

			if ((this._cameraController != null) &&
				(UIRaycaster.Instance != null && !UIRaycaster.Instance.PointerOverBlockable (e.PositionPointer)))
			{
				_cameraController.OnUserInput ();


				foreach (ClickAndHoldActionHook clickAndHoldActionHook in _clickAndHoldActionHooks)
				{
					if (
						((e.Source == EPointerSource.PointerSourceMouse && InputHelper.PointerIDsContainID(clickAndHoldActionHook._epidMouse, e.IDActive) ||
							e.Source == EPointerSource.PointerSourceTouch && clickAndHoldActionHook._bTouch) &&
						!clickAndHoldActionHook.Used &&
						e.TimeHold > clickAndHoldActionHook._fTimeHolding &&
						clickAndHoldActionHook._bEnabled))
					{
						// Reached only after the hold time exceeds the hook's threshold. Used
						// takes the consume result, so a hook fires at most once per hold until
						// the next pointer-up resets it.
						clickAndHoldActionHook.Used = clickAndHoldActionHook._clickAction.CheckConsume(_cameraController, e.PositionPointer);

						if (clickAndHoldActionHook.BlockOther)
							break;
					}
				}
			}
		}

		public void SetEnableClickActionHook(ClickAction ca, bool isEnabled)
		{
			foreach (ClickActionHook clickActionHook in _clickActionHooks)
			{
				if (clickActionHook._clickAction == ca)
					clickActionHook._bEnabled = isEnabled;
			}
		}

		public void SetEnableClickAndHoldActionHook(ClickAction ca, bool isEnabled)
		{
			foreach (ClickAndHoldActionHook clickAndHoldActionHook in this._clickAndHoldActionHooks)
			{
				if (clickAndHoldActionHook._clickAction == ca)
					clickAndHoldActionHook._bEnabled = isEnabled;
			}
		}
	}
	#endregion Independent
}
