/*
 * Resolves a display string for the current localisation language and pushes it to a text
 * component of type T. On Start, if no LocalisationManager singleton exists, the component is
 * removed; otherwise it subscribes to language changes and renders at once. SetText looks up the
 * string named by ID, or the language's ID or Name, then applies the fail policy and an optional
 * lower or upper case conversion. It assigns the result through the virtual Text property, which
 * subclasses override to write the component before the base raises TextChanged. Changing ID or
 * ContentSet at runtime re-renders at once.
 */
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation.TUI
{
  public class UILocalisedTextBase<T> : MonoBehaviour where T : MonoBehaviour
  {
    [SerializeField]
    protected T _reference;
    [SerializeField]
    protected string _sID;
    [SerializeField]
    protected UILocalisedTextBase<T>.EUILocalisedTextContent _eContentSet;
    [SerializeField]
    protected UILocalisedTextBase<T>.SetType _setOnFail;
    [SerializeField]
    public StringArgumentEvent TextChanged;

    /// <summary>
    /// The base getter always returns null and the setter only raises TextChanged; subclasses write
    /// the component and then call this setter.
    /// </summary>
    public virtual string Text
    {
      get => null;
      set
      {
        if (this.TextChanged == null)
          return;
        this.TextChanged.Invoke(value);
      }
    }

    public T Reference
    {
      get
      {
        // Falls back to GetComponent<T> on the same GameObject; if that also finds nothing, the
        // warning repeats on every access.
        if (this._reference == null)
        {
          Debug.LogWarning("[UILocalisedTextBase.Reference] Reference not set on " + this.name, this);
          this._reference = this.GetComponent<T>();
        }
        return this._reference;
      }
      set => this._reference = value;
    }

    public UILocalisedTextBase<T>.EUILocalisedTextContent ContentSet
    {
      get => this._eContentSet;
      set
      {
        // Re-renders only on a real change and only when the manager exists, so assigning the same
        // value costs nothing.
        if (value == this._eContentSet)
          return;
        this._eContentSet = value;
        if (SingletonCSharp<LocalisationManager>.Instance == null)
          return;
        this.SetText(SingletonCSharp<LocalisationManager>.Instance.Language);
      }
    }

    public string ID
    {
      get => this._sID;
      set
      {
        if (value == this._sID)
          return;
        this._sID = value;
        if (SingletonCSharp<LocalisationManager>.Instance == null)
          return;
        this.SetText(SingletonCSharp<LocalisationManager>.Instance.Language);
      }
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
      SingletonCSharp<LocalisationManager>.Instance.LanguageChanged -= new System.Action<LocalisationLanguage>(this.HandleLanguageChanged);
      SingletonCSharp<LocalisationManager>.Instance.LanguageCurrentModified -= new System.Action<LocalisationLanguage>(this.HandleLanguageModified);
    }

    /// <summary>
    /// Example: with TextUpper, ID "menu.play" and a language that returns "Play", the result is
    /// "PLAY"; if the entry is missing and the fail policy is ID, the result is "MENU.PLAY".
    /// </summary>
    private void SetText(LocalisationLanguage language)
    {
      if (language == null || this.Reference == null)
        return;
      string text = null;
      switch (this._eContentSet)
      {
        case UILocalisedTextBase<T>.EUILocalisedTextContent.Text:
        case UILocalisedTextBase<T>.EUILocalisedTextContent.TextLower:
        case UILocalisedTextBase<T>.EUILocalisedTextContent.TextUpper:
          text = language.GetText(this._sID);
          if (text == null)
          {
            // A missing entry is only logged here; the null text then goes through the fail policy
            // below.
            Debug.LogWarning("[UILocalisedText.SetText] Can't find entry for " + this._sID + " in language " + language.ID + " for object " + this.name, this);
            break;
          }
          break;
        case UILocalisedTextBase<T>.EUILocalisedTextContent.LanguageID:
        case UILocalisedTextBase<T>.EUILocalisedTextContent.LanguageIDLower:
        case UILocalisedTextBase<T>.EUILocalisedTextContent.LanguageIDUpper:
          text = language.ID;
          break;
        case UILocalisedTextBase<T>.EUILocalisedTextContent.LanguageName:
        case UILocalisedTextBase<T>.EUILocalisedTextContent.LanguageNameLower:
        case UILocalisedTextBase<T>.EUILocalisedTextContent.LanguageNameUpper:
          text = language.Name;
          break;
      }
      // Nothing leaves whatever text is already shown and skips TextChanged; ID shows the raw key;
      // Empty blanks the text.
      if (text == null)
      {
        switch (this._setOnFail)
        {
          case UILocalisedTextBase<T>.SetType.Nothing:
            return;
          case UILocalisedTextBase<T>.SetType.ID:
            text = this.ID;
            break;
          case UILocalisedTextBase<T>.SetType.Empty:
            text = "";
            break;
        }
      }
      // Case conversion runs after the fail policy, so a fallback key is converted as well;
      // ToLower and ToUpper use the current culture.
      switch (this._eContentSet)
      {
        case UILocalisedTextBase<T>.EUILocalisedTextContent.LanguageIDLower:
        case UILocalisedTextBase<T>.EUILocalisedTextContent.LanguageNameLower:
        case UILocalisedTextBase<T>.EUILocalisedTextContent.TextLower:
          text = text.ToLower();
          break;
        case UILocalisedTextBase<T>.EUILocalisedTextContent.LanguageIDUpper:
        case UILocalisedTextBase<T>.EUILocalisedTextContent.LanguageNameUpper:
        case UILocalisedTextBase<T>.EUILocalisedTextContent.TextUpper:
          text = text.ToUpper();
          break;
      }
      // Goes through the virtual Text property, so the subclass writes the component and
      // TextChanged is raised with the same string.
      this.Text = text;
    }

    private void HandleLanguageChanged(LocalisationLanguage args) => this.SetText(args);

    private void HandleLanguageModified(LocalisationLanguage args) => this.SetText(args);

    /// <summary>
    /// Unity stores enum fields by their integer value, so reordering these members would change
    /// the setting of components already saved in scenes.
    /// </summary>
    public enum EUILocalisedTextContent
    {
      Text,
      LanguageID,
      LanguageIDLower,
      LanguageIDUpper,
      LanguageName,
      LanguageNameLower,
      LanguageNameUpper,
      TextLower,
      TextUpper,
    }

    public enum SetType
    {
      Nothing,
      ID,
      Empty,
    }
  }
}
