/*
 * Formats vector components with plain float.ToString, separated by spaces, so the output follows
 * the current culture, as in "1.5 2 0".
 */
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TStatic
{
    public static class VectorExtensions
    {
        public static string FullPrecisionString(this Vector2 v)
        {
            return v.x.ToString() + " " + v.y.ToString();
        }
        public static string FullPrecisionString(this Vector3 v)
        {
            return v.x.ToString() + " " + v.y.ToString() + " " + v.z.ToString();
        }
        public static string FullPrecisionString(this Vector4 v)
        {
            return v.x.ToString() + " " + v.y.ToString() + " " + v.z.ToString() + " " + v.w.ToString();
        }
    }
}
