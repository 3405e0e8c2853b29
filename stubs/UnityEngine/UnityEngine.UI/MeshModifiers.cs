// Stand-in for UnityEngine.UI.IMeshModifier, IMaterialModifier, BaseMeshEffect, Shadow and Outline (Unity UI package):
// components that change a Graphic's vertices (a shadow adds an offset, tinted copy) or material.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    public partial interface IMaterialModifier
    {
        Material GetModifiedMaterial(Material baseMaterial);
    }

    [ExecuteAlways]
    public abstract partial class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        Graphic m_Graphic;

        protected Graphic graphic
        {
            get
            {
                if ((object)m_Graphic == null || !m_Graphic)
                {
                    m_Graphic = GetComponent<Graphic>();
                }
                return m_Graphic;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if ((object)graphic != null)
            {
                graphic.SetVerticesDirty();
            }
        }

        protected override void OnDisable()
        {
            if ((object)graphic != null)
            {
                graphic.SetVerticesDirty();
            }
            base.OnDisable();
        }

        protected override void OnDidApplyAnimationProperties()
        {
            if ((object)graphic != null)
            {
                graphic.SetVerticesDirty();
            }
            base.OnDidApplyAnimationProperties();
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    [AddComponentMenu("UI/Effects/Shadow", 14)]
    public partial class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] bool m_UseGraphicAlpha = true;

        const float MaxEffectDistance = 600f;

        public Color effectColor
        {
            get { return m_EffectColor; }
            set
            {
                m_EffectColor = value;
                if ((object)graphic != null)
                {
                    graphic.SetVerticesDirty();
                }
            }
        }

        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set
            {
                value.x = Mathf.Clamp(value.x, -MaxEffectDistance, MaxEffectDistance);
                value.y = Mathf.Clamp(value.y, -MaxEffectDistance, MaxEffectDistance);
                if (m_EffectDistance == value)
                {
                    return;
                }
                m_EffectDistance = value;
                if ((object)graphic != null)
                {
                    graphic.SetVerticesDirty();
                }
            }
        }

        public bool useGraphicAlpha
        {
            get { return m_UseGraphicAlpha; }
            set
            {
                m_UseGraphicAlpha = value;
                if ((object)graphic != null)
                {
                    graphic.SetVerticesDirty();
                }
            }
        }

        // Appends to verts a copy of verts[start..end) moved by (x, y) and tinted with color.
        protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                UIVertex v = verts[i];
                v.position = new Vector3(v.position.x + x, v.position.y + y, v.position.z);
                Color32 c = color;
                if (m_UseGraphicAlpha)
                {
                    c.a = (byte)(c.a * verts[i].color.a / 255);
                }
                v.color = c;
                verts.Add(v);
            }
        }

        protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            ApplyShadowZeroAlloc(verts, color, start, end, x, y);
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
            {
                return;
            }
            List<UIVertex> stream = new List<UIVertex>();
            vh.GetUIVertexStream(stream);
            List<UIVertex> output = new List<UIVertex>();
            output.AddRange(stream);
            ApplyShadowZeroAlloc(output, m_EffectColor, 0, stream.Count, m_EffectDistance.x, m_EffectDistance.y);
            // The shadow goes first so that the graphic is drawn over it.
            List<UIVertex> ordered = new List<UIVertex>(output.Count);
            ordered.AddRange(output.GetRange(stream.Count, output.Count - stream.Count));
            ordered.AddRange(stream);
            vh.Clear();
            vh.AddUIVertexTriangleStream(ordered);
        }
    }

    [AddComponentMenu("UI/Effects/Outline", 15)]
    public partial class Outline : Shadow
    {
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
            {
                return;
            }
            List<UIVertex> stream = new List<UIVertex>();
            vh.GetUIVertexStream(stream);
            List<UIVertex> output = new List<UIVertex>();
            Vector2 d = effectDistance;
            foreach (Vector2 offset in new[] { new Vector2(d.x, d.y), new Vector2(d.x, -d.y), new Vector2(-d.x, d.y), new Vector2(-d.x, -d.y) })
            {
                List<UIVertex> copy = new List<UIVertex>(stream);
                ApplyShadowZeroAlloc(copy, effectColor, 0, stream.Count, offset.x, offset.y);
                output.AddRange(copy.GetRange(stream.Count, stream.Count));
            }
            output.AddRange(stream);
            vh.Clear();
            vh.AddUIVertexTriangleStream(output);
        }
    }
}
