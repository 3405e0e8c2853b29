// Stand-in for UnityEngine.Collider (Unity engine): the base of the shapes that Physics queries hit; enabled, world bounds,
// closest point and the ray test each shape answers.
namespace UnityEngine
{
    public abstract partial class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        // World-space axis-aligned box around the shape.
        public abstract Bounds bounds { get; }

        // The point of the shape nearest to position (position itself when it is inside).
        public abstract Vector3 ClosestPoint(Vector3 position);

        // Where a world ray (unit direction) enters the shape within maxDistance; a ray starting inside hits nothing.
        internal abstract bool Raycast(Ray ray, float maxDistance, out float distance, out Vector3 normal);
    }
}
