/*
 * Blends linearly from a stored source to a stored target. The actual blend is delegated to a
 * helper chosen from the target's runtime type and the InterpolationValueType, and progress is
 * passed straight through to it.
 */
namespace NordaVan.TCore.TUtilities.TInterpolation
{
    public class InterpolationInterpolatorLerp : InterpolationInterpolator
    {
        private object _source;
        private object _target;
        private LerpHelper.LerpHelperBase _lerpHelper;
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
            // The helper is looked up from TargetValue's runtime type, so the target must be
            // assigned first. The constructor sets _target before assigning ValueType, and a null
            // target throws here.
            set { _lerpHelper = LerpHelper.GetLerpHelper(TargetValue.GetType(), value); }
        }
        public override bool IsValid
        {
            // A null source or target throws a NullReferenceException from GetType. Otherwise the
            // check requires both values to share one type that the chosen helper reports
            // handling.
            get { return _source.GetType() == _target.GetType() && _lerpHelper != null && _lerpHelper.Type() == _target.GetType(); }
        }
        public InterpolationInterpolatorLerp(object source, object target, InterpolationValueType valueType = InterpolationValueType.Default)
        {
            _source = source;
            _target = target;
            ValueType = valueType;
        }
        public override object GetValue(float progress, object currentValue)
        {
            return _lerpHelper.Lerp(_source, _target, progress);
        }
        public override InterpolationInterpolator GetCopy(object source, object target)
        {
            // The value type is read back from the current helper, so a copy keeps Angle or
            // Clamped blending and only swaps in the new endpoints.
            return new InterpolationInterpolatorLerp(source, target, LerpHelper.GetInterpolationValueType(_lerpHelper));
        }
    }
}
