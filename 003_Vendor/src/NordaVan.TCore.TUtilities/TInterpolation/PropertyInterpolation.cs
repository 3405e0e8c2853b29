/*
 * Animates a named property of an arbitrary object through reflection: Value reads and writes the
 * property on _source, and the base class drives it on each Advance.
 */
using NordaVan.TCore.TUtilities.TStatic;
using System;
using System.Reflection;
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TInterpolation
{
public class PropertyInterpolation : ValueInterpolation
{
	object _source;

	PropertyInfo _propertyInfo;

	public override object Value
	{
		get { return _propertyInfo.GetValue(_source, null); }
		set { _propertyInfo.SetValue(_source, value, null); }
	}

	public override bool IsValid
	{
		get {
			if ((_interpolationProgressor == null) || (null == _interpolationInterpolator) ||
				!_interpolationProgressor.IsValid || !_interpolationInterpolator.IsValid) {
				return false;
			}
			// The property's declared type must equal the target's runtime type exactly, so a
			// Vector3 target on a Vector2 property makes the interpolation invalid.
			if (_propertyInfo.PropertyType != _interpolationInterpolator.TargetValue.GetType()) {
					return false;
			}
			return true;
		}
	}

	public override string ID
	{
		// Object hash plus property name. Two interpolations on the same property of the same
		// object therefore share an ID, and ModifiesSameValue treats them as touching the same
		// value.
		get { return _source.GetHashCode().ToString() + "." + _propertyInfo.Name; }
	}

	public PropertyInterpolation (
		object source,
		PropertyInfo propertyInfo,
		InterpolationProgressor progressor,
		InterpolationInterpolator interpolator) : base(progressor, interpolator)
	{
		_source = source;
		_propertyInfo = propertyInfo;
	}

	public override void SetEnabledUpdateSourceValue (object sender)
	{
		SetEnabled(sender);
		SourceValue = Value;
	}

	public static PropertyInfo GetPropertyInfo (string propertyName, object source, Type propertyType)
	{
		return source.GetType().GetProperty(propertyName, propertyType);
	}

	public static object GetPropertyInfoValue (PropertyInfo propertyInfo, object source)
	{
		return propertyInfo.GetValue(source, null);
	}
}
}
