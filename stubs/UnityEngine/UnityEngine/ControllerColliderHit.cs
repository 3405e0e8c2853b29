// Stand-in for UnityEngine.ControllerColliderHit (Unity engine): what a character controller's move hit (the argument of the
// OnControllerColliderHit message); no controller moves here, so none is made by the engine.
namespace UnityEngine
{
    public partial class ControllerColliderHit
    {
        internal Collider m_Collider;
        internal Vector3 m_MoveDirection;

        public Collider collider
        {
            get { return m_Collider; }
        }

        public Vector3 moveDirection
        {
            get { return m_MoveDirection; }
        }
    }
}
