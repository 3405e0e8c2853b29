/*
 * Defines the serializable data for product resources: products with their arguments and carousel
 * items, and galleries of items, all held by ROProductTier1. Products and galleries are looked up
 * by ID through linear scans. At Optional importance, ROProductTier1 reports the external files to
 * verify: each product's asset bundle path, its carousel image paths and every gallery item path.
 * It also reports the titles and links that serve as localisation keys. At any other importance
 * both reports are null.
 */
using UnityEngine;
using System.Collections.Generic;
using NordaVan.TCore.TUtilities;

namespace Albevex.Resource.Tier1
{
    /// <summary>
    /// | Name          | Type	  | Description			       |
	/// |:-------------:|:-----:|:-----------------------------|
	/// | _id           | string| ID, identifier.              |
	/// | _image        | string| Path of image.               |
	/// | _title        | string| Name of element.             |
    /// </summary>
    [System.Serializable]
    public class CarrouselItem
    {
        [SerializeField]
        string _id;
        [SerializeField]
        string _image;
        [SerializeField]
        string _title;

        #region PUBLIC
        #region PROPERTIES
        /// <summary>
        /// Parsed again on every read with case-sensitive Enum.Parse. An _id that matches no
        /// EProductType member throws ArgumentException, and a null _id throws
        /// ArgumentNullException.
        /// </summary>
        public EProductType Type { get => (EProductType)System.Enum.Parse(typeof(EProductType), _id); }
        /// <summary>
        /// Checks ResourceManager's InstanceQuery before using Instance and returns null when it is
        /// null; otherwise the sprite is fetched by _image on each read.
        /// </summary>
        public Sprite Image { get => (SingletonCSharp<ResourceManager>.InstanceQuery == null) ? null : SingletonCSharp<ResourceManager>.Instance.GetSprite(_image, false); }
        public string ImagePath { get => _image; }
        public string Link { get => _image; }

        public string Title { get => _title; }
        #endregion
        #endregion
    }
    
    [System.Serializable]
	public class GalleryItem
    {
        /// <summary>
        /// Stored in lower case with a leading dot, to match Path.GetExtension(...).ToLower() in
        /// Type.
        /// </summary>
        static readonly string[] VideoExtensions = new string[] { ".dv", ".m4v", ".mov", ".mp4", ".mpg", ".mpeg", ".ogv", ".vp8", ".webm", ".avi" };

        [SerializeField]
        string _path;
        [SerializeField]
        string _title;
        [SerializeField]
        string _link;

        public string Path => _path;
        public string Title => _title;
        public string Link => _link;
        public EGalleryType Type
        {
            get
            {
                // The extension of the localised path decides the type, not _path itself.
                // "Clip.MP4" gives ".mp4" and so Video, while "photo.jpg", a path with no
                // extension, or a null or empty localised text gives Image.
                var p = (NordaVan.Albevex.SalesApp.LocalisationHelper.GetCurrentLocalisedText(_path));
                if (string.IsNullOrEmpty(p)) { return EGalleryType.Image; }

                string extension = System.IO.Path.GetExtension(p).ToLower();
                if (!System.Array.Exists(VideoExtensions, x => x == extension))
                {
                    return EGalleryType.Image;
                }

                return EGalleryType.Video;
            }
        }
    }
	
	/// <summary>
	/// One product argument: a title, an optional image path, an action and its argument string.
	/// Only the title is collected as a localisation key.
	/// </summary>
	[System.Serializable]
	public class Argument
	{
		[SerializeField]
		private	string _title;
		[SerializeField]
		private string _imagePath = null;
        [SerializeField]
		private	ArgumentAction _action;
		[SerializeField]
		private	string _args;

		public string Title { get {return _title;}}
		public ArgumentAction Action  {get { return _action;}}
		public string Args  {get { return _args;}}
        public string ImagePath => _imagePath;
    }

    /// <summary>
	/// | Name          | Type	  | Description			       |
	/// |:-------------:|:-----:|:-----------------------------|
	/// | _id           | string| ID, identifier.              |
	/// | _title        | string| Name of element.             |
	/// | _gallery      | string| ID to gallery. |
    /// </summary>
    [System.Serializable]
    public class Product
    {
        [SerializeField]
        private string _id;
        [SerializeField]
        private string _title;
        [SerializeField]
        private string _assetbundleName;
        [SerializeField]
        private string _assetbundlePrefab;
        [SerializeField]
        private string _gallery;
		[SerializeField]
		private Argument[] _arguments;
		[SerializeField]
		private CarrouselItem[] _carrousel;

        #region PUBLIC
        #region PROPERTIES
        public string ID { get => _id; }
        public string Title { get => _title; }
        public string AssetBundleName { get => _assetbundleName; }
        public string AssetBundlePrefab { get => _assetbundlePrefab; }
        public string Gallery { get => _gallery; }
		public Argument[] Arguments { get => _arguments; }
		public CarrouselItem[] CarrouselItems { get => _carrousel; }
        #endregion
        #endregion
    }
	
