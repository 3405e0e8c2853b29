/*
 * Click handler that raycasts from the controller's camera and, on a hit, sends the controller
 * toward the hit point with a smooth-damp interpolation. It returns false even on a hit, so the
 * click is never reported as consumed.
 */
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TUtilities.TInterpolation;
using UnityEngine;

namespace NordaVan.TCoreContent.TInput
{
    public class ClickActionNavMeshAgentSetTarget : ClickAction
    {
        #region Fields

        public LayerMask _layerMask;
        public float _fRaycastDistance;

        #endregion
        #region Action Overloads

        public override bool CheckConsume(CameraController cc, Vector2 positionScreen)
        {
            RaycastHit hit = ClickAction.DoRaycast(cc, positionScreen, _layerMask, _fRaycastDistance);
            if (hit.transform != null)
            {
                cc.SetDestination(hit.point, NullInterpolationHelper.GetSmoothDampInterpolation(0.25f, 100, Vector3.zero, InterpolationInterpolator.InterpolationValueType.Default));
            }

            return false;
        }

        #endregion
    }
}
