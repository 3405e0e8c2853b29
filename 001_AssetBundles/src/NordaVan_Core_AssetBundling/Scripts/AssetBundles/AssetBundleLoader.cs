/*
 * Queues and runs asynchronous loads of scenes, assets and whole asset bundles through a
 * persistent singleton component that hands the actual work to AssetBundleManager. Each public
 * request becomes a LoadProcess whose coroutine is created up front but only started when
 * ProcessQueue pulls it from the sorted queue, subject to a concurrency limit that some requests
 * may bypass. Requests for the same bundle and asset names share one process, so later callers
 * subscribe to it and may raise its priority. A process ends in one of the Conclude methods, which
 * can remove it from the active list, mark its WaitHandle done, report a result code to callbacks
 * and UnityEvents, and restart the queue. The manifest is loaded by Initialize when a load first
 * finds the manager uninitialized.
 */
namespace NordaVan.AssetBundles {
    
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using TCore.TUtilities;
    using TCore.TUtilities.TStatic;
    using TCore.TUtilities.TTypes.TUnityEvents;
    using TCore.TFileIO;
    using UnityEngine;
    using UnityEngine.Events;
    
    /// <summary>
    /// Active processes and the pending queue are instance fields, and every load runs as a
    /// coroutine of this component, so it has to be active in the hierarchy for anything to start
    /// (StartProcess tries to reactivate it).
    /// </summary>
    public class AssetBundleLoader : SingletonMonoBehaviourNullablePersistent<AssetBundleLoader> {
        
        /// <summary>
        /// Result handed to callbacks. LogResult treats Code 0 as success and anything else as a
        /// warning; the negative values come from this class's Code constants, other values from
        /// the manager's operations.
        /// </summary>
        public class LoadResult {
            
            public string AssetBundleName {
                get;
                set;
            }
            
            public string AssetName {
                get;
                set;
            }
            
            public int Code {
                get;
                set;
            }
            
            public override string ToString() {
                return base.ToString() +
                    " AssetBundleName: " + this.AssetBundleName +
                    " AssetName: " + this.AssetName +
                    " Code: " + this.Code;
            }
        }
        
        /// <summary>
        /// Adds the requested type and the loaded object, which stays null on every failure path
        /// and for stopped processes.
        /// </summary>
        public class AssetLoadResult : LoadResult {
            
            public Type Type {
                get;
                set;
            }
            
            public UnityEngine.Object Object {
                get;
                set;
            }
            
            public override string ToString() {
                return base.ToString() +
                    " Type: " + this.Type +
                    " Object: " + this.Object;
            }
        }
        
        /// <summary>
        /// Snapshot of the active and queued counts, built fresh by GetProgressState on each change
        /// so listeners can keep it.
        /// </summary>
        public class ProgressState {
            public int Active { get; set; }

            public int InQueue { get; set; }
        }
        
        [Serializable]
        public class LoadResultArgumentEvent : UnityEvent<LoadResult> {
            
        }
        
        [Serializable]
        public class AssetLoadResultArgumentEvent : UnityEvent<AssetLoadResult> {
        }
        
        [Serializable]
        public class ProgressStateArgumentEvent : UnityEvent<ProgressState> {
        }
        
        /// <summary>
        /// Selects which Conclude method ConcludeGeneral calls and which of the three LoadProcess
        /// events fires.
        /// </summary>
        protected enum AssetType {
            
            Manifest,
            
            Asset,
            
            Scene,
        }
        
        /// <summary>
        /// RemoveProcess takes the process out of the active list; RestartQueue makes the conclude
        /// call ProcessQueue afterwards and keeps IsLoading true while queued work remains. None is
        /// used when the caller iterates the active list itself and clears it afterwards.
        /// </summary>
        [Flags]
        protected enum ConcludeFlags {
            
            None = 0,
            
            RemoveProcess = 1,
            
            RestartQueue = 2,
            
            Default = RemoveProcess | RestartQueue,
        }
        
        /// <summary>
        /// The values are spaced so numeric comparison orders them: SortQueue and SetHigherPriority
        /// compare them as numbers, higher first. Instant also lets a request skip the one-frame
        /// delay and the concurrency limit.
        /// </summary>
        public enum Priority {
            
            Low = 0xA,
            
            Default = 0x14,
            
            High = 0x1E,
            
            Instant = 0x28,
        }
        
        /// <summary>
        /// One pending or running request. The same object moves from the queue to the active list;
        /// several callers can subscribe to its events, and the matching event fires when the
        /// process concludes.
        /// </summary>
        protected class LoadProcess {
            
            public event Action<AssetLoadResult> AssetLoaded;
            public event Action<LoadResult> SceneLoaded;
            public event Action<LoadResult> ManifestLoaded;

            public AssetType AssetType {
                get;
                set;
            }
            
            public string AssetBundleName {
                get;
                set;
            }
            
            public string AssetName {
                get;
                set;
            }
            
