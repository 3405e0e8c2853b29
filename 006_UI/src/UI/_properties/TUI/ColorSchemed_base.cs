/*
 * Base for components that color one target from a scheme key. Start, and any real change to ID or
 * ColorManager, call the subclass's Apply. When no manager is assigned, the getter searches this
 * object and then its parents and caches the first one found.
 */
using NordaVan.TCoreUI.TUI.TComponents;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI
{
	public abstract class ColorSchemedObject : MonoBehaviour
	{
		[SerializeField]
		protected SOColorSchemeReference _ID;

		[SerializeField]
		protected ColorSchemeManager _colorManager;

		protected abstract void Apply();

		public SOColorSchemeReference ID
		{
			get
			{
				return _ID;
			}
			set
			{
				if (value == _ID)
				{
					return;
				}

				_ID = value;
				Apply();
			}
		}

		public ColorSchemeManager ColorManager
		{
			get
			{
				if (_colorManager == null)
				{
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
	}
}
