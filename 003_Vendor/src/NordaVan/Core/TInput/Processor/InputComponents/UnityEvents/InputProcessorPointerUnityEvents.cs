/*
 * Inspector component whose items each forward the InputProcessor pointer down, drag, hold and up
 * events to UnityEvents set up in the inspector. Each item registers a handler only for the phases
 * whose UnityEvent has persistent listeners. All of an item's registered handlers share one order
 * value and one receive mode. Unregister removes all four handlers whether or not each was
 * registered, and the handlers simply re-raise the processor's argument object, so listeners see
 * the same instance the processor dispatched.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace NordaVan.TCore.TInput
{
    public class InputProcessorPointerUnityEvents : InputProcessorUnityEvents<InputProcessorPointerUnityEvents.InputProcessorPointerUnityEventsItem>
    {
        [Serializable]
        public class InputProcessorPointerUnityEventsItem : InputProcessorUnityEventsItem
        {
            /// <summary>
            /// Passed unchanged as the order to every pointer phase this item registers.
            /// </summary>
            [SerializeField]
            private int _iOrder;
            /// <summary>
            /// Passed with every registration, so all phases of one item use the same receive mode.
            /// </summary>
            [SerializeField]
            private EEventReceive _eventReceive;
            [SerializeField]
            private PointerDownEventArgsEvent _pointerDownEvent;
            [SerializeField]
            private PointerDragEventArgsEvent _pointerDragEvent;
            [SerializeField]
            private PointerHoldEventArgsEvent _pointerHoldEvent;
            [SerializeField]
            private PointerUpEventArgsEvent _pointerUpEvent;

#region InputProcessorPointerEventItem Impl.

            public override void Register()
            {
                // Clearing first means re-registering drops phases whose inspector listeners have
                // since been removed and does not duplicate the ones that remain.
                Unregister();

                if (InputProcessor.Instance == null)
                    return;

                // GetPersistentEventCount counts only inspector-assigned listeners. A phase with
                // none is skipped entirely, so the processor never calls this item for it.
                if (_pointerDownEvent != null && _pointerDownEvent.GetPersistentEventCount() > 0)
                    InputProcessor.Instance.RegisterPointerDown(HandlePointerDown, _iOrder, _eventReceive, _sComment);

                if (_pointerDragEvent != null && _pointerDragEvent.GetPersistentEventCount() > 0)
                    InputProcessor.Instance.RegisterPointerDrag(HandlePointerDrag, _iOrder, _eventReceive, _sComment);

                if (_pointerHoldEvent != null && _pointerHoldEvent.GetPersistentEventCount() > 0)
                    InputProcessor.Instance.RegisterPointerHold(HandlePointerHold, _iOrder, _eventReceive, _sComment);

                if (_pointerUpEvent != null&& _pointerUpEvent.GetPersistentEventCount() > 0)
                    InputProcessor.Instance.RegisterPointerUp(HandlePointerUp, _iOrder, _eventReceive, _sComment);
            }

            /// <summary>
            /// Removes all four phases unconditionally, including ones that Register skipped.
            /// </summary>
            public override void Unregister()
            {
                if (InputProcessor.Instance == null)
                    return;

                InputProcessor.Instance.UnregisterPointerDown(HandlePointerDown, ushort.MaxValue);
                InputProcessor.Instance.UnregisterPointerDrag(HandlePointerDrag, ushort.MaxValue);
                InputProcessor.Instance.UnregisterPointerHold(HandlePointerHold, ushort.MaxValue);
                InputProcessor.Instance.UnregisterPointerUp(HandlePointerUp, ushort.MaxValue);
            }

#endregion

            #region HandlePointers

            /// <summary>
            /// Re-raises the same argument instance, so a listener that calls Consume on it changes
            /// the object the processor dispatched.
            /// </summary>
            private void HandlePointerDown(object sender, PointerDownEventArgs e)
            {
                if (_pointerDownEvent != null)
                    _pointerDownEvent.Invoke(e);
            }

            private void HandlePointerDrag(object sender, PointerDragEventArgs e)
            {
                if (_pointerDragEvent != null)
                    _pointerDragEvent.Invoke(e);
            }

            private void HandlePointerHold(object sender, PointerHoldEventArgs e)
            {
                if (_pointerHoldEvent != null)
                    _pointerHoldEvent.Invoke(e);
            }

            private void HandlePointerUp(object sender, PointerUpEventArgs e)
            {
                if (_pointerUpEvent != null)
                    _pointerUpEvent.Invoke(e);
            }

#endregion
        }

        [Serializable]
        public class PointerDownEventArgsEvent : UnityEvent<PointerDownEventArgs> { }
        [Serializable]
        public class PointerDragEventArgsEvent : UnityEvent<PointerDragEventArgs> { }
        [Serializable]
        public class PointerHoldEventArgsEvent : UnityEvent<PointerHoldEventArgs> { }
        [Serializable]
        public class PointerUpEventArgsEvent : UnityEvent<PointerUpEventArgs> { }
    }
}
