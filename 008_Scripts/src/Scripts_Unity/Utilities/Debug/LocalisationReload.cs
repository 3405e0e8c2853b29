/*
 * Reloads localisation at runtime: it clears the languages held by the LocalisationManager
 * singleton, then calls Load on the LocalisationLoaderManager found in the scene.
 */
using NordaVan.TCore.TUtilities;
using NordaVan.TCoreContent.TUtilities.TLocalisation;

using UnityEngine;

public class LocalisationReload : MonoBehaviour
{
    public void Reload()
    {
        if (SingletonCSharp<LocalisationManager>.Instance == null)
        {
            Debug.LogWarning("[LocalisationReload.Reload] LocalisationManager not found");
            return;
        }

        SingletonCSharp<LocalisationManager>.Instance.ClearLanguages();

        // Languages are cleared before the loader is looked up, so if no loader is found the
        // manager is left without languages.
        LocalisationLoaderManager loader = FindObjectOfType<LocalisationLoaderManager>();
        if (loader == null)
        {
            Debug.LogWarning("[LocalisationReload.Reload] Loader not found");
            return;
        }

        loader.Load();
    }
}
