// Stand-in for UnityEngine.SceneManagement.Scene, LoadSceneMode and LoadSceneParameters (Unity engine): a handle to a scene of the stand-in's SceneManager.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public partial struct LoadSceneParameters
    {
        public LoadSceneParameters(LoadSceneMode mode)
        {
            loadSceneMode = mode;
        }

        /// <summary>
        /// Only the load mode is stood in; Unity's LoadSceneParameters also carries a
        /// localPhysicsMode, which this stub lacks.
        /// </summary>
        public LoadSceneMode loadSceneMode { get; set; }
    }

    // The engine side of a scene: its roots in hierarchy order.
    internal sealed partial class SceneData
    {
        internal int handle;
        internal string name;
        internal string path;
        internal int buildIndex;
        internal bool isLoaded;
        internal readonly List<Transform> roots = new List<Transform>();
    }

    public partial struct Scene : IEquatable<Scene>
    {
        int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        internal SceneData Data
        {
            get { return SceneManager.Lookup(m_Handle); }
        }

        public int handle
        {
            get { return m_Handle; }
        }

        public string name
        {
            get { SceneData d = Data; return d != null ? d.name : null; }
        }

        public string path
        {
            get { SceneData d = Data; return d != null ? d.path : null; }
        }

        public int buildIndex
        {
            get { SceneData d = Data; return d != null ? d.buildIndex : -1; }
        }

        public bool isLoaded
        {
            get { SceneData d = Data; return d != null && d.isLoaded; }
        }

        public int rootCount
        {
            get { return GetRootGameObjects().Length; }
        }

        public bool IsValid()
        {
            return Data != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            GetRootGameObjects(list);
            return list.ToArray();
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            SceneData d = Data;
            // An invalid handle just leaves the list empty here, and a scene that is not loaded is
            // not checked; Unity throws an ArgumentException in both cases.
            if (d == null)
            {
                return;
            }
            foreach (Transform t in d.roots)
            {
                if (t.m_GameObject.IsAlive)
                {
                    rootGameObjects.Add(t.m_GameObject);
                }
            }
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle == rhs.m_Handle;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle != rhs.m_Handle;
        }

        public bool Equals(Scene other)
        {
            return m_Handle == other.m_Handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s.m_Handle == m_Handle;
        }

        public override int GetHashCode()
        {
            return m_Handle;
        }

        public override string ToString()
        {
            return name ?? "";
        }
    }
}