            /// <summary>
            /// Enumerator built at request time without running; StartProcess hands it to
            /// StartCoroutine, and RemoveProcess clears it together with Coroutine.
            /// </summary>
            public IEnumerator Method {
                get;
                set;
            }
            
            public Coroutine Coroutine {
                get;
                set;
            }
            
            public WaitHandle WaitHandle {
                get;
                set;
            }
            
            public Priority Priority {
                get;
                set;
            }
            
            /// <summary>
            /// Stamp from InternalCounter, starting at 1 and rising per request; SortQueue uses it
            /// as the tie breaker so equal priorities run first come, first served. The manifest
            /// process keeps 0 because it never enters the queue.
            /// </summary>
            public uint TimeCreated {
                get;
                set;
            }
            
            public void OnAssetLoaded(AssetLoadResult loadResult) {
                if (AssetLoaded != null) {
                    AssetLoaded.Invoke(loadResult);
                }
            }
            
            public void OnSceneLoaded(LoadResult loadResult) {
                if (SceneLoaded != null) {
                    SceneLoaded.Invoke(loadResult);
                }
            }
            
            public void OnManifestLoaded(LoadResult loadResult) {
                if (ManifestLoaded != null) {
                    ManifestLoaded.Invoke(loadResult);
                }
            }
            
            public override string ToString() {
                return base.ToString()
                    + " AssetBundleName: " + this.AssetBundleName
                    + " AssetName: " + this.AssetName
                    + " AssetType: " + this.AssetType
                    + " Priority: " + this.Priority
                    + " TimeCreated: " + this.TimeCreated;
            }
        }
        
        /// <summary>
        /// Completion flag returned to callers. It only goes from false to true, set by
        /// ConcludeProcess before any callback runs, so coroutines can poll it once per frame as
        /// LoadObjectAsync does with Initialize.
        /// </summary>
        public class WaitHandle {
            
            public bool IsDone {
                get;
                private set;
            }
            
            public void SetDone() {
                IsDone = true;
            }
        }
        
        // Inspector Serialized Fields
        [SerializeField] private URIBuilder _uriBuilder = new URIBuilder();

        /// <summary>
        /// When a path set is assigned its URI is used instead of the URI builder's;
        /// InitializeSourceURL reads them only when the manager has no URL yet.
        /// </summary>
        [Header("Setting AssetBundle URL")]
        [SerializeField] private AssetBundlePathSet _assetBundlePathSet;

        /// <summary>
        /// The limit is read through MaxConcurrentProcesses, which clamps it to at least 1. With
        /// _startDelayed, non-instant requests made while nothing is active wait one frame, so
        /// several requests from the same frame are sorted together before any starts.
        /// </summary>
        [Header("Load behaviour")]
        [Range(1, 32)]
        [SerializeField] private int _maxConcurrentProcesses = 1;
        [SerializeField] private bool _startDelayed = true;

        [Header("Events")]
        [SerializeField] private LoadResultArgumentEvent _sceneLoaded = new LoadResultArgumentEvent();
        [SerializeField] private AssetLoadResultArgumentEvent _assetLoaded = new AssetLoadResultArgumentEvent();
        [SerializeField] private BoolArgumentEvent _isLoadingChanged = new BoolArgumentEvent();
        [SerializeField] private ProgressStateArgumentEvent _progressChanged = new ProgressStateArgumentEvent();
        
        // Private Fields
        private List<LoadProcess> _loadProcesses = new List<LoadProcess>();
        /// <summary>
        /// Pending requests; SortQueue reorders them in place each time ProcessQueue runs, so index
        /// 0 is the next candidate. _loadProcesses above holds the started ones, and both counts
        /// feed ProgressState.
        /// </summary>
        private List<LoadProcess> _loadQueue = new List<LoadProcess>();
        /// <summary>
        /// Nullable so the first assignment to IsLoading always raises the event, even when it is
        /// false.
        /// </summary>
        private bool? _isLoading;
        /// <summary>
        /// Handle of the pending ProcessQueueDelayed coroutine; non-null means a deferred run is
        /// already scheduled, so further delayed calls do nothing.
        /// </summary>
        private Coroutine _delayCoroutine;
        /// <summary>
        /// Only read through InternalCounter, which pre-increments it.
        /// </summary>
        private uint _internalCounter;
        /// <summary>
        /// Set while ProcessQueue's start loop runs; a conclude reached during that loop calls
        /// ProcessQueue, which then returns at once instead of re-entering the loop over the same
        /// list.
        /// </summary>
        private bool _recursiveQueuePrevention;
        
        // Constants
        public const string ManifestID = "manifest";
        /// <summary>
        /// Initial code placed in results; every Conclude call overwrites it with its own code
        /// parameter. Codes -100 to -140 come from request checks, stops, failed starts and
        /// initialization, -200 and -300 from a null request returned by the manager.
        /// </summary>
        private const int CodeDefault = 1;
        private const int CodeInvalidRequest = -100;
        private const int CodeStopped = -110;
        private const int CodeCouldNotStart = -120;
        private const int CodeAssetBundleManagerMissing = -130;
        private const int CodeNotInitialized = -140;
        private const int CodeAssetRequestNull = -200;
        private const int CodeSceneRequestNull = -300;

