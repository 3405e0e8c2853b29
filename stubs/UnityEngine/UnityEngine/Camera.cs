// Stand-in for UnityEngine.Camera (Unity engine): the camera component type; its members come with the camera part.
namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
    }
}
