using Albevex.Resource.Tier1;
using System;
using System.Collections.Generic;
using System.Linq;
using NordaVan.Albevex.SalesApp;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main class for the gallery view. Control the flow of content.
/// </summary>
public class GalleryManager : MonoBehaviour
{

#pragma warning disable 0649

    [SerializeField]
    private GameObject _prefabButton;

    [SerializeField]
    private GameObject _panelGallery;

    [SerializeField]
    private Transform _buttonContainer;

    [SerializeField]
    private Text _txtElementTitle;

    [SerializeField]
    private Image _imagePanel;

    [SerializeField]
    private Sprite _spriteDefault;

    [Header("Video")]
    [SerializeField]
    private GameObject _videoPanel;

    [SerializeField]
    private UnityEngine.Video.VideoPlayer _videoPlayer;

    [SerializeField]
    private FadeControlBar _fadeControlVideoPlayer;

    [SerializeField]
    private GameObject[] _btnsSide;

    [SerializeField]
    private Button _btnLink;

    [SerializeField]
    private PointerDragObserver _pointerDragScript;

    /// <summary>
    /// [0]: spacer left side, [1]: spacer right side
    /// </summary>
    [SerializeField]
    private GameObject[] _sideListSpacer;

#pragma warning restore 0649

    private GalleryItem[] _elements;

    private int _currentIndex = 0;

    private GallerySideButton[] _generatedButtons;

    /// <summary>
    /// Setups required elements and start the gallery process.
    /// </summary>
    /// <param name="elements"></param>
    public void Initialize(GalleryItem[] elements)
    {
        // The same array reference passed again keeps the existing buttons. It only jumps back to
        // the first element and shows the panel.
        if (!elements.NullOrEmptyGeneric() && _elements == elements) // already running
        {
            OnIndexChange(0);
            _panelGallery.SetActive(true);
            return;
        }

        _elements = elements;

        var hasElements = !elements.NullOrEmptyGeneric();

        // Old buttons are always removed here. For a null or empty array no new ones are built, so
        // the OnIndexChange call below shows nothing.
        GenerateItems(_elements);

        if (_pointerDragScript != null)
        {
            // Swiping is switched on only when there is something to swipe between.
            _pointerDragScript.enabled = hasElements;
        }

        OnIndexChange(0);
        _panelGallery.SetActive(true);

        var strbuild = "Items:\n";
        foreach (var item in elements)
        {
            strbuild += item.Path + "\n";
        }
        Debug.Log("[GalleryManager.Initialize] " + strbuild);

    }

    /// <summary>
    /// Called when the user wants to switch to the next element.
    /// </summary>
    public void OnNextElement()
    {
        // Wraps from the last element to the first. With 5 elements, index 4 becomes 0.
        var nextElementIndex = (_currentIndex + 1) % _elements.Length;
        OnIndexChange(nextElementIndex);
    }

    /// <summary>
    /// Called when the user wants to switch to the previous element.
    /// </summary>
    public void OnPreviousElement()
    {
        // Length is added because C# % keeps the sign of the left operand. With 5 elements, index
        // 0 gives (0 - 1 + 5) % 5 = 4 instead of -1.
        var nextElementIndex = (_currentIndex - 1 + _elements.Length) % _elements.Length;
        OnIndexChange(nextElementIndex);
    }

    /// <summary>
    /// Refreshing the element view, by given index.
    /// </summary>
    /// <param name="index"></param>
    private void OnIndexChange(int index)
    {
        // This method also handles side-button clicks, so any index without a matching button is
        // ignored and _currentIndex stays unchanged.
        if (_generatedButtons.NullOrEmptyGeneric() || index < 0 || _generatedButtons.Length <= index)
            return;

        ShowSidesButtons(index);
        // The element is taken from the button, not from _elements, so the buttons are what the
        // index refers to.
        ShowElement(_generatedButtons[index].GalleryItem);
        _currentIndex = index;
    }

