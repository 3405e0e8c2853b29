// Stand-in for UnityEngine.Timeline.TrackAsset and PlayableTrack (Unity Timeline package): a track of clips on a timeline; the
// director binds it (SetGenericBinding(track, obj)) to the object its clips' behaviours get as playerData.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public abstract partial class TrackAsset : PlayableAsset
    {
        [SerializeField] private List<TimelineClip> m_Clips = new List<TimelineClip>();
        [SerializeField] private bool m_Muted;
        [SerializeField] internal TimelineAsset m_Parent;

        public bool muted
        {
            get { return m_Muted; }
            set { m_Muted = value; }
        }

        public TimelineAsset timelineAsset
        {
            get { return m_Parent; }
        }

        // The end of the last clip.
        public override double duration
        {
            get
            {
                double end = 0.0;
                foreach (TimelineClip clip in m_Clips)
                {
                    end = Math.Max(end, clip.end);
                }
                return end;
            }
        }

        public override IEnumerable<PlayableBinding> outputs
        {
            get
            {
                TrackBindingTypeAttribute binding = (TrackBindingTypeAttribute)Attribute.GetCustomAttribute(GetType(), typeof(TrackBindingTypeAttribute), true);
                yield return new PlayableBinding(name, this, binding != null ? binding.type : null);
            }
        }

        public IEnumerable<TimelineClip> GetClips()
        {
            foreach (TimelineClip clip in m_Clips)
            {
                clip.m_ParentTrack = this;
            }
            return m_Clips.ToArray();
        }

        // A clip of the track's [TrackClipType] asset type, after the last clip.
        public TimelineClip CreateDefaultClip()
        {
            foreach (TrackClipTypeAttribute attribute in (TrackClipTypeAttribute[])GetType().GetCustomAttributes(typeof(TrackClipTypeAttribute), true))
            {
                if (attribute.inspectedType != null && typeof(PlayableAsset).IsAssignableFrom(attribute.inspectedType) && !attribute.inspectedType.IsAbstract)
                {
                    return AddClip((PlayableAsset)ScriptableObject.CreateInstance(attribute.inspectedType));
                }
            }
            Debug.LogWarning("Cannot create a default clip for the track " + GetType().Name + ": it declares no [TrackClipType].");
            return null;
        }

        public TimelineClip CreateClip<T>() where T : PlayableAsset, new()
        {
            return AddClip(ScriptableObject.CreateInstance<T>());
        }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return Playable.Create(graph, inputCount);
        }

        // A track makes no playable of its own: the timeline builds its mixer and clips.
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return Playable.Null;
        }

        TimelineClip AddClip(PlayableAsset asset)
        {
            double assetDuration = asset.duration;
            TimelineClip clip = new TimelineClip
            {
                start = duration,
                duration = double.IsInfinity(assetDuration) || double.IsNaN(assetDuration) || assetDuration <= 0.0 ? TimelineClip.DefaultDuration : assetDuration,
                asset = asset,
                displayName = asset.GetType().Name
            };
            clip.m_ParentTrack = this;
            m_Clips.Add(clip);
            return clip;
        }
    }

    [TrackClipType(typeof(PlayableAsset))]
    public partial class PlayableTrack : TrackAsset
    {
    }
}