        // Properties
        public bool IsInitialized {
            // Both conditions count: a manager without a manifest is still uninitialized, and
            // loads then run Initialize first.
            get {
                return AssetBundleManager.Instance != null && AssetBundleManager.Instance.HasManifest;
            }
        }
        
        public bool IsLoading {
            set {
                // Skipped when unchanged so IsLoadingChanged fires only on transitions.
                if (this._isLoading.HasValue && value == this._isLoading.Value) {
                    return;
                }
                
                this._isLoading = value;

                if (this._isLoadingChanged != null) {
                    this._isLoadingChanged.Invoke(value);
                }
            }
        }
        
        public string URL {
            get {
                // Proxies the manager's base URL; with no manager the getter yields null, which
                // InitializeCoroutine treats as empty and fills from the serialized settings, and
                // the setter does nothing.
                return AssetBundleManager.Instance != null ? AssetBundleManager.Instance.BaseDownloadingURL : null;
            }
            set {
                if (AssetBundleManager.Instance != null) {
                    AssetBundleManager.Instance.BaseDownloadingURL = value;
                }
            }
        }
        
        private int MaxConcurrentProcesses
        {
            get {
                // Clamps 0 or negative values set from code, which would otherwise let
                // ProcessQueue start only requests that can run instantly.
                return Mathf.Max(1, this._maxConcurrentProcesses);
            }
            set {
                this._maxConcurrentProcesses = value;
            }
        }
        
        public bool StartDelayed {
            get {
                return this._startDelayed;
            }
            set {
                if (value == this._startDelayed) {
                    return;
                }
                this._startDelayed = value;
                
                // Only the change to true processes the queue, and it does so without delay.
                if (value) {
                    this.ProcessQueue(false);
                }
            }
        }
        
        public int ActiveProgressCount {
            get {
                return this._loadProcesses.Count;
            }
        }
        
        public int QueueProgressCount {
            get {
                return this._loadQueue.Count;
            }
        }
        
        public LoadResultArgumentEvent SceneLoaded {
            get {
                return this._sceneLoaded;
            }
        }
        
        public AssetLoadResultArgumentEvent AssetLoaded {
            get {
                return this._assetLoaded;
            }
        }
        
        public BoolArgumentEvent IsLoadingChanged {
            get {
                return this._isLoadingChanged;
            }
        }
        
        public ProgressStateArgumentEvent ProgressChanged {
            get {
                return this._progressChanged;
            }
        }
        
        private uint InternalCounter {
            get {
                // Pre-increment, so the first stamp is 1 and 0 stays with processes that never got
                // one.
                return ++this._internalCounter;
            }
        }

        // Unity Methods
        void Awake() {
            // Passes the registered instance and this component to the singleton helper; its
            // return value is not used here.
            SingletonMonoBehaviourHelper.IsValidSingleton(AssetBundleLoader.Instance, this);
        }
        
        // Methods
        public WaitHandle LoadScene(string assetBundleName, string assetName, bool loadAdditive, Action<LoadResult> assetLoaded, Priority priority = Priority.Default) {
            // Invalid requests report CodeInvalidRequest synchronously, before this method
            // returns, and get no WaitHandle, so callers must handle a null return.
            if (string.IsNullOrEmpty(assetBundleName) || string.IsNullOrEmpty(assetName)) {
                if (assetLoaded != null) {
                    assetLoaded.Invoke(new LoadResult {
                        AssetBundleName = assetBundleName,
                        AssetName = assetName,
                        Code = CodeInvalidRequest,
                    });
                }
                return null;
            }
            
            // Joins an existing active or queued process with the same names instead of loading
            // twice; the new callback is added to SceneLoaded and the priority can only rise.
            LoadProcess loadProcess = this.GetLoadProcess(assetBundleName, assetName);
            if (loadProcess != null) {
                loadProcess.SceneLoaded += assetLoaded;
                this.SetHigherPriority(loadProcess, priority);
                return loadProcess.WaitHandle;
            }
            
            // New processes get the next creation stamp; the scene coroutine is created here but
            // runs only when ProcessQueue starts it.
            loadProcess = new LoadProcess {
                AssetType = AssetType.Scene,
                AssetBundleName = assetBundleName,
                AssetName = assetName,
                WaitHandle = new WaitHandle(),
                Priority = priority,
                TimeCreated = this.InternalCounter,
            };
            loadProcess.SceneLoaded += assetLoaded;
            loadProcess.Method = this.InitializeLevelAsync(loadProcess, loadAdditive);
            this.QueueProcess(loadProcess);
            return loadProcess.WaitHandle;
        }

