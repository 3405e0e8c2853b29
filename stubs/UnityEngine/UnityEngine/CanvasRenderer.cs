// Stand-in for UnityEngine.CanvasRenderer (Unity engine): what a UI Graphic hands to the canvas; keeps the tint colour and
// alpha that cross-fades change, the cull flag and the last vertices (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    [DisallowMultipleComponent]
    public sealed partial class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        bool m_Cull;
        bool m_CullTransparentMesh;
        Material m_Material;
        Texture m_Texture;
        internal readonly List<UIVertex> m_Vertices = new List<UIVertex>();

        public void SetColor(Color color)
        {
            m_Color = color;
        }

        public Color GetColor()
        {
            return m_Color;
        }

        public void SetAlpha(float alpha)
        {
            m_Color.a = alpha;
        }

        public float GetAlpha()
        {
            return m_Color.a;
        }

        // This renderer's alpha times the alpha of the canvas groups above it.
        public float GetInheritedAlpha()
        {
            return m_Color.a * CanvasGroup.InheritedAlpha(m_GameObject);
        }

        public bool cull
        {
            get { return m_Cull; }
            set { m_Cull = value; }
        }

        public bool cullTransparentMesh
        {
            get { return m_CullTransparentMesh; }
            set { m_CullTransparentMesh = value; }
        }

        /// <summary>
        /// The setter is ignored and only one material slot exists, so SetMaterial(material, index)
        /// and GetMaterial(index) ignore the index; Unity keeps materialCount separate slots.
        /// </summary>
        public int materialCount
        {
            get { return (object)m_Material != null ? 1 : 0; }
            set { }
        }

        public void SetMaterial(Material material, int index)
        {
            m_Material = material;
        }

        public void SetMaterial(Material material, Texture texture)
        {
            m_Material = material;
            m_Texture = texture;
        }

        public Material GetMaterial()
        {
            return m_Material;
        }

        public Material GetMaterial(int index)
        {
            return m_Material;
        }

        public void SetTexture(Texture texture)
        {
            m_Texture = texture;
        }

        public void Clear()
        {
            m_Vertices.Clear();
        }

        internal void SetVertices(List<UIVertex> vertices)
        {
            m_Vertices.Clear();
            m_Vertices.AddRange(vertices);
        }

        public int absoluteDepth
        {
            get { return -1; }
        }
    }
}
