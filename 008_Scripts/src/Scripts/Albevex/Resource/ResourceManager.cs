/*
 * Keeps a registry of JSON resource sources keyed by ID, loads and verifies them on demand, and
 * wraps a SpriteManager for sprite lookup and unloading. AddSource registers only an ID, a path
 * relative to the content folder and a target type. VerifyResources later reads each file,
 * deserializes it into that type with JsonUtility, caches it on the source and runs the resource's
 * own Verify against a shared report. GetSource returns content only after that loading step has
 * filled it. DebugCheckForUnusedFiles reuses the same loading to write a text report of missing
 * and unreferenced content files.
 */
using System.Collections;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System;

using UnityEngine;

using NordaVan.Albevex;
using NordaVan.AssetBundles;
using NordaVan.TCore.TFileIO;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;

public class ResourceManager : SingletonCSharp<ResourceManager>
{
    /// <summary>
    /// Kept in registration order, which is the order VerifyResources walks; lookups by ID are
    /// linear scans.
    /// </summary>
    private List<ResourceSource> _sources = new List<ResourceSource>();
    /// <summary>
    /// Created eagerly. Clear recreates it if the field is null, and the sprite wrappers below
    /// return null or do nothing while it is null.
    /// </summary>
    private SpriteManager _spriteManager = new SpriteManager();
    public SpriteManager SpriteManager
    {
        get{ return _spriteManager; }
    }

    /// <summary>
    /// Parent folder of Application.dataPath; every content path below is built from it.
    /// </summary>
    public static string GetRootPath()
    {
        return FileIOHelper.PathCombine(Application.dataPath, "..");
    }

    /// <summary>
    /// Example: "ui/menu.json" resolves to the root, then "content", then "ui/menu.json".
    /// DebugCheckForUnusedFiles calls this with null to compare against the default content folder.
    /// </summary>
    public static string GetResourceFilePath(string filePath)
    {
        return FileIOHelper.PathCombine(FileIOHelper.PathCombine(GetRootPath(), "content"), filePath);
    }

    /// <summary>
    /// Relative path of an asset bundle inside the content folder, under "assetbundles" and the
    /// lower-cased platform name from Utility.GetPlatformName.
    /// </summary>
    public static string GetAssetBundleInContentPath(string filePath)
    {
        return FileIOHelper.PathCombine(FileIOHelper.PathCombine("assetbundles", Utility.GetPlatformName().ToLower()), filePath);
    }

    /// <summary>
    /// Returns null while no SpriteManager exists; otherwise lookup and the effect of
    /// allowAutoUnload are up to SpriteManager.
    /// </summary>
    public Sprite GetSprite(string path, bool allowAutoUnload)
    {
        if(this._spriteManager == null)
        {
            return null;
        }
        return this._spriteManager.GetSprite(path, allowAutoUnload);
    }

    public void UnloadSprites(ICollection<string> ids)
    {
        if (this._spriteManager != null)
        {
            this._spriteManager.UnloadSprites(ids);
        }
    }

    /// <summary>
    /// Registry entry. Type is the runtime type that JsonUtility deserializes into, and Content
    /// stays null until VerifyResources or DebugCheckForUnusedFiles loads the file.
    /// </summary>
    private class ResourceSource
    {
        public string ID { get; set; }
        public string Path { get; set; }
        public Type Type { get; set; }
        public ResourceObject Content { get; set; }
    }

    /// <summary>
    /// Drops every registered source, including loaded content, and empties the sprite map. It
    /// creates a SpriteManager first if the field is null, so ClearSpriteMap always has a target.
    /// </summary>
    public void Clear()
    {
        this.ClearSources();

        if (this._spriteManager == null)
        {
            this._spriteManager = new SpriteManager();
        }

        this._spriteManager.ClearSpriteMap();
    }

    public void AddSource(ResourceSourceDefinition resourceSourceDefinition)
    {
        this.AddSource(resourceSourceDefinition.ID, resourceSourceDefinition.Path, resourceSourceDefinition.Type);
    }

    /// <summary>
    /// The first registration wins: a later call with an existing ID is only logged and its path
    /// and type are ignored, so changing a source needs ClearSources or Clear first.
    /// </summary>
    public void AddSource(string id, string path, Type type)
    {
        if (this._sources.Exists(x => x.ID == id))
        {
            Debug.Log("[ResourceManager.AddSource] ID: " + id + " already registered");
            return; // may cause trouble on reload
        }

        this._sources.Add(
            new ResourceSource
            {
                ID = id,
                Path = path,
                Type = type,
                Content = null
            });
    }

