// Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0..T3> (Unity engine): serializable events with runtime listeners.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddRuntimeCall(call); }
        public void RemoveListener(UnityAction call) { RemoveRuntimeCall(call); }
        public void Invoke() { InvokeCalls(new object[0]); }
    }

    [Serializable]
    public abstract partial class UnityEvent<T0> : UnityEventBase
    {
        internal override Type[] EventArgumentTypes { get { return new[] { typeof(T0) }; } }

        public void AddListener(UnityAction<T0> call) { AddRuntimeCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveRuntimeCall(call); }
        public void Invoke(T0 arg0) { InvokeCalls(new object[] { arg0 }); }
    }

    [Serializable]
    public abstract partial class UnityEvent<T0, T1> : UnityEventBase
    {
        internal override Type[] EventArgumentTypes { get { return new[] { typeof(T0), typeof(T1) }; } }

        public void AddListener(UnityAction<T0, T1> call) { AddRuntimeCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveRuntimeCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeCalls(new object[] { arg0, arg1 }); }
    }

    [Serializable]
    public abstract partial class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        internal override Type[] EventArgumentTypes { get { return new[] { typeof(T0), typeof(T1), typeof(T2) }; } }

        public void AddListener(UnityAction<T0, T1, T2> call) { AddRuntimeCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveRuntimeCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { InvokeCalls(new object[] { arg0, arg1, arg2 }); }
    }

    [Serializable]
    public abstract partial class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        internal override Type[] EventArgumentTypes { get { return new[] { typeof(T0), typeof(T1), typeof(T2), typeof(T3) }; } }

        public void AddListener(UnityAction<T0, T1, T2, T3> call) { AddRuntimeCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { RemoveRuntimeCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) { InvokeCalls(new object[] { arg0, arg1, arg2, arg3 }); }
    }
}
