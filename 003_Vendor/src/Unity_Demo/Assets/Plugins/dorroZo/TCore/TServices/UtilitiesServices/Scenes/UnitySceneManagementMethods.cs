/*
 * Exposes scene loading and unloading as inspector-callable methods that report back through
 * UnityEvents. Synchronous loads call SceneManager.LoadScene, raise _sceneLoadSync at once, and
 * raise _sceneLoadSyncInstantiated one frame later through a coroutine. Asynchronous loads and
 * unloads each run in their own coroutine, tracked separately, so a new load stops a running load
 * but leaves a running unload alone, and the reverse. Each asynchronous run raises its begin
 * event, then its progress event at the start, every frame and once after completion, and finally
 * its end event. Listeners can hold back activation of a loading scene with
 * SetAsyncOperationSceneActivation, which changes when the load counts as done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NordaVan.TCore.TUtilities
{
    using TTypes.TUnityEvents;
    using TEditor.TUtility.TPropertyAttribute;
    public class UnitySceneManagementMethods : MonoBehaviour
    {
        [Header("Syncronous scene load. Unity 2018.3+ only")]
        [SerializeField][ReorderableEvent] UnitySceneManagementLoadSyncInfoArgumentEvent _sceneLoadSync;
        public UnitySceneManagementLoadSyncInfoArgumentEvent SceneLoadSync { get { return _sceneLoadSync; } }
        [SerializeField][ReorderableEvent] UnitySceneManagementLoadSyncInfoArgumentEvent _sceneLoadSyncInstantiated;
        public UnitySceneManagementLoadSyncInfoArgumentEvent SceneLoadSyncInstantiated { get { return _sceneLoadSyncInstantiated; } }

        [Header("Async scene load")]
        [SerializeField][ReorderableEvent] UnitySceneManagementLoadInfoArgumentEvent _onSceneLoadAsync;
        public UnitySceneManagementLoadInfoArgumentEvent OnSceneLoadAsync { get { return _onSceneLoadAsync; } }
        [SerializeField][ReorderableEvent] UnitySceneManagementLoadInfoArgumentEvent _onSceneLoadAsyncBegin;
        public UnitySceneManagementLoadInfoArgumentEvent OnSceneLoadAsyncBegin { get { return _onSceneLoadAsyncBegin; } }
        [SerializeField][ReorderableEvent] UnitySceneManagementLoadInfoArgumentEvent _onSceneLoadAsyncEnd;
        public UnitySceneManagementLoadInfoArgumentEvent OnSceneLoadAsyncEnd { get { return _onSceneLoadAsyncEnd; } }

        [SerializeField][ReorderableEvent] UnitySceneManagementLoadInfoArgumentEvent _onSceneUnloadAsync;
        public UnitySceneManagementLoadInfoArgumentEvent OnSceneUnloadAsync { get { return _onSceneUnloadAsync; } }
        [SerializeField][ReorderableEvent] UnitySceneManagementLoadInfoArgumentEvent _onSceneUnloadAsyncBegin;
        public UnitySceneManagementLoadInfoArgumentEvent OnSceneUnloadAsyncBegin { get { return _onSceneUnloadAsyncBegin; } }
        [SerializeField][ReorderableEvent] UnitySceneManagementLoadInfoArgumentEvent _onSceneUnloadAsyncEnd;
        public UnitySceneManagementLoadInfoArgumentEvent OnSceneUnloadAsyncEnd { get { return _onSceneUnloadAsyncEnd; } }

        /// <summary>
        /// Hold the running async load and unload coroutines so the Pre methods can stop them. Each
        /// coroutine clears its field when it finishes normally.
        /// </summary>
        Coroutine _coroutineLoad;
        Coroutine _coroutineUnload;

        public void LoadSceneAdditive(int index)
        {
            LoadSceneParameters param = new LoadSceneParameters(LoadSceneMode.Additive);
            var scene = SceneManager.LoadScene(index, param);
            // Index-based calls record a null name, and name-based calls record -1 as the index.
            UnitySceneManagementLoadSyncInfo info = new UnitySceneManagementLoadSyncInfo(null, index, scene, param.loadSceneMode);
            OnSceneLoadSync(info, _sceneLoadSync, _sceneLoadSyncInstantiated);
        }
        public void LoadSceneAdditive(string name)
        {
            LoadSceneParameters param = new LoadSceneParameters(LoadSceneMode.Additive);
            var scene = SceneManager.LoadScene(name, param);
            UnitySceneManagementLoadSyncInfo info = new UnitySceneManagementLoadSyncInfo(name, -1, scene, param.loadSceneMode);
            OnSceneLoadSync(info, _sceneLoadSync, _sceneLoadSyncInstantiated);
        }
        public void LoadSceneSingle(int index)
        {
            LoadSceneParameters param = new LoadSceneParameters(LoadSceneMode.Single);
            var scene = SceneManager.LoadScene(index, param);
            UnitySceneManagementLoadSyncInfo info = new UnitySceneManagementLoadSyncInfo(null, index, scene, param.loadSceneMode);
            OnSceneLoadSync(info, _sceneLoadSync, _sceneLoadSyncInstantiated);
        }
        public void LoadSceneSingle(string name)
        {
            LoadSceneParameters param = new LoadSceneParameters(LoadSceneMode.Single);
            var scene = SceneManager.LoadScene(name, param);
            UnitySceneManagementLoadSyncInfo info = new UnitySceneManagementLoadSyncInfo(name, -1, scene, param.loadSceneMode);
            OnSceneLoadSync(info, _sceneLoadSync, _sceneLoadSyncInstantiated);
        }

        /// <summary>
        /// The plain callback fires right after LoadScene returns. The instantiated callback waits
        /// one frame, by which time the requested scene has finished loading. A coroutine cannot
        /// start on an inactive GameObject, so in that case the instantiated callback is invoked
        /// immediately instead.
        /// </summary>
        void OnSceneLoadSync(UnitySceneManagementLoadSyncInfo arg, UnitySceneManagementLoadSyncInfoArgumentEvent callback, UnitySceneManagementLoadSyncInfoArgumentEvent callbackInstantiated)
        {
            if (callback != null)
                callback.Invoke(arg);

            if (!gameObject.activeInHierarchy)
            {
                if (callbackInstantiated != null)
                    callbackInstantiated.Invoke(arg);
            }
            else
            {
                StartCoroutine(WaitForSceneLoadInstantiatedCoroutine(arg, callbackInstantiated));
            }
        }
        /// <summary>
        /// Does nothing when either argument is null; otherwise it yields one frame and then
        /// invokes.
        /// </summary>
        IEnumerator WaitForSceneLoadInstantiatedCoroutine(UnitySceneManagementLoadSyncInfo arg, UnitySceneManagementLoadSyncInfoArgumentEvent callback)
        {
            if (arg == null || callback == null)
                yield break;
            yield return null;
            callback.Invoke(arg);
        }

        /// <summary>
        /// Every async load entry point first calls PreLoadSceneAsync and then stores the new
        /// coroutine.
        /// </summary>
        public void LoadSceneAsyncAdditive(int index)
        {
            PreLoadSceneAsync();            
            _coroutineLoad = StartCoroutine(LoadSceneAsync(index, null, LoadSceneMode.Additive, _onSceneLoadAsync, _onSceneLoadAsyncBegin, _onSceneLoadAsyncEnd));
        }
        public void LoadSceneAsyncAdditive(string name)
        {
            PreLoadSceneAsync();
            _coroutineLoad = StartCoroutine(LoadSceneAsync(-1, name, LoadSceneMode.Additive, _onSceneLoadAsync, _onSceneLoadAsyncBegin, _onSceneLoadAsyncEnd));
        }
        public void LoadSceneAsyncSingle(int index)
        {
            PreLoadSceneAsync();
            _coroutineLoad = StartCoroutine(LoadSceneAsync(index, null, LoadSceneMode.Single, _onSceneLoadAsync, _onSceneLoadAsyncBegin, _onSceneLoadAsyncEnd));
        }
        public void LoadSceneAsyncSingle(string name)
        {
            PreLoadSceneAsync();
            _coroutineLoad = StartCoroutine(LoadSceneAsync(-1, name, LoadSceneMode.Single, _onSceneLoadAsync, _onSceneLoadAsyncBegin, _onSceneLoadAsyncEnd));
        }
        /// <summary>
        /// Stops an earlier async load still in progress, whose end event then never fires. It then
        /// activates this GameObject so StartCoroutine can run. It sets only this object's own
        /// active flag.
        /// </summary>
        void PreLoadSceneAsync()
        {
            if (_coroutineLoad != null)
                StopCoroutine(_coroutineLoad);
            gameObject.SetActive(true);
        }
        IEnumerator LoadSceneAsync(int index, string name, LoadSceneMode mode, UnitySceneManagementLoadInfoArgumentEvent onProgress, UnitySceneManagementLoadInfoArgumentEvent onBegin, UnitySceneManagementLoadInfoArgumentEvent onEnd)
        {
            // A non-null name selects loading by name; otherwise the index is used.
            AsyncOperation op = name != null ? SceneManager.LoadSceneAsync(name, mode) : SceneManager.LoadSceneAsync(index, mode);
            // When SceneManager returns no operation, the coroutine ends without raising any
            // event.
            if (op == null)
                yield break;
            // Activation starts allowed and is set before onBegin, so a begin listener may call
            // DisableAsyncOperationSceneActivation to hold the scene once it has loaded.
            op.allowSceneActivation = true;
            UnitySceneManagementLoadInfo loadInfo = new UnitySceneManagementLoadInfo(name, index, op);
            if (onBegin != null)
                onBegin.Invoke(loadInfo);
            if (onProgress != null)
                onProgress.Invoke(loadInfo);
            while (!IsAsyncOperationDone(op))
            {
                yield return null;
                if(onProgress != null)
                    onProgress.Invoke(loadInfo);
            }
            // The final progress call lets listeners see the finished state even when the loop
            // never ran.
            if(onProgress != null)
                onProgress.Invoke(loadInfo);
            if(onEnd != null)
                onEnd.Invoke(loadInfo);

            // Cleared so a later Pre call does not try to stop a coroutine that has already
            // finished.
            _coroutineLoad = null;
        }

        public void UnloadSceneAsync(int index)
        {
            PreUnloadSceneAsync();
            _coroutineUnload = StartCoroutine(UnloadSceneAsync(index, null, _onSceneUnloadAsync, _onSceneUnloadAsyncBegin, _onSceneUnloadAsyncEnd));
        }
        public void UnloadSceneAsync(string name)
        {
            PreUnloadSceneAsync();
            _coroutineUnload = StartCoroutine(UnloadSceneAsync(-1, name, _onSceneUnloadAsync, _onSceneUnloadAsyncBegin, _onSceneUnloadAsyncEnd));
        }
        /// <summary>
        /// Same as PreLoadSceneAsync, but it only cancels a previous unload.
        /// </summary>
        void PreUnloadSceneAsync()
        {
            if (_coroutineUnload != null)
                StopCoroutine(_coroutineUnload);
            gameObject.SetActive(true);
        }
        IEnumerator UnloadSceneAsync(int index, string name, UnitySceneManagementLoadInfoArgumentEvent onProgress, UnitySceneManagementLoadInfoArgumentEvent onBegin, UnitySceneManagementLoadInfoArgumentEvent onEnd)
        {
            AsyncOperation op = name != null ? SceneManager.UnloadSceneAsync(name) : SceneManager.UnloadSceneAsync(index);
            if (op == null)
                yield break;
            UnitySceneManagementLoadInfo loadInfo = new UnitySceneManagementLoadInfo(name, index, op);
            if (onBegin != null)
                onBegin.Invoke(loadInfo);
            if (onProgress != null)
                onProgress.Invoke(loadInfo);
            // Unloading has no activation step, so completion is read straight from isDone rather
            // than through IsAsyncOperationDone.
            while (!op.isDone)
            {
                yield return null;
                if (onProgress != null)
                    onProgress.Invoke(loadInfo);
            }
            if (onProgress != null)
                onProgress.Invoke(loadInfo);
            if (onEnd != null)
                onEnd.Invoke(loadInfo);

            _coroutineUnload = null;
        }

        public void EnableAsyncOperationSceneActivation(UnitySceneManagementLoadInfo info) { SetAsyncOperationSceneActivation(info, true); }
        public void DisableAsyncOperationSceneActivation(UnitySceneManagementLoadInfo info) { SetAsyncOperationSceneActivation(info, false); }
        /// <summary>
        /// Ignores null info or a missing operation. Otherwise it sets the flag on the live
        /// operation, which the load coroutine checks each frame.
        /// </summary>
        public void SetAsyncOperationSceneActivation(UnitySceneManagementLoadInfo info, bool value)
        {
            if (info == null || info.Op == null)
                return;
            info.Op.allowSceneActivation = value;
        }

        /// <summary>
        /// When activation is held back, the load stops at progress 0.9 and isDone stays false. So
        /// 0.9 counts as done, and onEnd fires while the scene waits to be activated. With
        /// activation allowed, the method waits for isDone.
        /// </summary>
        bool IsAsyncOperationDone(AsyncOperation op)
        {
            //progress is limited to 0.9f when not activated
            if (!op.allowSceneActivation)
                return op.progress >= 0.9f;
            else
                return op.isDone;
        }
    }
}
