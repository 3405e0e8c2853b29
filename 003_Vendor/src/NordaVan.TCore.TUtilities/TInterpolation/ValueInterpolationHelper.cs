/*
 * Builds the progressor/interpolator pairs that the interpolation factories wrap. Linear time or
 * curve-shaped time feeds a Lerp interpolator, while InterpolationProgressorTrue feeds a
 * SmoothDamp interpolator. Results come back through out parameters, both null on failure.
 */
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TInterpolation
{
public class ValueInterpolationHelper
{
	public static void GetLinearValueInterpolationArguments (
		out InterpolationProgressor progressor,
		out InterpolationInterpolator interpolator,
		float duration,
		object sourceValue,
		object targetValue,
		InterpolationInterpolator.InterpolationValueType interpolationValueType
			= InterpolationInterpolator.InterpolationValueType.Default)
	{
		// Both outputs must be assigned on every path. Setting both to null signals a
		// source/target type mismatch to the callers' null checks.
		if (sourceValue.GetType () != targetValue.GetType()) {
			progressor = null;
			interpolator = null;
			return;
		}

		progressor = new InterpolationProgressorLinearTime (duration);
		interpolator = new InterpolationInterpolatorLerp (sourceValue, targetValue, interpolationValueType);
	}

	public static void GetLinearCurveValueInterpolationArguments (
		out InterpolationProgressor progressor,
		out InterpolationInterpolator interpolator,
		float duration,
		AnimationCurve curve,
		object sourceValue,
		object targetValue,
		InterpolationInterpolator.InterpolationValueType interpolationValueType
			= InterpolationInterpolator.InterpolationValueType.Default)
	{
		if (sourceValue.GetType () != targetValue.GetType()) {
			progressor = null;
			interpolator = null;
			return;
		}

		progressor = new InterpolationProgressorLinearTimeCurve (duration, curve);
		interpolator = new InterpolationInterpolatorLerp (sourceValue, targetValue, interpolationValueType);
	}

	public static void GetSmoothDampValueInterpolationArguments (
		out InterpolationProgressor progressor,
		out InterpolationInterpolator interpolator,
		float smoothTime,
		float maxSpeed,
		object targetValue,
		InterpolationInterpolator.InterpolationValueType interpolationValueType
			= InterpolationInterpolator.InterpolationValueType.Default)
	{
		// No source value or duration is involved: the interpolator carries smoothTime and
		// maxSpeed itself, and no type check is made.
		progressor = new InterpolationProgressorTrue();
		interpolator = new InterpolationInterpolatorSmoothDamp(
			targetValue, smoothTime, maxSpeed, interpolationValueType);
	}
}
}
