/*
 * Provides singleton base classes for Unity, plus HelperMonoBehaviour, a persistent singleton that
 * relays Start, Update, LateUpdate, OnDestroy and OnApplicationQuit to lazily created UnityEvents.
 * The MonoBehaviour variants share one pattern: a static instance per closed generic type, guarded
 * by a lock and found in the scene with FindObjectOfType. Only the NonNullable variants create a
 * new GameObject when none is found, and only the Persistent ones move it to the root and mark it
 * DontDestroyOnLoad. The NonNullable variants set an ignore flag on quit, and the persistent one
 * also sets it when its registered instance is destroyed; from then on Instance just returns the
 * cached reference. SingletonCSharp ties plain C# singletons to HelperMonoBehaviour: each new
 * instance registers its Cleanup on the helper's quit event, and the helper's quit state stops the
 * singleton being recreated.
 */
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.TCore.TUtilities
{
    public class HelperMonoBehaviour : SingletonMonoBehaviourNonNullablePersistent<HelperMonoBehaviour>
    {
        /// <summary>
        /// These stay null until their property is read; each lifecycle method checks the field
        /// directly, so no event is allocated just to be invoked with no listeners.
        /// </summary>
        private UnityEvent _onStart;
        private UnityEvent _onUpdate;
        private UnityEvent _onLateUpdate;
        private UnityEvent _onDestroy;
        private UnityEvent _onApplicationQuit;

        public UnityEvent OnStartEvent
        {
            get
            {
                if (_onStart == null)
                {
                    _onStart = new UnityEvent();
                }

                return _onStart;
            }
        }

        public UnityEvent OnUpdateEvent
        {
            get
            {
                if (_onUpdate == null)
                {
                    _onUpdate = new UnityEvent();
                }

                return _onUpdate;
            }
        }

        public UnityEvent OnLateUpdateEvent
        {
            get
            {
                if (_onLateUpdate == null)
                {
                    _onLateUpdate = new UnityEvent();
                }

                return _onLateUpdate;
            }
        }

		public UnityEvent OnDestroyEvent
		{
			get
			{
				if (_onDestroy == null)
				{
					_onDestroy = new UnityEvent();
				}

				return _onDestroy;
			}
		}

		public UnityEvent OnApplicationQuitEvent
		{
			get
			{
				if (_onApplicationQuit == null)
				{
					_onApplicationQuit = new UnityEvent();
				}

				return _onApplicationQuit;
			}
		}

		public static bool ApplicationIsQuitting
        {
            get
            {
                // Reading Instance here can create the helper GameObject when none exists and
                // requests are not yet ignored; once the helper has quit or been destroyed,
                // IgnoreRequests makes this true.
                return (Instance == null || SingletonMonoBehaviourNonNullablePersistent<HelperMonoBehaviour>.IgnoreRequests);
            }
        }

        private void Start()
        {
            if (_onStart != null)
            {
                _onStart.Invoke();
            }
        }

        private void Update()
        {
            if (_onUpdate != null)
            {
                _onUpdate.Invoke();
            }
        }

        private void LateUpdate()
        {
            if (_onLateUpdate != null)
            {
                _onLateUpdate.Invoke();
            }
        }

        private void OnDestroy()
        {
            // Locking the singleton getter before invoking listeners means a listener that reads
            // Instance gets the cached reference and cannot create a new helper during teardown.
            SingletonOnDestroy();
            if (_onDestroy != null)
            {
                _onDestroy.Invoke();
            }
        }

        private void OnApplicationQuit()
        {
            // The same lock applies before OnApplicationQuitEvent runs, so SingletonCSharp.Cleanup
            // listeners see ApplicationIsQuitting as true, and their Instance getters return the
            // cleared null instead of constructing a new object.
            SingletonOnDestroy();
            if (_onApplicationQuit != null)
            {
                _onApplicationQuit.Invoke();
            }
        }
    }

    #region SingletonCSharp
    public abstract class SingletonCSharpBase
    {
        /// <summary>
        /// Runs inside the base constructor, so every instance created through new T() registers
        /// for cleanup before CtorCustom runs.
        /// </summary>
        protected SingletonCSharpBase()
        {
            RegisterCleanup();
            CtorCustom();
        }
        protected virtual void CtorCustom()
        {
        }
        protected abstract void RegisterCleanup();
        protected abstract void Cleanup();

        protected virtual void ResetSingletonValues()
        {
        }
    };

    /// <summary>
    /// Statics belong to each closed generic type, so every T has its own __instance and __lock.
    /// </summary>
    public class SingletonCSharp<T> : SingletonCSharpBase where T : SingletonCSharpBase, new()
    {
        private static T __instance;
        private static object __lock = new object();

        public static string TypeName
        {
            get
            {
                return typeof(T).ToString();
            }
        }

        public static T InstanceQuery
        {
            get
            {
                return __instance;
            }
        }

        public static T Instance
        {
            get
            {
                // HelperMonoBehaviour.Instance creates the helper when it is missing, so null here
                // means the helper could not be provided, for example after teardown left its
                // cached reference null or destroyed; the C# instance is dropped as well.
                if (HelperMonoBehaviour.Instance == null)
                {
                    __instance = null;
                    return null;
                }

                if (HelperMonoBehaviour.ApplicationIsQuitting)
                {
                    return __instance; // we don't want leaked instances, just return them, destroyed or null
                }


                // The lock makes the check and the creation one atomic step, so two threads cannot
                // each construct a T.
                lock (__lock)
                {
                    if (__instance == null)
                    {
                        // new T() runs the base constructor, which hooks Cleanup onto the helper's
                        // OnApplicationQuitEvent before CtorCustom.
                        __instance = new T();
                        Debug.Log("[SingletonCSharp] An instance of " + TypeName + " has been created");
                    }

                    return __instance;
                }
            }
        }

        protected override void RegisterCleanup()
        {
            if (HelperMonoBehaviour.Instance != null)
            {
                HelperMonoBehaviour.Instance.OnApplicationQuitEvent.AddListener(Cleanup);
            }
        }

        protected override void Cleanup()
        {
            // Only the static reference is cleared; nothing else is released here.
            __instance = null;
            Debug.Log("[SingletonCSharp.Cleanup] " + base.GetType());
        }
    };
    #endregion

    #region SingletonMonoBehaviour
    public class SingletonMonoBehaviourHelper
    {
        public static bool IsValidSingleton(Component singleton, Component component)
        {
            // Returns true, meaning keep the component, when there is nothing to compare, when the
            // component is the registered singleton itself, or when the two have different runtime
            // types.
            if (singleton == null || component == null || singleton == component)
            {
                return true;
            }

            if (singleton.GetType() != component.GetType())
            {
                return true;
            }

            // Reached only for a second object of exactly the same type as the registered
            // singleton; it is destroyed through ComponentHelper and false reports that it was
            // removed.
            Debug.LogError("[SingletonMonoBehaviourHelper.SingletonSanityCheck] Multiple instances of "
                + component.GetType() + " found. Destroying " + component);
            TStatic.ComponentHelper.ComponentDestroyDeleteEmptyGameObject(component, true, false);
            return false;
        }
    };

    public class SingletonMonoBehaviourNonNullablePersistent<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T __instance;
        private static object __lock = new object();
        /// <summary>
        /// Once set, Instance neither searches nor creates, which keeps teardown code from spawning
        /// new objects.
        /// </summary>
        private static bool __bIgnoreRequests = false;

        public static string TypeName
        {
            get
            {
                return typeof(T).ToString();
            }
        }

        public static bool IgnoreRequests
        {
            get
            {
                return __bIgnoreRequests;
            }
        }

        public static T InstanceQuery
        {
            get
            {
                return __instance;
            }
        }

        public static T Instance
        {
            get
            {
                // During teardown the cached reference is returned as is; Unity's overloaded ==
                // makes a destroyed object compare equal to null, so callers may see null.
                if (__bIgnoreRequests == true)
                {
                    return __instance; // we don't want leaked instances, just return them, destroyed or null
                }

                lock (__lock)
                {
                    // Unity's == also treats a destroyed instance as null, so after Destroy the
                    // next access searches again and, if needed, creates a fresh GameObject named
                    // after T.
                    if (__instance == null)
                    {
                        //Find self
                        __instance = (T)FindObjectOfType(typeof(T));

                        //Create new if none present
                        if (__instance == null)
                        {
                            __instance = new GameObject(TypeName).AddComponent<T>();
                            Debug.Log("[SingletonMonoBehaviourNonNullablePersistent] An instance of " + TypeName + " has been created");
                        }

                        //Protect from destruction on level load
                        if (__instance != null)
                        {
                            //Force self to be at the root for transform.DontDestroyOnLoad to be able to continue execution
                            if (__instance.transform.parent != null)
                            {
                                __instance.transform.parent = null;
                                Debug.LogWarning("[SingletonMonoBehaviourNonNullablePersistent] DontDestroyOnLoad requires root gameobject, rooting " + TypeName + " @ " + __instance.name);
                            }

                            // Applied on every resolve, whether the instance was found in the
                            // scene or just created.
                            DontDestroyOnLoad(__instance.gameObject);
                        }
                    }

                    return __instance;
                }
            }
        }

        private void OnDestroy()
        {
            SingletonOnDestroy();
        }

        private void OnApplicationQuit()
        {
            SingletonOnDestroy();
        }



        protected void SingletonOnDestroy()
        {
            // A duplicate being destroyed, for example by IsValidSingleton, must not lock the
            // getter for the registered instance, so the flag is set only by that instance or by
            // any instance while none is registered.
            if (__instance != null && __instance != this)
            {
                return;
            }

            __bIgnoreRequests = true;
            Debug.Log("[SingletonMonoBehaviourNonNullablePersistent] Locking Get for " + TypeName);
        }

        public void Destroy()
        {
            if (__instance == null)
            {
                return;
            }

            // Explicit destruction is refused once teardown has begun.
            if (__bIgnoreRequests == true)
            {
                Debug.LogError("[SingletonMonoBehaviourNonNullablePersistent] Destroy was called on " + __instance.name
                    + " on quit. Forbidden due to memory leak.");
                return;
            }
            DestroyImmediate(__instance.gameObject);

            // Clearing the flag after the immediate destruction lets a later Instance access find
            // or create a new object.
            __bIgnoreRequests = false;
        }
    };

    /// <summary>
    /// Same lookup and creation as the persistent variant but without rooting or DontDestroyOnLoad,
    /// so the instance goes away with its scene and the next access finds or creates another; only
    /// application quit sets the ignore flag.
    /// </summary>
    public class SingletonMonoBehaviourNonNullableNonPersistent<T> : MonoBehaviour where T : MonoBehaviour {
        private static T __instance;
        private static object __lock = new object();
        private static bool __bIgnoreRequests = false;

        public static string TypeName
        {
            get
            {
                return typeof(T).ToString();
            }
        }

        public static bool IgnoreRequests
        {
            get
            {
                return __bIgnoreRequests;
            }
        }

        public static T InstanceQuery
        {
            get
            {
                return __instance;
            }
        }

        public static T Instance
        {
            get
            {
                if (__bIgnoreRequests == true)
                {
                    return __instance; // we don't want leaked instances, just return them, destroyed or null
                }

                lock (__lock)
                {
                    if (__instance == null)
                    {
                        //Find self
                        __instance = (T)FindObjectOfType(typeof(T));

                        //Create new if none present
                        if (__instance == null)
                        {
                            __instance = new GameObject(TypeName).AddComponent<T>();
                            Debug.Log("[SingletonMonoBehaviourNonNullableNonPersistent] An instance of " + TypeName + " has been created");
                        }
                    }

                    return __instance;
                }
            }
        }
        
        private void OnApplicationQuit()
        {
            SingletonOnApplicationQuit();
        }



        protected void SingletonOnApplicationQuit()
        {
            __bIgnoreRequests = true;
            Debug.Log("[SingletonMonoBehaviourNonNullableNonPersistent] Locking Get for " + TypeName);
        }
    };

    /// <summary>
    /// Never creates an object: Instance returns null when none exists in the loaded scenes, and
    /// each such call repeats the FindObjectOfType search.
    /// </summary>
    public class SingletonMonoBehaviourNullablePersistent<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T __instance;
        private static object __lock = new object();

        public static string TypeName
        {
            get
            {
                return typeof(T).ToString();
            }
        }

        public static T InstanceQuery
        {
            get
            {
                return __instance;
            }
        }

        public static T Instance
        {
            get
            {
                lock (__lock)
                {
                    if (__instance == null)
                    {
                        //Find self
                        __instance = (T) FindObjectOfType(typeof(T));

                        //Protect from destruction on level load
                        if (__instance != null)
                        {
                            //Force self to be at the root for transform.DontDestroyOnLoad to be able to continue execution
                            if (__instance.transform.parent != null)
                            {
                                __instance.transform.parent = null;
                                Debug.LogWarning("[SingletonMonoBehaviourNullablePersistent] DontDestroyOnLoad requires root gameobject, rooting " + TypeName + " @ " + __instance.name);
                            }
                            DontDestroyOnLoad(__instance.gameObject);
                        }
                    }

                    return __instance;
                }
            }
        }
    };

    /// <summary>
    /// Lookup only, with no persistence and no creation; a destroyed instance compares as null and
    /// triggers a new search.
    /// </summary>
    public class SingletonMonoBehaviourNullableNonPersistent<T> : MonoBehaviour where T : MonoBehaviour {
        private static T __instance;
        private static object __lock = new object();

        public static string TypeName
        {
            get
            {
                return typeof(T).ToString();
            }
        }

        public static T InstanceQuery
        {
            get
            {
                return __instance;
            }
        }

        public static T Instance
        {
            get
            {
                lock (__lock)
                {
                    if (__instance == null)
                    {
                        //Find self
                        __instance = (T)FindObjectOfType(typeof(T));
                    }

                    return __instance;
                }
            }
        }
    };
    #endregion
}
