// Stand-in for Unity's native object registry (Unity engine): walks the live GameObjects of the loaded scenes and the live ScriptableObjects for the Find functions.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    internal static class ObjectRegistry
    {
        static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();

        internal static void ResetState()
        {
            lock (s_ScriptableObjects)
            {
                s_ScriptableObjects.Clear();
            }
        }

        internal static void RegisterScriptableObject(ScriptableObject so)
        {
            lock (s_ScriptableObjects)
            {
                s_ScriptableObjects.Add(so);
            }
        }

        internal static void UnregisterScriptableObject(ScriptableObject so)
        {
            lock (s_ScriptableObjects)
            {
                s_ScriptableObjects.Remove(so);
            }
        }

        // Root objects of every loaded scene and of DontDestroyOnLoad, each scene in hierarchy order.
        internal static List<GameObject> Roots()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (SceneData s in SceneManager.ScenesWithObjects())
            {
                foreach (Transform t in s.roots)
                {
                    if (t.m_GameObject.IsAlive)
                    {
                        list.Add(t.m_GameObject);
                    }
                }
            }
            return list;
        }

        // Every live GameObject in hierarchy order (depth first); inactive ones (and their subtrees) only when asked.
        internal static List<GameObject> EnumerateGameObjects(bool includeInactive)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in Roots())
            {
                Collect(root, includeInactive, list);
            }
            return list;
        }

        static void Collect(GameObject go, bool includeInactive, List<GameObject> list)
        {
            if (!go.IsAlive || (!includeInactive && !go.m_ActiveSelf))
            {
                return;
            }
            list.Add(go);
            foreach (Transform child in go.transform.m_Children)
            {
                Collect(child.m_GameObject, includeInactive, list);
            }
        }

        internal static IEnumerable<Object> EnumerateObjectsOfType(Type type, bool includeInactive)
        {
            if (type == null)
            {
                yield break;
            }
            bool gameObjects = type.IsAssignableFrom(typeof(GameObject));
            bool components = typeof(Component).IsAssignableFrom(type) || type.IsInterface || type.IsAssignableFrom(typeof(Component));
            if (gameObjects || components)
            {
                foreach (GameObject go in EnumerateGameObjects(includeInactive))
                {
                    if (gameObjects)
                    {
                        yield return go;
                    }
                    if (components)
                    {
                        foreach (Component c in go.m_Components.ToArray())
                        {
                            if (c.IsAlive && type.IsInstanceOfType(c))
                            {
                                yield return c;
                            }
                        }
                    }
                }
            }
            if (type.IsAssignableFrom(typeof(ScriptableObject)) || typeof(ScriptableObject).IsAssignableFrom(type) || type.IsInterface)
            {
                ScriptableObject[] all;
                lock (s_ScriptableObjects)
                {
                    all = s_ScriptableObjects.ToArray();
                }
                foreach (ScriptableObject so in all)
                {
                    if (so.IsAlive && type.IsInstanceOfType(so))
                    {
                        yield return so;
                    }
                }
            }
        }
    }
}
