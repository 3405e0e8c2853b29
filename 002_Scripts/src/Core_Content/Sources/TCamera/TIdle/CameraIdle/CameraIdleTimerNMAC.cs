/*
 * Adds the condition that the controller's NavMesh agent has no path; the controller must be a
 * NavMeshAgentController.
 */
using UnityEngine;

namespace NordaVan.TCoreContent.TCamera.TIdle
{
	public class CameraIdleTimerNMAC : CameraIdleTimer
	{
		protected override bool IsIdle(NordaVan.TCore.TCamera.CameraController cc)
		{
			if (!base.IsIdle(cc))
			{
				return false;
			}
			return !(cc as NordaVan.TCore.TCamera.TCameraNavMeshAgent.NavMeshAgentController).Agent.hasPath;
		}


	}
}
