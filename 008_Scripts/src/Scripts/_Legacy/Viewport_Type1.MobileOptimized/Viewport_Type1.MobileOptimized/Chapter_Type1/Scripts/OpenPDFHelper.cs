using System;
using System.IO;
using UnityEngine;
using NordaVan.Albevex.SalesApp;

/// <summary>
/// Opens PDF documents (datasheets) that the content names by localisation ID.
/// </summary>
public static class OpenPDFHelper
{
    #region PUBLIC

    /// <summary>
    /// Opens the PDF whose path (relative to the content folder) or URL is stored in the localisation table of
    /// the current language under the given ID.
    /// </summary>
    /// <param name="id">Localisation ID.</param>
    public static void OpenPDFLocalisedID(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            Debug.LogWarning("[OpenPDFHelper.OpenPDFLocalisedID] No ID given");
            return;
        }

        string path = LocalisationHelper.GetCurrentLocalisedText(id);
        if (string.IsNullOrEmpty(path))
        {
            path = id;
        }

        if (OpenURLHelper.IsURL(path))
        {
            Application.OpenURL(path);
            return;
        }

        string filePath = Path.GetFullPath(ResourceManager.GetResourceFilePath(path));
        if (!File.Exists(filePath))
        {
            Debug.LogWarning("[OpenPDFHelper.OpenPDFLocalisedID] PDF not found: " + filePath);
            return;
        }

        Application.OpenURL(new Uri(filePath).AbsoluteUri);
    }

    #endregion
}
