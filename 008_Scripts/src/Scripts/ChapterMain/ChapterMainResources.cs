/*
 * Loads the main resource object from ResourceManager and uses it for three badge images, two
 * external links and two galleries. At Start it subscribes to language changes and applies the
 * current language at once. Each image then shows the sprite found at that language's localized
 * path and is hidden when no sprite is found.
 */
using Albevex.Resource.Tier1;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using UnityEngine;
using UnityEngine.UI;

public class ChapterMainResources : MonoBehaviour
{
    [SerializeField]
    private GalleryManager _galleryManager;

    [SerializeField]
    private Image _imgWarranty;

    [SerializeField]
    private Image _imgMadeInGermany;

    [SerializeField]
    private Image _imgGreenEnergy;

    private ROMain _resource;

    public ROMain Resource
    {
        // Tries the lookup again on each access while no resource is loaded.
        get
        {
            if (_resource == null)
                GetResource();
            return _resource;
        }
    }

    private void Start()
    {
        GetResource();
        if (LocalisationManager.Instance != null)
        {
            LocalisationManager.Instance.LanguageChanged += HandleLanguageChanged;
            // Applies the current language now instead of waiting for the next change event.
            HandleLanguageChanged(LocalisationManager.Instance.Language);
        }
    }

    private void OnDestroy()
    {
        if (LocalisationManager.Instance != null)
        {
            // Removes the handler so the manager stops calling into this destroyed component.
            LocalisationManager.Instance.LanguageChanged -= HandleLanguageChanged;
        }
    }

    private void HandleLanguageChanged(LocalisationLanguage language)
    {
        // Without loaded resource data, the images keep their authored sprites.
        if (language == null || _resource == null)
            return;

        if (_imgWarranty != null)
        {
            string uri = language.GetText(_resource.ImagePathWarranty);
            SetImage(_imgWarranty, uri);
        }

        if (_imgGreenEnergy != null)
        {
            string uri = language.GetText(_resource.ImagePathGreenEnergy);
            SetImage(_imgGreenEnergy, uri);
        }

        if (_imgMadeInGermany != null)
        {
            string uri = language.GetText(_resource.ImagePathMadeInGermany);
            SetImage(_imgMadeInGermany, uri);
        }
    }

    private void SetImage(Image img, string path)
    {
        Sprite sprite = ResourceManager.Instance.GetSprite(path, true);
        // A path with no sprite hides the image's GameObject.
        img.gameObject.SetActive(sprite != null);
        img.sprite = sprite;
    }

    private void GetResource()
    {
        // Leaves _resource unchanged when there is no ResourceManager.
        if (ResourceManager.Instance == null)
            return;
        ResourceSourceDefinition resourceSourceDefinition = ResourceObjectHelper.GetResourceDefinitionMain();
        _resource = ResourceManager.Instance.GetSource<ROMain>(resourceSourceDefinition.ID);
    }

    public void OpenLinkYoutube()
    {
        // The link and gallery methods check _resource directly rather than through Resource, so
        // they do nothing until Start or the Resource getter has loaded it.
        if (_resource == null)
            return;
        OpenURLHelper.OpenURLLocalisedID(_resource.LinkYoutube);
    }

    public void OpenLinkFacebook()
    {
        Debug.Log("[ChapterMainResources.OpenLinkFacebook] _resource: " + _resource);
        if (_resource == null)
            return;
        OpenURLHelper.OpenURLLocalisedID(_resource.LinkFacebook);
    }

    public void OpenGalleryKomplettschutz()
    {
        ShowGallery("galleryCompleteProtection");
    }

    public void OpenGalleryRecycle()
    {
        ShowGallery("galleryRecycling");
    }

    private void ShowGallery(string galleryName)
    {
        // A missing resource, a missing manager or an unknown gallery name makes this do nothing.
        if (_resource == null || _galleryManager == null)
            return;
        Gallery gallery = _resource.GetGallery(galleryName);
        if (gallery == null)
        {
            return;
        }

        _galleryManager.Initialize(gallery.Items);
    }
}
