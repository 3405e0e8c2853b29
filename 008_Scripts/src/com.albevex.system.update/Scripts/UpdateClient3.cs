using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NordaVan;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using NordaVan.TCore.TFileIO;
using System;

namespace NordaVan.Albevex
{
    /// <summary>
    /// Unity component that runs one content update at a time. It takes the result of an update
    /// check, builds the pass queues, runs each operation as a coroutine with retries and moves
    /// set-aside files back on failure.
    /// </summary>
    public class UpdateClient3 : MonoBehaviour
    {
        //***********************************************
        // public members - events
        //***********************************************
        [SerializeField]
        int _downloadRetryCount = 5;

        [Header("Whole update process")]
        [SerializeField]
        [ReorderableEvent]
        public UpdateProcessDataArgumentEvent _updateProcessDataChanged = new UpdateProcessDataArgumentEvent();

        [SerializeField]
        [ReorderableEvent]
        public UpdateProcessProgressDataArgumentEvent _progressChanged = new UpdateProcessProgressDataArgumentEvent();

        [Header("Single operation")]
        [SerializeField]
        [ReorderableEvent]
        public UpdateOperationDataArgumentEvent _updateOperationProgressed = new UpdateOperationDataArgumentEvent();

        [SerializeField]
        [ReorderableEvent]
        public UpdateOperationDataArgumentEvent _updateOperationDone = new UpdateOperationDataArgumentEvent();

        //***********************************************
        // scalars of new client
        //***********************************************
        Coroutine _updateCoroutine = null;

        /// <summary>
        /// Set while the connection check or a single operation runs, and cleared after each one.
        /// </summary>
        Coroutine _updateInnerCoroutine = null;

        /// <summary>
        /// Replaced for each connection check and each download, and null when nothing can be
        /// cancelled. RequestAbort checks it for null.
        /// </summary>
        AsyncTaskCancellation _cancellationToken = null;

        UpdateStrategyBuilder updateStrategy = new UpdateStrategyMultiPass();

        //***********************************************
        // members
        //***********************************************
        IFileHashing _hashingSolution = new MD5Hashing();

        /// <summary>
        /// Non-null only while UpdateProcessCoroutine runs. RequestAbort uses it to flag the
        /// running process.
        /// </summary>
        UpdateProcessData _updateProcessData = null;

        /// <summary>
        /// Set by HandleUpdateCheckDone and cleared only after an unaborted run with return code 0,
        /// so the same changes are not applied twice.
        /// </summary>
        UpdateClient3Data? _data = null;

        //***********************************************
        // public members - properties
        //***********************************************
        /// <summary>
        /// Invoked when download data changes.
        /// </summary>
        public UpdateProcessDataArgumentEvent UpdateProcessDataChanged
        {
            get
            {
                return _updateProcessDataChanged;
            }
        }


        /// <summary>
        /// Invoked when the operation reports a progress.
        /// </summary>
        public UpdateOperationDataArgumentEvent UpdateOperationProgressed
        {
            get
            {
                return _updateOperationProgressed;
            }
        }


        /// <summary>
        /// Invoked when the operation is done.
        /// </summary>
        public UpdateOperationDataArgumentEvent UpdateOperationDone
        {
            get
            {
                return _updateOperationDone;
            }
        }

        /// <summary>
        /// The proxy.
        /// </summary>
        System.Net.IWebProxy Proxy
        {
            get
            {
                // Returns null when no ApplicationProxy singleton exists.
                if (SingletonCSharp<ApplicationProxy>.Instance == null)
                    return null;

                return SingletonCSharp<ApplicationProxy>.Instance.Proxy;
            }
        }


        /// <summary>
        /// Gets the HTTP authentication.
        /// </summary>
        PairStringString HttpAuth
        {
            get
            {
                // Returns null when no UpdateCheck singleton exists. The value is passed to every
                // download command.
                if (SingletonCSharp<UpdateCheck>.Instance == null)
                    return null;

                return SingletonCSharp<UpdateCheck>.Instance.HttpAuth;
            }
        }


        //***********************************************
        // methods
        //***********************************************
        /// <summary>
        /// Called when object is about to be destroyed.
        /// </summary>
        void OnDestroy()
        {
            // Flags abort so a running operation that watches its Abort flag or token can stop.
            RequestAbort();
        }


