namespace NordaVan.TCore.TInput
{
    using TPropertyAttribute = NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
    using NordaVan.TCore.TUtilities;
    using NordaVan.TCore.TUtilities.TTypes.TUnityExtended;
    using static NordaVan.TCore.TUtilities.TTypes.DelegatesBasicTypes;
    using UnityEngine;
    using UnityEngine.Events;
    using System.Collections.Generic;

    /// <summary>
    /// Main input processor used for any kind of input.
    /// Call Register/Unregister* functions to register your own input events.
    /// <br/><br/>
    /// Delegates within each event type are ordered by the order int passed
    /// along with the callback. All *Registered functions below are subject
    /// to AnyRegistrationChanged.
    /// <br/><br/>
    /// Notes: 
    /// <br/> - Input is processed only in Update()
    /// <br/> - multiple touches are counted as multiple pointers
    /// <br/> - mouse pointers can be queried with buttons MouseButton0/MouseButton1/MouseButton2
    /// <br/> - duplicates in regard of callback* and order int not allowed
    /// </summary>
    public class InputProcessor : SingletonMonoBehaviourNonNullablePersistent<InputProcessor>
    {
        #region Private members
        /// <summary>
        /// Edits to this value take effect only the next time HandleResolutionChanged runs, because
        /// IsClick reads the squared copy computed there.
        /// </summary>
        [TPropertyAttribute.Help("Threshhold to differ between a <b>mouse</b> click and a drag. Relative to screen width.", TPropertyAttribute.HelpAttribute.EHelpAttributeColor.LightGreen)]
        public float _fClickMouseThreshhold = 0.002f;
        [TPropertyAttribute.Help("Threshhold to differ between a <b>touch</b> click and a drag. Relative to screen width.", TPropertyAttribute.HelpAttribute.EHelpAttributeColor.LightGreen)]
        public float _fClickTouchThreshhold = 0.006f;

        private List<OrderedPointerDownEvent> _onPointerDownEvents;
        private List<OrderedPointerUpEvent> _onPointerUpEvents;
        private List<OrderedPointerDragEvent> _onPointerDragEvents;
        private List<OrderedPointerHoldEvent> _onPointerHoldEvents;
        private Dictionary<KeyCode, KeyEvent> _dicKeyUpBindings;
        private Dictionary<KeyCode, KeyEvent> _dicKeyDownBindings;
        private Dictionary<KeyCode, KeyEvent> _dicKeyBindings;
        private Dictionary<string, AxisEvent> _dicAxisBindings;
        private Dictionary<string, ButtonEvent> _dicButtonUpBindings;
        private Dictionary<string, ButtonEvent> _dicButtonDownBindings;
        private Dictionary<string, ButtonEvent> _dicButtonBindings;
        
        private event DelegateNoArgument _onAnyPointer;
        private event DelegateNoArgument _onAnyRegisteredKey;
        private event DelegateNoArgument _onAnyRegisteredAxis;
        private event DelegateNoArgument _onAnyRegisteredButton;

        private int _iTouchFingerIDFirstDown = -1;
        private int _iMouseButtonCount = 3;

        private const int _iDefaultPointerOrder = ushort.MaxValue;
        private const int _iDefaultPointerOrderInvalid = ushort.MaxValue;
        private Vector2 _v2InputTravel = Vector2.zero;
        private Vector2 _v2InputPositionLast = Vector2.zero;
        // slow movements (done by a mouse) may not count towars _v2InputTravel because they're too far away from each other.
        // we solve this by using a total travel distance threshhold.
        private Vector2 _v2InputStartPosition = Vector2.zero;
        private float _fClickMouseThreshholdSqr = 0f;
        private float _fClickTouchThreshholdSqr = 0f;

        private bool _bInputTravelReset = false;
        private bool _bClickPointerOnly = false;
        private float _fTouch0To1Magnitude = 0f;

        private int _iPointerSinceFirstDown = 0;
        private EPointerID _pidPointerSinceFirstDown = EPointerID.PointerIDNone;
        private EPointerID _pidPointerDownExclusive = EPointerID.PointerIDNone;
        private bool _bUseTimerHold = false;
        private float _fTimerHold = 0f;

        [TPropertyAttribute.Help("ONLY works on Windows.\nDoes not work for secondary displays.", TPropertyAttribute.HelpAttribute.EHelpAttributeColor.LightGreen)]
        public bool _bCursorLoopOnScreenEdgeBETA = false;

        private float _fTouchpadMouseWheel = 0f;

        #endregion
        #region Member properties & events

        public int MouseButtonCount 
        { 
            get { return _iMouseButtonCount; } 
            set { _iMouseButtonCount = value; } 
        }

        #region PointerRegistrationChanged

        [SerializeField]
        private PointerRegistrationArgumentEvent _pointerRegistrationChanged = null;
        /// <summary>
        /// Created on first access, so this never returns null and the null checks before Invoke
        /// always pass.
        /// </summary>
        public PointerRegistrationArgumentEvent PointerRegistrationChanged { get { if (_pointerRegistrationChanged == null) { _pointerRegistrationChanged = new PointerRegistrationArgumentEvent(); } return _pointerRegistrationChanged; } }

        #endregion
        #region KeyRegistrationChanged

        [SerializeField]
        private KeyRegistrationArgumentEvent _keyRegistrationChanged = null;
        public KeyRegistrationArgumentEvent KeyRegistrationChanged { get { if (_keyRegistrationChanged == null) { _keyRegistrationChanged = new KeyRegistrationArgumentEvent(); } return _keyRegistrationChanged; } }

        #endregion
        #region ButtonRegistrationChanged

        [SerializeField]
        private ButtonRegistrationArgumentEvent _buttonRegistrationChanged = null;
        public ButtonRegistrationArgumentEvent ButtonRegistrationChanged { get { if (_buttonRegistrationChanged == null) { _buttonRegistrationChanged = new ButtonRegistrationArgumentEvent(); } return _buttonRegistrationChanged; } }

        #endregion
        #region AxisRegistrationChanged

        [SerializeField]
        private AxisRegistrationArgumentEvent _axisRegistrationChanged = null;
        public AxisRegistrationArgumentEvent AxisRegistrationChanged { get { if (_axisRegistrationChanged == null) { _axisRegistrationChanged = new AxisRegistrationArgumentEvent(); } return _axisRegistrationChanged; } }

        #endregion
        #region AnyRegistrationChanged

        [SerializeField]
        private AnyInputRegistrationArgumentEvent _anyRegistrationChanged = null;
        public AnyInputRegistrationArgumentEvent AnyRegistrationChanged { get { if (_anyRegistrationChanged == null) { _anyRegistrationChanged = new AnyInputRegistrationArgumentEvent(); } return _anyRegistrationChanged; } }

