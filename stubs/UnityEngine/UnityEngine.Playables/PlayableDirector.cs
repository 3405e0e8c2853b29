// Stand-in for UnityEngine.Playables.PlayableDirector, PlayState, DirectorWrapMode and DirectorUpdateMode (Unity engine, Playables):
// plays a PlayableAsset (a TimelineAsset: its tracks' clips) on the game clock. As its time passes through a clip, the clip's
// behaviour gets OnBehaviourPlay, then PrepareFrame/ProcessFrame (playerData: the track's binding) every frame, then OnBehaviourPause;
// at the end it holds, loops or stops (extrapolation mode). Exposed references resolve through its named references.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused = 0,
        Playing = 1
    }

    public enum DirectorWrapMode
    {
        Hold = 0,
        Loop = 1,
        None = 2
    }

    public enum DirectorUpdateMode
    {
        DSPClock = 0,
        GameTime = 1,
        UnscaledGameTime = 2,
        Manual = 3
    }

    public partial class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        [Serializable]
        struct BindingEntry
        {
            [SerializeField] public Object key;
            [SerializeField] public Object value;
        }

        [Serializable]
        struct ReferenceEntry
        {
            [SerializeField] public string name;
            [SerializeField] public Object value;
        }

        [SerializeField] private PlayableAsset m_PlayableAsset;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private DirectorUpdateMode m_UpdateMode = DirectorUpdateMode.GameTime;
        [SerializeField] private DirectorWrapMode m_WrapMode = DirectorWrapMode.Hold;
        [SerializeField] private double m_InitialTime;
        [SerializeField] private List<BindingEntry> m_SceneBindings = new List<BindingEntry>();
        [SerializeField] private List<ReferenceEntry> m_ExposedReferences = new List<ReferenceEntry>();

        [NonSerialized] private double m_Time;
        [NonSerialized] private bool m_TimeSet;
        [NonSerialized] private PlayState m_State = PlayState.Paused;
        [NonSerialized] private PlayableGraph m_Graph;
        [NonSerialized] private PlayableNode m_Root;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        public PlayableAsset playableAsset
        {
            get { return m_PlayableAsset; }
            set
            {
                if ((object)value == (object)m_PlayableAsset)
                {
                    return;
                }
                DestroyGraph();
                m_PlayableAsset = value;
            }
        }

        public PlayState state
        {
            get { return m_State; }
        }

        public double time
        {
            get { return m_TimeSet ? m_Time : m_InitialTime; }
            set
            {
                m_Time = value;
                m_TimeSet = true;
            }
        }

        // The asset's length (a timeline: the end of its last clip); 0 without an asset.
        public double duration
        {
            get
            {
                if ((object)m_PlayableAsset == null || !m_PlayableAsset)
                {
                    return 0.0;
                }
                double d = m_PlayableAsset.duration;
                return double.IsInfinity(d) || double.IsNaN(d) ? 0.0 : d;
            }
        }

        public void Play()
        {
            if (m_PlayableAsset == null)
            {
                return;
            }
            BuildGraph();
            if (m_State == PlayState.Playing)
            {
                return;
            }
            m_State = PlayState.Playing;
            EvaluateAt(time, 0f);
            played?.Invoke(this);
        }

        public void Pause()
        {
            if (m_State != PlayState.Playing)
            {
                return;
            }
            m_State = PlayState.Paused;
            PauseAll(0f);
            paused?.Invoke(this);
        }

        // Ends playing: behaviours paused and destroyed, time back to the initial time.
        public void Stop()
        {
            bool hadGraph = m_Root != null;
            if (m_State == PlayState.Playing)
            {
                PauseAll(0f);
            }
            m_State = PlayState.Paused;
            DestroyGraph();
            m_TimeSet = false;
            if (hadGraph)
            {
                stopped?.Invoke(this);
            }
        }

        // Evaluates the asset at the current time (ProcessFrame) without starting it.
        public void Evaluate()
        {
            if (m_PlayableAsset == null)
            {
                return;
            }
            BuildGraph();
            EvaluateAt(time, 0f);
        }

        public void SetGenericBinding(Object key, Object value)
        {
            if ((object)key == null)
            {
                return;
            }
            for (int i = 0; i < m_SceneBindings.Count; i++)
            {
                if ((object)m_SceneBindings[i].key == (object)key)
                {
                    m_SceneBindings[i] = new BindingEntry { key = key, value = value };
                    return;
                }
            }
            m_SceneBindings.Add(new BindingEntry { key = key, value = value });
        }

        public Object GetGenericBinding(Object key)
        {
            foreach (BindingEntry entry in m_SceneBindings)
            {
                if ((object)entry.key == (object)key)
                {
                    return entry.value;
                }
            }
            return null;
        }

        public void SetReferenceValue(PropertyName id, Object value)
        {
            string name = id.ToString();
            for (int i = 0; i < m_ExposedReferences.Count; i++)
            {
                if (m_ExposedReferences[i].name == name)
                {
                    m_ExposedReferences[i] = new ReferenceEntry { name = name, value = value };
                    return;
                }
            }
            m_ExposedReferences.Add(new ReferenceEntry { name = name, value = value });
        }

        public Object GetReferenceValue(PropertyName id, out bool idValid)
        {
            string name = id.ToString();
            foreach (ReferenceEntry entry in m_ExposedReferences)
            {
                if (entry.name == name)
                {
                    idValid = true;
                    return entry.value;
                }
            }
            idValid = false;
            return null;
        }

        public void ClearReferenceValue(PropertyName id)
        {
            string name = id.ToString();
            m_ExposedReferences.RemoveAll(e => e.name == name);
        }

        // ---- the loop ----

        private void Start()
        {
            if (m_PlayOnAwake && m_State != PlayState.Playing)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            if (m_Root != null)
            {
                Stop();
            }
        }

        private void OnDestroy()
        {
            DestroyGraph();
        }

        private void Update()
        {
            if (m_State != PlayState.Playing || m_Root == null || m_UpdateMode == DirectorUpdateMode.Manual)
            {
                return;
            }
            // Every mode other than GameTime advances by Time.unscaledDeltaTime, including
            // DSPClock; in Unity, DSPClock follows the audio DSP clock instead.
            float dt = m_UpdateMode == DirectorUpdateMode.GameTime ? Time.deltaTime : Time.unscaledDeltaTime;
            double t = time + dt;
            double end = duration;
            if (end > 0.0 && t >= end)
            {
                switch (m_WrapMode)
                {
                    case DirectorWrapMode.Loop:
                        t %= end;
                        break;
                    case DirectorWrapMode.None:
                        time = end;
                        EvaluateAt(end, dt);
                        Stop();
                        return;
                    default:
                        t = end;
                        break;
                }
            }
            time = t;
            EvaluateAt(t, dt);
        }

        void BuildGraph()
        {
            if (m_Root != null)
            {
                return;
            }
            m_Graph = PlayableGraph.Create(this);
            Playable root = m_PlayableAsset.CreatePlayable(m_Graph, gameObject);
            m_Root = root.m_Node ?? PlayableNode.Create(m_Graph, null, 0);
            foreach (PlayableNode node in m_Graph.m_Data.Nodes.ToArray())
            {
                node.Call(b => b.OnGraphStart(new Playable(node)));
            }
        }

        void DestroyGraph()
        {
            if (m_Root == null)
            {
                return;
            }
            foreach (PlayableNode node in m_Graph.m_Data.Nodes.ToArray())
            {
                node.Call(b => b.OnGraphStop(new Playable(node)));
            }
            m_Graph.Destroy();
            m_Root = null;
        }

        /// <summary>
        /// The dt argument is not passed on, and each callback gets a newly made FrameData; in
        /// Unity, the FrameData given to behaviours carries the frame's delta time and the
        /// playable's effective weight.
        /// </summary>
        void EvaluateAt(double t, float dt)
        {
            if (m_Root == null)
            {
                return;
            }
            bool playing = m_State == PlayState.Playing;
            FrameData info = new FrameData();
            if (m_Root.Evaluator != null)
            {
                double end = duration;
                m_Root.Time = t;
                m_Root.Evaluator.Evaluate(t, playing, m_WrapMode == DirectorWrapMode.Hold && end > 0.0 && t >= end, info, this);
                return;
            }
            m_Root.Time = t;
            if (playing)
            {
                m_Root.Play(info);
            }
            m_Root.Process(info, null);
        }

        void PauseAll(float dt)
        {
            if (m_Root == null)
            {
                return;
            }
            FrameData info = new FrameData();
            if (m_Root.Evaluator != null)
            {
                m_Root.Evaluator.PauseAll(info);
            }
            m_Root.Pause(info);
        }
    }
}