        /// <summary>
        /// Same flow as LoadScene, but the coroutine loads an object of type T and callers
        /// subscribe to AssetLoaded.
        /// </summary>
        public WaitHandle LoadAsset<T>(string assetBundleName, string assetName, Action<AssetLoadResult> assetLoaded, Priority priority = Priority.Default) where T : UnityEngine.Object {
            if (string.IsNullOrEmpty(assetBundleName) || string.IsNullOrEmpty(assetName)) {
                if (assetLoaded != null) {
                    assetLoaded.Invoke(new AssetLoadResult {
                        AssetBundleName = assetBundleName,
                        AssetName = assetName,
                        Code = CodeInvalidRequest,
                    });
                }
                return null;
            }
            
            LoadProcess loadProcess = this.GetLoadProcess(assetBundleName, assetName);
            if (loadProcess != null) {
                loadProcess.AssetLoaded += assetLoaded;
                this.SetHigherPriority(loadProcess, priority);
                return loadProcess.WaitHandle;
            }
            
            loadProcess = new LoadProcess {
                AssetType = AssetType.Asset,
                AssetBundleName = assetBundleName,
                AssetName = assetName,
                WaitHandle = new WaitHandle(),
                Priority = priority,
                TimeCreated = this.InternalCounter,
            };
            loadProcess.AssetLoaded += assetLoaded;
            loadProcess.Method = this.LoadObjectAsync<T>(loadProcess);
            this.QueueProcess(loadProcess);
            return loadProcess.WaitHandle;
        }
        
        /// <summary>
        /// Requests the bundle itself: the asset name is null, which makes the dedupe key (name,
        /// null) and the load type AssetBundle. Because CanRunInstantly requires an asset name,
        /// such requests never bypass the concurrency limit unless their priority is Instant.
        /// </summary>
        public WaitHandle LoadAssetBundle(string assetBundleName, Action<AssetLoadResult> assetLoaded, Priority priority = Priority.Default) {
            if (string.IsNullOrEmpty(assetBundleName)) {
                if (assetLoaded != null) {
                    assetLoaded.Invoke(new AssetLoadResult {
                        AssetBundleName = assetBundleName,
                        AssetName = null,
                        Code = CodeInvalidRequest,
                    });
                }
                return null;
            }
            
            LoadProcess loadProcess = this.GetLoadProcess(assetBundleName, null);
            if (loadProcess != null) {
                loadProcess.AssetLoaded += assetLoaded;
                this.SetHigherPriority(loadProcess, priority);
                return loadProcess.WaitHandle;
            }
            
            loadProcess = new LoadProcess {
                AssetType = AssetType.Asset,
                AssetBundleName = assetBundleName,
                AssetName = null,
                WaitHandle = new WaitHandle(),
                Priority = priority,
                TimeCreated = this.InternalCounter,
            };
            loadProcess.AssetLoaded += assetLoaded;
            loadProcess.Method = this.LoadObjectAsync<AssetBundle>(loadProcess);
            this.QueueProcess(loadProcess);
            return loadProcess.WaitHandle;
        }

        /// <summary>
        /// Clearing the queue first means the ProcessQueue call at the end of ClearAssetBundles
        /// finds nothing left to start.
        /// </summary>
        public void ClearAll(bool removeManifest) {
            this.ClearQueue();
            this.ClearAssetBundles(removeManifest);
        }
        
        public void ClearAssetBundles(bool removeManifest) {
            // With flags None each process stays in the list during the loop and no conclude
            // restarts the queue; callbacks still receive CodeStopped and wait handles complete.
            // The list is emptied in one step afterwards.
            foreach (LoadProcess loadProcess in this._loadProcesses) {
                this.StopProcess(loadProcess, ConcludeFlags.None);
            }
            this._loadProcesses.Clear();
            
            // Unloading happens only after every running coroutine has been stopped;
            // removeManifest is passed through to the manager.
            if (AssetBundleManager.Instance != null) {
                AssetBundleManager.Instance.Clear(removeManifest);
            }
            this.OnProgressChanged();
            this.IsLoading = false;
            // Starts whatever is still queued now that every slot is free.
            this.ProcessQueue(false);
        }
        
        public void ClearQueue() {
            // RemoveProcess only touches the active list, so the queue is not modified while it is
            // enumerated; each queued entry still reports CodeStopped to its callbacks.
            foreach (LoadProcess loadProcess in this._loadQueue) {
                this.StopProcess(loadProcess, ConcludeFlags.RemoveProcess);
            }
            this._loadQueue.Clear();
            this.OnProgressChanged();
        }
        
        private void QueueProcess(LoadProcess loadProcess) {
            if (loadProcess == null) {
                return;
            }
            this._loadQueue.Add(loadProcess);
            this.OnProgressChanged();
            // Deferred only when nothing is running yet: with StartDelayed true and no active
            // process, three Default requests made in one frame start together one frame later in
            // sorted order, whereas an Instant request, or any request while loads are running, is
            // processed immediately.
            this.ProcessQueue(loadProcess.Priority != Priority.Instant && this.StartDelayed && this._loadProcesses.Count == 0);
        }

