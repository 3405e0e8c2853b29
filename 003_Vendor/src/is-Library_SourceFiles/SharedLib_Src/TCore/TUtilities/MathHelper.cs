/*
 * Static helpers for angles in degrees, integer modulo, sign, tolerance tests, spherical
 * coordinates and fractional parts. The ModAngle overloads wrap by repeatedly adding or
 * subtracting one period. The ValueCompareApproximately classes wrap the typed
 * ValueIsApproximately overloads behind an object-typed interface. GetValueCompareApproximately
 * picks one by runtime type, so code holding boxed values, like the smooth damp interpolator, can
 * compare them.
 */
using System;
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TStatic
{
    public class MathHelper
    {
        public const float RadianToDegree = (float)(180.0 / Math.PI);
        public const float DegreeToRadian = (float)(Math.PI / 180.0);

        /// <summary>
        /// All three angles are wrapped to -180..180, and then a plain linear clamp is applied:
        /// angle 370 with range -45..45 wraps to 10 and is returned unchanged.
        /// </summary>
        public static float ClampAngle(float angle, float min, float max)
        {
            angle = ModAngle(angle);
            min = ModAngle(min);
            max = ModAngle(max);
            return Mathf.Clamp(angle, min, max);
        }

        [Obsolete]
        public static float AngleNegative180Positive180To0360(float angle)
        {
            // For example, -90 becomes 270.
            if (angle < 0)
            {
                return angle + 360f;
            }

            return angle;
        }

        [Obsolete]
        public static bool IsAngle0360InRange(float angle360, float left360, float right360)
        {
            // Left greater than right means the arc crosses 0/360: left 300 and right 60 accept
            // 350 and 30 but reject 100.
            if (left360 > right360)
            {
                return angle360 <= right360 || angle360 >= left360;
            }

            return angle360 >= left360 && angle360 <= right360;
        }

        [Obsolete]
        public static float ClampAngleNegative180Positive180(float angle, float left, float right)
        {
            float fAngle360 = AngleNegative180Positive180To0360(angle);
            float fLeft360 = AngleNegative180Positive180To0360(left);
            float fRight360 = AngleNegative180Positive180To0360(right);
            if (IsAngle0360InRange(fAngle360, fLeft360, fRight360))
            {
                return angle;
            }

            // Right is unwrapped past 360, and the arc's midpoint minus 180 gives the point
            // opposite the allowed arc. Outside angles between right and that point snap to right.
            // With left -60, right 60 and angle 100: 420, midpoint 180, 100 lies in 60..180, so
            // the result is 60.
            float fMaxRight360 = fLeft360 > fRight360 ? fRight360 + 360f : fRight360;
            float fMidAngle360 = (fLeft360 + fMaxRight360) * 0.5f - 180f;
            if (fMidAngle360 < 0f)
            {
                fMidAngle360 += 360f;
            }

            return IsAngle0360InRange(fAngle360, fRight360, fMidAngle360) ? ModAngle(right) : ModAngle(left);
        }
        public static float ModAngle(float angle)
        {
            // Each pass moves one full turn, so work grows with magnitude. Both boundaries are
            // kept, so 540 gives 180 and -540 gives -180.
            while (angle < -180f)
            {
                angle += 360f;
            }

            while (angle > 180f)
            {
                angle -= 360f;
            }

            return angle;
        }
        public static float ModAngle(float angle, float arc)
        {
            // The arc sets the period, centered on 0: arc 90 maps 100 to 10.
            float fHalfArc = arc * 0.5f;
            while (angle < -fHalfArc)
            {
                angle += arc;
            }

            while (angle > +fHalfArc)
            {
                angle -= arc;
            }

            return angle;
        }
        public static float ModAngle(float angle, float low, float high)
        {
            // The range is the period: low 0 and high 360 map -30 to 330, while 360 itself stays
            // 360 because only values above high wrap.
            float fRange = high - low;
            while (angle < low)
            {
                angle += fRange;
            }

            while (angle > high)
            {
                angle -= fRange;
            }

            return angle;
        }


        public static int Mod(int value, int modulo)
        {
            // A modulo of 0 returns the value unchanged, and a negative modulo is replaced by its
            // absolute value.
            if (modulo == 0)
            {
                return value;
            }
            else if (modulo < 0)
            {
                modulo = Mathf.Abs(modulo);
            }

            if (value < 0)
            {
                // Negative values are lifted by enough multiples to become non-negative, so the
                // result falls in 0..modulo-1: Mod(-7, 3) adds 9 to get 2.
                value += ((value / -modulo) + 1) * modulo;
            }

            return value % modulo;
        }
        /// <summary>
        /// Unlike Mathf.Sign, which returns 1 for zero, this returns 0.
        /// </summary>
        public static float Sign(float a)
        {
            if (a > 0f)
            {
                return 1f;
            }
            else if (a < 0f)
            {
                return -1f;
            }

            return 0f;
        }

        /// <summary>
        /// The epsilon is inclusive: a difference equal to it still counts as approximately equal.
        /// </summary>
        public static bool ValueIsApproximately(float value, float targetValue, float epsilon = 0.001f)
        {
            return Mathf.Abs(value - targetValue) <= epsilon;
        }

        /// <summary>
        /// The default epsilon of 0 makes this an exact equality test.
        /// </summary>
        public static bool ValueIsApproximately(int value, int targetValue, int epsilon = 0)
        {
            return Mathf.Abs(value - targetValue) <= epsilon;
        }

        /// <summary>
        /// Each component is checked separately rather than by distance, so (0.001, 0.001) matches
        /// zero even though its length exceeds 0.001.
        /// </summary>
        public static bool ValueIsApproximately(Vector2 value, Vector2 targetValue, float epsilon = 0.001f)
        {
            return Mathf.Abs(value[0] - targetValue[0]) <= epsilon && Mathf.Abs(value[1] - targetValue[1]) <= epsilon;
        }

        public static bool ValueIsApproximately(Vector3 value, Vector3 targetValue, float epsilon = 0.001f)
        {
            return Mathf.Abs(value[0] - targetValue[0]) <= epsilon && Mathf.Abs(value[1] - targetValue[1]) <= epsilon && Mathf.Abs(value[2] - targetValue[2]) <= epsilon;
        }

        /// <summary>
        /// Compares boxed values. Type() reports the handled type so that callers can verify their
        /// values match before comparing.
        /// </summary>
        public abstract class ValueCompareApproximately
        {
            public abstract bool IsApproximately(object a, object b, float epsilon);
            public abstract Type Type();
        }
        public class ValueCompareApproximatelyFloat : ValueCompareApproximately
        {
            public override bool IsApproximately(object a, object b, float epsilon)
            {
                // Unboxing casts require exactly a boxed float, so a boxed int or double throws
                // InvalidCastException.
                return ValueIsApproximately((float)a, (float)b, epsilon);
            }
            public override Type Type()
            {
                return typeof(float);
            }
        }
        public class ValueCompareApproximatelyVector2 : ValueCompareApproximately
        {
            public override bool IsApproximately(object a, object b, float epsilon)
            {
                return ValueIsApproximately((Vector2)a, (Vector2)b, epsilon);
            }
            public override Type Type()
            {
                return typeof(Vector2);
            }
        }
        public class ValueCompareApproximatelyVector3 : ValueCompareApproximately
        {
            public override bool IsApproximately(object a, object b, float epsilon)
            {
                return ValueIsApproximately((Vector3)a, (Vector3)b, epsilon);
            }
            public override Type Type()
            {
                return typeof(Vector3);
            }
        }

        /// <summary>
        /// Any type other than float, Vector2 or Vector3 gets null.
        /// </summary>
        public static ValueCompareApproximately GetValueCompareApproximately(Type type)
        {
            if (type == typeof(float))
            {
                return new ValueCompareApproximatelyFloat();
            }
            else if (type == typeof(Vector2))
            {
                return new ValueCompareApproximatelyVector2();
            }
            else if (type == typeof(Vector3))
            {
                return new ValueCompareApproximatelyVector3();
            }

            return null;
        }

        public static void GetSphereCoordinates(Vector3 center, Vector3 point, out float elevationRad, out float azimutRad)
        {
            Vector3 vDiff = point - center;
            float distance = vDiff.magnitude;
            // Elevation is measured from +Y: a point straight above gives 0, and a point on the
            // horizontal plane gives π/2.
            elevationRad = Mathf.Acos(vDiff.y / distance);
            // Azimuth lies in the XZ plane from +X toward +Z, in the range -π..π.
            azimutRad = Mathf.Atan2(vDiff.z, vDiff.x);
        }
        public static void GetSphereCoordinates(Vector3 center, Vector3 point, out float elevationRad, out float azimutRad, out float distance)
        {
            Vector3 vDiff = point - center;
            distance = vDiff.magnitude;
            elevationRad = Mathf.Acos(vDiff.y / distance);
            azimutRad = Mathf.Atan2(vDiff.z, vDiff.x);
        }
        public static Vector3 GetSphereCoordinatesVector(float elevationRad, float azimutRad)
        {
            Vector3 vPosition = Vector3.zero;
            // This is the inverse of GetSphereCoordinates and yields a unit vector: elevation 0
            // gives (0, 1, 0).
            vPosition.x = Mathf.Sin(elevationRad) * Mathf.Cos(azimutRad);
            vPosition.z = Mathf.Sin(elevationRad) * Mathf.Sin(azimutRad);
            vPosition.y = Mathf.Cos(elevationRad);
            return vPosition;
        }
        public static Vector3 GetSphereCoordinatesPoint(Vector3 center, float elevationRad, float azimutRad, float distance)
        {
            Vector3 vPosition = GetSphereCoordinatesVector(elevationRad, azimutRad);
            // Scaling the unit direction by distance restores the offset from center.
            vPosition *= distance;
            return center + vPosition;
        }
        public static float Frac(float v)
        {
            // The absolute value is taken first, so Frac(-1.25) is 0.25.
            v = Mathf.Abs(v);
            return v - Mathf.Floor(v);
        }
        public static float FracLoopNegative(float v)
        {
            // Floor is applied to the signed value, so -1.25 gives 0.75, wrapping negatives
            // forward.
            return v - Mathf.Floor(v);
        }
        //inverse linear interpolation lerp(a,b,x) = v
        public static float InverseLerp(float a, float b, float v)
        {
            // The result is not clamped: (10, 20, 15) gives 0.5 and (10, 20, 25) gives 1.5. When a
            // equals b the float division gives an infinite or NaN result.
            return (v - a) / (b - a);
        }
    }
}
