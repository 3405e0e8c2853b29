/*
 * Shows one info box entry at a time: it looks up an ID in a JSON collection, read lazily from the
 * config URI, and passes the entry's title, subtitle and each content item to the InfoTextManager.
 * Content paths are translated through the current localisation language and joined to the content
 * URI. Images load asynchronously through a private SpriteManager cache and are matched to the
 * current build by a counter. The first SetNewContent call subscribes to language events, after
 * which each language change rebuilds the current entry; OnDestroy drops those subscriptions and
 * destroys the cached sprites.
 */
namespace NordaVan.CoreOne4All.GUI {
	using NordaVan.TCore.TFileIO;
	using NordaVan.TCore.TFileIO.Json;
	using NordaVan.TCoreContent.TUtilities.TLocalisation;
	using NordaVan.TCore.TUtilities;
	using System;
    using System.IO;
	using UnityEngine;

	public class LoadInfotextContent : MonoBehaviour {

        /// <summary>
        /// Raised only when the shown entry ID actually changes. SetNewContent sets the ID before
        /// the lookup, so this also fires for IDs that have no matching entry.
        /// </summary>
        public event Action<string> CurrentIDChanged;

		[SerializeField] private InfoTextManager _infoTextManager;
		/// <summary>
		/// Location of the JSON file that describes the entries; the content URI below is the base
		/// that item paths are appended to.
		/// </summary>
		[SerializeField] private URIBuilder _uriConfig = new URIBuilder {
			Protocol = URIBuilder.EURIProtocol.None,
			Path = URIBuilder.EPath.StreamingAssetsPath
		};
		[SerializeField] private URIBuilder _uriContent = new URIBuilder {
			Protocol = URIBuilder.EURIProtocol.None,
			Path = URIBuilder.EPath.StreamingAssetsPath
		};

		InfoboxCollection _content = null;
		SpriteManager _spriteManager = null;
        string _currentID = null;
        bool _languageChangeRegistered = false;
        /// <summary>
        /// Generation counter, raised by one on every rebuild. Image callbacks carry the value that
        /// was current when they were requested, and SpriteLoaded drops any callback whose value no
        /// longer matches. It starts at -1, so the first build uses 0.
        /// </summary>
        public int _currentObjectHash = -1;

        string CurrentID {
            get => _currentID;
            set {
                if (_currentID == value) {
                    return;
                }
                _currentID = value;
                CurrentIDChanged?.Invoke(_currentID);
            }
        }

		/// <summary>
		/// Reads and deserialises the collection on the first successful access and caches it. A
		/// missing, unreadable or empty file returns null without caching, so the next access tries
		/// the file again.
		/// </summary>
		InfoboxCollection Content {
			get {
				if (_content != null) {
					return _content;
				}

				var path = _uriConfig.URI;
				string data = null;
				try {
					if (File.Exists(path)) {
						data = File.ReadAllText(path);
					}
				} catch (IOException ex) {
                    Debug.LogError("[LoadInfotextContent.Content] IOException: " + ex);
				}
				
				if (string.IsNullOrEmpty(data)) {
					Debug.LogError("[LoadInfotextContent.Content] File is empty", this);
					return null;
				}

				_content = JsonSerialize.Deserialize<InfoboxCollection>(data);

				return _content;
			}
		}

		SpriteManager SpriteManager {
			get {
				_spriteManager ??= new SpriteManager();
				return _spriteManager;
			}
		}

		/// <summary>
		/// The handlers are removed first so that no language event rebuilds this destroyed
		/// component. Clearing the sprite map destroys every cached texture and sprite.
		/// </summary>
		void OnDestroy() {
			UnregisterLanguageChanged();
			_languageChangeRegistered = false;
			SpriteManager.ClearSpriteMap();
		}

		/// <summary>
		/// Looks the ID up in the lazily loaded collection without displaying anything.
		/// </summary>
		public InfoboxItem GetItem(string itemID) {
			return Content.GetItemWithID(itemID);
		}

		/// <summary>
		/// Returns silently when the collection can't be loaded. Otherwise it clears the manager's
		/// previous instances, then builds the main items and the additional items, each numbered
		/// from 0 in array order.
		/// </summary>
		public void SetNewContent(string itemID) {
			if (Content == null) {
				return;
			}

            // Subscribing here rather than at startup means language changes are followed only
            // after some entry has been shown.
            InitializeLanguageChangeRegister();
            CurrentID = itemID;
			var contentItem = Content.GetItemWithID(itemID);
			if (contentItem == null) {
				Debug.Log("Content ID not found", this);
				return;
			}

			_infoTextManager.DeleteContentInstances();
			_infoTextManager.SetTitle(contentItem.Title);
			_infoTextManager.SetSubtitle(contentItem.Subtitle);

			// Example: a first build moves the counter from -1 to 0. If a language switch rebuilds
			// with 1 before that build's images arrive, the late callbacks tagged 0 are ignored.
			_currentObjectHash++;
			if (contentItem.ContentItems != null) {
				for (var n = 0; n < contentItem.ContentItems.Length; n++) {
					CreateContentItem(contentItem.ContentItems[n], n, false, _currentObjectHash);
				}
			}

			if (contentItem.AdditionalItems != null) {
				for (var n = 0; n < contentItem.AdditionalItems.Length; n++) {
					CreateContentItem(contentItem.AdditionalItems[n], n, true, _currentObjectHash);
				}
			}
		}

