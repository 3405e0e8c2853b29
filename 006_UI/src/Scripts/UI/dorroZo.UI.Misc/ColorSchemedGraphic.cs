/*
 * Applies the color looked up by ID to a UI Graphic, and leaves the Graphic unchanged when the
 * lookup fails.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI
{
	public class ColorSchemedGraphic : ColorSchemedObject
	{
		[SerializeField] private Graphic _graphic;

		protected override void Apply()
		{
			if (_graphic == null || ColorManager == null)
				return;
			Color? color = ColorManager.GetColor(ID);
			if (color != null)
				_graphic.color = color.Value;
		}
	}
}
