// Stand-in for Unity.VectorGraphics.Scene and FillMode (Vector Graphics package): an imported SVG reduced to its size and whether it draws anything.
namespace Unity.VectorGraphics
{
    public enum FillMode
    {
        NonZero,
        OddEven
    }

    public partial class Scene
    {
        // The viewport in SVG user units and the number of shape elements (path, rect, circle, ...) the SVG holds.
        internal UnityEngine.Rect m_Viewport;
        internal int m_ShapeCount;
    }
}
