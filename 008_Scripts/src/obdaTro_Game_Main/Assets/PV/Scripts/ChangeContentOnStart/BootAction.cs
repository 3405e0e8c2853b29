/*
 * Decides what happens at boot. It needs a -contentcheck argument, and the loader, the loader
 * manager and ResourceManager must all be present. It then points the localisation loader at the
 * localisation folder under the path given with that argument, loads it, reports unused files in
 * that folder and quits. In every other case it loads the start scene.
 */
using System.Collections.Generic;
using NordaVan.TCore.TFileIO;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BootAction : MonoBehaviour {
    private const string ContentCheckArgument = "-contentcheck";

    [SerializeField] private LocalisationLoaderLocalDirectoryJSON _loader;
    [SerializeField] private LocalisationLoaderManager _localisationLoaderManager;
    private string _contentFolderPath;

    private void Start() {
        if (CmdLineHelper.HasArgument(ContentCheckArgument)) {
            if (_loader != null && _localisationLoaderManager != null) {
                string argString = null;
                CmdLineHelper.GetStringArgument(ContentCheckArgument, out argString);
                if (ResourceManager.Instance != null) {
                    _contentFolderPath = argString;
                    _loader.URIBuilder.Path = URIBuilder.EPath.AbsolutePath;
                    _loader.URIBuilder.PathAppendix = FileIOHelper.PathCombine(_contentFolderPath, "localisation");
                    _loader.URIBuilder.Protocol = URIBuilder.EURIProtocol.None;
                    // The completion listener is registered before Load, so a completion raised
                    // during that call still reaches CheckContent.
                    _localisationLoaderManager.LoadComplete.AddListener(CheckContent);
                    _localisationLoaderManager.Load();
                    // Returning here skips the start scene; the application ends in CheckContent.
                    return;
                }
            }
        }

        SceneManager.LoadScene("start", LoadSceneMode.Single);
    }

    public void CheckContent(List<LocalisationLoaderResult> value) {
        ResourceManager.Instance.DebugCheckForUnusedFiles(_contentFolderPath);
        Application.Quit();
    }
}
