// Stand-in for Cinemachine.CinemachineBrain (Cinemachine package): the camera's brain as a plain behaviour (enabled or not); it drives no camera.
using UnityEngine;

namespace Cinemachine
{
    public partial class CinemachineBrain : MonoBehaviour
    {
    }
}
