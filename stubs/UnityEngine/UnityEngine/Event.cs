// Stand-in for UnityEngine.Event and EventType (Unity engine, immediate-mode GUI): the current GUI event, made from the
// stand-in's input device (a mouse button going down or up this frame, else Repaint), in GUI coordinates (y down).
namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8
    }

    public sealed partial class Event
    {
        public EventType type { get; set; }
        public int button { get; set; }
        public Vector2 mousePosition { get; set; }

        public static Event current
        {
            get
            {
                Event e = new Event { type = EventType.Repaint };
                for (int i = 0; i < 3; i++)
                {
                    if (Input.GetMouseButtonDown(i))
                    {
                        e.type = EventType.MouseDown;
                        e.button = i;
                        break;
                    }
                    if (Input.GetMouseButtonUp(i))
                    {
                        e.type = EventType.MouseUp;
                        e.button = i;
                        break;
                    }
                }
                Vector3 position = Input.mousePosition;
                e.mousePosition = new Vector2(position.x, Screen.height - position.y);
                return e;
            }
        }
    }
}
