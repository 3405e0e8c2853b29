using UnityEngine;
using System.Collections.Generic;

namespace Albevex.Resource.Tier2
{
    /// <summary>
	/// | Name          | Type	  | Description			       |
	/// |:-------------:|:-----:|:-----------------------------|
	/// | _id           | string| ID, identifier.              |
	/// | _datasheet    | string| Name of datasheet.           |
	/// | _title        | string| Product name. The product description is shown at product arguments by key. |
	/// | _assetbundlename | string | Name of the assetbundle which in correspondent to the folder. |
	/// | _assetbundleprefab | string | Name of the gameobject which is instantiated at the asset bundle load.
	/// | _link | string | Link to "mehr Service" Webseite. |
	/// | _textboxTitle | string | Title of the Textbox. |
	/// | _description | string | Description bin which should replace the "Teaser Argument Description". |
    /// </summary>
    [System.Serializable]
    public class Product
    {
        [SerializeField]
        string _id;
        [SerializeField]
        string _datasheet;
        [SerializeField]
        string _title;
        [SerializeField]
        string _assetbundleName;
        [SerializeField]
        string _assetbundlePrefab;
        [SerializeField]
        string _link;
        [SerializeField]
        string _textboxTitle;
        [SerializeField]
        string _description = null;
        [SerializeField]
        bool _hasProductLink;


        #region PUBLIC
        #region PROPERTIES
        #region PROPERTIES

        public string ID => _id;
        public string Datasheet => _datasheet;
        public string Title => _title;
        public string TitleTextbox => _textboxTitle;
        public string AssetBundleName => _assetbundleName;
        public string AssetBundlePrefab => _assetbundlePrefab;
        public string Link => _link;
        public string Description => _description;
        public bool HasProductLink => _hasProductLink;
        #endregion

        #endregion
        #endregion
    }


    /// <summary>
    /// Contains reference file paths to all resources for The Tier2 scene.
    /// </summary>
    public class ROProductTier2 : ResourceObject
    {
        /// <summary>
        /// GetProduct and the link collectors all iterate this array directly.
        /// </summary>
        [SerializeField]
        Product[] _products;

        /// <summary>
        /// Returns a <see cref="Product"> instance.
        /// </summary>
        public Product GetProduct(string id)
        {
            // Returns the first product whose ID matches exactly, or null when none does.
            foreach (Product v in _products)
            {
                if (v.ID == id)
                {
                    return v;
                }
            }

            return null;
        }




        #region IMPLEMENT RESOURCEOBJECT

        protected override ExternalResource[] GetExternalResourceLinks(ResourceVerifyImportance importance)
        {
            if (importance == ResourceVerifyImportance.Optional)
            {
                List<ExternalResource> links = new List<ExternalResource>();
                for (int i = 0; i < _products.Length; i++)
                {
                    Product product = _products[i];
                    // An asset bundle link is added only when a bundle name is set. The link
                    // resolves through ResourceManager and applies to all languages (LanguageID
                    // null).
                    if (!string.IsNullOrEmpty(product.AssetBundleName))
                    {
                        string path = ResourceManager.GetAssetBundleInContentPath(product.AssetBundleName);
                        links.Add(new ExternalResource() { LanguageID = null, Path = path });
                    }

                    // The datasheet is handled as a per-language path for every product.
                    ROProductTier2.AddLanguageDependantPath(product.Datasheet, ref links);
                }

                return links.ToArray();
            }
            return null;
        }

        protected override string[] GetLocalisationResourceLinks(ResourceVerifyImportance importance)
        {
            // Localisation keys are the datasheet, description and link; Title and TitleTextbox
            // are not included. Only null is skipped here, so empty strings are still added.
            if (importance == ResourceVerifyImportance.Optional)
            {
                List<string> list = new List<string>();
                foreach (Product product in _products)
                {
                    if (product.Datasheet != null) { list.Add(product.Datasheet); }
                    if (product.Description != null) { list.Add(product.Description); }
                    if (product.Link != null) { list.Add(product.Link); }
                }
                return list.ToArray();
            }
            return null;
        }

        #endregion
    }
}
