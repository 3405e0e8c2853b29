// Stand-in for UnityEngine.Timeline.ClipCaps, ITimelineClipAsset, TrackClipTypeAttribute and TrackBindingTypeAttribute (Unity
// Timeline package): what a clip asset can do, which clip assets a track holds (its default clip) and what it binds to.
using System;

namespace UnityEngine.Timeline
{
    [Flags]
    public enum ClipCaps
    {
        None = 0,
        Looping = 1,
        Extrapolation = 2,
        ClipIn = 4,
        SpeedMultiplier = 8,
        Blending = 16,
        All = ~None
    }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public partial class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;
        public readonly bool allowAutoCreate;

        public TrackClipTypeAttribute(Type clipClass) : this(clipClass, true)
        {
        }

        public TrackClipTypeAttribute(Type clipClass, bool allowAutoCreate)
        {
            inspectedType = clipClass;
            this.allowAutoCreate = allowAutoCreate;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public partial class TrackBindingTypeAttribute : Attribute
    {
        public readonly Type type;

        public TrackBindingTypeAttribute(Type type)
        {
            this.type = type;
        }
    }
}
