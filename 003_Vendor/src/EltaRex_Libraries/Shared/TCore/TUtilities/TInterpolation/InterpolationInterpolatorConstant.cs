/*
 * Holds one value and ignores progress and the current value, so GetValue jumps straight to the
 * target as soon as it is called.
 */
namespace NordaVan.TCore.TUtilities.TInterpolation
{
    public class InterpolationInterpolatorConstant : InterpolationInterpolator
    {
        private object _source;
        private object _target;
        public override object SourceValue
        {
            get { return _source; }
            set { _source = value; }
        }
        public override object TargetValue
        {
            get { return _target; }
            set { _target = value; }
        }
        public override InterpolationValueType ValueType
        {
            set { }
        }
        public override bool IsValid
        {
            get { return true; }
        }
        /// <summary>
        /// Source and target start as the same object, and ValueType is accepted but has no effect.
        /// </summary>
        public InterpolationInterpolatorConstant(object value)
        {
            _source = value;
            _target = value;
        }
        public override object GetValue(float progress, object currentValue)
        {
            return _target;
        }
        public override InterpolationInterpolator GetCopy(object source, object target)
        {
            // The source argument is ignored, so the copy's source and target are both the given
            // target.
            return new InterpolationInterpolatorConstant(target);
        }
    }
}
