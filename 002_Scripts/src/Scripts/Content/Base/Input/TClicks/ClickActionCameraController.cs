/*
 * Click handler that turns the camera toward the clicked point. It takes the world position from
 * the depth camera at the screen position and smoothly damps the controller's LookAt property
 * toward it. It always reports the click as consumed.
 */
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TShader.TImageEffects.TDepth;
using NordaVan.TCore.TUtilities.TInterpolation;
using UnityEngine;

namespace NordaVan.TCoreContent.TInput
{
    public class ClickActionCameraControllerLookAt : ClickAction
    {
        #region Action Overloads

        public override bool CheckConsume(CameraController cc, Vector2 positionScreen)
        {
            SetTarget(cc, positionScreen);

            return true;
        }

        #endregion
        #region Functions

        private void SetTarget(CameraController cc, Vector2 positionScreen)
        {
            Vector3 pos3D = DepthCamera.GetDepthWorldPointStatic(cc.Camera, positionScreen);
            PropertyInterpolation inter = PropertyInterpolationHelper.GetSmoothDampInterpolation(cc, "LookAt", 0.25f, 100, pos3D, InterpolationInterpolator.InterpolationValueType.Default);
            cc.SetLookAt(pos3D, inter);
        }

        #endregion
    }
}
