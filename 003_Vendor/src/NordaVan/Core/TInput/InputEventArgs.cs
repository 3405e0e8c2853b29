/*
 * Defines the argument objects that input events carry, plus serializable UnityEvent wrappers for
 * registration records so they can be wired in the inspector. The pointer argument types derive
 * from ConsumableEventArgs, so a handler can mark a pointer event as taken and choose whether it
 * keeps going to later receivers. The key, axis and button argument types derive from plain
 * EventArgs and carry no consume state. Each argument object is filled once in its constructor and
 * exposes read-only properties afterwards.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace NordaVan.TCore.TInput
{
    /// <summary>
    /// Unity's inspector cannot serialize a generic UnityEvent&lt;T&gt; field directly, so each
    /// registration type gets a concrete, non-generic subclass marked Serializable.
    /// </summary>
    [Serializable]
    public class PointerRegistrationArgumentEvent : UnityEngine.Events.UnityEvent<PointerRegistration>
    {

    }
    [Serializable]
    public class KeyRegistrationArgumentEvent : UnityEngine.Events.UnityEvent<KeyRegistration>
    {

    }
    [Serializable]
    public class AxisRegistrationArgumentEvent : UnityEngine.Events.UnityEvent<AxisRegistration>
    {

    }
    [Serializable]
    public class ButtonRegistrationArgumentEvent : UnityEngine.Events.UnityEvent<ButtonRegistration>
    {

    }
    [Serializable]
    public class AnyInputRegistrationArgumentEvent : UnityEngine.Events.UnityEvent<AnyInputRegistration>
    {

    }

    public class ConsumableEventArgs : EventArgs
    {
        /// <summary>
        /// Holds whichever object called Consume last, or null if nobody did.
        /// </summary>
        public object Consumer { get; protected set; }
        public EEventPasshrough PasshroughMode { get; private set; }

        /// <summary>
        /// A fresh event starts unconsumed and passing through.
        /// </summary>
        public ConsumableEventArgs()
        {
            Consumer = null;
            PasshroughMode = EEventPasshrough.Pass;
        }

        /// <summary>
        /// Consumer is always overwritten, but the passthrough mode can only change while it is not
        /// Block. Example: Consume(a, Pass) leaves Pass and sets Consumer to a; Consume(b) switches
        /// to Block with Consumer b; Consume(c, Pass) then sets Consumer to c but the mode stays
        /// Block.
        /// </summary>
        public void Consume(object consumer, EEventPasshrough passthroughMode = EEventPasshrough.Block)
        {
            Consumer = consumer;

            // Block is sticky, so a later consumer can never reopen an event that an earlier one
            // closed.
            if (PasshroughMode != EEventPasshrough.Block)
            {
                PasshroughMode = passthroughMode;
            }
        }
    }

    public class PointerDragEventArgs : ConsumableEventArgs
    {
        public EPointerID IDActive { get; private set; }
        public EPointerID IDs { get; private set; }
        public Vector2 Delta { get; private set; }
        public Vector2 DeltaAxis { get; private set; }
        public Vector2 PositionDragStart { get; private set; }
        public EPointerSource Source { get; private set; }

        public PointerDragEventArgs(EPointerID idActive, EPointerID idsDown, Vector2 delta, Vector2 deltaAxis, Vector2 startPosition, EPointerSource source)
        {
            IDActive = idActive;
            IDs = idsDown;
            Delta = delta;
            DeltaAxis = deltaAxis;
            PositionDragStart = startPosition;
            Source = source;

            Consumer = null;
        }
    }

    public class PointerUpEventArgs : ConsumableEventArgs
    {
        public EPointerID IDActive { get; private set; }
        public EPointerID IDs { get; private set; }
        public bool IsClick { get; private set; }
        public EPointerSource Source { get; private set; }
        public Vector2 PositionPointer { get; private set; }

        public PointerUpEventArgs(EPointerID idActive, EPointerID idsDown, bool isClick, EPointerSource source, Vector2 position)
        {
            IDActive = idActive;
            IDs = idsDown;
            IsClick = isClick;
            Source = source;
            PositionPointer = position;

            Consumer = null;
        }
    }

    /// <summary>
    /// Unlike its sibling types, this constructor does not reset Consumer and relies on the base
    /// constructor, which already sets it to null.
    /// </summary>
    public class PointerDownEventArgs : ConsumableEventArgs
    {
        public EPointerID IDActive { get; private set; }
        public EPointerID IDs { get; private set; }
        public EPointerSource Source { get; private set; }
        public Vector2 PositionPointer { get; private set; }

        public PointerDownEventArgs(EPointerID idActive, EPointerID idsDown, EPointerSource source, Vector2 position)
        {
            IDActive = idActive;
            IDs = idsDown;
            Source = source;
            PositionPointer = position;
        }
    }

    public class PointerHoldEventArgs : ConsumableEventArgs
    {
        public EPointerID IDActive { get; private set; }
        public EPointerSource Source { get; private set; }
        public float TimeHold { get; private set; }
        public Vector2 PositionPointer { get; private set; }

        public PointerHoldEventArgs(EPointerID idActive, EPointerSource source, Vector2 position, float timeHold)
        {
            IDActive = idActive;
            Source = source;
            TimeHold = timeHold;
            PositionPointer = position;

            Consumer = null;
        }
    }

    /// <summary>
    /// Key, axis and button arguments are not ConsumableEventArgs, so they have no Consume method
    /// and no passthrough mode. ConsumedBy has only a private setter and is set to null here.
    /// </summary>
    public class KeyEventArgs : EventArgs
    {
        public KeyCode KeyCode { get; private set; }
        public EKeyModifier KeyModifier { get; private set; }
        public EKeyState KeyState { get; private set; }
        public object ConsumedBy { get; private set; }

        public KeyEventArgs(KeyCode code, EKeyModifier modifier, EKeyState state)
        {
            KeyCode = code;
            KeyModifier = modifier;
            KeyState = state;

            ConsumedBy = null;
        }
    }

    public class AxisEventArgs : EventArgs
    {
        public string SAxisName { get; private set; }
        public float FValue { get; private set; }
        public object ConsumedBy { get; private set; }

        public AxisEventArgs(string axisName, float value)
        {
            SAxisName = axisName;
            FValue = value;

            ConsumedBy = null;
        }
    }

    public class ButtonEventArgs : EventArgs
    {
        public string ButtonCode { get; private set; }
        public EKeyState KeyState { get; private set; }
        public object ConsumedBy { get; private set; }

        public ButtonEventArgs(string code, EKeyState state)
        {
            ButtonCode = code;
            KeyState = state;

            ConsumedBy = null;
        }
    }
}
