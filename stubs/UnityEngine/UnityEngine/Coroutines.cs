// Stand-in for Unity's coroutine types (Unity engine): YieldInstruction, Coroutine, WaitForSeconds(Realtime), WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction, WaitUntil, WaitWhile, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class YieldInstruction
    {
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal CoroutineWait m_Wait;
        internal int m_WaitFrame;
        internal double m_WaitUntil;
        internal long m_WaitTick;
        internal Coroutine m_WaitCoroutine;
        internal AsyncOperation m_WaitOperation;
        internal bool m_Done;
        internal List<Coroutine> m_Waiters;

        internal Coroutine()
        {
        }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed partial class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public partial class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_WaitUntil = -1;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0)
                {
                    m_WaitUntil = Time.s_UnscaledTime + waitTime;
                }
                // Unity's version compares realtimeSinceStartup with no margin, while this one
                // reads Time.s_UnscaledTime and ends the wait up to 1e-5 s early: with waitTime
                // 0.5 first checked at 2.0, the deadline is 2.5 and a check at 2.499995 already
                // gives false.
                bool wait = Time.s_UnscaledTime + 1e-5 < m_WaitUntil;
                if (!wait)
                {
                    m_WaitUntil = -1;
                }
                return wait;
            }
        }

        public override void Reset()
        {
            m_WaitUntil = -1;
        }
    }

    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_Predicate(); }
        }
    }

    public sealed partial class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return m_Predicate(); }
        }
    }

    // Completion: an operation is done once SetDone() is called (on the main thread). Subclasses in this assembly that
    // finish on their own (web requests, resource loads) override PollCompletion() and call Track() so the player loop
    // polls them every frame, which raises `completed` even when nobody yields on them.
    public partial class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;
        bool m_AllowSceneActivation = true;
        Action<AsyncOperation> m_Completed;

        public bool isDone
        {
            get
            {
                if (!m_IsDone)
                {
                    PollCompletion();
                }
                return m_IsDone;
            }
        }

        public float progress
        {
            get
            {
                if (!m_IsDone)
                {
                    PollCompletion();
                }
                return m_IsDone ? 1f : m_Progress;
            }
        }

        public int priority { get; set; }

        /// <summary>
        /// The flag is only stored here and never holds completion back; in Unity a scene load left
        /// with this false stops at 0.9 progress until it is set to true.
        /// </summary>
        public bool allowSceneActivation
        {
            get { return m_AllowSceneActivation; }
            set { m_AllowSceneActivation = value; }
        }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_IsDone)
                {
                    Invoke(value);
                }
                else
                {
                    m_Completed += value;
                }
            }
            remove { m_Completed -= value; }
        }

        internal virtual void PollCompletion()
        {
        }

        internal void Track()
        {
            PlayerLoop.TrackOperation(this);
        }

        internal void SetDone()
        {
            if (m_IsDone)
            {
                return;
            }
            m_IsDone = true;
            m_Progress = 1f;
            Action<AsyncOperation> c = m_Completed;
            m_Completed = null;
            Invoke(c);
        }

        void Invoke(Action<AsyncOperation> handler)
        {
            if (handler == null)
            {
                return;
            }
            try
            {
                handler(this);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
