// Stand-in for Unity.VectorGraphics.VectorUtils (Vector Graphics package): tessellation gives one quad covering an SVG that draws
// anything (none for an empty one), a built sprite has the size of its rectangle, and rendering draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Unity.VectorGraphics
{
    public static partial class VectorUtils
    {
        public enum Alignment
        {
            Center,
            LeftCenter,
            RightCenter,
            TopCenter,
            BottomCenter,
            TopLeft,
            TopRight,
            BottomLeft,
            BottomRight,
            Custom,
            SVGOrigin
        }

        public partial struct TessellationOptions
        {
            public float StepDistance { get; set; }
            public float MaxCordDeviation { get; set; }
            public float MaxTanAngleDeviation { get; set; }
            public float SamplingStepSize { get; set; }
        }

        public partial class Geometry
        {
            internal Vector2[] m_Vertices;
            internal ushort[] m_Indices;
        }

        /// <summary>
        /// tessellationOptions is ignored here; the package uses its step and deviation settings to
        /// decide how finely curves are split.
        /// </summary>
        public static List<Geometry> TessellateScene(Scene scene, TessellationOptions tessellationOptions)
        {
            var result = new List<Geometry>();
            if (scene == null || scene.m_ShapeCount == 0)
            {
                return result;
            }
            Rect r = scene.m_Viewport;
            result.Add(new Geometry
            {
                m_Vertices = new[] { new Vector2(r.xMin, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax), new Vector2(r.xMax, r.yMin) },
                m_Indices = new ushort[] { 0, 1, 2, 2, 3, 0 }
            });
            return result;
        }

        // The sprite covers rect (the geometry's bounds when rect is empty), in pixels at svgPixelsPerUnit; it has no texture.
        public static Sprite BuildSprite(List<Geometry> geoms, Rect rect, float svgPixelsPerUnit, Alignment alignment, Vector2 customPivot, ushort gradientResolution, bool flipYAxis = false)
        {
            if (rect.width <= 0f || rect.height <= 0f)
            {
                rect = Bounds(geoms);
            }
            // alignment, customPivot, gradientResolution and flipYAxis are ignored here; the
            // package sets the sprite's pivot from alignment (customPivot for Custom) and can flip
            // it on Y.
            return new Sprite { m_Rect = new Rect(0f, 0f, rect.width, rect.height), name = "VectorSprite" };
        }

        public static void RenderSprite(Sprite sprite, Material mat, bool applyMaterialPass = true)
        {
        }

        static Rect Bounds(List<Geometry> geoms)
        {
            bool any = false;
            Vector2 min = Vector2.zero, max = Vector2.zero;
            if (geoms != null)
            {
                foreach (Geometry g in geoms)
                {
                    if (g == null || g.m_Vertices == null)
                    {
                        continue;
                    }
                    foreach (Vector2 v in g.m_Vertices)
                    {
                        min = any ? Vector2.Min(min, v) : v;
                        max = any ? Vector2.Max(max, v) : v;
                        any = true;
                    }
                }
            }
            return any ? Rect.MinMaxRect(min.x, min.y, max.x, max.y) : new Rect(0f, 0f, 0f, 0f);
        }
    }
}
