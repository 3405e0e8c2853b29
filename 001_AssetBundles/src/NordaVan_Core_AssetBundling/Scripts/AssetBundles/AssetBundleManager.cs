/*
 * Tracks each requested bundle in one of two dictionaries: a name sits in the loading one while
 * its AssetBundleCreateRequest runs, and in the loaded one once that request has produced a
 * bundle. RequestAssetBundle starts file loads for a bundle and the dependencies the manifest
 * lists. GetAssetBundleState is the only place a finished request is moved across, so something
 * must poll it, as the load operations do each frame. The manifest is only stored through
 * SetManifest, and dependencies are followed only once it is set.
 */
using System.Collections.Generic;
using UnityEngine;
using NordaVan.TCore.TUtilities;

namespace NordaVan.AssetBundles
{
    /// <summary>
    /// Loads asset bundles, their dependencies and the manifest from BaseDownloadingURL (a path or a file:// URL).
    /// The manifest bundle is named after the last folder of that URL (the folder the bundles were built into),
    /// unless a name is set.
    /// </summary>
    public class AssetBundleManager : SingletonMonoBehaviourNullablePersistent<AssetBundleManager>
    {
        /// <summary>
        /// The state of a bundle when it is polled; a name that was never requested, or was dropped
        /// by Clear, reports Failed rather than Loading.
        /// </summary>
        public enum EBundleState
        {
            Loading,
            Loaded,
            Failed
        }

#region SerializeField
        [SerializeField]
        private string _manifestAssetBundleName = "";
#endregion SerializeField

#region Variables
        private string _baseDownloadingURL;
        private AssetBundle _manifestBundle;
        private AssetBundleManifest _manifest;
        /// <summary>
        /// Only non-null bundles are stored here, and a name is never in this dictionary and the
        /// loading one at the same time.
        /// </summary>
        private Dictionary<string, AssetBundle> _loadedBundles = new Dictionary<string, AssetBundle>();
        private Dictionary<string, AssetBundleCreateRequest> _loadingBundles = new Dictionary<string, AssetBundleCreateRequest>();
#endregion Variables

#region Get&Set
        public string BaseDownloadingURL
        {
            get { return _baseDownloadingURL; }
            set { _baseDownloadingURL = value; }
        }

        public bool HasManifest { get { return _manifest != null; } }

        private string ManifestAssetBundleName
        {
            get
            {
                // An explicit name wins, and with no URL the empty field is returned; otherwise
                // "C:/Out/Windows/" is trimmed to "C:/Out/Windows", giving "Windows". A URL with
                // no separator yields -1 + 1 = 0, so the whole string is used.
                if (!string.IsNullOrEmpty(_manifestAssetBundleName) || string.IsNullOrEmpty(_baseDownloadingURL))
                {
                    return _manifestAssetBundleName;
                }
                string url = _baseDownloadingURL.TrimEnd('/', '\\');
                return url.Substring(url.LastIndexOfAny(new[] { '/', '\\' }) + 1);
            }
        }
#endregion Get&Set

#region Method - Unity
        private void Awake()
        {
            SingletonMonoBehaviourHelper.IsValidSingleton(AssetBundleManager.Instance, this);
        }
#endregion Method - Unity

#region Method - C#
        internal string GetAssetBundleURL(string assetBundleName)
        {
            if (string.IsNullOrEmpty(_baseDownloadingURL))
            {
                // With no base URL there is no path to build.
                return null;
            }
            string url = _baseDownloadingURL.TrimEnd('/', '\\') + "/" + assetBundleName;
            return url.StartsWith("file://", System.StringComparison.OrdinalIgnoreCase) ? new System.Uri(url).LocalPath : url;
        }

        /// <summary>Loads the manifest (again: a loaded one is released first).</summary>
        public AssetBundleLoadManifestOperation Initialize()
        {
            // While the new manifest loads, HasManifest is false, so operations that check
            // readiness finish with CodeManifestNotLoaded.
            ReleaseManifest();
            return new AssetBundleLoadManifestOperation(this, ManifestAssetBundleName);
        }

        public AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, System.Type type)
        {
            if (string.IsNullOrEmpty(assetBundleName))
            {
                // The caller gets null instead of an operation, so it must check before yielding
                // on it.
                return null;
            }
            return new AssetBundleLoadAssetOperation(this, assetBundleName, assetName, type);
        }

        public AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
        {
            if (string.IsNullOrEmpty(assetBundleName) || string.IsNullOrEmpty(levelName))
            {
                return null;
            }
            return new AssetBundleLoadLevelOperation(this, assetBundleName, levelName, isAdditive);
        }

        public bool IsLoadingAssetBundle(string assetBundleName)
        {
            return assetBundleName != null && _loadingBundles.ContainsKey(assetBundleName);
        }

