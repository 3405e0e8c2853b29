// Stand-in for UnityEngine.EventSystems.PointerInputModule (Unity UI package): per-pointer event data and the pointer
// routing shared by mouse and touch: press (down, selection), release (up, click when released over the pressed object,
// drop, end drag), hover (enter/exit) and drag past the event system's threshold.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.EventSystems
{
    public abstract partial class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;
        public const int kMouseRightId = -2;
        public const int kMouseMiddleId = -3;
        public const int kFakeTouchesId = -4;

        // Two presses on one object within this time (unscaled seconds) count as one multi-click.
        const float DoubleClickTime = 0.3f;

        protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        protected bool GetPointerData(int id, out PointerEventData data, bool create)
        {
            if (!m_PointerData.TryGetValue(id, out data) && create)
            {
                data = new PointerEventData(eventSystem) { pointerId = id };
                m_PointerData.Add(id, data);
                return true;
            }
            return false;
        }

        protected void RemovePointerData(PointerEventData data)
        {
            m_PointerData.Remove(data.pointerId);
        }

        protected PointerEventData GetLastPointerEventData(int id)
        {
            PointerEventData data;
            GetPointerData(id, out data, false);
            return data;
        }

        public override bool IsPointerOverGameObject(int pointerId)
        {
            PointerEventData last = GetLastPointerEventData(pointerId);
            return last != null && (object)last.pointerEnter != null && last.pointerEnter;
        }

        // The topmost hit under the pointer's position.
        protected RaycastResult RaycastPointer(PointerEventData data)
        {
            if ((object)eventSystem == null)
            {
                return new RaycastResult();
            }
            eventSystem.RaycastAll(data, m_RaycastResultCache);
            RaycastResult first = FindFirstRaycast(m_RaycastResultCache);
            m_RaycastResultCache.Clear();
            return first;
        }

        protected PointerEventData GetTouchPointerEventData(Touch input, out bool pressed, out bool released)
        {
            PointerEventData data;
            bool created = GetPointerData(input.fingerId, out data, true);
            data.Reset();
            pressed = created || input.phase == TouchPhase.Began;
            released = input.phase == TouchPhase.Canceled || input.phase == TouchPhase.Ended;
            if (created)
            {
                data.position = input.position;
            }
            data.delta = pressed ? Vector2.zero : input.position - data.position;
            data.position = input.position;
            data.button = PointerEventData.InputButton.Left;
            data.scrollDelta = Vector2.zero;
            data.pointerCurrentRaycast = input.phase == TouchPhase.Canceled ? new RaycastResult() : RaycastPointer(data);
            return data;
        }

        protected void DeselectIfSelectionChanged(GameObject currentOverGo, BaseEventData pointerEvent)
        {
            GameObject selectHandler = ExecuteEvents.GetEventHandler<ISelectHandler>(currentOverGo);
            if ((object)eventSystem != null && !ReferenceEquals(selectHandler, eventSystem.currentSelectedGameObject))
            {
                eventSystem.SetSelectedGameObject(null, pointerEvent);
            }
        }

        // The pointer went down over currentOverGo.
        protected void PressPointer(PointerEventData data, GameObject currentOverGo)
        {
            data.eligibleForClick = true;
            data.delta = Vector2.zero;
            data.dragging = false;
            data.useDragThreshold = true;
            data.pressPosition = data.position;
            data.pointerPressRaycast = data.pointerCurrentRaycast;
            DeselectIfSelectionChanged(currentOverGo, data);

            GameObject pressed = ExecuteEvents.ExecuteHierarchy(currentOverGo, data, ExecuteEvents.pointerDownHandler);
            if ((object)pressed == null)
            {
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);
            }
            float now = Time.unscaledTime;
            // A repeat press needs a non-null pressed object here, so presses over nothing always
            // reset clickCount to 1. Unity compares the new press with lastPress even when both
            // are null, and counts such presses as a multi-click.
            if ((object)pressed != null && ReferenceEquals(pressed, data.lastPress) && now - data.clickTime < DoubleClickTime)
            {
                data.clickCount++;
            }
            else
            {
                data.clickCount = 1;
            }
            data.clickTime = now;
            data.pointerPress = pressed;
            data.rawPointerPress = currentOverGo;
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(currentOverGo);
            if ((object)data.pointerDrag != null)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
            }
        }

        // The pointer came up over currentOverGo.
        protected void ReleasePointer(PointerEventData data, GameObject currentOverGo)
        {
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);
            if ((object)data.pointerPress != null && ReferenceEquals(data.pointerPress, clickHandler) && data.eligibleForClick)
            {
                data.pointerClick = clickHandler;
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            }
            else if ((object)data.pointerDrag != null && data.dragging)
            {
                ExecuteEvents.ExecuteHierarchy(currentOverGo, data, ExecuteEvents.dropHandler);
            }
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            if ((object)data.pointerDrag != null && data.dragging)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            }
            data.dragging = false;
            data.pointerDrag = null;
        }

        protected virtual void ProcessMove(PointerEventData pointerEvent)
        {
            // The target comes straight from the raycast here, while Unity uses null while the
            // cursor is locked, so a locked cursor hovers nothing there.
            GameObject target = pointerEvent.pointerCurrentRaycast.gameObject;
            HandlePointerExitAndEnter(pointerEvent, target);
        }

        static bool ShouldStartDrag(Vector2 pressPos, Vector2 currentPos, float threshold, bool useDragThreshold)
        {
            return !useDragThreshold || (pressPos - currentPos).sqrMagnitude >= threshold * threshold;
        }

        protected virtual void ProcessDrag(PointerEventData pointerEvent)
        {
            // Unlike Unity, a locked cursor does not stop dragging here.
            if (!pointerEvent.IsPointerMoving() || (object)pointerEvent.pointerDrag == null)
            {
                return;
            }
            float threshold = (object)eventSystem != null ? eventSystem.pixelDragThreshold : 10f;
            if (!pointerEvent.dragging && ShouldStartDrag(pointerEvent.pressPosition, pointerEvent.position, threshold, pointerEvent.useDragThreshold))
            {
                ExecuteEvents.Execute(pointerEvent.pointerDrag, pointerEvent, ExecuteEvents.beginDragHandler);
                pointerEvent.dragging = true;
            }
            if (pointerEvent.dragging)
            {
                if (!ReferenceEquals(pointerEvent.pointerPress, pointerEvent.pointerDrag))
                {
                    ExecuteEvents.Execute(pointerEvent.pointerPress, pointerEvent, ExecuteEvents.pointerUpHandler);
                    pointerEvent.eligibleForClick = false;
                    pointerEvent.pointerPress = null;
                    pointerEvent.rawPointerPress = null;
                }
                ExecuteEvents.Execute(pointerEvent.pointerDrag, pointerEvent, ExecuteEvents.dragHandler);
            }
        }

        protected void ClearSelection()
        {
            BaseEventData baseEventData = GetBaseEventData();
            foreach (PointerEventData data in m_PointerData.Values)
            {
                HandlePointerExitAndEnter(data, null);
            }
            m_PointerData.Clear();
            if ((object)eventSystem != null)
            {
                eventSystem.SetSelectedGameObject(null, baseEventData);
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("<b>Pointer Input Module of type: </b>" + GetType());
            foreach (PointerEventData data in m_PointerData.Values)
            {
                sb.AppendLine("<B>Pointer:</b> " + data.pointerId);
                sb.AppendLine(data.ToString());
            }
            return sb.ToString();
        }
    }
}