	/// <summary>
	/// | Name          | Type	  | Description			       |
	/// |:-------------:|:-----:|:-----------------------------|
	/// | _id           | string| ID, identifier.              |
	/// | _items        | GalleryItem[] | Gallery items.   |
	/// </summary>
    [System.Serializable]
    public class Gallery
    {
        [SerializeField]
        private string _id;
      	[SerializeField]
		private GalleryItem[] _items;


        #region PUBLIC
        #region PROPERTIES
        public string ID { get => _id; }
        public GalleryItem[] Items { get => _items; }
        #endregion
        #endregion
    }

    /// <summary>
    /// Contains reference file paths to all resources for The Tier2 scene.
    /// </summary>
    public class ROProductTier1 : ResourceObject
    {
        /// <summary>
        /// GetGallery and GetProduct iterate these arrays directly, so they need them non-null; the
        /// link collectors check for null themselves.
        /// </summary>
        [SerializeField]
        Product[] _products;
        [SerializeField]
        Gallery[] _galleries;

        
        #region PUBLIC
        #region PROPERTIES
        public Product[] Products { get => _products; }
        #endregion

        /// <summary>
        /// Returns a <see cref="Gallery"> instance.
        /// </summary>
        public Gallery GetGallery(string id)
        {
            // The first exact, case-sensitive ID match wins, so a duplicate ID hides later
            // entries; the result is null when nothing matches.
            foreach (Gallery v in _galleries)
            {
                if (v.ID == id) { return v; }
            }

            return null;
        }

        /// <summary>
        /// Returns a <see cref="Product"> instance.
        /// </summary>
        public Product GetProduct(string id)
        {
            // Same rule as GetGallery: the first exact ID match, otherwise null.
            foreach (Product v in _products)
            {
                if (v.ID == id)
                {
                    return v;
                }
            }

            return null;
        }
        #endregion


        #region IMPLEMENT RESOURCEOBJECT

        protected override ExternalResource[] GetExternalResourceLinks(ResourceVerifyImportance importance)
        {
            // Only Optional importance produces links; every other level returns null rather than
            // an empty array.
            if (importance == ResourceVerifyImportance.Optional)
            {
                List<ExternalResource> links = new List<ExternalResource>();
                if (_products != null)
                {
                    for (int i = 0; i < _products.Length; i++)
                    {
                        var product = _products[i];
                        if (!string.IsNullOrEmpty(product.AssetBundleName))
                        {
                            // ResourceManager turns the bundle name into a content path, which is
                            // added with no LanguageID.
                            string path = ResourceManager.GetAssetBundleInContentPath(product.AssetBundleName);
                            links.Add(new ExternalResource() { LanguageID = null, Path = path });
                        }

                        if (product.CarrouselItems != null)
                        {
                            foreach (var ci in product.CarrouselItems)
                            {
                                // Each carousel image path is added as stored, also with no
                                // LanguageID.
                                links.Add(new ExternalResource() { LanguageID = null, Path = ci.ImagePath });
                            }
                        }
                    }
                }
                if (_galleries != null)
                {
                    foreach (var gallery in _galleries)
                    {
                        if (gallery.Items != null)
                        {
                            foreach (var item in gallery.Items)
                            {
                                if (item.Path != null)
                                {
                                    // Gallery paths go through AddLanguageDependantPath, which
                                    // appends to the same list by reference. Null paths are
                                    // skipped here.
                                    ROProductTier1.AddLanguageDependantPath(item.Path, ref links);
                                }
                            }
                        }
                    }
                }

                // Product entries come first, in array order, followed by gallery entries.
                return links.ToArray();
            }
            return null;
        }

        protected override string[] GetLocalisationResourceLinks(ResourceVerifyImportance importance)
        {
            // Reports localisation keys rather than file paths: the titles and links gathered by
            // CollectAllLinks.
            if (importance == ResourceVerifyImportance.Optional) { return CollectAllLinks(); }
            return null;
        }

        #endregion

        #region INTERNAL

        /// <summary>
        /// Collects product titles, their argument titles, and each gallery item's title and link,
        /// skipping null or empty strings. Duplicates are kept, so a shared title appears once for
        /// every place that uses it.
        /// </summary>
        string[] CollectAllLinks()
        {
            List<string> list = new List<string>();
            if (_products != null)
            {
                foreach (var product in _products)
                {
                    if (!string.IsNullOrEmpty(product.Title)) { list.Add(product.Title); }
                    if (product.Arguments != null)
                    {
                        foreach (var arg in product.Arguments)
                        {
                            if (!string.IsNullOrEmpty(arg.Title)) { list.Add(arg.Title); }
                        }
                    }
                }
            }
            if (_galleries != null)
            {
                foreach (var gallery in _galleries)
                {
                    if (gallery.Items != null)
                    {
                        foreach (var item in gallery.Items)
                        {
                            if (!string.IsNullOrEmpty(item.Title)) { list.Add(item.Title); }
                            if (!string.IsNullOrEmpty(item.Link)) { list.Add(item.Link); }
                        }
                    }
                }
            }


            return list.ToArray();
        }

        #endregion
    }
}
