/*
 * Picks stateful smoothing strategies for float, Vector2 and Vector3, each wrapping Unity's
 * SmoothDamp family behind a boxed SmoothDamp(source, target) call. Three factory overloads map a
 * runtime type and a mode to a helper, and two of them also store smoothTime and maxSpeed. Two
 * reverse lookups recover the mode from a helper's class. Each helper keeps its velocity between
 * calls, so one instance follows one value over successive frames; sharing it across values mixes
 * their velocities.
 */
using NordaVan.TCore.TUtilities.TStatic;
using System;
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TInterpolation
{
public partial class SmoothDampHelper
{
	public enum SmoothDampType
	{
		Default,
		Angle
	}

	/// <summary>
	/// Leaves SmoothTime and MaxSpeed at 0 and returns null for unsupported types. With MaxSpeed 0,
	/// Unity's SmoothDamp caps each step's change at zero, so the value cannot move until the
	/// properties are set.
	/// </summary>
	public static SmoothDampHelperBase GetSmoothDampHelper(Type type, SmoothDampType smoothDampType = SmoothDampType.Default)
	{
		if (type == typeof(float)) {
			if (smoothDampType == SmoothDampType.Angle)
				return new SmoothDampHelperFloatAngle();

			return new SmoothDampHelperFloat();
		}
		else if (type == typeof(Vector2)) {
			if (smoothDampType == SmoothDampType.Angle)
				return new SmoothDampHelperVector2Angle();

			return new SmoothDampHelperVector2();
		}
		else if (type == typeof(Vector3)) {
			if (smoothDampType == SmoothDampType.Angle)
				return new SmoothDampHelperVector3Angle();

			return new SmoothDampHelperVector3();
		}
		return null;
	}

	/// <summary>
	/// Only Default and Angle exist in SmoothDampType, so exactly one float test matches. The
	/// separate type ifs work because a Type equals at most one of them.
	/// </summary>
	public static SmoothDampHelperBase GetSmoothDampHelper(Type type, float smoothTime, float maxSpeed, SmoothDampType smoothDampType = SmoothDampType.Default)
	{
		SmoothDampHelperBase smoothDampHelper = null;
		if (type == typeof(float)) {
			 if (SmoothDampType.Default == smoothDampType) {
				smoothDampHelper = new SmoothDampHelperFloat();
			}
			if (smoothDampType == SmoothDampType.Angle) {
				smoothDampHelper = new SmoothDampHelperFloatAngle();
			}
		}
		if (type == typeof(Vector2)) {
			if (smoothDampType == SmoothDampType.Angle) {
				smoothDampHelper = new SmoothDampHelperVector2Angle();
			}
			else {
				smoothDampHelper = new SmoothDampHelperVector2();
			}
		}
		if (type == typeof(Vector3)) {
			if (smoothDampType == SmoothDampType.Angle) {
				smoothDampHelper = new SmoothDampHelperVector3Angle();
			}
			else {
				smoothDampHelper = new SmoothDampHelperVector3();
			}
		}
		if (smoothDampHelper != null) {
			smoothDampHelper.SmoothTime = smoothTime;
			smoothDampHelper.MaxSpeed = maxSpeed;
		}
		return smoothDampHelper;
	}

	/// <summary>
	/// Unlike the vector branches, the float branch has no else. A value type other than Default or
	/// Angle, such as Clamped, leaves the helper null for float, while Vector2 and Vector3 fall
	/// back to the default helper.
	/// </summary>
	public static SmoothDampHelperBase GetSmoothDampHelper (Type type, float smoothTime, float maxSpeed, InterpolationInterpolator.InterpolationValueType valueType = InterpolationInterpolator.InterpolationValueType.Default)
	{
		SmoothDampHelperBase smoothDampHelper = null;
		if (type == typeof(float)) {
			 if (InterpolationInterpolator.InterpolationValueType.Default == valueType) {
				smoothDampHelper = new SmoothDampHelperFloat();
			}
			if (valueType == InterpolationInterpolator.InterpolationValueType.Angle) {
				smoothDampHelper = new SmoothDampHelperFloatAngle();
			}
		}
		if (type == typeof(Vector2)) {
			if (valueType == InterpolationInterpolator.InterpolationValueType.Angle) {
				smoothDampHelper = new SmoothDampHelperVector2Angle();
			}
			else {
				smoothDampHelper = new SmoothDampHelperVector2();
			}
		}
		if (type == typeof(Vector3)) {
			if (valueType == InterpolationInterpolator.InterpolationValueType.Angle) {
				smoothDampHelper = new SmoothDampHelperVector3Angle();
			}
			else {
				smoothDampHelper = new SmoothDampHelperVector3();
			}
		}
		if (smoothDampHelper != null) {
			smoothDampHelper.SmoothTime = smoothTime;
			smoothDampHelper.MaxSpeed = maxSpeed;
		}
		return smoothDampHelper;
	}

	/// <summary>
	/// Anything that is not an Angle class, including null, reads as Default.
	/// </summary>
	public static SmoothDampType GetSmoothDampType(SmoothDampHelperBase smoothDampHelper)
	{
		if (smoothDampHelper is SmoothDampHelperFloatAngle ||
			smoothDampHelper is SmoothDampHelperVector2Angle ||
			smoothDampHelper is SmoothDampHelperVector3Angle) {
			return SmoothDampType.Angle;
		}
		return SmoothDampType.Default;
	}

	public static InterpolationInterpolator.InterpolationValueType GetInterpolationValueType (SmoothDampHelperBase smoothDampHelper)
	{
		if (smoothDampHelper is SmoothDampHelperFloatAngle ||
			smoothDampHelper is SmoothDampHelperVector2Angle ||
			smoothDampHelper is SmoothDampHelperVector3Angle) {
			return InterpolationInterpolator.InterpolationValueType.Angle;
		}
		return InterpolationInterpolator.InterpolationValueType.Default;
	}

	/// <summary>
	/// SmoothTime is roughly the time taken to reach the target, and MaxSpeed caps the rate of
	/// change in units per second. All variants share both settings.
	/// </summary>
	public abstract class SmoothDampHelperBase
	{
		protected float _fSmoothTime;

		public float SmoothTime {
			get { return _fSmoothTime; }
			set { _fSmoothTime = value; }
		}

		protected float _fMaxSpeed;

		public float MaxSpeed {
			get { return _fMaxSpeed; }
			set { _fMaxSpeed = value; }
		}

		public abstract object SmoothDamp(object source, object target);
		public abstract Type Type();
	}

	public class SmoothDampHelperFloat : SmoothDampHelperBase
	{
		/// <summary>
		/// Carries Mathf.SmoothDamp's velocity from call to call. It starts at 0, so the first step
		/// from rest eases in.
		/// </summary>
		float _velocity;

		public override object SmoothDamp(object source, object target)
		{
			return Mathf.SmoothDamp((float)source, (float)target, ref _velocity, SmoothTime, MaxSpeed);
		}

		public override Type Type()
		{
			return typeof(float);
		}
	}

	public class SmoothDampHelperFloatAngle : SmoothDampHelperBase
	{
		float _velocity;

		public override object SmoothDamp(object source, object target)
		{
			// SmoothDampAngle wraps at 360 degrees, so damping from 350 toward 10 moves up through
			// 360 rather than down through 180.
			return Mathf.SmoothDampAngle((float)source, (float)target, ref _velocity, SmoothTime, MaxSpeed);
		}

		public override Type Type()
		{
			return typeof(float);
		}
	}

	public class SmoothDampHelperVector2 : SmoothDampHelperBase
	{
		Vector2 _velocity;

		public override object SmoothDamp(object source, object target)
		{
			// Time.deltaTime is passed explicitly here; the other variants use the same value by
			// default. Each call therefore advances by one frame's time.
			return Vector2.SmoothDamp((Vector2)source, (Vector2)target, ref _velocity, SmoothTime, MaxSpeed, Time.deltaTime);
		}

		public override Type Type()
		{
			return typeof(Vector2);
		}
	}

	public partial class SmoothDampHelperVector2Angle : SmoothDampHelperBase
	{
		/// <summary>
		/// Per-component velocities for the angle variant, starting at 0. They persist for the
		/// helper's lifetime, like the single velocity of the plain variants.
		/// </summary>
		float _fVelocityX = 0.0f;
		float _fVelocityY = 0.0f;

		public override Type Type()
		{
			return typeof(Vector2);
		}
	}

	public class SmoothDampHelperVector3 : SmoothDampHelperBase
	{
		Vector3 _velocity;

		public override object SmoothDamp(object source, object target)
		{
			return Vector3.SmoothDamp((Vector3)source, (Vector3)target, ref _velocity, SmoothTime, MaxSpeed);
		}

		public override Type Type()
		{
			return typeof(Vector3);
		}
	}

	public partial class SmoothDampHelperVector3Angle : SmoothDampHelperBase
	{
		float _fVelocityX = 0.0f;
		float _fVelocityY = 0.0f;
		float _fVelocityZ = 0.0f;

		public override Type Type()
		{
			return typeof(Vector3);
		}
	}
}
}
