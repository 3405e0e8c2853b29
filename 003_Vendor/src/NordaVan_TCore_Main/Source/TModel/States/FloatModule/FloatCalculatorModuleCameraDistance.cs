/*
 * Maps the world-space distance between the main camera and a transform to a float through a
 * curve. Start caches the current camera transform and subscribes so that later camera changes
 * replace it, OnDestroy unsubscribes, and GetValue returns 0 until camera, transform and curve are
 * all present.
 */
using UnityEngine;
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TUtilities;

namespace NordaVan.TCore.TModel.States {
	public class FloatCalculatorModuleCameraDistance : FloatCalculatorModule {
		///////////////// INTERFACE ///////////////// INTERFACE /////////////////
		/// <summary>
		/// Relevant transform.
		/// </summary>
		[SerializeField]
		public Transform _transform;

		/// <summary>
		/// Distance as input, float output.
		/// </summary>
		[SerializeField]
		public AnimationCurve _mapping = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

		///////////////// PRIVATE ///////////////// PRIVATE /////////////////
		/// <summary>
		/// Caching main camera transform.
		/// </summary>
		private Transform _transformCamera;

		///////////////// METHODS ///////////////// METHODS /////////////////

		private void Start() {
			// With no camera manager, nothing is subscribed, so the cache stays null and GetValue
			// keeps returning 0.
			if (SingletonCSharp<CameraManager>.InstanceQuery == null) {
				return;
			}

			SingletonCSharp<CameraManager>.Instance.MainCameraControllerChanged += HandleCameraChanged;
			HandleCameraChanged(CameraManager.CurrentCameraController);
		}

		private void OnDestroy() {
			if (SingletonCSharp<CameraManager>.InstanceQuery != null) {
				SingletonCSharp<CameraManager>.Instance.MainCameraControllerChanged -= HandleCameraChanged;
			}
		}

		private void HandleCameraChanged(CameraController cc) {
			_transformCamera = cc != null ? cc.transform : null;
		}

		public override float GetValue() {
			if (_transformCamera == null || _transform == null || _mapping == null) {
				return 0.0f;
			}

			// Distance is in world units, and with the default ease-in-out curve a distance of 0.5
			// gives 0.5, while the curve's keys end at 1 unit.
			return _mapping.Evaluate(Vector3.Distance(_transformCamera.position, _transform.position));
		}
	}
}
