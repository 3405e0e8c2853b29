/*
 * Keeps a single camera tool that hands input registration to whichever CameraController the
 * CameraManager reports as main. On initialization, a second ToolCamera either destroys itself, or
 * the first one detaches to the scene root and survives scene loads. Activating subscribes to
 * MainCameraControllerChanged and adopts the current controller. Deactivating unsubscribes and
 * unregisters input on the held controller, which _cameraControllerCurrent tracks between calls.
 */
using System;
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TUtilities;
using UnityEngine;
using Object = UnityEngine.Object;

namespace NordaVan.TCoreContent.TTools
{
	#region Independent
	public class ToolCamera : Tool
	{
		[SerializeField]
		private bool _setDontDestroyOnLoad = true;

		[SerializeField]
		private bool _destroyIfNotUnique = true;

		private CameraController _cameraControllerCurrent = null;

		private void RegisterCameraManager()
		{
			if (SingletonCSharp<CameraManager>.Instance == null)
				return;

			// Removing the handler first keeps repeated activation from subscribing it twice.
			UnregisterCameraManager ();

			SingletonCSharp<CameraManager>.Instance.MainCameraControllerChanged += this.HandleCameraControllerChanged;

			this.HandleCameraControllerChanged(CameraManager.CurrentCameraController);
		}

		private void UnregisterCameraManager()
		{
			if (SingletonCSharp<CameraManager>.Instance == null)
				return;

			SingletonCSharp<CameraManager>.Instance.MainCameraControllerChanged -= this.HandleCameraControllerChanged;
		}

		/// <param name="cameraController"></param>
		private void HandleCameraControllerChanged(CameraController cameraController)
		{
			// When the same controller is reported again, returning early avoids unregistering and
			// re-registering its input.
			if (cameraController == _cameraControllerCurrent)
				return;
			
			if (_cameraControllerCurrent != null)
				_cameraControllerCurrent.UnregisterInput();

			_cameraControllerCurrent = cameraController;

			if (_cameraControllerCurrent != null)
				_cameraControllerCurrent.RegisterInput();
		}

		protected override bool InitializeOverride()
		{
			var toolCameras = FindObjectsOfType<ToolCamera> ();

			// Counts ToolCameras other than this one: the length of the found array, minus one if
			// the array contains this. Example: this plus one other gives 2 - 1 = 1, so a
			// duplicate is reported.
			if (toolCameras.Length - (Array.Find (toolCameras, (x) => (x == this)) != null ? 1 : 0) > 0)
			{
				Debug.LogWarning ("[ToolCamera.InitializeOverride] ToolCamera already in scene");

				if (_destroyIfNotUnique)
				{
					TCore.TUtilities.TStatic.ComponentHelper.ComponentDestroyDeleteEmptyGameObject (this);
					return false;
				}
			}
			else if (_setDontDestroyOnLoad)
			{
				// Moves the object to the root before DontDestroyOnLoad, which applies to root
				// objects.
				transform.parent = null;

				DontDestroyOnLoad (gameObject);
			}

			return true;
		}
		
		protected override void SetActiveOverride(bool value)
		{
			base.SetActiveOverride (value);

			if (value)
			{
				RegisterCameraManager ();

				if (_cameraControllerCurrent != null)
					_cameraControllerCurrent.RegisterInput ();
			}
			else
			{
				UnregisterCameraManager ();

				if (_cameraControllerCurrent != null)
					_cameraControllerCurrent.UnregisterInput ();
			}
		}
	}
	#endregion Independent
}
