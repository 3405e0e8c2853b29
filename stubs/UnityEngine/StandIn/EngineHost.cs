// Stand-in for the Unity player's native start and main loop (Unity engine): the host program's handle on the engine (reset, boot, frames, scenes, quit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static partial class EngineHost
    {
        static bool s_Booted;
        static string s_DataPath;
        static readonly List<KeyValuePair<MethodInfo, RuntimeInitializeLoadType>> s_InitializeMethods = new List<KeyValuePair<MethodInfo, RuntimeInitializeLoadType>>();
        static readonly HashSet<Assembly> s_ScannedAssemblies = new HashSet<Assembly>();

        // Application.Quit was called; HasQuit: the frame it was called in has ended and OnApplicationQuit has been sent.
        public static bool QuitRequested { get; private set; }
        public static bool HasQuit { get; private set; }

        public static string DataPath
        {
            get { return s_DataPath ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Player_Data"); }
            set { s_DataPath = value; }
        }

        // Fresh engine state: every object destroyed and forgotten (no messages sent), time, input, scenes and settings reset.
        public static void Reset()
        {
            GuiRecord.Clear();
            PlayerLoop.ResetState();
            Object.s_Generation++;
            ObjectRegistry.ResetState();
            Input.ResetStatic();
            Time.ResetStatic();
            PlayerPrefs.ResetStatic();
            Application.ResetStatic();
            Screen.ResetStatic();
            SceneManager.ResetStatic();
            QuitRequested = false;
            HasQuit = false;
            s_Booted = false;
        }

        // Runs the [RuntimeInitializeOnLoadMethod] methods up to BeforeSceneLoad now; AfterSceneLoad ones run in the next Frame.
        public static void Boot()
        {
            if (s_Booted)
            {
                return;
            }
            s_Booted = true;
            RunInitializeMethods(RuntimeInitializeLoadType.SubsystemRegistration);
            RunInitializeMethods(RuntimeInitializeLoadType.AfterAssembliesLoaded);
            RunInitializeMethods(RuntimeInitializeLoadType.BeforeSplashScreen);
            RunInitializeMethods(RuntimeInitializeLoadType.BeforeSceneLoad);
            PlayerLoop.s_AfterSceneLoadPending = true;
        }

        public static void Frame(float deltaTime)
        {
            PlayerLoop.Frame(deltaTime);
        }

        public static void LoadScene(string name)
        {
            SceneManager.LoadSceneNow(name);
        }

        // Roots of all loaded scenes and of DontDestroyOnLoad, in creation order.
        public static IEnumerable<GameObject> RootObjects
        {
            get
            {
                List<GameObject> roots = ObjectRegistry.Roots();
                roots.Sort((a, b) => a.m_InstanceID.CompareTo(b.m_InstanceID));
                return roots;
            }
        }

        // "a/b/c" from a root, inactive objects included.
        // A new value of a serialized field's type as the Inspector makes it: a ScriptableObject asset, or an instance whose
        // serialized fields are filled (empty strings, arrays and lists, new UnityEvents).
        public static object CreateSerialized(Type type)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return ScriptableObject.CreateInstance(type);
            }
            object value = type == typeof(string) ? "" : Activator.CreateInstance(type, true);
            if (!type.IsPrimitive && type != typeof(string))
            {
                ObjectCloner.FillNullSerializedFields(value, 0);
            }
            return value;
        }

        public static GameObject FindByPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            string trimmed = path.Trim('/');
            int slash = trimmed.IndexOf('/');
            string first = slash < 0 ? trimmed : trimmed.Substring(0, slash);
            string rest = slash < 0 ? null : trimmed.Substring(slash + 1);
            foreach (GameObject root in RootObjects)
            {
                if (root.name != first)
                {
                    continue;
                }
                if (rest == null)
                {
                    return root;
                }
                Transform t = root.transform.Find(rest);
                if (t != null)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        // Application.Quit: records the request; the player quits after the current frame, as Unity does.
        internal static void RequestQuit()
        {
            QuitRequested = true;
        }

        // At a frame's end: a recorded request sends OnApplicationQuit to every behaviour, once.
        internal static void QuitAfterFrame()
        {
            if (!QuitRequested || HasQuit)
            {
                return;
            }
            HasQuit = true;
            PlayerLoop.SendApplicationQuit();
        }

        internal static void RunInitializeMethods(RuntimeInitializeLoadType loadType)
        {
            foreach (KeyValuePair<MethodInfo, RuntimeInitializeLoadType> m in InitializeMethods().ToArray())
            {
                if (m.Value != loadType)
                {
                    continue;
                }
                try
                {
                    m.Key.Invoke(null, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        static List<KeyValuePair<MethodInfo, RuntimeInitializeLoadType>> InitializeMethods()
        {
            // The scripts' assembly may not be loaded yet when nothing has touched it.
            if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assembly-CSharp.dll")))
            {
                try
                {
                    Assembly.Load(new AssemblyName("Assembly-CSharp"));
                }
                catch (Exception)
                {
                }
            }
            List<KeyValuePair<MethodInfo, RuntimeInitializeLoadType>> list = s_InitializeMethods;
            Assembly engine = typeof(Object).Assembly;
            string engineName = engine.GetName().Name;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!s_ScannedAssemblies.Add(asm))
                {
                    continue;
                }
                if (asm != engine && !ReferencesEngine(asm, engineName))
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t == null)
                    {
                        continue;
                    }
                    MethodInfo[] methods;
                    try
                    {
                        methods = t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    foreach (MethodInfo mi in methods)
                    {
                        if (mi.ContainsGenericParameters || mi.GetParameters().Length != 0)
                        {
                            continue;
                        }
                        RuntimeInitializeOnLoadMethodAttribute attr;
                        try
                        {
                            attr = (RuntimeInitializeOnLoadMethodAttribute)Attribute.GetCustomAttribute(mi, typeof(RuntimeInitializeOnLoadMethodAttribute), false);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        if (attr != null)
                        {
                            list.Add(new KeyValuePair<MethodInfo, RuntimeInitializeLoadType>(mi, attr.loadType));
                        }
                    }
                }
            }
            return list;
        }

        static bool ReferencesEngine(Assembly asm, string engineName)
        {
            if (asm.IsDynamic)
            {
                return false;
            }
            foreach (AssemblyName n in asm.GetReferencedAssemblies())
            {
                if (n.Name == engineName)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
