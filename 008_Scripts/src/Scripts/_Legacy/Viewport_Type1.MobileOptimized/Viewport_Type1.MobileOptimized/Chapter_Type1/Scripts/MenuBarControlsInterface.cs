using UnityEngine;
using NordaVan.TCoreContent.TUtilities.TLocalisation.TUI;

/// <summary>
/// Access of a chapter scene to the menu bar at its top: the header text, set by localisation ID.
/// </summary>
public class MenuBarControlsInterface : MonoBehaviour
{
    #region PROPERTIES

    /// <summary>
    /// Localisation ID of the header text.
    /// </summary>
    public string HeaderLocalised
    {
        get { return _header != null ? _header.ID : null; }
        set
        {
            if (_header != null)
            {
                _header.ID = value;
            }
        }
    }

    #endregion

    #region MEMBERS

    [SerializeField] private UILocalisedText _header;

    #endregion
}
