// Stand-in for UnityEngine.UI.LayoutGroup, HorizontalLayoutGroup, VerticalLayoutGroup and GridLayoutGroup (Unity UI
// package): place the active children (not ignoring layout) in a row, a column or a grid within the padding, sized from
// their layout elements when the group controls their size, spreading the surplus to the flexible ones.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [ExecuteAlways]
    [RequireComponent(typeof(RectTransform))]
    public abstract partial class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        Vector2 m_TotalMinSize;
        Vector2 m_TotalPreferredSize;
        Vector2 m_TotalFlexibleSize;

        /// <summary>
        /// This setter, like every property setter in these layout classes, marks the layout dirty
        /// even when the new value equals the old one; Unity's setters return without dirtying when
        /// the value is unchanged.
        /// </summary>
        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; SetDirty(); } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; SetDirty(); } }

        protected RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        protected List<RectTransform> rectChildren
        {
            get { return m_RectChildren; }
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            foreach (Transform child in rectTransform.m_Children)
            {
                RectTransform rt = child as RectTransform;
                if ((object)rt != null && rt.m_GameObject.activeInHierarchy && !LayoutUtility.IgnoresLayout(rt))
                {
                    m_RectChildren.Add(rt);
                }
            }
        }

        public abstract void CalculateLayoutInputVertical();

        public virtual float minWidth { get { return m_TotalMinSize.x; } }
        public virtual float preferredWidth { get { return m_TotalPreferredSize.x; } }
        public virtual float flexibleWidth { get { return m_TotalFlexibleSize.x; } }
        public virtual float minHeight { get { return m_TotalMinSize.y; } }
        public virtual float preferredHeight { get { return m_TotalPreferredSize.y; } }
        public virtual float flexibleHeight { get { return m_TotalFlexibleSize.y; } }
        public virtual int layoutPriority { get { return 0; } }

        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected float GetTotalMinSize(int axis) { return m_TotalMinSize[axis]; }
        protected float GetTotalPreferredSize(int axis) { return m_TotalPreferredSize[axis]; }
        protected float GetTotalFlexibleSize(int axis) { return m_TotalFlexibleSize[axis]; }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMinSize[axis] = totalMin;
            m_TotalPreferredSize[axis] = totalPreferred;
            m_TotalFlexibleSize[axis] = totalFlexible;
        }

        protected float PaddingStart(int axis)
        {
            return axis == 0 ? m_Padding.left : m_Padding.top;
        }

        protected float PaddingTotal(int axis)
        {
            return axis == 0 ? m_Padding.left + m_Padding.right : m_Padding.top + m_Padding.bottom;
        }

        // Where along the axis (0 start, 0.5 middle, 1 end) the child alignment puts the children.
        protected float GetAlignmentOnAxis(int axis)
        {
            int a = (int)m_ChildAlignment;
            return axis == 0 ? (a % 3) * 0.5f : (a / 3) * 0.5f;
        }

        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float available = rectTransform.rect.size[axis] - PaddingTotal(axis);
            float surplus = available - requiredSpaceWithoutPadding;
            return PaddingStart(axis) + surplus * GetAlignmentOnAxis(axis);
        }

        // Places a child from the left (axis 0) or top (axis 1) edge of this rectangle.
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
        {
            if ((object)rect == null)
            {
                return;
            }
            SetChildAlongAxis(rect, axis, pos, rect.sizeDelta[axis]);
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if ((object)rect == null)
            {
                return;
            }
            // Placement goes straight through SetInsetAndSizeFromParentEdge. No
            // DrivenRectTransformTracker records the child's anchors, position and size as driven,
            // and no scale factor reaches this call. Unity's layout groups record the driven
            // properties and offset a scaled child from its pivot.
            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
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

        protected virtual void OnTransformChildrenChanged()
        {
            SetDirty();
        }

        /// <summary>
        /// Any change to the dimensions dirties the layout here. Unity's LayoutGroup does this only
        /// when it is the root layout group, with no parent layout group above it.
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            SetDirty();
        }

        /// <summary>
        /// Unity defers the rebuild request to a coroutine when this is called while
        /// CanvasUpdateRegistry is already rebuilding layout; this stub marks it at once.
        /// </summary>
        protected void SetDirty()
        {
            if (IsActive())
            {
                LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            }
        }
    }

    public abstract partial class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        [SerializeField] protected bool m_ChildForceExpandWidth = true;
        [SerializeField] protected bool m_ChildForceExpandHeight = true;
        [SerializeField] protected bool m_ChildControlWidth = true;
        [SerializeField] protected bool m_ChildControlHeight = true;
        [SerializeField] protected bool m_ChildScaleWidth;
        [SerializeField] protected bool m_ChildScaleHeight;
        [SerializeField] protected bool m_ReverseArrangement;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; SetDirty(); } }
        public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; SetDirty(); } }
        public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; SetDirty(); } }
        public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; SetDirty(); } }
        public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; SetDirty(); } }
        public bool childScaleWidth { get { return m_ChildScaleWidth; } set { m_ChildScaleWidth = value; SetDirty(); } }
        public bool childScaleHeight { get { return m_ChildScaleHeight; } set { m_ChildScaleHeight = value; SetDirty(); } }
        public bool reverseArrangement { get { return m_ReverseArrangement; } set { m_ReverseArrangement = value; SetDirty(); } }

        void GetChildSizes(RectTransform child, int axis, bool controlSize, bool forceExpand, out float min, out float preferred, out float flexible)
        {
            if (!controlSize)
            {
                min = child.sizeDelta[axis];
                preferred = min;
                flexible = 0f;
            }
            else
            {
                min = LayoutUtility.GetMinSize(child, axis);
                preferred = LayoutUtility.GetPreferredSize(child, axis);
                flexible = LayoutUtility.GetFlexibleSize(child, axis);
            }
            if (forceExpand)
            {
                flexible = Mathf.Max(flexible, 1f);
            }
        }

        List<RectTransform> Ordered()
        {
            List<RectTransform> list = new List<RectTransform>(rectChildren);
            if (m_ReverseArrangement)
            {
                list.Reverse();
            }
            return list;
        }

        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            float combinedPadding = PaddingTotal(axis);
            bool controlSize = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            bool forceExpand = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
            bool useScale = axis == 0 ? m_ChildScaleWidth : m_ChildScaleHeight;
            float totalMin = combinedPadding;
            float totalPreferred = combinedPadding;
            float totalFlexible = 0f;
            bool alongOtherAxis = isVertical ^ (axis == 1);
            foreach (RectTransform child in rectChildren)
            {
                float min, preferred, flexible;
                GetChildSizes(child, axis, controlSize, forceExpand, out min, out preferred, out flexible);
                if (useScale)
                {
                    float s = child.localScale[axis];
                    min *= s;
                    preferred *= s;
                    flexible *= s;
                }
                if (alongOtherAxis)
                {
                    totalMin = Mathf.Max(min + combinedPadding, totalMin);
                    totalPreferred = Mathf.Max(preferred + combinedPadding, totalPreferred);
                    totalFlexible = Mathf.Max(flexible, totalFlexible);
                }
                else
                {
                    totalMin += min + m_Spacing;
                    totalPreferred += preferred + m_Spacing;
                    totalFlexible += flexible;
                }
            }
            if (!alongOtherAxis && rectChildren.Count > 0)
            {
                totalMin -= m_Spacing;
                totalPreferred -= m_Spacing;
            }
            totalPreferred = Mathf.Max(totalMin, totalPreferred);
            SetLayoutInputForAxis(totalMin, totalPreferred, totalFlexible, axis);
        }

        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            float size = rectTransform.rect.size[axis];
            bool controlSize = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            bool forceExpand = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
            bool useScale = axis == 0 ? m_ChildScaleWidth : m_ChildScaleHeight;
            float alignment = GetAlignmentOnAxis(axis);
            bool alongOtherAxis = isVertical ^ (axis == 1);
            List<RectTransform> children = Ordered();
            if (alongOtherAxis)
            {
                float inner = size - PaddingTotal(axis);
                foreach (RectTransform child in children)
                {
                    float min, preferred, flexible;
                    GetChildSizes(child, axis, controlSize, forceExpand, out min, out preferred, out flexible);
                    float scale = useScale ? child.localScale[axis] : 1f;
                    float required = Mathf.Clamp(inner, min, flexible > 0f ? size : preferred);
                    float start = GetStartOffset(axis, required * scale);
                    if (controlSize)
                    {
                        SetChildAlongAxis(child, axis, start, required);
                    }
                    else
                    {
                        float offsetInCell = (required - child.sizeDelta[axis]) * alignment;
                        SetChildAlongAxis(child, axis, start + offsetInCell * scale);
                    }
                }
                return;
            }
            float pos = PaddingStart(axis);
            float flexibleMultiplier = 0f;
            float surplus = size - GetTotalPreferredSize(axis);
            if (surplus > 0f)
            {
                if (GetTotalFlexibleSize(axis) == 0f)
                {
                    pos = GetStartOffset(axis, GetTotalPreferredSize(axis) - PaddingTotal(axis));
                }
                else
                {
                    flexibleMultiplier = surplus / GetTotalFlexibleSize(axis);
                }
            }
            float minMaxLerp = 0f;
            if (GetTotalMinSize(axis) != GetTotalPreferredSize(axis))
            {
                minMaxLerp = Mathf.Clamp01((size - GetTotalMinSize(axis)) / (GetTotalPreferredSize(axis) - GetTotalMinSize(axis)));
            }
            foreach (RectTransform child in children)
            {
                float min, preferred, flexible;
                GetChildSizes(child, axis, controlSize, forceExpand, out min, out preferred, out flexible);
                float scale = useScale ? child.localScale[axis] : 1f;
                float childSize = Mathf.Lerp(min, preferred, minMaxLerp) + flexible * flexibleMultiplier;
                if (controlSize)
                {
                    SetChildAlongAxis(child, axis, pos, childSize);
                }
                else
                {
                    float offsetInCell = (childSize - child.sizeDelta[axis]) * alignment;
                    SetChildAlongAxis(child, axis, pos + offsetInCell * scale);
                }
                pos += childSize * scale + m_Spacing;
            }
        }
    }

    [AddComponentMenu("Layout/Horizontal Layout Group", 150)]
    public partial class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            CalcAlongAxis(0, false);
        }

        public override void CalculateLayoutInputVertical()
        {
            CalcAlongAxis(1, false);
        }

        public override void SetLayoutHorizontal()
        {
            SetChildrenAlongAxis(0, false);
        }

        public override void SetLayoutVertical()
        {
            SetChildrenAlongAxis(1, false);
        }
    }

    [AddComponentMenu("Layout/Vertical Layout Group", 151)]
    public partial class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            CalcAlongAxis(0, true);
        }

        public override void CalculateLayoutInputVertical()
        {
            CalcAlongAxis(1, true);
        }

        public override void SetLayoutHorizontal()
        {
            SetChildrenAlongAxis(0, true);
        }

        public override void SetLayoutVertical()
        {
            SetChildrenAlongAxis(1, true);
        }
    }

    [AddComponentMenu("Layout/Grid Layout Group", 152)]
    public partial class GridLayoutGroup : LayoutGroup
    {
        public enum Corner
        {
            UpperLeft = 0,
            UpperRight = 1,
            LowerLeft = 2,
            LowerRight = 3
        }

        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public enum Constraint
        {
            Flexible = 0,
            FixedColumnCount = 1,
            FixedRowCount = 2
        }

        [SerializeField] protected Corner m_StartCorner = Corner.UpperLeft;
        [SerializeField] protected Axis m_StartAxis = Axis.Horizontal;
        [SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;
        [SerializeField] protected Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] protected int m_ConstraintCount = 2;

        public Corner startCorner { get { return m_StartCorner; } set { m_StartCorner = value; SetDirty(); } }
        public Axis startAxis { get { return m_StartAxis; } set { m_StartAxis = value; SetDirty(); } }
        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; SetDirty(); } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; SetDirty(); } }
        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; SetDirty(); } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); SetDirty(); } }

        void CellCounts(out int columns, out int rows)
        {
            int n = rectChildren.Count;
            if (m_Constraint == Constraint.FixedColumnCount)
            {
                columns = Mathf.Max(1, m_ConstraintCount);
                rows = Mathf.Max(1, Mathf.CeilToInt(n / (float)columns));
            }
            else if (m_Constraint == Constraint.FixedRowCount)
            {
                rows = Mathf.Max(1, m_ConstraintCount);
                columns = Mathf.Max(1, Mathf.CeilToInt(n / (float)rows));
            }
            else
            {
                // In Flexible mode Unity fits the column count to the width and the row count to
                // the height. It treats a cell width plus spacing of zero or less as unlimited
                // columns. Here rows always follow from the child count, and there is no zero
                // case.
                float width = rectTransform.rect.width - PaddingTotal(0);
                columns = Mathf.Max(1, Mathf.FloorToInt((width + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
                rows = Mathf.Max(1, Mathf.CeilToInt(n / (float)columns));
            }
        }

        /// <summary>
        /// Unity reports different widths in Flexible mode: a minimum of one column and a preferred
        /// Mathf.CeilToInt(Mathf.Sqrt(n)) columns. It also does not raise a zero column count to
        /// one. This stub reports the column count from CellCounts as both the minimum and the
        /// preferred width.
        /// </summary>
        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            int columns, rows;
            CellCounts(out columns, out rows);
            float w = PaddingTotal(0) + (m_CellSize.x + m_Spacing.x) * columns - m_Spacing.x;
            SetLayoutInputForAxis(w, w, -1f, 0);
        }

        /// <summary>
        /// Without children, Unity reports zero rows in the FixedColumnCount and Flexible modes,
        /// which gives a height of the vertical padding minus spacing.y. This stub counts one row
        /// instead.
        /// </summary>
        public override void CalculateLayoutInputVertical()
        {
            int columns, rows;
            CellCounts(out columns, out rows);
            float h = PaddingTotal(1) + (m_CellSize.y + m_Spacing.y) * rows - m_Spacing.y;
            SetLayoutInputForAxis(h, h, -1f, 1);
        }

        public override void SetLayoutHorizontal()
        {
            SetCells(0);
        }

        public override void SetLayoutVertical()
        {
            SetCells(1);
        }

        /// <summary>
        /// Unity's horizontal pass only anchors each child to the upper left and sizes it to the
        /// cell, and its vertical pass places both coordinates. This stub places x in the
        /// horizontal pass and y in the vertical pass.
        /// </summary>
        void SetCells(int axis)
        {
            int columns, rows;
            CellCounts(out columns, out rows);
            int n = rectChildren.Count;
            int cellsX = Mathf.Min(columns, Mathf.Max(1, n));
            int cellsY = Mathf.Min(rows, Mathf.Max(1, Mathf.CeilToInt(n / (float)cellsX)));
            if (m_StartAxis == Axis.Vertical)
            {
                cellsY = Mathf.Min(rows, Mathf.Max(1, n));
                cellsX = Mathf.Min(columns, Mathf.Max(1, Mathf.CeilToInt(n / (float)cellsY)));
            }
            float requiredX = cellsX * m_CellSize.x + (cellsX - 1) * m_Spacing.x;
            float requiredY = cellsY * m_CellSize.y + (cellsY - 1) * m_Spacing.y;
            float startX = GetStartOffset(0, requiredX);
            float startY = GetStartOffset(1, requiredY);
            int cornerX = (int)m_StartCorner % 2;
            int cornerY = (int)m_StartCorner / 2;
            for (int i = 0; i < n; i++)
            {
                int x = m_StartAxis == Axis.Horizontal ? i % cellsX : i / cellsY;
                int y = m_StartAxis == Axis.Horizontal ? i / cellsX : i % cellsY;
                if (cornerX == 1)
                {
                    x = cellsX - 1 - x;
                }
                if (cornerY == 1)
                {
                    y = cellsY - 1 - y;
                }
                if (axis == 0)
                {
                    SetChildAlongAxis(rectChildren[i], 0, startX + (m_CellSize.x + m_Spacing.x) * x, m_CellSize.x);
                }
                else
                {
                    SetChildAlongAxis(rectChildren[i], 1, startY + (m_CellSize.y + m_Spacing.y) * y, m_CellSize.y);
                }
            }
        }
    }
}
