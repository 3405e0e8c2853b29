// Stand-in for UnityEngine.Physics (Unity engine): ray queries against the enabled colliders of active GameObjects.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        // The nearest hit along the ray within maxDistance on the layers of layerMask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Object o in ObjectRegistry.EnumerateObjectsOfType(typeof(Collider), false))
            {
                Collider c = (Collider)o;
                float distance;
                Vector3 normal;
                if (!c.enabled || ((1 << c.gameObject.layer) & layerMask) == 0 || !c.Raycast(ray, maxDistance, out distance, out normal))
                {
                    continue;
                }
                if (!found || distance < hitInfo.m_Distance)
                {
                    found = true;
                    hitInfo.m_Distance = distance;
                    hitInfo.m_Point = ray.GetPoint(distance);
                    hitInfo.m_Normal = normal;
                    hitInfo.m_Collider = c;
                }
            }
            return found;
        }
    }
}