        #endregion

        public bool DisableKeyEvents { get; set; }
        #endregion
        #region Init / Destroy
        void Awake()
        {
            // A duplicate instance returns here without creating any collections.
            if (!SingletonMonoBehaviourHelper.IsValidSingleton(InputProcessor.Instance, this))
                return;

            _onPointerDownEvents = new List<OrderedPointerDownEvent>();
            _onPointerUpEvents = new List<OrderedPointerUpEvent>();
            _onPointerDragEvents = new List<OrderedPointerDragEvent>();
            _onPointerHoldEvents = new List<OrderedPointerHoldEvent>();
            _dicKeyUpBindings = new Dictionary<KeyCode, KeyEvent>();
            _dicKeyDownBindings = new Dictionary<KeyCode, KeyEvent>();
            _dicKeyBindings = new Dictionary<KeyCode, KeyEvent>();

            _dicButtonUpBindings = new Dictionary<string, ButtonEvent>();
            _dicButtonDownBindings = new Dictionary<string, ButtonEvent>();
            _dicButtonBindings = new Dictionary<string, ButtonEvent>();

            _dicAxisBindings = new Dictionary<string, AxisEvent>();

            if (ScreenManager.Instance != null)
            {
                ScreenManager.Instance.ResolutionChanged += HandleResolutionChanged;
                // Thresholds are computed right away so IsClick has a nonzero threshold before any
                // resolution change is reported.
                HandleResolutionChanged(null, ScreenManager.Instance.GetResolution());
            }
            else
            {   // This is acceptable in case the developer wants to use the input processor without ScreenManager.
                Debug.LogWarning("[InputProcessor] No ScreenManager available. Resolution changes are not handled!");
                // Without ScreenManager the thresholds are computed once from the current screen
                // size and never updated.
                Resolution resolution = new Resolution();
                resolution.width = Screen.width;
                resolution.height = Screen.height;
                HandleResolutionChanged(null, new ResolutionExtended(resolution, Screen.fullScreen));
            }
        }

        void OnDestroy()
        {
            // Collections are purged after SingletonOnDestroy so no registration outlives this
            // instance.
            SingletonOnDestroy();

            // purge all lists since destruction may occur via scene change
            // and events may not have been unregistered properly before
            _onPointerDownEvents.Clear();
            _onPointerUpEvents.Clear();
            _onPointerDragEvents.Clear();
            _onPointerHoldEvents.Clear();
            _dicKeyUpBindings.Clear();
            _dicKeyDownBindings.Clear();
            _dicKeyBindings.Clear();
            _dicButtonUpBindings.Clear();
            _dicButtonDownBindings.Clear();
            _dicButtonBindings.Clear();
            _dicAxisBindings.Clear();
            _onAnyPointer = null;
            _onAnyRegisteredKey = null;
            _onAnyRegisteredButton = null;
            _onAnyRegisteredAxis = null;

            if (ScreenManager.Instance != null)
                ScreenManager.Instance.ResolutionChanged -= HandleResolutionChanged;
        }
        #endregion
        void Update()
        {
            // Keys, buttons and axes are dispatched before pointers, so their callbacks see
            // pointer state from the previous frame.
            CheckKeyInput();
            CheckButtonInput();
            CheckAxisInput();
            CheckPointerInput();
        }

        /// <summary>
        /// Travel is summed per axis from absolute deltas, so moving back and forth still adds up.
        /// Moving 3 px right and then 3 px left gives travel (6, 0), sqrMagnitude 36. That is above
        /// 14.7456 at 1920 wide, so it is no longer a click.
        /// </summary>
        public bool IsClick()
        {
            // The mouse threshold is used whenever no touch is present, even in a frame where a
            // touch has just been released.
            float threshSqr = Input.touchCount == 0 ? _fClickMouseThreshholdSqr : _fClickTouchThreshholdSqr;
            return _v2InputTravel.sqrMagnitude < threshSqr;
        }

        void OnGUI()
        {
            if (Event.current.type == EventType.ScrollWheel)
            {
                // OnGUI runs after Update, so a scroll read here reaches axis callbacks in the
                // next frame's Update. Later scroll events overwrite earlier ones instead of
                // adding up.
                _fTouchpadMouseWheel = -Event.current.delta.y;
            }
        }

        #region Axis
        private void CheckAxisInput()
        {
            bool anyAxisRegistered = false;
            if (_dicAxisBindings.Count > 0)
            {
                foreach (var event_ in _dicAxisBindings)
                {
                    float axissum = Input.GetAxis(event_.Key);
                    if (axissum != 0f)
                    {
                        event_.Value.Invoke(this, new AxisEventArgs(event_.Key, axissum));
                        anyAxisRegistered = true;
                    }

                    // touchpad scroll mouse wheel
                    if (axissum == 0f
                        && event_.Key == "Mouse ScrollWheel"
                        && _fTouchpadMouseWheel != 0f)
                    {
                        // The stored scroll is delivered only when the "Mouse ScrollWheel" axis is
                        // registered and reads 0 this frame. Otherwise it stays pending until such
                        // a frame.
                        event_.Value.Invoke(this, new AxisEventArgs(event_.Key, _fTouchpadMouseWheel));
                        anyAxisRegistered = true;
                        // Cleared only after delivery, so one scroll event is reported once.
                        _fTouchpadMouseWheel = 0f;
                    }
                }
            }
            if (anyAxisRegistered
                && _onAnyRegisteredAxis != null)
                _onAnyRegisteredAxis(this);
        }
        #endregion
        #region Key

        private void CheckKeyInput()
        {
            // Also suppresses the any-registered-key callback; buttons and axes are not affected.
            if (DisableKeyEvents)
                return;

            // Modifiers are sampled once and passed to every key callback this frame. Left and
            // right keys count the same.
            EKeyModifier keymod = EKeyModifier.KeyNone;
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                keymod |= EKeyModifier.KeyShift;
            }
            if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
            {
                keymod |= EKeyModifier.KeyAlt;
            }
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                keymod |= EKeyModifier.KeyCtrl;
            }

