/*
 * Handles a click by raycasting from the camera through the screen point, limited by a layer mask
 * and distance. If the hit object carries a LoadProductSceneInfo, that component is activated and
 * true is returned; otherwise the method returns false.
 */
using NordaVan.TCore.TCamera;
using NordaVan.TCoreContent.TInput;
using UnityEngine;

namespace NordaVan.Albevex.TInput {
	public class ClickActionSelecterMyReserve : ClickAction {

		/// <summary>
		/// ClickAction Selecter for the MyReserve prouduct scenes
		/// </summary>
		[SerializeField]
		LayerMask _layerMask;
		[SerializeField]
		float _fRaycastDistance;

		#region ClickAction implementation
		public override bool CheckConsume(CameraController cc, Vector2 positionScreen) {
			RaycastHit rayCasthit = DoRaycast(cc, positionScreen, _layerMask, _fRaycastDistance);
			// A RaycastHit without a transform means nothing was hit.
			if (rayCasthit.transform == null) {
				return false;
			}

			LoadProductSceneInfo lpsi = rayCasthit.transform.gameObject.GetComponent<LoadProductSceneInfo>();
			lpsi?.Activate();
			return lpsi != null;
		}
		#endregion
	}
} //end of namespace    