        /// <summary>
        /// Request to update client.
        /// Next to updateManager.
        /// </summary>
        public void RequestUpdate()
        {
            // request already running => ignore
            if (_updateCoroutine != null)
                return;

            // no data on server => make process done
            if (!_data.HasValue || !_data.Value.IsValid)
            {
                // _data may be null here. GetValueOrDefault then gives a struct with null fields,
                // so the Done event still carries a process data object. Code 100 marks this
                // nothing-to-update case.
                UpdateClient3Data current = _data.GetValueOrDefault();
                UpdateProcessData processData = new UpdateProcessData()
                {
                    URL = current.URL,
                    ContentHash = current.ContentHashAvailable,
                    Changelist = current.Changelist,
                    FilesLocal = current.FilesLocal,
                    FilesRemote = current.FilesRemote
                };
                // Reports Done directly. _updateCoroutine is never set in this branch.
                ExitUpdateCoroutine(processData, 100);
                return;
            }

            // enable gameobject
            // maybe user pressed abort and update was directly restarted
            // and gameobject was deactivated
            gameObject.SetActive(true);

            // go for update
            var Data = _data.Value;
            // _updateCoroutine stays set until ExitUpdateCoroutine, so the guard above blocks a
            // second start.
            _updateCoroutine = StartCoroutine(UpdateProcessCoroutine(Data));
        }


        /// <summary>
        /// Request to abort client coroutines.
        /// Could be called directly to abort before the update starts.
        /// </summary>
        void RequestAbort()
        {
            // request abort process
            if (_updateProcessData != null)
            {
                // Only sets flags. The coroutine checks them between operations, so the current
                // operation may finish first unless it watches its own Abort or the token.
                _updateProcessData.Abort = true;

                if (_updateProcessData.CommandCurrent != null)
                {
                    _updateProcessData.CommandCurrent.Abort = true;
                }
            }

            // request abort connection check
            if (_cancellationToken != null)
            {
                // Cancels the pending connection check or download that holds this token.
                _cancellationToken.Cancel = true;
            }

            // report abort event
            if (_updateProcessData != null)
            {
                // Reports the abort request right away. The Done state follows later from
                // ExitUpdateCoroutine.
                OnUpdateProcessDataChanged(_updateProcessData);
            }
        }


        /// <summary>
        /// Request to abort whole data update.
        /// Invoked by UI.
        /// </summary>
        public void Abort()
        {
            RequestAbort();
        }


        /// <summary>
        /// Request to update client or abort when update in progress.
        /// </summary>
        public void RequestUpdateOrAbort()
        {
            // A non-null coroutine means an update is running, so the same UI action toggles
            // between start and abort.
            if (_updateCoroutine != null)
            {
                RequestAbort();
            }
            else
            {
                RequestUpdate();
            }
        }


