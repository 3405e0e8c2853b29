// Stand-in for Unity's native coroutine scheduler (Unity engine): runs MonoBehaviour coroutines and their yield instructions in the player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal enum CoroutineWait
    {
        None,
        NextFrame,
        Seconds,
        FixedUpdate,
        EndOfFrame,
        Coroutine,
        Operation
    }

    internal static class CoroutineScheduler
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();
        // Bumped at the start of each resume pass, so a coroutine that yields during a pass waits for the next one.
        static long s_Tick;
        static readonly HashSet<Coroutine> s_Running = new HashSet<Coroutine>();

        internal static void ResetState()
        {
            foreach (Coroutine co in s_All)
            {
                co.m_Done = true;
                co.m_Stack.Clear();
            }
            s_All.Clear();
            s_Running.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.IsAlive)
            {
                Debug.LogError("Coroutine couldn't be started because the MonoBehaviour has been destroyed or is not attached to a GameObject.");
                return null;
            }
            if ((object)owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Root = routine;
            co.m_MethodName = methodName;
            co.m_Stack.Push(routine);
            s_All.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            if (co.m_Done || !s_Running.Add(co))
            {
                return;
            }
            try
            {
                while (!co.m_Done)
                {
                    IEnumerator top = co.m_Stack.Peek();
                    bool moved;
                    try
                    {
                        moved = top.MoveNext();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e, co.m_Owner);
                        Finish(co);
                        return;
                    }
                    if (co.m_Done)
                    {
                        return;
                    }
                    if (!moved)
                    {
                        co.m_Stack.Pop();
                        if (co.m_Stack.Count == 0)
                        {
                            Finish(co);
                            return;
                        }
                        continue;
                    }
                    object y = top.Current;
                    co.m_WaitFrame = Time.frameCount;
                    co.m_WaitTick = s_Tick;
                    if (y == null)
                    {
                        co.m_Wait = CoroutineWait.NextFrame;
                        return;
                    }
                    if (y is WaitForSeconds wfs)
                    {
                        co.m_Wait = CoroutineWait.Seconds;
                        co.m_WaitUntil = Time.s_Time + wfs.m_Seconds;
                        return;
                    }
                    if (y is WaitForFixedUpdate)
                    {
                        co.m_Wait = CoroutineWait.FixedUpdate;
                        return;
                    }
                    if (y is WaitForEndOfFrame)
                    {
                        co.m_Wait = CoroutineWait.EndOfFrame;
                        return;
                    }
                    if (y is Coroutine inner)
                    {
                        if (inner.m_Done || ReferenceEquals(inner, co))
                        {
                            co.m_Wait = CoroutineWait.NextFrame;
                            return;
                        }
                        co.m_Wait = CoroutineWait.Coroutine;
                        co.m_WaitCoroutine = inner;
                        if (inner.m_Waiters == null)
                        {
                            inner.m_Waiters = new List<Coroutine>();
                        }
                        inner.m_Waiters.Add(co);
                        return;
                    }
                    if (y is AsyncOperation op)
                    {
                        co.m_Wait = op.isDone ? CoroutineWait.NextFrame : CoroutineWait.Operation;
                        co.m_WaitOperation = op;
                        return;
                    }
                    if (y is IEnumerator nested && !ReferenceEquals(nested, top))
                    {
                        co.m_Stack.Push(nested);
                        continue;
                    }
                    co.m_Wait = CoroutineWait.NextFrame;
                    return;
                }
            }
            finally
            {
                s_Running.Remove(co);
            }
        }

        // Normal end (or an exception): coroutines yielding on this one go on at once.
        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Stack.Clear();
            co.m_Wait = CoroutineWait.None;
            List<Coroutine> waiters = co.m_Waiters;
            co.m_Waiters = null;
            if (waiters == null)
            {
                return;
            }
            foreach (Coroutine w in waiters)
            {
                if (!w.m_Done && w.m_Wait == CoroutineWait.Coroutine && ReferenceEquals(w.m_WaitCoroutine, co))
                {
                    Resume(w);
                }
            }
        }

        // Stopped (StopCoroutine, owner disabled or destroyed): as in Unity, whoever yields on it is not resumed.
        internal static void Stop(Coroutine co)
        {
            if (co.m_Done)
            {
                return;
            }
            co.m_Done = true;
            co.m_Stack.Clear();
            co.m_Wait = CoroutineWait.None;
            co.m_Waiters = null;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_All.ToArray())
            {
                if (!co.m_Done && ReferenceEquals(co.m_Owner, owner))
                {
                    Stop(co);
                }
            }
        }

        internal static void StopByEnumerator(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_All.ToArray())
            {
                if (!co.m_Done && ReferenceEquals(co.m_Owner, owner) && ReferenceEquals(co.m_Root, routine))
                {
                    Stop(co);
                }
            }
        }

        internal static void StopByName(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_All.ToArray())
            {
                if (!co.m_Done && ReferenceEquals(co.m_Owner, owner) && co.m_MethodName == methodName)
                {
                    Stop(co);
                }
            }
        }

        static void Resume(Coroutine co)
        {
            MonoBehaviour owner = co.m_Owner;
            // In Unity, deactivating a GameObject stops its coroutines. This check stops a
            // coroutine whose owner is destroyed or inactive by the time its wait ends, instead of
            // resuming it.
            if (!owner.IsAlive || !owner.m_GameObject.activeInHierarchy)
            {
                Stop(co);
                return;
            }
            co.m_Wait = CoroutineWait.None;
            co.m_WaitCoroutine = null;
            co.m_WaitOperation = null;
            Step(co);
        }

        static void Compact()
        {
            s_All.RemoveAll(c => c.m_Done);
        }

        internal static void ResumeAfterUpdate()
        {
            s_Tick++;
            int frame = Time.frameCount;
            foreach (Coroutine co in s_All.ToArray())
            {
                if (co.m_Done || co.m_WaitFrame >= frame)
                {
                    continue;
                }
                switch (co.m_Wait)
                {
                    case CoroutineWait.NextFrame:
                        Resume(co);
                        break;
                    case CoroutineWait.Seconds:
                        if (Time.s_Time + 1e-5 >= co.m_WaitUntil)
                        {
                            Resume(co);
                        }
                        break;
                    case CoroutineWait.Operation:
                        bool done;
                        try
                        {
                            done = co.m_WaitOperation.isDone;
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e, co.m_Owner);
                            done = true;
                        }
                        if (done)
                        {
                            Resume(co);
                        }
                        break;
                }
            }
            Compact();
        }

        internal static void ResumeFixedUpdate()
        {
            ResumeTicked(CoroutineWait.FixedUpdate);
        }

        internal static void ResumeEndOfFrame()
        {
            ResumeTicked(CoroutineWait.EndOfFrame);
        }

        static void ResumeTicked(CoroutineWait kind)
        {
            long tick = ++s_Tick;
            foreach (Coroutine co in s_All.ToArray())
            {
                if (!co.m_Done && co.m_Wait == kind && co.m_WaitTick < tick)
                {
                    Resume(co);
                }
            }
            Compact();
        }
    }
}
