// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity UI package): the raycaster of a Canvas. The hit test itself (the
// Graphics under its Canvas whose rect contains the point, topmost first) is RaycastGraphics, written with the UI geometry.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class GraphicRaycaster : BaseRaycaster
    {
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            RaycastGraphics(eventData, resultAppendList);
        }

        partial void RaycastGraphics(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }
}
