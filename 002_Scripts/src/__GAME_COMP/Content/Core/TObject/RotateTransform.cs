/*
 * Rotates the transform each frame by _v3Angles scaled by frame time, giving degrees per second.
 */
using UnityEngine;

namespace NordaVan.TCoreContent.TObject
{
    public class RotateTransform : MonoBehaviour
    {
        public Vector3 _v3Angles;

        private void Update()
        {
            transform.Rotate(_v3Angles * Time.deltaTime);
        }
    }
}
