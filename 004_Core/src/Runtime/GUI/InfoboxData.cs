/*
 * Serializable data model for infoboxes: a collection of items looked up by ID, each with a title,
 * a subtitle and two arrays of content entries. Each ContentItem works out on demand whether it is
 * text, image, video, PDF, link or unknown, judging from its localised path, and caches the
 * result. The Reset methods clear those caches, so the next read classifies again with the current
 * localisation.
 */
using System;
using NordaVan.TCore.TFileIO;
using NordaVan.TCore.TUtilities;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using UnityEngine;

namespace NordaVan.CoreOne4All.GUI
{
    [Serializable]
    public class ContentItem
    {
        [SerializeField] string text            = null;
        [SerializeField] string path            = null;
        [SerializeField] bool   isEnumeration   = false;
        [SerializeField] string enumerationSign = null;

        /// <summary>
        /// Cached result of Type; null means not yet classified.
        /// </summary>
        EContentType? type = null;

        public string Text
        {
            get { return text; }
        }

        public string Path
        {
            get { return path; }
        }

        /// <summary>
        /// Only entries classified as Text can be enumerations. The serialized flag is ignored for
        /// media, links and unknown types.
        /// </summary>
        public bool IsEnumeration
        {
            get { return Type == EContentType.Text && isEnumeration; }
        }

        public string EnumerationSign
        {
            get { return enumerationSign; }
        }

        public EContentType Type
        {
            get
            {
                if (type != null)
                {
                    return type.Value;
                }

                if (string.IsNullOrEmpty(path))
                {
                    type = EContentType.Text;
                    return type.Value;
                }

                string localisedPath = SingletonCSharp<LocalisationManager>.Instance != null &&
                                       SingletonCSharp<LocalisationManager>.Instance.Language != null ? SingletonCSharp<LocalisationManager>.Instance.Language.GetText(path) : null;
                if (string.IsNullOrEmpty(localisedPath))
                {
                    Debug.LogWarning($"[ContentItem.Type] ID not localised: {path}");
                    localisedPath = path;
                }
                string      extension      = System.IO.Path.GetExtension(localisedPath).ToLower();

                // An invalid path yields Text without caching it, so the path is checked again on
                // every read.
                if (!FileIOHelper.IsValidPath(localisedPath))
                {
                    return EContentType.Text;
                }
                if (Array.Exists(VideoExtensions, x => x == extension))
                {
                    type = EContentType.Video;
                    return type.Value;
                }
                if (Array.Exists(ImageExtensions, x => x == extension))
                {
                    type = EContentType.Image;
                    return type.Value;
                }
                // Matches any lower-cased extension ending in pdf, such as .pdf.
                if (extension.EndsWith("pdf"))
                {
                    type = EContentType.PDF;
                    return type.Value;
                }
                if (localisedPath.Contains("://")) // URL
                {
                    type = EContentType.Link;
                    return type.Value;
                }

                // A path that passes the validity check but has an unlisted extension and no
                // scheme separator, such as a local "notes.txt", ends as Unknown.
                type = EContentType.Unknown;
                return type.Value;
            }
        }

        static readonly string[] VideoExtensions =
        {
            ".dv", // DV
            ".m4v", ".mov", ".mp4", // H.264
            ".mpg", ".mpeg", // MPEG-1/-2
            ".ogv", ".vp8", ".webm", // WebM
            ".avi", // Others
        };

        static readonly string[] ImageExtensions =
        {
            ".bmp",
            ".exr",
            ".gif",
            ".hdr",
            ".iff",
            ".jpg", ".jpeg",
            ".png",
            ".psd",
            ".tga",
            ".tiff",
        };

        /// <summary>
        /// Clears the cached type so the next Type read classifies the path again.
        /// </summary>
        public void ResetType()
        {
            type = null;
        }
    }

    [Serializable]
    public class InfoboxItem
    {
        [SerializeField] string      id             = null;
        [SerializeField] string      title          = null;
        [SerializeField] string      subtitle       = null;
        [SerializeField] ContentItem[] contentItems  = null;
        [SerializeField] ContentItem[] additionalItems = null;

        public string ID
        {
            get { return id; }
        }

        public string Title
        {
            get { return title; }
        }

        public string Subtitle
        {
            get { return subtitle; }
        }

        public ContentItem[] ContentItems
        {
            get { return contentItems; }
        }

        public ContentItem[] AdditionalItems
        {
            get { return additionalItems; }
        }

        public void ResetContentItems()
        {
            if (contentItems == null)
            {
                return;
            }

            foreach (ContentItem item in contentItems)
            {
                item.ResetType();
            }
        }
    }

    [Serializable]
    public class InfoboxCollection
    {
        [SerializeField] InfoboxItem[] items = null;

        public InfoboxItem[] Items
        {
            get { return items; }
        }

        /// <summary>
        /// Returns the first non-null item whose ID matches the argument exactly, so with duplicate
        /// IDs the earlier one wins. Returns null when nothing matches or the array is unset.
        /// </summary>
        public InfoboxItem GetItemWithID(string id)
        {
            if (items == null)
            {
                return null;
            }

            return Array.Find(items, x => x != null && x.ID == id);
        }

        public void Reset()
        {
            if (items == null)
            {
                return;
            }

            foreach (InfoboxItem item in items)
            {
                item.ResetContentItems();
            }
        }
    }

    public enum EContentType
    {
        Unknown,
        Text,
        Image,
        Video,
        Link,
        PDF,
    }
}
