// Stand-in for UnityEngine.UI.Slider and UnityEngine.UI.Scrollbar (Unity UI package): a value in a range set by code or by
// a left-button press/drag at a position within the handle's container (fill and handle rectangles follow the value);
// arrow-key moves step it. A scrollbar is the same over 0..1 with a handle size and optional steps.
using System;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Slider", 34)]
    [RequireComponent(typeof(RectTransform))]
    public partial class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction
        {
            LeftToRight = 0,
            RightToLeft = 1,
            BottomToTop = 2,
            TopToBottom = 3
        }

        [Serializable]
        public partial class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] RectTransform m_FillRect;
        [SerializeField] RectTransform m_HandleRect;
        [SerializeField] Direction m_Direction = Direction.LeftToRight;
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        Vector2 m_Offset = Vector2.zero;

        protected Slider()
        {
        }

        public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; UpdateVisuals(); } }
        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; UpdateVisuals(); } }
        public Direction direction { get { return m_Direction; } set { m_Direction = value; UpdateVisuals(); } }

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                if (m_MinValue == value)
                {
                    return;
                }
                m_MinValue = value;
                Set(m_Value);
                UpdateVisuals();
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                if (m_MaxValue == value)
                {
                    return;
                }
                m_MaxValue = value;
                Set(m_Value);
                UpdateVisuals();
            }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set
            {
                if (m_WholeNumbers == value)
                {
                    return;
                }
                m_WholeNumbers = value;
                Set(m_Value);
                UpdateVisuals();
            }
        }

        public virtual float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        public float normalizedValue
        {
            get
            {
                if (Mathf.Approximately(minValue, maxValue))
                {
                    return 0f;
                }
                return Mathf.InverseLerp(minValue, maxValue, value);
            }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        float stepSize
        {
            get { return m_WholeNumbers ? 1f : (maxValue - minValue) * 0.1f; }
        }

        Axis axis
        {
            get { return (m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft) ? Axis.Horizontal : Axis.Vertical; }
        }

        bool reverseValue
        {
            get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; }
        }

        enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        protected virtual float ClampValue(float input)
        {
            float v = Mathf.Clamp(input, minValue, maxValue);
            if (m_WholeNumbers)
            {
                v = Mathf.Round(v);
            }
            return v;
        }

        void Set(float input)
        {
            Set(input, true);
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            UpdateVisuals();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(newValue);
            }
        }

        public void SetDirection(Direction direction, bool includeRectLayouts)
        {
            // The includeRectLayouts argument is ignored and only the direction changes. When it
            // is true, Unity also flips the slider's RectTransform layout across axes and along
            // the axis to match the new direction.
            m_Direction = direction;
            UpdateVisuals();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Set(m_Value, false);
            UpdateVisuals();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            if (IsActive())
            {
                UpdateVisuals();
            }
        }

        // The fill spans from the start to the value, the handle sits at the value (in anchor terms).
        void UpdateVisuals()
        {
            int i = (int)axis;
            float n = normalizedValue;
            // Only the fill's anchors are set. Unity instead sets fillAmount to the normalized
            // value when the fill rectangle holds a filled Image, and it also marks the anchors it
            // sets as driven.
            if ((object)m_FillRect != null && m_FillRect)
            {
                Vector2 min = Vector2.zero;
                Vector2 max = Vector2.one;
                if (reverseValue)
                {
                    min[i] = 1f - n;
                }
                else
                {
                    max[i] = n;
                }
                m_FillRect.anchorMin = min;
                m_FillRect.anchorMax = max;
            }
            if ((object)m_HandleRect != null && m_HandleRect)
            {
                Vector2 min = Vector2.zero;
                Vector2 max = Vector2.one;
                float at = reverseValue ? 1f - n : n;
                min[i] = at;
                max[i] = at;
                m_HandleRect.anchorMin = min;
                m_HandleRect.anchorMax = max;
            }
        }

        RectTransform ClickRect()
        {
            if ((object)m_HandleRect != null && m_HandleRect && m_HandleRect.parent is RectTransform hc)
            {
                return hc;
            }
            if ((object)m_FillRect != null && m_FillRect && m_FillRect.parent is RectTransform fc)
            {
                return fc;
            }
            // With neither a handle nor a fill parent, the slider's own rectangle takes clicks and
            // drags. Unity then ignores presses and drags instead.
            return transform as RectTransform;
        }

        // The value at the pointer's position within the click rectangle.
        void UpdateDrag(PointerEventData eventData, Camera cam)
        {
            RectTransform clickRect = ClickRect();
            int i = (int)axis;
            if ((object)clickRect == null || clickRect.rect.size[i] <= 0f)
            {
                return;
            }
            Vector2 local;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(clickRect, eventData.position, cam, out local))
            {
                return;
            }
            local -= clickRect.rect.position;
            float v = Mathf.Clamp01((local - m_Offset)[i] / clickRect.rect.size[i]);
            normalizedValue = reverseValue ? 1f - v : v;
        }

        bool MayDrag(PointerEventData eventData)
        {
            return IsActive() && IsInteractable() && eventData.button == PointerEventData.InputButton.Left;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!MayDrag(eventData))
            {
                return;
            }
            base.OnPointerDown(eventData);
            m_Offset = Vector2.zero;
            if ((object)m_HandleRect != null && m_HandleRect
                && RectTransformUtility.RectangleContainsScreenPoint(m_HandleRect, eventData.position, eventData.enterEventCamera))
            {
                Vector2 local;
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(m_HandleRect, eventData.position, eventData.pressEventCamera, out local))
                {
                    m_Offset = local;
                }
            }
            else
            {
                UpdateDrag(eventData, eventData.pressEventCamera);
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!MayDrag(eventData))
            {
                return;
            }
            UpdateDrag(eventData, eventData.pressEventCamera);
        }

        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                base.OnMove(eventData);
                return;
            }
            // Steps whenever the move runs along the slider's axis. Unity first looks for a
            // navigation neighbour in that direction and moves selection there if one exists,
            // stepping only when there is none.
            int step = 0;
            if (axis == Axis.Horizontal && (eventData.moveDir == MoveDirection.Left || eventData.moveDir == MoveDirection.Right))
            {
                step = eventData.moveDir == MoveDirection.Right ? 1 : -1;
            }
            else if (axis == Axis.Vertical && (eventData.moveDir == MoveDirection.Up || eventData.moveDir == MoveDirection.Down))
            {
                step = eventData.moveDir == MoveDirection.Up ? 1 : -1;
            }
            if (step == 0)
            {
                base.OnMove(eventData);
                return;
            }
            Set(reverseValue ? value - step * stepSize : value + step * stepSize);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            eventData.useDragThreshold = false;
        }
    }

    [AddComponentMenu("UI/Scrollbar", 36)]
    [RequireComponent(typeof(RectTransform))]
    public partial class Scrollbar : Selectable, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction
        {
            LeftToRight = 0,
            RightToLeft = 1,
            BottomToTop = 2,
            TopToBottom = 3
        }

        [Serializable]
        public partial class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField] RectTransform m_HandleRect;
        [SerializeField] Direction m_Direction = Direction.LeftToRight;
        [Range(0f, 1f)] [SerializeField] float m_Value;
        [Range(0f, 1f)] [SerializeField] float m_Size = 0.2f;
        [Range(0, 11)] [SerializeField] int m_NumberOfSteps;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

        Vector2 m_Offset = Vector2.zero;

        protected Scrollbar()
        {
        }

        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; UpdateVisuals(); } }
        public Direction direction { get { return m_Direction; } set { m_Direction = value; UpdateVisuals(); } }

        public float value
        {
            get
            {
                float v = m_Value;
                if (m_NumberOfSteps > 1)
                {
                    v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
                }
                return v;
            }
            set { Set(value); }
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); UpdateVisuals(); }
        }

        public int numberOfSteps
        {
            get { return m_NumberOfSteps; }
            set { m_NumberOfSteps = value; Set(m_Value); UpdateVisuals(); }
        }

        public ScrollEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        float stepSize
        {
            get { return m_NumberOfSteps > 1 ? 1f / (m_NumberOfSteps - 1) : 0.1f; }
        }

        int axis
        {
            get { return (m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft) ? 0 : 1; }
        }

        bool reverseValue
        {
            get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; }
        }

        void Set(float input)
        {
            Set(input, true);
        }

        void Set(float input, bool sendCallback)
        {
            float old = m_Value;
            m_Value = Mathf.Clamp01(input);
            if (old == value)
            {
                return;
            }
            UpdateVisuals();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(value);
            }
        }

        public void SetDirection(Direction direction, bool includeRectLayouts)
        {
            // As on Slider, includeRectLayouts is ignored here, while Unity flips the scrollbar's
            // layout when it is true.
            m_Direction = direction;
            UpdateVisuals();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Set(m_Value, false);
            UpdateVisuals();
        }

        void UpdateVisuals()
        {
            if ((object)m_HandleRect == null || !m_HandleRect)
            {
                return;
            }
            Vector2 min = Vector2.zero;
            Vector2 max = Vector2.one;
            float movement = Mathf.Clamp01(value) * (1f - m_Size);
            if (reverseValue)
            {
                min[axis] = 1f - movement - m_Size;
                max[axis] = 1f - movement;
            }
            else
            {
                min[axis] = movement;
                max[axis] = movement + m_Size;
            }
            m_HandleRect.anchorMin = min;
            m_HandleRect.anchorMax = max;
        }

        RectTransform ContainerRect()
        {
            if ((object)m_HandleRect != null && m_HandleRect && m_HandleRect.parent is RectTransform c)
            {
                return c;
            }
            // Falling back to the scrollbar's own rectangle differs from Unity, which does nothing
            // on a drag when the handle has no RectTransform parent.
            return transform as RectTransform;
        }

        void UpdateDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            RectTransform container = ContainerRect();
            Vector2 local;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(container, eventData.position, eventData.pressEventCamera, out local))
            {
                return;
            }
            float containerLength = container.rect.size[axis];
            float handleLength = containerLength * m_Size;
            float handleStart = local[axis] - m_Offset[axis] - container.rect.position[axis] - handleLength * 0.5f;
            float length = containerLength - handleLength;
            if (length <= 0f)
            {
                // When the handle fills the whole container, this stub resets the value to 0.
                // Unity leaves the value as it is.
                Set(0f);
                return;
            }
            float v = Mathf.Clamp01(handleStart / length);
            Set(reverseValue ? 1f - v : v);
        }

        bool MayDrag(PointerEventData eventData)
        {
            return IsActive() && IsInteractable() && eventData.button == PointerEventData.InputButton.Left;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!MayDrag(eventData) || (object)m_HandleRect == null || !m_HandleRect)
            {
                return;
            }
            m_Offset = Vector2.zero;
            Vector2 local;
            if (RectTransformUtility.RectangleContainsScreenPoint(m_HandleRect, eventData.position, eventData.enterEventCamera)
                && RectTransformUtility.ScreenPointToLocalPointInRectangle(m_HandleRect, eventData.position, eventData.pressEventCamera, out local))
            {
                m_Offset = local - m_HandleRect.rect.center;
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!MayDrag(eventData))
            {
                return;
            }
            UpdateDrag(eventData);
        }

        // A press beside the handle pages the value one handle size towards the pointer.
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!MayDrag(eventData))
            {
                return;
            }
            base.OnPointerDown(eventData);
            if ((object)m_HandleRect == null || !m_HandleRect
                || RectTransformUtility.RectangleContainsScreenPoint(m_HandleRect, eventData.position, eventData.enterEventCamera))
            {
                return;
            }
            Vector2 local;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(m_HandleRect, eventData.position, eventData.pressEventCamera, out local))
            {
                return;
            }
            float towards = local[axis] < m_HandleRect.rect.center[axis] ? -1f : 1f;
            if (reverseValue)
            {
                towards = -towards;
            }
            // A press pages only once here. Unity keeps paging about once a frame while the button
            // stays down beside the handle, and stops on release or when a drag begins.
            float pageSize = m_Size > 0f ? m_Size : 0.1f;
            Set(Mathf.Clamp01(value + towards * pageSize));
        }

        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                base.OnMove(eventData);
                return;
            }
            // As on Slider, this steps along the axis without first moving selection to a
            // neighbour in that direction, as Unity does when one exists.
            int step = 0;
            if (axis == 0 && (eventData.moveDir == MoveDirection.Left || eventData.moveDir == MoveDirection.Right))
            {
                step = eventData.moveDir == MoveDirection.Right ? 1 : -1;
            }
            else if (axis == 1 && (eventData.moveDir == MoveDirection.Up || eventData.moveDir == MoveDirection.Down))
            {
                step = eventData.moveDir == MoveDirection.Up ? 1 : -1;
            }
            if (step == 0)
            {
                base.OnMove(eventData);
                return;
            }
            Set(Mathf.Clamp01(reverseValue ? value - step * stepSize : value + step * stepSize));
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            eventData.useDragThreshold = false;
        }
    }
}
