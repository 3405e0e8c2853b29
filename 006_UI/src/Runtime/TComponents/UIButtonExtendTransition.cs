/*
 * Button that records the selection state of each visual transition and raises an event with it
 * afterwards, translating the base class's protected state enum into a public one.
 */
using System;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI.TComponents
{
	using TCore.TUtilities.TTypes.TUnityExtended;

	public class UIButtonExtendTransition : Button
	{
		private SelectionState _state;
		public event Action<object, SelectionStatePublic> OnSelectionStateChanged;
		public SelectionStatePublic State
		{
			get
			{
				switch(_state)
				{
					case SelectionState.Disabled: return SelectionStatePublic.Disabled;
					case SelectionState.Highlighted: return SelectionStatePublic.Highlighted;
					case SelectionState.Normal: return SelectionStatePublic.Normal;
					case SelectionState.Pressed: return SelectionStatePublic.Pressed;
					case SelectionState.Selected: return SelectionStatePublic.Selected;
					// States without a matching case report Normal.
					default: return SelectionStatePublic.Normal;
				}
			}
		}

		protected override void DoStateTransition(SelectionState state, bool instant)
		{
			base.DoStateTransition(state, instant);
			_state = state;
			// Raised on every transition call, even when the state equals the previous one.
			OnSelectionStateChanged?.Invoke(this, State);
		}
	}
}
