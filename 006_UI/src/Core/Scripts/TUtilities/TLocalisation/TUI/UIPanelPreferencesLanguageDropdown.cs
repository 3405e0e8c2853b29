/*
 * Drives a UIDropDownExtended that lists language names and switches language when the selection
 * changes. Because the dropdown shows names but the manager works with IDs,
 * _dropdownIndexToLanguageIDMap keeps option index i mapped to a language ID. The map is filled in
 * list order when languages change and rebuilt by name matching when the dropdown re-sorts.
 * Manager events move the selection or rename options through that map, and user selection goes
 * back through it to SetLanguage. Start needs both the manager and the dropdown; without either,
 * the whole GameObject is destroyed.
 */
using System.Collections.Generic;
using NordaVan.TCore.TUtilities;
using NordaVan.TCoreUI.TUI.TComponents;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation.TUI
{
  public class UIPanelPreferencesLanguageDropdown : MonoBehaviour
  {
    [SerializeField]
    private bool _bForceSetLanguage;
    [SerializeField]
    private UIDropDownExtended _uiDDExtendedLanguages;
    /// <summary>
    /// Must stay the same length and order as the dropdown options; entries are null for options
    /// whose name matched no language.
    /// </summary>
    private List<string> _dropdownIndexToLanguageIDMap = new List<string>();

    private void Start()
    {
      if (SingletonCSharp<LocalisationManager>.Instance == null || this._uiDDExtendedLanguages == null)
      {
        Object.Destroy(this.gameObject);
      }
      else
      {
        this.Register();
        this.HandleLanguagesChanged(SingletonCSharp<LocalisationManager>.Instance.Languages);
        this.HandleLanguageChanged(SingletonCSharp<LocalisationManager>.Instance.Language);
      }
    }

    private void OnDestroy() => this.Unregister();

    private void Register()
    {
      this.Unregister();
      if (SingletonCSharp<LocalisationManager>.Instance != null)
      {
        SingletonCSharp<LocalisationManager>.Instance.LanguageChanged += new System.Action<LocalisationLanguage>(this.HandleLanguageChanged);
        SingletonCSharp<LocalisationManager>.Instance.LanguageCurrentModified += new System.Action<LocalisationLanguage>(this.HandleLanguageModified);
        SingletonCSharp<LocalisationManager>.Instance.LanguagesChanged += new System.Action<List<LocalisationLanguage>>(this.HandleLanguagesChanged);
      }
      if (this._uiDDExtendedLanguages == null)
        return;
      // The value listener is not added here; HandleLanguagesChanged attaches it only after
      // options exist.
      this._uiDDExtendedLanguages.SortingChanged += new System.Action(this.HandleSortingChanged);
    }

    private void Unregister()
    {
      if (SingletonCSharp<LocalisationManager>.Instance != null)
      {
        SingletonCSharp<LocalisationManager>.Instance.LanguageChanged -= new System.Action<LocalisationLanguage>(this.HandleLanguageChanged);
        SingletonCSharp<LocalisationManager>.Instance.LanguageCurrentModified -= new System.Action<LocalisationLanguage>(this.HandleLanguageModified);
        SingletonCSharp<LocalisationManager>.Instance.LanguagesChanged -= new System.Action<List<LocalisationLanguage>>(this.HandleLanguagesChanged);
      }
      if (this._uiDDExtendedLanguages == null)
        return;
      // The value listener is removed here as well as in HandleLanguagesChanged, so a destroyed
      // panel no longer calls SetLanguage.
      this._uiDDExtendedLanguages.onValueChanged.RemoveListener(new UnityAction<int>(this.HandleValueChanged));
      this._uiDDExtendedLanguages.SortingChanged -= new System.Action(this.HandleSortingChanged);
    }

    /// <summary>
    /// Rebuilds the map from the shown option texts. For example, if sorting puts language B's name
    /// at index 0, entry 0 becomes B's ID. Equal names resolve to the first language found, and an
    /// unmatched name stores null, which HandleValueChanged ignores.
    /// </summary>
    private void HandleSortingChanged()
    {
      if (SingletonCSharp<LocalisationManager>.Instance == null)
        return;
      this._dropdownIndexToLanguageIDMap.Clear();
      List<LocalisationLanguage> languages = SingletonCSharp<LocalisationManager>.Instance.Languages;
      for (int index = 0; index < this._uiDDExtendedLanguages.options.Count; ++index)
      {
        string langugaeName = this._uiDDExtendedLanguages.options[index].text;
        LocalisationLanguage localisationLanguage = languages.Find(x => x.Name == langugaeName);
        if (localisationLanguage == null)
          Debug.LogWarning("[UIPanelPreferencesLanguageDropdown.HandleSortingChanged] Language not found for name: " + langugaeName);
        this._dropdownIndexToLanguageIDMap.Add(localisationLanguage != null ? localisationLanguage.ID : null);
      }
    }

    private void HandleLanguageChanged(LocalisationLanguage args)
    {
      if (args == null || this._uiDDExtendedLanguages == null)
        return;
      // The index is looked up in the map rather than the language list, so selection stays
      // correct after sorting.
      int index = this._dropdownIndexToLanguageIDMap.FindIndex(x => x == args.ID);
      if (index < 0 || index >= this._uiDDExtendedLanguages.options.Count)
        return;
      this._uiDDExtendedLanguages.value = index;
      this._uiDDExtendedLanguages.RefreshShownValue();
    }

    private void HandleLanguageModified(LocalisationLanguage args)
    {
      if (args == null || this._uiDDExtendedLanguages == null)
        return;
      int index = this._dropdownIndexToLanguageIDMap.FindIndex(x => x == args.ID);
      if (index < 0 || index >= this._uiDDExtendedLanguages.options.Count)
        return;
      // Only the option text changes; the map keeps the ID at that index, but a later re-sort
      // matches on the new name.
      this._uiDDExtendedLanguages.options[index].text = args.Name;
    }

    private void HandleLanguagesChanged(List<LocalisationLanguage> args)
    {
      if (this._uiDDExtendedLanguages == null)
        return;
      // The listener is detached while options are cleared and refilled, so the rebuild cannot
      // reach HandleValueChanged and trigger SetLanguage; with an empty list it stays detached.
      this._uiDDExtendedLanguages.onValueChanged.RemoveListener(new UnityAction<int>(this.HandleValueChanged));
      this._uiDDExtendedLanguages.ClearOptionsExtended();
      this._dropdownIndexToLanguageIDMap.Clear();
      if (args == null || args.Count == 0)
        return;
      List<string> options = new List<string>();
      foreach (LocalisationLanguage localisationLanguage in args)
      {
        options.Add(localisationLanguage.Name);
        this._dropdownIndexToLanguageIDMap.Add(localisationLanguage.ID);
      }
      this._uiDDExtendedLanguages.AddOptionsExtended(options);
      this._uiDDExtendedLanguages.onValueChanged.AddListener(new UnityAction<int>(this.HandleValueChanged));
    }

    private void HandleValueChanged(int index)
    {
      // Out-of-range indices and unmatched entries both give null, and nothing is changed.
      string languageID = index >= 0 && index < this._dropdownIndexToLanguageIDMap.Count ? this._dropdownIndexToLanguageIDMap[index] : null;
      if (languageID == null || SingletonCSharp<LocalisationManager>.Instance == null)
        return;
      SingletonCSharp<LocalisationManager>.Instance.SetLanguage(languageID, this._bForceSetLanguage);
    }
  }
}
