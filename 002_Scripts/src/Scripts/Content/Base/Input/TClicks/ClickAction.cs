/*
 * Base type for click handlers. CheckConsume reports whether a click at a screen position was
 * used, which is false by default, and DoRaycast casts a ray through that position from the
 * controller's camera.
 */
using NordaVan.TCore.TCamera;
using UnityEngine;

namespace NordaVan.TCoreContent.TInput
{
    public class ClickAction : MonoBehaviour
    {
        #region Unity

        private void Start()
        {
            //default just disable
            this.enabled = false;
        }

        #endregion
        public virtual bool CheckConsume(CameraController cc, Vector2 positionScreen)
        {
            return false;
        }

        public static RaycastHit DoRaycast(CameraController cc, Vector2 positionScreen, LayerMask layerMask, float raycastDistance)
        {
            // A null controller gives a default hit whose transform is null, which callers read as
            // a miss.
            if (cc == null)
                return new RaycastHit();

            Ray ray = cc.Camera.ScreenPointToRay(positionScreen);
            RaycastHit hit;
            Physics.Raycast(ray, out hit, raycastDistance, layerMask);

            return hit;
        }
    }
}
