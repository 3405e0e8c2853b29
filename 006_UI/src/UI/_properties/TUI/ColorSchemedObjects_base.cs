/*
 * Base for components that color a list of items from one scheme manager. Start, and any real
 * change through the Items or ColorManager setters, call Apply. Apply gives the manager to each
 * item's own Apply.
 */
using System;
using NordaVan.TCoreUI.TUI.TComponents;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCoreUI.TUI
{
	[Serializable]
	public class ColorSchemedObjectsItem
	{
		[SerializeField]
		protected SOColorSchemeReference _ID;

		public SOColorSchemeReference ID
		{
			get
			{
				return _ID;
			}
			set
			{
				_ID = value;
			}
		}

		/// <summary>
		/// Default does nothing; subclasses override it to pull their data from the manager.
		/// </summary>
		public virtual void Apply(ColorSchemeManager colorManager)
		{
		}
	}

	public abstract class ColorSchemedObjects<T> : MonoBehaviour where T : ColorSchemedObjectsItem
	{
		[SerializeField]
		protected ColorSchemeManager _colorManager;

		[SerializeField]
		protected T[] _items;

		public T[] Items
		{
			get
			{
				return _items;
			}
			set
			{
				// Assigning the same array reference does not reapply, so in-place edits to the
				// array need another trigger.
				if (value == _items)
				{
					return;
				}

				_items = value;
				Apply();
			}
		}

		public ColorSchemeManager ColorManager
		{
			get
			{
				if (_colorManager == null)
				{
					// GetComponentInParent checks this object first, then its parents; while
					// nothing is found, the search repeats on every access.
					_colorManager = transform.GetComponentInParent<ColorSchemeManager>();
				}

				return _colorManager;
			}
			set
			{
				if (value == _colorManager)
				{
					return;
				}

				_colorManager = value;
				Apply();
			}
		}

		private void Start()
		{
			Apply();
		}

		protected virtual void Apply()
		{
			ColorSchemeManager colorManager = ColorManager;

			// With no items or no manager, items keep whatever they resolved earlier.
			if (_items.NullOrEmpty() || colorManager == null)
			{
				return;
			}

			foreach (T item in _items)
			{
				item.Apply(colorManager);
			}
		}
	}
}
