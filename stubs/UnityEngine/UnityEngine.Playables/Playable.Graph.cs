// Stand-in for UnityEngine.Playables.Playable (Unity engine, Playables), graph part: a handle to a node of a playable graph with its
// local time, duration, behaviour and weighted inputs; PlayableNode is the node the handle points to.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public partial struct Playable : IEquatable<Playable>
    {
        internal PlayableNode m_Node;

        internal Playable(PlayableNode node)
        {
            m_Node = node;
        }

        public static Playable Null
        {
            get { return default(Playable); }
        }

        // A node without a behaviour (a track mixer, for instance) with inputCount empty inputs.
        public static Playable Create(PlayableGraph graph, int inputCount = 0)
        {
            return new Playable(PlayableNode.Create(graph, null, inputCount));
        }

        public bool IsValid()
        {
            return m_Node != null && !m_Node.Destroyed;
        }

        public double GetTime()
        {
            return IsValid() ? m_Node.Time : 0.0;
        }

        public double GetDuration()
        {
            return IsValid() ? m_Node.Duration : 0.0;
        }

        public int GetInputCount()
        {
            return IsValid() ? m_Node.Inputs.Count : 0;
        }

        public Playable GetInput(int inputPort)
        {
            return IsValid() && inputPort >= 0 && inputPort < m_Node.Inputs.Count ? new Playable(m_Node.Inputs[inputPort]) : Null;
        }

        public float GetInputWeight(int inputIndex)
        {
            return IsValid() && inputIndex >= 0 && inputIndex < m_Node.Weights.Count ? m_Node.Weights[inputIndex] : 0f;
        }

        public bool Equals(Playable other)
        {
            return m_Node == other.m_Node;
        }

        public override bool Equals(object obj)
        {
            return obj is Playable && Equals((Playable)obj);
        }

        public override int GetHashCode()
        {
            return m_Node == null ? 0 : m_Node.GetHashCode();
        }
    }

    // One node: its behaviour (if any) gets the callbacks; exceptions they throw are logged and the graph goes on.
    internal sealed partial class PlayableNode
    {
        internal PlayableGraph.GraphData Graph;
        internal PlayableBehaviour Behaviour;
        internal double Time;
        internal double Duration = double.PositiveInfinity;
        internal readonly List<PlayableNode> Inputs = new List<PlayableNode>();
        internal readonly List<float> Weights = new List<float>();
        internal bool Playing;
        internal bool Destroyed;

        internal static PlayableNode Create(PlayableGraph graph, PlayableBehaviour behaviour, int inputCount)
        {
            if (graph.m_Data == null)
            {
                throw new ArgumentException("The playable graph is not valid.");
            }
            PlayableNode node = new PlayableNode { Graph = graph.m_Data, Behaviour = behaviour };
            for (int i = 0; i < inputCount; i++)
            {
                node.Inputs.Add(null);
                node.Weights.Add(0f);
            }
            graph.m_Data.Nodes.Add(node);
            if (behaviour != null)
            {
                node.Call(b => b.OnPlayableCreate(new Playable(node)));
            }
            return node;
        }

        /// <summary>
        /// This only grows the input and weight lists, so a smaller count leaves them as they are;
        /// Unity's SetInputCount on a playable also removes inputs.
        /// </summary>
        internal void SetInputCount(int count)
        {
            while (Inputs.Count < count)
            {
                Inputs.Add(null);
                Weights.Add(0f);
            }
        }

        internal void Connect(int port, PlayableNode input, float weight)
        {
            SetInputCount(port + 1);
            Inputs[port] = input;
            Weights[port] = weight;
        }

        internal void Call(Action<PlayableBehaviour> callback)
        {
            if (Behaviour == null)
            {
                return;
            }
            try
            {
                callback(Behaviour);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal void Play(FrameData info)
        {
            if (!Playing)
            {
                Playing = true;
                Call(b => b.OnBehaviourPlay(new Playable(this), info));
            }
        }

        internal void Pause(FrameData info)
        {
            if (Playing)
            {
                Playing = false;
                Call(b => b.OnBehaviourPause(new Playable(this), info));
            }
        }

        internal void Process(FrameData info, object playerData)
        {
            Call(b => b.PrepareFrame(new Playable(this), info));
            Call(b => b.ProcessFrame(new Playable(this), info, playerData));
        }

        internal void Destroy()
        {
            if (Destroyed)
            {
                return;
            }
            Call(b => b.OnPlayableDestroy(new Playable(this)));
            Destroyed = true;
        }
    }
}
