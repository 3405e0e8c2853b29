namespace NordaVan.TCore.TUtilities.TInterpolation
{
    //handle lerp/linear/smooth damp
    /// <summary>
    /// Interpolator for getting values from source to target
    /// </summary>
    public abstract class InterpolationInterpolator
    {
        public abstract object SourceValue
        {
            get;
            set;
        }
        public abstract object TargetValue
        {
            get;
            set;
        }
        //clamped angle vs just angle
        public enum InterpolationValueType
        {
            Default, //a standard lerp where a + ( b - a ) * v
            Angle, //lerp angle
            Clamped, //lerp but clamped like a, b = a - b, b + clamp( m, -b, b ) * v
        }
        public abstract InterpolationValueType ValueType
        {
            set;
        }
        public abstract bool IsValid
        {
            get;
        }
        /// <summary>
        /// progress comes from a progressor and currentValue is the value the caller holds now; an
        /// implementation may ignore either.
        /// </summary>
        public abstract object GetValue(float progress, object currentValue);
        //does not copy the target value
        public abstract InterpolationInterpolator GetCopy(object source, object target);
        /// <summary>
        /// Defaults to done, so only an override keeps the value updating after its progressor has
        /// finished.
        /// </summary>
        public virtual bool IsDone
        {
            get { return true; }
        }
    }
}
