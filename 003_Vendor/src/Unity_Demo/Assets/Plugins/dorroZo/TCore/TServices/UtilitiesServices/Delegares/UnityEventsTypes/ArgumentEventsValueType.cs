/*
 * Provides MonoBehaviour components that route a single bool, int, float or string into
 * UnityEvents set up in the inspector. The OnValue components compare the incoming value with a
 * list of ValueEvent entries, fire each entry's match or mismatch event, and fall back to a
 * no-match event. ArgumentEventOnValueX supplies the two loop modes that decide which of those
 * events run and in what order. The Wrapper components convert a value into other types and raise
 * it again, and the Flip and Offset components transform it before passing it on.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;

namespace NordaVan.TCore.TUtilities.TTypes.TUnityEvents
{
    /// <summary>
    /// Base for the OnValue components. HandleX walks the item list once with _firstLoop and again
    /// with _secondLoop, and skips a pass whose mode is zero.
    /// </summary>
    public class ArgumentEventOnValueX : MonoBehaviour
    {
        /// <summary>
        /// These are bit flags, so one pass can fire both kinds of event. ForcedMismatch makes
        /// ValueEvent.Check raise the mismatch event whatever the comparison gives.
        /// </summary>
        [Flags]
        public enum IterationMode
        {
            Match = 1 << 0,
            Mismatch = 1 << 1,
            ForcedMismatch = 1 << 2,
        }

        /// <summary>
        /// By default the first pass fires matches and mismatches, and the second pass is zero and
        /// skipped. Setting _firstLoop to Mismatch and _secondLoop to Match instead fires every
        /// mismatch event before any match event.
        /// </summary>
        [SerializeField][EnumFlags] protected IterationMode _secondLoop;
        [SerializeField][EnumFlags] protected IterationMode _firstLoop = IterationMode.Match | IterationMode.Mismatch;
    }

    /// <summary>
    /// One inspector entry: the value to compare against plus the events for a match and a
    /// mismatch. The OnValue components derive a serializable subclass of it for their type.
    /// </summary>
    public class ValueEvent<T>
    {
        [SerializeField] T _value;
        public T Value { get { return _value; } }
        [SerializeField][ReorderableEvent] UnityEvent _onValue = null;
        public UnityEvent ValueMatch { get { return _onValue; } }
        [SerializeField][ReorderableEvent] UnityEvent _onValueMismatch = null;
        public UnityEvent ValueMismatch { get { return _onValueMismatch; } }

        public void OnValueMatch()
        {
            if (_onValue != null)
                _onValue.Invoke();

        }
        public void OnValueMismatch()
        {
            if (_onValueMismatch != null)
                _onValueMismatch.Invoke();
        }

        /// <summary>
        /// Returns the comparison result whatever the mode is, so callers learn of a match even
        /// when no event fires. Example: with mode Match | ForcedMismatch and an equal value, both
        /// OnValueMatch and OnValueMismatch run and true is returned.
        /// </summary>
        public bool Check(T value, ArgumentEventOnValueX.IterationMode mode)
        {
            bool bMatch = IsMatch(value);
            if (bMatch && (mode & ArgumentEventOnValueX.IterationMode.Match) != 0)
                OnValueMatch();
            if ((mode & ArgumentEventOnValueX.IterationMode.ForcedMismatch) != 0 || (!bMatch && (mode & ArgumentEventOnValueX.IterationMode.Mismatch) != 0))
                OnValueMismatch();
            return bMatch;
        }

        public bool IsMatch(T value)
        {
            // Two nulls count as equal; otherwise the stored value's Equals decides, so floats
            // must be exactly equal. For value types such as int and float the null checks are
            // always false, and only Equals is used.
            return ((_value == null && value == null) || (_value != null && _value.Equals(value)));
        }
    }

    /// <summary>
    /// Splits a bool into two parameterless events and invokes exactly one of them per call.
    /// </summary>
    public class BoolArgumentEventOnValue : MonoBehaviour
    {
        [SerializeField] UnityEvent _onTrue = null;
        [SerializeField] UnityEvent _onFalse = null;

        public void HandleOnSet(bool arg)
        {
            if (arg && _onTrue != null)
                _onTrue.Invoke();
            if (!arg && _onFalse != null)
                _onFalse.Invoke();
        }
    }

    /// <summary>
    /// This script listed bool as argumented event into int, float and string.
    /// </summary>
    public class BoolArgumentEventWrapper : MonoBehaviour
    {
        [SerializeField] IntArgumentEvent _onSetInt = new IntArgumentEvent();
        [SerializeField] FloatArgumentEvent _onSetFloat = new FloatArgumentEvent();
        [SerializeField] StringArgumentEvent _onSetString = new StringArgumentEvent();

        /// <summary>
        /// Raises the bool again as 1 or 0 for the int and float events, and as True or False for
        /// the string event.
        /// </summary>
        public void HandleOnSet(bool arg)
        {
            if (_onSetInt != null)
                _onSetInt.Invoke(arg ? 1 : 0);
            if (_onSetFloat != null)
                _onSetFloat.Invoke(arg ? 1 : 0);
            if (_onSetString != null)
                _onSetString.Invoke(arg.ToString());
        }
    }

    public class FloatArgumentEventOnValue : ArgumentEventOnValueX
    {
        [Serializable]
        class FloatValueEvent : ValueEvent<float> { }

        [SerializeField] FloatArgumentEvent _noMatch = null;
        [SerializeField] FloatValueEvent[] _items;

        /// <summary>
        /// bMatch is OR-ed over both passes, so _noMatch fires only when no item equalled the value
        /// in any pass that ran. When both modes are zero nothing is compared and _noMatch fires.
        /// </summary>
        public void HandleFloat(float value)
        {
            bool bMatch = false;

            if (_firstLoop != 0)
            {
                foreach (FloatValueEvent p in _items)
                    bMatch |= p.Check(value, _firstLoop);
            }

            if (_secondLoop != 0)
            {
                foreach (FloatValueEvent p in _items)
                    bMatch |= p.Check(value, _secondLoop);
            }

            if (!bMatch && _noMatch != null)
                _noMatch.Invoke(value);
        }
    }

    /// <summary>
    /// This script listed float as argumented event into int, bool and string.
    /// </summary>
    public class FloatArgumentEventWrapper : MonoBehaviour
    {
        [Header("Convert float to...")]
        [SerializeField] BoolArgumentEvent _onSetBool = new BoolArgumentEvent();
        [SerializeField] IntArgumentEvent _onSetInt = new IntArgumentEvent();
        [SerializeField] string _stringFormat = "F2";
        [SerializeField] StringArgumentEvent _onSetString = new StringArgumentEvent();
        [SerializeField] FloatArgumentEvent _inverted = new FloatArgumentEvent();
        [Header("Forward float")]
        [SerializeField] public FloatArgumentEvent ForwardValue = new FloatArgumentEvent();

        /// <summary>
        /// Fires only the bool, int and string conversions. _inverted and ForwardValue are raised
        /// only by Invert and the two-argument handlers.
        /// </summary>
        public void HandleOnSet(float arg)
        {
            if (_onSetBool != null)
                _onSetBool.Invoke(arg != 0);
            // The cast truncates toward zero, so 2.7 becomes 2 and -2.7 becomes -2.
            if (_onSetInt != null)
                _onSetInt.Invoke((int)arg);
            if (_onSetString != null)
                _onSetString.Invoke(String.IsNullOrEmpty(_stringFormat) ? arg.ToString() : arg.ToString(_stringFormat));
        }
        /// <summary>
        /// Lets a two-float event feed ForwardValue with only its first argument; the handler below
        /// forwards the second one.
        /// </summary>
        public void HandleFloatFloatForwardFirst(float a, float b)
        {
            if (ForwardValue != null)
                ForwardValue.Invoke(a);
        }
        public void HandleFloatFloatForwardSecond(float a, float b)
        {
            if (ForwardValue != null)
                ForwardValue.Invoke(b);
        }
        /// <summary>
        /// Sends 1 minus the value, so 0.25 becomes 0.75 and 2 becomes -1.
        /// </summary>
        public void Invert(float value)
        {
            if(_inverted !=null)
                _inverted.Invoke(1 - value);
        }
    }

    /// <summary>
    /// Treats each item's Value as a bit index into the incoming int rather than comparing for
    /// equality. Only the Match and Mismatch bits of the loop modes are checked here.
    /// </summary>
    public class IntArgumentEventOnFlagValue : ArgumentEventOnValueX
    {
        [Serializable]
        class IntValueEvent : ValueEvent<int> { }

        [SerializeField][ReorderableEvent] IntArgumentEvent _noMatch = null;
        [SerializeField][ReorderableEvent] IntArgumentEvent _noFlag = null;
        [SerializeField][ReorderableEvent] IntArgumentEvent _anyFlag = null;
        [SerializeField] IntValueEvent[] _items;

        public void HandleInt(int value)
        {
            bool bMatch = false;
            bool bFlag = false;
            if (_firstLoop != 0)
            {
                foreach (IntValueEvent p in _items)
                {
                    // Example: value 5 (binary 101) sets bits 0 and 2, so items with Value 0 or 2
                    // match and an item with Value 1 mismatches. C# uses only the low five bits of
                    // the shift count, so Value 33 tests the same bit as 1.
                    bFlag = (value & (1 << p.Value)) != 0;
                    bMatch |= bFlag;
                    if (bFlag && (_firstLoop & IterationMode.Match) != 0)
                        p.OnValueMatch();
                    if (!bFlag && (_firstLoop & IterationMode.Mismatch) != 0)
                        p.OnValueMismatch();
                }
            }

            if (_secondLoop != 0)
            {
                foreach (IntValueEvent p in _items)
                {
                    bFlag = (value & (1 << p.Value)) != 0;
                    bMatch |= bFlag;
                    if (bFlag && (_secondLoop & IterationMode.Match) != 0)
                        p.OnValueMatch();
                    if (!bFlag && (_secondLoop & IterationMode.Mismatch) != 0)
                        p.OnValueMismatch();
                }
            }

            // _noFlag and _anyFlag depend only on whether the value is zero, not on the items. A
            // zero value also fires _noMatch, because it sets no bit.
            if (_noFlag != null && value == 0)
                _noFlag.Invoke(value);
            if (_anyFlag != null && value != 0)
                _anyFlag.Invoke(value);
            if (!bMatch && _noMatch != null)
                _noMatch.Invoke(value);
        }
    }

    /// <summary>
    /// Equality version of the flag component above, built on ValueEvent.Check. Unlike the other
    /// OnValue components, its _noMatch starts as an empty event rather than null.
    /// </summary>
    public class IntArgumentEventOnValue : ArgumentEventOnValueX
    {
        [Serializable]
        class IntValueEvent : ValueEvent<int> { }

        [SerializeField] IntArgumentEvent _noMatch = new IntArgumentEvent();
        [SerializeField] IntValueEvent[] _items;

        public void HandleInt(int value)
        {
            bool bMatch = false;

            if (_firstLoop != 0)
            {
                foreach (IntValueEvent p in _items)
                    bMatch |= p.Check(value, _firstLoop);
            }

            if (_secondLoop != 0)
            {
                foreach (IntValueEvent p in _items)
                    bMatch |= p.Check(value, _secondLoop);
            }

            if (!bMatch && _noMatch != null)
                _noMatch.Invoke(value);
        }
    }

    /// <summary>
    /// This script listed int as argumented event into bool, float and string.
    /// </summary>
    public class IntArgumentEventWrapper : MonoBehaviour
    {
        [Header("Convert int to...")]
        [SerializeField] BoolArgumentEvent _onSetBool = new BoolArgumentEvent();
        [SerializeField] FloatArgumentEvent _onSetFloat = new FloatArgumentEvent();
        [SerializeField] StringArgumentEvent _onSetString = new StringArgumentEvent();
        [Header("Forward int")]
        [SerializeField] public IntArgumentEvent ForwardValue = new IntArgumentEvent();

        /// <summary>
        /// The bool is true for any nonzero int. The float conversion is implicit, so large ints
        /// can round: 16777217 becomes 16777216.
        /// </summary>
        public void HandleOnSet(int arg)
        {
            if (_onSetBool != null)
                _onSetBool.Invoke(arg != 0);
            if (_onSetFloat != null)
                _onSetFloat.Invoke(arg);
            if (_onSetString != null)
                _onSetString.Invoke(arg.ToString());
        }
        public void HandleIntIntForwardFirst(int a, int b)
        {
            if (ForwardValue != null)
                ForwardValue.Invoke(a);
        }
        public void HandleIntIntForwardSecond(int a, int b)
        {
            if (ForwardValue != null)
                ForwardValue.Invoke(b);
        }
    }

    /// <summary>
    /// Forwards the negated bool, so true arrives as false.
    /// </summary>
    public class BoolArgumentEventFlip : MonoBehaviour
    {
        [SerializeField] BoolArgumentEvent _onBool;
        public BoolArgumentEvent OnBool { get { return _onBool; } }

        public void HandleBool(bool value)
        {
            if (_onBool != null)
                _onBool.Invoke(!value);
        }
    }

    /// <summary>
    /// Adds Offset before forwarding, and Offset can be changed at run time through the property.
    /// </summary>
    public class FloatArgumentEventOffset : MonoBehaviour
    {
        public float Offset { get { return _fOffset; } set { _fOffset = value; } }
        [SerializeField] float _fOffset = 0;
        public FloatArgumentEvent OnFloat { get { return _onFloat; } }
        [SerializeField] FloatArgumentEvent _onFloat;

        public void HandleFloat(float value)
        {
            if (_onFloat != null)
                _onFloat.Invoke(value + _fOffset);
        }
    }

    /// <summary>
    /// Integer counterpart of FloatArgumentEventOffset: with Offset -1, an input of 3 is forwarded
    /// as 2.
    /// </summary>
    public class IntArgumentEventOffset : MonoBehaviour
    {
        public int Offset { get { return _iOffset; } set { _iOffset = value; } }
        [SerializeField] int _iOffset = 0;
        public IntArgumentEvent OnInt { get { return _onInt; } }
        [SerializeField] IntArgumentEvent _onInt;

        public void HandleInt(int value)
        {
            if (_onInt != null)
                _onInt.Invoke(value + _iOffset);
        }
    }

    public class StringArgumentEventOnValue : ArgumentEventOnValueX
    {
        [Serializable]
        class StringValueEvent : ValueEvent<string> { }

        [SerializeField] StringArgumentEvent _noMatch;
        [SerializeField] bool _iterateItemsOnNull = true;
        [SerializeField] UnityEvent _onNull;
        [SerializeField] StringValueEvent[] _items;

        public void HandleString(string value)
        {
            // A null value fires _onNull first. When _iterateItemsOnNull is false, the method then
            // returns without touching the items or _noMatch.
            if (value == null)
            {
                if (_onNull != null)
                    _onNull.Invoke();
                if (!_iterateItemsOnNull)
                    return;
            }

            // With iteration on, null is compared like any other value, so an item holding a null
            // string matches it.
            bool bMatch = false;

            if (_firstLoop != 0)
            {
                foreach (StringValueEvent p in _items)
                    bMatch |= p.Check(value, _firstLoop);
            }

            if (_secondLoop != 0)
            {
                foreach (StringValueEvent p in _items)
                    bMatch |= p.Check(value, _secondLoop);
            }

            if (!bMatch && _noMatch != null)
                _noMatch.Invoke(value);
        }
    }

    /// <summary>
    /// This script listed string as argumented event into bool, int and float.
    /// </summary>
    public class StringArgumentEventWrapper : MonoBehaviour
    {
        [Header("Convert string to...")]
        [SerializeField] BoolArgumentEvent _onSetBool = new BoolArgumentEvent();
        [SerializeField] FloatArgumentEvent _onSetFloat = new FloatArgumentEvent();
        [SerializeField] IntArgumentEvent _onSetInt = new IntArgumentEvent();
        [Header("Forward string")]
        [SerializeField] public StringArgumentEvent ForwardValue = new StringArgumentEvent();

        /// <summary>
        /// A conversion that fails to parse still fires, with the default value. For example, abc
        /// sends false, 0 and 0, and 3.5 gives 0 for the int.
        /// </summary>
        public void HandleOnSet(string arg)
        {
            if (_onSetBool != null)
            {
                bool b;
                // bool.TryParse accepts True or False in any letter case, so 1 or yes parse as
                // false.
                bool.TryParse(arg, out b);
                _onSetBool.Invoke(b);
            }
            if (_onSetInt != null)
            {
                int i;
                int.TryParse(arg, out i);
                _onSetInt.Invoke(i);
            }
            if (_onSetFloat != null)
            {
                float f;
                float.TryParse(arg, out f);
                _onSetFloat.Invoke(f);
            }
        }
        public void HandleStringStringForwardFirst(string a, string b)
        {
            if (ForwardValue != null)
                ForwardValue.Invoke(a);
        }
        public void HandleStringStringForwardSecond(string a, string b)
        {
            if (ForwardValue != null)
                ForwardValue.Invoke(b);
        }
    }

    /// <summary>
    /// A concrete, non-generic subclass of UnityEvent&lt;object&gt; marked Serializable, so it can
    /// be stored in a serialized field.
    /// </summary>
    [Serializable]
    public class ObjectArgumentEvent : UnityEvent<object> { }
}
