/*
 * Forwards color and color-scheme lookups to a serialized collection, and answers null or false
 * instead of throwing when no collection is assigned.
 */
using NordaVan.TCoreUI.TUI;
using UnityEngine;

namespace NordaVan.TCoreUI.TUI
{
	public class ColorSchemeManager : MonoBehaviour
	{
		[SerializeField] private SOUIColorCollection _collection;
		/// <summary>
		/// The transparent starting value is returned only if the collection reports a match, so
		/// null means a miss.
		/// </summary>
		public Color? GetColor(SOColorSchemeReference id)
		{
			if (_collection == null)
				return null;
			Color color = new Color(0, 0, 0, 0);
			if (_collection.GetColor(id, ref color))
				return color;
			return null;
		}
		
		public bool GetColor(SOColorSchemeReference id, ref Color color)
		{
			if (_collection == null)
				return false;
			return _collection.GetColor(id, ref color);
		}

		public SOUIColorScheme GetColorScheme(SOColorSchemeReference id)
		{
			if (_collection == null)
				return null;
			return _collection.GetColorScheme(id);
		}
	}
}
