/*
 * Shows a sprite for the current localisation language on a UI Image and keeps it updated. On
 * Start, if no LocalisationManager singleton exists, the component is removed through
 * ComponentHelper. Otherwise it subscribes to LanguageChanged and LanguageCurrentModified and
 * applies the current language at once. Both handlers pass the language's ID and Icon to
 * SetSprite, which either uses that icon directly or loads a sprite from Resources under
 * ResourceSubFolder, keyed by the language ID. OnDestroy removes the subscriptions.
 */
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation.TUI
{
  public class UILocalisedSprite : MonoBehaviour
  {
    [SerializeField]
    private Image _uiImage;
    [SerializeField]
    private UILocalisedSprite.EUILocalisedIconContent _eContentSet;
    /// <summary>
    /// Read only in Resource mode, where it is the Resources folder searched for a sprite named
    /// after the language ID.
    /// </summary>
    [SerializeField]
    private string _sResourceSubFolder = "Localisation/Sprites/Flags";

    public Image Image
    {
      get => this._uiImage;
      set => this._uiImage = value;
    }

    public UILocalisedSprite.EUILocalisedIconContent ContentSet
    {
      get => this._eContentSet;
      set => this._eContentSet = value;
    }

    public string ResourceSubFolder
    {
      get => this._sResourceSubFolder;
      set => this._sResourceSubFolder = value;
    }

    private void Start()
    {
      if (SingletonCSharp<LocalisationManager>.Instance == null)
      {
        ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this, true, false);
      }
      else
      {
        this.Register();
        this.HandleLanguageChanged(SingletonCSharp<LocalisationManager>.Instance.Language);
      }
    }

    private void OnDestroy() => this.Unregister();

    private void Register()
    {
      // Removing first means a second Register call cannot add the handlers twice, because
      // removing a delegate that is not subscribed does nothing.
      this.Unregister();
      if (SingletonCSharp<LocalisationManager>.Instance == null)
        return;
      SingletonCSharp<LocalisationManager>.Instance.LanguageChanged += new System.Action<LocalisationLanguage>(this.HandleLanguageChanged);
      SingletonCSharp<LocalisationManager>.Instance.LanguageCurrentModified += new System.Action<LocalisationLanguage>(this.HandleLanguageModified);
    }

    private void Unregister()
    {
      if (SingletonCSharp<LocalisationManager>.Instance == null)
        return;
      // A new delegate instance still removes the earlier subscription, because delegates compare
      // equal by target and method.
      SingletonCSharp<LocalisationManager>.Instance.LanguageChanged -= new System.Action<LocalisationLanguage>(this.HandleLanguageChanged);
      SingletonCSharp<LocalisationManager>.Instance.LanguageCurrentModified -= new System.Action<LocalisationLanguage>(this.HandleLanguageModified);
    }

    private void SetSprite(string languageID, Sprite icon)
    {
      if (this._uiImage == null)
        return;
      // If the content set matches no case, sprite stays null and the image is cleared rather than
      // keeping a stale flag.
      Sprite sprite = null;
      switch (this._eContentSet)
      {
        case UILocalisedSprite.EUILocalisedIconContent.DefaultSprite:
          sprite = icon;
          break;
        case UILocalisedSprite.EUILocalisedIconContent.Resource:
          sprite = LocalisationHelper.LoadFlagSpriteFromResources(this._sResourceSubFolder, languageID);
          break;
      }
      this._uiImage.sprite = sprite;
    }

    private void HandleLanguageChanged(LocalisationLanguage args)
    {
      if (args == null)
        return;
      this.SetSprite(args.ID, args.Icon);
    }

    private void HandleLanguageModified(LocalisationLanguage args)
    {
      if (args == null)
        return;
      this.SetSprite(args.ID, args.Icon);
    }

    public enum EUILocalisedIconContent
    {
      DefaultSprite,
      Resource,
    }
  }
}
