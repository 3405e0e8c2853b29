using System;
using System.Globalization;
using UnityEngine;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation
{
	// Files that also import NordaVan.Albevex.SalesApp (which has its own LocalisationHelper) name that one by an alias.
	public static class LocalisationHelper
	{
		#region Culture
		// The specific culture of a language ID ("de" -> de-DE), for number and date formats; null when there is none.
		public static CultureInfo GetCultureInfo(string languageID)
		{
			if (String.IsNullOrEmpty(languageID))
			{
				return null;
			}
			try
			{
				return CultureInfo.CreateSpecificCulture(languageID);
			}
			catch (Exception e)
			{
				Debug.LogWarning("[LocalisationHelper.GetCultureInfo] No culture for language ID: " + languageID + " " + e.Message);
				return null;
			}
		}
		#endregion

		#region Resources
		public static Sprite LoadFlagSpriteFromResources(string folder, string languageID)
		{
			if (String.IsNullOrEmpty(languageID))
			{
				return null;
			}
			string path = String.IsNullOrEmpty(folder) ? languageID : folder.TrimEnd('/') + "/" + languageID;
			return Resources.Load<Sprite>(path);
		}
		#endregion

		#region Texts
		// The text of the ID in the current language; null when there is no current language or no such text.
		public static string GetLocalisedTextForCurrentLanguage(string id)
		{
			LocalisationManager manager = LocalisationManager.InstanceQuery;
			if (manager == null || manager.Language == null)
			{
				return null;
			}
			return manager.Language.GetText(id);
		}
		#endregion
	}
}
