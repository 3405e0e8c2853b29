// Stand-in for UnityEngine.UI.Graphic (Unity UI package), its other members: colour, material, canvas, drawing depth,
// dirty flags, vertices from OnPopulateMesh and the mesh effects (collected, not drawn), the raycast filter walk and
// CrossFadeColor/CrossFadeAlpha on the CanvasRenderer (at once, or over time by a coroutine).
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    [DisallowMultipleComponent]
    [ExecuteAlways]
    public abstract partial class Graphic
    {
        static Material s_DefaultUI;
        static readonly VertexHelper s_VertexHelper = new VertexHelper();

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Vector4 m_RaycastPadding;

        CanvasRenderer m_CanvasRenderer;
        Coroutine m_ColorTween;
        bool m_VertsDirty = true;
        bool m_MaterialDirty = true;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if ((object)s_DefaultUI == null || !s_DefaultUI)
                {
                    // This stub builds its own material with a null shader, while Unity returns
                    // Canvas.GetDefaultCanvasMaterial().
                    s_DefaultUI = new Material((Shader)null) { name = "Default UI Material" };
                }
                return s_DefaultUI;
            }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                {
                    return;
                }
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public Vector4 raycastPadding
        {
            get { return m_RaycastPadding; }
            set { m_RaycastPadding = value; }
        }

        public virtual Material defaultMaterial
        {
            get { return defaultGraphicMaterial; }
        }

        public virtual Material material
        {
            get { return (object)m_Material != null && m_Material ? m_Material : defaultMaterial; }
            set
            {
                if (ReferenceEquals(m_Material, value))
                {
                    return;
                }
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public virtual Material materialForRendering
        {
            get
            {
                Material m = material;
                foreach (Component c in GetComponents<Component>())
                {
                    IMaterialModifier modifier = c as IMaterialModifier;
                    Behaviour b = c as Behaviour;
                    // Disabled behaviours are skipped here. Unity calls GetModifiedMaterial on
                    // every IMaterialModifier and leaves the enabled check to the modifier.
                    if (modifier != null && ((object)b == null || b.isActiveAndEnabled))
                    {
                        m = modifier.GetModifiedMaterial(m);
                    }
                }
                return m;
            }
        }

        public virtual Texture mainTexture
        {
            // Null in this stub, while Unity returns a white texture.
            get { return null; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        // The nearest enabled canvas at or above this object.
        public Canvas canvas
        {
            get
            {
                for (Transform t = transform; (object)t != null; t = t.m_Parent)
                {
                    Canvas c = t.m_GameObject.GetComponent<Canvas>();
                    if ((object)c != null && c.isActiveAndEnabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if ((object)m_CanvasRenderer == null || !m_CanvasRenderer)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if ((object)m_CanvasRenderer == null && IsAlive)
                    {
                        m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                    }
                }
                return m_CanvasRenderer;
            }
        }

        // The drawing order under the root canvas (later is on top), -1 when not drawn.
        public int depth
        {
            get
            {
                Canvas c = canvas;
                if ((object)c == null || !IsActive())
                {
                    return -1;
                }
                Dictionary<Graphic, int> order = DrawingOrder(c.rootCanvas);
                int d;
                return order.TryGetValue(this, out d) ? d : -1;
            }
        }

        // Active graphics under a root canvas in drawing order (pre-order of the hierarchy).
        internal static Dictionary<Graphic, int> DrawingOrder(Canvas root)
        {
            Dictionary<Graphic, int> order = new Dictionary<Graphic, int>();
            if ((object)root != null && root.IsAlive)
            {
                CollectOrder(root.transform, order);
            }
            return order;
        }

        static void CollectOrder(Transform t, Dictionary<Graphic, int> order)
        {
            GameObject go = t.m_GameObject;
            if (!go.m_ActiveSelf)
            {
                return;
            }
            foreach (Component c in go.m_Components)
            {
                Graphic g = c as Graphic;
                if ((object)g != null && g.IsAlive && g.m_Enabled)
                {
                    order[g] = order.Count;
                }
            }
            foreach (Transform child in t.m_Children)
            {
                CollectOrder(child, order);
            }
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetLayoutDirty()
        {
            if (IsActive() && (object)rectTransform != null)
            {
                LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            }
        }

        public virtual void SetVerticesDirty()
        {
            // The flag is set even while inactive, and nothing is queued for rebuild. Unity
            // returns early for an inactive graphic and registers it with CanvasUpdateRegistry.
            m_VertsDirty = true;
        }

        public virtual void SetMaterialDirty()
        {
            // As with SetVerticesDirty here, there is no IsActive check and no rebuild
            // registration, unlike Unity.
            m_MaterialDirty = true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        protected override void OnDisable()
        {
            if ((object)m_CanvasRenderer != null && m_CanvasRenderer)
            {
                m_CanvasRenderer.Clear();
            }
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            if (IsActive())
            {
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        protected override void OnTransformParentChanged()
        {
            base.OnTransformParentChanged();
            if (IsActive())
            {
                SetAllDirty();
            }
        }

        protected override void OnDidApplyAnimationProperties()
        {
            SetAllDirty();
        }

        public Rect GetPixelAdjustedRect()
        {
            // Never pixel-adjusted here. Unity snaps the rect through
            // RectTransformUtility.PixelAdjustRect on a pixel-perfect screen-space canvas.
            return (object)rectTransform != null ? rectTransform.rect : default(Rect);
        }

        public Vector2 PixelAdjustPoint(Vector2 point)
        {
            // The point comes back unchanged, while Unity snaps it on a pixel-perfect screen-space
            // canvas.
            return point;
        }

        public virtual void SetNativeSize()
        {
        }

        // The rectangle as one quad in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector4(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector4(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector4(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector4(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        protected virtual void UpdateGeometry()
        {
            s_VertexHelper.Clear();
            RectTransform rt = rectTransform;
            if ((object)rt != null && rt.rect.width >= 0f && rt.rect.height >= 0f)
            {
                OnPopulateMesh(s_VertexHelper);
            }
            foreach (Component c in GetComponents<Component>())
            {
                IMeshModifier modifier = c as IMeshModifier;
                Behaviour b = c as Behaviour;
                // Disabled behaviours are skipped here, while Unity calls ModifyMesh on every
                // IMeshModifier. The result goes to the renderer as a vertex list, where Unity
                // fills a mesh and calls SetMesh.
                if (modifier != null && ((object)b == null || b.isActiveAndEnabled))
                {
                    modifier.ModifyMesh(s_VertexHelper);
                }
            }
            if ((object)canvasRenderer != null)
            {
                canvasRenderer.SetVertices(s_VertexHelper.Vertices);
            }
            s_VertexHelper.Clear();
        }

        protected virtual void UpdateMaterial()
        {
            if ((object)canvasRenderer != null)
            {
                canvasRenderer.SetMaterial(materialForRendering, mainTexture);
            }
        }

        // Rebuilds what is dirty now, as the canvas does before it renders.
        internal void RebuildNow()
        {
            if (m_VertsDirty)
            {
                m_VertsDirty = false;
                UpdateGeometry();
            }
            if (m_MaterialDirty)
            {
                m_MaterialDirty = false;
                UpdateMaterial();
            }
        }

        internal static void RebuildDirty(Canvas root)
        {
            foreach (Graphic g in DrawingOrder(root).Keys)
            {
                if (!g.IsAlive || !g.IsActive() || (!g.m_VertsDirty && !g.m_MaterialDirty))
                {
                    continue;
                }
                try
                {
                    g.RebuildNow();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e, g);
                }
            }
        }

        // False when a raycast filter on the way up (a CanvasGroup that blocks, a Mask the point is outside of, ...)
        // rejects the point; the walk stops at a canvas that overrides sorting.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            bool ignoreGroups = false;
            for (Transform t = transform; (object)t != null; t = t.m_Parent)
            {
                bool stop = false;
                foreach (Component c in t.m_GameObject.m_Components.ToArray())
                {
                    Canvas cv = c as Canvas;
                    // Only an enabled canvas with overrideSorting ends the walk here, while Unity
                    // stops at any canvas with overrideSorting.
                    if ((object)cv != null && cv.m_Enabled && cv.overrideSorting)
                    {
                        stop = true;
                    }
                    ICanvasRaycastFilter filter = c as ICanvasRaycastFilter;
                    if (filter == null || !c.IsAlive)
                    {
                        continue;
                    }
                    Behaviour b = c as Behaviour;
                    // Any disabled filter component is skipped here. Unity skips only a disabled
                    // CanvasGroup and asks every other filter.
                    if ((object)b != null && !b.m_Enabled)
                    {
                        continue;
                    }
                    CanvasGroup group = c as CanvasGroup;
                    if ((object)group != null)
                    {
                        if (ignoreGroups)
                        {
                            continue;
                        }
                        if (group.ignoreParentGroups)
                        {
                            ignoreGroups = true;
                        }
                    }
                    if (!filter.IsRaycastLocationValid(sp, eventCamera))
                    {
                        return false;
                    }
                }
                if (stop)
                {
                    break;
                }
            }
            return true;
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            CanvasRenderer cr = canvasRenderer;
            if ((object)cr == null || (!useRGB && !useAlpha))
            {
                return;
            }
            Color current = cr.GetColor();
            Color target = new Color(
                useRGB ? targetColor.r : current.r,
                useRGB ? targetColor.g : current.g,
                useRGB ? targetColor.b : current.b,
                useAlpha ? targetColor.a : current.a);
            StartColorTween(current, target, duration, ignoreTimeScale);
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
        }

        void StartColorTween(Color from, Color to, float duration, bool ignoreTimeScale)
        {
            if (m_ColorTween != null)
            {
                StopCoroutine(m_ColorTween);
                m_ColorTween = null;
            }
            if (from == to)
            {
                return;
            }
            if (duration <= 0f || !isActiveAndEnabled)
            {
                canvasRenderer.SetColor(to);
                return;
            }
            m_ColorTween = StartCoroutine(ColorTween(from, to, duration, ignoreTimeScale));
        }

        IEnumerator ColorTween(Color from, Color to, float duration, bool ignoreTimeScale)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                CanvasRenderer cr = canvasRenderer;
                if ((object)cr == null)
                {
                    yield break;
                }
                cr.SetColor(Color.Lerp(from, to, Mathf.Clamp01(elapsed / duration)));
                if (elapsed >= duration)
                {
                    break;
                }
                yield return null;
            }
            m_ColorTween = null;
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }

    [DisallowMultipleComponent]
    public abstract partial class MaskableGraphic : Graphic, IMaterialModifier
    {
        [System.Serializable]
        public partial class CullStateChangedEvent : UnityEngine.Events.UnityEvent<bool>
        {
        }

        [SerializeField] bool m_Maskable = true;
        [SerializeField] CullStateChangedEvent m_OnCullStateChanged = new CullStateChangedEvent();
        bool m_IsMaskingGraphic;

        public bool maskable
        {
            get { return m_Maskable; }
            set
            {
                if (m_Maskable != value)
                {
                    m_Maskable = value;
                    SetMaterialDirty();
                }
            }
        }

        public CullStateChangedEvent onCullStateChanged
        {
            get { return m_OnCullStateChanged; }
            set { m_OnCullStateChanged = value; }
        }

        public bool isMaskingGraphic
        {
            get { return m_IsMaskingGraphic; }
            set { m_IsMaskingGraphic = value; }
        }

        public virtual Material GetModifiedMaterial(Material baseMaterial)
        {
            // The material comes back unchanged, so maskable and isMaskingGraphic do not affect
            // rendering here. Unity swaps in a stencil material for a graphic under a mask.
            return baseMaterial;
        }

        /// <summary>
        /// Empty here, while Unity refreshes the clipping parent.
        /// </summary>
        public virtual void RecalculateClipping()
        {
        }

        /// <summary>
        /// Empty here, while Unity drops its stencil material and marks the material dirty.
        /// </summary>
        public virtual void RecalculateMasking()
        {
        }

        public virtual void Cull(Rect clipRect, bool validRect)
        {
            // clipRect is ignored, so only an invalid rect culls. Unity also culls when clipRect
            // does not overlap the root canvas rect.
            bool cull = !validRect;
            if (canvasRenderer.cull != cull)
            {
                canvasRenderer.cull = cull;
                m_OnCullStateChanged.Invoke(cull);
            }
        }
    }
}
