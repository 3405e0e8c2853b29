// Stand-in for UnityEngine.Event.delta (Unity engine, immediate-mode GUI): the relative movement of the event (scroll or drag);
// the stand-in's events are mouse down/up and Repaint, so it stays zero unless set.
namespace UnityEngine
{
    public sealed partial class Event
    {
        public Vector2 delta { get; set; }
    }
}