        /// <summary>
        /// Updates the client.
        /// Data are loaded by the contained coroutines in the ClientData container.
        /// </summary>
        /// <returns>The client coroutine.</returns>
        /// <param name="data">Client data.</param>
        IEnumerator UpdateProcessCoroutine(UpdateClient3Data data)
        {
            // create fresh process data
            // copy data from available client data
            UpdateProcessData processData = new UpdateProcessData()
            {
                URL = data.URL,
                ContentHash = data.ContentHashAvailable,
                Changelist = data.Changelist,
                FilesLocal = data.FilesLocal,
                FilesRemote = data.FilesRemote
            };

            // store process data to global reference
            _updateProcessData = processData;

            // store operation data to queue
            // conduct update procedure
            processData.State = UpdateProcessState.Started;
            // Each yield lets listeners see Started and Running in separate frames.
            OnUpdateProcessDataChanged(processData);
            yield return null;

            processData.State = UpdateProcessState.Running;
            OnUpdateProcessDataChanged(processData);
            yield return null;

            // basic plausibility checks valid base url and update commands
            if (string.IsNullOrEmpty(data.URL) ||
                string.IsNullOrEmpty(data.ContentHashAvailable) ||
                data.Changelist == null ||
                data.Changelist.HasDuplicates())
            {
                // Return code -1 marks invalid input: a missing URL or hash, no changelist, or
                // duplicate entries.
                ExitUpdateCoroutine(processData, -1);
                yield break;
            }

            // abort for some reason (maybe user pressed abort button)
            if (processData.Abort)
            {
                // Return code 1 marks an abort.
                ExitUpdateCoroutine(processData, 1);
                yield break;
            }

            // check connection to host and find proxy if required
            UpdateConnectionCheck.ConnectionCheckData dataConnectionCheck = new UpdateConnectionCheck.ConnectionCheckData()
            {
                URL = data.URL,
                ProxyPrimary   = SingletonCSharp<ApplicationProxy>.Instance.Proxy,
                ProxySecondary = SingletonCSharp<ApplicationProxy>.Instance.ProxySecondary,
                ProxyTertiary  = SingletonCSharp<ApplicationProxy>.Instance.ProxyTertiary,
            };

            // A fresh token for each run, so a cancel reaches only this check.
            _cancellationToken = new AsyncTaskCancellation();
            _updateInnerCoroutine = StartCoroutine(UpdateConnectionCheck.GetConnections(dataConnectionCheck, _cancellationToken));
            // Waits for the check to finish. Its results are read from dataConnectionCheck
            // afterwards.
            yield return _updateInnerCoroutine;
            _updateInnerCoroutine = null;
            _cancellationToken = null;
            yield return null;

            // abort for some reason (maybe user pressed abort button)
            if (processData.Abort)
            {
                ExitUpdateCoroutine(processData, 1);
                yield break;
            }

            // use result proxies from result to decide
            // connection mode
            var proxyPrimary   = dataConnectionCheck.ResultProxyPrimary;
            var proxySecondary = dataConnectionCheck.ResultProxySecondary;
            var proxyList      = dataConnectionCheck.ResultProxyList;

            // first enqueued error indicates update error'
            // leads to interrupt of update procedure
            processData.ReturnCode = 0;

            // strip appended '...' of URL
            // base url is used to download resources
            string baseURL = UpdateHelper.StripDotMarkedFilename(data.URL);

            // url is built on top of base url
            // build url for downloading
            baseURL = FileIOHelper.PathCombine(baseURL, data.FilePathPrefix);

            // apply values to
            updateStrategy.URL = baseURL;
            // Auth comes from the UpdateCheck singleton. The proxies come from the connection
            // check results, not from the configured ones.
            updateStrategy.HttpAuth = HttpAuth;
            updateStrategy.Proxy = proxyPrimary;
            updateStrategy.ProxySecondary = proxySecondary;
            updateStrategy.ProxyList = proxyList;
            updateStrategy.DownloadRetryCount = _downloadRetryCount;

            // use update strategy instance
            UpdateQueue[] updateQueues = updateStrategy.Build(data.Changelist);


            //***********************************************
            // iterate through queue and do requests to update client
            // first invoke: conduct proceeding update tasks
            // second invoke: conduct this tasks in case of an error
            //***********************************************
            UpdateProcessProgressData progressData = new UpdateProcessProgressData();
            // Counted once before any retry. Each retried run also increments CommandsDoneCount,
            // so the done count can exceed this.
            progressData.CommandCount = CountCommands(updateQueues);
            progressData.CommandsDoneCount = 0;
            progressData.TotalDownloadSize = CountDownloadSize(processData.Changelist);

            // do all update tasks on update queues
            // this is usually one queue per updated server file
            // worklist: acquire, move, delete
            foreach (var updateQueue in updateQueues)
            {
                // The queues run strictly in order, and each one must empty before the next
                // starts.
                UpdateOperationData command = updateQueue.Dequeue();

                // indicate operation failure to skip updateQueue
                bool stopQueueProcessing = false;

                //***********************************************
                // conduct content delivery via coroutine
                //***********************************************
                while (command != null)
                {
                    // conduct operation
                    // store current command to process data for status observing
                    processData.CommandCurrent = command;

                    // delivery
                    IEnumerator func = GetMethod(command, ref _cancellationToken);
                    // For downloads, GetMethod sets _cancellationToken through ref, so
                    // RequestAbort can cancel the running download.
                    _updateInnerCoroutine = StartCoroutine(func);
                    yield return _updateInnerCoroutine;
                    _updateInnerCoroutine = null;
                    _cancellationToken = null;

                    // check cancel process
                    if (processData.Abort)
                    {
                        // An abort overrides the command's own result. Code 1 then leads to the
                        // revert below.
                        processData.ReturnCode = 1;
                        OnUpdateProcessDataChanged(processData);
                        stopQueueProcessing = true;
                        break;
                    }

                    // conduct operation has been ended
                    // check return code
                    if (0 != command.ReturnCode)
                    {
                        // enable update to be reproceeded
                        // whitelist for retry
                        if (command.RetryCount < 5)
                        {
                            // The failed command is requeued at the back, so the other commands of
                            // this queue run before its retry.
                            command.RetryCount++;
                            updateQueue.Requeue(command);
                        }
                        else
                        {
                            // return code of process
                            // handled after all operations are proceeded
                            processData.ReturnCode = command.ReturnCode;

                            // skip this queue
                            stopQueueProcessing = true;
                            break;
                        }
                    }

                    // proceed to next command
                    command = updateQueue.Dequeue();

                    // increment commands done count every time
                    // the designated command is returned (only one)
                    progressData.CommandsDoneCount++;

                    // report progress value of a single command in its queue
                    OnProgressChanged(progressData);
                }

                // stop queue processing
                // entire update has to be proceeded
                if(stopQueueProcessing)
                {
                    // The first failing queue stops all later passes. Files therefore only go on
                    // to the next pass once the previous pass fully succeeded.
                    break;
                }
            }


            //***********************************************
            // handle return code
            // if error, reproceed the updated files
            //***********************************************
            if(0 != processData.ReturnCode)
            {
                // Any nonzero code, including an abort, moves the set-aside files back.
                UpdateQueue[] revertUpdateQueues = updateStrategy.BuildRevert(updateQueues, data.Changelist);

                foreach (var updateQueue in revertUpdateQueues)
                {
                    UpdateOperationData command = updateQueue.Dequeue();

                    while (command != null)
                    {
                        // conduct operation
                        // delivery
                        processData.CommandCurrent = command;
                        IEnumerator func = GetMethod(command, ref _cancellationToken);
                        // Revert commands run once each, with no retry or abort check, and their
                        // return codes are not read.
                        yield return StartCoroutine(func);
                        _cancellationToken = null;

                        command = updateQueue.Dequeue();
                    }
                }
                // error handling completed
            }

            // reset cached file list
            // file list is checkf for profile path
            // missing files are downloaded again
            if(processData.ReturnCode == 0)
            {
                // Content changed on disk, so the next GetCachedFileList scans again.
                UpdateHelper.ClearCachedFileList();
            }

            // clear remote data so restricted updates will be run only once
            if(processData.ReturnCode == 0 && ! processData.Abort)
            {
                // After a failure or abort _data is kept, so RequestUpdate can retry the same
                // changelist.
                _data = null;
            }

            // finish process
            ExitUpdateCoroutine(processData, null);

            yield break;
        }


