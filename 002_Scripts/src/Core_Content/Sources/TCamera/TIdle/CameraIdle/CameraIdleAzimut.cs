/*
 * An idle animation that turns the camera's azimut at a constant rate scaled by frame time; at the
 * default 6, a 60-second idle adds 360.
 */
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using UnityEngine;

namespace NordaVan.TCoreContent.TCamera.TIdle
{
	public class CameraIdleAzimut : CameraIdleInterface
	{
		[Help("Idle animation that increments azimut by given speed.", HelpAttribute.EHelpAttributeColor.Blue)]
		public float _fSpeed = 6; // degrees/second

		public override void DoIdle(NordaVan.TCore.TCamera.CameraController cc, float idleTime)
		{
			cc.Azimut += _fSpeed * Time.deltaTime;
		}
	}
}
