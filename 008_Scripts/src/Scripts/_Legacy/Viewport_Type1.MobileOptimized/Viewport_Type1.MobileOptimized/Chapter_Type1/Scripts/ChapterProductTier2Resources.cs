/*
 * Sets up a tier 2 product scene. Initialize fetches the tier 2 resource source, looks up the
 * product by the enum's name, and shows or hides the info text, the title and the datasheet, link
 * and additional-products buttons to match its data. It then subscribes to language changes and
 * applies the current language at once, checking again whether the title has text in that
 * language; OnDestroy removes the subscription. The button handlers open the datasheet PDF or the
 * external link by localisation ID, or load the additional products scene.
 */
using UnityEngine;
using NordaVan.TCore.TUtilities;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
using Albevex.Resource.Tier2;

/// <summary>
/// Product resources for "tier 2" type.
/// </summary>
public class ChapterProductTier2Resources : ChapterProductResources
{
    //  Methods:
    public override void Initialize(EProductType module)
    {
        GetResources();

        if(_resource != null)
        {
            _currentProduct = _resource.GetProduct(module.ToString());
            UpdateElements();
        }

        if(SingletonCSharp<LocalisationManager>.Instance != null)
        {
            // Calling the handler right after subscribing applies the current language without
            // waiting for a change event.
            SingletonCSharp<LocalisationManager>.Instance.LanguageChanged += HandleLanguageChanged;
            HandleLanguageChanged(SingletonCSharp<LocalisationManager>.Instance.Language);
        }
    }

    void OnDestroy()
    {
        if(SingletonCSharp<LocalisationManager>.Instance != null)
        {
            SingletonCSharp<LocalisationManager>.Instance.LanguageChanged -= HandleLanguageChanged;
        }
    }

    public override void LoadAssetBundle(Transform parent)
    {
        if(_resource == null || _currentProduct == null)
        {
            return;
        }

        LoadAssetBundle(_currentProduct.AssetBundleName, _currentProduct.AssetBundlePrefab, parent);
    }

    private void UpdateElements()
    {
        if(_currentProduct == null)
        {
            Debug.LogError("[ChapterProductTier2Resources] No product found!");
            return;
        }

        if(_menuBarControl != null)
        {
            _menuBarControl.HeaderLocalised = _currentProduct.Title;
        }

        // Presence is judged on the localisation IDs themselves; the language handler later checks
        // the title again against its text in the active language.
        bool descriptionPresent = !string.IsNullOrEmpty(_currentProduct.Description);
        bool titlePresent = !string.IsNullOrEmpty(_currentProduct.TitleTextbox);
        if(_infoTextPanel != null)
        {
            // The panel is shown if either text is present, so a title without a description keeps
            // the panel visible but hides the content text.
            _infoTextPanel.SetActive(descriptionPresent || titlePresent);
        }

        if(_localisedTextContent != null)
        {
            _localisedTextContent.gameObject.SetActive(descriptionPresent);
            // The ID is assigned even when the text is hidden, so the component always holds the
            // current product's ID.
            _localisedTextContent.ID = _currentProduct.Description;
        }

        if(_localisedTextTitle != null)
        {
            _localisedTextTitle.gameObject.SetActive(titlePresent);
            _localisedTextTitle.ID = _currentProduct.TitleTextbox;
        }

        if(_buttonAdditionalProducts != null)
        {
            _buttonAdditionalProducts.SetActive(_currentProduct.HasProductLink);
        }

        if(_buttonDatasheet != null)
        {
            _buttonDatasheet.SetActive(_currentProduct.Datasheet != null);
        }

        if(_buttonLink != null)
        {
            _buttonLink.SetActive(_currentProduct.Link != null);
        }
    }

    private void HandleLanguageChanged(LocalisationLanguage language)
    {
        if(language == null || _currentProduct == null)
        {
            return;
        }

        if(_localisedTextTitle != null)
        {
            // A title ID with no text in this language hides the title, even if UpdateElements
            // showed it because the ID was non-empty.
            _localisedTextTitle.gameObject.SetActive(!string.IsNullOrEmpty(language.GetText(_currentProduct.TitleTextbox)));
        }
    }

    private void GetResources()
    {
        if(SingletonCSharp<ResourceManager>.Instance == null)
        {
            return;
        }

        ResourceSourceDefinition def = ResourceObjectHelper.GetResourceDefinitionProductTier2();
        _resource = SingletonCSharp<ResourceManager>.Instance.GetSource<ROProductTier2>(def.ID);
    }

    public void OnDatasheetOpen()
    {
        if(_currentProduct == null)
        {
            Debug.LogError("[ChapterProductTier2Resources.OnDatasheetOpen] No product found!");
            return;
        }

        // Datasheet holds a localisation ID that is handed to the PDF helper.
        OpenPDFHelper.OpenPDFLocalisedID(_currentProduct.Datasheet);
    }

    public void LoadAdditionalProductsScene()
    {
        // Loads the fixed Additional product type, whatever the current product is.
        SceneStackInterface.LoadProductStatic(EProductType.Additional);
    }

    public void OpenExernalLink()
    {
        if(_resource == null)
        {
            return;
        }
        
        OpenURLHelper.OpenURLLocalisedID(_currentProduct.Link);
    }

    //  Members:
    [SerializeField] private MenuBarControlsInterface _menuBarControl;
    [Header("Infotext")]
    [SerializeField] private GameObject _infoTextPanel;
    [SerializeField] private UILocalisedText _localisedTextContent;
    [SerializeField] private UILocalisedText _localisedTextTitle;
    [Header("Buttons")]
    [SerializeField] private GameObject _buttonAdditionalProducts;
    [SerializeField] private GameObject _buttonDatasheet;
    [SerializeField] private GameObject _buttonLink;

    private ROProductTier2 _resource;
    private Product _currentProduct;
}