        void ExitUpdateCoroutine(UpdateProcessData processData, int? returnCode)
        {
            // All running state is cleared before the Done event, so a listener can call
            // RequestUpdate again.
            _updateCoroutine = null;
            _updateInnerCoroutine = null;
            _cancellationToken = null;
            _updateProcessData = null;

            // null keeps the code set during the run.
            if(returnCode.HasValue)
            {
                processData.ReturnCode = returnCode.Value;
            }

            processData.State = UpdateProcessState.Done;
            OnUpdateProcessDataChanged(processData);
        }


        /// <summary>
        /// Gets the method per single file update command.
        /// One command requires one method in any case.
        /// </summary>
        /// <returns>The method.</returns>
        /// <param name="command">Command.</param>
        IEnumerator GetMethod(UpdateOperationData command, ref AsyncTaskCancellation cancellationToken)
        {
            switch (command.Command)
            {
                // download file from server to client local machine
                case UpdateOperationCommand.Acquire:
                    // Assigns through ref to the field, so the token passed on the next line is
                    // this new one.
                    cancellationToken = new AsyncTaskCancellation();
                    return UpdateOperation.GetProxiedOperation(command, _cancellationToken, HandleUpdateOperationDone, HandleUpdateOperationProgressed);

                // move file e.g. duplicate files to trash location
                case UpdateOperationCommand.Move:
                    return UpdateOperation.Move(command, HandleUpdateOperationDone, HandleUpdateOperationProgressed);

                // delete for removed or replaced files by final update
                case UpdateOperationCommand.Delete:
                    return UpdateOperation.Delete(command, HandleUpdateOperationDone, HandleUpdateOperationProgressed);

                // wait operation
                case UpdateOperationCommand.Wait:
                    return UpdateOperation.Wait(command, HandleUpdateOperationDone, HandleUpdateOperationProgressed);

                // no valid operation
                default:
                    return null;
            }
        }


