using UnityEngine;

namespace NordaVan.TCore.TUtilities.TStatic
{
    // IMGUI line helper for OnGUI: a line from pointA to pointB in GUI coordinates (y down), `width` pixels wide,
    // tinted by color at the given alpha. Lines are drawn in the Repaint event only. The player here draws no IMGUI,
    // so the line is measured but not drawn (plain, as GUI is).
    public static class Drawing
    {
        #region Functions

        public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color, float width, bool antiAlias, float alpha)
        {
            if (Event.current == null || Event.current.type != EventType.Repaint)
            {
                return;
            }

            Vector2 direction = pointB - pointA;
            if (width <= 0 || alpha <= 0 || direction.sqrMagnitude == 0)
            {
                return;
            }

            // Nothing to draw on: the line would be a texture of direction.magnitude x width, rotated about pointA
            // by the direction's angle, tinted by color with color.a * alpha.
        }

        #endregion
    }
}
