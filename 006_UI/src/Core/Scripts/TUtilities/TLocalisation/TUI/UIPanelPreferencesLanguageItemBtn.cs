/*
 * A language item built from a legacy UI Image, Text and Button, where being active means the
 * entry is shown as the current choice.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.TCoreContent.TUtilities.TLocalisation.TUI
{
  public class UIPanelPreferencesLanguageItemBtn : UIPanelPreferencesLanguageItem
  {
    public Image _uiImageFlagIcon;
    public Text _uiTextLanguage;
    public Button _uiButton;
    [SerializeField]
    private bool _setFontStyle = true;

    public override Sprite Icon
    {
      get => this._uiImageFlagIcon == null ? null : this._uiImageFlagIcon.sprite;
      set
      {
        if (this._uiImageFlagIcon == null)
          return;
        this._uiImageFlagIcon.sprite = value;
      }
    }

    public override string LanguageName
    {
      get => this._uiTextLanguage == null ? null : this._uiTextLanguage.text;
      set
      {
        if (this._uiTextLanguage == null)
          return;
        this._uiTextLanguage.text = value;
      }
    }

    /// <summary>
    /// The getter always reports false. The setter makes the active entry bold when _setFontStyle
    /// is on and non-interactable, so the current language cannot be picked again, while the other
    /// entries stay clickable.
    /// </summary>
    public override bool Active
    {
      get => false;
      set
      {
        if (this._setFontStyle)
          this._uiTextLanguage.fontStyle = value ? FontStyle.Bold : FontStyle.Normal;
        this._uiButton.interactable = !value;
      }
    }
  }
}
