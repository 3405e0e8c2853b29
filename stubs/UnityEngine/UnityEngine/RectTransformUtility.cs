// Stand-in for UnityEngine.RectTransformUtility (Unity engine): screen/rectangle conversions. Without a camera a screen point
// is the world point (x, y) on the rectangle's plane, as for a Screen Space Overlay canvas; with one, the camera's ray is used.
namespace UnityEngine
{
    public static partial class RectTransformUtility
    {
        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if ((object)cam != null && cam)
            {
                return cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
            }
            return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if ((object)cam != null && cam)
            {
                Vector3 s = cam.WorldToScreenPoint(worldPoint);
                return new Vector2(s.x, s.y);
            }
            return new Vector2(worldPoint.x, worldPoint.y);
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            if ((object)rect == null)
            {
                return false;
            }
            rect.SyncChain();
            Vector3 normal = rect.rotation * Vector3.back;
            Vector3 origin = rect.position;
            if ((object)cam != null && cam)
            {
                Ray ray = cam.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y, 0f));
                float along = Vector3.Dot(normal, ray.direction);
                if (Mathf.Abs(along) < 1e-8f)
                {
                    return false;
                }
                float t = Vector3.Dot(normal, origin - ray.origin) / along;
                if (t < 0f)
                {
                    return false;
                }
                worldPoint = ray.origin + ray.direction * t;
                return true;
            }
            // The line through (x, y) parallel to z, met with the rectangle's plane.
            if (Mathf.Abs(normal.z) < 1e-8f)
            {
                return false;
            }
            float z = origin.z - (normal.x * (screenPoint.x - origin.x) + normal.y * (screenPoint.y - origin.y)) / normal.z;
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, z);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
            {
                return false;
            }
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, cam, Vector4.zero);
        }

        // offset: padding (left, bottom, right, top) taken off the rectangle.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam, Vector4 offset)
        {
            Vector2 local;
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local))
            {
                return false;
            }
            Rect r = rect.rect;
            return local.x >= r.xMin + offset.x && local.x <= r.xMax - offset.z && local.y >= r.yMin + offset.y && local.y <= r.yMax - offset.w;
        }

        // No pixel snapping in the stand-in.
        public static Vector2 PixelAdjustPoint(Vector2 point, Transform elementTransform, Canvas canvas)
        {
            return point;
        }

        public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas)
        {
            // The rectangle comes back without pixel snapping, even for a pixel-perfect canvas,
            // unlike Unity, which snaps its corners to screen pixels there; a null rectTransform
            // gives an empty Rect.
            return (object)rectTransform != null ? rectTransform.rect : default(Rect);
        }
    }
}