		/// <summary>
		/// The item path is translated as a localisation key when a language is available,
		/// otherwise it is used as is. Images, videos and PDFs get the content URI base; links get
		/// the translated path without it.
		/// </summary>
		void CreateContentItem(ContentItem item, int index, bool isAdditional, int payload) {
			string localizedPath = (LocalisationManager.Instance != null && LocalisationManager.Instance.Language != null) ? LocalisationManager.Instance.Language.GetText(item.Path) : item.Path;
			string path = GetPath(localizedPath, _uriContent);
			switch (item.Type) {
				case EContentType.Text:
					if (item.IsEnumeration) {
						_infoTextManager.ShowEnumerationText(item.Text, item.EnumerationSign, index, isAdditional);
					} else {
						_infoTextManager.ShowText(item.Text, index, isAdditional);
					}
					break;
				case EContentType.Image:
					// The full path serves as both cache ID and file path, and false keeps the
					// sprite out of SpriteManager's size-based eviction. The untranslated path is
					// passed along so the image can be translated again later.
					StartCoroutine(SpriteManager.GetSprite(path, path, false, x => SpriteLoaded(x, index, isAdditional, item.Path, payload)));
					break;
				case EContentType.Video:
					_infoTextManager.ShowVideo(item.Text, path, index, isAdditional);
					break;
				case EContentType.PDF:
					_infoTextManager.ShowPDF(item.Text, path, index, isAdditional);
					break;
				case EContentType.Link:
					_infoTextManager.ShowLink(item.Text, localizedPath, index, isAdditional);
					break;
			}
		}

		/// <summary>
		/// After the generation check, the shown image's UILocalisedID, if there is one, stores the
		/// untranslated path. It also gets handlers that reload the image on a language change and
		/// unsubscribe when the element is destroyed.
		/// </summary>
		void SpriteLoaded(Sprite s, int index, bool isAdditional, string id, int payload) {
            if (payload != _currentObjectHash) {
                return;
            }
			var localisedID = _infoTextManager.ShowImage(s, index, isAdditional)?.UILocalisedID;
			if (localisedID != null) {
				localisedID.ItemID = id;
                localisedID.LanguageChanged += SpriteLanguageChanged;
                localisedID.ItemDestroyed += SpriteElementDestroyed;
			}
		}

        /// <summary>
        /// Translates the stored key with the new language, joins it to the content URI and, once
        /// the sprite loads, swaps it into the same image element. Elements without a UIImageItem
        /// are skipped.
        /// </summary>
        void SpriteLanguageChanged(UILocalisedID localisedID) {
            var imageItem = localisedID.GetComponent<UIImageItem>();
            if (imageItem == null) {
                return;
            }
            var localizedPath = LocalisationManager.Instance.Language.GetText(localisedID.ItemID);
            var path = GetPath(localizedPath, _uriContent);
            StartCoroutine(SpriteManager.GetSprite(path, path, false, x => imageItem.Sprite = x));
		}

        void SpriteElementDestroyed(UILocalisedID localisedID) {
            if (localisedID == null) {
                return;
            }
            localisedID.LanguageChanged -= SpriteLanguageChanged;
            localisedID.ItemDestroyed -= SpriteElementDestroyed;
        }

		/// <summary>
		/// A null builder leaves the path unchanged.
		/// </summary>
		string GetPath(string folder, URIBuilder uriBuilder) {
			if (uriBuilder == null) {
				return folder;
			}
			return uriBuilder.GetURIAppended(folder);
		}

        /// <summary>
        /// The flag limits subscription to once per lifetime of the component; OnDestroy clears it.
        /// </summary>
        void InitializeLanguageChangeRegister() {
            if (_languageChangeRegistered) {
                return;
            }
            RegisterLanguageChanged();
            _languageChangeRegistered = true;
        }

        void RegisterLanguageChanged() {
            // Removing the handlers first keeps a repeated call from subscribing them twice.
            UnregisterLanguageChanged();

            if (LocalisationManager.Instance != null) {
                LocalisationManager.InstanceQuery.LanguageChanged += HandleLanguageChanged;
                LocalisationManager.InstanceQuery.LanguageCurrentModified += HandleLanguageCurrentModified;
            }
        }

        void UnregisterLanguageChanged() {
            if (LocalisationManager.InstanceQuery != null) {
                LocalisationManager.InstanceQuery.LanguageChanged -= HandleLanguageChanged;
                LocalisationManager.InstanceQuery.LanguageCurrentModified -= HandleLanguageCurrentModified;
            }
        }

        /// <summary>
        /// Resets the collection and rebuilds the entry for the stored ID. This translates the
        /// paths again and raises the generation counter.
        /// </summary>
        void HandleLanguageChanged(LocalisationLanguage language) {
            if (Content != null) {
                Content.Reset();
            }
            SetNewContent(CurrentID);
        }

        /// <summary>
        /// Handles the current-language-modified event with the same reset and rebuild as a
        /// language switch.
        /// </summary>
        void HandleLanguageCurrentModified(LocalisationLanguage language) {
            if (Content != null) {
                Content.Reset();
            }
            SetNewContent(CurrentID);
        }
    }
}
