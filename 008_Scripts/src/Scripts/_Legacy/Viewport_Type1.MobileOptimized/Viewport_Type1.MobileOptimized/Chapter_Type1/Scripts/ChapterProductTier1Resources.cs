/*
 * Sets up a tier 1 product scene from the tier 1 resource source. Initialize looks up the product
 * by the enum's name, then passes its arguments, title, gallery flag and carousel items to the
 * scene's UI components. LoadAssetBundle and LoadAdditionalContent both depend on that lookup and
 * return early without it, so Initialize must run first, as LoadProductScene does. Galleries are
 * resolved by name from the same source and handed to the GalleryManager found in the scene.
 */
using UnityEngine;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using Albevex.Resource.Tier1;

/// <summary>
/// Product resources for "tier 1" type.
/// </summary>
public class ChapterProductTier1Resources : ChapterProductResources
{
    //  Methods:    
    public override void Initialize(EProductType type)
    {        
        _galleryManager = FindObjectOfType<GalleryManager>();        
        GetResources();
        if(_resource != null)
        {
            // Product IDs are matched by the enum's name text, so EProductType.Module looks up
            // "Module".
            _currentProduct = _resource.GetProduct(type.ToString());
            _argumentManager.Initialize(_currentProduct.Arguments);

            if(_menuBarControl != null)
            {
                _menuBarControl.HeaderLocalised = _currentProduct.Title;
            }

            // The gallery button is shown only when the product names a gallery.
            _goGalleryButton.SetActive(_currentProduct.Gallery != null);
            _objectCarrousel.Initialize(_currentProduct.CarrouselItems);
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

    public override void LoadAdditionalContent(Transform parent)
    {
        base.LoadAdditionalContent(parent);

        if(_resource == null || _currentProduct == null || DotNetHelper.NullOrEmptyGeneric(_additionalObjects))
        {
            return;
        }

        // Load additional content based on product ID:
        foreach(AdditionalObject add in _additionalObjects)
        {
            // Every additional object whose SceneID equals the product ID is instantiated, so
            // several prefabs can share one ID.
            if(_currentProduct.ID == add.SceneID)
            {
                Instantiate(add.Prefab, parent);
            }
        }
    }

    private void GetResources()
    {
        if(SingletonCSharp<ResourceManager>.Instance == null)
        {
            return;
        }

        // Without a resource manager _resource stays null, which makes Initialize and both loaders
        // do nothing.
        ResourceSourceDefinition def = ResourceObjectHelper.GetResourceDefinitionProductTier1();
        _resource = SingletonCSharp<ResourceManager>.Instance.GetSource<ROProductTier1>(def.ID);
    }

    public void OnShowTier1Gallery()
    {
        if(_currentProduct == null)
        {
            return;
        }

        ShowGallery(_currentProduct.Gallery);
    }

    public void ShowGallery(string galleryName)
    {
        if(_resource == null || _galleryManager == null)
        {
            return;
        }

        // An unknown gallery name returns null here and nothing is shown.
        Gallery gallery = _resource.GetGallery(galleryName);
        if(gallery == null)
        {
            return;
        }

        _galleryManager.Initialize(gallery.Items);
    }

    //  Members:
    [SerializeField] private MenuBarControlsInterface _menuBarControl;
    [SerializeField] private ArgumentManager _argumentManager;
    [SerializeField] private NordaVan.Albevex.CreateObjectCarrousel _objectCarrousel;
    [SerializeField] private GameObject _goGalleryButton;
    [SerializeField] private AdditionalObject[] _additionalObjects;
        
    private GalleryManager _galleryManager;
    private ROProductTier1 _resource;
    private Product _currentProduct;

    [System.Serializable]
    public class AdditionalObject
    {
        //  Properties:
        public string SceneID => _sceneID;
        public GameObject Prefab => _additionalPrefab;

        //  Members:
        [SerializeField] private string _sceneID;
        [SerializeField] private GameObject _additionalPrefab;
    }
}
