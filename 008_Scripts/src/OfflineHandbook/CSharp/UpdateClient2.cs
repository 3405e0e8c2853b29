/*
 * Applies a content update described by the latest UpdateCheck result. HandleUpdateCheckDone
 * stores the remote files, the synced local files and a ChangeList built from both in _data.
 * RequestUpdate then runs UpdateProcessCoroutine, which turns the change list into queues through
 * the update strategy and runs each queued command as an inner coroutine. A failed or aborted run
 * is undone through revert queues, while a successful one clears the cached file list and _data.
 * Listeners follow the run through UpdateProcessDataChanged (Started, Running, Done) and the
 * per-operation events, and _updateCoroutine lets only one run go at a time.
 */
using System;
using System.IO;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TFileIO;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.Albevex.DataManagement;

namespace NordaVan.Albevex
{
    public class UpdateClient2 : MonoBehaviour
    {
        /*
         * SerializeField
         */

        [Header("Whole update process")]

        [SerializeField, ReorderableEvent]
        public UpdateProcessDataArgumentEvent UpdateProcessDataChanged;

        [Header("Single operation")]

        [SerializeField, ReorderableEvent]
        public UpdateOperationDataArgumentEvent UpdateOperationProgressed;

        [SerializeField, ReorderableEvent]
        public UpdateOperationDataArgumentEvent UpdateOperationDone;

        [Header("File list modifications")]

        [SerializeField, ReorderableEvent]
        public ChangeListArgumentEvent ChangelistReceived;

        [SerializeField, ReorderableEvent]
        public FileMetaDataArrayArgumentEvent LocalFileListUpdated;

        /// <summary>
        /// Passed to the update strategy as DownloadRetryCount.
        /// </summary>
        [SerializeField]
        private int _downloadRetryCount = 5;

        /*
         * fields
         */

        private Coroutine _updateCoroutine;
        private Coroutine _updateInnerCoroutine;
        /// <summary>
        /// An abort reaches a running command through this token and the command's Abort flag
        /// rather than by stopping its coroutine.
        /// </summary>
        private AsyncTaskCancellation _cancellationToken;

        /// <summary>
        /// Builds the forward queues from a ChangeList and, after a non-zero result, the revert
        /// queues.
        /// </summary>
        private UpdateStrategyBuilder updateStrategy = new UpdateStrategyMultiPass();
        private IFileHashing _hashingSolution = new MD5Hashing();

        private UpdateProcessData _updateProcessData;
        private UpdateClient2Data _data;

        /// <summary>
        /// Null when no ApplicationProxy instance exists; only this primary proxy is given to the
        /// strategy.
        /// </summary>
        private IWebProxy Proxy
        {
            get
            {
                return SingletonCSharp<ApplicationProxy>.Instance == null ? null : SingletonCSharp<ApplicationProxy>.Instance.Proxy;
            }
        }

        private PairStringString HttpAuth
        {
            get
            {
                // Reuses the credentials set on UpdateCheck, so downloads send the same HttpAuth
                // as the check.
                return SingletonCSharp<UpdateCheck>.Instance == null ? null : SingletonCSharp<UpdateCheck>.Instance.HttpAuth;
            }
        }

        /*
         * methods
         */

        private void OnDestroy()
        {
            // Flags a running process as aborted and notifies listeners; Unity ends this
            // component's coroutines when it is destroyed.
            this.RequestAbort();
        }

        public void RequestUpdate()
        {
            if (_updateCoroutine != null)
            {
                return;
            }
            // Unity cannot start a coroutine on an inactive GameObject, so the object is activated
            // first.
            gameObject.SetActive(true);
            // _data is a struct, so the coroutine receives a copy taken at this moment.
            _updateCoroutine = StartCoroutine(UpdateProcessCoroutine(_data));
        }

        private void RequestAbort()
        {
            // Does nothing unless a process is running. The flags are read by the process loop and
            // the current command, and listeners get the updated data at once.
            if (_updateProcessData == null)
            {
                return;
            }
            _updateProcessData.Abort = true;
            if (_updateProcessData.CommandCurrent != null)
            {
                _updateProcessData.CommandCurrent.Abort = true;
            }
            if (_cancellationToken != null)
            {
                _cancellationToken.Cancel = true;
            }
            this.OnUpdateProcessDataChanged(_updateProcessData);
        }

