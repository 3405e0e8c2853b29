// Stand-in for UnityEngine.Playables.Playable (Unity engine, Playables): the handle of a node in a playable graph.
namespace UnityEngine.Playables
{
    public partial struct Playable
    {
    }
}
