// Stand-in for UnityEngine.UI.CanvasScaler (Unity UI package), its scaling part: sets its root canvas's scaleFactor every
// frame from the scale mode (constant pixel size, scale with screen size matching width/height or expanding/shrinking,
// constant physical size from the screen's dpi).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    [ExecuteAlways]
    [DisallowMultipleComponent]
    [AddComponentMenu("Layout/Canvas Scaler", 101)]
    public partial class CanvasScaler
    {
        public enum ScaleMode
        {
            ConstantPixelSize = 0,
            ScaleWithScreenSize = 1,
            ConstantPhysicalSize = 2
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight = 0,
            Expand = 1,
            Shrink = 2
        }

        public enum Unit
        {
            Centimeters = 0,
            Millimeters = 1,
            Inches = 2,
            Points = 3,
            Picas = 4
        }

        [SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] protected float m_ReferencePixelsPerUnit = 100f;
        [SerializeField] protected float m_ScaleFactor = 1f;
        [SerializeField] protected ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        [Range(0f, 1f)] [SerializeField] protected float m_MatchWidthOrHeight;
        [SerializeField] protected Unit m_PhysicalUnit = Unit.Points;
        [SerializeField] protected float m_FallbackScreenDPI = 96f;
        [SerializeField] protected float m_DefaultSpriteDPI = 96f;
        [SerializeField] protected float m_DynamicPixelsPerUnit = 1f;

        /// <summary>
        /// Every setter here calls Handle, so the canvas picks up the change at once, but only
        /// while the scaler is active. In Unity these setters only store the value, and the canvas
        /// changes on the next Handle from Update.
        /// </summary>
        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; Handle(); } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; Handle(); } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); Handle(); } }
        public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; Handle(); } }
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; Handle(); } }
        public Unit physicalUnit { get { return m_PhysicalUnit; } set { m_PhysicalUnit = value; Handle(); } }
        public float fallbackScreenDPI { get { return m_FallbackScreenDPI; } set { m_FallbackScreenDPI = value; Handle(); } }
        public float defaultSpriteDPI { get { return m_DefaultSpriteDPI; } set { m_DefaultSpriteDPI = Mathf.Max(1f, value); Handle(); } }
        public float dynamicPixelsPerUnit { get { return m_DynamicPixelsPerUnit; } set { m_DynamicPixelsPerUnit = value; Handle(); } }

        Canvas Canvas
        {
            get { return GetComponent<Canvas>(); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Handle();
        }

        protected override void OnDisable()
        {
            Canvas c = Canvas;
            if ((object)c != null && c)
            {
                c.scaleFactor = 1f;
                c.referencePixelsPerUnit = 100f;
            }
            base.OnDisable();
        }

        protected virtual void Update()
        {
            Handle();
        }

        protected virtual void Handle()
        {
            Canvas c = Canvas;
            if (!IsActive() || (object)c == null || !c.isRootCanvas)
            {
                return;
            }
            if (c.renderMode == RenderMode.WorldSpace)
            {
                HandleWorldCanvas();
                return;
            }
            switch (m_UiScaleMode)
            {
                case ScaleMode.ConstantPixelSize:
                    HandleConstantPixelSize();
                    break;
                case ScaleMode.ScaleWithScreenSize:
                    HandleScaleWithScreenSize();
                    break;
                case ScaleMode.ConstantPhysicalSize:
                    HandleConstantPhysicalSize();
                    break;
            }
        }

        protected virtual void HandleWorldCanvas()
        {
            SetScaleFactor(m_DynamicPixelsPerUnit);
            SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
        }

        protected virtual void HandleConstantPixelSize()
        {
            SetScaleFactor(m_ScaleFactor);
            SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
        }

        protected virtual void HandleScaleWithScreenSize()
        {
            Vector2 screen = new Vector2(Screen.width, Screen.height);
            Vector2 reference = referenceResolution;
            float scale = 1f;
            if (reference.x > 0f && reference.y > 0f && screen.x > 0f && screen.y > 0f)
            {
                float rx = screen.x / reference.x;
                float ry = screen.y / reference.y;
                switch (m_ScreenMatchMode)
                {
                    case ScreenMatchMode.MatchWidthOrHeight:
                        double logWidth = System.Math.Log(rx, 2.0);
                        double logHeight = System.Math.Log(ry, 2.0);
                        double blended = logWidth + (logHeight - logWidth) * Mathf.Clamp01(m_MatchWidthOrHeight);
                        scale = (float)System.Math.Pow(2.0, blended);
                        break;
                    case ScreenMatchMode.Expand:
                        scale = Mathf.Min(rx, ry);
                        break;
                    case ScreenMatchMode.Shrink:
                        scale = Mathf.Max(rx, ry);
                        break;
                }
            }
            SetScaleFactor(scale);
            SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
        }

        protected virtual void HandleConstantPhysicalSize()
        {
            float dpi = Screen.dpi > 0f ? Screen.dpi : m_FallbackScreenDPI;
            float target = 72f;
            switch (m_PhysicalUnit)
            {
                case Unit.Centimeters:
                    target = 2.54f;
                    break;
                case Unit.Millimeters:
                    target = 25.4f;
                    break;
                case Unit.Inches:
                    target = 1f;
                    break;
                case Unit.Points:
                    target = 72f;
                    break;
                case Unit.Picas:
                    target = 6f;
                    break;
            }
            SetScaleFactor(dpi / target);
            SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit * target / m_DefaultSpriteDPI);
        }

        protected void SetScaleFactor(float scaleFactor)
        {
            Canvas c = Canvas;
            if ((object)c != null && c)
            {
                c.scaleFactor = scaleFactor;
            }
        }

        protected void SetReferencePixelsPerUnit(float referencePixelsPerUnit)
        {
            Canvas c = Canvas;
            if ((object)c != null && c)
            {
                c.referencePixelsPerUnit = referencePixelsPerUnit;
            }
        }
    }
}
