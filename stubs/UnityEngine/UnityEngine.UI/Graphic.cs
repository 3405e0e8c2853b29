// Stand-in for UnityEngine.UI.Graphic (Unity UI package): a drawable UI element; raycastTarget says whether raycasts hit it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract partial class Graphic : UIBehaviour
    {
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }
    }
}
