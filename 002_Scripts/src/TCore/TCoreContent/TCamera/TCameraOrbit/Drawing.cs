using UnityEngine;

namespace NordaVan.TCore.TUtilities.TStatic
{
    // IMGUI line helper for OnGUI: a line from pointA to pointB in GUI coordinates (y down), `width` pixels wide,
    // tinted by color at the given alpha. Lines are drawn in the Repaint event only.
    public static class Drawing
    {
        private static Texture2D _lineTexture;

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

            if (_lineTexture == null)
            {
                _lineTexture = new Texture2D(1, 1);
                _lineTexture.SetPixels(new[] { Color.white });
                _lineTexture.Apply();
            }

            Matrix4x4 matrixSaved = GUI.matrix;
            Color colorSaved = GUI.color;
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            GUI.matrix = matrixSaved * Matrix4x4.Translate(pointA) * Matrix4x4.Rotate(Quaternion.Euler(0f, 0f, angle)) * Matrix4x4.Translate(-pointA);
            GUI.color = new Color(color.r, color.g, color.b, color.a * alpha);
            GUI.DrawTexture(new Rect(pointA.x, pointA.y - width * 0.5f, direction.magnitude, width), _lineTexture);
            GUI.matrix = matrixSaved;
            GUI.color = colorSaved;
        }

        #endregion
    }
}
