// Stand-in for Unity's native player loop (Unity engine): message dispatch by name, component lifecycle (Awake/OnEnable/Start/
// OnDisable/OnDestroy), AddComponent, Destroy, and the order of one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    internal enum LoopMessage
    {
        Awake,
        OnEnable,
        Start,
        FixedUpdate,
        Update,
        LateUpdate,
        OnGUI,
        OnDisable,
        OnDestroy,
        OnApplicationQuit,
        OnBeforeTransformParentChanged,
        OnTransformParentChanged,
        OnTransformChildrenChanged,
        Count
    }

    // The messages a type answers, found once per type by name (public or not, on the type or its bases, no parameters).
    internal sealed class MessageTable
    {
        static readonly Dictionary<Type, MessageTable> s_Cache = new Dictionary<Type, MessageTable>();
        static readonly string[] s_Names = Enum.GetNames(typeof(LoopMessage));

        internal readonly MethodInfo[] Methods = new MethodInfo[(int)LoopMessage.Count];
        internal bool HasLoopMessages;
        internal int Order;

        internal static MessageTable For(Type type)
        {
            MessageTable table;
            if (!s_Cache.TryGetValue(type, out table))
            {
                table = new MessageTable(type);
                s_Cache[type] = table;
            }
            return table;
        }

        MessageTable(Type type)
        {
            for (int i = 0; i < (int)LoopMessage.Count; i++)
            {
                Methods[i] = Find(type, s_Names[i]);
            }
            HasLoopMessages = Methods[(int)LoopMessage.Start] != null || Methods[(int)LoopMessage.Update] != null
                || Methods[(int)LoopMessage.LateUpdate] != null || Methods[(int)LoopMessage.FixedUpdate] != null
                || Methods[(int)LoopMessage.OnGUI] != null;
            DefaultExecutionOrder order = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true);
            Order = order != null ? order.order : 0;
        }

        internal static MethodInfo Find(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(flags))
                {
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length == 0)
                    {
                        return mi;
                    }
                }
            }
            return null;
        }
    }

    internal static partial class PlayerLoop
    {
        // Components answering Start/Update/LateUpdate/FixedUpdate/OnGUI, sorted by execution order then creation.
        static readonly List<Component> s_Scripts = new List<Component>();
        static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly List<AsyncOperation> s_TrackedOperations = new List<AsyncOperation>();
        internal static bool s_AfterSceneLoadPending;

        internal static void ResetState()
        {
            s_Scripts.Clear();
            s_PendingDestroy.Clear();
            s_TrackedOperations.Clear();
            s_AfterSceneLoadPending = false;
            CoroutineScheduler.ResetState();
        }

        // ---- messages ----

        internal static bool Has(Object target, LoopMessage m)
        {
            return MessageTable.For(target.GetType()).Methods[(int)m] != null;
        }

        internal static void Send(Object target, LoopMessage m)
        {
            MethodInfo mi = MessageTable.For(target.GetType()).Methods[(int)m];
            if (mi == null)
            {
                return;
            }
            try
            {
                if (mi.ReturnType == typeof(void))
                {
                    Action[] delegates = target.m_MessageDelegates;
                    if (delegates == null)
                    {
                        delegates = new Action[(int)LoopMessage.Count];
                        target.m_MessageDelegates = delegates;
                    }
                    Action d = delegates[(int)m];
                    if (d == null)
                    {
                        d = (Action)Delegate.CreateDelegate(typeof(Action), target, mi);
                        delegates[(int)m] = d;
                    }
                    d();
                }
                else
                {
                    object result = mi.Invoke(target, null);
                    IEnumerator routine = result as IEnumerator;
                    MonoBehaviour mb = target as MonoBehaviour;
                    if (m == LoopMessage.Start && routine != null && (object)mb != null && mb.IsAlive)
                    {
                        CoroutineScheduler.Start(mb, routine, mi.Name);
                    }
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
        }

        // Sends a message to the live, awoken components of one GameObject.
        internal static void SendToGameObject(GameObject go, LoopMessage m)
        {
            if (!Object.IsAliveObject(go))
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.IsAlive && c.m_Awoken)
                {
                    Send(c, m);
                }
            }
        }

        internal static void SendToTree(GameObject go, LoopMessage m)
        {
            if (!Object.IsAliveObject(go))
            {
                return;
            }
            SendToGameObject(go, m);
            Transform t = go.transform;
            foreach (Transform child in t.m_Children.ToArray())
            {
                SendToTree(child.m_GameObject, m);
            }
        }

        // Calls a parameterless method by name on every component of a GameObject that declares it (for stand-in authors).
        internal static void SendByName(GameObject go, string methodName)
        {
            if (!Object.IsAliveObject(go))
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!c.IsAlive)
                {
                    continue;
                }
                MethodInfo mi = MessageTable.Find(c.GetType(), methodName);
                if (mi == null)
                {
                    continue;
                }
                try
                {
                    mi.Invoke(c, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e, c);
                }
            }
        }

        // ---- components ----

        internal static Component CreateComponentInstance(Type type)
        {
            try
            {
                Component c = (Component)Activator.CreateInstance(type, true);
                ObjectCloner.FillNullSerializedFields(c, 0);
                return c;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_Native = true;
            c.m_GameObject = go;
            go.m_Components.Add(c);
            RegisterScript(c);
        }

        internal static Component AttachComponent(GameObject go, Type type)
        {
            Component c = CreateComponentInstance(type);
            if ((object)c != null)
            {
                Attach(go, c);
            }
            return c;
        }

        static void RegisterScript(Component c)
        {
            MessageTable table = MessageTable.For(c.GetType());
            if (!table.HasLoopMessages)
            {
                return;
            }
            int lo = 0;
            int hi = s_Scripts.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                Component other = s_Scripts[mid];
                int otherOrder = MessageTable.For(other.GetType()).Order;
                if (otherOrder < table.Order || (otherOrder == table.Order && other.m_InstanceID < c.m_InstanceID))
                {
                    lo = mid + 1;
                }
                else
                {
                    hi = mid;
                }
            }
            s_Scripts.Insert(lo, c);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (!Object.IsAliveObject(go))
            {
                return null;
            }
            if (type == null || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent asking for invalid type" + (type == null ? "" : " \"" + type.Name + "\""));
                return null;
            }
            if (type.IsAbstract || type.ContainsGenericParameters)
            {
                Debug.LogError("Cannot add component of type '" + type.Name + "' to '" + go.name + "': the type is abstract or generic.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return ReplaceTransform(go, type);
            }
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                if (t.IsDefined(typeof(DisallowMultipleComponent), false) && (object)go.GetComponent(t) != null)
                {
                    Debug.LogWarning("Can't add component '" + type.Name + "' to " + go.name + " because such a component is already added to the game object!");
                    return null;
                }
            }
            foreach (RequireComponent req in (RequireComponent[])type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (rt != null && rt != type && !rt.IsAbstract && typeof(Component).IsAssignableFrom(rt) && (object)go.GetComponent(rt) == null)
                    {
                        AddComponent(go, rt);
                    }
                }
            }
            Component c = AttachComponent(go, type);
            if ((object)c != null && go.activeInHierarchy)
            {
                ActivateComponent(c);
            }
            return c;
        }

        static Component ReplaceTransform(GameObject go, Type type)
        {
            Transform current = go.transform;
            if ((object)current != null && type.IsInstanceOfType(current))
            {
                return current;
            }
            Transform t = (Transform)CreateComponentInstance(type);
            if ((object)t == null)
            {
                return null;
            }
            t.m_Native = true;
            t.m_GameObject = go;
            if ((object)current == null)
            {
                go.m_Components.Insert(0, t);
            }
            else
            {
                t.TakeOver(current);
                go.m_Components[0] = t;
                if (go.m_Scene != null)
                {
                    int i = go.m_Scene.roots.IndexOf(current);
                    if (i >= 0)
                    {
                        go.m_Scene.roots[i] = t;
                    }
                }
                current.m_Destroyed = true;
            }
            RegisterScript(t);
            if (go.activeInHierarchy)
            {
                ActivateComponent(t);
            }
            return t;
        }

        static bool IsEnabled(Object o)
        {
            Behaviour b = o as Behaviour;
            return (object)b == null || b.m_Enabled;
        }

        internal static void ActivateComponent(Component c)
        {
            if (!c.IsAlive)
            {
                return;
            }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Send(c, LoopMessage.Awake);
                if (!c.IsAlive || !c.m_GameObject.activeInHierarchy)
                {
                    return;
                }
            }
            if (!c.m_EnableSent && IsEnabled(c))
            {
                c.m_EnableSent = true;
                Send(c, LoopMessage.OnEnable);
            }
        }

        static void DeactivateComponent(Component c)
        {
            if (!c.IsAlive)
            {
                return;
            }
            if (c.m_EnableSent)
            {
                c.m_EnableSent = false;
                Send(c, LoopMessage.OnDisable);
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                CoroutineScheduler.StopAll(mb);
            }
        }

        // Awake/OnEnable for a GameObject that has just become active in the hierarchy, then its children.
        internal static void ActivateTree(GameObject go)
        {
            if (!go.IsAlive || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    ActivateComponent(c);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    ActivateTree(child.m_GameObject);
                }
            }
        }

        // OnDisable (and coroutines stopped) for a GameObject that has just become inactive in the hierarchy, then its children.
        internal static void DeactivateTree(GameObject go, bool isRoot)
        {
            if (!go.IsAlive || (!isRoot && !go.m_ActiveSelf))
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                DeactivateComponent(c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                DeactivateTree(child.m_GameObject, false);
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (!b.IsAlive || (object)b.m_GameObject == null)
            {
                return;
            }
            if (b.m_Enabled)
            {
                if (b.m_Awoken && !b.m_EnableSent && b.m_GameObject.activeInHierarchy)
                {
                    b.m_EnableSent = true;
                    Send(b, LoopMessage.OnEnable);
                }
            }
            else if (b.m_EnableSent)
            {
                b.m_EnableSent = false;
                Send(b, LoopMessage.OnDisable);
            }
        }

        internal static void AwakeScriptableObject(ScriptableObject so)
        {
            so.m_Awoken = true;
            Send(so, LoopMessage.Awake);
            if (so.IsAlive)
            {
                so.m_EnableSent = true;
                Send(so, LoopMessage.OnEnable);
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, delay)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj.IsAlive || obj.m_Destroying)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Transform t = obj as Transform;
            if ((object)t != null)
            {
                if ((object)t.m_GameObject != null && t.m_GameObject.m_Destroying)
                {
                    return;
                }
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead (" + t.name + ").");
                return;
            }
            Component c = obj as Component;
            if ((object)c != null)
            {
                DestroyComponent(c);
                return;
            }
            obj.m_Destroying = true;
            if (obj.m_EnableSent)
            {
                obj.m_EnableSent = false;
                Send(obj, LoopMessage.OnDisable);
            }
            if (obj.m_Awoken)
            {
                Send(obj, LoopMessage.OnDestroy);
            }
            obj.m_Destroyed = true;
            ScriptableObject so = obj as ScriptableObject;
            if ((object)so != null)
            {
                ObjectRegistry.UnregisterScriptableObject(so);
            }
        }

        static void DestroyComponent(Component c)
        {
            c.m_Destroying = true;
            if (c.m_EnableSent)
            {
                c.m_EnableSent = false;
                Send(c, LoopMessage.OnDisable);
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                CoroutineScheduler.StopAll(mb);
            }
            if (c.m_Awoken)
            {
                Send(c, LoopMessage.OnDestroy);
            }
            if ((object)c.m_GameObject != null)
            {
                c.m_GameObject.m_Components.Remove(c);
            }
            c.m_Destroyed = true;
            s_Scripts.Remove(c);
        }

        static void CollectPostOrder(GameObject go, List<GameObject> list)
        {
            foreach (Transform child in go.transform.m_Children)
            {
                if (child.m_GameObject.IsAlive)
                {
                    CollectPostOrder(child.m_GameObject, list);
                }
            }
            list.Add(go);
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            CollectPostOrder(go, all);
            foreach (GameObject g in all)
            {
                g.m_Destroying = true;
                foreach (Component c in g.m_Components)
                {
                    c.m_Destroying = true;
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c.m_EnableSent)
                    {
                        c.m_EnableSent = false;
                        Send(c, LoopMessage.OnDisable);
                    }
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null)
                    {
                        CoroutineScheduler.StopAll(mb);
                    }
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c.m_Awoken && !c.m_Destroyed)
                    {
                        Send(c, LoopMessage.OnDestroy);
                    }
                }
            }
            Transform t = go.transform;
            Transform parent = t.m_Parent;
            if ((object)parent != null)
            {
                parent.m_Children.Remove(t);
            }
            else
            {
                SceneManager.RemoveRoot(go);
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components)
                {
                    c.m_Destroyed = true;
                        }
                g.m_Destroyed = true;
            }
            s_Scripts.RemoveAll(c => c.m_Destroyed);
            if ((object)parent != null && parent.IsAlive && !parent.m_Destroying)
            {
                SendToGameObject(parent.m_GameObject, LoopMessage.OnTransformChildrenChanged);
            }
        }

        static void ProcessPendingDestroys()
        {
            for (int guard = 0; guard < 16 && s_PendingDestroy.Count > 0; guard++)
            {
                List<Object> due = new List<Object>();
                double now = Time.s_Time + 1e-6;
                s_PendingDestroy.RemoveAll(p =>
                {
                    if (p.Value <= now)
                    {
                        due.Add(p.Key);
                        return true;
                    }
                    return false;
                });
                if (due.Count == 0)
                {
                    break;
                }
                foreach (Object o in due)
                {
                    if (o.IsAlive)
                    {
                        DestroyNow(o);
                    }
                }
            }
        }

        // ---- async operations polled every frame ----

        internal static void TrackOperation(AsyncOperation op)
        {
            if (!op.m_IsDone && !s_TrackedOperations.Contains(op))
            {
                s_TrackedOperations.Add(op);
            }
        }

        static void PollOperations()
        {
            if (s_TrackedOperations.Count == 0)
            {
                return;
            }
            foreach (AsyncOperation op in s_TrackedOperations.ToArray())
            {
                try
                {
                    if (op.isDone)
                    {
                        s_TrackedOperations.Remove(op);
                    }
                }
                catch (Exception e)
                {
                    s_TrackedOperations.Remove(op);
                    Debug.LogException(e);
                }
            }
        }

        // ---- the frame ----

        static void RunPhase(LoopMessage m)
        {
            foreach (Component c in s_Scripts.ToArray())
            {
                if (c.m_Started && c.m_EnableSent && c.IsAlive && Has(c, m))
                {
                    Send(c, m);
                }
            }
        }

        static void RunStarts()
        {
            foreach (Component c in s_Scripts.ToArray())
            {
                if (!c.m_Started && c.m_EnableSent && c.IsAlive)
                {
                    c.m_Started = true;
                    Send(c, LoopMessage.Start);
                }
            }
        }

        internal static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);

            if (s_AfterSceneLoadPending)
            {
                s_AfterSceneLoadPending = false;
                EngineHost.RunInitializeMethods(RuntimeInitializeLoadType.AfterSceneLoad);
            }

            RunStarts();

            int steps = 0;
            int maxSteps = Math.Max(1, (int)Math.Ceiling(Time.maximumDeltaTime / Time.fixedDeltaTime));
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
            {
                if (steps == maxSteps)
                {
                    Time.s_FixedTime = Time.s_Time;
                    break;
                }
                steps++;
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedTimeStep = true;
                try
                {
                    RunPhase(LoopMessage.FixedUpdate);
                    CoroutineScheduler.ResumeFixedUpdate();
                }
                finally
                {
                    Time.s_InFixedTimeStep = false;
                }
            }

            RunPhase(LoopMessage.Update);
            PollOperations();
            CoroutineScheduler.ResumeAfterUpdate();
            RunPhase(LoopMessage.LateUpdate);
            // OnGUI runs exactly once per frame here, after LateUpdate, unlike Unity, which calls
            // OnGUI several times per frame (a layout pass, a repaint pass and one call per input
            // event).
            RunPhase(LoopMessage.OnGUI);
            CoroutineScheduler.ResumeEndOfFrame();
            ProcessPendingDestroys();
            SceneManager.ProcessPending();
            Input.NextFrame();
            EngineHost.QuitAfterFrame();
        }

        internal static void SendApplicationQuit()
        {
            foreach (GameObject go in ObjectRegistry.EnumerateGameObjects(true))
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c.IsAlive && c.m_Awoken)
                    {
                        Send(c, LoopMessage.OnApplicationQuit);
                    }
                }
            }
        }
    }

    internal sealed class ReferenceComparer : IEqualityComparer<Object>
    {
        internal static readonly ReferenceComparer Instance = new ReferenceComparer();

        public bool Equals(Object x, Object y)
        {
            return ReferenceEquals(x, y);
        }

        public int GetHashCode(Object obj)
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }
}
