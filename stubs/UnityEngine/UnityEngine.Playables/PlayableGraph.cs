// Stand-in for UnityEngine.Playables.PlayableGraph (Unity engine, Playables): the graph a director builds from its asset; it knows the
// resolver of exposed references (the director) and its nodes.
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public partial struct PlayableGraph
    {
        internal GraphData m_Data;

        internal sealed class GraphData
        {
            internal IExposedPropertyTable Resolver;
            internal readonly List<PlayableNode> Nodes = new List<PlayableNode>();
            internal bool Destroyed;
        }

        internal static PlayableGraph Create(IExposedPropertyTable resolver)
        {
            return new PlayableGraph { m_Data = new GraphData { Resolver = resolver } };
        }

        public bool IsValid()
        {
            return m_Data != null && !m_Data.Destroyed;
        }

        public IExposedPropertyTable GetResolver()
        {
            return m_Data != null ? m_Data.Resolver : null;
        }

        // OnPlayableDestroy for every node.
        public void Destroy()
        {
            if (!IsValid())
            {
                return;
            }
            foreach (PlayableNode node in m_Data.Nodes.ToArray())
            {
                node.Destroy();
            }
            m_Data.Nodes.Clear();
            m_Data.Destroyed = true;
        }
    }
}

namespace UnityEngine.Playables
{
    // What a root playable evaluates besides its own behaviour (a timeline: its tracks' clips); the director drives it.
    internal interface IPlayableEvaluator
    {
        void Evaluate(double time, bool playing, bool holdAtEnd, FrameData info, PlayableDirector director);
        void PauseAll(FrameData info);
    }

    internal sealed partial class PlayableNode
    {
        internal IPlayableEvaluator Evaluator;
    }
}
