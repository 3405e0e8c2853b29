// Stand-in for UnityEngine.EventSystems.BaseEventData (Unity UI package): event data tied to the event system that made it.
namespace UnityEngine.EventSystems
{
    public partial class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }
    }
}