        public bool IsAssetBundleLoaded(string assetBundleName)
        {
            AssetBundle bundle;
            // The bundle != null test uses Unity's null check, so a bundle that has been destroyed
            // counts as not loaded.
            return assetBundleName != null && _loadedBundles.TryGetValue(assetBundleName, out bundle) && bundle != null;
        }

        internal AssetBundle GetLoadedAssetBundle(string assetBundleName)
        {
            AssetBundle bundle;
            return IsAssetBundleLoaded(assetBundleName) && _loadedBundles.TryGetValue(assetBundleName, out bundle) ? bundle : null;
        }

        /// <summary>Unloads every bundle (keeping the objects loaded from them), and the manifest if asked.</summary>
        public void Clear(bool removeManifest)
        {
            foreach (AssetBundle bundle in _loadedBundles.Values)
            {
                if (bundle != null)
                {
                    bundle.Unload(false);
                }
            }
            // Requests still in flight are dropped as well, and any bundle they already hold is
            // unloaded.
            foreach (AssetBundleCreateRequest request in _loadingBundles.Values)
            {
                if (request.assetBundle != null)
                {
                    request.assetBundle.Unload(false);
                }
            }
            // After this, an operation that is still waiting finds its bundle in neither
            // dictionary and sees Failed.
            _loadedBundles.Clear();
            _loadingBundles.Clear();

            // The manifest is kept unless asked, so dependencies can still be resolved on later
            // requests.
            if (removeManifest)
            {
                ReleaseManifest();
            }
        }

        /// <summary>Starts loading the bundle and its dependencies unless loaded or loading.</summary>
        internal void RequestAssetBundle(string assetBundleName)
        {
            // The bundle itself is requested first, then every dependency the manifest returns;
            // without a manifest, only the named bundle is loaded.
            RequestSingleAssetBundle(assetBundleName);
            if (_manifest != null)
            {
                foreach (string dependency in _manifest.GetAllDependencies(assetBundleName))
                {
                    RequestSingleAssetBundle(dependency);
                }
            }
        }

        /// <summary>The state of the bundle together with its dependencies.</summary>
        internal EBundleState GetAssetBundleState(string assetBundleName)
        {
            // For example, if the bundle is Loaded but its first dependency is Loading, the result
            // is Loading; if that dependency is Loaded and the next is Failed, the result is
            // Failed. The first dependency that is not Loaded decides.
            EBundleState state = GetSingleAssetBundleState(assetBundleName);
            // Dependencies are polled only after the bundle itself is loaded; until then, the
            // bundle's own state is returned.
            if (state == EBundleState.Loaded && _manifest != null)
            {
                foreach (string dependency in _manifest.GetAllDependencies(assetBundleName))
                {
                    EBundleState dependencyState = GetSingleAssetBundleState(dependency);
                    if (dependencyState != EBundleState.Loaded)
                    {
                        return dependencyState;
                    }
                }
            }
            return state;
        }

        internal void SetManifest(AssetBundle manifestBundle, AssetBundleManifest manifest)
        {
            _manifestBundle = manifestBundle;
            // HasManifest follows this field, so passing a null manifest clears it.
            _manifest = manifest;
        }

        private void RequestSingleAssetBundle(string assetBundleName)
        {
            // Names already loaded or loading are skipped, so a dependency shared by several
            // bundles is loaded only once.
            if (IsAssetBundleLoaded(assetBundleName) || IsLoadingAssetBundle(assetBundleName))
            {
                return;
            }
            _loadingBundles[assetBundleName] = AssetBundle.LoadFromFileAsync(GetAssetBundleURL(assetBundleName));
        }

        private EBundleState GetSingleAssetBundleState(string assetBundleName)
        {
            if (IsAssetBundleLoaded(assetBundleName))
            {
                return EBundleState.Loaded;
            }

            AssetBundleCreateRequest request;
            if (!_loadingBundles.TryGetValue(assetBundleName, out request))
            {
                // Not being in either dictionary means nothing is on its way, so the bundle is
                // treated as Failed.
                return EBundleState.Failed;
            }
            if (!request.isDone)
            {
                return EBundleState.Loading;
            }

            // A finished request is removed whether or not it succeeded, so a later
            // RequestAssetBundle for a failed name starts a new load.
            _loadingBundles.Remove(assetBundleName);
            if (request.assetBundle == null)
            {
                return EBundleState.Failed;
            }
            _loadedBundles[assetBundleName] = request.assetBundle;
            return EBundleState.Loaded;
        }

        private void ReleaseManifest()
        {
            if (_manifestBundle != null)
            {
                _manifestBundle.Unload(false);
            }
            // Both references are cleared even when the bundle was already gone, so HasManifest
            // turns false.
            _manifestBundle = null;
            _manifest = null;
        }
#endregion Method - C#
    }
}