        /// <summary>
        /// Needed as ui button click eventlistener
        /// </summary>
        public void RequestUpdateOrAbort()
        {
            // Lets one UI button both start an update and abort the one in progress.
            if (_updateCoroutine != null)
            {
                this.RequestAbort();
            }
            else
            {
                this.RequestUpdate();
            }
        }

        /*
         * methods: coroutines
         */

        private IEnumerator UpdateProcessCoroutine(UpdateClient2Data data)
        {
            UpdateProcessData processData = new UpdateProcessData()
            {
                URL = data.URL,
                ContentHash = data.ContentHashAvailable,
                Changelist = data.Changelist,
                FilesLocal = data.FilesLocal,
                FilesRemote = data.FilesRemote
            };
            _updateProcessData = processData;
            // A frame is yielded after each State change, so listeners get a frame to show Started
            // and then Running.
            processData.State = UpdateProcessState.Started;
            this.OnUpdateProcessDataChanged(processData);
            yield return null;

            processData.State = UpdateProcessState.Running;
            this.OnUpdateProcessDataChanged(processData);
            yield return null;

            // A missing URL, content hash or change list, or a change list with duplicates, ends
            // the run with -1 before any file is touched.
            if (string.IsNullOrEmpty(_data.URL) ||
                string.IsNullOrEmpty(_data.ContentHashAvailable) ||
                _data.Changelist == null ||
                _data.Changelist.HasDuplicates())
            {
                ExitUpdateCoroutine(processData, -1);
                yield break;
            }

            // An abort requested during the first two frames ends the run with 1 and no revert,
            // since no command has run yet.
            if (processData.Abort)
            {
                ExitUpdateCoroutine(processData, 1);
                yield break;
            }
            
            // build update strategy
            processData.ReturnCode = 0;

            // The download base is StripDotMarkedFilename of the check URL, joined with the path
            // prefix that the file list reported.
            string urlBase = UpdateHelper.StripDotMarkedFilename(data.URL);
            urlBase = FileIOHelper.PathCombine(urlBase, data.FilePathPrefix);

            this.updateStrategy.URL = urlBase;
            this.updateStrategy.HttpAuth = this.HttpAuth;
            this.updateStrategy.Proxy = this.Proxy;
            this.updateStrategy.DownloadRetryCount = _downloadRetryCount;

            // Queues run one after another, and a stop inside one queue skips all later queues.
            UpdateQueue[] updateQueues = this.updateStrategy.Build(data.Changelist);

            foreach (UpdateQueue updateQueue in updateQueues)
            {
                UpdateOperationData command = updateQueue.Dequeue();
                bool stopQueueProcessing = false;
                while (command != null)
                {
                    processData.CommandCurrent = command;
                    // GetMethod may store a new token in _cancellationToken through the ref, so
                    // RequestAbort can flag the running download.
                    IEnumerator method = this.GetMethod(command, ref _cancellationToken);
                    this._updateInnerCoroutine = StartCoroutine(method);
                    yield return this._updateInnerCoroutine;
                    this._updateInnerCoroutine = null;
                    this._cancellationToken = null;

                    // Abort is checked only between commands; it sets ReturnCode 1, which leads
                    // into the revert below.
                    if (processData.Abort)
                    {
                        processData.ReturnCode = 1;
                        this.OnUpdateProcessDataChanged(processData);
                        stopQueueProcessing = true;
                        break;
                    }

                    if (command.ReturnCode != 0)
                    {
                        // download operations: retry N times, then give up
                        // revert file list afterwards
                        Debug.LogWarning("[UpdateClient2.UpdateProcessCoroutine] Error at: " + command.ToString());
                        // A failed command is requeued with RetryCount raised. It runs at most six
                        // times (RetryCount 0 to 5), and on the sixth failure its code becomes the
                        // process result and processing stops.
                        if (command.RetryCount < 5)
                        {
                            command.RetryCount += 1;
                            updateQueue.Requeue(command);
                        }
                        else
                        {
                            processData.ReturnCode = command.ReturnCode;
                            stopQueueProcessing = true;
                            break;
                        }
                    }

                    command = updateQueue.Dequeue();
                }
                if (stopQueueProcessing)
                {
                    break;
                }
            }

            // Any non-zero result, whether from an abort or a failed command, builds revert queues
            // from the forward queues and the change list. Each revert command runs to its end
            // regardless of Abort or its own ReturnCode.
            if (processData.ReturnCode != 0)
            {
                Debug.Log("[UpdateClient2.UpdateProcessCoroutine] Reverting");
                UpdateQueue[] updateQueuesRevert = this.updateStrategy.BuildRevert(updateQueues, data.Changelist);
                foreach (UpdateQueue updateQueue in updateQueuesRevert)
                {
                    UpdateOperationData command = updateQueue.Dequeue();
                    while (command != null)
                    {
                        processData.CommandCurrent = command;
                        IEnumerator method = this.GetMethod(command, ref _cancellationToken);
                        Debug.Log("[UpdateClient2.asd] reverting. command: " + command + " remaining: " + updateQueue.Queue.Count);
                        yield return this.StartCoroutine(method);
                        this._cancellationToken = null;
                        
                        command = updateQueue.Dequeue();
                    }
                }
            }

            // The cached file list is cleared only after a successful run.
            if (processData.ReturnCode == 0)
            {
                UpdateHelper.ClearCachedFileList();
            }

            // cleanup

            if (processData.ReturnCode == 0 && !processData.Abort)
            {
                // _data is reset only after a successful run without an abort, so after a failure
                // RequestUpdate can retry with the same change list.
                _data = default(UpdateClient2Data);
            }

            ExitUpdateCoroutine(processData);
        }

