// Stand-in for UnityEngine.EventSystems.RaycastResult (Unity UI package): one object hit by a UI raycast.
namespace UnityEngine.EventSystems
{
    public partial struct RaycastResult
    {
        private GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
            set { m_GameObject = value; }
        }
    }
}
