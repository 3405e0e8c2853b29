// Stand-in for UnityEngine.EventSystems.PointerEventData (Unity UI package), its other members: the pointer's press, drag,
// hover and click state as the input module tracks it.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.EventSystems
{
    public partial class PointerEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public enum FramePressState
        {
            Pressed = 0,
            Released = 1,
            PressedAndReleased = 2,
            NotChanged = 3
        }

        GameObject m_PointerPress;

        public List<GameObject> hovered = new List<GameObject>();

        public GameObject pointerEnter { get; set; }

        public GameObject lastPress { get; private set; }

        public GameObject rawPointerPress { get; set; }

        public GameObject pointerDrag { get; set; }

        public GameObject pointerClick { get; set; }

        public RaycastResult pointerCurrentRaycast { get; set; }

        public RaycastResult pointerPressRaycast { get; set; }

        public bool eligibleForClick { get; set; }

        public int pointerId { get; set; } = -1;

        public Vector2 delta { get; set; }

        public Vector2 pressPosition { get; set; }

        public float clickTime { get; set; }

        public int clickCount { get; set; }

        public Vector2 scrollDelta { get; set; }

        public bool useDragThreshold { get; set; } = true;

        public bool dragging { get; set; }

        public InputButton button { get; set; }

        public float pressure { get; set; } = 1f;

        public GameObject pointerPress
        {
            get { return m_PointerPress; }
            set
            {
                // The setter compares references, so replacing a destroyed object with null still
                // moves it into lastPress. Unity compares with the Object equality operator, which
                // treats the destroyed object as equal to null and leaves lastPress alone.
                if (ReferenceEquals(m_PointerPress, value))
                {
                    return;
                }
                lastPress = m_PointerPress;
                m_PointerPress = value;
            }
        }

        public Camera enterEventCamera
        {
            get { return (object)pointerCurrentRaycast.module != null ? pointerCurrentRaycast.module.eventCamera : null; }
        }

        public Camera pressEventCamera
        {
            get { return (object)pointerPressRaycast.module != null ? pointerPressRaycast.module.eventCamera : null; }
        }

        public bool IsPointerMoving()
        {
            return delta.sqrMagnitude > 0f;
        }

        public bool IsScrolling()
        {
            return scrollDelta.sqrMagnitude > 0f;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<b>Position</b>: " + position);
            sb.AppendLine("<b>delta</b>: " + delta);
            sb.AppendLine("<b>eligibleForClick</b>: " + eligibleForClick);
            sb.AppendLine("<b>pointerEnter</b>: " + pointerEnter);
            sb.AppendLine("<b>pointerPress</b>: " + pointerPress);
            sb.AppendLine("<b>lastPointerPress</b>: " + lastPress);
            sb.AppendLine("<b>pointerDrag</b>: " + pointerDrag);
            sb.AppendLine("<b>Use Drag Threshold</b>: " + useDragThreshold);
            sb.AppendLine("<b>Current Raycast:</b>");
            sb.AppendLine(pointerCurrentRaycast.ToString());
            sb.AppendLine("<b>Press Raycast:</b>");
            sb.AppendLine(pointerPressRaycast.ToString());
            return sb.ToString();
        }
    }
}
