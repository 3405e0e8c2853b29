/*
 * Picks and identifies boxed interpolation strategies for float, Vector2 and Vector3. A factory
 * maps a runtime type plus a mode, given as either LerpType or
 * InterpolationInterpolator.InterpolationValueType, to a LerpHelperBase subclass. The reverse
 * lookups recover the mode from a helper's class. Callers then pass boxed values to Lerp, so the
 * helper's Type() and the boxed values must agree or the unboxing casts throw.
 */
using UnityEngine;
using System;

namespace NordaVan.TCore.TUtilities.TInterpolation
{
public partial class LerpHelper
{
	public enum LerpType
	{
		Default,
		Angle,
		Clamped
	}

	/// <summary>
	/// Unsupported types return null. For float, Clamped has no class of its own and falls through
	/// to LerpHelperFloat. For the vector types, Default maps to the unclamped variant.
	/// </summary>
	public static LerpHelperBase GetLerpHelper(Type type, LerpType lerpType = LerpType.Default)
	{
		if (type == typeof(float)) {
			if (lerpType == LerpType.Angle)
				return new LerpHelperFloatAngle();

			return new LerpHelperFloat();
		}
		else if (type == typeof(Vector2)) {
			if (lerpType == LerpType.Clamped)
				return new LerpHelperVector2Clamped();

			else if (lerpType == LerpType.Angle)
				return new LerpHelperVector2Angle();

			return new LerpHelperVector2();
		}
		else if (type == typeof(Vector3)) {
			if (lerpType == LerpType.Clamped)
				return new LerpHelperVector3Clamped();

			else if (lerpType == LerpType.Angle)
				return new LerpHelperVector3Angle();

			return new LerpHelperVector3();
		}
		return null;
	}

	/// <summary>
	/// Mirrors the LerpType overload case for case, keyed on the interpolator's value type, so the
	/// two mappings must be changed together.
	/// </summary>
	public static LerpHelperBase GetLerpHelper (
		Type type,
		InterpolationInterpolator.InterpolationValueType valueType
			= InterpolationInterpolator.InterpolationValueType.Default)
	{
		if (type == typeof(float)) {
			if (valueType == InterpolationInterpolator.InterpolationValueType.Angle)
				return new LerpHelperFloatAngle();

			return new LerpHelperFloat();
		}
		else if (type == typeof(Vector2)) {
			if (valueType == InterpolationInterpolator.InterpolationValueType.Clamped)
				return new LerpHelperVector2Clamped();

			else if (valueType == InterpolationInterpolator.InterpolationValueType.Angle)
				return new LerpHelperVector2Angle();

			return new LerpHelperVector2();
		}
		else if (type == typeof(Vector3)) {
			if (valueType == InterpolationInterpolator.InterpolationValueType.Clamped)
				return new LerpHelperVector3Clamped();

			else if (valueType == InterpolationInterpolator.InterpolationValueType.Angle)
				return new LerpHelperVector3Angle();

			return new LerpHelperVector3();
		}
		return null;
	}

	/// <summary>
	/// A null helper, or any other class, matches no test and reads as Default.
	/// </summary>
	public static LerpType GetLerpType (LerpHelperBase lerpHelper)
	{
		if (lerpHelper is LerpHelperFloat ||
		    lerpHelper is LerpHelperVector2 ||
		    lerpHelper is LerpHelperVector3) {
			return LerpType.Default;
		}
		else if (lerpHelper is LerpHelperFloatAngle ||
		    lerpHelper is LerpHelperVector2Angle ||
		    lerpHelper is LerpHelperVector3Angle) {
			return LerpType.Angle;
		}
		else if (lerpHelper is LerpHelperVector2Clamped ||
		    lerpHelper is LerpHelperVector3Clamped) {
			return LerpType.Clamped;
		}
		return LerpType.Default;
	}

	/// <summary>
	/// Same class-to-mode table as GetLerpType, expressed as an InterpolationValueType.
	/// </summary>
	public static InterpolationInterpolator.InterpolationValueType GetInterpolationValueType (LerpHelperBase lerpHelper)
	{
		if (lerpHelper is LerpHelperFloat ||
			lerpHelper is LerpHelperVector2 ||
			lerpHelper is LerpHelperVector3) {
			return InterpolationInterpolator.InterpolationValueType.Default;
		}
		else if (lerpHelper is LerpHelperFloatAngle ||
				lerpHelper is LerpHelperVector2Angle ||
				lerpHelper is LerpHelperVector3Angle) {
			return InterpolationInterpolator.InterpolationValueType.Angle;
		}
		else if (lerpHelper is LerpHelperVector2Clamped ||
				lerpHelper is LerpHelperVector3Clamped) {
			return InterpolationInterpolator.InterpolationValueType.Clamped;
		}
		return InterpolationInterpolator.InterpolationValueType.Default;
	}

	/// <summary>
	/// Lerp takes and returns boxed values. lerp is the blend fraction from source (0) toward
	/// target (1), and Type() names the value type the helper unboxes.
	/// </summary>
	public abstract class LerpHelperBase
	{
		public abstract object Lerp (object source, object target, float lerp);
		public abstract Type Type ();
	}

	public class LerpHelperFloat : LerpHelperBase
	{
		public override object Lerp (object source, object target, float lerp)
		{
			// Mathf.Lerp clamps the fraction to 0..1, so this default float helper never
			// overshoots, unlike the default vector helpers.
			return Mathf.Lerp ((float)source, (float)target, lerp);
		}

		public override Type Type ()
		{
			return typeof(float);
		}
	}

	public class LerpHelperFloatAngle : LerpHelperBase
	{
		public override object Lerp (object source, object target, float lerp)
		{
			// LerpAngle takes the shortest way round in degrees: from 350 to 10 at 0.5 it returns
			// 360 rather than 180.
			return Mathf.LerpAngle ((float)source, (float)target, lerp);
		}

		public override Type Type ()
		{
			return typeof(float);
		}
	}

	public class LerpHelperVector2 : LerpHelperBase
	{
		public override object Lerp (object source, object target, float lerp)
		{
			// LerpUnclamped extrapolates: from (0,0) to (2,0) at 1.5 it gives (3,0), where the
			// Clamped variant gives (2,0).
			return Vector2.LerpUnclamped ((Vector2)source, (Vector2)target, lerp);
		}

		public override Type Type ()
		{
			return typeof(Vector2);
		}
	}

	public class LerpHelperVector2Clamped : LerpHelperBase
	{
		public override object Lerp (object source, object target, float lerp)
		{
			return Vector2.Lerp ((Vector2)source, (Vector2)target, lerp);
		}

		public override Type Type ()
		{
			return typeof(Vector2);
		}
	}

	public partial class LerpHelperVector2Angle : LerpHelperBase
	{
		public override Type Type ()
		{
			return typeof(Vector2);
		}
	}

	public class LerpHelperVector3 : LerpHelperBase
	{
		public override object Lerp (object source, object target, float lerp)
		{
			return Vector3.LerpUnclamped ((Vector3)source, (Vector3)target, lerp);
		}

		public override Type Type ()
		{
			return typeof(Vector3);
		}
	}

	public class LerpHelperVector3Clamped : LerpHelperBase
	{
		public override object Lerp (object source, object target, float lerp)
		{
			return Vector3.Lerp ((Vector3)source, (Vector3)target, lerp);
		}

		public override Type Type ()
		{
			return typeof(Vector3);
		}
	}

	public partial class LerpHelperVector3Angle : LerpHelperBase
	{
		public override Type Type ()
		{
			return typeof(Vector3);
		}
	}
}
}
