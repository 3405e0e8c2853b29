/*
 * Keeps TrackingData.UserLanguage equal to the current localisation language's name.
 */
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using UnityEngine;
namespace NordaVan.Albevex.Tracking
{
	public class LanguageChangeListener : MonoBehaviour
	{
		private TrackingData Model
		{
			get;
			set;
		}

		private LocalisationManager LocalisationManager
		{
			get;
			set;
		}

		public void Initialize(TrackingData model, LocalisationManager localisationManager)
		{
			Model = model;
			LocalisationManager = localisationManager;
			// The current name is written once before subscribing, so the model holds a value even
			// if the language never changes.
			UpdateUserLanguage(LocalisationManager.Language.Name);
			LocalisationManager.LanguageChanged += HandleLanguageChange;
		}

		public void UpdateUserLanguage(string userLanguage)
		{
			Model.UserLanguage = userLanguage;
		}

		private void HandleLanguageChange(LocalisationLanguage localisationLanguage)
		{
			UpdateUserLanguage(localisationLanguage.Name);
		}
	}
}
