/*
 * Extension methods that read and set a RectTransform's corners and size in world space. The
 * getters pass local rect corners through localToWorldMatrix. The setters move the pivot so the
 * chosen corner lands on the given position, using the rect size scaled by lossyScale and not
 * accounting for rotation.
 */
#region Using Statements

using UnityEngine;

using NordaVan.TCore;

#endregion

#region Namespace
namespace NordaVan.TCoreUI.TExtensions.TRectTransform
{
    #region RectTransformExtensions

    public static class RectTransformExtensions
    {
        #region Methods

        #region Public Methods

        #region Getter

        public static Vector2 BottomLeft(this RectTransform rt) {
            // rect.x and rect.y give the bottom-left corner relative to the pivot; returning a
            // Vector2 drops the world z.
            return rt.localToWorldMatrix.MultiplyPoint(new Vector3(rt.rect.x, rt.rect.y, 0));
        }

        public static Vector2 TopRight(this RectTransform rt) {
            return rt.localToWorldMatrix.MultiplyPoint(new Vector3(rt.rect.x + rt.rect.width, rt.rect.y + rt.rect.height, 0));
        }

        #endregion

        #region Setter

        public static void SetBottomLeft(this RectTransform rt, Vector3 position) {
            // The pivot sits pivot times scaled size from the bottom-left: width 100, pivot.x 0.5
            // and scale 1 add 50 to x.
            position.x += rt.pivot.x * rt.rect.width * rt.lossyScale.x;
            position.y += rt.pivot.y * rt.rect.height * rt.lossyScale.y;
            rt.position = position;
        }

        public static void SetTopRight(this RectTransform rt, Vector3 position) {
            // The top-right corner lies (1 - pivot) times scaled size past the pivot, so that
            // offset is subtracted.
            position.x -= (1 - rt.pivot.x) * rt.rect.width * rt.lossyScale.x;
            position.y -= (1 - rt.pivot.y) * rt.rect.height * rt.lossyScale.y;
            rt.position = position;
        }

        /// <summary>
        /// World size is the rect size times lossyScale, negative on a mirrored axis.
        /// </summary>
        public static Vector2 Size(this RectTransform rt) {
            var sz = rt.rect.size;
            sz.x *= rt.lossyScale.x;
            sz.y *= rt.lossyScale.y;
            return sz;
        }

        /// <summary>
        /// Size in local units, with no scale applied.
        /// </summary>
        public static Vector2 LocalSize(this RectTransform rt) {
            return rt.rect.size;
        }

        #endregion

        #endregion

        #endregion
    }

    #endregion
}
#endregion
