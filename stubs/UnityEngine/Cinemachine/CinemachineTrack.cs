// Stand-in for Cinemachine.CinemachineTrack (Cinemachine package): the timeline track bound to a CinemachineBrain; plain, it plays no shots.
using UnityEngine.Timeline;

namespace Cinemachine
{
    [TrackBindingType(typeof(CinemachineBrain))]
    public partial class CinemachineTrack : TrackAsset
    {
    }
}
