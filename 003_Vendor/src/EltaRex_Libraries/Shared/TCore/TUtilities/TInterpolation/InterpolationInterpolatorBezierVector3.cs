/*
 * Holds an ordered array of Vector3 control points and exposes its first and last entries as the
 * source and target values. The array is kept by reference, so changes made through one
 * interpolator appear in every interpolator that shares it.
 */
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TInterpolation
{
    public class InterpolationInterpolatorBezierVector3 : InterpolationInterpolator
    {
        private Vector3[] _v3Points;
        public override object SourceValue
        {
            get { return _v3Points[0]; }
            set { _v3Points[0] = (Vector3)value; }
        }
        public override object TargetValue
        {
            // The target is the last slot, so with a single point the source and target are the
            // same element.
            get { return _v3Points[_v3Points.Length - 1]; }
            set { _v3Points[_v3Points.Length - 1] = (Vector3)value; }
        }
        public override InterpolationValueType ValueType
        {
            set { }
        }
        public override bool IsValid
        {
            get { return _v3Points != null; }
        }
        /// <summary>
        /// The caller's array is stored as given, not copied.
        /// </summary>
        public InterpolationInterpolatorBezierVector3(Vector3[] points)
        {
            _v3Points = points;
        }
        public override object GetValue(float progress, object currentValue)
        {
            return _v3Points[0];
        }
        public override InterpolationInterpolator GetCopy(object source, object target)
        {
            // The source and target arguments are ignored, and the copy reuses the same array
            // instance, so setting SourceValue or TargetValue on it writes into this one's points
            // too.
            return new InterpolationInterpolatorBezierVector3(_v3Points);
        }
    }
}
