using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.TCore.TUtilities.TInterpolation
{
    public class InterpolationInterpolatorSmoothDamp : InterpolationInterpolator
    {
        //is an epsilon to compare values done so it is console friendly instead of like 0.001001001901
        //Mathf.SmoothDamp normally uses epsilon = 0.00001
        public static float __fEpsilon = 0.01f;
        private object _current;
        private object _target;
        private float _fEpsilon;
        private SmoothDampHelper.SmoothDampHelperBase _smoothDampHelper;
        private MathHelper.ValueCompareApproximately _valueCompareApproximately;
        public override object SourceValue
        {
            get { return _current; }
            set { _current = value; }
        }
        public override object TargetValue
        {
            get { return _target; }
            set { _target = value; }
        }
        public override InterpolationValueType ValueType
        {
            // Rebuilds the helper for the target's type but keeps its smooth time and max speed,
            // so the old helper must already exist.
            set
            {
                //need to save the values from the old helper
                float fSmootTima = _smoothDampHelper.SmoothTime;
                float fMaxSpeed = _smoothDampHelper.MaxSpeed;
                _smoothDampHelper = SmoothDampHelper.GetSmoothDampHelper(TargetValue.GetType(), fSmootTima, fMaxSpeed, value);
            }
        }
        public override bool IsDone
        {
            get { return _valueCompareApproximately.IsApproximately(_current, _target, _fEpsilon); } //the current value has reached the target value and does not need to update it anymore
        }
        public override bool IsValid
        {
            get { return _current.GetType() == _target.GetType() && _smoothDampHelper != null && _smoothDampHelper.Type() == _target.GetType() && _valueCompareApproximately != null && _target.GetType() == _valueCompareApproximately.Type(); }
        }
        public InterpolationInterpolatorSmoothDamp(object target, float smoothTime, float maxSpeed, InterpolationValueType valueType = InterpolationValueType.Default)
        {
            // Current starts equal to target, so a new instance reports IsDone until the target
            // changes.
            _current = target;
            _target = target;
            // Reads the static epsilon once; changing __fEpsilon later affects only instances
            // built afterwards.
            _fEpsilon = __fEpsilon;
            _smoothDampHelper = SmoothDampHelper.GetSmoothDampHelper(TargetValue.GetType(), smoothTime, maxSpeed, valueType);
            // Only float, Vector2 and Vector3 get a comparer. Any other type leaves it null, and
            // IsValid is then false.
            _valueCompareApproximately = MathHelper.GetValueCompareApproximately(target.GetType());
        }
        /// <summary>
        /// progress is not used here; the step size comes from the helper's smooth time and max
        /// speed.
        /// </summary>
        public override object GetValue(float progress, object currentValue)
        {
            //if currentValue != _current it means that the value externally has changed from the smoothed damp value means no smooth happening and will start a new smooth
            //you need to update the management between your current value and target value (via source) each frame
            //but some cases might not want to allow external changes on values (eg position ease out by ray cast, you don;t expose setting position externally)
            _current = _smoothDampHelper.SmoothDamp(currentValue, _target);
            // Within epsilon the result snaps to the exact target, so the caller gets the target
            // itself rather than a value a hair off.
            if (IsDone)
            {
                _current = _target;
            }

            return _current;
        }
        public override InterpolationInterpolator GetCopy(object source, object target)
        {
            return new InterpolationInterpolatorSmoothDamp(target, _smoothDampHelper.SmoothTime, _smoothDampHelper.MaxSpeed, SmoothDampHelper.GetInterpolationValueType(_smoothDampHelper));  //always requires new since the current value needs to be resetted
        }
    }
}
