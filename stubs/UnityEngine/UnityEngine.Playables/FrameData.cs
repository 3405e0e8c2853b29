// Stand-in for UnityEngine.Playables.FrameData (Unity engine, Playables): per-frame data a playable graph passes to its behaviours.
namespace UnityEngine.Playables
{
    public partial struct FrameData
    {
    }
}
