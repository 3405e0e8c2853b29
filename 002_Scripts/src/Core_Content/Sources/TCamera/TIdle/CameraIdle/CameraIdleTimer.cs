/*
 * Measures how long a CameraController has been idle. It raises _onIdle once when that time passes
 * the threshold, and _onIdleReset once when it returns to zero afterwards. Time accrues only while
 * the controller is assigned, enabled and idle according to IsIdle; user input, a non-idle frame
 * or disabling resets it.
 */
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TTypes;
using UnityEngine;
using UDebug = UnityEngine.Debug;

namespace NordaVan.TCoreContent.TCamera.TIdle
{
	public class CameraIdleTimer : MonoBehaviour
	{
		public event DelegatesBasicTypes.DelegateNoArgument _onIdle;
		public event DelegatesBasicTypes.DelegateNoArgument _onIdleReset;
		[Help("This is a timer that notifies others when camera controller is idling.\n" +
		      "Does nothing on it's own. See CameraIdle.", HelpAttribute.EHelpAttributeColor.Blue)]
		public NordaVan.TCore.TCamera.CameraController _cameraController;
		public float _fIdleThresholdSeconds = 1;

		float _fTimeIdle;

		/// <summary>
		/// Latch that limits each event to one firing per idle/reset transition.
		/// </summary>
		bool _bIsIdle;

		public float TimeIdle
		{
			get { return _fTimeIdle; }
			private set
			{
				// Resetting while already at zero changes nothing and raises no event.
				if (value == TimeIdle)
				{
					return;
				}
				_fTimeIdle = value;

				// reset?
				if (TimeIdle == 0 && _bIsIdle)
				{
					UDebug.Log("[CameraIdleTimer.TimeIdle] reset");
					_bIsIdle = false;
					if (_onIdleReset != null)
						_onIdleReset(this);
				}

				// child is too idle!
				if (TimeIdle > _fIdleThresholdSeconds && !_bIsIdle)
				{
					_bIsIdle = true;
					if (_onIdle != null)
						_onIdle(this);
				}
			}
		}


		protected void IdleReset()
		{
			TimeIdle = 0;
		}

		void OnEnable()
		{
			Register();
		}

		void OnDisable()
		{
			Unregister();
			// Raises _onIdleReset on disable if idling had been signalled.
			IdleReset();
		}

		void Update()
		{
			if (_cameraController == null ||
			    !_cameraController.enabled ||
				!IsIdle(_cameraController))
			{
				IdleReset();
				return;
			}

			TimeIdle += Time.deltaTime;
		}

		protected virtual bool IsIdle(NordaVan.TCore.TCamera.CameraController cc)
		{
			// The camera counts as idle when no value interpolations are running.
			return cc.ValueInterpolationCount == 0;
		}


		void Register()
		{
			// Subscribes to the controller assigned at enable time.
			Unregister();
			if (_cameraController != null)
			{
				_cameraController._onUserInput += HandleUserInput;
			}
		}

		void Unregister()
		{
			if (_cameraController != null)
			{
				_cameraController._onUserInput -= HandleUserInput;
			}
		}

		void HandleUserInput(object sender)
		{
			IdleReset();
		}
	}
}
