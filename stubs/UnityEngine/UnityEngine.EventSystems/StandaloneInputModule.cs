// Stand-in for UnityEngine.EventSystems.StandaloneInputModule (Unity UI package): each frame turns the stand-in's touches,
// or else its mouse (left, right, middle buttons and the wheel), into pointer events, and sends update, move (arrow
// keys), submit and cancel events to the selected object.
namespace UnityEngine.EventSystems
{
    public partial class StandaloneInputModule : PointerInputModule
    {
        [SerializeField] string m_HorizontalAxis = "Horizontal";
        [SerializeField] string m_VerticalAxis = "Vertical";
        [SerializeField] string m_SubmitButton = "Submit";
        [SerializeField] string m_CancelButton = "Cancel";
        [SerializeField] float m_InputActionsPerSecond = 10f;
        [SerializeField] float m_RepeatDelay = 0.5f;
        [SerializeField] bool m_ForceModuleActive;

        Vector2 m_LastMousePosition;
        Vector2 m_MousePosition;

        public string horizontalAxis { get { return m_HorizontalAxis; } set { m_HorizontalAxis = value; } }
        public string verticalAxis { get { return m_VerticalAxis; } set { m_VerticalAxis = value; } }
        public string submitButton { get { return m_SubmitButton; } set { m_SubmitButton = value; } }
        public string cancelButton { get { return m_CancelButton; } set { m_CancelButton = value; } }
        public float inputActionsPerSecond { get { return m_InputActionsPerSecond; } set { m_InputActionsPerSecond = value; } }
        public float repeatDelay { get { return m_RepeatDelay; } set { m_RepeatDelay = value; } }
        public bool forceModuleActive { get { return m_ForceModuleActive; } set { m_ForceModuleActive = value; } }

        public override void UpdateModule()
        {
            m_LastMousePosition = m_MousePosition;
            m_MousePosition = Input.mousePosition;
        }

        public override bool IsModuleSupported()
        {
            return m_ForceModuleActive || Input.mousePresent || Input.touchSupported;
        }

        public override bool ShouldActivateModule()
        {
            // Activation here needs only what the base class checks. Unity also requires
            // forceModuleActive or some input this frame, such as a submit or cancel press, a
            // navigation axis off zero, mouse movement, a left click or a touch.
            return base.ShouldActivateModule();
        }

        public override void ActivateModule()
        {
            base.ActivateModule();
            m_MousePosition = Input.mousePosition;
            m_LastMousePosition = m_MousePosition;
            if ((object)eventSystem == null)
            {
                return;
            }
            GameObject toSelect = eventSystem.currentSelectedGameObject;
            if ((object)toSelect == null)
            {
                toSelect = eventSystem.firstSelectedGameObject;
            }
            eventSystem.SetSelectedGameObject(toSelect, GetBaseEventData());
        }

        public override void DeactivateModule()
        {
            base.DeactivateModule();
            ClearSelection();
        }

        public override void Process()
        {
            if ((object)eventSystem == null)
            {
                return;
            }
            bool used = SendUpdateEventToSelectedObject();
            if (eventSystem.sendNavigationEvents)
            {
                if (!used)
                {
                    used = SendMoveEventToSelectedObject();
                }
                if (!used)
                {
                    SendSubmitEventToSelectedObject();
                }
            }
            if (!ProcessTouchEvents() && Input.mousePresent)
            {
                ProcessMouseEvent();
            }
        }

        protected bool SendUpdateEventToSelectedObject()
        {
            GameObject selected = eventSystem.currentSelectedGameObject;
            if ((object)selected == null)
            {
                return false;
            }
            BaseEventData data = GetBaseEventData();
            ExecuteEvents.Execute(selected, data, ExecuteEvents.updateSelectedHandler);
            return data.used;
        }

        protected bool SendSubmitEventToSelectedObject()
        {
            GameObject selected = eventSystem.currentSelectedGameObject;
            if ((object)selected == null)
            {
                return false;
            }
            BaseEventData data = GetBaseEventData();
            if (Input.GetButtonDown(m_SubmitButton))
            {
                ExecuteEvents.Execute(selected, data, ExecuteEvents.submitHandler);
            }
            if (Input.GetButtonDown(m_CancelButton))
            {
                ExecuteEvents.Execute(selected, data, ExecuteEvents.cancelHandler);
            }
            return data.used;
        }

