/*
 * Forwards the EventSystem's begin-drag, drag and end-drag callbacks for this object to three
 * serialized UnityEvents. Each PointerEventData is wrapped in an EventData, so listeners of all
 * three take one argument type.
 */
namespace NordaVan.TCoreUI.TUI.TComponents.UI
{
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    /// <summary>
    /// UI handle the user drags; passes the drag on as events
    /// </summary>
    public class UIHandle : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        #region Types

        /// <summary>
        /// Drag event data
        /// </summary>
        public class EventData
        {
            public PointerEventData PointerEventData { get; set; }
        }

        /// <summary>
        /// This is a concrete serializable subclass, so the generic UnityEvent can be stored and
        /// wired in the inspector.
        /// </summary>
        [Serializable]
        public class EventDataArgumentEvent : UnityEvent<EventData>
        {
        }

        #endregion

        #region Fields

        [SerializeField] private EventDataArgumentEvent _onDragStart = new EventDataArgumentEvent();
        [SerializeField] private EventDataArgumentEvent _onDrag = new EventDataArgumentEvent();
        [SerializeField] private EventDataArgumentEvent _onDragEnd = new EventDataArgumentEvent();

        #endregion

        #region Implementation of drag handlers

        public void OnBeginDrag(PointerEventData eventData)
        {
            Invoke(_onDragStart, eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            Invoke(_onDrag, eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Invoke(_onDragEnd, eventData);
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null event is skipped. Each call wraps the data in a fresh EventData, so changes a
        /// listener makes to it do not carry over to the next drag callback.
        /// </summary>
        private void Invoke(EventDataArgumentEvent unityEvent, PointerEventData pointerEventData)
        {
            if (unityEvent != null)
            {
                unityEvent.Invoke(new EventData() { PointerEventData = pointerEventData });
            }
        }

        #endregion
    }
}
