/*
 * Factory for PropertyInterpolation. Each method resolves the named property on source by name and
 * by the target value's runtime type. It then builds a progressor and interpolator through
 * ValueInterpolationHelper and returns the result only if it passes IsValid. Mismatched value
 * types, a missing property or an invalid result all yield null.
 */
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes;
using System.Reflection;
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TInterpolation
{
public class PropertyInterpolationHelper
{
	/// <summary>
	/// Shared gate for the three factories: it rejects a missing progressor, interpolator or
	/// property, then constructs the object and discards it if IsValid fails.
	/// </summary>
	public static PropertyInterpolation GetValidPropertyInterpolation (object source, PropertyInfo propertyInfo,
		InterpolationProgressor progressor, InterpolationInterpolator interpolator)
	{
		if ((progressor == null) || (null == interpolator) || (propertyInfo == null) ) {
			return null;
		}

		PropertyInterpolation propertyInterpolation = new PropertyInterpolation(
			source, propertyInfo, progressor, interpolator);

		if (!propertyInterpolation.IsValid) {
			return null;
		}

		return propertyInterpolation;
	}

	public static PropertyInterpolation GetLinearTimeInterpolation (
		object source,
		string propertyName,
		float duration,
		object sourceValue,
		object targetValue,
		InterpolationInterpolator.InterpolationValueType interpolationValueType
			= InterpolationInterpolator.InterpolationValueType.Default)
	{
		if (sourceValue.GetType () != targetValue.GetType()) {
			return null;
		}

		// GetProperty with a return type finds only a public property of that name with that
		// return type. For example, "position" with a Vector3 target on a Transform succeeds,
		// while a float target returns null.
		PropertyInfo propertyInfo = PropertyInterpolation.GetPropertyInfo(
			propertyName, source, targetValue.GetType());

		if (propertyInfo == null) {
			return null;
		}

		InterpolationProgressor interpolationProgressor;
		InterpolationInterpolator interpolationInterpolator;

		ValueInterpolationHelper.GetLinearValueInterpolationArguments(
			out interpolationProgressor,
			out interpolationInterpolator,
			duration,
			sourceValue,
			targetValue,
			interpolationValueType);

		// The helper's outputs are not checked here; a null pair is caught by
		// GetValidPropertyInterpolation.
		return GetValidPropertyInterpolation(
			source, propertyInfo, interpolationProgressor, interpolationInterpolator);
	}

	public static PropertyInterpolation GetLinearCurveInterpolation (
		object source,
		string propertyName,
		float duration,
		AnimationCurve curve,
		object sourceValue,
		object targetValue,
		InterpolationInterpolator.InterpolationValueType interpolationValueType
			= InterpolationInterpolator.InterpolationValueType.Default)
	{
		if (sourceValue.GetType () != targetValue.GetType()) {
			return null;
		}

		PropertyInfo propertyInfo = PropertyInterpolation.GetPropertyInfo(
			propertyName, source, targetValue.GetType());

		if (propertyInfo == null) {
			return null;
		}

		InterpolationProgressor interpolationProgressor;
		InterpolationInterpolator interpolationInterpolator;

		ValueInterpolationHelper.GetLinearCurveValueInterpolationArguments(
			out interpolationProgressor,
			out interpolationInterpolator,
			duration,
			curve,
			sourceValue,
			targetValue,
			interpolationValueType);

		return GetValidPropertyInterpolation(
			source, propertyInfo, interpolationProgressor, interpolationInterpolator);
	}

	/// <summary>
	/// No source value is taken, so there is no source/target type check. The property is looked up
	/// by the target's type alone.
	/// </summary>
	public static PropertyInterpolation GetSmoothDampInterpolation (
		object source,
		string propertyName,
		float smoothTime,
		float maxSpeed,
		object targetValue,
		InterpolationInterpolator.InterpolationValueType interpolationValueType
			= InterpolationInterpolator.InterpolationValueType.Default)
	{
		PropertyInfo propertyInfo = PropertyInterpolation.GetPropertyInfo(
			propertyName, source, targetValue.GetType());

		if (propertyInfo == null) {
			return null;
		}

		InterpolationProgressor interpolationProgressor;
		InterpolationInterpolator interpolationInterpolator;

		ValueInterpolationHelper.GetSmoothDampValueInterpolationArguments(
			out interpolationProgressor,
			out interpolationInterpolator,
			smoothTime,
			maxSpeed,
			targetValue,
			interpolationValueType);

		return GetValidPropertyInterpolation(
			source, propertyInfo, interpolationProgressor, interpolationInterpolator);
	}
}
}
