/*
 * Keeps the stored content info current after update events. A successful update writes its
 * content hash and remote file list, while an update check with no new content only refreshes the
 * app version. Store reads the current info, changes the version when it differs from
 * UpdateHelper.AppVersion, and changes hash and files when a hash is given. It writes back only
 * when something changed.
 */
using NordaVan.Albevex;
using NordaVan.Albevex.DataManagement;

using UnityEngine;

// adds information to the ContentInfo after a content update
public class ContentInfoStore : MonoBehaviour
{
    public void HandleUpdateDoneSuccess(UpdateProcessData updateProcessData)
    {
        Debug.Log("[ContentInfoStore.HandleUpdateDoneSuccess] updateProcessData: " + updateProcessData);

        this.Store(updateProcessData.ContentHash, updateProcessData.FilesRemote);
    }

    public void HandleUpdateCheckDone(UpdateCheckResponse response)
    {
        // A null response is ignored.
        if(response == null)
        {
            return;
        }
        if(!response.NewContentAvailable)
        {
            this.Store(null, null);
        }
    }

    public void Store(string contentHash, FileMetaData[] files)
    {
        string appVersion = UpdateHelper.AppVersion;

        ContentInfo contentInfo = ApplicationDataHelper.GetContentInfo();

        string debugOut = "";
        debugOut += "current: contentInfo: " + contentInfo + "\n";
        bool contentInfoModified = false;

        if (contentInfo.appVersion != appVersion)
        {
            contentInfo.appVersion = appVersion;
            contentInfoModified = true;

            debugOut += "App version modified\n";
        }

        // A null or empty hash leaves hash and files untouched, which is how HandleUpdateCheckDone
        // refreshes only the version.
        if (!string.IsNullOrEmpty(contentHash))
        {
            contentInfo.hash = contentHash;
            contentInfo.files = files;
            contentInfoModified = true;
            debugOut += "content hash + files modified\n";
        }

        debugOut += "isModified: " + contentInfoModified + "\n";

        if(contentInfoModified)
        {
            debugOut += "changed: " + contentInfo + "\n";
        }

        Debug.Log("[ContentInfoStore.Store]\n" + debugOut);

        if (contentInfoModified)
        {
            ApplicationDataHelper.PutContentInfo(contentInfo);
        }
    }
}
