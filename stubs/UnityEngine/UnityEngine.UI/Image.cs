// Stand-in for UnityEngine.UI.Image (Unity UI package): shows a Sprite (simple, sliced, tiled or filled); holds the
// settings, emits a plain quad (a filled one cut by fillAmount along its fill direction) and takes every raycast.
using System;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Image", 11)]
    public partial class Image : MaskableGraphic, ICanvasRaycastFilter, ILayoutElement
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        public enum FillMethod
        {
            Horizontal = 0,
            Vertical = 1,
            Radial90 = 2,
            Radial180 = 3,
            Radial360 = 4
        }

        public enum OriginHorizontal
        {
            Left = 0,
            Right = 1
        }

        public enum OriginVertical
        {
            Bottom = 0,
            Top = 1
        }

        public enum Origin90
        {
            BottomLeft = 0,
            TopLeft = 1,
            TopRight = 2,
            BottomRight = 3
        }

        public enum Origin180
        {
            Bottom = 0,
            Left = 1,
            Top = 2,
            Right = 3
        }

        public enum Origin360
        {
            Bottom = 0,
            Right = 1,
            Top = 2,
            Left = 3
        }

        [SerializeField] Sprite m_Sprite;
        [NonSerialized] Sprite m_OverrideSprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] bool m_PreserveAspect;
        [SerializeField] bool m_FillCenter = true;
        [SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
        [Range(0f, 1f)] [SerializeField] float m_FillAmount = 1f;
        [SerializeField] bool m_FillClockwise = true;
        [SerializeField] int m_FillOrigin;
        [SerializeField] bool m_UseSpriteMesh;
        [SerializeField] float m_PixelsPerUnitMultiplier = 1f;
        float m_AlphaHitTestMinimumThreshold;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (ReferenceEquals(m_Sprite, value))
                {
                    return;
                }
                m_Sprite = value;
                SetAllDirty();
            }
        }

        public Sprite overrideSprite
        {
            get { return activeSprite; }
            set
            {
                if (ReferenceEquals(m_OverrideSprite, value))
                {
                    return;
                }
                m_OverrideSprite = value;
                SetAllDirty();
            }
        }

        Sprite activeSprite
        {
            get { return (object)m_OverrideSprite != null && m_OverrideSprite ? m_OverrideSprite : sprite; }
        }

        public Type type
        {
            get { return m_Type; }
            set { if (m_Type != value) { m_Type = value; SetVerticesDirty(); } }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set { if (m_PreserveAspect != value) { m_PreserveAspect = value; SetVerticesDirty(); } }
        }

        public bool fillCenter
        {
            get { return m_FillCenter; }
            set { if (m_FillCenter != value) { m_FillCenter = value; SetVerticesDirty(); } }
        }

        public FillMethod fillMethod
        {
            get { return m_FillMethod; }
            set
            {
                if (m_FillMethod != value)
                {
                    m_FillMethod = value;
                    m_FillOrigin = 0;
                    SetVerticesDirty();
                }
            }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_FillAmount != v)
                {
                    m_FillAmount = v;
                    SetVerticesDirty();
                }
            }
        }

        public bool fillClockwise
        {
            get { return m_FillClockwise; }
            set { if (m_FillClockwise != value) { m_FillClockwise = value; SetVerticesDirty(); } }
        }

        public int fillOrigin
        {
            get { return m_FillOrigin; }
            set { if (m_FillOrigin != value) { m_FillOrigin = value; SetVerticesDirty(); } }
        }

        public bool useSpriteMesh
        {
            get { return m_UseSpriteMesh; }
            set { if (m_UseSpriteMesh != value) { m_UseSpriteMesh = value; SetVerticesDirty(); } }
        }

        public float pixelsPerUnitMultiplier
        {
            get { return m_PixelsPerUnitMultiplier; }
            set { m_PixelsPerUnitMultiplier = Mathf.Max(0.01f, value); }
        }

        public float alphaHitTestMinimumThreshold
        {
            get { return m_AlphaHitTestMinimumThreshold; }
            set { m_AlphaHitTestMinimumThreshold = value; }
        }

        /// <summary>
        /// Always false in this stub, while Unity reports true when the active sprite has a nonzero
        /// border.
        /// </summary>
        public bool hasBorder
        {
            get { return false; }
        }

        /// <summary>
        /// Unity divides the active sprite's pixelsPerUnit by the canvas's referencePixelsPerUnit;
        /// this stub ignores the sprite and gives the reference value over 100, so a reference of
        /// 100 yields 1.
        /// </summary>
        public float pixelsPerUnit
        {
            get
            {
                Canvas c = canvas;
                return (c != null ? c.referencePixelsPerUnit : 100f) / 100f;
            }
        }

        /// <summary>
        /// Always null here, while Unity returns the active sprite's texture, or a default texture
        /// when there is no sprite.
        /// </summary>
        public override Texture mainTexture
        {
            get { return null; }
        }

        // Pixels are not kept, so every point within the rectangle counts as a hit.
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            return true;
        }

        /// <summary>
        /// Empty in this stub, while Unity sizes the rectangle to the active sprite's pixel size
        /// divided by pixelsPerUnit.
        /// </summary>
        public override void SetNativeSize()
        {
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            // Radial fills reach the base quad whole unless fillAmount is 0, whereas Unity cuts
            // them into a pie slice by angle.
            if (m_Type != Type.Filled || m_FillMethod > FillMethod.Vertical)
            {
                if (m_Type == Type.Filled && m_FillAmount <= 0f)
                {
                    toFill.Clear();
                    return;
                }
                base.OnPopulateMesh(toFill);
                return;
            }
            Rect r = GetPixelAdjustedRect();
            if (m_FillMethod == FillMethod.Horizontal)
            {
                float w = r.width * m_FillAmount;
                r = m_FillOrigin == (int)OriginHorizontal.Right ? new Rect(r.xMax - w, r.y, w, r.height) : new Rect(r.x, r.y, w, r.height);
            }
            else
            {
                float h = r.height * m_FillAmount;
                r = m_FillOrigin == (int)OriginVertical.Top ? new Rect(r.x, r.yMax - h, r.width, h) : new Rect(r.x, r.y, r.width, h);
            }
            toFill.Clear();
            if (m_FillAmount <= 0f)
            {
                return;
            }
            Color32 c = color;
            // UVs stay 0..1 on the cut rectangle, so a partial fill squeezes the whole texture
            // into it, while Unity cuts the UVs in proportion to the fill.
            toFill.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector4(0f, 0f));
            toFill.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector4(0f, 1f));
            toFill.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector4(1f, 1f));
            toFill.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector4(1f, 0f));
            toFill.AddTriangle(0, 1, 2);
            toFill.AddTriangle(2, 3, 0);
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        public virtual float minWidth { get { return 0f; } }
        /// <summary>
        /// Unity derives the preferred sizes from the active sprite's size over pixelsPerUnit; here
        /// both are 0.
        /// </summary>
        public virtual float preferredWidth { get { return 0f; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float preferredHeight { get { return 0f; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }
    }

    [AddComponentMenu("UI/Raw Image", 12)]
    public partial class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                if (ReferenceEquals(m_Texture, value))
                {
                    return;
                }
                m_Texture = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }

        public Rect uvRect
        {
            get { return m_UVRect; }
            set
            {
                if (m_UVRect == value)
                {
                    return;
                }
                m_UVRect = value;
                SetVerticesDirty();
            }
        }

        /// <summary>
        /// When m_Texture is null this stub returns null, whereas Unity falls back to the
        /// material's texture or a white texture.
        /// </summary>
        public override Texture mainTexture
        {
            get { return m_Texture; }
        }

        // The rectangle takes the texture's size in pixels.
        public override void SetNativeSize()
        {
            Texture tex = mainTexture;
            if ((object)tex == null || !tex || (object)rectTransform == null)
            {
                return;
            }
            int w = Mathf.RoundToInt(tex.width * uvRect.width);
            int h = Mathf.RoundToInt(tex.height * uvRect.height);
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(w, h);
        }
    }

    // A Mask clips its children to its Graphic's rectangle; here it only limits raycasts to that rectangle.
    [AddComponentMenu("UI/Mask", 13)]
    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public partial class Mask : EventSystems.UIBehaviour, ICanvasRaycastFilter, IMaterialModifier
    {
        [SerializeField] bool m_ShowMaskGraphic = true;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public bool showMaskGraphic
        {
            get { return m_ShowMaskGraphic; }
            set { m_ShowMaskGraphic = value; }
        }

        public Graphic graphic
        {
            get { return GetComponent<Graphic>(); }
        }

        public virtual bool MaskEnabled()
        {
            return IsActive() && (object)graphic != null;
        }

        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled)
            {
                return true;
            }
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }

        public virtual Material GetModifiedMaterial(Material baseMaterial)
        {
            return baseMaterial;
        }
    }

    [AddComponentMenu("UI/Rect Mask 2D", 13)]
    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public partial class RectMask2D : EventSystems.UIBehaviour, ICanvasRaycastFilter
    {
        [SerializeField] Vector4 m_Padding;
        [SerializeField] Vector2Int m_Softness;

        public Vector4 padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }

        public Vector2Int softness
        {
            get { return m_Softness; }
            set { m_Softness = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public Rect canvasRect
        {
            get { return rectTransform.rect; }
        }

        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled)
            {
                return true;
            }
            // Children are not clipped and softness has no effect in this stub, while Unity's
            // RectMask2D clips them to its rectangle.
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera, m_Padding);
        }
    }
}
