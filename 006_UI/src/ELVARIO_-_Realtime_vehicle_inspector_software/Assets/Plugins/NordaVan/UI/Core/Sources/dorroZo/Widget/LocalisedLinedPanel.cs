/*
 * Routes localised text to the top line, the bottom line or both of the referenced LinedPanel,
 * according to the two flags, and then passes it to the base setter.
 */
using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
using UnityEngine;

namespace NordaVan.TCoreUI.TUI
{
	public class LocalisedLinedPanel : UILocalisedTextBase<LinedPanel>
	{
		[SerializeField]
		private bool _setTop;
		[SerializeField]
		private bool _setBottom;

		public override string Text
		{
			get { return null; }
			set
			{
				if (Reference != null)
				{
					if (_setTop)
					{
						Reference.TextTop = value;
					}
					if (_setBottom)
					{
						Reference.TextBottom = value;
					}
				}
				base.Text = value;
			}
		}
	}
}