        private void ProcessQueue(bool delayed = false) {
            if (this._recursiveQueuePrevention) {
                return;
            }
            Debug.Log("[AssetBundleLoader.ProcessQueue] delayed: " + delayed);
            
            if (delayed) {
                // Start coroutine unless it has one running
                if (this._delayCoroutine == null) {
                    this._delayCoroutine = this.StartCoroutine(this.ProcessQueueDelayed());
                }
                return;
            }
            
            // Stop the delay coroutine
            if (this._delayCoroutine != null) {
                this.StopCoroutine(this._delayCoroutine);
                this._delayCoroutine = null;
            }
            
            // Failsafe
            if (!this.SortQueue(this._loadQueue)) {
                return;
            }
            
            this._recursiveQueuePrevention = true;
            // The loop ends when the queue is empty, or when every slot is taken and the head
            // cannot run instantly. Example: limit 1, one active load from bundle "a"; a head
            // request for another asset of "a" passes CanRunInstantly and starts as a second
            // active process, while a following request for bundle "b" waits.
            while (this._loadQueue.Count > 0 && (this._loadProcesses.Count < this.MaxConcurrentProcesses || this.CanRunInstantly(this._loadQueue[0]))) {
                LoadProcess loadProcess = this._loadQueue[0];
                this._loadQueue.RemoveAt(0);
                // A failed start concludes with CodeCouldNotStart but without RestartQueue, since
                // this loop continues anyway.
                if (!this.StartProcess(loadProcess)) {
                    this.ConcludeGeneral(loadProcess, CodeCouldNotStart, ConcludeFlags.RemoveProcess);
                }
            }
            this._recursiveQueuePrevention = false;
        }
        
        private IEnumerator ProcessQueueDelayed() {
            // Waits one frame, so requests made during the current frame are queued before the
            // sort.
            yield return null;
            
            Debug.Log("[AssetBundleLoader.ProcessQueueDelayed]");
            
            // Cleared before processing so ProcessQueue does not stop this very coroutine and
            // later delayed calls can schedule a new one.
            this._delayCoroutine = null;
            this.ProcessQueue(false);
        }

        private void InitializeSourceURL() {
            this.URL = this._assetBundlePathSet != null ? this._assetBundlePathSet.URI : this._uriBuilder.URI;
        }
        /// <summary>
        /// Loads the manifest outside the queue and the concurrency limit. When already initialized
        /// and not forced it calls back with code 0 and returns null; otherwise it joins a running
        /// manifest process or starts one directly.
        /// </summary>
        protected WaitHandle Initialize(bool force, Action<LoadResult> loadDone) {
            if (!force && this.IsInitialized) {
                if (loadDone != null) {
                    loadDone.Invoke(new LoadResult {
                        AssetBundleName = ManifestID,
                        AssetName = ManifestID,
                        Code = 0,
                    });
                }
                return null;
            }

            // Only running processes are searched because manifest processes are started directly
            // and never wait in the queue.
            LoadProcess loadProcess = this.GetLoadProcess(AssetBundleLoader.ManifestID, AssetBundleLoader.ManifestID, true);
            if (loadProcess != null) {
                loadProcess.ManifestLoaded += loadDone;
                return loadProcess.WaitHandle;
            }
            
            loadProcess = new LoadProcess {
                AssetType = AssetType.Manifest,
                AssetBundleName = ManifestID,
                AssetName = ManifestID,
                WaitHandle = new WaitHandle(),
            };
            loadProcess.ManifestLoaded += loadDone;
            loadProcess.Method = this.InitializeCoroutine(loadProcess);
            
            // Started immediately rather than queued: with a limit of 1, the load coroutine
            // polling for initialization holds the only slot, so a queued manifest load would
            // never get one.
            if (!this.StartProcess(loadProcess)) {
                this.ConcludeGeneral(loadProcess, CodeCouldNotStart, ConcludeFlags.RemoveProcess);
            }
            return loadProcess.WaitHandle;
        }

        private bool StartProcess(LoadProcess loadProcess) {
            Debug.Log("[AssetBundleLoader.StartProcess] [" + Time.frameCount + "] " + loadProcess);
            
            if (loadProcess == null || loadProcess.Method == null) {
                return false;
            }
            
            // StartCoroutine needs an active object, so the loader reactivates its own GameObject;
            // if a parent is inactive it stays inactive in the hierarchy and the start is reported
            // as failed.
            if (!base.gameObject.activeInHierarchy) {
                base.gameObject.SetActive(true);
            }

            if (!base.gameObject.activeInHierarchy) {
                return false;
            }
            
            loadProcess.Coroutine = base.StartCoroutine(loadProcess.Method);
            this._loadProcesses.Add(loadProcess);
            this.OnProgressChanged();

            this.IsLoading = this._loadProcesses.Count > 0;
            return true;
        }

