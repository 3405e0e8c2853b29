// Stand-in for UnityEngine.Timeline.TimelineClip (Unity Timeline package): a clip on a track: where it starts, how long it lasts, where
// in its asset it starts (clipIn), its speed, and the PlayableAsset whose playable it plays.
using System;

namespace UnityEngine.Timeline
{
    [Serializable]
    public partial class TimelineClip
    {
        // The length of a new clip whose asset has no finite duration.
        internal const double DefaultDuration = 5.0;

        [SerializeField] private double m_Start;
        [SerializeField] private double m_Duration = DefaultDuration;
        [SerializeField] private double m_ClipIn;
        [SerializeField] private double m_TimeScale = 1.0;
        [SerializeField] private Object m_Asset;
        [SerializeField] private string m_DisplayName = "";

        [NonSerialized] internal TrackAsset m_ParentTrack;

        public double start
        {
            get { return m_Start; }
            set { m_Start = Math.Max(0.0, value); }
        }

        public double duration
        {
            get { return m_Duration; }
            set { m_Duration = Math.Max(0.0, value); }
        }

        public double end
        {
            get { return m_Start + m_Duration; }
        }

        public double clipIn
        {
            get { return m_ClipIn; }
            set { m_ClipIn = Math.Max(0.0, value); }
        }

        public double timeScale
        {
            get { return m_TimeScale; }
            set { m_TimeScale = value > 0.0 ? value : 1.0; }
        }

        public Object asset
        {
            get { return m_Asset; }
            set { m_Asset = value; }
        }

        public string displayName
        {
            get { return m_DisplayName; }
            set { m_DisplayName = value ?? ""; }
        }

        public TrackAsset parentTrack
        {
            get { return m_ParentTrack; }
        }

        // The clip's own time at the timeline's time t.
        internal double ToLocalTime(double t)
        {
            return (t - m_Start) * m_TimeScale + m_ClipIn;
        }
    }
}
