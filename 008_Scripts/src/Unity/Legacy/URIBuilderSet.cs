/*
 * Apply points the localisation loader's URI builder at the streaming assets path plus a folder
 * that ResourceManager resolves from _localFolder, read through the file protocol. Without a
 * loader it does nothing.
 */
using UnityEngine;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using NordaVan.TCore.TFileIO;
using NordaVan.TCore.TUtilities;
using Albevex.Resource;

public class URIBuilderSet : MonoBehaviour
{
    [SerializeField]
    LocalisationLoaderLocalDirectoryJSON _loader;
    [SerializeField]
    string _localFolder = "localisation";

    public void Apply()
    {
        if (_loader == null) { return; }
        _loader.URIBuilder.Path = URIBuilder.EPath.StreamingAssetsPath;
        _loader.URIBuilder.PathAppendix = ResourceManager.GetResourceFilePath(_localFolder);
        _loader.URIBuilder.Protocol = URIBuilder.EURIProtocol.File;
    }
}
