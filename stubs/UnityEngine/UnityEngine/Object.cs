// Stand-in for UnityEngine.Object (Unity engine): base of engine objects, with Unity's "destroyed equals null" semantics, Instantiate, Destroy and Find.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine.StandIn;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public partial class Object
    {
        static int s_NextInstanceID;
        // Bumped by EngineHost.Reset: every object made before is dead from then on.
        internal static int s_Generation = 1;

        internal int m_InstanceID;
        internal int m_Generation;
        internal bool m_Native;      // false for components made with `new` by user code (Unity: they equal null)
        internal bool m_Destroyed;
        internal bool m_Destroying;
        internal string m_Name;
        internal HideFlags m_HideFlags;
        // Lifecycle state used by the player loop.
        internal bool m_Awoken;
        internal bool m_EnableSent;
        internal bool m_Started;
        internal Action[] m_MessageDelegates;

        public Object()
        {
            m_InstanceID = Interlocked.Increment(ref s_NextInstanceID);
            m_Generation = s_Generation;
            m_Native = !(this is Component);
        }

        internal bool IsAlive
        {
            get { return m_Native && !m_Destroyed && m_Generation == s_Generation; }
        }

        internal static bool IsAliveObject(Object o)
        {
            return (object)o != null && o.IsAlive;
        }

        public string name
        {
            get { return GetNameCore(); }
            set { SetNameCore(value); }
        }

        internal virtual string GetNameCore()
        {
            // The name is read without checking IsAlive, so a destroyed object still gives its
            // name here, unlike Unity, which throws MissingReferenceException when the name of a
            // destroyed object is read.
            return m_Name ?? "";
        }

        internal virtual void SetNameCore(string value)
        {
            m_Name = value;
        }

        public HideFlags hideFlags
        {
            get { return m_HideFlags; }
            set { m_HideFlags = value; }
        }

        public int GetInstanceID()
        {
            return m_InstanceID;
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null)
            {
                return false;
            }
            return CompareBaseObjects(this, o);
        }

        public override string ToString()
        {
            if (!IsAlive)
            {
                return "null";
            }
            return name + " (" + GetType().FullName + ")";
        }

        static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = (object)lhs == null;
            bool rhsNull = (object)rhs == null;
            if (lhsNull && rhsNull)
            {
                return true;
            }
            if (rhsNull)
            {
                return !lhs.IsAlive;
            }
            if (lhsNull)
            {
                return !rhs.IsAlive;
            }
            return ReferenceEquals(lhs, rhs);
        }

        public static bool operator ==(Object x, Object y)
        {
            return CompareBaseObjects(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !CompareBaseObjects(x, y);
        }

        public static implicit operator bool(Object exists)
        {
            return !CompareBaseObjects(exists, null);
        }

        internal Object MemberwiseCloneInternal()
        {
            Object clone = (Object)MemberwiseClone();
            clone.m_InstanceID = Interlocked.Increment(ref s_NextInstanceID);
            clone.m_Generation = s_Generation;
            clone.m_Native = true;
            clone.m_Destroyed = false;
            clone.m_Destroying = false;
            clone.m_Awoken = false;
            clone.m_EnableSent = false;
            clone.m_Started = false;
            clone.m_MessageDelegates = null;
            return clone;
        }

        // ---- Instantiate ----

        static void CheckOriginal(Object original)
        {
            if ((object)original == null || !original.IsAlive)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
        }

        public static Object Instantiate(Object original)
        {
            CheckOriginal(original);
            return ObjectCloner.Clone(original, null, true, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Instantiate(original, parent, false);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            CheckOriginal(original);
            return ObjectCloner.Clone(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            CheckOriginal(original);
            return ObjectCloner.Clone(original, null, true, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            CheckOriginal(original);
            return ObjectCloner.Clone(original, parent, true, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsAliveObject(obj))
            {
                return;
            }
            PlayerLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAliveObject(obj))
            {
                return;
            }
            // allowDestroyingAssets is ignored, so every live object is destroyed at once; Unity
            // refuses to destroy an asset, with an error, unless that argument is true.
            PlayerLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (!IsAliveObject(target))
            {
                return;
            }
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component c)
            {
                go = c.gameObject;
            }
            if ((object)go == null)
            {
                return;
            }
            if ((object)go.transform.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            UnityEngine.SceneManagement.SceneManager.MoveToDontDestroyOnLoad(go);
        }

        // ---- Find ----

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectOfType(type, false);
        }

        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (Object o in ObjectRegistry.EnumerateObjectsOfType(type, includeInactive))
            {
                return o;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T), false);
        }

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            return (T)FindObjectOfType(typeof(T), includeInactive);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return FindObjectsOfType(type, false);
        }

        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            return new List<Object>(ObjectRegistry.EnumerateObjectsOfType(type, includeInactive)).ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in ObjectRegistry.EnumerateObjectsOfType(typeof(T), includeInactive))
            {
                result.Add((T)o);
            }
            return result.ToArray();
        }
    }

    // Thrown where the stand-in notices access to a destroyed object.
    public partial class MissingReferenceException : Exception
    {
        public MissingReferenceException()
        {
        }

        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}
