/*
 * Turns an idle animation on and off from a CameraIdleTimer's events. On idle it enables itself
 * and calls IdleStart; on reset it disables itself and calls IdleEnd. The component's enabled flag
 * is its active state, and while enabled, Update adds frame time and passes the total to DoIdle.
 */
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using UnityEngine;

namespace NordaVan.TCoreContent.TCamera.TIdle
{
	public class CameraIdle : MonoBehaviour
	{
		[Help("The timer keeps track of the idle time and notifies when idle threshold is reached.", HelpAttribute.EHelpAttributeColor.Blue)]
		public CameraIdleTimer _cameraIdleTimer;
		[Help("The implementation of CameraIdleInterface does the actual idle animation.", HelpAttribute.EHelpAttributeColor.Blue)]
		public CameraIdleInterface _cameraIdleInterface;

		/// <summary>
		/// Never reset here, so DoIdle receives the time summed over all idle periods.
		/// </summary>
		float _fTime = 0; // overall time spent in idle

		NordaVan.TCore.TCamera.CameraController CameraController { get { return _cameraIdleTimer == null ? null : _cameraIdleTimer._cameraController; } }

		bool Active
		{
			get { return enabled; }
			set
			{
				// Ignoring an unchanged value makes IdleStart and IdleEnd fire once per
				// transition; ActiveForce applies unconditionally.
				if (value ==Active)
				{
					return;
				}
				ActiveForce = value;
			}
		}

		bool ActiveForce
		{
			set
			{
				enabled = value;
				if (_cameraIdleInterface == null)
				{
					return;
				}
				if (Active)
				{
					_cameraIdleInterface.IdleStart (CameraController);
				}
				else
				{
					_cameraIdleInterface.IdleEnd (CameraController);
				}
			}
		}


		void OnDestroy()
		{
			Unregister();
		}

		void Start()
		{
			// Starts disabled and calls IdleEnd once even though idling never began; after this,
			// only the timer's events re-enable it.
			ActiveForce = false;
			Register();
		}


		void Update()
		{
			if (_cameraIdleInterface == null)
			{
				Active = false;
				return;
			}

			_fTime += Time.deltaTime;
			_cameraIdleInterface.DoIdle (_cameraIdleTimer._cameraController, _fTime);

		}


		void Register()
		{
			// Unregistering first prevents a double subscription if Register runs again.
			Unregister();
			if (_cameraIdleTimer != null)
			{
				_cameraIdleTimer._onIdle += HandleIdleCamera;
				_cameraIdleTimer._onIdleReset += HandleIdleResetCamera;
			}
		}

		void Unregister()
		{
			if (_cameraIdleTimer != null)
			{
				_cameraIdleTimer._onIdle -= HandleIdleCamera;
				_cameraIdleTimer._onIdleReset -= HandleIdleResetCamera;
			}
		}

		void HandleIdleCamera(object sender)
		{
			Active = true;
		}

		void HandleIdleResetCamera(object sender)
		{
			Active = false;
		}
	}
}
