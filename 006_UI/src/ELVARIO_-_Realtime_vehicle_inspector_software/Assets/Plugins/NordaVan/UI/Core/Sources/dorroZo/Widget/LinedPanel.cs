/*
 * Shows one of four corner objects according to a quadrant value, and writes the same string to
 * every Text in a top or bottom group. The quadrant chosen in the inspector is applied at Start
 * only if nothing set Quadrant earlier.
 */
using System.Collections.Generic;
using NordaVan.TCore.TDebug;
using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI
{
	public class LinedPanel : MonoBehaviour
	{
		public enum PanelQuadrant
		{
			None,
			TopLeft,
			TopRight,
			BotomLeft,
            BottomRight
		}

		[SerializeField]
		private GameObject _goTopLeft;
		[SerializeField]
		private GameObject _goTopRight;
		[SerializeField]
		private GameObject _goBottomLeft;
		[SerializeField]
		private GameObject _goBottomRight;

		[SerializeField]
		private Text[] _textsTop;
		[SerializeField]
		private Text[] _textsBottom;

		[SerializeField]
		private PanelQuadrant _quadrantInitial;

		public string TextTop { set { SetText(_textsTop, value); } }
		public string TextBottom { set { SetText(_textsBottom, value); } }
		/// <summary>
		/// Each assigned corner object is active only when it matches, and None turns all of them
		/// off. Assigning the current value, including None before anything else is set, changes
		/// nothing.
		/// </summary>
		public PanelQuadrant Quadrant
		{
			set
			{
				if (value == _quadrant)
				{
					return;
				}
				_quadrant = value;
				if (_goTopLeft != null)
				{
					_goTopLeft.SetActive(_quadrant == PanelQuadrant.TopLeft);
				}
				if (_goTopRight != null)
				{
					_goTopRight.SetActive(_quadrant == PanelQuadrant.TopRight);
				}
				if (_goBottomLeft != null)
				{
					_goBottomLeft.SetActive(_quadrant == PanelQuadrant.BotomLeft);
				}
				if (_goBottomRight != null)
				{
					_goBottomRight.SetActive(_quadrant == PanelQuadrant.BottomRight);
				}
			}
		}
		private PanelQuadrant _quadrant;
		private UILocalisedText[] _texts;

		private void Start()
		{
			// _quadrant starts as None, so a value set before Start takes precedence; an initial
			// value of None leaves the corner objects as the scene has them.
			if (_quadrant == PanelQuadrant.None)
			{
				Quadrant = _quadrantInitial;
			}
		}

		/// <summary>
		/// Writes the same string to every non-null entry and does nothing for a null group.
		/// </summary>
		private void SetText(IEnumerable<Text> texts, string value)
		{
			if (texts == null)
			{
				return;
			}
			foreach (Text text in texts)
			{
				if (text != null)
				{
					text.text = value;
				}
			}
		}
	}
}
