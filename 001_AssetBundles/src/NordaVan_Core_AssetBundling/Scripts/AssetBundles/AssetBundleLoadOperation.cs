using System.Collections;

namespace NordaVan.AssetBundles
{
    /// <summary>
    /// A load by the AssetBundleManager, run as a coroutine: it advances once a frame until done.
    /// Code is 1 while running, 0 on success, negative on failure.
    /// </summary>
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
#region Constants
        public const int CodeRunning = 1;
        public const int CodeSuccess = 0;
        public const int CodeNoURL = -400;
        public const int CodeManifestNotLoaded = -410;
        public const int CodeAssetBundleNotLoaded = -420;
        public const int CodeAssetNotFound = -430;
        public const int CodeSceneNotFound = -440;
#endregion Constants

#region Variables
        private int _code = CodeRunning;
        private bool _requested;
#endregion Variables

#region Get&Set
        public int Code { get { return _code; } }

        public object Current { get { return null; } }
#endregion Get&Set

#region Methods
        public bool IsDone()
        {
            return _code != CodeRunning;
        }

        public bool MoveNext()
        {
            if (!IsDone())
            {
                Update();
            }
            return !IsDone();
        }

        public void Reset()
        {
        }

        /// <summary>Advances the load; calls Finish when it is done.</summary>
        protected abstract void Update();

        /// <summary>
        /// Requests the bundle (with its dependencies) once; true when it is loaded, false while it loads or when the
        /// operation finished failed.
        /// </summary>
        protected bool AssetBundleReady(AssetBundleManager manager, string assetBundleName)
        {
            if (!manager.HasManifest)
            {
                Finish(CodeManifestNotLoaded);
                return false;
            }
            if (!_requested)
            {
                manager.RequestAssetBundle(assetBundleName);
                _requested = true;
            }
            switch (manager.GetAssetBundleState(assetBundleName))
            {
                case AssetBundleManager.EBundleState.Loading:
                    return false;
                case AssetBundleManager.EBundleState.Failed:
                    Finish(CodeAssetBundleNotLoaded);
                    return false;
            }
            return true;
        }

        protected void Finish(int code)
        {
            _code = code;
        }
#endregion Methods
    }
}
