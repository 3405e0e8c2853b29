/*
 * Animates Value toward ValueTarget over frames with a coroutine in linear, timed-curve or
 * smooth-damp mode, raising events for value, target, progress and arrival. Setting ValueTarget
 * stops any running animation and starts a new one from the current Value, but the very first
 * target, while Value still holds the float.MaxValue marker, is applied at once. Each mode yields
 * one frame before its first step, reports progress from 0 to 1, and clears the coroutine
 * reference when it finishes, and disabling the component mid-animation snaps to the target.
 */
using System.Collections;
using UnityEngine;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.TCore.TModel.States {
	public class SmoothFloat : MonoBehaviour {

		///////////////// INTERFACE ///////////////// INTERFACE /////////////////

		#region Events

		[Header("Events")]
		[SerializeField]
		public FloatArgumentEvent ValueChanged = new FloatArgumentEvent();

		[SerializeField]
		public FloatArgumentEvent ValueTargetChanged = new FloatArgumentEvent();

		[SerializeField]
		public FloatArgumentEvent ValueTargetReached = new FloatArgumentEvent();

		[SerializeField]
		public FloatArgumentEvent ProgressChanged = new FloatArgumentEvent();

		#endregion Events

		public enum Mode {
			Linear = 0,
			TimedCurve = 1,
			SmoothDamp = 2,
		}

		public float Value {
			get { return _value; }
			set {
				// Compares floats exactly, so only a real change raises ValueChanged.
				if (value == _value) {
					return;
				}

				_value = value;
				if (ValueChanged != null) {
					ValueChanged.Invoke(_value);
				}
			}
		}

		public float ValueTarget {
			get { return _valueTarget; }
			set {
				// Re-setting the current target is ignored only once Value has reached it;
				// mid-animation it restarts the animation from the current Value, with progress
				// starting from 0 again.
				if (value == _valueTarget && _valueTarget == _value) {
					return;
				}

				_valueTarget = value;
				if (ValueTargetChanged != null) {
					ValueTargetChanged.Invoke(_valueTarget);
				}

				// always cancel coroutine
				if (_coroutine != null) {
					StopCoroutine(_coroutine);
				}

				// handle first usage
				if (_value == float.MaxValue) {
					Value = _valueTarget;
					OnValueTargetReached();
				}

				if (_value != _valueTarget) {
					// make sure the object is active (coroutines can run only on active objects)
					if (gameObject.activeInHierarchy == false) {
						// Can switch the object on in the scene; under an inactive parent it stays
						// inactive in the hierarchy, and the next check jumps instead.
						gameObject.SetActive(true);
					}

					// if object is still inactive play the animation with setting the target value right away
					if (gameObject.activeInHierarchy == false) {
						Value = ValueTarget;
						OnValueTargetReached();
						return;
					}

					switch (_mode) {
						case Mode.Linear:
							_coroutine = StartCoroutine(AnimateLinear(_speed));
							break;
						case Mode.TimedCurve:
							_coroutine = StartCoroutine(AnimateTimedCurve(_curve));
							break;
						case Mode.SmoothDamp:
							_coroutine = StartCoroutine(AnimateSmoothDamp(_smoothTime, _smoothMaxSpeed));
							break;
						default:
							break;
					}
				}
			}
		}

		public Mode SmoothMode {
			get { return _mode; }
			set { _mode = value; }
		}

		public float DeltaTime {
			get {
				if (_useUnscaledTime) {
					return Time.unscaledDeltaTime;
				} else {
					return Time.deltaTime;
				}
			}
		}

		///////////////// PRIVATE ///////////////// PRIVATE /////////////////

		[SerializeField]
		private Mode _mode;

		[SerializeField]
		private bool _useUnscaledTime;

		#region Mode specific fields

		[Header("Linear")]
		[SerializeField]
		private float _speed;

		[Header("Timed Curve")]
		[SerializeField]
		private AnimationCurve _curve;


		[Header("Smooth Damp")]
		[SerializeField]
		private float _smoothTime;

		[SerializeField]
		private float _smoothMaxSpeed;

		#endregion Mode specific fields

		/// <summary>
		/// Used to track started and running coroutine.
		/// </summary>
		private Coroutine _coroutine;

		private float _value = float.MaxValue;
		private float _valueTarget = float.MaxValue;

		///////////////// METHODS ///////////////// METHODS /////////////////

		private void OnDisable() {
			// Stopping mid-animation still delivers the end value and the reached event.
			if (_coroutine != null) {
				StopCoroutine(_coroutine);
				_coroutine = null;
				Value = ValueTarget;
				OnValueTargetReached();
			}
		}

		#region Animation Modes

		private IEnumerator AnimateLinear(float speed) {
			if (Value == ValueTarget) {
				_coroutine = null;
				OnProgressChanged(1.0f);
				OnValueTargetReached();
				yield break;
			}

			// set the appropriate speed direction
			speed = ValueTarget > Value ? Mathf.Abs(speed) : -Mathf.Abs(speed);

			float valueNext = Value;
			float valueStart = Value;
			OnProgressChanged(0.0f);
			yield return null;

			while (Value != ValueTarget) {
				valueNext = Value + speed * DeltaTime;

				// For example, going from 0 to 1 at speed 2 with 0.1 s frames steps Value through
				// 0.2, 0.4 … 1.0 with matching progress, and Min/Max clamps the last step so the
				// loop ends exactly on the target.
				Value = speed > 0.0f ? Mathf.Min(valueNext, ValueTarget) : Mathf.Max(valueNext, ValueTarget);

				OnProgressChanged(CalculateProgress(Value, valueStart, ValueTarget));

				yield return null;
			}

			_coroutine = null;
			OnProgressChanged(1.0f);
			OnValueTargetReached();
		}

		private IEnumerator AnimateTimedCurve(AnimationCurve curve) {
			// Do not animate, simply set values if we cannot perform animation
			if (Value == ValueTarget || curve == null || curve.length == 0 || curve.keys[curve.length - 1].time <= 0.0f) {
				Value = ValueTarget;
				_coroutine = null;
				OnProgressChanged(1.0f);
				OnValueTargetReached();
				yield break;
			}

			float time = 0.0f;
			// With the last key at 0.5 s and 0.1 s frames, progress goes 0.2, 0.4 … 1.0.
			float duration = curve.keys[curve.length - 1].time;
			float durationInv = 1.0f / duration;

			float valueFrom = Value;
			float valueTo = ValueTarget;
			OnProgressChanged(0.0f);
			yield return null;

			while (time < duration) {
				time = Mathf.Min(time + DeltaTime, duration);

				// Mathf.Lerp clamps the curve output to 0 to 1, so curve values outside that range
				// do not pass the endpoints.
				Value = Mathf.Lerp(valueFrom, valueTo, curve.Evaluate(time));

				OnProgressChanged(time * durationInv);
				yield return null;
			}

			Value = ValueTarget;

			_coroutine = null;
			OnProgressChanged(1.0f);
			OnValueTargetReached();
		}

		private IEnumerator AnimateSmoothDamp(float smoothTime, float smoothMaxSpeed) {
			float velocity = 0.0f;
			float valueFrom = Value;
			OnProgressChanged(0.0f);
			yield return null;

			while (Value != ValueTarget) {
				// velocity carries over between frames and starts at 0 for each run, while
				// smoothTime and maxSpeed are fixed when the run starts.
				Value = Mathf.SmoothDamp(Value, ValueTarget, ref velocity, smoothTime, smoothMaxSpeed, DeltaTime);

				// Fix when comparing floats. Changed values can get circa +-0.0002 of a required value.
				if (MathHelper.ValueIsApproximately(Value, ValueTarget, 0.001f)) {
					Value = ValueTarget;
				}

				OnProgressChanged(CalculateProgress(Value, valueFrom, ValueTarget));

				yield return null;
			}

			_coroutine = null;
			OnValueTargetReached();
		}

		#endregion Animation Modes

		///////////////// EVENTS METHODS ///////////////// EVENTS METHODS /////////////////

		private void OnProgressChanged(float value) {
			if (ProgressChanged != null) {
				ProgressChanged.Invoke(value);
			}
		}

		private void OnValueTargetReached() {
			if (ValueTargetReached != null) {
				// Listeners receive the target, which equals Value at every call site.
				ValueTargetReached.Invoke(ValueTarget);
			}
		}

		///////////////// METHODS ///////////////// METHODS /////////////////

		/// <summary>
		/// Calculates a progress in given range.
		/// </summary>
		private float CalculateProgress(float value, float valueMin, float valueMax) {
			// For example, a value of 3 between 2 and 6 gives 0.25.
			return (value - valueMin) / (valueMax - valueMin);
		}

		public void Toggle01() {
			// Any target other than exactly 1, including the initial float.MaxValue, becomes 1,
			// and a target of 1 becomes 0.
			ValueTarget = ValueTarget != 1.0f ? 1.0f : 0.0f;
		}
	}
}
