using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation
{
  // The languages the app prefers, most preferred first; an empty ID stands for the system's language.
  // SetPreferredLanguage makes the first of them that is loaded the current language (before any is loaded, the first
  // is requested: LocalisationManager makes it current when it arrives).
  public class LocalisationLanguageSet : MonoBehaviour
  {
    #region Fields
    [SerializeField]
    private string[] _preferredLanguages = new string[] { "" };
    #endregion

    #region Properties
    public string[] PreferredLanguages
    {
      get { return _preferredLanguages; }
      set { _preferredLanguages = value; }
    }
    #endregion

    #region Public methods
    // first: the ID becomes the most preferred one, else the least preferred; an ID in the set is moved, not doubled.
    public void SetPreferredLanguageID(string id, bool first)
    {
      if (String.IsNullOrEmpty(id))
      {
        return;
      }

      List<string> preferred = _preferredLanguages != null ? new List<string>(_preferredLanguages) : new List<string>();
      preferred.Remove(id);
      if (first)
      {
        preferred.Insert(0, id);
      }
      else
      {
        preferred.Add(id);
      }
      _preferredLanguages = preferred.ToArray();
    }

    public void SetPreferredLanguage(bool forceSet)
    {
      LocalisationManager manager = LocalisationManager.Instance;
      if (manager == null || _preferredLanguages == null || _preferredLanguages.Length == 0)
      {
        return;
      }

      if (manager.Languages == null || manager.Languages.Count == 0)
      {
        manager.SetLanguage(GetLanguageID(_preferredLanguages[0]), forceSet);
        return;
      }

      foreach (string current in _preferredLanguages)
      {
        string id = GetLanguageID(current);
        if (manager.Languages.Find(x => x.ID == id) == null)
        {
          continue;
        }

        if (manager.SetLanguage(id, forceSet))
        {
          return;
        }
      }

      Debug.LogWarning("[LocalisationLanguageSet.SetPreferredLanguage] No preferred language loaded, keeping: "
        + (manager.Language != null ? manager.Language.ID : "none"));
    }
    #endregion

    #region Private methods
    private static string GetLanguageID(string id)
    {
      return String.IsNullOrEmpty(id) ? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName : id;
    }
    #endregion
  }
}
