/*
 * Defines the immutable records that describe a single input registration, and the ordered
 * wrappers that pair a pointer handler with a priority and a receive mode. The records are what
 * the registration-changed UnityEvents carry to listeners. The OrderedEvent subclasses hold their
 * delegate as an untyped Delegate. Each one casts it back to its own handler type at call time, so
 * a shared list of OrderedEvent can invoke mixed pointer handlers through a single Invoke(sender,
 * arg) call.
 */
using System;
using System.Runtime.CompilerServices;
using NordaVan.TCore.TUtilities.TTypes;
using UnityEngine;

namespace NordaVan.TCore.TInput
{
    /// <summary>
    /// Holds the four pointer callbacks together with how and for which pointer they were
    /// registered. Any of the callbacks may be null, and every value is set once in the
    /// constructor.
    /// </summary>
    public class PointerRegistration
    {
        public PointerUpEvent PointerUpEvent { get; private set; }
        public PointerDownEvent PointerDownEvent { get; private set; }
        public PointerHoldEvent PointerHoldEvent { get; private set; }
        public PointerDragEvent PointerDragEvent { get; private set; }
        public RegistrationType RegistrationType { get; private set; }
        public PointerType PointerType { get; private set; }
        public string Comment { get; private set; }

        public PointerRegistration(PointerUpEvent up, PointerDownEvent down, PointerHoldEvent hold, PointerDragEvent drag, RegistrationType registrationType, PointerType pointerType, string comment = null)
        {
            PointerUpEvent = up;
            PointerDownEvent = down;
            PointerHoldEvent = hold;
            PointerDragEvent = drag;
            RegistrationType = registrationType;
            PointerType = pointerType;
            Comment = comment;
        }
    }

    public class KeyRegistration
    {
        public EKeyState State { get; private set; }
        public KeyCode Keycode { get; private set; }
        public KeyEvent Event { get; private set; }
        public RegistrationType RegistrationType { get; private set; }
        public string Comment { get; private set; }

        public KeyRegistration(EKeyState state, KeyCode keycode, KeyEvent keyEvent, RegistrationType registrationType, string comment = null)
        {
            State = state;
            Keycode = keycode;
            Event = keyEvent;
            RegistrationType = registrationType;
            Comment = comment;
        }
    }

    public class AxisRegistration
    {
        public string AxisName { get; private set; }
        public AxisEvent Event { get; private set; }
        public RegistrationType RegistrationType { get; private set; }
        public string Comment { get; private set; }

        public AxisRegistration(string axisName, AxisEvent axisEvent, RegistrationType registrationType, string comment = null)
        {
            AxisName = axisName;
            Event = axisEvent;
            RegistrationType = registrationType;
            Comment = comment;
        }
    }

    public class ButtonRegistration
    {
        public EKeyState State { get; private set; }
        public string Buttoncode { get; private set; }
        public ButtonEvent Event { get; private set; }
        public RegistrationType RegistrationType { get; private set; }
        public string Comment { get; private set; }

        public ButtonRegistration(EKeyState state, string buttoncode, ButtonEvent buttonEvent, RegistrationType registrationType, string comment = null)
        {
            State = state;
            Buttoncode = buttoncode;
            Event = buttonEvent;
            RegistrationType = registrationType;
            Comment = comment;
        }
    }

    public class AnyInputRegistration
    {
        /// <summary>
        /// Takes no arguments, so a listener only learns that input of InputType happened and gets
        /// no details about it.
        /// </summary>
        public DelegatesBasicTypes.DelegateNoArgument Event { get; private set; }
        public InputType InputType { get; private set; }
        public RegistrationType RegistrationType { get; private set; }
        public string Comment { get; private set; }

        public AnyInputRegistration(DelegatesBasicTypes.DelegateNoArgument inputEvent, InputType inputType, RegistrationType registrationType, string comment = null)
        {
            Event = inputEvent;
            InputType = inputType;
            RegistrationType = registrationType;
            Comment = comment;
        }
    }

    /// <summary>
    /// Pairs a handler delegate with its Order and ReceiveMode, which the dispatcher can sort and
    /// filter by. Subclasses fix the concrete delegate type.
    /// </summary>
    public abstract class OrderedEvent
    {
        public int Order { get; protected set; }
        public EEventReceive ReceiveMode { get; protected set; }
        protected Delegate Delegate { get; set; }

        /// <summary>
        /// With this constructor Order stays 0 and Delegate stays null, so Invoke on such an
        /// instance does nothing.
        /// </summary>
        public OrderedEvent()
        {
            Delegate = null;
            ReceiveMode = EEventReceive.Default;
        }

        public OrderedEvent(Delegate d, int order, EEventReceive receiveMode)
        {
            Delegate = d;
            Order = order;
            ReceiveMode = receiveMode;
        }

        /// <summary>
        /// Uses delegate equality, which matches on the same target object and method. A new
        /// method-group delegate built from the same instance method therefore matches, and that is
        /// how callers can unregister by passing the handler again.
        /// </summary>
        public bool IsTarget(Delegate target)
        {
            return Delegate == target;
        }

        /// <summary>
        /// sender is passed through unchanged. arg must be the argument type that matches the
        /// subclass.
        /// </summary>
        public abstract void Invoke(object sender, object arg);

        /// <summary>
        /// Reads Delegate.Target and Delegate.Method, so it needs a delegate to be set. A static
        /// handler has a null Target, which prints as empty.
        /// </summary>
        public override string ToString()
        {
            return "order: " + Order + " target: " + Delegate.Target + "::" + Delegate.Method + " receiveMode: " + ReceiveMode;
        }
    }

    public class OrderedPointerUpEvent : OrderedEvent
    {
        public OrderedPointerUpEvent(int order, EEventReceive receiveMode, PointerUpEvent target) : base(target, order, receiveMode)
        {
        }

        public override void Invoke(object sender, object arg)
        {
            // The 'as' cast yields null when no delegate is stored or when it is of another type,
            // and the null check then skips the call. The argument cast at the call is a hard
            // cast, so an arg of the wrong type throws InvalidCastException, while a null arg is
            // passed on as null.
            PointerUpEvent t = Delegate as PointerUpEvent;

            if (t != null)
                t(sender, (PointerUpEventArgs)arg);
        }
    }

    public class OrderedPointerDownEvent : OrderedEvent
    {
        public OrderedPointerDownEvent(int order, EEventReceive receiveMode, PointerDownEvent target) : base(target, order, receiveMode)
        {
        }

        public override void Invoke(object sender, object arg)
        {
            PointerDownEvent t = Delegate as PointerDownEvent;

            if (t != null)
                t(sender, (PointerDownEventArgs)arg);
        }
    }

    public class OrderedPointerDragEvent : OrderedEvent
    {
        public OrderedPointerDragEvent(int order, EEventReceive receiveMode, PointerDragEvent target) : base(target, order, receiveMode)
        {
        }

        public override void Invoke(object sender, object arg)
        {
            PointerDragEvent t = Delegate as PointerDragEvent;

            if (t != null)
                t(sender, (PointerDragEventArgs)arg);
        }
    }

    public class OrderedPointerHoldEvent : OrderedEvent
    {
        public OrderedPointerHoldEvent(int order, EEventReceive receiveMode, PointerHoldEvent target) : base(target, order, receiveMode)
        {
        }

        public override void Invoke(object sender, object arg)
        {
            PointerHoldEvent t = Delegate as PointerHoldEvent;

            if (t != null)
                t(sender, (PointerHoldEventArgs)arg);
        }
    }
}