        private void RemoveProcess(LoadProcess loadProcess, ConcludeFlags flags) {
            this._loadProcesses.Remove(loadProcess);
            loadProcess.Coroutine = null;
            loadProcess.Method = null;
            
            this.OnProgressChanged();
            // Stays true while queued work will be restarted, so listeners do not see false
            // between one load ending and the next starting; && binds tighter than ||.
            this.IsLoading = this._loadProcesses.Count > 0 || this.HasFlag(flags, ConcludeFlags.RestartQueue) && this._loadQueue.Count > 0;
        }

        private void StopProcess(LoadProcess loadProcess, ConcludeFlags flags = ConcludeFlags.Default) {
            // Queued processes have no coroutine yet, so only started ones need stopping.
            if (loadProcess.Coroutine != null) {
                this.StopCoroutine(loadProcess.Coroutine);
            }
            this.ConcludeGeneral(loadProcess, CodeStopped, flags);
        }
        
        protected void OnManifestLoaded(LoadResult result, LoadProcess loadProcess) {
            if (loadProcess != null) {
                loadProcess.OnManifestLoaded(result);
            }
        }

        /// <summary>
        /// Per-process subscribers run first, then the component-wide UnityEvent for every asset
        /// result, failures included.
        /// </summary>
        protected void OnAssetLoaded(AssetLoadResult result, LoadProcess loadProcess) {
            if (loadProcess != null) {
                loadProcess.OnAssetLoaded(result);
            }
            
            if (this._assetLoaded != null) {
                this._assetLoaded.Invoke(result);
            }
        }
        
        protected void OnSceneLoaded(LoadResult result, LoadProcess loadProcess) {
            if (loadProcess != null) {
                loadProcess.OnSceneLoaded(result);
            }
            
            if (this._assetLoaded != null) {
                this._sceneLoaded.Invoke(result);
            }
        }
        
