// Stand-in for the UnityEngine.UI auto layout (Unity UI package): ILayoutElement/ILayoutController/ILayoutGroup/
// ILayoutSelfController/ILayoutIgnorer, LayoutUtility, LayoutElement, ContentSizeFitter, AspectRatioFitter and
// LayoutRebuilder (pending layout roots, rebuilt once a frame by the canvas or at once when forced).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public partial interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public partial interface ILayoutGroup : ILayoutController
    {
    }

    public partial interface ILayoutSelfController : ILayoutController
    {
    }

    public partial interface ILayoutIgnorer
    {
        bool ignoreLayout { get; }
    }

    public static partial class LayoutUtility
    {
        static bool Takes(Component c)
        {
            Behaviour b = c as Behaviour;
            return c.IsAlive && ((object)b == null || b.isActiveAndEnabled);
        }

        // The value of the highest-priority layout elements on the object that give one (>= 0), else defaultValue.
        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            ILayoutElement source;
            return GetLayoutProperty(rect, property, defaultValue, out source);
        }

        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue, out ILayoutElement source)
        {
            source = null;
            if ((object)rect == null || !rect)
            {
                return 0f;
            }
            float result = defaultValue;
            int priority = int.MinValue;
            foreach (Component c in rect.gameObject.GetComponents<Component>())
            {
                ILayoutElement e = c as ILayoutElement;
                if (e == null || !Takes(c))
                {
                    continue;
                }
                int p = e.layoutPriority;
                if (p < priority)
                {
                    continue;
                }
                float v = property(e);
                if (v < 0f)
                {
                    continue;
                }
                if (p > priority)
                {
                    result = v;
                    priority = p;
                    source = e;
                }
                else if (v > result)
                {
                    result = v;
                    source = e;
                }
            }
            return result;
        }

        internal static bool IgnoresLayout(RectTransform rect)
        {
            foreach (Component c in rect.gameObject.GetComponents<Component>())
            {
                ILayoutIgnorer ignorer = c as ILayoutIgnorer;
                if (ignorer != null && Takes(c) && ignorer.ignoreLayout)
                {
                    return true;
                }
            }
            return false;
        }

        public static float GetMinWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.minWidth, 0f); }
        public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.minHeight, 0f); }
        public static float GetPreferredWidth(RectTransform rect) { return Mathf.Max(GetMinWidth(rect), GetLayoutProperty(rect, e => e.preferredWidth, 0f)); }
        public static float GetPreferredHeight(RectTransform rect) { return Mathf.Max(GetMinHeight(rect), GetLayoutProperty(rect, e => e.preferredHeight, 0f)); }
        public static float GetFlexibleWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleWidth, 0f); }
        public static float GetFlexibleHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleHeight, 0f); }

        public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }
        public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }
        public static float GetFlexibleSize(RectTransform rect, int axis) { return axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect); }
    }

    [AddComponentMenu("Layout/Layout Element", 140)]
    [RequireComponent(typeof(RectTransform))]
    [ExecuteAlways]
    public partial class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField] bool m_IgnoreLayout;
        [SerializeField] float m_MinWidth = -1f;
        [SerializeField] float m_MinHeight = -1f;
        [SerializeField] float m_PreferredWidth = -1f;
        [SerializeField] float m_PreferredHeight = -1f;
        [SerializeField] float m_FlexibleWidth = -1f;
        [SerializeField] float m_FlexibleHeight = -1f;
        [SerializeField] int m_LayoutPriority = 1;

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; SetDirty(); } }
        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; SetDirty(); } }
        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; SetDirty(); } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; SetDirty(); } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; SetDirty(); } }
        public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; SetDirty(); } }
        public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; SetDirty(); } }
        public virtual int layoutPriority { get { return m_LayoutPriority; } set { m_LayoutPriority = value; SetDirty(); } }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            SetDirty();
            base.OnDisable();
        }

        protected override void OnTransformParentChanged()
        {
            SetDirty();
        }

        protected void SetDirty()
        {
            if (IsActive())
            {
                LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
            }
        }
    }

    [AddComponentMenu("Layout/Content Size Fitter", 141)]
    [RequireComponent(typeof(RectTransform))]
    [ExecuteAlways]
    public partial class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode
        {
            Unconstrained = 0,
            MinSize = 1,
            PreferredSize = 2
        }

        [SerializeField] protected FitMode m_HorizontalFit = FitMode.Unconstrained;
        [SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;

        public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; SetDirty(); } }
        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; SetDirty(); } }

        RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            SetDirty();
            base.OnDisable();
        }

        void Fit(int axis)
        {
            FitMode mode = axis == 0 ? m_HorizontalFit : m_VerticalFit;
            if (mode == FitMode.Unconstrained)
            {
                return;
            }
            float size = mode == FitMode.MinSize ? LayoutUtility.GetMinSize(rectTransform, axis) : LayoutUtility.GetPreferredSize(rectTransform, axis);
            rectTransform.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
        }

        public virtual void SetLayoutHorizontal()
        {
            Fit(0);
        }

        public virtual void SetLayoutVertical()
        {
            Fit(1);
        }

        protected void SetDirty()
        {
            if (IsActive())
            {
                LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            }
        }
    }

    [AddComponentMenu("Layout/Aspect Ratio Fitter", 142)]
    [RequireComponent(typeof(RectTransform))]
    [ExecuteAlways]
    [DisallowMultipleComponent]
    public partial class AspectRatioFitter : UIBehaviour, ILayoutSelfController
    {
        public enum AspectMode
        {
            None = 0,
            WidthControlsHeight = 1,
            HeightControlsWidth = 2,
            FitInParent = 3,
            EnvelopeParent = 4
        }

        [SerializeField] AspectMode m_AspectMode = AspectMode.None;
        [SerializeField] float m_AspectRatio = 1f;

        public AspectMode aspectMode { get { return m_AspectMode; } set { m_AspectMode = value; UpdateRect(); } }
        public float aspectRatio { get { return m_AspectRatio; } set { m_AspectRatio = value; UpdateRect(); } }

        RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateRect();
        }

        protected override void OnTransformParentChanged()
        {
            UpdateRect();
        }

        // Sizes the rectangle to the aspect ratio (width / height) as the mode says.
        void UpdateRect()
        {
            RectTransform rt = rectTransform;
            if (!IsActive() || (object)rt == null || m_AspectRatio <= 0f)
            {
                return;
            }
            switch (m_AspectMode)
            {
                case AspectMode.WidthControlsHeight:
                    rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rt.rect.width / m_AspectRatio);
                    break;
                case AspectMode.HeightControlsWidth:
                    rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rt.rect.height * m_AspectRatio);
                    break;
                case AspectMode.FitInParent:
                case AspectMode.EnvelopeParent:
                {
                    RectTransform parent = rt.parent as RectTransform;
                    Vector2 parentSize = (object)parent != null ? parent.rect.size : Vector2.zero;
                    Vector2 size = parentSize;
                    bool widthLimits = parentSize.y * m_AspectRatio < parentSize.x;
                    if (widthLimits == (m_AspectMode == AspectMode.FitInParent))
                    {
                        size.x = parentSize.y * m_AspectRatio;
                    }
                    else
                    {
                        size.y = parentSize.x / m_AspectRatio;
                    }
                    rt.anchorMin = Vector2.zero;
                    rt.anchorMax = Vector2.one;
                    rt.anchoredPosition = Vector2.zero;
                    rt.sizeDelta = size - parentSize;
                    break;
                }
            }
        }

        public virtual void SetLayoutHorizontal()
        {
        }

        public virtual void SetLayoutVertical()
        {
        }

        /// <summary>
        /// Always true in this stub; Unity returns false when the object is a root canvas that is
        /// not in world space.
        /// </summary>
        public bool IsComponentValidOnObject()
        {
            return true;
        }

        /// <summary>
        /// Always true in this stub; Unity returns false for FitInParent or EnvelopeParent when the
        /// object has no parent.
        /// </summary>
        public bool IsAspectModeValid()
        {
            return true;
        }
    }

    public partial class LayoutRebuilder
    {
        static readonly List<RectTransform> s_Pending = new List<RectTransform>();
        static bool s_Rebuilding;

        static bool Takes(Component c)
        {
            Behaviour b = c as Behaviour;
            return c.IsAlive && ((object)b == null || b.isActiveAndEnabled);
        }

        static bool Has<T>(RectTransform rt) where T : class
        {
            foreach (Component c in rt.m_GameObject.m_Components)
            {
                if (c is T && Takes(c))
                {
                    return true;
                }
            }
            return false;
        }

        // Queues the topmost layout root above rect (the chain of layout groups it sits in).
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (s_Rebuilding || (object)rect == null || !rect.IsAlive || (object)rect.m_GameObject == null)
            {
                return;
            }
            RectTransform root = Has<ILayoutController>(rect) ? rect : null;
            for (RectTransform p = rect.m_Parent as RectTransform; (object)p != null; p = p.m_Parent as RectTransform)
            {
                if (!Has<ILayoutGroup>(p))
                {
                    break;
                }
                root = p;
            }
            if ((object)root != null && !s_Pending.Contains(root))
            {
                s_Pending.Add(root);
            }
        }

        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if ((object)layoutRoot == null || !layoutRoot.IsAlive)
            {
                return;
            }
            // Removes any queued rebuild of this root, so it is not rebuilt again at the next
            // pending pass; Unity's forced rebuild leaves a queued rebuild in place.
            s_Pending.Remove(layoutRoot);
            Rebuild(layoutRoot);
        }

        internal static void RebuildPending()
        {
            if (s_Pending.Count == 0)
            {
                return;
            }
            RectTransform[] roots = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (RectTransform root in roots)
            {
                if (root.IsAlive && root.m_GameObject.activeInHierarchy)
                {
                    Rebuild(root);
                }
            }
        }

        static void Rebuild(RectTransform root)
        {
            bool was = s_Rebuilding;
            s_Rebuilding = true;
            try
            {
                Calculate(root, e => e.CalculateLayoutInputHorizontal());
                Control(root, c => c.SetLayoutHorizontal());
                Calculate(root, e => e.CalculateLayoutInputVertical());
                Control(root, c => c.SetLayoutVertical());
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Rebuilding = was;
            }
        }

        // Children first, so that a group knows its children's sizes.
        static void Calculate(RectTransform rt, Action<ILayoutElement> action)
        {
            if (!rt.m_GameObject.activeInHierarchy)
            {
                return;
            }
            // Descends into every child; Unity skips the whole subtree when the object has no
            // enabled layout element and no layout group.
            foreach (Transform child in rt.m_Children.ToArray())
            {
                RectTransform crt = child as RectTransform;
                if ((object)crt != null)
                {
                    Calculate(crt, action);
                }
            }
            foreach (Component c in rt.m_GameObject.m_Components.ToArray())
            {
                ILayoutElement e = c as ILayoutElement;
                if (e != null && Takes(c))
                {
                    action(e);
                }
            }
        }

        // Parents first: an object's own size (self controllers), then its group places the children.
        static void Control(RectTransform rt, Action<ILayoutController> action)
        {
            if (!rt.m_GameObject.activeInHierarchy)
            {
                return;
            }
            Component[] components = rt.m_GameObject.m_Components.ToArray();
            foreach (Component c in components)
            {
                if (c is ILayoutSelfController self && Takes(c))
                {
                    action(self);
                }
            }
            foreach (Component c in components)
            {
                if (c is ILayoutController controller && !(c is ILayoutSelfController) && Takes(c))
                {
                    action(controller);
                }
            }
            // Descends into every child; Unity goes on into the children only from an object that
            // has an enabled layout controller.
            foreach (Transform child in rt.m_Children.ToArray())
            {
                RectTransform crt = child as RectTransform;
                if ((object)crt != null)
                {
                    Control(crt, action);
                }
            }
        }
    }
}
