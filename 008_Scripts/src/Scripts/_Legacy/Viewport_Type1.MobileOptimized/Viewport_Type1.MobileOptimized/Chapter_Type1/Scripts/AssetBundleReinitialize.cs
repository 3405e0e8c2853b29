using UnityEngine;
using NordaVan.AssetBundles;
using NordaVan.TCore.TUtilities;

/// <summary>
/// Utility class to clear assetbundles and reinitialize after certain events.
/// </summary>
public class AssetBundleReinitialize : MonoBehaviour
{
    //  Methods:
    public void Reinitialize()
    {
        // The loader may be absent, and then nothing is cleared.
        if(SingletonMonoBehaviourNullablePersistent<AssetBundleLoader>.Instance != null)
        {
            SingletonMonoBehaviourNullablePersistent<AssetBundleLoader>.Instance.ClearAll(true);
        }
    }
}
