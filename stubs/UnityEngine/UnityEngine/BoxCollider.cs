// Stand-in for UnityEngine.BoxCollider (Unity engine): a box given by center and size in the transform's space.
namespace UnityEngine
{
    public partial class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        public override Bounds bounds
        {
            get
            {
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 e = m_Size * 0.5f;
                Bounds b = new Bounds(m.MultiplyPoint3x4(m_Center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = m_Center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    b.Encapsulate(m.MultiplyPoint3x4(corner));
                }
                return b;
            }
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 local = transform.worldToLocalMatrix.MultiplyPoint3x4(position);
            Vector3 lo = m_Center - m_Size * 0.5f, hi = m_Center + m_Size * 0.5f;
            local = new Vector3(Mathf.Clamp(local.x, lo.x, hi.x), Mathf.Clamp(local.y, lo.y, hi.y), Mathf.Clamp(local.z, lo.z, hi.z));
            return transform.localToWorldMatrix.MultiplyPoint3x4(local);
        }

        // Slab test in the box's space; the local direction is not normalized, so t stays a world distance.
        internal override bool Raycast(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin);
            Vector3 d = toLocal.MultiplyVector(ray.direction);
            Vector3 lo = m_Center - m_Size * 0.5f, hi = m_Center + m_Size * 0.5f;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            float side = 0f;
            distance = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2)
                {
                    float t = t1;
                    t1 = t2;
                    t2 = t;
                    s = 1f;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    axis = i;
                    side = s;
                }
                tMax = Mathf.Min(tMax, t2);
            }
            if (axis < 0 || tMin <= 0f || tMin > tMax || tMin > maxDistance)
            {
                return false;
            }
            Vector3 n = Vector3.zero;
            n[axis] = side;
            distance = tMin;
            normal = toLocal.transpose.MultiplyVector(n).normalized;
            return true;
        }
    }
}
