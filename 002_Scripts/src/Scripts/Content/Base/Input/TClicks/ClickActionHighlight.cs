/*
 * Click handler that raycasts from the controller's camera and highlights the hierarchy of the
 * object it hits, using a HighlightObjects component on the controller. A miss clears the
 * highlight. The click counts as consumed only when something was hit.
 */
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TShader.TImageEffects.THighlight;
using UnityEngine;

namespace NordaVan.TCoreContent.TInput
{
    public class ClickActionHighlight : ClickAction
    {
        public LayerMask _layerMask;
        public float _fRaycastDistance;

        #region Action Overloads

        public override bool CheckConsume(CameraController cc, Vector2 positionScreen)
        {
            RaycastHit hit = ClickAction.DoRaycast(cc, positionScreen, _layerMask, _fRaycastDistance);
            HighlightObjects ho = cc.gameObject.GetComponent<HighlightObjects>();
            // Without that component nothing is highlighted, yet a hit still consumes the click.
            if (ho != null)
            {
                if (hit.transform != null)
                {
                    ho.SetItems(HighlightObjectsItem.GetItemsForHierachy(hit.transform.gameObject, false));
                }
                else
                {
                    ho.SetItems(null);
                }
            }

            return hit.transform != null;
        }

        #endregion
    }
}
