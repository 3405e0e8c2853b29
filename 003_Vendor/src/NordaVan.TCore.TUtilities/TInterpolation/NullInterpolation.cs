namespace NordaVan.TCore.TUtilities.TInterpolation
{
// An interpolation bound to no property: it carries a progressor and an interpolator
// (used as a template for property interpolations) and keeps its value to itself.
public class NullInterpolation : ValueInterpolation
{
	object _value;

	public override object Value
	{
		get { return _value; }
		set { _value = value; }
	}

	public override bool IsValid
	{
		get {
			return (_interpolationProgressor != null) && (_interpolationInterpolator != null) &&
				_interpolationProgressor.IsValid && _interpolationInterpolator.IsValid;
		}
	}

	public override string ID
	{
		get { return "NullInterpolation." + GetHashCode().ToString(); }
	}

	public InterpolationProgressor Progressor
	{
		get { return _interpolationProgressor; }
	}

	public InterpolationInterpolator Interpolator
	{
		get { return _interpolationInterpolator; }
	}

	public NullInterpolation (InterpolationProgressor progressor, InterpolationInterpolator interpolator)
		: base(progressor, interpolator)
	{
		_value = (interpolator != null) ? interpolator.SourceValue : null;
	}

	public override void SetEnabledUpdateSourceValue (object sender)
	{
		SetEnabled(sender);
		SourceValue = Value;
	}
}
}
