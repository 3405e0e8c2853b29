/*
 * Angle interpolation for Vector2 and Vector3. Each component is blended on its own in degrees,
 * taking the shorter way around the circle.
 */
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TInterpolation
{
public partial class LerpHelper
{
	// angles per component in degrees, each taking the shortest way around 360
	public partial class LerpHelperVector2Angle
	{
		/// <summary>
		/// Both arguments must be boxed Vector2 or the cast throws. LerpAngle(350, 10, 0.5) gives
		/// 360, which is the same as 0, rather than 180.
		/// </summary>
		public override object Lerp (object source, object target, float lerp)
		{
			Vector2 v2Source = (Vector2)source;
			Vector2 v2Target = (Vector2)target;
			return new Vector2 (
				Mathf.LerpAngle (v2Source.x, v2Target.x, lerp),
				Mathf.LerpAngle (v2Source.y, v2Target.y, lerp));
		}
	}

	public partial class LerpHelperVector3Angle
	{
		/// <summary>
		/// Same as the Vector2 case, with z added.
		/// </summary>
		public override object Lerp (object source, object target, float lerp)
		{
			Vector3 v3Source = (Vector3)source;
			Vector3 v3Target = (Vector3)target;
			return new Vector3 (
				Mathf.LerpAngle (v3Source.x, v3Target.x, lerp),
				Mathf.LerpAngle (v3Source.y, v3Target.y, lerp),
				Mathf.LerpAngle (v3Source.z, v3Target.z, lerp));
		}
	}
}
}
