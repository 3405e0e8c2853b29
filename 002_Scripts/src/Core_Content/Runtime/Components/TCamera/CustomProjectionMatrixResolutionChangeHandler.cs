/*
 * Reapplies the main camera controller's perspective offset values whenever the screen resolution
 * changes, since a new aspect ratio affects the projection. Start removes the component if either
 * manager is missing. Otherwise it subscribes to both events, takes the current controller and
 * applies once. OnDestroy unsubscribes from whichever managers still exist.
 */
using UnityEngine;
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TUtilities;
using TUnityExtended = NordaVan.TCore.TUtilities.TTypes.TUnityExtended;
using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.TCoreContent.TCamera {
	/// <summary>
	/// For custom perspective camera projection matrix we have to update the matrix for every resolution change because the aspect ratio might get changed.
	/// </summary>
	public class CustomProjectionMatrixResolutionChangeHandler : MonoBehaviour {
		private CameraController _cameraController;

		void Start() {
			if(SingletonCSharp<CameraManager>.Instance == null || SingletonMonoBehaviourNonNullablePersistent<ScreenManager>.Instance == null) {
				ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this, true, false);
				return;
			}
			SingletonCSharp<CameraManager>.Instance.MainCameraControllerChanged += HandleMainCameraControllerChanged;
			SingletonMonoBehaviourNonNullablePersistent<ScreenManager>.Instance.ResolutionChanged += HandleResolutionChanged;
			HandleMainCameraControllerChanged(CameraManager.CurrentCameraController);
			// Applies once at startup, so the first frame does not wait for a resolution event.
			HandleResolutionChanged(null, SingletonMonoBehaviourNonNullablePersistent<ScreenManager>.Instance.GetResolution());
		}

		void OnDestroy() {
			if(SingletonCSharp<CameraManager>.InstanceQuery != null) {
				SingletonCSharp<CameraManager>.InstanceQuery.MainCameraControllerChanged -= HandleMainCameraControllerChanged;
			}
			if(SingletonMonoBehaviourNonNullablePersistent<ScreenManager>.InstanceQuery != null) {
				SingletonMonoBehaviourNonNullablePersistent<ScreenManager>.InstanceQuery.ResolutionChanged -= HandleResolutionChanged;
			}
		}

		void HandleResolutionChanged(object sender, TUnityExtended.ResolutionExtended value) {
			if(_cameraController == null) {
				return;
			}
			// The new resolution value itself is not used; the controller recomputes from its own
			// state.
			_cameraController.ApplyPerspectiveOffsetValues();
		}

		void HandleMainCameraControllerChanged(CameraController value) {
			_cameraController = value;
		}
	}
}
