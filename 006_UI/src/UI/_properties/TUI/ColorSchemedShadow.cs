/*
 * Sets a Shadow effect's color from the single color the manager holds for ID; when no color comes
 * back, the effect keeps its current color.
 */
using NordaVan.TCoreUI.TUI.TComponents;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI
{
	public class ColorSchemedShadow : ColorSchemedObject
	{
		[SerializeField]
		private Shadow _effect;

		protected override void Apply()
		{
			if (_effect == null || ColorManager == null)
			{
				return;
			}

			Color? color = ColorManager.GetColor(ID);
			
			if (color.HasValue)
			{
				_effect.effectColor = color.Value;
			}
		}
	}
}
