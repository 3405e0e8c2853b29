/*
 * Reads and writes content.json in a "db" folder inside the parent of Application.dataPath. This
 * file records the app version, content hash and file list that ResourceCheck and ContentInfoStore
 * work with.
 */
using System;
using System.IO;

using NordaVan.Albevex;
using NordaVan.Albevex.DataManagement;

using UnityEngine;

using NordaVan.TCore.TFileIO;

public class ApplicationDataHelper
{
    public static string GetApplicationDataPath(string filename)
    {
        string dataPath = FileIOHelper.PathCombine(Application.dataPath, "../db");
        string dataPathFileName = FileIOHelper.PathCombine(dataPath, filename);

        return dataPathFileName;
    }

    /// <summary>
    /// A missing file, a read or parse exception, or a null result returns a new ContentInfo with
    /// appVersion "0.0_0", so callers always get an object.
    /// </summary>
    public static ContentInfo GetContentInfo()
    {
        string contentFilePath = GetApplicationDataPath("content.json");

        ContentInfo ret = null;

        try
        {
            if (File.Exists(contentFilePath))
            {
                ret = JsonHelper.Deserialize<ContentInfo>(File.ReadAllText(contentFilePath));
            }
        }
        catch (Exception e)
        {
            Debug.Log("[ApplicationDataHelper.GetContentInfo] Exception: " + e);
        }

        return ret != null ? ret : new ContentInfo() { appVersion = "0.0_0" };
    }

    /// <summary>
    /// A null argument counts as success and nothing is written. Otherwise the object is serialized
    /// with JsonUtility and the result of PersistentDataIO.WriteFile is returned.
    /// </summary>
    public static bool PutContentInfo(ContentInfo contentInfo)
    {
        if (contentInfo == null)
            return true;

        Debug.Log("[ApplicationDataHelper.PutContentInfo] contentInfo: " + contentInfo);

        string contentFilePath = GetApplicationDataPath("content.json");
        string ret = JsonUtility.ToJson(contentInfo);
        return PersistentDataIO.WriteFile(contentFilePath, ret);
    }
}
