/*
 * Collects small Unity helpers: serializable UnityEvent subclasses that carry scene-loading info,
 * a component that splits a load-info object into name, index and progress events, plain data
 * holders for asynchronous and synchronous scene loads, and MonoBehaviours that expose Application
 * and Object operations as instance methods with at most one parameter. The asynchronous load-info
 * class reads progress and completion from its wrapped AsyncOperation on each access rather than
 * storing them.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace NordaVan.TCore.TUtilities
{
    #region Unity API Wrappers
    /// <summary>
    /// Concrete non-generic subclasses let Unity serialize these events and show them in the
    /// Inspector.
    /// </summary>
    [Serializable]
    public class UnitySceneManagementLoadInfoArgumentEvent : UnityEvent<UnitySceneManagementLoadInfo>
    {
    }

    [Serializable]
    public class UnitySceneManagementLoadSyncInfoArgumentEvent : UnityEvent<UnitySceneManagementLoadSyncInfo>
    {
    }
    #endregion

    #region UnitySceneManagement
    public class UnitySceneManagementLoadInfoArgumentEventWrapper : MonoBehaviour
    {
        [SerializeField]
        private TTypes.TUnityEvents.StringArgumentEvent _onSceneName;
        [SerializeField]
        private TTypes.TUnityEvents.IntArgumentEvent _onSceneIndex;
        [SerializeField]
        private TTypes.TUnityEvents.FloatArgumentEvent _onProgress;

        /// <summary>
        /// A null argument raises nothing; otherwise each assigned event fires in the order name,
        /// index, progress, and unassigned events are skipped.
        /// </summary>
        public void HandleUnitySceneLoadInfo(UnitySceneManagementLoadInfo arg)
        {
            if (arg == null)
            {
                return;
            }

            if (_onSceneName != null)
            {
                _onSceneName.Invoke(arg.SceneName);
            }

            if (_onSceneIndex != null)
            {
                _onSceneIndex.Invoke(arg.SceneIndex);
            }

            if (_onProgress != null)
            {
                _onProgress.Invoke(arg.Progress);
            }
        }
    }

    #region UnitySceneManager
    [Serializable]
    public class UnitySceneManagementLoadInfo
    {
        public string SceneName { get; private set; }
        public int SceneIndex { get; private set; }
        /// <summary>
        /// Read live from Op on every access, so the value follows the load; without an operation
        /// it reports 0, and IsDone reports false.
        /// </summary>
        public virtual float Progress
        {
            get
            {
                if (Op == null)
                {
                    return 0.0f;
                }

                return Op.progress;
            }
        }
        public virtual bool IsDone
        {
            get
            {
                if (Op == null)
                {
                    return false;
                }

                return Op.isDone;
            }
        }

        /// <summary>
        /// Set only by the constructor and may be null, which the Progress and IsDone getters
        /// handle.
        /// </summary>
        public AsyncOperation Op { get; private set; }

        public UnitySceneManagementLoadInfo(string sceneName, int sceneIndex, AsyncOperation op)
        {
            SceneName = sceneName;
            SceneIndex = sceneIndex;
            Op = op;
        }
    }

    [Serializable]
    public class UnitySceneManagementLoadSyncInfo
    {
        /// <summary>
        /// Holds the Scene and LoadSceneMode as fixed values instead of a live operation.
        /// </summary>
        public string SceneName { get; private set; }
        public int SceneIndex { get; private set; }
        public Scene Scene { get; private set; }
        public LoadSceneMode LoadSceneMode { get; private set; }

        public UnitySceneManagementLoadSyncInfo(string sceneName, int sceneIndex, Scene scene, LoadSceneMode loadSceneMode)
        {
            SceneName = sceneName;
            SceneIndex = sceneIndex;
            Scene = scene;
            LoadSceneMode = loadSceneMode;
        }
    }
    #endregion
    #endregion

    #region Object
    public class UnityApplicationMethods : MonoBehaviour
    {
        public void ApplicationQuit()
        {
            Application.Quit();
        }

        public void ApplicationOpenURL(string url)
        {
            Application.OpenURL(url);
        }
    }

    public class UnityObjectMethods : MonoBehaviour
    {
        /// <summary>
        /// Destroy defers removal to the end of the current frame, while the Immediate variants
        /// remove at once; all four ignore null, which under Unity's == includes already destroyed
        /// objects.
        /// </summary>
        public void GameObjectDestroy(GameObject go)
        {
            if (go != null)
            {
                Destroy(go);
            }
        }

        public void GameObjectDestroyImmediate(GameObject go)
        {
            if (go != null)
            {
                DestroyImmediate(go);
            }
        }

        public void ComponentDestroy(Component component)
        {
            if (component != null)
            {
                Destroy(component);
            }
        }

        public void ComponentDestroyImmediate(Component component)
        {
            if (component != null)
            {
                DestroyImmediate(component);
            }
        }

        public void ComponentDestroyDeleteEmptyGameObject(Component component)
        {
            // No null check here; the true and false arguments are passed unchanged to
            // ComponentHelper.
            TStatic.ComponentHelper.ComponentDestroyDeleteEmptyGameObject(component, true, false);
        }

        /// <summary>
        /// This instance method hides the inherited static Object.DontDestroyOnLoad, which is why
        /// the call below names UnityEngine.Object explicitly instead of calling itself.
        /// </summary>
        public void DontDestroyOnLoad(GameObject go)
        {
            if (go == null)
            {
                return;
            }

            //Force self to be at the root for transform.DontDestroyOnLoad to be able to continue execution
            if (go.transform.parent != null)
            {
                // SetParent(null) detaches the object while keeping its world position.
                go.transform.SetParent(null);
            }
            UnityEngine.Object.DontDestroyOnLoad(go);
        }

        public void ToggleSetActive(GameObject go)
        {
            if (go != null)
            {
                // Uses activeSelf, so the object's own flag flips even when an inactive parent
                // keeps it hidden.
                go.SetActive(!go.activeSelf);
            }
        }

        public void ToggleComponentEnabled(Behaviour behaviour)
        {
            if (behaviour != null)
            {
                behaviour.enabled = !behaviour.enabled;
            }
        }
    }
    #endregion
}
