/*
 * Angle smoothing for Vector2 and Vector3. Each component moves toward its target in degrees with
 * Mathf.SmoothDampAngle, using its own stored velocity.
 */
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TInterpolation
{
public partial class SmoothDampHelper
{
	// angles per component in degrees, each with its own velocity
	public partial class SmoothDampHelperVector2Angle
	{
		/// <summary>
		/// The velocity fields carry over between calls and SmoothDampAngle steps by
		/// Time.deltaTime, so call this once per frame with the current value as source. Only the X
		/// and Y velocities are used here.
		/// </summary>
		public override object SmoothDamp(object source, object target)
		{
			Vector2 v2Source = (Vector2)source;
			Vector2 v2Target = (Vector2)target;
			return new Vector2(
				Mathf.SmoothDampAngle(v2Source.x, v2Target.x, ref _fVelocityX, SmoothTime, MaxSpeed),
				Mathf.SmoothDampAngle(v2Source.y, v2Target.y, ref _fVelocityY, SmoothTime, MaxSpeed));
		}
	}

	public partial class SmoothDampHelperVector3Angle
	{
		public override object SmoothDamp(object source, object target)
		{
			Vector3 v3Source = (Vector3)source;
			Vector3 v3Target = (Vector3)target;
			return new Vector3(
				Mathf.SmoothDampAngle(v3Source.x, v3Target.x, ref _fVelocityX, SmoothTime, MaxSpeed),
				Mathf.SmoothDampAngle(v3Source.y, v3Target.y, ref _fVelocityY, SmoothTime, MaxSpeed),
				Mathf.SmoothDampAngle(v3Source.z, v3Target.z, ref _fVelocityZ, SmoothTime, MaxSpeed));
		}
	}
}
}
