/*
 * Decides whether the local content is usable and raises ResourcesAvailable or
 * ResourcesUnavailable to match. HasResources requires the stored ContentInfo to have a content
 * hash and an app version equal to UpdateHelper.AppVersion, and then checks the recorded file list
 * against UpdateHelper's cached file list. The "-noverify" command-line argument skips all of this
 * and reports the content as present.
 */
using NordaVan.Albevex;
using NordaVan.Albevex.DataManagement;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TStatic;

using UnityEngine;
using UnityEngine.Events;

using Debug = UnityEngine.Debug;
using File = System.IO.File;
using NordaVan.AssetBundles;

// checks the local resource hashes stored in the path in ApplicationDataHelper
public class ResourceCheck : MonoBehaviour
{
    [SerializeField]
    private bool _validateFilesInEditor = true;

    [SerializeField]
    [ReorderableEvent]
    public UnityEvent ResourcesAvailable;

    [SerializeField]
    [ReorderableEvent]
    public UnityEvent ResourcesUnavailable;

    /// <summary>
    /// Uses HasResources with file validation switched on.
    /// </summary>
    public void CheckResources()
    {
        bool containsCompleteContent = HasResources();

        if (!containsCompleteContent)
        {
            if (this.ResourcesUnavailable != null)
            {
                this.ResourcesUnavailable.Invoke();
            }
        }
        else
        {
            if (this.ResourcesAvailable != null)
            {
                this.ResourcesAvailable.Invoke();
            }
        }
    }

    public static bool HasResources(bool validateFiles = true)
    {
        // for test purposes
        if (CmdLineHelper.HasArgument("-noverify", 0))
        {
            return true;
        }

        ContentInfo contentInfo = ApplicationDataHelper.GetContentInfo();

        if (contentInfo == null)
        {
            Debug.Log("[ResourceCheck.HasResources] no content info");
            return false;
        }

        string appVersion = UpdateHelper.AppVersion;
        bool hasContentHash = !string.IsNullOrEmpty(contentInfo.hash);
        bool hasMatchingAppVersion = contentInfo.appVersion == appVersion;

        Debug.Log("[ResourceCheck.HasResources] hasContentHash: " + hasContentHash + " hasMatchingAppVersion: " + hasMatchingAppVersion);

        // hasContentHash == false akin to update mehthods reporting "No new content available"
        if (!hasContentHash || !hasMatchingAppVersion)
        {
            return false;
        }

        // Passing false trusts the hash and version alone.
        bool localFilesValid = validateFiles ? ValidateLocalFiles(contentInfo.files) : true;

        Debug.Log("[ResourceCheck.HasResources] localFilesValid: " + localFilesValid);

        return localFilesValid;
    }

    /// <summary>
    /// Fails for a null or empty expected list. Otherwise it passes only when
    /// UpdateHelper.FileMetaDataSelect, given both lists with RequireEqual for both flags, returns
    /// as many entries as were expected.
    /// </summary>
    public static bool ValidateLocalFiles(FileMetaData[] files)
    {
        if (DotNetHelper.NullOrEmpty(files))
        {
            return false;
        }

        FileMetaData[] localFileList = UpdateHelper.GetCachedFileList();

        FileMetaData[] correctLocalFiles = UpdateHelper.FileMetaDataSelect(
            files,
            localFileList,
            FileCompareFlags.RequireEqual,
            FileCompareFlags.RequireEqual);

        if (correctLocalFiles == null)
        {
            return false;
        }

        // Example: 120 expected files with 119 selected returns false.
        if (correctLocalFiles.Length != files.Length)
        {
            return false;
        }

        return true;
    }
}
