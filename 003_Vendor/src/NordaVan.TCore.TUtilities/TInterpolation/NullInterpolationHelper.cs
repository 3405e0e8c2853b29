/*
 * Builds NullInterpolation objects for linear-time, curve-timed and smooth-damp transitions. Each
 * method asks ValueInterpolationHelper for a progressor and interpolator pair and wraps that pair.
 * It returns null when the values' runtime types differ or the helper yields no pair.
 */
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TInterpolation
{
public class NullInterpolationHelper
{
	public static NullInterpolation GetLinearTimeInterpolation (
		float duration,
		object sourceValue,
		object targetValue,
		InterpolationInterpolator.InterpolationValueType interpolationValueType
			= InterpolationInterpolator.InterpolationValueType.Default)
	{
		// Exact runtime types must match: a float source with an int target returns null here,
		// before anything is allocated.
		if (sourceValue.GetType () != targetValue.GetType()) {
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
		
		// ValueInterpolationHelper signals failure by setting both outputs to null. Checking both
		// keeps a half-built pair from being wrapped.
		if ((null == interpolationProgressor) || (null == interpolationInterpolator)) {
			return null;
		}

		NullInterpolation nullInterpolation = new NullInterpolation (
			interpolationProgressor, interpolationInterpolator);

		return nullInterpolation;
	}

	/// <summary>
	/// Same steps as the linear version, with the curve passed on to shape progress over the
	/// duration.
	/// </summary>
	public static NullInterpolation GetLinearCurveInterpolation (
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

		if ((null == interpolationProgressor) || (null == interpolationInterpolator)) {
			return null;
		}

		NullInterpolation nullInterpolation = new NullInterpolation (
			interpolationProgressor, interpolationInterpolator);

		return nullInterpolation;
	}

	/// <summary>
	/// Only a target is taken, so unlike the linear variants no source/target type check is made
	/// here.
	/// </summary>
	public static NullInterpolation GetSmoothDampInterpolation (
		float smoothTime,
		float maxSpeed,
		object targetValue,
		InterpolationInterpolator.InterpolationValueType interpolationValueType
			= InterpolationInterpolator.InterpolationValueType.Default)
	{
		InterpolationProgressor interpolationProgressor;
		InterpolationInterpolator interpolationInterpolator;

		ValueInterpolationHelper.GetSmoothDampValueInterpolationArguments(
			out interpolationProgressor,
			out interpolationInterpolator,
			smoothTime,
			maxSpeed,
			targetValue,
			interpolationValueType);

		if ((null == interpolationProgressor) || (null == interpolationInterpolator)) {
			return null;
		}

		NullInterpolation nullInterpolation = new NullInterpolation (
			interpolationProgressor, interpolationInterpolator);

		return nullInterpolation;
	}
}
}
