// Stand-in for UnityEngine.AudioListener (Unity engine): the component that hears the scene; plain (no audio).
namespace UnityEngine
{
    public partial class AudioListener : Behaviour
    {
    }
}
