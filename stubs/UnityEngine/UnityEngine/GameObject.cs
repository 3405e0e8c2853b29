// Stand-in for UnityEngine.GameObject (Unity engine): a node with components (Transform first), active state, tag, layer and scene.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal string m_Tag = "Untagged";
        internal int m_Layer;
        internal SceneData m_Scene;   // meaningful for root objects only

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            m_Name = name;
            PlayerLoop.AttachComponent(this, typeof(Transform));
            SceneManager.AddRoot(SceneManager.ActiveSceneData, this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            if (components != null)
            {
                foreach (Type t in components)
                {
                    AddComponent(t);
                }
            }
        }

        // A bare object for the cloner: no Transform, no scene.
        internal GameObject(string name, bool bare)
        {
            m_Name = name;
        }

        public Transform transform
        {
            // Null for a bare object from the cloner, whereas a Unity GameObject always has a
            // Transform.
            get { return m_Components.Count > 0 ? (Transform)m_Components[0] : null; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!IsAlive && !m_Destroying)
                {
                    return false;
                }
                GameObject go = this;
                while ((object)go != null)
                {
                    if (!go.m_ActiveSelf)
                    {
                        return false;
                    }
                    Transform p = go.transform != null ? go.transform.m_Parent : null;
                    go = (object)p != null ? p.m_GameObject : null;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || !IsAlive)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (!was && now)
            {
                PlayerLoop.ActivateTree(this);
            }
            else if (was && !now)
            {
                PlayerLoop.DeactivateTree(this, true);
            }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any non-empty string is stored; Unity throws a UnityException for a tag that is not
            // defined in the Tag Manager.
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public int layer
        {
            get { return m_Layer; }
            // Any int is stored; Unity refuses a layer outside 0 to 31 and logs an error.
            set { m_Layer = value; }
        }

        public Scene scene
        {
            get
            {
                Transform root = transform != null ? transform.root : null;
                GameObject r = root != null ? root.m_GameObject : this;
                return r.m_Scene != null ? new Scene(r.m_Scene.handle) : default(Scene);
            }
        }

        // ---- components ----

        public Component AddComponent(Type componentType)
        {
            return PlayerLoop.AddComponent(this, componentType);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)PlayerLoop.AddComponent(this, typeof(T));
        }

        public Component GetComponent(Type type)
        {
            if (type == null)
            {
                return null;
            }
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && IsAliveObject(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public bool TryGetComponent(Type type, out Component component)
        {
            component = GetComponent(type);
            return (object)component != null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            Component c = GetComponent(typeof(T));
            component = (object)c != null ? (T)(object)c : default(T);
            return (object)c != null;
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            CollectOwn(type, list);
            return list.ToArray();
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components)
            {
                if (c is T t && IsAliveObject(c))
                {
                    results.Add(t);
                }
            }
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return FindInChildren(this, type, includeInactive);
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)FindInChildren(this, typeof(T), false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)FindInChildren(this, typeof(T), includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(this, type, includeInactive, list);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            List<Component> list = new List<Component>();
            CollectInChildren(this, typeof(T), includeInactive, list);
            foreach (Component c in list)
            {
                results.Add((T)(object)c);
            }
        }

        public Component GetComponentInParent(Type type)
        {
            return GetComponentInParent(type, false);
        }

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (GameObject go = this; (object)go != null; go = ParentOf(go))
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    Component c = go.GetComponent(type);
                    if ((object)c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T), false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component[] GetComponentsInParent(Type type)
        {
            return GetComponentsInParent(type, false);
        }

        public Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            for (GameObject go = this; (object)go != null; go = ParentOf(go))
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    go.CollectOwn(type, list);
                }
            }
            return list.ToArray();
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            foreach (Component c in GetComponentsInParent(typeof(T), includeInactive))
            {
                result.Add((T)(object)c);
            }
            return result.ToArray();
        }

        static GameObject ParentOf(GameObject go)
        {
            Transform t = go.transform;
            return t != null && (object)t.m_Parent != null ? t.m_Parent.m_GameObject : null;
        }

        void CollectOwn(Type type, List<Component> list)
        {
            if (type == null)
            {
                return;
            }
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && IsAliveObject(c))
                {
                    list.Add(c);
                }
            }
        }

        static Component FindInChildren(GameObject go, Type type, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return null;
            }
            Component own = go.GetComponent(type);
            if ((object)own != null)
            {
                return own;
            }
            Transform t = go.transform;
            if (t == null)
            {
                return null;
            }
            for (int i = 0; i < t.m_Children.Count; i++)
            {
                Component c = FindInChildren(t.m_Children[i].m_GameObject, type, includeInactive);
                if ((object)c != null)
                {
                    return c;
                }
            }
            return null;
        }

        static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            go.CollectOwn(type, list);
            Transform t = go.transform;
            if (t == null)
            {
                return;
            }
            for (int i = 0; i < t.m_Children.Count; i++)
            {
                CollectInChildren(t.m_Children[i].m_GameObject, type, includeInactive, list);
            }
        }

        // ---- static finds (active objects only, as in Unity) ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool absolute = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in ObjectRegistry.EnumerateGameObjects(false))
            {
                if (MatchesPath(go, parts, absolute))
                {
                    return go;
                }
            }
            return null;
        }

        static bool MatchesPath(GameObject go, string[] parts, bool absolute)
        {
            GameObject cur = go;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if ((object)cur == null || cur.name != parts[i])
                {
                    return false;
                }
                cur = ParentOf(cur);
            }
            return !absolute || (object)cur == null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        /// <summary>
        /// An undefined tag here simply matches nothing and gives null; Unity throws a
        /// UnityException for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in ObjectRegistry.EnumerateGameObjects(false))
            {
                if (go.m_Tag == tag)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// An undefined tag gives an empty array here; Unity throws a UnityException instead.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in ObjectRegistry.EnumerateGameObjects(false))
            {
                if (go.m_Tag == tag)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }
    }
}
