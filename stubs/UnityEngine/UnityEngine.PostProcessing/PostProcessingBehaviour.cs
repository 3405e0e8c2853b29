// Stand-in for UnityEngine.PostProcessing.PostProcessingBehaviour (Post Processing Stack v1 package): holds the camera's profile; no effect is drawn.
namespace UnityEngine.PostProcessing
{
    public partial class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}
