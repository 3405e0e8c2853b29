/*
 * Loads the manifest in three stages, each kept in a field so that later frames resume where the
 * last one stopped. First it starts reading the manifest bundle from the URL the manager gives.
 * Once that bundle is open, it loads the asset named AssetBundleManifest from it. Finally it
 * passes the bundle and the manifest to the manager through SetManifest. Each failure finishes
 * with a negative code. It does not use AssetBundleReady, which finishes with
 * CodeManifestNotLoaded while the manager has no manifest.
 */
using UnityEngine;

namespace NordaVan.AssetBundles
{
    /// <summary>Loads the manifest bundle and the manifest in it, and hands it to the AssetBundleManager.</summary>
    public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
    {
#region Variables
        private AssetBundleManager _manager;
        private string _manifestAssetBundleName;
        private AssetBundleCreateRequest _bundleRequest;
        private AssetBundleRequest _assetRequest;
#endregion Variables

#region Methods
        public AssetBundleLoadManifestOperation(AssetBundleManager manager, string manifestAssetBundleName)
        {
            _manager = manager;
            _manifestAssetBundleName = manifestAssetBundleName;
        }

        protected override void Update()
        {
            if (_bundleRequest == null)
            {
                string url = _manager.GetAssetBundleURL(_manifestAssetBundleName);
                // Both the URL and the bundle name must be set; if either is empty, the operation
                // finishes with CodeNoURL before any file is read.
                if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(_manifestAssetBundleName))
                {
                    Debug.LogError("[AssetBundleLoadManifestOperation.Update] no asset bundle URL set");
                    Finish(CodeNoURL);
                    return;
                }
                // LoadFromFileAsync takes the URL as a local file path.
                _bundleRequest = AssetBundle.LoadFromFileAsync(url);
            }

            if (_assetRequest == null)
            {
                if (!_bundleRequest.isDone)
                {
                    return;
                }
                AssetBundle bundle = _bundleRequest.assetBundle;
                if (bundle == null)
                {
                    Finish(CodeManifestNotLoaded);
                    return;
                }
                _assetRequest = bundle.LoadAssetAsync<AssetBundleManifest>("AssetBundleManifest");
            }

            if (!_assetRequest.isDone)
            {
                return;
            }
            AssetBundleManifest manifest = _assetRequest.asset as AssetBundleManifest;
            if (manifest == null)
            {
                // The bundle held no manifest, and the manager never receives it, so it is
                // unloaded together with any objects loaded from it.
                _bundleRequest.assetBundle.Unload(true);
                Finish(CodeManifestNotLoaded);
                return;
            }
            _manager.SetManifest(_bundleRequest.assetBundle, manifest);
            Finish(CodeSuccess);
        }
#endregion Methods
    }
}
