using System.Collections;
using System.Collections.Generic;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TFileIO;

namespace NordaVan.Albevex
{
    /// <summary>
    /// Builds an update queue from changelist 
    /// with instructions to update local client properly.
    /// </summary>
    public abstract class UpdateStrategyBuilder
    {
        //***********************************************
        // public members - properties
        //***********************************************

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>The URL.</value>
        public string URL { get; set; }

        /// <summary>
        /// Gets or sets the http basic authentication.
        /// </summary>
        /// <returns>The http auth.</returns>
        public TCore.TUtilities.TTypes.TDotNetExtended.PairStringString HttpAuth { get; set; }

        /// <summary>
        /// Gets or sets the proxy.
        /// </summary>
        /// <value>The proxy.</value>
        public System.Net.IWebProxy Proxy { get; set; }

        /// <summary>
        /// Gets or sets the secondary proxy.
        /// </summary>
        /// <value>The proxy secondary.</value>
        public System.Net.IWebProxy ProxySecondary { get; set; }

        /// <summary>
        /// Gets or sets the proxy list.
        /// </summary>
        /// <value>The proxy list.</value>
        public System.Net.IWebProxy[] ProxyList { get; set; }
        
        /// <summary>
        /// Gets or sets the download retry count.
        /// </summary>
        /// <value>The download retry count.</value>
        public int DownloadRetryCount { get; set; }


        //***********************************************
        // public members - methods
        //***********************************************
        /// <summary>
        /// Build the specified changelist.
        /// </summary>
        /// <param name="changelist">Changelist.</param>
        public abstract UpdateQueue[] Build(ChangeList changelist);


        /// <summary>
        /// Builds the update queue to be proceeded to invert update operation
        /// by given instructions.
        /// </summary>
        /// <returns>The revert.</returns>
        /// <param name="queue">Queue.</param>
        public abstract UpdateQueue[] BuildRevert(ICollection<UpdateQueue> queue, ChangeList changelist);
    }


    /// <summary>
    /// Builds update queue from given changelist.
    /// Changes will be proceeded into local profile data in multiple passes containing single operations.
    /// </summary>
    public class UpdateStrategyMultiPass : UpdateStrategyBuilder
    {
        //***********************************************
        // public members - methods
        //***********************************************
        /// <summary>
        /// Build the specified changelist.
        /// </summary>
        /// <param name="changelist">Changelist.</param>
        public override UpdateQueue[] Build(ChangeList changelist)
        {
            // Null means nothing was built. Callers must check before iterating.
            if (changelist == null || URL == null)
            {
                return null;
            }

            // Each queue's ID is its index in this list. The passes below run in list order 0 to
            // 4.
            List<UpdateQueue> queue = new List<UpdateQueue>();

            //***********************************************
            //  step 1: find local files and try to find all in changelist, delete them and its existing duplicates from download folder
            //***********************************************
            Queue<UpdateOperationData> queueCleanUp = new Queue<UpdateOperationData>();

            // Hashes every file already in the download folder so they can be compared with the
            // changelist.
            FileMetaData[] localDownload = PersistentDataIO.GetLocalFileList(PersistentDataIO.GetPath(PathType.Download, null),
                (FileMetaDataFlags)int.MaxValue,
                new MD5Hashing());

            // New and outdated entries together are every file that must end up in the download
            // folder.
            FileMetaData[] changelistAll = UpdateHelper.MergeArray(changelist.New, changelist.Outdated);
            // Matched paths always compare equal ignoring case, so this picks the changelist files
            // that have no copy in the download folder yet.
            FileMetaData[] localCleanupMissing = UpdateHelper.FileMetaDataSelect(changelistAll, localDownload, FileCompareFlags.RequireNotEqual, FileCompareFlags.Any);
            // Picks files already downloaded whose hash differs from the expected one. Downloaded
            // files with a matching hash get no acquire command and are reused.
            FileMetaData[] localCleanupOutdate = UpdateHelper.FileMetaDataSelect(changelistAll, localDownload, FileCompareFlags.RequireEqual, FileCompareFlags.RequireNotEqual);
            // The two sets are disjoint: one needs a download match and the other needs none.
            FileMetaData[] localCleanup = UpdateHelper.MergeArray(localCleanupMissing, localCleanupOutdate);

            if (!DotNetHelper.NullOrEmpty(localCleanup))
            {
                foreach (var e in localCleanup)
                {
                    // The target path is lowercased, while the source URL keeps the case of the
                    // remote path.
                    UpdateOperationDataAcquire data = new UpdateOperationDataAcquire()
                    {
                        Source = FileIOHelper.PathCombine(URL, e.Path),
                        Target = PersistentDataIO.GetDownloadPath(e.Path.ToLower()),
                        Command = UpdateOperationCommand.Acquire,
                        AuthUserPass = HttpAuth,
                        Proxy = Proxy,
                        ProxySecondary = ProxySecondary,
                        ProxyList = ProxyList,
                        RetryCount = DownloadRetryCount
                    };
                    queueCleanUp.Enqueue(data);
                }
            }

            // The queue is added even when empty, so the queue IDs are always 0 to 4 in this
            // order.
            queue.Add(new UpdateQueue(queue.Count, queueCleanUp));
            

            //***********************************************
            //  step 2: move all outdated and obsolete files by its remotely delivered content to trashbin location
            //***********************************************
            Queue<UpdateOperationData> queueTrash = new Queue<UpdateOperationData>();

            // Outdated content is moved aside rather than deleted, so BuildRevert can move it back
            // if a later pass fails.
            foreach (var e in changelist.Outdated)
            {
                UpdateOperationData data = new UpdateOperationData()
                {
                    Source = PersistentDataIO.GetContentPath(e.Path.ToLower()),
                    Target = PersistentDataIO.GetTemporaryPath(e.Path.ToLower()),
                    Command = UpdateOperationCommand.Move
                };
                queueTrash.Enqueue(data);
            }

            // Obsolete files also go to the temporary folder. They are deleted only in pass 3,
            // after all new content is in place.
            foreach (var e in changelist.Obsolete)
            {
                UpdateOperationData data = new UpdateOperationData()
                {
                    Source = PersistentDataIO.GetContentPath(e.Path.ToLower()),
                    Target = PersistentDataIO.GetTemporaryPath(e.Path.ToLower()),
                    Command = UpdateOperationCommand.Move
                };
                queueTrash.Enqueue(data);
            }

            queue.Add(new UpdateQueue(queue.Count, queueTrash));


            //***********************************************
            //  step 3: move all by its content afflicted files from download folder to content folder
            //***********************************************
            Queue<UpdateOperationData> content = new Queue<UpdateOperationData>();

            // Relies on pass 0 having put every new and outdated file into the download folder.
            foreach (var e in changelist.New)
            {
                UpdateOperationData data = new UpdateOperationData()
                {
                    Source = PersistentDataIO.GetDownloadPath(e.Path.ToLower()),
                    Target = PersistentDataIO.GetContentPath(e.Path.ToLower()),
                    Command = UpdateOperationCommand.Move
                };
                content.Enqueue(data);
            }

            // Pass 1 has already moved the old file away from this content path, so the target is
            // free.
            foreach (var e in changelist.Outdated)
            {
                UpdateOperationData data = new UpdateOperationData()
                {
                    Source = PersistentDataIO.GetDownloadPath(e.Path.ToLower()),
                    Target = PersistentDataIO.GetContentPath(e.Path.ToLower()),
                    Command = UpdateOperationCommand.Move
                };
                content.Enqueue(data);
            }

            queue.Add(new UpdateQueue(queue.Count, content));


            //***********************************************
            //  step 4: delete all obsolete files from temporary folder
            //***********************************************
            Queue<UpdateOperationData> queueDelete = new Queue<UpdateOperationData>();

            // Runs only after pass 2 finished, because the client stops at the first failing
            // queue.
            foreach (var e in changelist.Obsolete)
            {
                UpdateOperationData data = new UpdateOperationData
                {
                    Source = PersistentDataIO.GetTemporaryPath(e.Path.ToLower()),
                    Command = UpdateOperationCommand.Delete
                };
                queueDelete.Enqueue(data);
            }

            queue.Add(new UpdateQueue(queue.Count, queueDelete));


            //***********************************************
            //  step 5a: delete download folder
            //***********************************************
            Queue<UpdateOperationData> queueCleanUp2 = new Queue<UpdateOperationData>();

            // An empty relative path addresses the download folder itself.
            UpdateOperationData opDeleteDownload = new UpdateOperationData()
            {
                Source = PersistentDataIO.GetDownloadPath(""),
                Command = UpdateOperationCommand.Delete
            };
            queueCleanUp2.Enqueue(opDeleteDownload);

            //***********************************************
            //  step 5b: delete temporary folder
            //***********************************************
            UpdateOperationData opDeleteTemporary = new UpdateOperationData()
            {
                Source = PersistentDataIO.GetTemporaryPath(""),
                Command = UpdateOperationCommand.Delete
            };
            queueCleanUp2.Enqueue(opDeleteTemporary);


            // Last pass. A failure here still sends the client into the revert queue.
            queue.Add(new UpdateQueue(queue.Count, queueCleanUp2));


            return queue.ToArray();
        }