        /// <summary>
        /// Builds an empty result of the matching type for paths without a result of their own,
        /// namely failed starts and stops; the object stays null.
        /// </summary>
        private void ConcludeGeneral(LoadProcess loadProcess, int code, ConcludeFlags flags = ConcludeFlags.Default) {
            switch (loadProcess.AssetType) {
                case AssetType.Manifest:
                    this.ConcludeManifestLoad(loadProcess, new LoadResult {
                        AssetBundleName = loadProcess.AssetBundleName,
                        AssetName = loadProcess.AssetName,
                    }, code, flags);
                    break;
                case AssetType.Asset:
                    this.ConcludeAssetLoad(loadProcess, new AssetLoadResult {
                        AssetBundleName = loadProcess.AssetBundleName,
                        AssetName = loadProcess.AssetName,
                    }, null, code, flags);
                    break;
                case AssetType.Scene:
                    this.ConcludeSceneLoad(loadProcess, new LoadResult {
                        AssetBundleName = loadProcess.AssetBundleName,
                        AssetName = loadProcess.AssetName,
                    }, code, flags);
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Order matters: the process leaves the active list and its WaitHandle is set before
        /// callbacks run, so a callback that requests the same names creates a fresh process
        /// instead of joining the finished one; the queue restarts last so callbacks can queue work
        /// first.
        /// </summary>
        private void ConcludeManifestLoad(LoadProcess loadProcess, LoadResult loadResult, int code, ConcludeFlags flags = ConcludeFlags.Default) {
            this.ConcludeProcess(loadProcess, flags);
            
            loadResult.Code = code;
            this.LogResult(loadResult);
            this.OnManifestLoaded(loadResult, loadProcess);
            if (this.HasFlag(flags, ConcludeFlags.RestartQueue)) {
                this.ProcessQueue();
            }
        }

        /// <summary>
        /// Same order as ConcludeManifestLoad; the object is stored before callbacks see the
        /// result.
        /// </summary>
        private void ConcludeAssetLoad(LoadProcess loadProcess, AssetLoadResult loadResult, UnityEngine.Object o, int code, ConcludeFlags flags = ConcludeFlags.Default) {
            this.ConcludeProcess(loadProcess, flags);
            
            loadResult.Code = code;
            loadResult.Object = o;
            this.LogResult(loadResult);
            this.OnAssetLoaded(loadResult, loadProcess);
            if (this.HasFlag(flags, ConcludeFlags.RestartQueue)) {
                this.ProcessQueue();
            }
        }
        
        /// <summary>
        /// Same order as ConcludeManifestLoad, firing the scene events.
        /// </summary>
        private void ConcludeSceneLoad(LoadProcess loadProcess, LoadResult loadResult, int code, ConcludeFlags flags = ConcludeFlags.Default) {
            this.ConcludeProcess(loadProcess, flags);
            
            loadResult.Code = code;
            this.LogResult(loadResult);
            this.OnSceneLoaded(loadResult, loadProcess);
            if (this.HasFlag(flags, ConcludeFlags.RestartQueue)) {
                this.ProcessQueue();
            }
        }
        
        /// <summary>
        /// The WaitHandle is set even when the process stays listed (flags None), so waiters
        /// complete in every conclude.
        /// </summary>
        private void ConcludeProcess(LoadProcess loadProcess, ConcludeFlags flags) {
            if (this.HasFlag(flags, ConcludeFlags.RemoveProcess)) {
                this.RemoveProcess(loadProcess, flags);
            }
            if (loadProcess.WaitHandle != null) {
                loadProcess.WaitHandle.SetDone();
            }
        }

        /// <summary>
        /// Fills the manager's URL from the serialized settings only when it is empty. The reported
        /// code is the operation's own code, or 0 when the manager returned no operation.
        /// </summary>
        protected IEnumerator InitializeCoroutine(LoadProcess loadProcess) {
            if (string.IsNullOrEmpty(this.URL)) {
                this.InitializeSourceURL();
            }
            Debug.Log("[AssetBundleLoader.InitializeCoroutine] URL: " + this.URL);
            LoadResult result = new LoadResult {AssetBundleName = AssetBundleLoader.ManifestID, AssetName = AssetBundleLoader.ManifestID, Code = CodeDefault};

            if (AssetBundleManager.Instance == null) {
                this.ConcludeManifestLoad(loadProcess, result, CodeAssetBundleManagerMissing);
                yield break;
            }
            
            AssetBundleLoadManifestOperation request = AssetBundleManager.Instance.Initialize();
            if (request != null) {
                // The operation runs as a nested coroutine and is then also polled through IsDone
                // until it reports completion.
                yield return this.StartCoroutine(request);
                yield return new WaitUntil(() => request.IsDone());
            }
            this.ConcludeManifestLoad(loadProcess, result, request != null ? request.Code : 0);
        }
        
        /// <summary>
        /// Shared by LoadAsset and LoadAssetBundle. The callback given to Initialize runs in the
        /// same call that sets its WaitHandle, so the initialized flag is final when the poll loop
        /// exits.
        /// </summary>
        protected IEnumerator LoadObjectAsync<T>(LoadProcess loadProcess) where T : UnityEngine.Object {
            string assetBundleName = loadProcess.AssetBundleName;
            string assetName = loadProcess.AssetName;
            
            AssetLoadResult result = new AssetLoadResult {
                AssetBundleName = assetBundleName,
                AssetName = assetName,
                Code = CodeDefault, Object = null,
                Type = typeof(T),
            };

            if (AssetBundleManager.Instance == null) {
                this.ConcludeAssetLoad(loadProcess, result, null, CodeAssetBundleManagerMissing);
                yield break;
            }
            
            if (!this.IsInitialized) {
                bool initialized = false;
                // Returns a handle here, since Initialize only returns null when force is false
                // and IsInitialized is true, and IsInitialized was just found false.
                WaitHandle waitHandle = this.Initialize(false, x => initialized= (x.Code == 0));
                while (!waitHandle.IsDone) {
                    yield return null;
                }
                if (!initialized) {
                    this.ConcludeAssetLoad(loadProcess, result, null, CodeNotInitialized);
                    yield break;
                }
            }
            
            // typeof(T) selects the object type; for LoadAssetBundle T is AssetBundle and the
            // asset name is null.
            AssetBundleLoadAssetOperation request = AssetBundleManager.Instance.LoadAssetAsync(assetBundleName, assetName, typeof(T));
            if (request == null) {
                this.ConcludeAssetLoad(loadProcess, result, null, CodeAssetRequestNull);
                yield break;
            }
            yield return this.StartCoroutine(request);
            
            // Reports the object from GetAsset<T> together with the operation's code; the object
            // can be null when the operation failed.
            this.ConcludeAssetLoad(loadProcess, result, request.GetAsset<T>(), request.Code);
        }
        
        /// <summary>
        /// Same initialization handshake as LoadObjectAsync, then loads the named scene, additively
        /// when asked; only a code is reported, no object.
        /// </summary>
        private IEnumerator InitializeLevelAsync(LoadProcess loadProcess, bool isAdditive) {
            string assetBundleName = loadProcess.AssetBundleName;
            string assetName = loadProcess.AssetName;

            LoadResult result = new LoadResult {
                AssetBundleName = assetBundleName,
                AssetName = assetName,
                Code = CodeDefault,
            };

            if (AssetBundleManager.Instance == null) {
                this.ConcludeSceneLoad(loadProcess, result, CodeAssetBundleManagerMissing);
                yield break;
            }
            
            if (!this.IsInitialized) {
                bool initialized = false;
                WaitHandle waitHandle = this.Initialize(false, x => initialized = (x.Code == 0));
                while (!waitHandle.IsDone) {
                    yield return null;
                }
                if (!initialized) {
                    this.ConcludeSceneLoad(loadProcess, result, CodeNotInitialized);
                    yield break;
                }
            }
            
            AssetBundleLoadOperation request = AssetBundleManager.Instance.LoadLevelAsync(assetBundleName, assetName, isAdditive);
            if (request == null) {
                this.ConcludeSceneLoad(loadProcess, result, CodeSceneRequestNull);
                yield break;
            }
            yield return this.StartCoroutine(request);
            this.ConcludeSceneLoad(loadProcess, result, request.Code);
        }
        
        /// <summary>
        /// Matches both names with ordinary string equality, active list first. Example: two
        /// LoadAsset calls for ("ui", "icon") share one process, while ("ui", null) from
        /// LoadAssetBundle is a separate one.
        /// </summary>
        private LoadProcess GetLoadProcess(string assetBundleName, string assetName, bool onlyRunningProcess = false) {
            LoadProcess loadProcess = this._loadProcesses.Find(x => {
                return x != null && x.AssetBundleName == assetBundleName && x.AssetName == assetName;
            });
            
            if (loadProcess == null && !onlyRunningProcess) {
                loadProcess = this._loadQueue.Find(x => {
                    return x != null && x.AssetBundleName == assetBundleName && x.AssetName == assetName;
                });
            }
            
            return loadProcess;
        }
        
        /// <summary>
        /// Decides whether a queued request may start beyond MaxConcurrentProcesses. Both names are
        /// required; then it is true for Instant, or when the bundle is used by an active process,
        /// being loaded, or already loaded in the manager.
        /// </summary>
        private bool CanRunInstantly(LoadProcess loadProcess) {
            if (loadProcess == null || string.IsNullOrEmpty(loadProcess.AssetBundleName) || string.IsNullOrEmpty(loadProcess.AssetName)) {
                return false;
            }
            
            if (loadProcess.Priority == Priority.Instant) {
                return true;
            }
            
            if (this._loadProcesses.Exists(x => x.AssetBundleName == loadProcess.AssetBundleName)) {
                return true;
            }
            
            AssetBundleManager assetBundleManager = AssetBundleManager.Instance; 
            if (assetBundleManager != null) {
                if (assetBundleManager.IsLoadingAssetBundle(loadProcess.AssetBundleName) 
                    || assetBundleManager.IsAssetBundleLoaded(loadProcess.AssetBundleName)) {
                    return true;
                }
            }
            
            return false;
        }
        
        private bool SortQueue(List<LoadProcess> queue) {
            if (DotNetHelper.NullOrEmptyGeneric(queue)) {
                return false;
            }
            
            // Resulting order: Instant requests by creation stamp, then instantly runnable ones by
            // descending priority, then the rest by descending priority and creation stamp.
            // Example: Low (10) against High (30), neither runnable, gives -(10.CompareTo(30)) =
            // 1, so High sorts first.
            queue.Sort((x, y) => {
                if (x.Priority == Priority.Instant && y.Priority == Priority.Instant) {
                    return x.TimeCreated.CompareTo(y.TimeCreated);
                }
                if (x.Priority == Priority.Instant) {
                    return -1;
                }
                if (y.Priority == Priority.Instant) {
                    return 1;
                }

                // Evaluated on each comparison, so the order reflects the active list and the
                // manager state at sort time.
                bool canRunInstantlyX = this.CanRunInstantly(x);
                bool canRunInstantlyY = this.CanRunInstantly(y);
                if (canRunInstantlyX && canRunInstantlyY) {
                    return -x.Priority.CompareTo(y.Priority);
                }
                if (canRunInstantlyX) {
                    return -1;
                }
                if (canRunInstantlyY) {
                    return 1;
                }

                if (x.Priority != y.Priority) {
                    return -x.Priority.CompareTo(y.Priority);
                }
                return x.TimeCreated.CompareTo(y.TimeCreated);
            });
            return true;
        }
        
        private void SetHigherPriority(LoadProcess loadProcess, Priority priority) {
            // Only raises: joining a Default (20) process with Low (10) keeps 20, with High (30)
            // makes it 30; the new value takes effect at the next sort.
            if (loadProcess != null && (int)loadProcess.Priority < (int)priority) {
                loadProcess.Priority = priority;
            }
        }
        
        private bool HasFlag(ConcludeFlags flags, ConcludeFlags flag) {
            // True when any bit of flag is present in flags.
            return (flags & flag) != 0;
        }
        
        private void LogResult(LoadResult loadResult) {
            // Code 0 is logged as information, every other code as a warning.
            if (loadResult.Code == 0) {
                Debug.Log("[AssetBundleLoader.LogResult] [" + Time.frameCount + "]" + loadResult);
            } else {
                Debug.LogWarning("[AssetBundleLoader.LogResult] [" + Time.frameCount + "]" + loadResult);
            }
        }
        
        private void OnProgressChanged() {
            if (this._progressChanged != null) {
                this._progressChanged.Invoke(this.GetProgressState());
            }
        }

        private ProgressState GetProgressState() {
            return new ProgressState {
                Active = this._loadProcesses.Count,
                InQueue = this._loadQueue.Count,
            };
        }
    }
}
