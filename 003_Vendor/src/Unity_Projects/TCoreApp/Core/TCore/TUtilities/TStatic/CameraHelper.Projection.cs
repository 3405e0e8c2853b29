using UnityEngine;

namespace NordaVan.TCore.TUtilities.TStatic
{
    public static partial class CameraHelper
    {
        public enum EClipPlane { Top, Left, Right, Bottom }

        #region Field of View

        // Vertical field of view (degrees) that a perspective projection matrix carries.
        public static float GetFoV (Matrix4x4 projection)
        {
            return 2.0f * Mathf.Atan (1.0f / projection.m11) * Mathf.Rad2Deg;
        }

        public static float GetFieldOfViewFromProjectionMatrix (this Camera camera)
        {
            if (camera == null)
            {
                return 0.0f;
            }

            return camera.orthographic ? camera.fieldOfView : GetFoV (camera.projectionMatrix);
        }

        // Sets the field of view and keeps a custom (off-centre) projection's offset and aspect.
        public static void SetFieldOfViewToProjectionMatrix (Camera camera, float fieldOfView)
        {
            if (camera == null)
            {
                return;
            }

            Matrix4x4 m = camera.projectionMatrix;
            camera.fieldOfView = fieldOfView;

            if (camera.orthographic || (m.m02 == 0.0f && m.m12 == 0.0f))
            {
                camera.ResetProjectionMatrix ();
                return;
            }

            float fCot = 1.0f / Mathf.Tan (fieldOfView * 0.5f * Mathf.Deg2Rad);
            m.m00 *= fCot / m.m11;
            m.m11 = fCot;
            camera.projectionMatrix = m;
        }

        #endregion

        #region Projection

        // Shears the camera's perspective frustum so that the view centre moves by offset (in clip space units, -1..1 spans
        // the view); a zero offset gives the camera's plain projection back.
        public static void PerspectiveOffCenter (Camera camera, Vector2 offset)
        {
            if (camera == null || camera.orthographic)
            {
                return;
            }

            float fFieldOfView = GetFieldOfViewFromProjectionMatrix (camera);
            camera.fieldOfView = fFieldOfView;
            camera.ResetProjectionMatrix ();

            if (offset == Vector2.zero)
            {
                return;
            }

            Matrix4x4 m = Matrix4x4.Perspective (fFieldOfView, camera.aspect, camera.nearClipPlane, camera.farClipPlane);
            m.m02 = offset.x;
            m.m12 = offset.y;
            camera.projectionMatrix = m;
        }

        // Screen position (pixels) at a view depth (world units in front of the camera) in normalized clip space.
        public static Vector3 ScreenToClipSpace (Vector2 positionScreen, float depth, Camera camera)
        {
            Rect rect = camera.pixelRect;
            float x = rect.width > 0.0f ? (positionScreen.x - rect.x) / rect.width * 2.0f - 1.0f : 0.0f;
            float y = rect.height > 0.0f ? (positionScreen.y - rect.y) / rect.height * 2.0f - 1.0f : 0.0f;
            Vector4 clip = camera.projectionMatrix * new Vector4 (0.0f, 0.0f, -depth, 1.0f);
            float z = clip.w != 0.0f ? clip.z / clip.w : 0.0f;
            return new Vector3 (x, y, z);
        }

        #endregion

        #region Planes

        // Clip space plane (a, b, c, d: ax + by + cz + dw = 0) of a view rectangle side: Top lies at y = offset, Bottom at
        // y = -offset, Left at x = offset, Right at x = -offset.
        public static Vector4 GetOffsetClipPlane (EClipPlane plane, float offset)
        {
            switch (plane)
            {
                case EClipPlane.Top:
                    return new Vector4 (0.0f, -1.0f, 0.0f, offset);
                case EClipPlane.Bottom:
                    return new Vector4 (0.0f, 1.0f, 0.0f, offset);
                case EClipPlane.Left:
                    return new Vector4 (-1.0f, 0.0f, 0.0f, offset);
                default:
                    return new Vector4 (1.0f, 0.0f, 0.0f, offset);
            }
        }

        // The plane moved along its normal so that it passes through point.
        public static Vector4 MakePlaneTouchAffine (Vector4 plane, Vector3 point)
        {
            return new Vector4 (plane.x, plane.y, plane.z, -(plane.x * point.x + plane.y * point.y + plane.z * point.z));
        }

        // The point that lies on all three planes (zero when two of them are parallel).
        public static Vector3 IntersectionPoint (Vector4 plane1, Vector4 plane2, Vector4 plane3)
        {
            Vector3 n1 = new Vector3 (plane1.x, plane1.y, plane1.z);
            Vector3 n2 = new Vector3 (plane2.x, plane2.y, plane2.z);
            Vector3 n3 = new Vector3 (plane3.x, plane3.y, plane3.z);
            Vector3 n2n3 = Vector3.Cross (n2, n3);
            float fDenominator = Vector3.Dot (n1, n2n3);

            if (Mathf.Abs (fDenominator) < 1e-12f)
            {
                return Vector3.zero;
            }

            return (-plane1.w * n2n3 - plane2.w * Vector3.Cross (n3, n1) - plane3.w * Vector3.Cross (n1, n2)) / fDenominator;
        }

        #endregion
    }
}
