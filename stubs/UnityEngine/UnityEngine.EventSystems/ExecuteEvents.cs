// Stand-in for UnityEngine.EventSystems.ExecuteEvents (Unity UI package): sends an event to the handlers on a GameObject
// (its active, enabled components implementing the handler interface) or to the first one up its hierarchy that has any.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static partial class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            T result = data as T;
            if (result == null)
            {
                throw new ArgumentException("Invalid type: " + (data == null ? "null" : data.GetType().ToString()) + " passed to event expecting " + typeof(T));
            }
            return result;
        }

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } = (h, d) => h.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IDropHandler> dropHandler { get; } = (h, d) => h.OnDrop(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IScrollHandler> scrollHandler { get; } = (h, d) => h.OnScroll(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler { get; } = (h, d) => h.OnUpdateSelected(d);
        public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);
        public static EventFunction<IMoveHandler> moveHandler { get; } = (h, d) => h.OnMove(ValidateEventData<AxisEventData>(d));
        public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);
        public static EventFunction<ICancelHandler> cancelHandler { get; } = (h, d) => h.OnCancel(d);

        // A component takes events when it is not a Behaviour, or is an enabled one on an active object.
        static bool TakesEvents(Component c)
        {
            if (!Object.IsAliveObject(c))
            {
                return false;
            }
            Behaviour b = c as Behaviour;
            return (object)b == null || b.isActiveAndEnabled;
        }

        static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            List<T> list = new List<T>();
            if ((object)go == null || !go || !go.activeInHierarchy)
            {
                return list;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is T handler && TakesEvents(c))
                {
                    list.Add(handler);
                }
            }
            return list;
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                Component c = handler as Component;
                // Each handler is checked again just before its call, so one that an earlier
                // handler in this same Execute disabled or destroyed is skipped here, while Unity
                // calls every handler it gathered at the start. The return value still counts the
                // gathered handlers, as in Unity.
                if ((object)c != null && !TakesEvents(c))
                {
                    continue;
                }
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = (object)root != null && root ? root.transform : null; (object)t != null; t = t.m_Parent)
            {
                GameObject go = t.m_GameObject;
                if (Execute(go, eventData, callbackFunction))
                {
                    return go;
                }
            }
            return null;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
        {
            return Handlers<T>(go).Count > 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = (object)root != null && root ? root.transform : null; (object)t != null; t = t.m_Parent)
            {
                if (CanHandleEvent<T>(t.m_GameObject))
                {
                    return t.m_GameObject;
                }
            }
            return null;
        }
    }
}