    public void ClearSources()
    {
        this._sources.Clear();
    }

    /// <summary>
    /// Returns null for an unknown ID, and also for a known one whose content has not been loaded
    /// yet. The direct cast throws InvalidCastException if the loaded content is not a T.
    /// </summary>
    public T GetSource<T>(string id)
        where T : ResourceObject
    {
        ResourceSource source = this._sources.Find(x => x.ID == id);

        Debug.Log("[ResourceManager.GetSource] id: " + id + " source: " + source);

        if (source == null)
        {
            return null;
        }

        return (T)source.Content;
    }

    /// <summary>
    /// Coroutine that loads and verifies the sources one after another. A source without content is
    /// read from the content folder and parsed, and each failure is added to the report under the
    /// source path before moving on. Loaded content is cached on the source, so later runs skip
    /// file reading and only call Verify again.
    /// </summary>
    public IEnumerator VerifyResources(ResourceVerifyReport report)
    {
        // With nothing registered, the coroutine ends without touching the report.
        if (DotNetHelper.NullOrEmptyGeneric(this._sources))
        {
            yield break;
        }

        foreach (ResourceSource source in this._sources)
        {
            if (source.Content == null)
            {
                // Failure codes: an empty path or an empty file gives Invalid, a missing file
                // gives NotFound, and a parse failure gives InternalError. All of them are marked
                // Required.
                if (string.IsNullOrEmpty(source.Path))
                {
                    report.Add(
                        source.Path,
                        null,
                        null,
                        ResourceVerifyType.Source,
                        ResourceVerifyImportance.Required,
                        ResourceVerifyResult.Invalid);

                    continue;
                }

                string resourceSourcePath = GetResourceFilePath(source.Path);

                if (!File.Exists(resourceSourcePath))
                {
                    report.Add(
                        source.Path,
                        null,
                        null,
                        ResourceVerifyType.Source,
                        ResourceVerifyImportance.Required,
                        ResourceVerifyResult.NotFound);

                    continue;
                }

                string resourceSourceContent = File.ReadAllText(resourceSourcePath);

                if (string.IsNullOrEmpty(resourceSourceContent))
                {
                    report.Add(
                        source.Path,
                        null,
                        null,
                        ResourceVerifyType.Source,
                        ResourceVerifyImportance.Required,
                        ResourceVerifyResult.Invalid);

                    continue;
                }

                ResourceObject resourceObject = null;

                try
                {
                    // The Type overload is needed because the target type is only known at
                    // runtime. The "as" cast also turns a result that is not a ResourceObject into
                    // null.
                    resourceObject = JsonUtility.FromJson(resourceSourceContent, source.Type) as ResourceObject;
                }
                catch (Exception e)
                {
                    Debug.LogError("[ResourceManager.VerifyResources] Exception: " + e.Message);
                }

                // Both a thrown exception and a null deserialization result end up here.
                if (resourceObject == null)
                {
                    report.Add(
                        source.Path,
                        resourceObject,
                        null,
                        ResourceVerifyType.Source,
                        ResourceVerifyImportance.Required,
                        ResourceVerifyResult.InternalError);

                    continue;
                }

                source.Content = resourceObject;
            }

            // Exceptions from a resource's own Verify are logged but not rethrown, so one faulty
            // resource does not stop the remaining sources from being checked.
            try
            {
                source.Content.Verify(report);
            }
            catch (Exception e)
            {
                Debug.LogError("[ResourceManager.VerifyResources] Exception: " + e);
            }

            // Yields once per source that reached Verify, which spreads the work over frames.
            // Sources that failed to load continue without yielding.
            yield return null;
        }
    }

    /* - - - - - - - JSON UTILS - - - - - - - */
    public static T GetJSON<T>(string filepathRelative) where T : class
    {
        // Returns null for an empty path, a missing or empty file, or JSON that throws or yields
        // null in JsonUtility.FromJson. The path is relative to the content folder, as with
        // GetResourceFilePath.
        if (string.IsNullOrEmpty(filepathRelative))
        {
            Debug.Log("[ResourceManager.GetJSON] JSON file path empty");
            return null;
        }

        string filepath = GetResourceFilePath(filepathRelative);
        if (!File.Exists(filepath))
        {
            Debug.Log("[ResourceManager.GetJSON] JSON file not found: " + filepath);
            return null;
        }

        string strJSON = File.ReadAllText(filepath);

        if (string.IsNullOrEmpty(strJSON))
        {
            Debug.Log("[ResourceManager.GetJSON] JSON file is empty: " + filepath);
            return null;
        }

        T jsonData = null;

        try
        {
            jsonData = JsonUtility.FromJson<T>(strJSON);
        }
        catch (Exception e)
        {
            Debug.LogError("[ResourceManager.GetJSON] Exception: " + filepath + "\n" + e.Message);
        }

        if (jsonData == null)
        {
            Debug.Log("[ResourceManager.GetJSON] JSON not pasrseable: " + filepath);
            return null;
        }

        return jsonData;
    }

