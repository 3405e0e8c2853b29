namespace NordaVan.TCoreUI.TUI
{
	// The multi-state transition under its older name, as UIMultiStateButtonMultiStateTransitionFix finds it on its
	// GameObject: a component that re-applies its state colours on Apply().
	public interface UIMultiStateTransition
	{
		void Apply();
	}

	public partial class ColorSchemedMultiStateTransition : UIMultiStateTransition
	{
		void UIMultiStateTransition.Apply()
		{
			Apply();
		}
	}
}