        /// <summary>
        /// Builds the update queue to be proceeded to invert update operation
        /// by given instructions.
        /// </summary>
        /// <returns>The revert.</returns>
        /// <param name="queue">Queue.</param>
        public override UpdateQueue[] BuildRevert(ICollection<UpdateQueue> queue, ChangeList changelist)
        {
            // guard clause - no queue source items available
            if (queue == null || changelist == null)
            {
                return null;
            }

            // result list
            List<UpdateQueue> queueReverted = new List<UpdateQueue>();


            //***********************************************
            // moves files from temporay back to their origins
            //***********************************************
            Queue<UpdateOperationData> queueRevert = new Queue<UpdateOperationData>();

            // Built from the changelist alone. The queue argument is only checked for null.
            foreach (var file in changelist.Outdated)
            {
                UpdateOperationData operation = new UpdateOperationData()
                {
                    Source = PersistentDataIO.GetTemporaryPath(file.Path.ToLower()),
                    Target = PersistentDataIO.GetContentPath(file.Path.ToLower()),
                    Command = UpdateOperationCommand.Move
                };
                queueRevert.Enqueue(operation);
            }

            foreach (var file in changelist.Obsolete)
            {
                UpdateOperationData operation = new UpdateOperationData()
                {
                    Source = PersistentDataIO.GetTemporaryPath(file.Path.ToLower()),
                    Target = PersistentDataIO.GetContentPath(file.Path.ToLower()),
                    Command = UpdateOperationCommand.Move
                };
                queueRevert.Enqueue(operation);
            }

            // delete all remaining...
            UpdateOperationData opDeleteTemporary = new UpdateOperationData()
            {
                Source = PersistentDataIO.GetTemporaryPath(""),
                Command = UpdateOperationCommand.Delete
            };
            // Runs after all moves back, so whatever is left in the temporary folder is removed.
            // New files already moved into content are not touched by this queue.
            queueRevert.Enqueue(opDeleteTemporary);

            // A single queue with ID 0.
            queueReverted.Add(new UpdateQueue(queueReverted.Count, queueRevert));

            return queueReverted.ToArray();
        }
    }
}