        // One move per arrow key press.
        protected bool SendMoveEventToSelectedObject()
        {
            GameObject selected = eventSystem.currentSelectedGameObject;
            if ((object)selected == null)
            {
                return false;
            }
            float x = 0f;
            float y = 0f;
            // The axis names, repeatDelay and inputActionsPerSecond are never read here. Only a
            // fresh arrow key press moves, and only the first of left, right, up and down that is
            // found, while Unity reads the named axes and repeats held input.
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                x = -1f;
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                x = 1f;
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                y = 1f;
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                y = -1f;
            }
            if (x == 0f && y == 0f)
            {
                return false;
            }
            AxisEventData axisEventData = GetAxisEventData(x, y, 0.6f);
            if (axisEventData.moveDir != MoveDirection.None)
            {
                ExecuteEvents.Execute(selected, axisEventData, ExecuteEvents.moveHandler);
            }
            return axisEventData.used;
        }

        protected bool ProcessTouchEvents()
        {
            int count = Input.touchCount;
            for (int i = 0; i < count; i++)
            {
                Touch touch = Input.GetTouch(i);
                bool pressed;
                bool released;
                PointerEventData data = GetTouchPointerEventData(touch, out pressed, out released);
                GameObject currentOverGo = data.pointerCurrentRaycast.gameObject;
                if (pressed)
                {
                    if (!ReferenceEquals(data.pointerEnter, currentOverGo))
                    {
                        HandlePointerExitAndEnter(data, currentOverGo);
                    }
                    PressPointer(data, currentOverGo);
                }
                if (released)
                {
                    ReleasePointer(data, currentOverGo);
                    HandlePointerExitAndEnter(data, null);
                    RemovePointerData(data);
                }
                else
                {
                    ProcessMove(data);
                    ProcessDrag(data);
                }
            }
            return count > 0;
        }

        PointerEventData MouseData(int id, PointerEventData.InputButton button, PointerEventData source)
        {
            PointerEventData data;
            GetPointerData(id, out data, true);
            data.Reset();
            data.button = button;
            data.position = source.position;
            data.delta = source.delta;
            data.scrollDelta = source.scrollDelta;
            // pointerEnter is not copied from the left button's data, so the right and middle data
            // keep their own hover state. Unity copies it along with the position, the deltas and
            // the raycast.
            data.pointerCurrentRaycast = source.pointerCurrentRaycast;
            return data;
        }

        protected void ProcessMouseEvent()
        {
            PointerEventData left;
            bool created = GetPointerData(kMouseLeftId, out left, true);
            left.Reset();
            Vector2 position = Input.mousePosition;
            left.delta = created ? Vector2.zero : position - left.position;
            left.position = position;
            left.scrollDelta = Input.mouseScrollDelta;
            left.button = PointerEventData.InputButton.Left;
            left.pointerCurrentRaycast = RaycastPointer(left);

            PointerEventData right = MouseData(kMouseRightId, PointerEventData.InputButton.Right, left);
            PointerEventData middle = MouseData(kMouseMiddleId, PointerEventData.InputButton.Middle, left);

            ProcessMouseButton(left, 0);
            ProcessMove(left);
            ProcessDrag(left);
            ProcessMouseButton(right, 1);
            ProcessDrag(right);
            ProcessMouseButton(middle, 2);
            ProcessDrag(middle);

            if (left.IsScrolling())
            {
                GameObject scrollHandler = ExecuteEvents.GetEventHandler<IScrollHandler>(left.pointerCurrentRaycast.gameObject);
                ExecuteEvents.ExecuteHierarchy(scrollHandler, left, ExecuteEvents.scrollHandler);
            }
        }

        void ProcessMouseButton(PointerEventData data, int button)
        {
            GameObject currentOverGo = data.pointerCurrentRaycast.gameObject;
            if (Input.GetMouseButtonDown(button))
            {
                PressPointer(data, currentOverGo);
            }
            if (Input.GetMouseButtonUp(button))
            {
                ReleasePointer(data, currentOverGo);
                // Only the left button refreshes enter and exit on release here, while Unity does
                // this for whichever button was released.
                if (button == 0 && !ReferenceEquals(currentOverGo, data.pointerEnter))
                {
                    HandlePointerExitAndEnter(data, null);
                    HandlePointerExitAndEnter(data, currentOverGo);
                }
            }
        }
    }
}
