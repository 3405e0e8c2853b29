/*
 * Builds one button item per available language under a container and marks the current language.
 * Start subscribes to LanguageChanged, LanguageCurrentModified and LanguagesChanged. It then
 * builds the list before applying the current language, so there are items to mark. Each item is
 * created from a prefab that must carry a UIPanelPreferencesLanguageItem. Its _onActivate delegate
 * is routed to HandleLanguageItemActivated, which asks the manager to switch language using the
 * ForceSetLanguage flag. On destroy, both the manager subscriptions and each child item's
 * _onActivate hook are removed.
 */
using System.Collections.Generic;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes;
using UnityEngine;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation.TUI
{
  public class UIPanelPreferencesLanguage : MonoBehaviour
  {
    [SerializeField]
    private Transform _transformLanguageItems;
    [SerializeField]
    private GameObject _prefabLanguageItem;
    [SerializeField]
    private bool _bForceSetLanguage;

    public Transform TransformLanguageItems
    {
      get => this._transformLanguageItems;
      set => this._transformLanguageItems = value;
    }

    public GameObject PrefabLanguageItem
    {
      get => this._prefabLanguageItem;
      set => this._prefabLanguageItem = value;
    }

    public bool ForceSetLanguage
    {
      get => this._bForceSetLanguage;
      set => this._bForceSetLanguage = value;
    }

    /// <summary>
    /// The order matters: HandleLanguagesChanged creates the items that HandleLanguageChanged then
    /// marks as active.
    /// </summary>
    private void Start()
    {
      if (SingletonCSharp<LocalisationManager>.Instance == null)
      {
        ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this, true, false);
      }
      else
      {
        this.Register();
        this.HandleLanguagesChanged(SingletonCSharp<LocalisationManager>.Instance.Languages);
        this.HandleLanguageChanged(SingletonCSharp<LocalisationManager>.Instance.Language);
      }
    }

    private void OnDestroy()
    {
      this.Unregister();
      // Children without a UIPanelPreferencesLanguageItem are skipped here and in every other loop
      // over the container.
      foreach (Transform languageItem in this._transformLanguageItems)
      {
        UIPanelPreferencesLanguageItem component = languageItem.gameObject.GetComponent<UIPanelPreferencesLanguageItem>();
        if (component != null)
          component._onActivate -= new DelegatesBasicTypes.DelegateStringArgument(this.HandleLanguageItemActivated);
      }
    }

    private void Register()
    {
      if (SingletonCSharp<LocalisationManager>.Instance == null)
        return;
      this.Unregister();
      SingletonCSharp<LocalisationManager>.Instance.LanguageChanged += new System.Action<LocalisationLanguage>(this.HandleLanguageChanged);
      SingletonCSharp<LocalisationManager>.Instance.LanguageCurrentModified += new System.Action<LocalisationLanguage>(this.HandleLanguageModified);
      SingletonCSharp<LocalisationManager>.Instance.LanguagesChanged += new System.Action<List<LocalisationLanguage>>(this.HandleLanguagesChanged);
    }

    private void Unregister()
    {
      if (SingletonCSharp<LocalisationManager>.Instance == null)
        return;
      SingletonCSharp<LocalisationManager>.Instance.LanguageChanged -= new System.Action<LocalisationLanguage>(this.HandleLanguageChanged);
      SingletonCSharp<LocalisationManager>.Instance.LanguageCurrentModified -= new System.Action<LocalisationLanguage>(this.HandleLanguageModified);
      SingletonCSharp<LocalisationManager>.Instance.LanguagesChanged -= new System.Action<List<LocalisationLanguage>>(this.HandleLanguagesChanged);
    }

    /// <summary>
    /// Exactly the items whose LanguageID equals the new ID get Active true; all others are set
    /// false, so a stale highlight is cleared.
    /// </summary>
    private void HandleLanguageChanged(LocalisationLanguage args)
    {
      if (args == null)
        return;
      foreach (Transform languageItem in this._transformLanguageItems)
      {
        UIPanelPreferencesLanguageItem component = languageItem.gameObject.GetComponent<UIPanelPreferencesLanguageItem>();
        if (component != null)
          component.Active = component.LanguageID == args.ID;
      }
    }

    /// <summary>
    /// Only the matching item's name and icon are refreshed; the Active state is left as it is.
    /// </summary>
    private void HandleLanguageModified(LocalisationLanguage args)
    {
      if (args == null)
        return;
      foreach (Transform languageItem in this._transformLanguageItems)
      {
        UIPanelPreferencesLanguageItem component = languageItem.gameObject.GetComponent<UIPanelPreferencesLanguageItem>();
        if (component != null && component.LanguageID == args.ID)
        {
          component.LanguageName = args.Name;
          component.Icon = args.Icon;
        }
      }
    }

    private void HandleLanguagesChanged(List<LocalisationLanguage> args)
    {
      // Old items are removed even when args is null, so a null list leaves the container empty
      // without changing whether the panel is shown.
      ComponentHelper.DestroyChildren(this._transformLanguageItems, true);
      if (args == null)
        return;
      // An empty language list hides this panel's whole GameObject; a non-empty one shows it
      // again.
      this.gameObject.SetActive(args.Count > 0);
      foreach (LocalisationLanguage localisationLanguage in args)
      {
        GameObject languageItem = Object.Instantiate<GameObject>(this._prefabLanguageItem);
        // worldPositionStays false keeps the prefab's local layout instead of its world position.
        languageItem.transform.SetParent(this._transformLanguageItems, false);
        UIPanelPreferencesLanguageItem component = languageItem.GetComponent<UIPanelPreferencesLanguageItem>();
        if (component != null)
        {
          // LanguageID is what selection compares against and what a click sends, so it must match
          // the language's ID exactly.
          component.LanguageName = localisationLanguage.Name;
          component.Icon = localisationLanguage.Icon;
          component.LanguageID = localisationLanguage.ID;
          component._onActivate += new DelegatesBasicTypes.DelegateStringArgument(this.HandleLanguageItemActivated);
        }
      }
      if (SingletonCSharp<LocalisationManager>.InstanceQuery == null)
        return;
      // Newly built items start unmarked, so the current language is applied again here.
      this.HandleLanguageChanged(SingletonCSharp<LocalisationManager>.InstanceQuery.Language);
    }

    private void HandleLanguageItemActivated(object sender, string languageID)
    {
      if (SingletonCSharp<LocalisationManager>.Instance == null)
        return;
      // The ID comes from the item that fired _onActivate; the force flag is passed through
      // unchanged.
      SingletonCSharp<LocalisationManager>.Instance.SetLanguage(languageID, this._bForceSetLanguage);
    }
  }
}
