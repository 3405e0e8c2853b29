/*
 * Each Update first waits on AssetBundleReady until the bundle and its dependencies are loaded. It
 * then either finishes at once with the bundle itself as the asset, or starts one asynchronous
 * asset load and polls it on later frames. Whether _request is set marks which phase the operation
 * is in, so the bundle check only runs until a request exists. GetAsset gives the result once the
 * operation is done; before that, or after a failure, it gives null.
 */
using System;
using UnityEngine;

namespace NordaVan.AssetBundles
{
    /// <summary>
    /// Loads an asset from a bundle once the bundle and its dependencies are loaded. Without an asset name and for the
    /// type AssetBundle, the asset is the bundle itself.
    /// </summary>
    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
#region Variables
        private AssetBundleManager _manager;
        private string _assetBundleName;
        private string _assetName;
        private Type _type;
        private AssetBundleRequest _request;
        private UnityEngine.Object _asset;
#endregion Variables

#region Methods
        public AssetBundleLoadAssetOperation(AssetBundleManager manager, string assetBundleName, string assetName, Type type)
        {
            _manager = manager;
            _assetBundleName = assetBundleName;
            _assetName = assetName;
            // A null type falls back to UnityEngine.Object, so a named asset of any type matches.
            _type = type ?? typeof(UnityEngine.Object);
        }

        public T GetAsset<T>() where T : UnityEngine.Object
        {
            // The as cast gives null both while _asset is unset and when T does not match the
            // loaded object's type.
            return _asset as T;
        }

        protected override void Update()
        {
            if (_request == null)
            {
                if (!AssetBundleReady(_manager, _assetBundleName))
                {
                    return;
                }

                AssetBundle bundle = _manager.GetLoadedAssetBundle(_assetBundleName);
                if (string.IsNullOrEmpty(_assetName))
                {
                    // Only AssetBundle or a type derived from it yields the bundle. With the
                    // default Object type, for example, this gives null and the operation ends
                    // with CodeAssetNotFound.
                    _asset = typeof(AssetBundle).IsAssignableFrom(_type) ? bundle : null;
                    Finish(_asset != null ? CodeSuccess : CodeAssetNotFound);
                    return;
                }
                _request = bundle.LoadAssetAsync(_assetName, _type);
            }

            // The request is kept in _request, so later frames skip straight to this poll.
            if (!_request.isDone)
            {
                return;
            }
            _asset = _request.asset;
            Finish(_asset != null ? CodeSuccess : CodeAssetNotFound);
        }
#endregion Methods
    }
}
