// Stand-in for UnityEngine.Playables.PlayableBehaviour (Unity engine, Playables), callbacks: what the playing graph (PlayableDirector)
// calls on a behaviour as its playable is created, starts and stops playing, is evaluated each frame and is destroyed.
namespace UnityEngine.Playables
{
    public abstract partial class PlayableBehaviour
    {
        public virtual void OnGraphStart(Playable playable)
        {
        }

        public virtual void OnGraphStop(Playable playable)
        {
        }

        public virtual void OnPlayableCreate(Playable playable)
        {
        }

        public virtual void OnPlayableDestroy(Playable playable)
        {
        }

        public virtual void OnBehaviourPlay(Playable playable, FrameData info)
        {
        }

        public virtual void OnBehaviourPause(Playable playable, FrameData info)
        {
        }

        public virtual void PrepareFrame(Playable playable, FrameData info)
        {
        }
    }
}
