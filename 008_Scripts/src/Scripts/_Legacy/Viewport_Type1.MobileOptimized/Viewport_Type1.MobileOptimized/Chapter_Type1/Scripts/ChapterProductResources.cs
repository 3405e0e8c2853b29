using UnityEngine;
using NordaVan.AssetBundles;

/// <summary>
/// Parent class for product resource initialization for chapter product scenes. Each product resides in its own scene and scene type.
/// </summary>
public abstract class ChapterProductResources : MonoBehaviour
{
    //  Properties:
    protected AssetBundleLoader BundleLoader
    {
        // The loader is found on first use and cached. While none exists, every access searches
        // again and returns null.
        get
        {
            if(_bundleLoader == null)
            {
                _bundleLoader = FindObjectOfType<AssetBundleLoader>();
            }

            return _bundleLoader;
        }
    }

    //  Methods:
    public abstract void Initialize(EProductType type);
    public abstract void LoadAssetBundle(Transform parent);

    /// <summary>
    /// Empty by default, so subclasses without extra content need not override it.
    /// </summary>
    public virtual void LoadAdditionalContent(Transform parent)
    {
    }

    /// <summary>
    /// Loads a AB to the specified parent.
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <param name="assetName"></param>
    /// <param name="parent"></param>
    protected void LoadAssetBundle(string assetBundleName, string assetName, Transform parent)
    {
        // An empty bundle or asset name means there is nothing to load.
        if(string.IsNullOrEmpty(assetBundleName) || string.IsNullOrEmpty(assetName))
        {
            return;
        }

        // The load callback reads this field, so it must still hold this parent when the load
        // finishes.
        _assetBundleParent = parent;
        BundleLoader.LoadAsset<GameObject>(assetBundleName,
                                           assetName,
                                           HandleAssetBundleLoaded);
    }

    /// <summary>
    /// A load that returns no object is only logged.
    /// </summary>
    private void HandleAssetBundleLoaded(AssetBundleLoader.AssetLoadResult arg)
    {
        Debug.Log("[ChapterProductResources.HandleAssetBundleLoaded] arg " + arg);
        if(arg.Object != null)
        {
            Instantiate(arg.Object, _assetBundleParent);
        }
    }

    //  Members:
    protected Transform _assetBundleParent;
    protected AssetBundleLoader _bundleLoader;
}
