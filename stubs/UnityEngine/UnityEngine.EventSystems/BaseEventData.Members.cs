// Stand-in for UnityEngine.EventSystems.AbstractEventData, BaseEventData and AxisEventData (Unity UI package): the "used"
// flag, the input module and selected object of the event system, and a navigation move.
namespace UnityEngine.EventSystems
{
    public abstract partial class AbstractEventData
    {
        protected bool m_Used;

        public virtual bool used
        {
            get { return m_Used; }
        }

        public virtual void Use()
        {
            m_Used = true;
        }

        public virtual void Reset()
        {
            m_Used = false;
        }
    }

    public partial class BaseEventData : AbstractEventData
    {
        public BaseInputModule currentInputModule
        {
            // With no event system this stub gives null (and its selectedObject setter does
            // nothing), where Unity's members dereference the event system and throw.
            get { return (object)m_EventSystem != null ? m_EventSystem.currentInputModule : null; }
        }

        public GameObject selectedObject
        {
            get { return (object)m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
            set
            {
                if ((object)m_EventSystem != null)
                {
                    m_EventSystem.SetSelectedGameObject(value, this);
                }
            }
        }
    }

    public partial class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
            moveVector = Vector2.zero;
            moveDir = MoveDirection.None;
        }

        public Vector2 moveVector { get; set; }

        public MoveDirection moveDir { get; set; }
    }
}