    /// <summary>
    /// For showing the given single element.
    /// </summary>
    /// <param name="element"></param>
    private void ShowElement(GalleryItem element)
    {

        _txtElementTitle.text = LocalisationHelper.GetCurrentLocalisedText(element.Title);

        if (!string.IsNullOrEmpty(element.Link))
        {
            _btnLink.gameObject.SetActive(true);
            // Old listeners are cleared first. Otherwise one click would also open the links of
            // elements shown earlier.
            _btnLink.onClick.RemoveAllListeners();
            _btnLink.onClick.AddListener(() =>
            {
                OpenLink(element.Link);
            });
        }
        else
        {
            _btnLink.gameObject.SetActive(false);
        }

        // For types other than Image and Video, no panel is shown and nothing is loaded.
        var isVideo = element.Type == EGalleryType.Video;
        if (_videoPanel != null)
        {
            _videoPanel.SetActive(isVideo);
        }
        if (_fadeControlVideoPlayer != null)
        {
            _fadeControlVideoPlayer.Activate = isVideo;
        }

        if (_imagePanel != null)
        {
            _imagePanel.gameObject.SetActive(element.Type == EGalleryType.Image);
        }

        switch (element.Type)
        {
            case EGalleryType.Image:
                LoadImage(element.Path);
                break;
            case EGalleryType.Video:
                LoadVideo(element.Path);
                break;
        }

    }

    /// <summary>
    /// Loads an image from the savegame or resource folder, by given path.
    /// </summary>
    /// <param name="path"></param>
    private void LoadImage(string path)
    {
        // when image is loaded from resources
        if (SingletonCSharp<ResourceManager>.Instance == null)
            return;

        var localisedPath = LocalisationHelper.GetCurrentLocalisedText(path);

        _imagePanel.sprite = null;

        Sprite sprite = SingletonCSharp<ResourceManager>.Instance.GetSprite(localisedPath, true);

        // A missing sprite falls back to _spriteDefault rather than leaving the image empty.
        _imagePanel.sprite = sprite ?? _spriteDefault; // load default image when image not found
    }

    /// <summary>
    /// Loads an video from the savegame or resource folder, by given path.
    /// </summary>
    /// <param name="path"></param>
    private void LoadVideo(string path)
    {
        var localisedPath = LocalisationHelper.GetCurrentLocalisedText(path);

        // A null localised path leaves the player with its previous URL.
        if (localisedPath == null)
            return;

        _videoPlayer.url = ResourceManager.GetResourceFilePath(localisedPath);

        _videoPlayer.Play();
    }

    /// <summary>
    /// Opens the given URL or VS_ID stored in the localisation table
    /// $OpenURL$ "VS_ID" openURL function call for custom purpose
    /// $OpenURL$ "http://" open the URL direct
    /// </summary>
    /// <param name="path"></param>
    private void OpenLink(string path)
    {
        OpenURLHelper.OpenURLLocalisedID(path);
    }

    /// <summary>
    /// Free up somme space of RAM by just clearing the resources, when no longer needed.
    /// </summary>
    public void ClearResources()
    {
        // The sprite is dropped and the video stopped even when nothing can be unloaded below.
        _imagePanel.sprite = null;
        _videoPlayer.Stop();

        if (SingletonCSharp<ResourceManager>.Instance == null || _elements.NullOrEmpty())
            return;

        List<string> resourceNames = new List<string>();

        // Only image names are collected, so video elements are never passed to UnloadSprites.
        foreach (var element in _elements)
        {
            switch (element.Type)
            {
                case EGalleryType.Image:
                    // Names are localised with the current language, in the same way as in
                    // LoadImage.
                    var resName = LocalisationHelper.GetCurrentLocalisedText(element.Path);
                    if (!string.IsNullOrEmpty(resName))
                    {
                        resourceNames.Add(resName);
                    }
                    break;
            }
        }

        SingletonCSharp<ResourceManager>.Instance.UnloadSprites(resourceNames);
    }

    /// <summary>
    /// For closing the complete gallery view.
    /// </summary>
    public void Close()
    {
        if (_panelGallery != null)
        {
            _panelGallery.SetActive(false);
        }
        ClearResources();
    }

