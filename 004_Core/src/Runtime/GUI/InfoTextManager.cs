/*
 * Builds an info panel from content entries. Each Show method instantiates a prefab under the main
 * or the additional panel at a given sibling index, records the instance, and fills its
 * UIInfoFieldButton with a title ID and a URL. Clicks on video, link and PDF entries go through
 * private handlers that raise the matching public events, and a video click also opens the local
 * player. DeleteContentInstances empties both panels and hides the additional one, so it is called
 * before repopulating. The additional panel reappears only once an item is shown there.
 */
using System.Collections.Generic;
using NordaVan.TCore.TDebug;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using NordaVan.TCoreContent.TMedia.TVideo;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.CoreOne4All.GUI
{
    public class InfoTextManager : MonoBehaviour
    {
        #region Controls
        [SerializeField] UILocalisedText _title    = null;
        [SerializeField] UILocalisedText _subTitle = null;

        [Header("Content transforms")]
        [SerializeField] Transform _panelContent           = null;
        [SerializeField] Transform _panelAdditionalContent = null;

        [Header("Prefabs")]
        [SerializeField] GameObject _prefabText        = null;
        [SerializeField] GameObject _prefabEnumeration = null;
        [SerializeField] GameObject _prefabImage       = null;
        [SerializeField] GameObject _prefabLink        = null;
        [SerializeField] GameObject _prefabPDF         = null;
        [SerializeField] GameObject _prefabVideo       = null;

        [Header("Content scripts")]
        [SerializeField] GameObject          _videoPanel         = null;
        [SerializeField] UnityVideoPlayerControl _videoPlayerControl = null;

        [Header("Events")]
        [SerializeField] public StringArgumentEvent PlayVideoRequest = null;
        [SerializeField] public StringArgumentEvent OpenPDFRequest   = null;
        [SerializeField] public StringArgumentEvent OpenURLRequest   = null;
        #endregion


        #region Local data
        /// <summary>
        /// Holds every object made by CreateInstance, so DeleteContentInstances can destroy them.
        /// </summary>
        List<GameObject> _infoInstances = new List<GameObject>();
        #endregion


        #region Methods
        /// <summary>
        /// The argument is a localisation ID handed to UILocalisedText, not display text. Null or
        /// empty hides the title, but the value is still assigned.
        /// </summary>
        public void SetTitle(string titleText)
        {
            if (_title == null)
            {
                return;
            }

            _title.gameObject.SetActive(!string.IsNullOrEmpty(titleText));
            _title.ID = titleText;
        }

        public void SetSubtitle(string titleText)
        {
            if (_subTitle == null)
            {
                return;
            }

            _subTitle.gameObject.SetActive(!string.IsNullOrEmpty(titleText));
            _subTitle.ID = titleText;
        }

        /// <summary>
        /// Destroys the tracked instances first, then any remaining children of both panels, so
        /// items placed there by other code are cleared too.
        /// </summary>
        public void DeleteContentInstances()
        {
            foreach (var infoField in _infoInstances)
            {
                GameObject.Destroy(infoField);
            }
            _infoInstances.Clear();

            ComponentHelper.DestroyChildren(_panelContent, false);
            ComponentHelper.DestroyChildren(_panelAdditionalContent, false);

            // The additional panel stays hidden until a Show method is called with isAdditional
            // set.
            if (_panelAdditionalContent != null)
            {
                _panelAdditionalContent.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// content is a localisation ID for the title; text items get no URL or click handler. When
        /// isAdditional is true, the additional panel is dereferenced without a check, so it must
        /// be assigned.
        /// </summary>
        public void ShowText(string content, int index, bool isAdditional)
        {
            Transform parent = isAdditional ? _panelAdditionalContent : _panelContent;
            if (isAdditional)
            {
                _panelAdditionalContent.gameObject.SetActive(true);
            }

            GameObject instance = CreateInstance(_prefabText, parent, index);
            if (instance == null)
            {
                return;
            }

            SetupUIInfoFieldButton(instance.GetComponentInChildren<UIInfoFieldButton>(),
                                   content, null, null);
        }

        /// <summary>
        /// Works like ShowText, but also sets the sign on a UIEnumerationSign found on the
        /// instance's root object, not its children. A null or empty checkmark shows the default
        /// checkmark.
        /// </summary>
        public void ShowEnumerationText(string content, string checkmark, int index, bool isAdditional)
        {
            Transform parent = isAdditional ? _panelAdditionalContent : _panelContent;
            if (isAdditional)
            {
                _panelAdditionalContent.gameObject.SetActive(true);
            }

            GameObject instance = CreateInstance(_prefabEnumeration, parent, index);
            if (instance == null)
            {
                return;
            }

            SetupUIInfoFieldButton(instance.GetComponentInChildren<UIInfoFieldButton>(),
                                   content, null, null);

            UIEnumerationSign enumSign = instance.GetComponent<UIEnumerationSign>();
            if (enumSign)
            {
                enumSign.SetCheckmark(checkmark);
            }
        }

        /// <summary>
        /// Returns the created UIImageItem so the caller can configure it further. Returns null
        /// when the prefab is unset or has no UIImageItem on its root; in that case the fresh
        /// instance is destroyed.
        /// </summary>
        public UIImageItem ShowImage(Sprite sprite, int index, bool isAdditional)
        {
            Transform parent = isAdditional ? _panelAdditionalContent : _panelContent;
            if (isAdditional)
            {
                _panelAdditionalContent.gameObject.SetActive(true);
            }

            GameObject instance = CreateInstance(_prefabImage, parent, index);
            if (instance == null)
            {
                return null;
            }

            UIImageItem imageItem = instance.GetComponent<UIImageItem>();
            if (imageItem == null)
            {
                GameObject.Destroy(instance);
                return null;
            }

            // Setting the sprite starts UIImageItem's size adjustment to the panel width.
            imageItem.Sprite = sprite;

            return imageItem;
        }

        /// <summary>
        /// name is the title ID, and url is the value HandlePlayVideo receives when the button
        /// raises its click event.
        /// </summary>
        public void ShowVideo(string name, string url, int index, bool isAdditional)
        {
            Transform parent = isAdditional ? _panelAdditionalContent : _panelContent;
            if (isAdditional)
            {
                _panelAdditionalContent.gameObject.SetActive(true);
            }

            GameObject instance = CreateInstance(_prefabVideo, parent, index);
            if (instance == null)
            {
                return;
            }

            SetupUIInfoFieldButton(instance.GetComponentInChildren<UIInfoFieldButton>(),
                                   name, url, HandlePlayVideo);
        }

        /// <summary>
        /// Follows the same pattern as ShowVideo; a click forwards the URL through OpenURLRequest.
        /// </summary>
        public void ShowLink(string name, string url, int index, bool isAdditional)
        {
            Transform parent = isAdditional ? _panelAdditionalContent : _panelContent;
            if (isAdditional)
            {
                _panelAdditionalContent.gameObject.SetActive(true);
            }

            GameObject instance = CreateInstance(_prefabLink, parent, index);
            if (instance == null)
            {
                return;
            }

            SetupUIInfoFieldButton(instance.GetComponentInChildren<UIInfoFieldButton>(),
                                   name, url, HandleOpenLink);
        }

        /// <summary>
        /// A click forwards the stored path through OpenPDFRequest.
        /// </summary>
        public void ShowPDF(string name, string url, int index, bool isAdditional)
        {
            Transform parent = isAdditional ? _panelAdditionalContent : _panelContent;
            if (isAdditional)
            {
                _panelAdditionalContent.gameObject.SetActive(true);
            }

            GameObject instance = CreateInstance(_prefabPDF, parent, index);
            if (instance == null)
            {
                return;
            }

            SetupUIInfoFieldButton(instance.GetComponentInChildren<UIInfoFieldButton>(),
                                   name, url, HandleOpenPDF);
        }

        /// <summary>
        /// Returns null for a missing prefab, which each Show method treats as nothing to show. The
        /// sibling index orders the new item among the parent's children; for example, 0 puts it
        /// first, so callers can insert items out of order.
        /// </summary>
        GameObject CreateInstance(GameObject prefab, Transform parent, int siblingIndex)
        {
            if (prefab == null)
            {
                return null;
            }

            GameObject instance = GameObject.Instantiate(prefab, parent);
            instance.transform.SetSiblingIndex(siblingIndex);

            _infoInstances.Add(instance);
            return instance;
        }

        /// <summary>
        /// A missing button component leaves the instance as plain prefab content. The listener is
        /// added to the button's Clicked event, which passes the URL, or its localised form when
        /// ResolveLocalisedURL is set.
        /// </summary>
        void SetupUIInfoFieldButton(UIInfoFieldButton script, string name, string url,
                                    UnityEngine.Events.UnityAction<string> callback)
        {
            if (script == null)
            {
                return;
            }

            script.Title = name;
            script.URL   = url;
            script.Clicked.AddListener(callback);
        }

        /// <summary>
        /// Opens the video panel and loads the URL into the local player with autoplay, then raises
        /// PlayVideoRequest for other listeners. AutoPlayAfterLoad is set before URL so the flag is
        /// already in place when the URL is assigned.
        /// </summary>
        void HandlePlayVideo(string url)
        {
            if (_videoPanel != null)
            {
                _videoPanel.SetActive(true);
            }

            if (_videoPlayerControl != null)
            {
                _videoPlayerControl.AutoPlayAfterLoad = true;
                _videoPlayerControl.URL               = url;
            }

            PlayVideoRequest?.Invoke(url);
        }

        void HandleOpenLink(string url)
        {
            OpenURLRequest?.Invoke(url);
        }

        void HandleOpenPDF(string path)
        {
            OpenPDFRequest?.Invoke(path);
        }
        #endregion
    }
}
