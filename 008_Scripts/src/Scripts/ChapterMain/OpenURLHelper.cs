using UnityEngine;
using NordaVan.Albevex.SalesApp;

/// <summary>
/// Opens links that the content names by localisation ID.
/// </summary>
public static class OpenURLHelper
{
    #region PUBLIC

    /// <summary>
    /// Opens the URL stored in the localisation table of the current language under the given ID;
    /// an ID that is itself a URL ("http://...") is opened as it is.
    /// </summary>
    /// <param name="id">Localisation ID or URL.</param>
    public static void OpenURLLocalisedID(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            Debug.LogWarning("[OpenURLHelper.OpenURLLocalisedID] No ID given");
            return;
        }

        string url = LocalisationHelper.GetCurrentLocalisedText(id);
        if (string.IsNullOrEmpty(url))
        {
            if (!IsURL(id))
            {
                Debug.LogWarning("[OpenURLHelper.OpenURLLocalisedID] No URL found for ID " + id);
                return;
            }
            url = id;
        }

        Application.OpenURL(url);
    }

    /// <summary>
    /// True when the text names a scheme ("http://", "file://", ...).
    /// </summary>
    public static bool IsURL(string text)
    {
        return !string.IsNullOrEmpty(text) && text.Contains("://");
    }

    #endregion
}
