// Stand-in for UnityEngine.EventSystems.BaseRaycaster (Unity UI package): a component that finds what lies under a pointer.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract partial class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }
}
