/*
 * Click handler that moves a controller to the world point the depth camera reads under the
 * cursor. It uses no raycast and no interpolation, and it always consumes the click.
 */
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TCamera.TCameraNavMeshAgent;
using NordaVan.TCore.TShader.TImageEffects.TDepth;
using NordaVan.TCore.TUtilities.TInterpolation;
using UnityEngine;

namespace NordaVan.TCoreContent.TInput
{
    public class ClickActionNavMeshAgentSetTargetDepth : ClickAction
    {
        #region Action Overloads

        public override bool CheckConsume(CameraController cc, Vector2 positionScreen)
        {
            SetTarget(cc, positionScreen);

            return true;
        }

        #endregion
        #region Functions

        public void SetTarget(CameraController cc, Vector2 screenPos)
        {
            NavMeshAgentController nav = cc as NavMeshAgentController;
            // Agent rotation is switched on only for a NavMeshAgentController; other controllers
            // still receive the destination.
            if (nav != null)
                nav.Agent.updateRotation = true;
            Vector3 pos3D = DepthCamera.GetDepthWorldPointStatic(cc.Camera, screenPos);
            cc.SetDestination(pos3D, null);
        }

        #endregion
    }
}
