/*
 * Drives a CameraController's PerspectiveOffset from a raw offset, a normalized screen center, or
 * a padding rectangle, scaling each axis first. Every path ends in Set(controller, offset). That
 * method lets the controller's own "PerspectiveOffset" interpolation take the target if it accepts
 * it. Otherwise it assigns the offset at once or animates it along the curve in a coroutine held
 * in _coroutine.
 */
using System.Collections;
using UnityEngine;
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.TCoreContent.TCamera {
	public class CameraProjectionOffsetDriver : MonoBehaviour {
		[SerializeField]
		private CameraController _cameraController;

		[Header("Animate")]
		[SerializeField]
		private bool _animate = true;

		[SerializeField]
		private AnimationCurve _curve;

		private Coroutine _coroutine;

		public CameraController CameraController {
			get {
				return _cameraController;
			}
			set {
				_cameraController = value;
			}
		}

		[Header("Remapping")]
		[Range(0.25f, 4f)]
		[SerializeField]
		private float _scaleX = 1;

		[Range(0.25f, 4f)]
		[SerializeField]
		private float _scaleY = 1;

		public float ScaleX {
			get {
				return _scaleX;
			}
			set {
				_scaleX = value;
			}
		}

		public float ScaleY {
			get {
				return _scaleY;
			}
			set {
				_scaleY = value;
			}
		}

		public bool Animate {
			get {
				return _animate;
			}
			set {
				_animate = value;
			}
		}

		public AnimationCurve Curve {
			get {
				return _curve;
			}
			set {
				_curve = value;
			}
		}

		public void Set(Vector2 projectionOffset) {
			projectionOffset.x *= _scaleX;
			projectionOffset.y *= _scaleY;
			Set(_cameraController, projectionOffset);
		}

		/// <summary>
		/// Keeps the current y, which may be a mid-animation value.
		/// </summary>
		public void SetX(float value) {
			if(_cameraController == null) {
				return;
			}
			var po = _cameraController.PerspectiveOffset;
			po.x = value * _scaleX;
			Set(_cameraController, po);
		}

		public void SetY(float value) {
			if(_cameraController == null) {
				return;
			}
			var po = _cameraController.PerspectiveOffset;
			po.y = value * _scaleY;
			Set(_cameraController, po);
		}

		/// <summary>
		/// [0] and [2] trim the x range from the low and high side, and [1] and [3] trim y. The
		/// center of the remaining area is used. Example: (0.2, 0, 0, 0) gives x = 0.2 + 0.5 * 0.8
		/// = 0.6 and y = 0.5.
		/// </summary>
		public void SetByPadding(Vector4 padding) {
			var center = Vector2.zero;
			center.x = padding[0] + 0.5f * (1f - padding[2] - padding[0]);
			center.y = padding[1] + 0.5f * (1f - padding[3] - padding[1]);

			SetByCenter(center);
		}

		public void SetByCenter(Vector2 center) {
			// Shifts the center so the screen middle maps to zero and negates x only; center (0.6,
			// 0.5) becomes offset (-0.1, 0).
			center -= new Vector2(0.5f, 0.5f);
			center.x *= -1f;

			Set(center);
		}

		public void Set(CameraController cameraController, Vector2 projectionOffset) {
			if(cameraController == null) {
				return;
			}
			// An accepted interpolation target takes precedence over both immediate and animated
			// assignment.
			if(SetInterpolationTargetValue(cameraController, "PerspectiveOffset", projectionOffset)) {
				return;
			}
			if(!_animate) {
				cameraController.PerspectiveOffset = projectionOffset;
				return;
			}
			CoroutineHelper.StartCoroutine(ref _coroutine, this,
				SetCoroutine(cameraController, projectionOffset, _curve), true);
			// If no coroutine is held after the start call, the offset is assigned directly so the
			// target is still reached.
			if(_coroutine == null) {
				cameraController.PerspectiveOffset = projectionOffset;
			}
		}

		private IEnumerator SetCoroutine(CameraController cameraController, Vector2 projectionOffset, AnimationCurve curve) {
			if(cameraController == null || curve == null || curve.length == 0) {
				_coroutine = null;
				yield break;
			}
			float time = 0;
			// The animation lasts until the last key's time, and the curve value is the lerp
			// fraction from the starting offset.
			float duration = curve.keys[curve.length - 1].time;
			Vector2 offsetFrom = cameraController.PerspectiveOffset;

			while(time < duration) {
				if(cameraController == null) {
					_coroutine = null;
					yield break;
				}
				// Unscaled time keeps the animation running when timeScale is zero. Clamping makes
				// the final step evaluate exactly at duration.
				time = Mathf.Min(time + Time.unscaledDeltaTime, duration);
				float t = curve.Evaluate(time);
				cameraController.PerspectiveOffset = Vector2.Lerp(offsetFrom, projectionOffset, t);
				yield return null;
			}

			_coroutine = null;
		}

		/// <summary>
		/// True only when the controller has an interpolation for the property and that
		/// interpolation accepts the value.
		/// </summary>
		private bool SetInterpolationTargetValue(CameraController cameraController, string property, object value) {
			var vi = cameraController.GetValueInterpolation(property);
			return vi != null && vi.SetTargetValue(value);
		}
	}
}