    /// <summary>
    /// Adjust the buttons on the sides.
    /// Shows only some buttons on the sides by given index.
    /// </summary>
    /// <param name="index"></param>
    private void ShowSidesButtons(int index)
    {
        // The visible buttons are the first, the last, the current one and its two neighbours.
        // With 10 buttons and index 5, those are 0, 4, 5, 6 and 9.
        var indexLast = _generatedButtons.Length - 1;

        if (_buttonContainer == null || _generatedButtons.NullOrEmptyGeneric() ||
            index < 0 || index > indexLast || _sideListSpacer.NullOrEmptyGeneric() || _sideListSpacer.Length < 2)
            return;

        // Duplicates here are harmless because the list is only queried with Contains.
        var activeIndices = new List<int>();

        activeIndices.Add(0);
        activeIndices.Add(indexLast);
        if (!activeIndices.Contains(index))
        {
            activeIndices.Add(index);
        }

        var indexSub1 = Mathf.Max(index - 1, 0);
        if (!activeIndices.Contains(indexSub1))
        {
            activeIndices.Add(indexSub1);
        }

        var indexAdd1 = Mathf.Min(index + 1, indexLast);
        if (!activeIndices.Contains(indexAdd1))
        {
            activeIndices.Add(indexAdd1);
        }

        // At index 3 only button 1 separates the first button from the neighbour at 2, so it is
        // shown instead of the spacer. The left spacer appears only when index is above 3.
        var leftDist = index - 3;
        if(leftDist == 0)
        {
            activeIndices.Add(index - 2);
        }
        _sideListSpacer[0].SetActive(leftDist > 0);
        // Mirrors the left side. With last index 9 and index 6, button 8 is shown and the right
        // spacer is hidden.
        var rightDist = index + 3;
        if (rightDist == indexLast)
        {
            activeIndices.Add(index + 2);
        }
        _sideListSpacer[1].SetActive(rightDist < indexLast);

        activeIndices.Sort();

        // activating active buttons
        for (int i = 0; i <= indexLast; ++i)
        {
            _generatedButtons[i].gameObject.SetActive(activeIndices.Contains(i));
            // Only the current button is marked active; all others are reset.
            _generatedButtons[i].IsActive = index == i;
        }
    }

    /// <summary>
    /// Generating the side buttons - at the bottom - to switch between elements.
    /// </summary>
    /// <param name="items"></param>
    private void GenerateItems(GalleryItem[] items)
    {
        if (_buttonContainer == null || _prefabButton == null || _prefabButton.GetComponent<GallerySideButton>() == null)
            return;

        // Passing true includes inactive children, so buttons hidden by ShowSidesButtons are
        // removed as well. Destroy takes effect at the end of the frame.
        var oldButtons = _buttonContainer.GetComponentsInChildren<GallerySideButton>(true);

        // remove old buttons
        foreach (var oldButton in oldButtons)
        {
            GameObject.Destroy(oldButton.gameObject);
        }

        if (items.NullOrEmptyGeneric())
        {
            _generatedButtons = null;
            return;
        }

        var currentButtons = new GallerySideButton[items.Length];

        // generate new buttons
        for (int i = 0; i < items.Length; ++i)
        {
            var newButtonObject = GameObject.Instantiate(_prefabButton, _buttonContainer);
            var newButton = newButtonObject.GetComponent<GallerySideButton>();
            newButton.SideIndex = i;
            // The first button starts active, matching OnIndexChange(0) in Initialize.
            newButton.IsActive = i == 0;
            newButton.GalleryItem = items[i];
            // SideIndex equals the array position i, so a click passes a valid index into
            // _generatedButtons.
            newButton.ButtonClicked += OnIndexChange;
            currentButtons[i] = newButton;
        }

        // The spacers are moved in among the new buttons so they can stand in for the hidden
        // buttons on either side.
        if (!_sideListSpacer.NullOrEmptyGeneric() && _sideListSpacer.Length >= 2)
        {
            _sideListSpacer[0].transform.SetSiblingIndex(2);
            _sideListSpacer[1].transform.SetSiblingIndex(currentButtons[items.Length - 1].transform.GetSiblingIndex() - 1);
        }

        // Assigned only after every button exists. The early return above leaves the previous
        // array in place.
        _generatedButtons = currentButtons;
    }
}