    // editor only
    public void DebugCheckForUnusedFiles(string contentFolderPath)
    {
        // Builds a text report in three sections: sources that fail to load, referenced files
        // missing from contentFolderPath, and files in that folder that nothing references. It
        // first registers every definition from ResourceObjectHelper.GetResourceList; AddSource
        // ignores IDs already present. Sources are then loaded from contentFolderPath instead of
        // the default content folder.
        Debug.Log("Resourcemanager.DebugCheckForUnusedFiles] contentFolderPath: " + contentFolderPath);
        foreach(ResourceSourceDefinition def in ResourceObjectHelper.GetResourceList())
        {
            this.AddSource(def.ID, def.Path, def.Type);
        }

        if (DotNetHelper.NullOrEmptyGeneric(this._sources))
        {
            return;
        }

        StringBuilder report = new StringBuilder();

        // Asset bundle folder of the current platform, with no file name. External paths that
        // start with it are treated as bundles of this platform.
        string assetBundlesInContentBase = GetAssetBundleInContentPath(null);
        string assetBundlesInContentPath = null;

        // Every path seen as a source or as an external reference. Any file in the folder that is
        // not in this set is reported as unreferenced.
        HashSet<string> parsedResources = new HashSet<string>();

        report.AppendLine("Content check for folder: " + contentFolderPath);
        report.AppendLine();

        foreach (ResourceSource source in this._sources)
        {
            // Same loading steps as VerifyResources, but reading from contentFolderPath and
            // reporting into text. Content that is already loaded is reused without reading the
            // file again.
            if (source.Content == null)
            {
                if (string.IsNullOrEmpty(source.Path))
                {
                    report.AppendLine(source.ID + " [" + source.Type + "] path not set");

                    continue;
                }

                string resourceSourcePath = FileIOHelper.PathCombine(contentFolderPath, source.Path);

                if (!File.Exists(resourceSourcePath))
                {
                    report.AppendLine(source.ID + " [" + source.Type + "] file not found: " + source.Path);
                    continue;
                }

                string resourceSourceContent = File.ReadAllText(resourceSourcePath);

                ResourceObject resourceObject = null;

                try
                {
                    resourceObject = JsonUtility.FromJson(resourceSourceContent, source.Type) as ResourceObject;
                }
                catch
                {

                }

                if (resourceObject == null)
                {
                    report.AppendLine(source.ID + " [" + source.Type + "] file not parseable: " + source.Path);
                    continue;
                }

                source.Content = resourceObject;

                report.AppendLine("Loading " + resourceSourcePath + " " + (source.Content != null ? "success" : "failed"));
            }
        }

        report.AppendLine();

        // Second pass: for each source, lists its own file if missing, then every external file
        // reported by DebugGetExternalFiles on its loaded content that is missing.
        foreach (ResourceSource source in this._sources)
        {

            report.AppendLine("Missing files referenced in " + source.Path + ":");
            if(!File.Exists(FileIOHelper.PathCombine(contentFolderPath, source.Path)))
            {
                report.AppendLine(source.Path);
            }

            parsedResources.Add(source.Path);

            ResourceObject resource = source.Content;
            if (resource == null)
            {
                report.AppendLine();
                // An unloaded source adds only its own path to the referenced set.
                continue;
            }

            ICollection<ResourceObject.ExternalResource> externalFiles = resource.DebugGetExternalFiles();
            if (DotNetHelper.NullOrEmptyGeneric(externalFiles))
            {
                continue;
            }

            List<ResourceObject.ExternalResource> assetBundleExternalFiles = new List<ResourceObject.ExternalResource>();

            foreach (ResourceObject.ExternalResource externalFile in externalFiles)
            {
                // Backslashes are normalised so these paths match the forward-slash relative paths
                // built from the directory listing at the end.
                externalFile.Path = externalFile.Path.Replace('\\', '/');

                // Platform expansion runs only when checking a folder other than the default
                // content folder. A bundle path of the current platform is copied into the
                // android, ios and windows folders, skipping the folder it already lives in.
                // Example, assuming the base is "assetbundles/windows":
                // "assetbundles/windows/ui/icons" gives "ui/icons" and adds
                // "assetbundles/android/ui/icons" and "assetbundles/ios/ui/icons".
                if(contentFolderPath != GetResourceFilePath(null))
                {
                    string temp = externalFile.Path;

                    if (temp.StartsWith(assetBundlesInContentBase))
                    {
                        // The extra 1 skips the separator that follows the base folder.
                        assetBundlesInContentPath = temp.Substring(assetBundlesInContentBase.Length + 1);
                        if (!temp.StartsWith("assetbundles/android"))
                        {
                            assetBundleExternalFiles.Add(
                                new ResourceObject.ExternalResource()
                                {
                                    Path = FileIOHelper.PathCombine("assetbundles/android", assetBundlesInContentPath),
                                    LanguageID = externalFile.LanguageID,
                                    ID = externalFile.ID
                                });
                        }
                        if (!temp.StartsWith("assetbundles/ios"))
                        {
                            assetBundleExternalFiles.Add(
                                new ResourceObject.ExternalResource()
                                {
                                    Path = FileIOHelper.PathCombine("assetbundles/ios", assetBundlesInContentPath),
                                    LanguageID = externalFile.LanguageID,
                                    ID = externalFile.ID
                                });
                        }
                        if (!temp.StartsWith("assetbundles/windows"))
                        {
                            assetBundleExternalFiles.Add(
                                new ResourceObject.ExternalResource()
                                {
                                    Path = FileIOHelper.PathCombine("assetbundles/windows", assetBundlesInContentPath),
                                    LanguageID = externalFile.LanguageID,
                                    ID = externalFile.ID
                                });
                        }
                    } // if (temp.StartsWith(assetBundlesInContentBase))
                }
            } // foreach (ResourceObject.ExternalResource externalFile in externalFiles)

            // Copies are added after the loop because the collection cannot change while it is
            // being enumerated. They then go through the same existence check as the originals.
            foreach(ResourceObject.ExternalResource res in assetBundleExternalFiles)
            {
                externalFiles.Add(res);
            }

            foreach (ResourceObject.ExternalResource externalFile in externalFiles)
            {
                parsedResources.Add(externalFile.Path);

                // The variable is reused here as the absolute path of the external file.
                assetBundlesInContentPath = FileIOHelper.PathCombine(
                    contentFolderPath,
                    externalFile.Path);

                try
                {
                    if (!File.Exists(assetBundlesInContentPath))
                    {
                        // The ID and language are appended when the reference carries an ID, so
                        // localised entries for the same path can be told apart.
                        report.AppendLine(externalFile.Path + (!string.IsNullOrEmpty(externalFile.ID) ? " [" + externalFile.ID + " in " + externalFile.LanguageID + "]" : ""));
                    }
                }
                catch
                {

                }
            }

            report.AppendLine();
        } // foreach (ResourceSource source in this._sources)

        string rootFolderPath = FileIOHelper.PathCombine(contentFolderPath, null);

        string[] filepaths = null;

        try
        {
            // Recursive listing. If it throws, filepaths stays null and the unreferenced section
            // stays empty.
            filepaths = Directory.GetFiles(rootFolderPath, "*", SearchOption.AllDirectories);
        }
        catch
        {

        }

        report.AppendLine();
        report.AppendLine();
        report.AppendLine("Files in content folder not referenced in Jsons:");
        if (!DotNetHelper.NullOrEmptyGeneric(filepaths))
        {
            foreach (string full in filepaths)
            {
                // Relative path with forward slashes, in the same form as the keys in
                // parsedResources.
                assetBundlesInContentPath = full.Substring(rootFolderPath.Length + 1).Replace('\\', '/');

                // skip localisation folder, frequently updated; if needed, log to file!
                if(assetBundlesInContentPath.StartsWith("localisation/") || assetBundlesInContentPath.StartsWith("assetbundles/"))
                {
                    continue;
                }

                if(!parsedResources.Contains(assetBundlesInContentPath))
                {
                    report.AppendLine(full.Substring(rootFolderPath.Length + 1));
                }
            }
        }

        // Written to Application.persistentDataPath, replacing any earlier report, and then opened
        // through Application.OpenURL.
        string reportFilePath = FileIOHelper.PathCombine(Application.persistentDataPath, "content_report.txt");
        File.WriteAllText(reportFilePath, report.ToString());

        Application.OpenURL(reportFilePath);

        Debug.Log("[ResourceManager.DebugCheckFoUnusedFiles] done");
    }
}