        /// <summary>
        /// Raises the update process data changed event.
        /// </summary>
        /// <param name="data">Data.</param>
        void OnUpdateProcessDataChanged(UpdateProcessData data)
        {
            // invoke event
            if (_updateProcessDataChanged != null)
                _updateProcessDataChanged.Invoke(data);
        }


        /// <summary>
        /// Raises the update operation progressed event.
        /// </summary>
        /// <param name="data">Data.</param>
        void OnUpdateOperationProgressed(UpdateOperationData data)
        {
            // invoke event
            if (_updateOperationProgressed != null)
                _updateOperationProgressed.Invoke(data);

        }

        /// <summary>
        /// Raises the update operation done event.
        /// </summary>
        /// <param name="data">Data.</param>
        void OnUpdateOperationDone(UpdateOperationData data)
        {
            // invoke event
            if (_updateOperationDone != null)
                _updateOperationDone.Invoke(data);
        }


        void OnProgressChanged(UpdateProcessProgressData value)
        {
            // invoke event
            if (_progressChanged != null)
                _progressChanged.Invoke(value);
        }


        /// <summary>
        /// Update operation progressed callback.
        /// </summary>
        /// <param name="data">Data.</param>
        void HandleUpdateOperationProgressed(UpdateOperationData data)
        {
            OnUpdateOperationProgressed(data);
        }


        /// <summary>
        /// Update operation done callback.
        /// </summary>
        /// <param name="data">Data.</param>
        void HandleUpdateOperationDone(UpdateOperationData data)
        {
            OnUpdateOperationDone(data);
        }


        /// <summary>
        /// Gets the local file list.
        /// Includes cached but missing downloaded files into profile.
        /// </summary>
        /// <returns>The local file list.</returns>
        FileMetaData[] GetLocalFileList(bool syncWithLocalFiles)
        {
            var contentInfo = ApplicationDataHelper.GetContentInfo();

            // simple variant, dont sync with downloaded files
            if(! syncWithLocalFiles)
            {
                // Without syncing, the profile list is returned as stored, or null when there is
                // no profile.
                return contentInfo == null ? null : contentInfo.files;
            }


            //***********************************************
            // availables
            //***********************************************
            FileMetaData[] availables = contentInfo.files;


            //***********************************************
            // cached
            //***********************************************
            FileMetaData[] cached = UpdateHelper.GetCachedFileList();
            

            //***********************************************
            // missing cached
            //***********************************************
            
            // find all files that are not available locally buy cached remotely
            FileMetaData[] missings = UpdateHelper.FileMetaDataSelect(cached, availables, FileCompareFlags.RequireNotEqual, FileCompareFlags.Any);
            

            //***********************************************
            // equal cached and available
            //***********************************************
            FileMetaData[] equals = UpdateHelper.FileMetaDataSelect(availables, cached, FileCompareFlags.RequireEqual, FileCompareFlags.RequireEqual);
            

            //***********************************************
            // explanation
            //***********************************************
            // sum of containments = sum(missing cached) + sum(equal cached and available)


            // merge both to return array containing all local files independent from its existence in profile data but valid
            FileMetaData[] containments = UpdateHelper.MergeArray<FileMetaData>(missings, equals);
            // The result is the files found on disk that the profile lacks, plus the profile
            // entries whose path and hash match the disk. Profile entries that are missing on disk
            // or differ in hash are left out, so the changelist downloads them again.
            return containments;
        }


        //***********************************************
        // Request info about client data.
        // GET request to URL with token (will be read in next step)
        // See also UpdateCheck.cs
        // ***********************************************
        /// <summary>
        /// Handles the response of a finished update check procedure.
        /// Pass the response to the update client.
        /// </summary>
        /// <param name="response">Response.</param>
        public void HandleUpdateCheckDone(UpdateCheckResponse response)
        {
            Debug.Log("[UpdateClient3.HandleUpdateCheckDone] response: " + (response != null ? response.ToString() : "null"));

            // incoming response has to be validated
            if (response == null ||
                response.ReturnCode < 0 ||
                response.Aborted)
            {
                // A null, negative or aborted check leaves the previous _data in place.
                return;
            }

            // fill the structure that contains all project data to be delivered
            UpdateClient3Data data = new UpdateClient3Data()
            {
                // base url to be used
                URL = response.URL,

                // content hash available
                ContentHashAvailable = response.ContentVersionAvailable,

                // local files loaded from content folder
                // but not yet used to build changelist
                FilesLocal = GetLocalFileList(true),

                // remote files loaded from server
                // not yet used to build changelist
                FilesRemote = SelectFilesInsideLocalFolders(response.Files),

                // file path prefix
                FilePathPrefix = response.FilesPathPrefix
            };

            // generate changelist
            data.Changelist = new ChangeList(data.FilesLocal, data.FilesRemote);

            // Only stored here. The update starts on RequestUpdate.
            _data = data;
        }