        /// <summary>
        /// Clears all run state so RequestUpdate can start again, optionally overrides ReturnCode,
        /// and announces State Done.
        /// </summary>
        private void ExitUpdateCoroutine(UpdateProcessData processData, int? returnCode = null)
        {
            this._updateCoroutine = null;
            this._updateInnerCoroutine = null;
            this._cancellationToken = null;
            this._updateProcessData = null;

            if (returnCode != null)
            {
                processData.ReturnCode = returnCode.Value;
            }
            processData.State = UpdateProcessState.Done;
            this.OnUpdateProcessDataChanged(processData);
        }

        /// <summary>
        /// Maps a command to its operation coroutine. Only Acquire gets a token, written to
        /// _cancellationToken through the ref, so the this._cancellationToken passed on is that new
        /// token; an unrecognised command yields null.
        /// </summary>
        private IEnumerator GetMethod(UpdateOperationData command, ref AsyncTaskCancellation cancellationToken)
        {
            switch (command.Command)
            {
                
                case UpdateOperationCommand.Acquire:
                    cancellationToken = new AsyncTaskCancellation();
                    return UpdateOperation.AcquireProxied(
                        command,
                        this._cancellationToken,
                        this.HandleUpdateOperationDone,
                        this.HandleUpdateOperationProgressed);

                case UpdateOperationCommand.Move:
                    return UpdateOperation.Move(
                        command,
                        this.HandleUpdateOperationDone,
                        this.HandleUpdateOperationProgressed);

                case UpdateOperationCommand.Delete:
                    return UpdateOperation.Delete(
                        command,
                        this.HandleUpdateOperationDone,
                        this.HandleUpdateOperationProgressed);

                case UpdateOperationCommand.Wait:
                    return UpdateOperation.Wait(
                        command,
                        this.HandleUpdateOperationDone,
                        this.HandleUpdateOperationProgressed);
            }

            return null;
        }

        /*
         * events
         */

        private void OnUpdateProcessDataChanged(UpdateProcessData data)
        {
            if (UpdateProcessDataChanged != null)
            {
                UpdateProcessDataChanged.Invoke(data);
            }
        }
        
