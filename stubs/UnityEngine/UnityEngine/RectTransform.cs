// Stand-in for UnityEngine.RectTransform (Unity engine): a Transform whose rectangle is laid out from its anchors, pivot,
// sizeDelta and anchoredPosition inside the parent's rectangle (a screen-space root canvas spans the screen).
// anchoredPosition is the layout's truth; localPosition follows it and, when set directly, moves it.
namespace UnityEngine
{
    public partial class RectTransform : Transform
    {
        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }

        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        [SerializeField] internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] internal Vector2 m_AnchoredPosition = Vector2.zero;
        [SerializeField] internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        // The local x/y last laid out from anchoredPosition; a different localPosition means it was set directly.
        [SerializeField] internal Vector2 m_LaidOutLocal = Vector2.zero;
        // While a root screen-space canvas drives this transform: its own rotation and scale, given back when it stops.
        [System.NonSerialized] internal bool m_Driven;
        [System.NonSerialized] internal Quaternion m_UndrivenRotation;
        [System.NonSerialized] internal Vector3 m_UndrivenScale;

        protected RectTransform()
        {
        }

        // ---- layout values ----

        public Vector2 anchorMin
        {
            get { return (object)DrivingCanvas() != null ? Vector2.zero : m_AnchorMin; }
            set { SyncChain(); m_AnchorMin = value; LayoutChanged(); }
        }

        public Vector2 anchorMax
        {
            get { return (object)DrivingCanvas() != null ? Vector2.zero : m_AnchorMax; }
            set { SyncChain(); m_AnchorMax = value; LayoutChanged(); }
        }

        public Vector2 pivot
        {
            get { return EffectivePivot(); }
            set { SyncChain(); m_Pivot = value; LayoutChanged(); }
        }

        public Vector2 sizeDelta
        {
            get
            {
                SyncChain();
                Canvas driving = DrivingCanvas();
                return (object)driving != null ? driving.ScaledScreenSize() : m_SizeDelta;
            }
            set { SyncChain(); m_SizeDelta = value; LayoutChanged(); }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                SyncChain();
                return m_Driven ? new Vector2(m_LocalPosition.x, m_LocalPosition.y) : m_AnchoredPosition;
            }
            set { SyncChain(); m_AnchoredPosition = value; LayoutChanged(); }
        }

        public Vector3 anchoredPosition3D
        {
            get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, m_LocalPosition.z); }
            set
            {
                SyncChain();
                m_AnchoredPosition = new Vector2(value.x, value.y);
                m_LocalPosition = new Vector3(m_LocalPosition.x, m_LocalPosition.y, value.z);
                LayoutChanged();
            }
        }

        public Vector2 offsetMin
        {
            // This reads the stored fields, as offsetMax below does, so under a driving root
            // canvas it ignores the driven anchoredPosition, sizeDelta and pivot, while Unity
            // computes both offsets from those driven values.
            get { SyncChain(); return m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 shift = value - offsetMin;
                m_SizeDelta -= shift;
                m_AnchoredPosition += Vector2.Scale(shift, Vector2.one - m_Pivot);
                LayoutChanged();
            }
        }

        public Vector2 offsetMax
        {
            get { SyncChain(); return m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 shift = value - offsetMax;
                m_SizeDelta += shift;
                m_AnchoredPosition += Vector2.Scale(shift, m_Pivot);
                LayoutChanged();
            }
        }

        // The rectangle in this transform's own space (the pivot at the origin).
        public Rect rect
        {
            get
            {
                Vector2 size = LaidOutSize();
                Vector2 p = EffectivePivot();
                return new Rect(-p.x * size.x, -p.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            SyncChain();
            int i = (int)axis;
            Vector2 parentSize = ParentSize();
            Vector2 sd = m_SizeDelta;
            sd[i] = size - parentSize[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            m_SizeDelta = sd;
            LayoutChanged();
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            SyncChain();
            int i = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
            bool fromMax = edge == Edge.Top || edge == Edge.Right;
            float anchor = fromMax ? 1f : 0f;
            Vector2 min = m_AnchorMin;
            Vector2 max = m_AnchorMax;
            min[i] = anchor;
            max[i] = anchor;
            m_AnchorMin = min;
            m_AnchorMax = max;
            Vector2 sd = m_SizeDelta;
            sd[i] = size;
            m_SizeDelta = sd;
            Vector2 ap = m_AnchoredPosition;
            ap[i] = fromMax ? -inset - size * (1f - m_Pivot[i]) : inset + size * m_Pivot[i];
            m_AnchoredPosition = ap;
            LayoutChanged();
        }

        // Corners in order bottom-left, top-left, top-right, bottom-right.
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
                return;
            }
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
                return;
            }
            SyncChain();
            GetLocalCorners(fourCornersArray);
            Matrix4x4 m = localToWorldMatrix;
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = m.MultiplyPoint3x4(fourCornersArray[i]);
            }
        }

        public void ForceUpdateRectTransforms()
        {
            SyncChain();
            SyncTree(this);
        }

        // ---- layout ----

        Vector2 ParentSize()
        {
            RectTransform p = m_Parent as RectTransform;
            return (object)p != null ? p.LaidOutSize() : Vector2.zero;
        }

        internal Vector2 LaidOutSize()
        {
            Canvas driving = DrivingCanvas();
            if ((object)driving != null)
            {
                return driving.ScaledScreenSize();
            }
            RectTransform p = m_Parent as RectTransform;
            if ((object)p == null)
            {
                return m_SizeDelta;
            }
            Vector2 ps = p.LaidOutSize();
            return new Vector2(m_SizeDelta.x + ps.x * (m_AnchorMax.x - m_AnchorMin.x), m_SizeDelta.y + ps.y * (m_AnchorMax.y - m_AnchorMin.y));
        }

        Vector2 EffectivePivot()
        {
            return (object)DrivingCanvas() != null ? new Vector2(0.5f, 0.5f) : m_Pivot;
        }

        // The point in the parent's space that anchoredPosition is measured from.
        Vector2 AnchorReference()
        {
            RectTransform p = m_Parent as RectTransform;
            if ((object)p == null)
            {
                return Vector2.zero;
            }
            Rect pr = p.rect;
            float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
            float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
            return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
        }

        // The root screen-space canvas on this object, which drives this transform to cover the screen.
        internal Canvas DrivingCanvas()
        {
            if ((object)m_GameObject == null)
            {
                return null;
            }
            Canvas c = m_GameObject.GetComponent<Canvas>();
            if ((object)c == null || c.renderMode == RenderMode.WorldSpace || !c.isRootCanvas)
            {
                return null;
            }
            return c;
        }

        // Brings localPosition and anchoredPosition into step (the parent assumed in step).
        internal void SyncSelf()
        {
            Canvas driving = DrivingCanvas();
            if ((object)driving != null)
            {
                if (!m_Driven)
                {
                    m_Driven = true;
                    m_UndrivenRotation = m_LocalRotation;
                    m_UndrivenScale = m_LocalScale;
                }
                driving.DriveRootTransform(this);
                return;
            }
            if (m_Driven)
            {
                m_Driven = false;
                m_LocalRotation = m_UndrivenRotation;
                m_LocalScale = m_UndrivenScale;
            }
            Vector2 reference = AnchorReference();
            Vector2 local = new Vector2(m_LocalPosition.x, m_LocalPosition.y);
            if (local != m_LaidOutLocal)
            {
                m_AnchoredPosition = local - reference;
            }
            Vector2 laidOut = reference + m_AnchoredPosition;
            m_LocalPosition = new Vector3(laidOut.x, laidOut.y, m_LocalPosition.z);
            m_LaidOutLocal = laidOut;
        }

        // Syncs the RectTransforms from the top of the chain down to this one.
        internal void SyncChain()
        {
            if ((object)m_Parent == null)
            {
                SyncSelf();
                return;
            }
            RectTransform p = m_Parent as RectTransform;
            if ((object)p != null)
            {
                p.SyncChain();
            }
            SyncSelf();
        }

        internal static void SyncTree(Transform t)
        {
            foreach (Transform child in t.m_Children)
            {
                RectTransform rt = child as RectTransform;
                if ((object)rt != null)
                {
                    rt.SyncSelf();
                }
                SyncTree(child);
            }
        }

        // After a change of this rectangle: lay out this and every RectTransform below it again.
        void LayoutChanged()
        {
            SyncSelf();
            SyncTree(this);
            hasChanged = true;
            if ((object)m_GameObject != null && IsAlive)
            {
                UnityEngine.UI.LayoutRebuilder.MarkLayoutForRebuild(this);
            }
        }
    }
}
