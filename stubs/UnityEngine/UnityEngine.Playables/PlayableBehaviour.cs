// Stand-in for UnityEngine.Playables.PlayableBehaviour (Unity engine, Playables): base of the project's timeline behaviours;
// the graph that would call it comes with the timeline part.
namespace UnityEngine.Playables
{
    public abstract partial class PlayableBehaviour
    {
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
        }
    }
}