        private void OnUpdateOperationProgressed(UpdateOperationData data)
        {
            if (UpdateOperationProgressed != null)
            {
                UpdateOperationProgressed.Invoke(data);
            }
        }

        private void OnUpdateOperationDone(UpdateOperationData data)
        {
            if (UpdateOperationDone != null)
            {
                UpdateOperationDone.Invoke(data);
            }
        }

        private void HandleUpdateOperationProgressed(UpdateOperationData data)
        {
            this.OnUpdateOperationProgressed(data);
        }

        private void HandleUpdateOperationDone(UpdateOperationData data)
        {
            this.OnUpdateOperationDone(data);
        }

        /// <summary>
        /// Without sync, returns the files recorded in the content info, or null if there is none.
        /// With sync, it merges two selections: cached entries that FileMetaDataSelect finds
        /// without a corresponding content entry, and content entries that correspond to cached
        /// ones, compared by the given FileCompareFlags.
        /// </summary>
        private FileMetaData[] GetLocalFileList(bool syncWithLocalFiles)
        {
            ContentInfo ci = ApplicationDataHelper.GetContentInfo();
            if (!syncWithLocalFiles)
            {
                return ci == null ? null : ci.files;
            }

            FileMetaData[] availableContentFileMetaData = ci.files;
            FileMetaData[] cachedFileMetaData = UpdateHelper.GetCachedFileList();

            FileMetaData[] localFilesCachedWithoutCorresponingContent = UpdateHelper.FileMetaDataSelect(cachedFileMetaData, availableContentFileMetaData,
                FileCompareFlags.RequireNotEqual, FileCompareFlags.Any);

            FileMetaData[] localFilesCachedWithCorresponingContent = UpdateHelper.FileMetaDataSelect(availableContentFileMetaData, cachedFileMetaData,
                FileCompareFlags.RequireEqual, FileCompareFlags.RequireEqual);

            return UpdateHelper.MergeArray(localFilesCachedWithoutCorresponingContent, localFilesCachedWithCorresponingContent);
        }

        /// <summary>
        /// Sends the synced local file list to LocalFileListUpdated listeners.
        /// </summary>
        public void RequestLocalFilesList()
        {
            if (LocalFileListUpdated != null)
            {
                LocalFileListUpdated.Invoke(this.GetLocalFileList(true));
            }
        }

        /// <summary>
        /// Handles a check result by storing, for the next RequestUpdate, the ChangeList between
        /// the synced local list and the remote list; a null response leaves _data unchanged.
        /// </summary>
        public void HandleUpdateCheckDone(UpdateCheckResponse response)
        {
            if (response == null)
            {
                return;
            }

            // _data is a field, so these assignments change the stored struct in place.
            _data.URL = response.URL;
            _data.ContentHashAvailable = response.ContentVersionAvailable;
            _data.FilesLocal = GetLocalFileList(true);
            _data.FilesRemote = response.Files;
            _data.FilePathPrefix = response.FilesPathPrefix;
            _data.Changelist = new ChangeList(_data.FilesLocal, _data.FilesRemote);

            Debug.Log("[UpdateClient2.HandleUpdateCheckDone] FilesLocal: " + (_data.FilesLocal != null ? _data.FilesLocal.Length.ToString() : "null") + " FilesRemote: " + (_data.FilesRemote != null ? _data.FilesRemote.Length.ToString() : "null"));
            Debug.Log("[UpdateClient2.HandleUpdateCheckDone] Changelist: " + _data.Changelist);
            if (ChangelistReceived != null)
            {
                this.ChangelistReceived.Invoke(_data.Changelist);
            }
        }

        /// <summary>
        /// A value type, so default(UpdateClient2Data) resets every member to null.
        /// </summary>
        private struct UpdateClient2Data
        {
            public string URL { get; set; }
            public string ContentHashAvailable { get; set; }
            public ChangeList Changelist { get; set; }
            public FileMetaData[] FilesLocal { get; set; }
            public FileMetaData[] FilesRemote { get; set; }
            public string FilePathPrefix { get; set; }
        }
    }
}
