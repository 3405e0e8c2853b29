// Stand-in for UnityEngine.SphereCollider (Unity engine): a sphere given by center and radius, scaled by the largest axis of the transform's scale.
namespace UnityEngine
{
    public partial class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        Vector3 WorldCenter { get { return transform.TransformPoint(m_Center); } }

        float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            }
        }

        public override Bounds bounds
        {
            get { return new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius)); }
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c = WorldCenter, offset = position - c;
            float r = WorldRadius;
            return offset.magnitude <= r ? position : c + offset.normalized * r;
        }

        internal override bool Raycast(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 c = WorldCenter, oc = ray.origin - c;
            float r = WorldRadius;
            float b = Vector3.Dot(oc, ray.direction);
            float disc = b * b - (oc.sqrMagnitude - r * r);
            distance = 0f;
            normal = Vector3.zero;
            if (oc.sqrMagnitude <= r * r || disc < 0f)
            {
                return false;
            }
            float t = -b - Mathf.Sqrt(disc);
            if (t <= 0f || t > maxDistance)
            {
                return false;
            }
            distance = t;
            normal = (ray.GetPoint(t) - c).normalized;
            return true;
        }
    }
}
