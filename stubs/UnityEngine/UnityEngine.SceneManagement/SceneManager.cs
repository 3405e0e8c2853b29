// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): scenes are not files; loading a scene by name makes a new empty
// scene of that name, a single-mode load destroys the objects of the other scenes (not DontDestroyOnLoad) and raises the scene events.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public partial class SceneManager
    {
        sealed class PendingOperation
        {
            internal SceneData scene;
            internal LoadSceneMode mode;
            internal bool unload;
            internal AsyncOperation operation;
        }

        static int s_NextHandle;
        static readonly Dictionary<int, SceneData> s_Scenes = new Dictionary<int, SceneData>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static readonly List<PendingOperation> s_Pending = new List<PendingOperation>();
        static readonly List<string> s_BuildNames = new List<string>();
        static bool s_BuildListIsPlaceholder;
        static SceneData s_Active;
        static SceneData s_DontDestroyOnLoad;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            ResetStatic();
        }

        // A fresh state: one empty active scene "Untitled" (build index 0), no pending loads, no event handlers.
        internal static void ResetStatic()
        {
            s_Scenes.Clear();
            s_Loaded.Clear();
            s_Pending.Clear();
            s_BuildNames.Clear();
            s_BuildNames.Add("Untitled");
            s_BuildListIsPlaceholder = true;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            s_DontDestroyOnLoad = NewScene("DontDestroyOnLoad", -1);
            s_DontDestroyOnLoad.path = "";
            s_DontDestroyOnLoad.isLoaded = true;
            SceneData untitled = NewScene("Untitled", 0);
            untitled.path = "";
            untitled.isLoaded = true;
            s_Loaded.Add(untitled);
            s_Active = untitled;
        }

        static SceneData NewScene(string name, int buildIndex)
        {
            SceneData s = new SceneData();
            s.handle = ++s_NextHandle;
            s.name = name;
            // The path is built from the name alone, not taken from a scene asset as in Unity, so
            // two scene files with the same name in different folders would get the same name and
            // path here.
            s.path = "Assets/Scenes/" + name + ".unity";
            s.buildIndex = buildIndex;
            s_Scenes[s.handle] = s;
            return s;
        }

        internal static SceneData Lookup(int handle)
        {
            SceneData s;
            return handle != 0 && s_Scenes.TryGetValue(handle, out s) ? s : null;
        }

        internal static SceneData ActiveSceneData
        {
            get { return s_Active; }
        }

        // Loaded scenes, then DontDestroyOnLoad.
        internal static List<SceneData> ScenesWithObjects()
        {
            List<SceneData> list = new List<SceneData>(s_Loaded);
            list.Add(s_DontDestroyOnLoad);
            return list;
        }

        internal static void AddRoot(SceneData scene, GameObject go)
        {
            go.m_Scene = scene;
            scene.roots.Add(go.transform);
        }

        internal static void RemoveRoot(GameObject go)
        {
            if (go.m_Scene != null)
            {
                go.m_Scene.roots.Remove(go.transform);
                go.m_Scene = null;
            }
        }

        internal static void MoveToDontDestroyOnLoad(GameObject go)
        {
            if (go.m_Scene == s_DontDestroyOnLoad)
            {
                return;
            }
            RemoveRoot(go);
            AddRoot(s_DontDestroyOnLoad, go);
        }

        // ---- build list: names get indices in the order first loaded; the first one takes index 0 from "Untitled" ----

        static string NormalizeName(string sceneName)
        {
            if (string.IsNullOrEmpty(sceneName))
            {
                return null;
            }
            string n = sceneName.Replace('\\', '/');
            int slash = n.LastIndexOf('/');
            if (slash >= 0)
            {
                n = n.Substring(slash + 1);
            }
            if (n.EndsWith(".unity", StringComparison.OrdinalIgnoreCase))
            {
                n = n.Substring(0, n.Length - 6);
            }
            return n;
        }

        /// <summary>
        /// The build list is made up as scenes are loaded, unlike Unity's fixed list from the build
        /// settings. For example, after ResetStatic, loading "Menu" replaces "Untitled" at index 0,
        /// and then loading "Level" appends it at index 1; loading "Menu" again finds index 0 and
        /// keeps the list.
        /// </summary>
        static int BuildIndexFor(string name)
        {
            int i = s_BuildNames.IndexOf(name);
            if (i >= 0)
            {
                s_BuildListIsPlaceholder = false;
                return i;
            }
            if (s_BuildListIsPlaceholder)
            {
                s_BuildNames[0] = name;
                s_BuildListIsPlaceholder = false;
                return 0;
            }
            s_BuildNames.Add(name);
            return s_BuildNames.Count - 1;
        }

        static SceneData CreateByName(string sceneName)
        {
            string n = NormalizeName(sceneName);
            if (n == null)
            {
                Debug.LogError("Cannot load scene: Invalid scene name (empty string) and invalid build index -1");
                return null;
            }
            // Any non-empty name succeeds here and gets a new empty scene. Unity logs an error and
            // loads nothing for a scene that is not in the build settings.
            return NewScene(n, BuildIndexFor(n));
        }

        static SceneData CreateByIndex(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_BuildNames.Count)
            {
                Debug.LogError("Scene with build index: " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            string n = s_BuildNames[sceneBuildIndex];
            s_BuildListIsPlaceholder = false;
            return NewScene(n, sceneBuildIndex);
        }

        static AsyncOperation Request(SceneData scene, LoadSceneMode mode, bool async)
        {
            if (scene == null)
            {
                return null;
            }
            PendingOperation p = new PendingOperation();
            p.scene = scene;
            p.mode = mode;
            p.operation = async ? new AsyncOperation() : null;
            s_Pending.Add(p);
            return p.operation;
        }

        // ---- public API ----

        public static int sceneCount
        {
            get { return s_Loaded.Count; }
        }

        public static int sceneCountInBuildSettings
        {
            // This counts the names the made-up build list has gathered so far, starting at 1 for
            // "Untitled". Unity returns the number of scenes in the build settings.
            get { return s_BuildNames.Count; }
        }

        public static Scene GetActiveScene()
        {
            return s_Active != null ? new Scene(s_Active.handle) : default(Scene);
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneData s = scene.Data;
            if (s == null || !s.isLoaded || s == s_DontDestroyOnLoad)
            {
                throw new ArgumentException("SceneManager.SetActiveScene failed; scene '" + scene.name + "' is not loaded and therefore cannot be set active");
            }
            if (s == s_Active)
            {
                return true;
            }
            SceneData previous = s_Active;
            s_Active = s;
            RaiseActiveSceneChanged(previous, s);
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= s_Loaded.Count)
            {
                throw new ArgumentException("The scene index is out of range");
            }
            return new Scene(s_Loaded[index].handle);
        }

        public static Scene GetSceneByName(string name)
        {
            string n = NormalizeName(name);
            foreach (SceneData s in s_Loaded)
            {
                if (s.name == n || s.path == name)
                {
                    return new Scene(s.handle);
                }
            }
            foreach (PendingOperation p in s_Pending)
            {
                if (!p.unload && p.scene.name == n)
                {
                    return new Scene(p.scene.handle);
                }
            }
            return default(Scene);
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (SceneData s in s_Loaded)
            {
                if (s.buildIndex == buildIndex)
                {
                    return new Scene(s.handle);
                }
            }
            return default(Scene);
        }

        public static void LoadScene(string sceneName)
        {
            Request(CreateByName(sceneName), LoadSceneMode.Single, false);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Request(CreateByIndex(sceneBuildIndex), LoadSceneMode.Single, false);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Request(CreateByName(sceneName), mode, false);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Request(CreateByIndex(sceneBuildIndex), mode, false);
        }

        public static Scene LoadScene(string sceneName, LoadSceneParameters parameters)
        {
            SceneData s = CreateByName(sceneName);
            Request(s, parameters.loadSceneMode, false);
            return s != null ? new Scene(s.handle) : default(Scene);
        }

        public static Scene LoadScene(int sceneBuildIndex, LoadSceneParameters parameters)
        {
            SceneData s = CreateByIndex(sceneBuildIndex);
            Request(s, parameters.loadSceneMode, false);
            return s != null ? new Scene(s.handle) : default(Scene);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Request(CreateByName(sceneName), LoadSceneMode.Single, true);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return Request(CreateByIndex(sceneBuildIndex), LoadSceneMode.Single, true);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Request(CreateByName(sceneName), mode, true);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            return Request(CreateByIndex(sceneBuildIndex), mode, true);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneParameters parameters)
        {
            return Request(CreateByName(sceneName), parameters.loadSceneMode, true);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneParameters parameters)
        {
            return Request(CreateByIndex(sceneBuildIndex), parameters.loadSceneMode, true);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return RequestUnload(GetSceneByName(sceneName).Data);
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            return RequestUnload(GetSceneByBuildIndex(sceneBuildIndex).Data);
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            return RequestUnload(scene.Data);
        }

        static AsyncOperation RequestUnload(SceneData s)
        {
            if (s == null || !s.isLoaded || s == s_DontDestroyOnLoad)
            {
                throw new ArgumentException("Scene to unload is invalid");
            }
            if (s_Loaded.Count <= 1)
            {
                Debug.LogWarning("Unloading the last loaded scene " + s.path + "(" + s.name + "), is not supported. Please use SceneManager.LoadScene()/EditorSceneManager.OpenScene() to switch to another scene.");
                return null;
            }
            PendingOperation p = new PendingOperation();
            p.scene = s;
            p.unload = true;
            p.operation = new AsyncOperation();
            s_Pending.Add(p);
            return p.operation;
        }

        // ---- the engine side ----

        // End of frame: pending loads and unloads in request order; an async load with allowSceneActivation false holds the queue at 0.9.
        internal static void ProcessPending()
        {
            while (s_Pending.Count > 0)
            {
                PendingOperation p = s_Pending[0];
                if (!p.unload && p.operation != null && !p.operation.allowSceneActivation)
                {
                    p.operation.m_Progress = 0.9f;
                    return;
                }
                s_Pending.RemoveAt(0);
                if (p.unload)
                {
                    ExecuteUnload(p.scene);
                }
                else
                {
                    ExecuteLoad(p.scene, p.mode);
                }
                if (p.operation != null)
                {
                    p.operation.SetDone();
                }
            }
        }

        // EngineHost.LoadScene: a single-mode load of the named scene, completed now.
        internal static void LoadSceneNow(string sceneName)
        {
            SceneData s = CreateByName(sceneName);
            if (s != null)
            {
                ExecuteLoad(s, LoadSceneMode.Single);
            }
        }

        static void DestroyRoots(SceneData s)
        {
            for (int pass = 0; pass < 4 && s.roots.Count > 0; pass++)
            {
                foreach (Transform t in s.roots.ToArray())
                {
                    if (t.m_GameObject.IsAlive)
                    {
                        PlayerLoop.DestroyNow(t.m_GameObject);
                    }
                }
                s.roots.RemoveAll(t => !t.m_GameObject.IsAlive);
            }
            s.roots.Clear();
        }

        static void ExecuteLoad(SceneData s, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                List<SceneData> old = new List<SceneData>(s_Loaded);
                foreach (SceneData o in old)
                {
                    DestroyRoots(o);
                }
                foreach (SceneData o in old)
                {
                    o.isLoaded = false;
                    s_Loaded.Remove(o);
                }
                s.isLoaded = true;
                s_Loaded.Add(s);
                SceneData previous = s_Active;
                s_Active = s;
                Time.MarkLevelLoaded();
                foreach (SceneData o in old)
                {
                    RaiseSceneUnloaded(o);
                }
                RaiseActiveSceneChanged(previous, s);
                RaiseSceneLoaded(s, mode);
            }
            else
            {
                s.isLoaded = true;
                s_Loaded.Add(s);
                RaiseSceneLoaded(s, mode);
            }
        }

        static void ExecuteUnload(SceneData s)
        {
            if (!s.isLoaded)
            {
                return;
            }
            DestroyRoots(s);
            s.isLoaded = false;
            s_Loaded.Remove(s);
            if (s_Active == s)
            {
                s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
                RaiseActiveSceneChanged(s, s_Active);
            }
            RaiseSceneUnloaded(s);
        }

        static void RaiseSceneLoaded(SceneData s, LoadSceneMode mode)
        {
            UnityAction<Scene, LoadSceneMode> handlers = sceneLoaded;
            if (handlers == null)
            {
                return;
            }
            foreach (Delegate d in handlers.GetInvocationList())
            {
                try
                {
                    ((UnityAction<Scene, LoadSceneMode>)d)(new Scene(s.handle), mode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        static void RaiseSceneUnloaded(SceneData s)
        {
            UnityAction<Scene> handlers = sceneUnloaded;
            if (handlers == null)
            {
                return;
            }
            foreach (Delegate d in handlers.GetInvocationList())
            {
                try
                {
                    ((UnityAction<Scene>)d)(new Scene(s.handle));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        static void RaiseActiveSceneChanged(SceneData previous, SceneData next)
        {
            UnityAction<Scene, Scene> handlers = activeSceneChanged;
            if (handlers == null)
            {
                return;
            }
            Scene a = previous != null ? new Scene(previous.handle) : default(Scene);
            Scene b = next != null ? new Scene(next.handle) : default(Scene);
            foreach (Delegate d in handlers.GetInvocationList())
            {
                try
                {
                    ((UnityAction<Scene, Scene>)d)(a, b);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
