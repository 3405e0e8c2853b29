using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI
{
	public static class UIHelper
	{
		#region Rect positions

		// A position local to the rect transform (relative to its pivot) as a position relative to another pivot of its rect
		// (Vector2.zero: the lower left corner, Vector2.one: the upper right corner).
		public static Vector2 PivotTransformLocalPosition(Vector2 localPosition, RectTransform rectTransform, Vector2 pivot)
		{
			if (rectTransform == null)
			{
				return localPosition;
			}
			Rect rect = rectTransform.rect;
			Vector2 pivotPosition = new Vector2(rect.x + pivot.x * rect.width, rect.y + pivot.y * rect.height);
			return localPosition - pivotPosition;
		}

		#endregion

		#region Color schemes

		// The colour block with the scheme's colours for the states in the set. The scheme knows no selected colour: where it
		// sets the normal colour, the selected colour follows it, so that a widget keeps its scheme's look once clicked.
		public static ColorBlock GetColorSchemeColorBlockCorrected(ColorBlock colors, SOUIColorScheme colorScheme, EColorSchemeSet colorSchemeSet)
		{
			if (colorScheme == null)
			{
				return colors;
			}
			if ((colorSchemeSet & EColorSchemeSet.Normal) != 0)
			{
				colors.normalColor = colorScheme.ColorSelectableNormal;
				colors.selectedColor = colorScheme.ColorSelectableNormal;
			}
			if ((colorSchemeSet & EColorSchemeSet.Highlighted) != 0)
			{
				colors.highlightedColor = colorScheme.ColorSelectableHighlight;
			}
			if ((colorSchemeSet & EColorSchemeSet.Pressed) != 0)
			{
				colors.pressedColor = colorScheme.ColorSelectablePressed;
			}
			if ((colorSchemeSet & EColorSchemeSet.Disabled) != 0)
			{
				colors.disabledColor = colorScheme.ColorSelectableDisabled;
			}
			return colors;
		}

		// The colour of a plain graphic under the scheme: the scheme's graphic colour.
		public static Color GetColorSchemeColor(Color color, SOUIColorScheme colorScheme, EColorSchemeSet colorSchemeSet)
		{
			if (colorScheme == null)
			{
				return color;
			}
			return colorScheme.ColorGraphic;
		}

		#endregion
	}
}