            bool anyKeyRegistered = false;
            // Dispatch order within a frame is up, then down, then press. A key released and
            // pressed in one frame reports up first.
            if (_dicKeyUpBindings.Count > 0)
            {
                foreach (var event_ in _dicKeyUpBindings)
                {
                    if (Input.GetKeyUp(event_.Key))
                    {
                        event_.Value.Invoke(this, new KeyEventArgs(event_.Key, keymod, EKeyState.KeyStateUp));
                        anyKeyRegistered = true;
                    }
                }
            }
            if (_dicKeyDownBindings.Count > 0)
            {
                foreach (var event_ in _dicKeyDownBindings)
                {
                    if (Input.GetKeyDown(event_.Key))
                    {
                        event_.Value.Invoke(this, new KeyEventArgs(event_.Key, keymod, EKeyState.KeyStateDown));
                        anyKeyRegistered = true;
                    }
                }
            }
            if (_dicKeyBindings.Count > 0)
            {
                foreach (var event_ in _dicKeyBindings)
                {
                    if (Input.GetKey(event_.Key))
                    {
                        event_.Value.Invoke(this, new KeyEventArgs(event_.Key, keymod, EKeyState.KeyStatePress));
                        anyKeyRegistered = true;
                    }
                }
            }
            if (anyKeyRegistered
                && _onAnyRegisteredKey != null)
                _onAnyRegisteredKey(this);
        }
        #endregion
        #region Button

        private void CheckButtonInput()
        {
            bool anyButtonPressed = false;
            if (_dicButtonUpBindings.Count > 0)
            {
                foreach (var event_ in _dicButtonUpBindings)
                {
                    if (Input.GetButtonUp(event_.Key))
                    {
                        event_.Value.Invoke(this, new ButtonEventArgs(event_.Key, EKeyState.KeyStateUp));
                        anyButtonPressed = true;
                    }
                }
            }
            if (_dicButtonDownBindings.Count > 0)
            {
                foreach (var event_ in _dicButtonDownBindings)
                {
                    if (Input.GetButtonDown(event_.Key))
                    {
                        event_.Value.Invoke(this, new ButtonEventArgs(event_.Key, EKeyState.KeyStateDown));
                        anyButtonPressed = true;
                    }
                }
            }
            if (_dicButtonBindings.Count > 0)
            {
                foreach (var event_ in _dicButtonBindings)
                {
                    if (Input.GetButton(event_.Key))
                    {
                        event_.Value.Invoke(this, new ButtonEventArgs(event_.Key, EKeyState.KeyStatePress));
                        anyButtonPressed = true;
                    }
                }
            }
            if (anyButtonPressed
                && _onAnyRegisteredButton != null)
                _onAnyRegisteredButton(this);
        }
        #endregion
        #region Pointer

        private void CheckPointerInput()
        {
            // determine if pointers changed since last frame
            EPointerID pidNow = EPointerID.PointerIDNone;
            pidNow |= InputHelper.MouseButtonsDownPointerIDs(MouseButtonCount);
            pidNow |= InputHelper.TouchesDownPointerIDs();
            // The hold timer is restarted only when the set of held pointers changes. Holding the
            // same single button across frames keeps it running.
            if (pidNow != _pidPointerDownExclusive)
            {   // changed
                // Zero pointers also takes the else branch, so releasing everything disables the
                // hold timer and clears the exclusive pointer.
                if (InputHelper.PointerIDsCount(pidNow, MouseButtonCount) == 1)
                {   // 1 pointer -> enable timer
                    _bUseTimerHold = true;
                    _fTimerHold = 0f;
                    _pidPointerDownExclusive = pidNow;
                }
                else
                {   // >1 pointer -> disable timer
                    _bUseTimerHold = false;
                    _pidPointerDownExclusive = EPointerID.PointerIDNone;
                }
            }

            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    _iTouchFingerIDFirstDown = Input.GetTouch(0).fingerId;
                    _bClickPointerOnly = true;
                }
            }
            // The flag survives only while exactly one touch exists in every frame. A touch is
            // still counted in its Ended frame, so a lone finger keeps the flag for its own
            // pointer-up. Any second finger clears it until a new single touch begins.
            _bClickPointerOnly &= Input.touchCount == 1; // as soon as 2 are down, touch wont count.

            // collect all pointers that were down since first one.
            // this is to check if a second touch was pressed from the beginning.
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    // Flags are derived from the touch index, not the fingerId.
                    _pidPointerSinceFirstDown |= InputHelper.TouchIDToPointerID(i);
                }
            }
            // Holds the largest simultaneous touch count of the current gesture. One finger, then
            // two, then lifting one still reports 2 until all touches end.
            _iPointerSinceFirstDown = Mathf.Max(_iPointerSinceFirstDown, Input.touchCount);
            if (Input.touchCount == 0)
            {   // reset
                _iPointerSinceFirstDown = 0;
                _pidPointerSinceFirstDown = EPointerID.PointerIDNone;
            }

            if (_onAnyPointer != null)
            {
                // Fires on every frame a mouse button is held or a touch exists, not only when
                // input changes.
                if (InputHelper.AnyMouseButton(MouseButtonCount)
                    || Input.touchCount > 0)
                {
                    _onAnyPointer(this);
                }
            }

            if (_onPointerDownEvents.Count > 0)
            {
                for (int i = 0; i < _iMouseButtonCount; i++)
                {
                    // Mouse events are skipped while any touch is present, so a touch is not
                    // reported as both a touch and a mouse pointer.
                    if (Input.GetMouseButtonDown(i) && Input.touchCount == 0)
                    {
                        InvokePointerDown(this, new PointerDownEventArgs(
                            InputHelper.MouseButtonToPointerID(i),
                            InputHelper.MouseButtonsDownPointerIDs(MouseButtonCount),
                            EPointerSource.PointerSourceMouse,
                            Input.mousePosition));
                    }
                }
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (Input.GetTouch(i).phase == TouchPhase.Began)
                    {
                        InvokePointerDown(this, new PointerDownEventArgs(
                            InputHelper.TouchIDToPointerID(i),
                            InputHelper.TouchesDownPointerIDs(),
                            EPointerSource.PointerSourceTouch,
                            Input.GetTouch(i).position));
                    }
                }
            }

            // check if any mouse button is down, count the amount of buttons down
            int pointerUpCount = InputHelper.MouseButtonsUp(MouseButtonCount);
            int pointerDownCount = InputHelper.MouseButtons(MouseButtonCount);

            // update the count of how far the mouse (or finger) has travelled
            // update only if no button is down, i.e. only the first button down sets the position,
            // all other following buttons count as additional distance travelled.
            if (InputHelper.AnyMouseButtonDown(MouseButtonCount) && pointerDownCount <= 1 && Input.touchCount == 0)
            {
                _bInputTravelReset = false;
                _v2InputTravel = Vector2.zero;
                _v2InputPositionLast = Input.mousePosition;
                _v2InputStartPosition = Input.mousePosition;
                // the interval of two button presses should count as a duration between two mouse move events
                InputHelper.SetCursorPositionDeltaInit(Time.frameCount);
            }
            if (Input.touchCount > 0)
            {
                // Only a new touch at index 0 restarts travel; later fingers joining do not.
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    _bInputTravelReset = false;
                    _v2InputTravel = Vector2.zero;
                    _v2InputPositionLast = Input.GetTouch(0).position;
                    _v2InputStartPosition = Input.GetTouch(0).position;
                }
            }

            if (InputHelper.AnyMouseButton(MouseButtonCount) && Input.touchCount == 0)
            {
                Vector2 v2Now = Input.mousePosition;
                Vector2 v2Delta = InputHelper.GetCursorPositionDelta(Time.frameCount);
                //Unity has a bug where Input.mousePosition sets X to -2147483647 sometimes.
                v2Delta.x *= -1f;
                // Travel uses absolute values, so the sign flip above only changes the delta
                // handed to drag callbacks.
                _v2InputTravel.x += Mathf.Abs(v2Delta.x);
                _v2InputTravel.y += Mathf.Abs(v2Delta.y);
                _v2InputPositionLast = Input.mousePosition;

                Vector2 v2DeltaRaw = new Vector2(Input.GetAxisRaw("Mouse X"), Input.GetAxisRaw("Mouse Y"));

                // Mouse drag fires only on frames with movement, and only after travel has left
                // the click threshold. The pointer ID is always PointerID0; the held buttons are
                // passed as the second argument.
                if (_onPointerDragEvents.Count > 0
                    && v2Delta.sqrMagnitude > 0
                    && !IsClick())
                {
                    InvokePointerDrag(this, new PointerDragEventArgs(
                        EPointerID.PointerID0,
                        InputHelper.MouseButtonsDownPointerIDs(MouseButtonCount),
                        v2Delta,
                        v2DeltaRaw,
                        _v2InputStartPosition,
                        EPointerSource.PointerSourceMouse));
                }

                if (_bCursorLoopOnScreenEdgeBETA)
                {
                    InputHelper.ReplaceCursorOnScreenEdges(ref _v2InputPositionLast);
                }
            }

            // handle first finger held separately.
            if (Input.touchCount > 0)
            {
                bool bFingerIDFound = false;
                // The index returned here is used directly with Input.GetTouch, whether or not the
                // stored fingerId was found.
                int iIndexFirstFinger = InputHelper.GetTouchFirstDown(_iTouchFingerIDFirstDown, out bFingerIDFound);
                if (!bFingerIDFound)
                {
                    // When the tracked finger is gone, tracking switches to the returned touch.
                    // Its position is taken as the last position so the switch adds no travel in
                    // this frame.
                    _iTouchFingerIDFirstDown = Input.GetTouch(iIndexFirstFinger).fingerId;
                    _v2InputPositionLast = Input.GetTouch(iIndexFirstFinger).position;
                }

                // The delta is previous minus current, so a finger moving 10 px to the right
                // yields x = -10.
                Vector2 v2Delta = _v2InputPositionLast - Input.GetTouch(iIndexFirstFinger).position;
                _v2InputTravel.x += Mathf.Abs(v2Delta.x);
                _v2InputTravel.y += Mathf.Abs(v2Delta.y);
                _v2InputPositionLast = Input.GetTouch(iIndexFirstFinger).position;

                // Unlike the mouse branch, touch drag fires every frame once the threshold is
                // exceeded, even when the delta is zero.
                if (_onPointerDragEvents.Count > 0 && !IsClick())
                {
                    InvokePointerDrag(this, new PointerDragEventArgs(
                        EPointerID.PointerID0,
                        InputHelper.TouchesDownPointerIDs(),
                        v2Delta,
                        Vector2.zero,
                        _v2InputStartPosition,
                        EPointerSource.PointerSourceTouch));
                }
            }

            // This check runs before the release check below, so travel is cleared one frame after
            // a release. Pointer-up callbacks and IsClick in the release frame still see the
            // travel of the gesture that just ended.
            if (_bInputTravelReset)
            {
                _bInputTravelReset = false;
                _v2InputTravel = Vector2.zero;
            }

            // update travel position tracker whithin the next frame, so the Pointer_XXX functions get the correct _v2InputTravel value.
            if ((pointerUpCount > 0 && pointerDownCount == 0)
                ||
                (Input.touchCount > 0 &&
                    Input.GetTouch(0).phase == TouchPhase.Ended))
            {
                // Only a release that leaves no mouse button held, or the end of touch index 0,
                // schedules the reset. Lifting a second finger keeps the travel of the first one.
                _bInputTravelReset = true;
            }

            if (_onPointerHoldEvents.Count > 0)
            {
                // Hold fires every frame while exactly one pointer is down and travel is still
                // within the click threshold. Once it drags past the threshold, hold stops, and
                // the timer only restarts when the set of pointers changes.
                if (_bUseTimerHold && IsClick())
                {   // Mouse/touch hold
                    // The timer accumulates frame time since the single pointer went down. After
                    // half a second held still, the args carry about 0.5.
                    _fTimerHold += Time.deltaTime;
                    EPointerSource source = InputHelper.IsTouch() ? EPointerSource.PointerSourceTouch : EPointerSource.PointerSourceMouse;
                    InvokePointerHold(this, new PointerHoldEventArgs(
                        _pidPointerDownExclusive,
                        source,
                        InputHelper.GetPointerPosition(source, false),
                        _fTimerHold));
                }
            }

            if (_onPointerUpEvents.Count > 0)
            {
                // Mouse release is ignored while touches exist, matching the press handling above.
                for (int i = 0; i < _iMouseButtonCount; i++)
                {
                    if (Input.GetMouseButtonUp(i) && Input.touchCount == 0)
                    {
                        InvokePointerUp(this, new PointerUpEventArgs(
                            InputHelper.MouseButtonToPointerID(i),
                            InputHelper.MouseButtonsDownPointerIDs(MouseButtonCount),
                            IsClick(),
                            EPointerSource.PointerSourceMouse,
                            Input.mousePosition));
                    }
                }
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (Input.GetTouch(i).phase == TouchPhase.Ended)
                    {
                        // A touch release counts as a click only for touch index 0, only in a
                        // gesture that never had a second finger, and only within the click
                        // threshold.
                        InvokePointerUp(this, new PointerUpEventArgs(
                            InputHelper.TouchIDToPointerID(i),
                            InputHelper.TouchesDownPointerIDs(),
                            (i == 0 && _bClickPointerOnly && IsClick()),
                            EPointerSource.PointerSourceTouch,
                            Input.GetTouch(i).position));
                    }
                }
            }

            if (Input.touchCount == 2)
            {
                // The distance is stored for GetTouchPinch in the next frame; any count other than
                // two resets it to 0.
                _fTouch0To1Magnitude = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
            }
            else
            {
                _fTouch0To1Magnitude = 0f;
            }
        }

        /// <summary>
        /// Inserts the event into the list, keeping the list ordered ascending by order.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="item"></param>
        private void InsertPointerEvent<T>(List<T> list, T item) where T : OrderedEvent
        {
            // A changed count afterwards means the item was inserted in the loop. An unchanged
            // count means it belongs at the end, which includes the empty-list case.
            int iCountInit = list.Count;

            if (list.Count > 0)
            {   // determine if we need to insert the event somewhere in the middle
                if (item.Order < list[0].Order)
                {   // insert before list
                    list.Insert(0, item);
                }
                else
                {   // check if we can insert in-between
                    // An item goes after every entry whose order is less than or equal to its own,
                    // so equal orders keep their registration sequence. With orders [1, 2, 2, 5],
                    // inserting 2 lands at index 3. Inserting 15 into [10, 20] lands at index 1.
                    // Inserting 30 finds no slot and is appended.
                    for (int i = 0; i < list.Count - 1; i++)
                    {
                        if (list[i].Order <= item.Order && item.Order < list[i + 1].Order)
                        {
                            list.Insert(i + 1, item);
                            break;
                        }
                    }
                }
            }

            // Relies on the loop above inserting at most once before it breaks.
            if (iCountInit == list.Count)
            {   // still not added? -> put it at the end
                list.Add(item);
            }
        }

        /// <summary>
        /// Register when mouse button or touch was released. Default order for invocation will be ushort.MaxValue. 
        /// </summary>
        /// <param name="callback">callback function</param>
        public void RegisterPointerUp(PointerUpEvent callback, string comment = null)
        {
            // With the default order 65535 the callback runs after all smaller orders, and after
            // earlier default registrations.
            RegisterPointerUp(callback, ushort.MaxValue, EEventReceive.Default, comment);
        }

        /// <summary>
        /// Register when mouse button or touch was released. Registrations with smaller order are invoked earlier.
        /// </summary>
        /// <param name="callback">callback function</param>
        /// <param name="order">Callbacks are ordered ascending</param>
        public void RegisterPointerUp(PointerUpEvent callback, int order, string comment = null)
        {
            RegisterPointerUp(callback, order, EEventReceive.Default, comment);
        }

        /// <summary>
        /// Register when mouse button or touch was released. Registrations with smaller order are invoked earlier.
        /// </summary>
        /// <param name="callback">callback function</param>
        /// <param name="order">Callbacks are ordered ascending</param>
        public void RegisterPointerUp(PointerUpEvent callback, int order, EEventReceive receiveMode, string comment)
        {
            InsertPointerEvent(_onPointerUpEvents, new OrderedPointerUpEvent(order, receiveMode, callback));

            if (PointerRegistrationChanged != null)
                PointerRegistrationChanged.Invoke(new PointerRegistration(callback, null, null, null, RegistrationType.Registered, PointerType.Up, comment));
        }

        /// <summary>
        /// Register when mouse button or touch was pressed down. Default order for invocation will be ushort.MaxValue.
        /// </summary>
        /// <param name="callback">callback function</param>
        public void RegisterPointerDown(PointerDownEvent callback, string comment = null)
        {
            RegisterPointerDown(callback, ushort.MaxValue, EEventReceive.Default, comment);
        }

        /// <summary>
        /// Register when mouse button or touch was pressed down. Registrations with smaller order are invoked earlier.
        /// </summary>
        /// <param name="callback">callback function</param>
        /// <param name="order">Callbacks are ordered ascending</param>
        public void RegisterPointerDown(PointerDownEvent callback, int order, string comment = null)
        {
            RegisterPointerDown(callback, order, EEventReceive.Default, comment);
        }

        /// <summary>
        /// Register when mouse button or touch was pressed down. Registrations with smaller order are invoked earlier.
        /// </summary>
        /// <param name="callback">callback function</param>
        /// <param name="order">Callbacks are ordered ascending</param>
        public void RegisterPointerDown(PointerDownEvent callback, int order, EEventReceive receiveMode, string comment)
        {
            InsertPointerEvent(_onPointerDownEvents, new OrderedPointerDownEvent(order, receiveMode, callback));

            if (PointerRegistrationChanged != null)
                PointerRegistrationChanged.Invoke(new PointerRegistration(null, callback, null, null, RegistrationType.Registered, PointerType.Down, comment));
        }

        /// <summary>
        /// Register when mouse button or touch was pressed down and moved away from start.
        /// </summary>
        /// <param name="callback">callback function</param>
        public void RegisterPointerDrag(PointerDragEvent callback, string comment = null)
        {
            RegisterPointerDrag(callback, ushort.MaxValue, EEventReceive.Default, comment);
        }

        /// <summary>
        /// Register when mouse button or touch was pressed down and moved away. Registrations with smaller order are invoked earlier.
        /// </summary>
        /// <param name="callback">callback function</param>
        /// <param name="order">Callbacks are ordered ascending</param>
        public void RegisterPointerDrag(PointerDragEvent callback, int order, string comment = null)
        {
            RegisterPointerDrag(callback, order, EEventReceive.Default, comment);
        }

        /// <summary>
        /// Register when mouse button or touch was pressed down and moved away. Registrations with smaller order are invoked earlier.
        /// </summary>
        /// <param name="callback">callback function</param>
        /// <param name="order">Callbacks are ordered ascending</param>
        public void RegisterPointerDrag(PointerDragEvent callback, int order, EEventReceive receiveMode, string comment)
        {
            InsertPointerEvent(_onPointerDragEvents, new OrderedPointerDragEvent(order, receiveMode, callback));

            if (PointerRegistrationChanged != null)
                PointerRegistrationChanged.Invoke(new PointerRegistration(null, null, null, callback, RegistrationType.Registered, PointerType.Drag, comment));
        }

        /// <summary>
        /// Register when mouse button or touch was pressed down and remained static for a certain time. Registrations with smaller order are invoked earlier.
        /// </summary>
        /// <param name="callback">callback function</param>
        public void RegisterPointerHold(PointerHoldEvent callback, string comment = null)
        {
            RegisterPointerHold(callback, ushort.MaxValue, EEventReceive.Default, comment);
        }

        /// <summary>
        /// Register when mouse button or touch was pressed down and remained static for a certain time. Registrations with smaller order are invoked earlier.
        /// </summary>
        /// <param name="callback">callback function</param>
        /// <param name="order">Callbacks are ordered ascending</param>
        public void RegisterPointerHold(PointerHoldEvent callback, int order, string comment = null)
        {
            RegisterPointerHold(callback, order, EEventReceive.Default, comment);
        }

        /// <summary>
        /// Register when mouse button or touch was pressed down and remained static for a certain time. Registrations with smaller order are invoked earlier.
        /// </summary>
        /// <param name="callback">callback function</param>
        /// <param name="order">Callbacks are ordered ascending</param>
        public void RegisterPointerHold(PointerHoldEvent callback, int order, EEventReceive receiveMode, string comment)
        {
            InsertPointerEvent(_onPointerHoldEvents, new OrderedPointerHoldEvent(order, receiveMode, callback));
            
            if (PointerRegistrationChanged != null)
                PointerRegistrationChanged.Invoke(new PointerRegistration(null, null, callback, null, RegistrationType.Registered, PointerType.Hold, comment));
        }

        /// <summary>
        /// Remove callback. Removes ALL callbacks of type if the order int is ushort.MaxValue.
        /// </summary>
        /// <param name="item">callback function</param>
        /// <param name="order">Callbacks are ordered ascending, order is ignored if ushort.MaxValue is passed</param>
        private void RemovePointerEvent<T>(List<T> list, System.Delegate item, int order) where T : OrderedEvent
        {
            // ushort.MaxValue (65535) is also the default registration order. So a callback
            // registered with the default order cannot be removed on its own: unregistering it
            // removes that callback at every order it was registered with.
            if (order == ushort.MaxValue)
            {
                // remove all
                list.RemoveAll(x => x.IsTarget(item));
            }
            else
            {
                list.RemoveAll(x => x.IsTarget(item) && x.Order == order);
            }
        }

        /// <summary>
        /// Remove callback. Removes ALL callbacks if the order int is ushort.MaxValue.
        /// </summary>
        /// <param name="callback">callback function</param>
        /// <param name="order">Callbacks are ordered ascending, order is ignored if ushort.MaxValue is passed</param>
        public void UnregisterPointerUp(PointerUpEvent callback, int order = ushort.MaxValue)
        {
            RemovePointerEvent(_onPointerUpEvents, callback, order);

            if (PointerRegistrationChanged != null)
                PointerRegistrationChanged.Invoke(new PointerRegistration(callback, null, null, null, RegistrationType.Unregistered, PointerType.Up, null));
        }

        /// <summary>
        /// Remove callback. 
        /// </summary>
        /// <param name="callback">callback function</param>
        /// <param name="order">Callbacks are ordered ascending, order is ignored if ushort.MaxValue is passed</param>
        public void UnregisterPointerDown(PointerDownEvent callback, int order = ushort.MaxValue)
        {
            RemovePointerEvent(_onPointerDownEvents, callback, order);

            if (PointerRegistrationChanged != null)
                PointerRegistrationChanged.Invoke(new PointerRegistration(null, callback, null, null, RegistrationType.Unregistered, PointerType.Down, null));
        }

        /// <summary>
        /// Remove callback.
        /// </summary>
        /// <param name="callback">callback function</param>
        /// <param name="order">Callbacks are ordered ascending, order is ignored if ushort.MaxValue is passed</param>
        public void UnregisterPointerDrag(PointerDragEvent callback, int order = ushort.MaxValue)
        {
            RemovePointerEvent(_onPointerDragEvents, callback, order);

            if (PointerRegistrationChanged != null)
                PointerRegistrationChanged.Invoke(new PointerRegistration(null, null, null, callback, RegistrationType.Unregistered, PointerType.Drag, null));
        }

        /// <summary>
        /// Remove callback.
        /// </summary>
        /// <param name="callback">callback function</param>
        /// <param name="order">Callbacks are ordered ascending, order is ignored if ushort.MaxValue is passed</param>
        public void UnregisterPointerHold(PointerHoldEvent callback, int order = ushort.MaxValue)
        {
            RemovePointerEvent(_onPointerHoldEvents, callback, order);
            
            if (PointerRegistrationChanged != null)
                PointerRegistrationChanged.Invoke(new PointerRegistration(null, null, callback, null, RegistrationType.Unregistered, PointerType.Hold, null));
        }

        #endregion
        #region Key

        /// <summary>
        /// Register key. Note: for KeyModifiers, pass two events, one for left and one for right.
        /// </summary>
        /// <param name="keycode">UnityEngine.KeyCode</param>
        /// <param name="keyEvent">callback function</param>
        public void RegisterKey(EKeyState state, KeyCode keycode, KeyEvent keyEvent, string comment = null)
        {
            Dictionary<KeyCode, KeyEvent> dic = null;
            switch (state)
            {
                case EKeyState.KeyStateUp:
                    dic = _dicKeyUpBindings;
                    break;

                case EKeyState.KeyStateDown:
                    dic = _dicKeyDownBindings;
                    break;

                case EKeyState.KeyStatePress:
                    dic = _dicKeyBindings;
                    break;

                // Any other state value is stored with the held-key bindings.
                default:
                    dic = _dicKeyBindings;
                    break;
            }

            // Registering the same callback again for a key adds a second invocation.
            if (dic.ContainsKey(keycode))
            {
                dic[keycode] += keyEvent;
            }
            else
            {
                dic.Add(keycode, keyEvent);
            }

            if (KeyRegistrationChanged != null)
                KeyRegistrationChanged.Invoke(new KeyRegistration(state, keycode, keyEvent, RegistrationType.Registered, comment));
        }

        /// <summary>
        /// Unregister key.
        /// </summary>
        /// <param name="keycode">UnityEngine.KeyCode</param>
        /// <param name="keyEvent">callback function. make sure this is the same object as used for registration</param>
        public void UnregisterKey(EKeyState state, KeyCode keycode, KeyEvent keyEvent)
        {
            Dictionary<KeyCode, KeyEvent> dic = null;
            switch (state)
            {
                case EKeyState.KeyStateUp:
                    dic = _dicKeyUpBindings;
                    break;

                case EKeyState.KeyStateDown:
                    dic = _dicKeyDownBindings;
                    break;

                case EKeyState.KeyStatePress:
                    dic = _dicKeyBindings;
                    break;

                default:
                    dic = _dicKeyBindings;
                    break;
            }

            KeyEvent binding;
            if (dic.TryGetValue(keycode, out binding))
            {
                binding -= keyEvent;
                if (binding == null)
                    dic.Remove(keycode);
                else
                {   // force removal to update Dictionary
                    // The local binding holds the reduced delegate, and this must be written back
                    // for the removal to take effect. If the callback is not in the binding, the
                    // stored delegate is unchanged but the unregistration notice is still sent.
                    dic[keycode] = null;
                    dic[keycode] = binding;
                }

                if (KeyRegistrationChanged != null)
                    KeyRegistrationChanged.Invoke(new KeyRegistration(state, keycode, keyEvent, RegistrationType.Unregistered, null));
            }
        }
        #endregion
        #region Axis

        /// <summary>
        /// Register axis.
        /// </summary>
        /// <param name="axisName">UnityEngine.axisName</param>
        /// <param name="axisEvent">callback function</param>
        public void RegisterAxis(string axisName, AxisEvent axisEvent, string comment = null)
        {
            // The axis name must be defined in Unity's Input Manager, since Input.GetAxis throws
            // for unknown names on every Update.
            if (_dicAxisBindings.ContainsKey(axisName))
            {
                // Removing before adding keeps a callback registered at most once per axis.
                // RegisterKey and RegisterButton do not do this: a callback added twice there is
                // invoked twice per frame, and each unregister removes one occurrence.
                _dicAxisBindings[axisName] -= axisEvent;
                _dicAxisBindings[axisName] += axisEvent;
            }
            else
            {
                _dicAxisBindings.Add(axisName, axisEvent);
            }

            if (AxisRegistrationChanged != null)
                AxisRegistrationChanged.Invoke(new AxisRegistration(axisName, axisEvent, RegistrationType.Registered, comment));
        }

        /// <summary>
        /// Unregister axis.
        /// </summary>
        /// <param name="axisName">UnityEngine.axisName</param>
        /// <param name="axisEvent">callback function. make sure this is the same object as used for registration</param>
        public void UnregisterAxis(string axisName, AxisEvent axisEvent)
        {
            AxisEvent binding;
            if (_dicAxisBindings.TryGetValue(axisName, out binding))
            {
                binding -= axisEvent;
                if (binding == null)
                    _dicAxisBindings.Remove(axisName);
                else
                {   // force removal to update Dictionary
                    _dicAxisBindings[axisName] = null;
                    _dicAxisBindings[axisName] = binding;
                }
                if (AxisRegistrationChanged != null)
                    AxisRegistrationChanged.Invoke(new AxisRegistration(axisName, axisEvent, RegistrationType.Unregistered, null));
            }
        }
        #endregion
        #region Button

        /// <summary>
        /// Register button.
        /// </summary>
        /// <param name="buttoncode">button name</param>
        /// <param name="buttonEvent">callback function</param>
        public void RegisterButton(EKeyState state, string buttoncode, ButtonEvent buttonEvent, string comment = null)
        {
            Dictionary<string, ButtonEvent> dic = null;
            switch (state)
            {
                case EKeyState.KeyStateUp:
                    dic = _dicButtonUpBindings;
                    break;

                case EKeyState.KeyStateDown:
                    dic = _dicButtonDownBindings;
                    break;

                case EKeyState.KeyStatePress:
                    dic = _dicButtonBindings;
                    break;

                default:
                    dic = _dicButtonBindings;
                    break;
            }

            // The button name must be defined in Unity's Input Manager, since the GetButton calls
            // throw for unknown names.
            if (dic.ContainsKey(buttoncode))
            {
                dic[buttoncode] += buttonEvent;
            }
            else
            {
                dic.Add(buttoncode, buttonEvent);
            }

            if (ButtonRegistrationChanged != null)
                ButtonRegistrationChanged.Invoke(new ButtonRegistration(state, buttoncode, buttonEvent, RegistrationType.Registered, comment));
        }

        /// <summary>
        /// Unregister button.
        /// </summary>
        /// <param name="buttoncode">button name</param>
        /// <param name="buttonEvent">callback function. make sure this is the same object as used for registration</param>
        public void UnregisterButton(EKeyState state, string buttoncode, ButtonEvent buttonEvent)
        {
            Dictionary<string, ButtonEvent> dic = null;
            switch (state)
            {
                case EKeyState.KeyStateUp:
                    dic = _dicButtonUpBindings;
                    break;

                case EKeyState.KeyStateDown:
                    dic = _dicButtonDownBindings;
                    break;

                case EKeyState.KeyStatePress:
                    dic = _dicButtonBindings;
                    break;

                default:
                    dic = _dicButtonBindings;
                    break;
            }

            ButtonEvent binding;
            if (dic.TryGetValue(buttoncode, out binding))
            {
                binding -= buttonEvent;
                if (binding == null)
                    dic.Remove(buttoncode);
                else
                {   // force removal to update Dictionary
                    dic[buttoncode] = null;
                    dic[buttoncode] = binding;
                }

                if (ButtonRegistrationChanged != null)
                    ButtonRegistrationChanged.Invoke(new ButtonRegistration(state, buttoncode, buttonEvent, RegistrationType.Unregistered, null));
            }
        }
        #endregion
        #region Other

        /// <summary>
        /// Register callback for any pointer used. This function bypasses registrations
        /// made with RegisterPointerDown/Up/Drag.
        /// </summary>
        /// <param name="callback"></param>
        public void RegisterAnyPointer(DelegateNoArgument callback, string comment = null)
        {
            // Delegate combination allows duplicates, so registering twice invokes the callback
            // twice per frame.
            _onAnyPointer += callback;

            if (AnyRegistrationChanged != null)
                AnyRegistrationChanged.Invoke(new AnyInputRegistration(callback, InputType.Pointer, RegistrationType.Registered, comment));
        }

        /// <summary>
        /// Unregister callback for any pointer used. This function 
        /// bypasses registrations made with RegisterPointerDown/Up/Drag.
        /// </summary>
        /// <param name="callback"></param>
        public void UnregisterAnyPointer(DelegateNoArgument callback)
        {
            _onAnyPointer -= callback;

            if (AnyRegistrationChanged != null)
                AnyRegistrationChanged.Invoke(new AnyInputRegistration(callback, InputType.Pointer, RegistrationType.Unregistered, null));
        }

        /// <summary>
        /// Register callback for any key used. This function 
        /// bypasses registrations made with RegisterKey and is more
        /// suitable to check for key down events.
        /// </summary>
        /// <param name="callback"></param>
        public void RegisterAnyRegisteredKey(DelegateNoArgument callback, string comment = null)
        {
            _onAnyRegisteredKey += callback;

            if (AnyRegistrationChanged != null)
                AnyRegistrationChanged.Invoke(new AnyInputRegistration(callback, InputType.Key, RegistrationType.Registered, comment));
        }

        /// <summary>
        /// Unregister callback for any key used. This function 
        /// bypasses registrations made with RegisterKey.
        /// </summary>
        /// <param name="callback"></param>
        public void UnregisterAnyRegisteredKey(DelegateNoArgument callback)
        {
            _onAnyRegisteredKey -= callback;

            if (AnyRegistrationChanged != null)
                AnyRegistrationChanged.Invoke(new AnyInputRegistration(callback, InputType.Key, RegistrationType.Unregistered, null));
        }
        /// <summary>
        /// Register callback for any axis used. This function 
        /// bypasses registrations made with RegisterAxis.
        /// </summary>
        /// <param name="callback"></param>
        public void RegisterAnyRegisteredAxis(DelegateNoArgument callback, string comment = null)
        {
            _onAnyRegisteredAxis += callback;

            if (AnyRegistrationChanged != null)
                AnyRegistrationChanged.Invoke(new AnyInputRegistration(callback, InputType.Axis, RegistrationType.Registered, comment));
        }

        /// <summary>
        /// Unregister callback for any axis used. This function 
        /// bypasses registrations made with RegisterAxis.
        /// </summary>
        /// <param name="callback"></param>
        public void UnregisterAnyRegisteredAxis(DelegateNoArgument callback)
        {
            _onAnyRegisteredAxis -= callback;

            if (AnyRegistrationChanged != null)
                AnyRegistrationChanged.Invoke(new AnyInputRegistration(callback, InputType.Axis, RegistrationType.Unregistered, null));
        }

        /// <summary>
        /// Register callback for any button used. This function 
        /// bypasses registrations made with RegisterButton and is more
        /// suitable to check for button down events.
        /// </summary>
        /// <param name="callback"></param>
        public void RegisterAnyRegisteredButton(DelegateNoArgument callback, string comment = null)
        {
            _onAnyRegisteredButton += callback;

            if (AnyRegistrationChanged != null)
                AnyRegistrationChanged.Invoke(new AnyInputRegistration(callback, InputType.Button, RegistrationType.Registered, comment));
        }

        /// <summary>
        /// Unregister callback for any button used. This function 
        /// bypasses registrations made with RegisterButton.
        /// </summary>
        /// <param name="callback"></param>
        public void UnregisterAnyRegisteredButton(DelegateNoArgument callback)
        {
            _onAnyRegisteredButton -= callback;

            if (AnyRegistrationChanged != null)
                AnyRegistrationChanged.Invoke(new AnyInputRegistration(callback, InputType.Button, RegistrationType.Unregistered, null));
        }
        #endregion
        #region Private events

        private void HandleResolutionChanged(object sender, ResolutionExtended resolution)
        {
            // The click threshold is a fraction of the screen width, clamped to at least 2 pixels,
            // then squared so IsClick can compare it against sqrMagnitude without a square root.
            // At 1920 wide the mouse gives 0.002 * 1920 = 3.84 px, squared 14.7456, and touch
            // gives 0.006 * 1920 = 11.52 px, squared 132.7104. At 800 wide the mouse gives 1.6 px,
            // which is raised to 2, squared 4.
            _fClickMouseThreshholdSqr = Mathf.Max(2f, _fClickMouseThreshhold * resolution.Width);
            _fClickMouseThreshholdSqr *= _fClickMouseThreshholdSqr;
            _fClickTouchThreshholdSqr = Mathf.Max(2f, _fClickTouchThreshhold * resolution.Width);
            _fClickTouchThreshholdSqr *= _fClickTouchThreshholdSqr;
        }

        void InvokePointerDown(object sender, PointerDownEventArgs arg)
        {
            // The list is copied before dispatch, so callbacks can register or unregister pointer
            // events while it runs without breaking the enumeration. Changes apply from the next
            // dispatch on.
            foreach (OrderedPointerDownEvent ev in _onPointerDownEvents.ToArray())
            {
                // Callbacks run in ascending order. While the args are in Block mode, only
                // callbacks registered with EEventReceive.Always are invoked.
                if (arg.PasshroughMode != EEventPasshrough.Block
                    || ev.ReceiveMode == EEventReceive.Always)
                    ev.Invoke(sender, arg);
            }
        }

        void InvokePointerUp(object sender, PointerUpEventArgs arg)
        {
            foreach (OrderedPointerUpEvent ev in _onPointerUpEvents.ToArray())
            {
                if (arg.PasshroughMode != EEventPasshrough.Block
                    || ev.ReceiveMode == EEventReceive.Always)
                    ev.Invoke(sender, arg);
            }
        }

        void InvokePointerDrag(object sender, PointerDragEventArgs arg)
        {
            foreach (OrderedPointerDragEvent ev in _onPointerDragEvents.ToArray())
            {
                if (arg.PasshroughMode != EEventPasshrough.Block
                    || ev.ReceiveMode == EEventReceive.Always)
                    ev.Invoke(sender, arg);
            }
        }

        void InvokePointerHold(object sender, PointerHoldEventArgs arg)
        {
            foreach (OrderedPointerHoldEvent ev in _onPointerHoldEvents.ToArray())
            {
                if (arg.PasshroughMode != EEventPasshrough.Block
                    || ev.ReceiveMode == EEventReceive.Always)
                    ev.Invoke(sender, arg);
            }
        }
        #endregion
        #region Getters

        /// <summary>
        /// Positive: pinch-out, Negative: pinch-in.
        /// </summary>
        /// <returns></returns>
        public float GetTouchPinch()
        {
            // On the frame the second finger lands, the stored distance is still 0 from the
            // previous frame. Returning 0 here keeps the first frame from reporting the full
            // finger distance as a pinch.
            if (Input.touchCount < 2
                || (Input.touchCount >= 2 && Input.GetTouch(1).phase == TouchPhase.Began))
            {
                return 0;
            }

            // The baseline is overwritten with the current distance at the end of
            // CheckPointerInput. Reading this later in the same frame therefore returns 0; it is
            // nonzero only when read earlier, for example from pointer callbacks. A distance of
            // 100 last frame and 120 now returns -20.
            float fTouch0To1MagnitudeNow = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
            return _fTouch0To1Magnitude - fTouch0To1MagnitudeNow;
        }

        /// <summary>
        /// Returns flags for either 
        /// <br/> - up to multiple mouse buttons down and no touch OR
        /// <br/> - multiple touch pointers down and no mouse button.
        /// </summary>
        /// <returns></returns>
        public EPointerID GetPointerIDsSinceFirstDown()
        {
            // Only touches that began feed this value; mouse buttons never do. It resets once no
            // touch remains.
            return _pidPointerSinceFirstDown;
        }

        /// <summary>
        /// Returns amount of either 
        /// <br/> - up to multiple mouse buttons down and no touch OR
        /// <br/> - multiple touch pointers down and no mouse button.
        /// </summary>
        /// <returns></returns>
        public int GetPointerCountSinceFirstDown()
        {
            // Touch count only, kept at its maximum until all touches end.
            return _iPointerSinceFirstDown;
        }
        #endregion
        #region Debug

        /// <summary>
        /// Pointer down events are initialized automatically at Awake. 
        /// This function allows to clear the events for testing another scene.
        /// </summary>
        public void DebugClearPointerDownEvents()
        {
            _onPointerDownEvents.Clear();
        }

        public void DebugPrintPointerDownEvents(string comment = "")
        {
            string str = comment + "\n";
            foreach (OrderedPointerDownEvent evt in _onPointerDownEvents)
            {
                str += evt.ToString() + "\n";
            }
            Debug.Log(str);
        }

        public void DebugPrintPointerUpEvents(string comment = "")
        {
            string str = comment + "\n";
            foreach (OrderedPointerUpEvent evt in _onPointerUpEvents)
            {
                str += evt.ToString() + "\n";
            }
            Debug.Log(str);
        }
        #endregion
    }

}