        /// <summary>
        /// Selects the files whose paths resolve inside the content, download and temporary folders.
        /// </summary>
        /// <returns>The selected files.</returns>
        /// <param name="files">Files.</param>
        static FileMetaData[] SelectFilesInsideLocalFolders(FileMetaData[] files)
        {
            if (files == null)
            {
                return null;
            }

            List<FileMetaData> selected = new List<FileMetaData>();
            foreach (var file in files)
            {
                if (file == null || string.IsNullOrEmpty(file.Path))
                {
                    selected.Add(file);
                    continue;
                }

                // Lowercased the same way the strategy builds its paths, so the check sees the
                // paths that will be written.
                string path = file.Path.ToLower();
                // The same relative path is used in the content, download and temporary folders,
                // so it must stay below all three. A path like "../x" resolves outside and is
                // skipped.
                if (IsInsideFolder(PersistentDataIO.GetContentPath(""), PersistentDataIO.GetContentPath(path)) &&
                    IsInsideFolder(PersistentDataIO.GetDownloadPath(""), PersistentDataIO.GetDownloadPath(path)) &&
                    IsInsideFolder(PersistentDataIO.GetTemporaryPath(""), PersistentDataIO.GetTemporaryPath(path)))
                {
                    selected.Add(file);
                }
                else
                {
                    Debug.LogWarning("[UpdateClient3.SelectFilesInsideLocalFolders] skipped file: " + file.Path);
                }
            }
            return selected.ToArray();
        }


        /// <summary>
        /// Checks whether the path resolves to a location below the folder.
        /// </summary>
        /// <returns>True if the path is below the folder.</returns>
        /// <param name="folder">Folder.</param>
        /// <param name="path">Path.</param>
        static bool IsInsideFolder(string folder, string path)
        {
            try
            {
                // The appended separator keeps a sibling like "content2" from passing as inside
                // "content". An empty folder means the current directory.
                string folderFull = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                    .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                    + System.IO.Path.DirectorySeparatorChar;
                string pathFull = System.IO.Path.GetFullPath(path);
                // The prefix comparison ignores case.
                return pathFull.StartsWith(folderFull, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // A path that GetFullPath rejects counts as outside.
                return false;
            }
        }


        /// <summary>
        /// Counts the commands.
        /// </summary>
        /// <returns>The commands.</returns>
        /// <param name="updateQueues">Update queues.</param>
        int CountCommands(UpdateQueue[] updateQueues)
        {
            if (DotNetHelper.NullOrEmpty(updateQueues))
            {
                return 0;
            }

            int countCommands = 0;
            foreach (var updateQueue in updateQueues)
            {
                // Counts what is still queued, so call this before any command is dequeued.
                countCommands += (updateQueue.Queue != null) ? updateQueue.Queue.Count : 0;
            }
            return countCommands;
        }


        /// <summary>
        /// Counts the size of the download.
        /// </summary>
        /// <returns>The download size.</returns>
        /// <param name="changeList">Change list.</param>
        long CountDownloadSize(ChangeList changeList)
        {
            return 0;
        }


        /// <summary>
        /// Builds copy of client data.
        /// There are no client objects copied.
        /// Use this struct to change client data and avoid side effects within 
        /// UpdateClient specific properties.
        /// </summary>
        struct UpdateClient3Data
        {
            public string URL { get; set; }

            public string ContentHashAvailable { get; set; }

            public ChangeList Changelist { get; set; }

            public FileMetaData[] FilesLocal { get; set; }

            public FileMetaData[] FilesRemote { get; set; }

            public string FilePathPrefix { get; set; }

            public bool IsValid
            {
                get
                {
                    // An update runs only with a URL, a hash and a changelist that has changes.
                    // Otherwise RequestUpdate reports Done with code 100.
                    return !string.IsNullOrEmpty(URL) && !string.IsNullOrEmpty(ContentHashAvailable) && Changelist != null && Changelist.HasChanges;
                }
            }
        }
    }
}
