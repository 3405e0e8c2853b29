// Stand-in for UnityEngine.Playables.ScriptPlayable<T> (Unity engine, Playables): a playable node driven by a PlayableBehaviour of
// type T (a new one, or a copy of a template's serialized fields).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.Playables
{
    public partial struct ScriptPlayable<T> : IEquatable<ScriptPlayable<T>> where T : PlayableBehaviour, new()
    {
        internal PlayableNode m_Node;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            return new ScriptPlayable<T> { m_Node = PlayableNode.Create(graph, new T(), inputCount) };
        }

        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            T behaviour = new T();
            if (template != null)
            {
                ObjectCloner.CopySerializedFields(template, behaviour, typeof(T), new Dictionary<Object, Object>(), 0);
            }
            return new ScriptPlayable<T> { m_Node = PlayableNode.Create(graph, behaviour, inputCount) };
        }

        public T GetBehaviour()
        {
            return m_Node != null ? m_Node.Behaviour as T : null;
        }

        public static implicit operator Playable(ScriptPlayable<T> playable)
        {
            return new Playable(playable.m_Node);
        }

        public static explicit operator ScriptPlayable<T>(Playable playable)
        {
            if (playable.m_Node != null && !(playable.m_Node.Behaviour is T))
            {
                throw new InvalidCastException("Can't cast the playable to ScriptPlayable<" + typeof(T).Name + ">: its behaviour is of another type.");
            }
            return new ScriptPlayable<T> { m_Node = playable.m_Node };
        }

        public bool Equals(ScriptPlayable<T> other)
        {
            return m_Node == other.m_Node;
        }

        public override bool Equals(object obj)
        {
            return obj is ScriptPlayable<T> && Equals((ScriptPlayable<T>)obj);
        }

        public override int GetHashCode()
        {
            return m_Node == null ? 0 : m_Node.GetHashCode();
        }
    }
}
