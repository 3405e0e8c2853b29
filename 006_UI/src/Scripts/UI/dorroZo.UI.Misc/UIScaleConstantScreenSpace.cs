/*
 * Rescales a RectTransform every frame so its on-screen width in pixels equals its rect width,
 * which keeps a constant screen size as the camera moves. It follows the main camera through the
 * camera manager's change event and removes itself in Start when there is no RectTransform or
 * manager.
 */
using NordaVan.TCore.TCamera;
using UnityEngine;

namespace NordaVan.TCoreUI.TUI
{
	public class UIScaleConstantScreenSpace : MonoBehaviour
	{
		private RectTransform _rectTransform;

		private Camera _camera;
		
		private Vector3 _v3Scale;
		private Vector3[] _v3Corners;

		// Use this for initialization
		private void Start()
		{
			_rectTransform = this.GetComponent<RectTransform>();
			if (_rectTransform == null || TCore.TUtilities.SingletonCSharp<CameraManager>.Instance == null)
			{
				NordaVan.TCore.TUtilities.TStatic.ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this, true);
				return;
			}
			_v3Scale = _rectTransform.localScale;
			_v3Corners = new Vector3[4];
			this.Register();
			HandleCameraControllerChanged(CameraManager.CurrentCameraController);
		}

		// Update is called once per frame
		private void Update()
		{
			if (_camera == null)
				return;
			// Measuring at unit scale makes the projected width depend on the rect alone, not on
			// last frame's scale.
			_rectTransform.localScale = Vector3.one;
			_rectTransform.GetWorldCorners(_v3Corners);
			float fScreenX0 = _camera.WorldToScreenPoint(_v3Corners[0]).x;
			float fScreenX2 = _camera.WorldToScreenPoint(_v3Corners[2]).x;
			// Corners 0 and 2 are bottom-left and top-right. A rect 100 wide that spans 50 pixels
			// gets scale 100 / 50 = 2, and equal x values fall back to 1 to avoid dividing by
			// zero. Z keeps the value captured in Start.
			_v3Scale.x = _v3Scale.y = fScreenX0 == fScreenX2 ? 1 : _rectTransform.localScale.x * _rectTransform.rect.width / Mathf.Abs(fScreenX0 - fScreenX2);

			_rectTransform.localScale = _v3Scale;
		}

		private void Register()
		{
			this.Unregister();
			if (TCore.TUtilities.SingletonCSharp<CameraManager>.Instance != null) 
				TCore.TUtilities.SingletonCSharp<CameraManager>.Instance.MainCameraControllerChanged += HandleCameraControllerChanged;
		}
		
		private void Unregister()
		{
			if (TCore.TUtilities.SingletonCSharp<CameraManager>.Instance != null) 
				TCore.TUtilities.SingletonCSharp<CameraManager>.Instance.MainCameraControllerChanged -= HandleCameraControllerChanged;
		}
		
		private void HandleCameraControllerChanged(CameraController cc)
		{
			_camera = null;
			if (cc == null)
				return;
			_camera = cc.Camera;
		}
	}
}
