// Stand-in for UnityEngine.Canvas and UnityEngine.RenderMode (Unity engine): the root of a UI tree. A Screen Space Overlay root
// canvas covers the screen with world units = screen pixels (times scaleFactor); a Screen Space Camera one fills its camera's
// view at planeDistance. Once a frame it runs pending layouts and rebuilds the dirty graphics' vertices (nothing is drawn).
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public sealed partial class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] Camera m_Camera;
        [SerializeField] float m_PlaneDistance = 100f;
        [SerializeField] bool m_PixelPerfect;
        [SerializeField] bool m_OverrideSorting;
        [SerializeField] int m_SortingOrder;
        [SerializeField] int m_SortingLayerID;
        [SerializeField] int m_TargetDisplay;
        [SerializeField] float m_ScaleFactor = 1f;
        [SerializeField] float m_ReferencePixelsPerUnit = 100f;

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; RelayOut(); }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; RelayOut(); }
        }

        public float planeDistance
        {
            get { return m_PlaneDistance; }
            set { m_PlaneDistance = value; }
        }

        public bool pixelPerfect
        {
            get { return m_PixelPerfect; }
            set { m_PixelPerfect = value; }
        }

        public bool overrideSorting
        {
            get { return m_OverrideSorting; }
            set { m_OverrideSorting = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public int sortingLayerID
        {
            get { return m_SortingLayerID; }
            set { m_SortingLayerID = value; }
        }

        public int targetDisplay
        {
            get { return m_TargetDisplay; }
            set { m_TargetDisplay = value; }
        }

        // Set by a CanvasScaler on a root canvas; nested canvases use their root's.
        public float scaleFactor
        {
            get { Canvas root = rootCanvas; return ReferenceEquals(root, this) || (object)root == null ? m_ScaleFactor : root.scaleFactor; }
            set
            {
                float v = value > 0f ? value : 1f;
                if (v == m_ScaleFactor)
                {
                    return;
                }
                m_ScaleFactor = v;
                RelayOut();
            }
        }

        public float referencePixelsPerUnit
        {
            get { return m_ReferencePixelsPerUnit; }
            set { m_ReferencePixelsPerUnit = value; }
        }

        public bool isRootCanvas
        {
            get { return (object)ParentCanvas() == null; }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas c = this;
                for (Canvas p = ParentCanvas(); (object)p != null; p = p.ParentCanvas())
                {
                    c = p;
                }
                return c;
            }
        }

        // The canvas whose sorting order this one draws with: itself when it is a root or overrides sorting, else its parent's.
        internal Canvas RootSortingCanvas()
        {
            Canvas c = this;
            while (!c.m_OverrideSorting)
            {
                Canvas p = c.ParentCanvas();
                if ((object)p == null)
                {
                    break;
                }
                c = p;
            }
            return c;
        }

        Canvas ParentCanvas()
        {
            if ((object)m_GameObject == null)
            {
                return null;
            }
            for (Transform t = transform.m_Parent; (object)t != null; t = t.m_Parent)
            {
                Canvas c = t.m_GameObject.GetComponent<Canvas>();
                if ((object)c != null && c.IsAlive)
                {
                    return c;
                }
            }
            return null;
        }

        internal Vector2 ScaledScreenSize()
        {
            float s = m_ScaleFactor > 0f ? m_ScaleFactor : 1f;
            return new Vector2(Screen.width / s, Screen.height / s);
        }

        // A root screen-space canvas covers the screen (its RectTransform's own layout values are kept, not overwritten,
        // for when it stops being a root): an Overlay one (or a Camera one without a camera) centred on the
        // screen, unrotated, scaled by scaleFactor; a Camera one at planeDistance before its camera, filling its view.
        internal void DriveRootTransform(RectTransform rt)
        {
            float s = m_ScaleFactor > 0f ? m_ScaleFactor : 1f;
            Camera cam = m_Camera;
            if (m_RenderMode == RenderMode.ScreenSpaceCamera && (object)cam != null && cam && (object)cam.transform != null)
            {
                Transform ct = cam.transform;
                float worldHeight = cam.orthographic
                    ? 2f * cam.orthographicSize
                    : 2f * m_PlaneDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
                float unit = worldHeight / Mathf.Max(1, Screen.height) * s;
                Vector3 worldCentre = ct.position + ct.rotation * Vector3.forward * m_PlaneDistance;
                SetWorldPose(rt, worldCentre, ct.rotation, unit);
            }
            else
            {
                SetWorldPose(rt, new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f), Quaternion.identity, s);
            }
            rt.m_LaidOutLocal = new Vector2(rt.m_LocalPosition.x, rt.m_LocalPosition.y);
        }

        static void SetWorldPose(RectTransform rt, Vector3 position, Quaternion rotation, float scale)
        {
            Transform p = rt.m_Parent;
            if ((object)p == null)
            {
                rt.m_LocalPosition = position;
                rt.m_LocalRotation = rotation;
                rt.m_LocalScale = new Vector3(scale, scale, scale);
                return;
            }
            rt.m_LocalPosition = p.InverseTransformPoint(position);
            rt.m_LocalRotation = Quaternion.Inverse(p.rotation) * rotation;
            Vector3 ps = p.lossyScale;
            rt.m_LocalScale = new Vector3(scale / NonZero(ps.x), scale / NonZero(ps.y), scale / NonZero(ps.z));
        }

        static float NonZero(float v)
        {
            return Mathf.Abs(v) < 1e-12f ? 1f : v;
        }

        void RelayOut()
        {
            RectTransform rt = transform as RectTransform;
            if ((object)rt != null)
            {
                rt.SyncChain();
                RectTransform.SyncTree(rt);
            }
        }

        void Awake()
        {
            RelayOut();
        }

        void OnEnable()
        {
            RelayOut();
        }

        // Once a frame (as Unity before rendering): layouts, then vertices of the dirty graphics under this root canvas.
        void LateUpdate()
        {
            if (!isRootCanvas)
            {
                return;
            }
            RelayOut();
            UpdateCanvas(this);
        }

        static void UpdateCanvas(Canvas root)
        {
            LayoutRebuilder.RebuildPending();
            Graphic.RebuildDirty(root);
        }

        public static void ForceUpdateCanvases()
        {
            LayoutRebuilder.RebuildPending();
            foreach (Canvas c in FindObjectsOfType<Canvas>())
            {
                if (c.isRootCanvas)
                {
                    c.RelayOut();
                    Graphic.RebuildDirty(c);
                }
            }
        }

        public static Material GetDefaultCanvasMaterial()
        {
            return Graphic.defaultGraphicMaterial;
        }
    }
}
