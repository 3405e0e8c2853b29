/*
 * Writes a scheme's colors into a Selectable's ColorBlock, finding the scheme by ID through the
 * manager. The EColorSchemeSet flags choose which parts change, and UIHelper performs the
 * correction of the block.
 */
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCoreUI.TUI.TComponents;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI
{
	public class ColorSchemedSelectable : ColorSchemedObject
	{
		[SerializeField]
		private Selectable _selectable;

		[SerializeField]
		[EnumFlags]
		private EColorSchemeSet _colorSchemeSet = (EColorSchemeSet)(int.MaxValue);

		protected override void Apply()
		{
			if (_selectable == null || ColorManager == null)
			{
				return;
			}

			SOUIColorScheme colorScheme = ColorManager.GetColorScheme(ID);

			if (colorScheme == null)
			{
				return;
			}

			// The state tint is multiplied with the target graphic's own color, so a white target
			// shows the scheme colors unaltered.
			if (_selectable.targetGraphic != null && (_colorSchemeSet & EColorSchemeSet.SetTargetWhite) != 0)
			{
				_selectable.targetGraphic.color = Color.white;
			}

			_selectable.colors = UIHelper.GetColorSchemeColorBlockCorrected(_selectable.colors, colorScheme, _colorSchemeSet);
		}
	}
}
