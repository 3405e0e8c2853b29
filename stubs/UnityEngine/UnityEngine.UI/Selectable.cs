// Stand-in for UnityEngine.UI.Selectable (Unity UI package): the base of the interactive widgets. Tracks pointer inside/
// down and selection, works out its SelectionState (Disabled when it or a CanvasGroup above it is not interactable) and
// shows it through DoStateTransition: colour tint of the target graphic (a cross-fade), sprite swap, or animation (not run).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Selectable", 35)]
    [ExecuteAlways]
    [SelectionBase]
    [DisallowMultipleComponent]
    public partial class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler,
        IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition
        {
            None = 0,
            ColorTint = 1,
            SpriteSwap = 2,
            Animation = 3
        }

        protected enum SelectionState
        {
            Normal = 0,
            Highlighted = 1,
            Pressed = 2,
            Selected = 3,
            Disabled = 4
        }

        static readonly List<Selectable> s_Selectables = new List<Selectable>();

        [SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] SpriteState m_SpriteState;
        [SerializeField] AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        bool m_GroupsAllowInteraction = true;

        static List<Selectable> Alive()
        {
            s_Selectables.RemoveAll(s => !s.IsAlive);
            return s_Selectables;
        }

        public static Selectable[] allSelectablesArray
        {
            get { return Alive().ToArray(); }
        }

        public static int allSelectableCount
        {
            get { return Alive().Count; }
        }

        public static int AllSelectablesNoAlloc(Selectable[] selectables)
        {
            List<Selectable> all = Alive();
            int n = Mathf.Min(selectables.Length, all.Count);
            for (int i = 0; i < n; i++)
            {
                selectables[i] = all[i];
            }
            return n;
        }

        public Navigation navigation
        {
            get { return m_Navigation; }
            // This setter, and the spriteState and animationTriggers setters, rerun the state
            // transition even for an unchanged value; Unity's setters skip unchanged values.
            set { m_Navigation = value; OnSetProperty(); }
        }

        public Transition transition
        {
            get { return m_Transition; }
            set
            {
                if (m_Transition != value)
                {
                    m_Transition = value;
                    OnSetProperty();
                }
            }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set
            {
                if (m_Colors != value)
                {
                    m_Colors = value;
                    OnSetProperty();
                }
            }
        }

        public SpriteState spriteState
        {
            get { return m_SpriteState; }
            set { m_SpriteState = value; OnSetProperty(); }
        }

        public AnimationTriggers animationTriggers
        {
            get { return m_AnimationTriggers; }
            set { m_AnimationTriggers = value; OnSetProperty(); }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set
            {
                if (!ReferenceEquals(m_TargetGraphic, value))
                {
                    m_TargetGraphic = value;
                    OnSetProperty();
                }
            }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value)
                {
                    return;
                }
                m_Interactable = value;
                if (!m_Interactable && (object)EventSystem.current != null && ReferenceEquals(EventSystem.current.currentSelectedGameObject, gameObject))
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
                OnSetProperty();
            }
        }

        public Image image
        {
            get { return m_TargetGraphic as Image; }
            set { m_TargetGraphic = value; }
        }

        protected bool isPointerInside { get; set; }

        protected bool isPointerDown { get; set; }

        protected bool hasSelection { get; set; }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable())
                {
                    return SelectionState.Disabled;
                }
                if (isPointerDown)
                {
                    return SelectionState.Pressed;
                }
                if (hasSelection)
                {
                    return SelectionState.Selected;
                }
                if (isPointerInside)
                {
                    return SelectionState.Highlighted;
                }
                return SelectionState.Normal;
            }
        }

        public virtual bool IsInteractable()
        {
            return m_GroupsAllowInteraction && m_Interactable;
        }

        protected override void Awake()
        {
            base.Awake();
            if ((object)m_TargetGraphic == null)
            {
                m_TargetGraphic = GetComponent<Graphic>();
            }
        }

        protected override void OnCanvasGroupChanged()
        {
            bool allow = CanvasGroup.GroupsAllowInteraction(gameObject);
            if (allow != m_GroupsAllowInteraction)
            {
                m_GroupsAllowInteraction = allow;
                OnSetProperty();
            }
        }

        protected override void OnDidApplyAnimationProperties()
        {
            OnSetProperty();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Selectables.Contains(this))
            {
                s_Selectables.Add(this);
            }
            m_GroupsAllowInteraction = CanvasGroup.GroupsAllowInteraction(gameObject);
            isPointerDown = false;
            EventSystem es = EventSystem.current;
            hasSelection = (object)es != null && ReferenceEquals(es.currentSelectedGameObject, gameObject);
            DoStateTransition(currentSelectionState, true);
        }

        protected override void OnTransformParentChanged()
        {
            base.OnTransformParentChanged();
            OnCanvasGroupChanged();
        }

        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            InstantClearState();
            base.OnDisable();
        }

        protected virtual void InstantClearState()
        {
            isPointerInside = false;
            isPointerDown = false;
            hasSelection = false;
            switch (m_Transition)
            {
                case Transition.ColorTint:
                    StartColorTween(Color.white, true);
                    break;
                case Transition.SpriteSwap:
                    DoSpriteSwap(null);
                    break;
            }
        }

        /// <summary>
        /// Unity applies the transition instantly in the editor outside play mode and does not
        /// check IsActive here. This stub always fades and skips inactive components.
        /// </summary>
        void OnSetProperty()
        {
            if (IsActive())
            {
                DoStateTransition(currentSelectionState, false);
            }
        }

        /// <summary>
        /// Unity also returns early when IsInteractable is false, so pointer and selection events
        /// leave a non-interactable widget's look untouched. Here they still run DoStateTransition,
        /// which shows the Disabled state again.
        /// </summary>
        void EvaluateAndTransitionToSelectionState()
        {
            if (IsActive())
            {
                DoStateTransition(currentSelectionState, false);
            }
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            Color tint;
            Sprite sprite;
            switch (state)
            {
                case SelectionState.Highlighted:
                    tint = m_Colors.highlightedColor;
                    sprite = m_SpriteState.highlightedSprite;
                    break;
                case SelectionState.Pressed:
                    tint = m_Colors.pressedColor;
                    sprite = m_SpriteState.pressedSprite;
                    break;
                case SelectionState.Selected:
                    tint = m_Colors.selectedColor;
                    sprite = m_SpriteState.selectedSprite;
                    break;
                case SelectionState.Disabled:
                    tint = m_Colors.disabledColor;
                    sprite = m_SpriteState.disabledSprite;
                    break;
                default:
                    tint = m_Colors.normalColor;
                    sprite = null;
                    break;
            }
            switch (m_Transition)
            {
                case Transition.ColorTint:
                    StartColorTween(tint * m_Colors.colorMultiplier, instant);
                    break;
                case Transition.SpriteSwap:
                    DoSpriteSwap(sprite);
                    break;
            }
        }

        void StartColorTween(Color targetColor, bool instant)
        {
            if ((object)m_TargetGraphic == null || !m_TargetGraphic)
            {
                return;
            }
            m_TargetGraphic.CrossFadeColor(targetColor, instant ? 0f : m_Colors.fadeDuration, true, true);
        }

        void DoSpriteSwap(Sprite newSprite)
        {
            Image img = image;
            if ((object)img != null && img)
            {
                img.overrideSprite = newSprite;
            }
        }

        protected bool IsHighlighted()
        {
            return IsActive() && IsInteractable() && isPointerInside && !isPointerDown && !hasSelection;
        }

        protected bool IsPressed()
        {
            return IsActive() && IsInteractable() && isPointerDown;
        }

        // ---- navigation ----

        public virtual Selectable FindSelectable(Vector3 dir)
        {
            // Unity measures from the point on this rectangle's edge in the search direction, not
            // from its centre. It also supports wrap-around for horizontal or vertical navigation.
            // This stub always measures from the world centre and never wraps.
            dir = dir.normalized;
            Vector3 origin = WorldCentre(this);
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (Selectable s in Alive())
            {
                if (ReferenceEquals(s, this) || !s.IsInteractable() || !s.IsActive() || s.navigation.mode == Navigation.Mode.None)
                {
                    continue;
                }
                Vector3 to = WorldCentre(s) - origin;
                float along = Vector3.Dot(dir, to);
                if (along <= 0f)
                {
                    continue;
                }
                float score = along / to.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = s;
                }
            }
            return best;
        }

        static Vector3 WorldCentre(Selectable s)
        {
            RectTransform rt = s.transform as RectTransform;
            if ((object)rt == null)
            {
                return s.transform.position;
            }
            rt.SyncChain();
            return rt.TransformPoint(rt.rect.center);
        }

        Selectable FindAutomatic(Vector3 localDir, Navigation.Mode axisMode)
        {
            if ((m_Navigation.mode & axisMode) == 0)
            {
                return null;
            }
            return FindSelectable(transform.rotation * localDir);
        }

        public virtual Selectable FindSelectableOnLeft()
        {
            return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnLeft : FindAutomatic(Vector3.left, Navigation.Mode.Horizontal);
        }

        public virtual Selectable FindSelectableOnRight()
        {
            return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnRight : FindAutomatic(Vector3.right, Navigation.Mode.Horizontal);
        }

        public virtual Selectable FindSelectableOnUp()
        {
            return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnUp : FindAutomatic(Vector3.up, Navigation.Mode.Vertical);
        }

        public virtual Selectable FindSelectableOnDown()
        {
            return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnDown : FindAutomatic(Vector3.down, Navigation.Mode.Vertical);
        }

        void Navigate(AxisEventData eventData, Selectable sel)
        {
            if ((object)sel != null && sel && sel.IsActive())
            {
                eventData.selectedObject = sel.gameObject;
            }
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Right:
                    Navigate(eventData, FindSelectableOnRight());
                    break;
                case MoveDirection.Up:
                    Navigate(eventData, FindSelectableOnUp());
                    break;
                case MoveDirection.Left:
                    Navigate(eventData, FindSelectableOnLeft());
                    break;
                case MoveDirection.Down:
                    Navigate(eventData, FindSelectableOnDown());
                    break;
            }
        }

        // ---- pointer and selection ----

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            EventSystem es = EventSystem.current;
            if (IsInteractable() && m_Navigation.mode != Navigation.Mode.None && (object)es != null)
            {
                es.SetSelectedGameObject(gameObject, eventData);
            }
            isPointerDown = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            isPointerDown = false;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            isPointerInside = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            isPointerInside = false;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            hasSelection = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            hasSelection = false;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void Select()
        {
            EventSystem es = EventSystem.current;
            if ((object)es == null || es.alreadySelecting)
            {
                return;
            }
            es.SetSelectedGameObject(gameObject);
        }
    }
}
