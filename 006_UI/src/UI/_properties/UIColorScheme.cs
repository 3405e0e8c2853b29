/*
 * Applies fixed color scheme assets to UI behaviours once, at startup. Each link acts on the
 * runtime type of its behaviour: a Selectable gets a corrected ColorBlock and optionally a white
 * target graphic. Any other Graphic gets its color replaced through UIHelper. Anything else only
 * logs a warning. The component runs every link in Start and then destroys itself, so later
 * changes to the assets are not picked up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using NordaVan.TCoreUI.TUI.TComponents;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;

namespace NordaVan.TCoreUI.TUI
{
	[Serializable]
	public class UIColorSchemeLink
	{
		public UIBehaviour _uiBehaviour;
		public SOUIColorScheme _colorSchemeScriptableObject;

		[EnumFlags]
		public EColorSchemeSet _colorSchemeSet;

		/// <summary>
		/// Returns true when a supported behaviour was recolored. Selectable is tested before
		/// Graphic.
		/// </summary>
		public bool ApplyScheme()
		{
			if (_uiBehaviour == null)
			{
				Debug.LogWarning("ColorSchemeLink.ApplyScheme: no behaviour set.");
				return false;
			}

			Selectable selectable = _uiBehaviour as Selectable;

			if (selectable != null)
			{
				// ColorBlock is a struct, so it is copied, modified and assigned back for the
				// Selectable to receive the change.
				ColorBlock colors = selectable.colors;
				ApplyScheme(ref colors);
				selectable.colors = colors;

				if (selectable.targetGraphic != null && (_colorSchemeSet & EColorSchemeSet.SetTargetWhite) != 0)
				{
					selectable.targetGraphic.color = Color.white;
				}

				return true;
			}

			Graphic graphic = _uiBehaviour as Graphic;

			if (graphic != null)
			{
				// Color is also a struct, so the same copy, modify and assign-back pattern is
				// needed.
				Color color = graphic.color;
				ApplyScheme(ref color);
				graphic.color = color;
				return true;
			}

			Debug.LogWarning("ColorSchemeLink.ApplyScheme: behaviour not suitable to set a color.");
			return false;
		}

		public void ApplyScheme(ref Color color)
		{
			color = UIHelper.GetColorSchemeColor(color, _colorSchemeScriptableObject, _colorSchemeSet);
		}

		public void ApplyScheme(ref ColorBlock colors)
		{
			colors = UIHelper.GetColorSchemeColorBlockCorrected(colors, _colorSchemeScriptableObject, _colorSchemeSet);
		}
	}

	[AddComponentMenu("UI/NordaVan/UIColorScheme")]
	public class UIColorScheme : MonoBehaviour
	{
		public UIColorSchemeLink[] colorSchemeLinks;

		void Start()
		{
			foreach (var colorScheme in colorSchemeLinks)
			{
				if (!colorScheme.ApplyScheme())
				{
					Debug.LogWarning("ColorScheme.Start: apply color scheme failed on " + name);
				}
			}

			// Removes only this component after one pass; the recolored behaviours keep their
			// colors.
			Destroy(this);
		}
	}
}
