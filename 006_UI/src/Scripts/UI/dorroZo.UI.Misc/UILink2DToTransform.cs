/*
 * Keeps a screen-space UI transform over a world target. Each LateUpdate it projects the target
 * plus a world offset through the main camera and adds a screen offset. Setup is lazy: the first
 * UpdateUI call defaults the UI target to this transform and removes the component when no world
 * target is set. Otherwise it subscribes to the camera manager's main-controller change event and
 * caches the current camera. Optionally the UI object is deactivated while the target is behind
 * the camera.
 */
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;
using UnityEngine.Serialization;

namespace NordaVan.TCoreUI.TUI
{
	[AddComponentMenu("UI/NordaVan/Canvas2D/UILink2DToTransform")]
	public class UILink2DToTransform : MonoBehaviour
	{
		[SerializeField]
		private Transform _transformUITarget;

		[SerializeField]
		private Transform _transformTarget;

		[SerializeField]
		private Vector3 _offsetWorld;

		[SerializeField]
		[FormerlySerializedAs("_v3Offset")]
		private Vector3 _offsetScreen;

		[SerializeField]
		private bool _bResetCameraProjectionMatrix;

		[SerializeField]
		private bool _disableWhenBehindCamera = true;

		private Camera _camera;
		/// <summary>
		/// This is set only after setup completes; until then every UpdateUI call runs Initialize
		/// again.
		/// </summary>
		private bool _initialized;

		public Transform TransformTarget
		{
			get => _transformTarget;
			set => _transformTarget = value;
		}

		public Transform TransformUITarget
		{
			get => _transformUITarget;
			set => _transformUITarget = value;
		}

		public Vector3 OffsetScreen
		{
			get => _offsetScreen;
			set => _offsetScreen = value;
		}

		public Vector3 OffsetWorld
		{
			get => _offsetWorld;
			set => _offsetWorld = value;
		}

		public bool ResetCameraProjectionMatrix
		{
			get => _bResetCameraProjectionMatrix;
			set => _bResetCameraProjectionMatrix = value;
		}

		public bool DisableWhenBehindCamera
		{
			get => _disableWhenBehindCamera;
			set => _disableWhenBehindCamera = value;
		}

		private void Initialize()
		{
			if (_initialized)
				return;
			if (_transformUITarget == null)
				_transformUITarget = transform;
			if (TransformTarget == null)
			{
				// Without a world target there is nothing to follow, so the component is removed
				// and UpdateUI's null check skips the rest of the frame.
				ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this, true);
				return;
			}
			// Deactivating a UI target that shares this GameObject would also stop this script's
			// LateUpdate, so the object could never be turned back on.
			if (_disableWhenBehindCamera == true && _transformUITarget == transform)
			{
				Debug.LogWarning("[UILink2DToTransform.Start] DisableWhenBehindCamera: script can not be placed on the same GameObject as the UITarget", this);
			}
			this.Register();
			if (TCore.TUtilities.SingletonCSharp<CameraManager>.Instance != null)
				HandleCameraControllerChanged(TCore.TUtilities.SingletonCSharp<CameraManager>.Instance.CameraControllerMain);
			_initialized = true;
		}

		private void OnDestroy()
		{
			Unregister();
		}

		private void LateUpdate()
		{
			UpdateUI();
		}

		private void Register()
		{
			if (TCore.TUtilities.SingletonCSharp<CameraManager>.Instance == null)
				return;
			// Unsubscribing first keeps the handler from being added twice.
			this.Unregister();
			TCore.TUtilities.SingletonCSharp<CameraManager>.Instance.MainCameraControllerChanged += HandleCameraControllerChanged;
		}
		
		private void Unregister()
		{
			if (TCore.TUtilities.SingletonCSharp<CameraManager>.Instance == null)
				return;
			TCore.TUtilities.SingletonCSharp<CameraManager>.Instance.MainCameraControllerChanged -= HandleCameraControllerChanged;
		}

		private void HandleCameraControllerChanged(CameraController cc)
		{
			_camera = cc != null ? cc.Camera : null;
		}
		
		public void UpdateUI()
		{
			this.Initialize();
			if (TransformTarget == null || TransformUITarget == null || _camera == null)
				return;
			Vector3 screenPosition = GetScreenPosition(_camera, _transformTarget, _offsetWorld, _bResetCameraProjectionMatrix);
			if (_disableWhenBehindCamera == true)
			{
				// WorldToScreenPoint puts the depth along the camera view in z, so zero or below
				// means the point is at or behind the camera.
				bool behind = screenPosition.z <= 0;
				// The object is toggled only when its state differs, which avoids calling
				// SetActive every frame.
				if (behind == TransformUITarget.gameObject.activeSelf)
				{
					TransformUITarget.gameObject.SetActive(!behind);
				}
			}
			// Depth is dropped so the UI sits in the screen plane; for example, a projection of
			// (640, 360, 12) with screen offset (0, 20, 0) gives (640, 380, 0).
			screenPosition.z = 0;
			TransformUITarget.position = screenPosition + OffsetScreen;
		}
		
		protected static Vector3 GetScreenPosition(Camera camera, Transform transform, Vector3 offset, bool resetProjectionMatrix)
		{
			if (camera == null || transform == null)
			{
				return Vector3.zero;
			}
			Vector3 screenPos = Vector3.zero;
			Vector3 worldPos = transform.position + offset;
			if (resetProjectionMatrix)
			{
				// A possibly custom projection matrix is saved and the point is projected with the
				// default matrix from the camera's own settings. The saved matrix is then restored
				// so rendering stays unaffected.
				Matrix4x4 projectionMatrix = camera.projectionMatrix;
				camera.ResetProjectionMatrix();
				screenPos = camera.WorldToScreenPoint(worldPos);
				camera.projectionMatrix = projectionMatrix;
			}
			else
			{
				screenPos = camera.WorldToScreenPoint(worldPos);
			}
			return screenPos;
		}
	}
}
