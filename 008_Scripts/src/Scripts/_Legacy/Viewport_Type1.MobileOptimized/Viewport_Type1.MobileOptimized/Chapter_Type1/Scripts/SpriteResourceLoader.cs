/*
 * Shows on an Image the sprite whose resource ID is the localised text of a configured
 * localisation ID. It reloads the sprite on every language change and unloads the last loaded
 * sprite on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using NordaVan.TCore.TUtilities;
using NordaVan.TCoreContent.TUtilities.TLocalisation;

/// <summary>
/// Data object that loads a sprite by a given localisation ID.
/// </summary>
public class SpriteResourceLoader : MonoBehaviour
{
    //  Methods:
    void Start()
    {
        if(SingletonCSharp<LocalisationManager>.Instance == null)
        {
            return;
        }

        // Start subscribes and then applies the current language at once; with no localisation
        // manager it does neither.
        SingletonCSharp<LocalisationManager>.Instance.LanguageChanged += HandleLanguageChanged;
        HandleLanguageChanged(SingletonCSharp<LocalisationManager>.Instance.Language);
    }

    void OnDestroy()
    {
        // Unloads only the ID recorded by the last successful Load.
        if(!string.IsNullOrEmpty(_idCurrent) && SingletonCSharp<ResourceManager>.InstanceQuery != null)
        {
            SingletonCSharp<ResourceManager>.InstanceQuery.UnloadSprites(new[] { _idCurrent });
        }
    }

    public void HandleLanguageChanged(LocalisationLanguage language)
    {
        if(_image == null || language == null)
        {
            return;
        }

        string id = language.GetText(_localisationID);
        Load(id);
    }

    public void Load(string id)
    {
        if(string.IsNullOrEmpty(id))
        {
            return;
        }

        // _idCurrent changes only when a sprite is found, so a failed lookup keeps the previous
        // sprite and ID.
        Sprite sprite = SingletonCSharp<ResourceManager>.Instance.GetSprite(id, false);
        if(sprite == null)
        {
            return;
        }

        _idCurrent = id;
        _image.sprite = sprite;
    }

    //  Members:
    [SerializeField] private string _localisationID;
    [SerializeField] private Image _image;    

    private string _idCurrent;
}
