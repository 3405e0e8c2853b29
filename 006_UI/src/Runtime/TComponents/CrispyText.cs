/*
 * Snaps every vertex of the generated text mesh to whole world units: each vertex goes to world
 * space, is floored on each axis, and comes back to local space, so glyph edges fall on integer
 * coordinates.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI.TComponents
{
	/// <summary>
	/// Ensures crispy pixeled UI text rendering.
	/// </summary>
	[AddComponentMenu("UI/NordaVan/CrispyText")]
	public class CrispyText : Text
	{
		#region overrides

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			Matrix4x4 localSpaceTransform = GetComponent<RectTransform>().localToWorldMatrix;
			Matrix4x4 worldSpaceTransform = GetComponent<RectTransform>().worldToLocalMatrix;
			base.OnPopulateMesh(vh);

			UIVertex vert = UIVertex.simpleVert;
			for (int i = 0; i < vh.currentVertCount; i++)
			{
				vh.PopulateUIVertex(ref vert, i);
				Vector3 nonLocalSpaceVert = localSpaceTransform.MultiplyPoint3x4(vert.position);
				// Floor rather than round: world x 10.7 becomes 10 and -0.2 becomes -1, so
				// vertices always shift toward negative infinity.
				nonLocalSpaceVert = floorV3(nonLocalSpaceVert);
				vert.position = worldSpaceTransform.MultiplyPoint3x4(nonLocalSpaceVert);
				vh.SetUIVertex(vert, i);
			}
		}

		#endregion

		#region helper

		private Vector3 floorV3(Vector3 tVec)
		{
			return new Vector3(Mathf.Floor(tVec.x), Mathf.Floor(tVec.y), Mathf.Floor(tVec.z));
		}

		#endregion
	}
}
