/*
 * Scales this object uniformly every frame with a curve sampled at the camera-to-anchor distance
 * divided by Distance1. It follows the main camera through the camera manager's change event and
 * removes itself in Start when no manager exists.
 */
using NordaVan.TCore.TCamera;
using UnityEngine;

namespace NordaVan.TCoreUI.TUI
{
	[AddComponentMenu("UI/NordaVan/UIScaleCalculator")]
	public class UIScaleCalculator : MonoBehaviour
	{
		[SerializeField]
		private Transform _transformAnchor;

		[SerializeField]
		private AnimationCurve _animationCurveDistanceScale;

		[SerializeField]
		private float _fDistance1 = 10;

		private Transform _cameraTransform;

		private Transform Anchor => _transformAnchor != null ? _transformAnchor : transform;

		/// <summary>
		/// Reciprocal of Distance1 so Update can multiply instead of divide; Start and the
		/// Distance1 setter keep it in sync.
		/// </summary>
		private float _fDistance1Invert = 1;

		public AnimationCurve DistanceScale
		{
			get => _animationCurveDistanceScale;
			set => _animationCurveDistanceScale = value;
		}

		public float Distance1
		{
			get => _fDistance1;
			set
			{
				_fDistance1 = value;
				_fDistance1Invert = 1.0f / _fDistance1;
			}
		}

		// Use this for initialization
		private void Start()
		{
			_fDistance1Invert = 1.0f / _fDistance1;
			if (TCore.TUtilities.SingletonCSharp<CameraManager>.Instance == null)
			{
				NordaVan.TCore.TUtilities.TStatic.ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this, true);
				return;
			}
			
			TCore.TUtilities.SingletonCSharp<CameraManager>.Instance.MainCameraControllerChanged += HandleCameraChanged;
			HandleCameraChanged(CameraManager.CurrentCameraController);
		}

		private void OnDestroy()
		{
			if (TCore.TUtilities.SingletonCSharp<CameraManager>.InstanceQuery != null) 
				TCore.TUtilities.SingletonCSharp<CameraManager>.Instance.MainCameraControllerChanged -= HandleCameraChanged;
		}

		// Update is called once per frame
		private void Update()
		{
			if (_cameraTransform == null)
				return;
			float fDistance = Vector3.Distance(_cameraTransform.position, Anchor.position);
			// Example: with Distance1 at 10 and the camera 25 units from the anchor, the curve is
			// sampled at 2.5, and its value becomes the scale on all three axes.
			float fScale = _animationCurveDistanceScale.Evaluate(fDistance * _fDistance1Invert);
			transform.localScale = new Vector3(fScale, fScale, fScale);
		}

		private void HandleCameraChanged(CameraController cc)
		{
			// A null controller or camera stops scaling until a camera is reported again.
			_cameraTransform = cc == null || cc.Camera == null ? null : cc.Camera.transform;
		}
	}
}
