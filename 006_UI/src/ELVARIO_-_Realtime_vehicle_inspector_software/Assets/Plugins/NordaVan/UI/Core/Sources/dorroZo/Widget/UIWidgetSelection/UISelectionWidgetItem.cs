/*
 * Represents one row of a selection list. It pushes a title ID to every localised text and
 * forwards the highlight flag to a BoolState. When OnClicked runs, it raises Clicked with itself
 * so the owner can map the row back to its model item.
 */
using System;
using NordaVan.TCore.TModel.States;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
using UnityEngine;

namespace NordaVan.TCoreUI.TUI
{
	public class UISelectionWidgetItem : MonoBehaviour
	{
		public event Action<UISelectionWidgetItem> Clicked;

		[SerializeField]
		private UILocalisedText[] _localisationTitles;
		[SerializeField]
		private BoolState _stateActive;

		public virtual string TitleID
		{
			set
			{
				if (_localisationTitles.NullOrEmptyGeneric())
				{
					return;
				}
				foreach (UILocalisedText localisedTitle in _localisationTitles)
				{
					localisedTitle.ID = value;
				}
			}
		}
		public virtual bool Active
		{
			set
			{
				if (_stateActive != null)
				{
					_stateActive.Value = value;
				}
			}
		}

		public void OnClicked()
		{
			if (Clicked != null)
			{
				Clicked(this);
			}
		}
	}
}
