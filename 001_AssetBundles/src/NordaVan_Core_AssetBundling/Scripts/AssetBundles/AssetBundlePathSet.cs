using UnityEngine;
using NordaVan.TCore.TFileIO;

namespace NordaVan.AssetBundles
{
    /// <summary>Asset holding where the asset bundles are loaded from.</summary>
    public class AssetBundlePathSet : ScriptableObject
    {
#region SerializeField
        [SerializeField]
        private URIBuilder _uriBuilder = new URIBuilder();
#endregion SerializeField

#region Get&Set
        public string URI { get { return _uriBuilder != null ? _uriBuilder.URI : null; } }
#endregion Get&Set
    }
}
