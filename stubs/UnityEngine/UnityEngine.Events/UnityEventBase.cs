// Stand-in for UnityEngine.Events.UnityEventBase and its persistent listener storage (Unity engine): persistent calls
// (serialized, set up as in the Inspector or through AddPersistentListener) run before runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public enum PersistentListenerMode
    {
        EventDefined = 0,
        Void = 1,
        Object = 2,
        Int = 3,
        Float = 4,
        String = 5,
        Bool = 6
    }

    [Serializable]
    public partial class ArgumentCache
    {
        [SerializeField] internal Object m_ObjectArgument;
        [SerializeField] internal int m_IntArgument;
        [SerializeField] internal float m_FloatArgument;
        [SerializeField] internal string m_StringArgument;
        [SerializeField] internal bool m_BoolArgument;
    }

    [Serializable]
    public partial class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_MethodName;
        [SerializeField] internal PersistentListenerMode m_Mode;
        [SerializeField] internal ArgumentCache m_Arguments = new ArgumentCache();

        internal ArgumentCache Arguments
        {
            get { return m_Arguments ?? (m_Arguments = new ArgumentCache()); }
        }

        public Object target { get { return m_Target; } }
        public string methodName { get { return m_MethodName; } }
        public PersistentListenerMode mode { get { return m_Mode; } }
    }

    [Serializable]
    public partial class PersistentCallGroup
    {
        [SerializeField] internal List<PersistentCall> m_Calls = new List<PersistentCall>();

        internal List<PersistentCall> Calls
        {
            get { return m_Calls ?? (m_Calls = new List<PersistentCall>()); }
        }
    }

    [Serializable]
    public abstract partial class UnityEventBase
    {
        private const BindingFlags MethodFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Dictionary<string, MethodInfo> s_MethodCache = new Dictionary<string, MethodInfo>();

        [SerializeField] private PersistentCallGroup m_PersistentCalls = new PersistentCallGroup();
        [NonSerialized] private List<Delegate> m_RuntimeCalls = new List<Delegate>();

        private List<PersistentCall> PersistentCalls
        {
            get { return (m_PersistentCalls ?? (m_PersistentCalls = new PersistentCallGroup())).Calls; }
        }

        private List<Delegate> RuntimeCalls
        {
            get { return m_RuntimeCalls ?? (m_RuntimeCalls = new List<Delegate>()); }
        }

        // The parameter types of the event's Invoke (none for UnityEvent).
        internal virtual Type[] EventArgumentTypes
        {
            get { return Type.EmptyTypes; }
        }

        public int GetPersistentEventCount()
        {
            return PersistentCalls.Count;
        }

        public Object GetPersistentTarget(int index)
        {
            return index >= 0 && index < PersistentCalls.Count ? PersistentCalls[index].m_Target : null;
        }

        public string GetPersistentMethodName(int index)
        {
            return index >= 0 && index < PersistentCalls.Count ? PersistentCalls[index].m_MethodName : null;
        }

        public void RemoveAllListeners()
        {
            RuntimeCalls.Clear();
        }

        // Host API: what the Inspector does when a listener is added to the event. A null argument binds the method that takes
        // the event's own arguments (else the one without parameters); a non-null one binds the one-parameter method of its type.
        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            if ((object)target == null)
            {
                throw new ArgumentNullException("target");
            }
            if (string.IsNullOrEmpty(methodName))
            {
                throw new ArgumentException("A method name is needed.", "methodName");
            }
            var call = new PersistentCall { m_Target = target, m_MethodName = methodName };
            if (argument == null)
            {
                Type[] eventTypes = EventArgumentTypes;
                call.m_Mode = eventTypes.Length > 0 && FindMethod(target.GetType(), methodName, PersistentListenerMode.EventDefined, eventTypes, null) != null
                    ? PersistentListenerMode.EventDefined
                    : PersistentListenerMode.Void;
            }
            else if (argument is Object)
            {
                call.m_Mode = PersistentListenerMode.Object;
                call.Arguments.m_ObjectArgument = (Object)argument;
            }
            else if (argument is int || argument is long || argument is short || argument is byte)
            {
                call.m_Mode = PersistentListenerMode.Int;
                call.Arguments.m_IntArgument = Convert.ToInt32(argument);
            }
            else if (argument is float || argument is double)
            {
                call.m_Mode = PersistentListenerMode.Float;
                call.Arguments.m_FloatArgument = Convert.ToSingle(argument);
            }
            else if (argument is string)
            {
                call.m_Mode = PersistentListenerMode.String;
                call.Arguments.m_StringArgument = (string)argument;
            }
            else if (argument is bool)
            {
                call.m_Mode = PersistentListenerMode.Bool;
                call.Arguments.m_BoolArgument = (bool)argument;
            }
            else
            {
                throw new ArgumentException("A persistent listener argument must be an Object, int, float, string or bool, not " + argument.GetType().Name + ".");
            }
            if (ResolveMethod(call) == null)
            {
                throw new ArgumentException("No method " + target.GetType().Name + "." + methodName + " fits a " + call.m_Mode + " listener of this event.");
            }
            PersistentCalls.Add(call);
        }

        internal void AddRuntimeCall(Delegate call)
        {
            if (call != null)
            {
                RuntimeCalls.Add(call);
            }
        }

        internal void RemoveRuntimeCall(Delegate call)
        {
            if (call != null)
            {
                RuntimeCalls.RemoveAll(c => c.Equals(call));
            }
        }

        // Unity's order: persistent calls first, then runtime ones, from a snapshot taken when Invoke starts.
        // An exception thrown by a listener ends the Invoke and reaches the caller.
        internal void InvokeCalls(object[] args)
        {
            PersistentCall[] persistent = PersistentCalls.ToArray();
            Delegate[] runtime = RuntimeCalls.ToArray();
            foreach (PersistentCall call in persistent)
            {
                // Every stored call with a live target runs, because this stub keeps no per-call
                // state, while Unity skips a call whose call state is Off.
                if (call == null || call.m_Target == null)
                {
                    continue;
                }
                MethodInfo method = ResolveMethod(call);
                if (method == null)
                {
                    continue;
                }
                object[] callArgs;
                switch (call.m_Mode)
                {
                    case PersistentListenerMode.EventDefined: callArgs = args; break;
                    case PersistentListenerMode.Void: callArgs = new object[0]; break;
                    case PersistentListenerMode.Object: callArgs = new object[] { call.Arguments.m_ObjectArgument == null ? null : call.Arguments.m_ObjectArgument }; break;
                    case PersistentListenerMode.Int: callArgs = new object[] { call.Arguments.m_IntArgument }; break;
                    case PersistentListenerMode.Float: callArgs = new object[] { call.Arguments.m_FloatArgument }; break;
                    case PersistentListenerMode.String: callArgs = new object[] { call.Arguments.m_StringArgument ?? "" }; break;
                    case PersistentListenerMode.Bool: callArgs = new object[] { call.Arguments.m_BoolArgument }; break;
                    default: continue;
                }
                Call(method, call.m_Target, callArgs);
            }
            foreach (Delegate call in runtime)
            {
                Call(call, args);
            }
        }

        private static void Call(MethodInfo method, object target, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            }
        }

        private static void Call(Delegate call, object[] args)
        {
            switch (args.Length)
            {
                case 0:
                    UnityAction action = call as UnityAction;
                    if (action != null)
                    {
                        action();
                        return;
                    }
                    break;
            }
            try
            {
                call.DynamicInvoke(args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            }
        }

        private MethodInfo ResolveMethod(PersistentCall call)
        {
            if ((object)call.m_Target == null || string.IsNullOrEmpty(call.m_MethodName))
            {
                return null;
            }
            Type objectArgumentType = null;
            if (call.m_Mode == PersistentListenerMode.Object && (object)call.Arguments.m_ObjectArgument != null)
            {
                objectArgumentType = call.Arguments.m_ObjectArgument.GetType();
            }
            return FindMethod(call.m_Target.GetType(), call.m_MethodName, call.m_Mode, EventArgumentTypes, objectArgumentType);
        }

        // By name on the target's type and its bases, public or not; the parameters decided by the mode.
        private static MethodInfo FindMethod(Type targetType, string name, PersistentListenerMode mode, Type[] eventTypes, Type objectArgumentType)
        {
            string key = targetType.AssemblyQualifiedName + "|" + name + "|" + mode + "|" + string.Join(",", Array.ConvertAll(eventTypes, t => t.FullName)) + "|" + (objectArgumentType == null ? "" : objectArgumentType.FullName);
            lock (s_MethodCache)
            {
                MethodInfo cached;
                if (s_MethodCache.TryGetValue(key, out cached))
                {
                    return cached;
                }
            }
            MethodInfo found = null;
            for (Type t = targetType; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(MethodFlags | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == name && !method.IsGenericMethodDefinition && Fits(method.GetParameters(), mode, eventTypes, objectArgumentType))
                    {
                        found = method;
                        break;
                    }
                }
            }
            lock (s_MethodCache)
            {
                s_MethodCache[key] = found;
            }
            return found;
        }

        private static bool Fits(ParameterInfo[] parameters, PersistentListenerMode mode, Type[] eventTypes, Type objectArgumentType)
        {
            switch (mode)
            {
                case PersistentListenerMode.EventDefined:
                    if (parameters.Length != eventTypes.Length)
                    {
                        return false;
                    }
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        if (parameters[i].ParameterType != eventTypes[i])
                        {
                            return false;
                        }
                    }
                    return true;
                case PersistentListenerMode.Void:
                    return parameters.Length == 0;
                case PersistentListenerMode.Object:
                    return parameters.Length == 1 && typeof(Object).IsAssignableFrom(parameters[0].ParameterType)
                        && (objectArgumentType == null || parameters[0].ParameterType.IsAssignableFrom(objectArgumentType));
                case PersistentListenerMode.Int:
                    return parameters.Length == 1 && parameters[0].ParameterType == typeof(int);
                case PersistentListenerMode.Float:
                    return parameters.Length == 1 && parameters[0].ParameterType == typeof(float);
                case PersistentListenerMode.String:
                    return parameters.Length == 1 && parameters[0].ParameterType == typeof(string);
                case PersistentListenerMode.Bool:
                    return parameters.Length == 1 && parameters[0].ParameterType == typeof(bool);
            }
            return false;
        }

        public override string ToString()
        {
            return base.ToString() + " " + GetType().FullName;
        }
    }
}
