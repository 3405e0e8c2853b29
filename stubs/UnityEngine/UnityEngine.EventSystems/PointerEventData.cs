// Stand-in for UnityEngine.EventSystems.PointerEventData (Unity UI package): a pointer's state for raycasts and UI events.
namespace UnityEngine.EventSystems
{
    public partial class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }
}
