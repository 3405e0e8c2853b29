using NordaVan.TCore.TCamera;
using UnityEngine;

namespace NordaVan.TCoreContent.TCamera.TIdle
{
	/// <summary>
	/// Idle behaviour driven by CameraIdle. IdleStart runs when idling begins, DoIdle every frame
	/// while idle, and IdleEnd on reset.
	/// </summary>
	public abstract class CameraIdleInterface : MonoBehaviour
	{
		// idleness has begun, perhaps do some initialization here
		public virtual void IdleStart(NordaVan.TCore.TCamera.CameraController cc)
		{
		}

		// keep doing idle, as long as i am enabled
		// code it frame rate independent
		public abstract void DoIdle(NordaVan.TCore.TCamera.CameraController cc, float idleTime);

		// my goal is accomplished, i am no longer active,
		// perhaps do some sort of cleanup
		public virtual void IdleEnd(NordaVan.TCore.TCamera.CameraController cc)
		{
		}
	}
}
