using UnityEngine;

namespace NordaVan.TCoreUI.TUI.TComponents
{
	/// <summary>
	/// Ensures crispy fonts by applying a filter mode to the textures of the listed fonts.
	/// </summary>
	[ExecuteInEditMode]
	public class CrispyFont : MonoBehaviour
	{
		/// <summary>
		/// Fonts whose texture gets the filter mode; a font not listed here is left alone.
		/// </summary>
		public Font[] _fonts;
		public FilterMode _filterMode;

		#region mono behaviour

		/// <summary>
		/// Font.textureRebuilt is static, so this subscription outlives the component unless
		/// OnDisable removes it.
		/// </summary>
		private void OnEnable()
		{
			Font.textureRebuilt += Font_textureRebuilt;
		}

		private void OnDisable()
		{
			Font.textureRebuilt -= Font_textureRebuilt;
		}

		#endregion

		#region event handling

		/// <summary>
		/// Runs for every font rebuild; a rebuild can replace the texture, so the filter mode is
		/// set again each time.
		/// </summary>
		private void Font_textureRebuilt(Font obj)
		{
			foreach (Font font in _fonts)
			{
				if (obj == font)
				{
					obj.material.mainTexture.filterMode = _filterMode;
				}
			}
		}

		#endregion

		#region others

		/// <summary>
		/// Applies the filter mode to all listed fonts at once, without waiting for a rebuild.
		/// </summary>
		[ContextMenu("Apply now!")]
		private void ApplyFont()
		{
			foreach (Font font in _fonts)
			{
				Font_textureRebuilt(font);
			}
		}

		#endregion
	}
}
