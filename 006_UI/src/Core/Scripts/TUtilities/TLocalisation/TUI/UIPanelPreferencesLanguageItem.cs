/*
 * Base for one selectable language entry. The panel sets its name, icon, ID and Active state, and
 * listens on _onActivate to learn which language was picked.
 */
using NordaVan.TCore.TUtilities.TTypes;
using UnityEngine;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation.TUI
{
  public abstract class UIPanelPreferencesLanguageItem : MonoBehaviour
  {
    private string _sLanguagID;
    public DelegatesBasicTypes.DelegateStringArgument _onActivate;

    public abstract Sprite Icon { get; set; }

    public abstract string LanguageName { get; set; }

    public virtual string LanguageID
    {
      get => this._sLanguagID;
      set => this._sLanguagID = value;
    }

    public abstract bool Active { get; set; }

    /// <summary>
    /// Subclasses or a UI event call this; it passes itself as sender and the stored LanguageID.
    /// </summary>
    public void InvokeOnActivate()
    {
      if (this._onActivate == null)
        return;
      this._onActivate(this, this.LanguageID);
    }
  }
}
