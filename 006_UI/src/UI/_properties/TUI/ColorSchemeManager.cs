/*
 * Scriptable-object assets that drive UI coloring. An empty asset type serves only as an identity
 * key. A collection maps those keys either to a full color scheme or to a single color. The scheme
 * holds one color per selectable state plus a graphic color. Both collection lookups scan their
 * array in order, so when a key appears twice the earlier pair wins.
 */
using System;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI
{
	/// <summary>
	/// Carries no data; each asset instance is used purely as a lookup key, compared by object
	/// identity in the collection below.
	/// </summary>
	public class SOColorSchemeReference : ScriptableObject
	{
	}

	public class SOUIColorCollection : ScriptableObject
	{
		/// <summary>
		/// Closed, non-generic subclasses of the pair so the arrays of pairs can be serialized as
		/// asset fields.
		/// </summary>
		[Serializable]
		public class PairSOColorSchemeReferenceSOUIColorScheme : Pair<SOColorSchemeReference, SOUIColorScheme>
		{
		}

		[Serializable]
		public class PairSOColorSchemeReferenceColor : Pair<SOColorSchemeReference, Color>
		{
		}

		[SerializeField]
		private PairSOColorSchemeReferenceSOUIColorScheme[] _colorSchemes;

		[SerializeField]
		private PairSOColorSchemeReferenceColor[] _colors;

		/// <summary>
		/// On a match the color is written through the ref parameter and true is returned. With no
		/// entries or no matching key, color keeps whatever the caller passed in and the result is
		/// false.
		/// </summary>
		public bool GetColor(SOColorSchemeReference id, ref Color color)
		{
			if (_colors.NullOrEmpty())
			{
				return false;
			}

			// Linear search; with duplicate keys the first pair in the array is returned.
			PairSOColorSchemeReferenceColor t = Array.Find(_colors, x => x.Key == id);

			if (t == null)
			{
				return false;
			}

			color = t.Value;
			return true;
		}

		/// <summary>
		/// Returns null both for an empty array and for a key with no pair, so callers must
		/// null-check.
		/// </summary>
		public SOUIColorScheme GetColorScheme(SOColorSchemeReference id)
		{
			if (_colorSchemes.NullOrEmpty())
			{
				return null;
			}

			PairSOColorSchemeReferenceSOUIColorScheme t = Array.Find(_colorSchemes, x => x.Key == id);

			if (t == null)
			{
				return null;
			}

			return t.Value;
		}
	}

	/// <summary>
	/// Holds the colors for the selectable states plus a graphic color. ColorGraphic has no
	/// initializer, so it starts as the all-zero Color (transparent black) until set on the asset.
	/// </summary>
	public class SOUIColorScheme : ScriptableObject
	{
		public Color _colorSelectableNormal = Color.white;

		/// <summary>
		/// Defaults: normal is white, highlight a slightly darker grey (0.96), pressed a mid grey
		/// (0.78), and disabled the same grey as pressed at half alpha.
		/// </summary>
		public Color _colorSelectableHighlight = new Color (0.96f, 0.96f, 0.96f);

		public Color _colorSelectablePressed = new Color(0.78f, 0.78f, 0.78f);

		public Color _colorSelectableDisabled = new Color (0.78f, 0.78f, 0.78f, 0.5f);

		public Color _colorGraphic;

		/// <summary>
		/// The properties are plain pass-throughs to the public fields; setting them raises no
		/// notification and recolors nothing by itself.
		/// </summary>
		public Color ColorSelectableNormal
		{
			get
			{
				return _colorSelectableNormal;
			}
			set
			{
				_colorSelectableNormal = value;
			}
		}

		public Color ColorSelectableHighlight
		{
			get
			{
				return _colorSelectableHighlight;
			}
			set
			{
				_colorSelectableHighlight = value;
			}
		}

		public Color ColorSelectablePressed
		{
			get
			{
				return _colorSelectablePressed;
			}
			set
			{
				_colorSelectablePressed = value;
			}
		}

		public Color ColorSelectableDisabled
		{
			get
			{
				return _colorSelectableDisabled;
			}
			set
			{
				_colorSelectableDisabled = value;
			}
		}

		public Color ColorGraphic
		{
			get
			{
				return _colorGraphic;
			}
			set
			{
				_colorGraphic = value;
			}
		}
	}
}
