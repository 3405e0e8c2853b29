using Albevex.Resource.Tier1;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A single side-button per gallery item to switch between these.
/// </summary>
public class GallerySideButton : MonoBehaviour
{

#pragma warning disable 0649

    [SerializeField]
    private Text _txtTitle;

    [SerializeField]
    private Button _btn;

#pragma warning restore 0649

    /// <summary>
    /// Raised with this button's SideIndex.
    /// </summary>
    public event Action<int> ButtonClicked;

    /// <summary>
    /// The index of the next sibling object for better handling.
    /// </summary>
    private int _sideIndex;

    /// <summary>
    /// The index of the next sibling object for better handling.
    /// </summary>
    public int SideIndex
    {
        get { return _sideIndex; }
        set
        {
            _sideIndex = value;
            if (_txtTitle != null)
            {
                // The label is one-based, so SideIndex 0 shows "1".
                _txtTitle.text = (value + 1).ToString();
            }
        }
    }

    /// <summary>
    /// Used: when this button is in state of active or not.
    /// </summary>
    public bool IsActive
    {
        set
        {
            if (_btn != null)
            {
                // The current button cannot be clicked again and is marked by bold text.
                _btn.interactable = !value;
            }
            if (_txtTitle != null)
            {
                _txtTitle.fontStyle = value ? FontStyle.Bold : FontStyle.Normal;
            }
        }
    }

    /// <summary>
    /// Will be called on unity's button event (inspector).
    /// </summary>
    public void HandleButtonClicked()
    {
        // With no subscriber, a click does nothing.
        if (ButtonClicked != null)
        {
            ButtonClicked(SideIndex);
        }
    }

    public GalleryItem GalleryItem { get; set; }

}
