// Stand-in for UnityEngine.Timeline.TimelineAsset (Unity Timeline package): tracks of clips played by a PlayableDirector. Its playable
// is a root node whose evaluator (TimelineEvaluator) keeps each clip's playable playing while the time is inside the clip.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public partial class TimelineAsset : PlayableAsset
    {
        [SerializeField] private List<TrackAsset> m_Tracks = new List<TrackAsset>();

        // The end of the last clip of any track.
        public override double duration
        {
            get
            {
                // There is no durationMode here, so the length always comes from the clips, while
                // Unity's timeline can also use a fixed length.
                double end = 0.0;
                foreach (TrackAsset track in m_Tracks)
                {
                    if (track != null)
                    {
                        end = Math.Max(end, track.duration);
                    }
                }
                return end;
            }
        }

        public override IEnumerable<PlayableBinding> outputs
        {
            get
            {
                foreach (TrackAsset track in GetOutputTracks())
                {
                    foreach (PlayableBinding binding in track.outputs)
                    {
                        yield return binding;
                    }
                }
            }
        }

        public int outputTrackCount
        {
            get { return new List<TrackAsset>(GetOutputTracks()).Count; }
        }

        public TrackAsset GetOutputTrack(int index)
        {
            List<TrackAsset> tracks = new List<TrackAsset>(GetOutputTracks());
            return index >= 0 && index < tracks.Count ? tracks[index] : null;
        }

        public IEnumerable<TrackAsset> GetOutputTracks()
        {
            foreach (TrackAsset track in m_Tracks.ToArray())
            {
                if (track != null)
                {
                    yield return track;
                }
            }
        }

        public IEnumerable<TrackAsset> GetRootTracks()
        {
            return GetOutputTracks();
        }

        // Track groups are not stood in: every track is a root track, the parent is not used.
        public T CreateTrack<T>(TrackAsset parent, string trackName) where T : TrackAsset, new()
        {
            T track = ScriptableObject.CreateInstance<T>();
            track.name = trackName ?? typeof(T).Name;
            track.m_Parent = this;
            m_Tracks.Add(track);
            return track;
        }

        public T CreateTrack<T>(string trackName) where T : TrackAsset, new()
        {
            return CreateTrack<T>(null, trackName);
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            PlayableNode root = PlayableNode.Create(graph, null, 0);
            TimelineEvaluator evaluator = new TimelineEvaluator();
            foreach (TrackAsset track in GetOutputTracks())
            {
                evaluator.AddTrack(graph, owner, track, root);
            }
            root.Evaluator = evaluator;
            return new Playable(root);
        }
    }

    // Per track: the mixer, the clips' playables (its inputs) and which of them are playing.
    internal sealed class TimelineEvaluator : IPlayableEvaluator
    {
        sealed class TrackState
        {
            internal TrackAsset Track;
            internal PlayableNode Mixer;
            internal readonly List<KeyValuePair<TimelineClip, PlayableNode>> Clips = new List<KeyValuePair<TimelineClip, PlayableNode>>();
        }

        readonly List<TrackState> m_Tracks = new List<TrackState>();

        internal void AddTrack(PlayableGraph graph, GameObject owner, TrackAsset track, PlayableNode root)
        {
            List<TimelineClip> clips = new List<TimelineClip>(track.GetClips());
            TrackState state = new TrackState { Track = track };
            Playable mixer = track.CreateTrackMixer(graph, owner, clips.Count);
            state.Mixer = mixer.m_Node ?? PlayableNode.Create(graph, null, clips.Count);
            for (int i = 0; i < clips.Count; i++)
            {
                PlayableAsset asset = clips[i].asset as PlayableAsset;
                if (asset == null)
                {
                    continue;
                }
                PlayableNode node = asset.CreatePlayable(graph, owner).m_Node;
                if (node == null)
                {
                    continue;
                }
                node.Duration = clips[i].duration * clips[i].timeScale;
                state.Mixer.Connect(i, node, 0f);
                state.Clips.Add(new KeyValuePair<TimelineClip, PlayableNode>(clips[i], node));
            }
            root.Connect(root.Inputs.Count, state.Mixer, 1f);
            m_Tracks.Add(state);
        }

        public void Evaluate(double time, bool playing, bool holdAtEnd, FrameData info, PlayableDirector director)
        {
            foreach (TrackState state in m_Tracks)
            {
                bool muted = state.Track == null || state.Track.muted;
                object binding = state.Track != null ? director.GetGenericBinding(state.Track) : null;
                List<PlayableNode> active = new List<PlayableNode>();
                foreach (KeyValuePair<TimelineClip, PlayableNode> pair in state.Clips)
                {
                    TimelineClip clip = pair.Key;
                    PlayableNode node = pair.Value;
                    // Only time inside a clip plays it. Unity's clip extrapolation before and
                    // after a clip (hold, loop, ping-pong, continue) is not stood in.
                    bool inside = !muted && time >= clip.start && (time < clip.end || (holdAtEnd && time <= clip.end));
                    node.Time = clip.ToLocalTime(time);
                    int port = state.Mixer.Inputs.IndexOf(node);
                    if (port >= 0)
                    {
                        // Weights are only 0 or 1, so clips are never eased or blended here,
                        // unlike Unity, which weights overlapping and eased clips between 0 and 1.
                        state.Mixer.Weights[port] = inside ? 1f : 0f;
                    }
                    if (inside)
                    {
                        active.Add(node);
                    }
                    else
                    {
                        node.Pause(info);
                    }
                }
                state.Mixer.Time = time;
                if (playing && !muted)
                {
                    state.Mixer.Play(info);
                    foreach (PlayableNode node in active)
                    {
                        node.Play(info);
                    }
                }
                foreach (PlayableNode node in active)
                {
                    node.Process(info, binding);
                }
                if (!muted)
                {
                    state.Mixer.Process(info, binding);
                }
            }
        }

        public void PauseAll(FrameData info)
        {
            foreach (TrackState state in m_Tracks)
            {
                foreach (KeyValuePair<TimelineClip, PlayableNode> pair in state.Clips)
                {
                    pair.Value.Pause(info);
                }
                state.Mixer.Pause(info);
            }
        }
    }
}
