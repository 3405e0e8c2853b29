// Stand-in for UnityEngine.Playables.PlayableAsset and PlayableBinding (Unity engine, Playables): an asset that makes the playable a
// director plays, and the outputs it declares (a timeline: one per track, the track being the binding key).
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public abstract partial class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);

        // Infinite unless the asset says otherwise (a timeline: the end of its last clip).
        public virtual double duration
        {
            get { return double.PositiveInfinity; }
        }

        public virtual IEnumerable<PlayableBinding> outputs
        {
            get { return PlayableBinding.None; }
        }
    }

    public partial struct PlayableBinding
    {
        public static readonly PlayableBinding[] None = new PlayableBinding[0];

        internal string m_StreamName;
        internal Object m_SourceObject;
        internal Type m_OutputTargetType;

        internal PlayableBinding(string streamName, Object sourceObject, Type outputTargetType)
        {
            m_StreamName = streamName;
            m_SourceObject = sourceObject;
            m_OutputTargetType = outputTargetType;
        }

        public string streamName
        {
            get { return m_StreamName; }
        }

        public Object sourceObject
        {
            get { return m_SourceObject; }
        }

        public Type outputTargetType
        {
            get { return m_OutputTargetType; }
        }
    }
}
