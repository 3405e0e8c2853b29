/*
 * Keeps this object's canvas pointed at the camera of the current main camera controller: Start
 * applies the current controller and subscribes to later changes, and destroy unsubscribes.
 */
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCoreUI.TUI
{
	public class UICanvasCameraSwitcher : MonoBehaviour
	{
		#region mono behaviour

		private void Start()
		{
			CameraManager.Instance.MainCameraControllerChanged += HandleCameraChanged;
			HandleCameraChanged(CameraManager.CurrentCameraController);

			// The subscription keeps working while the component is disabled.
			enabled = false;
		}

		private void OnDestroy()
		{
			if (CameraManager.Instance != null)
			{
				CameraManager.Instance.MainCameraControllerChanged -= HandleCameraChanged;
			}
		}

		#endregion

		#region event handling

		private void HandleCameraChanged(CameraController cc)
		{
			Canvas c = gameObject.GetComponent<Canvas>();
			if (c != null)
			{
				c.worldCamera = (cc != null) ? cc.Camera : null;
			}
		}

		#endregion
	}
}
