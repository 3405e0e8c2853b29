// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI package): the current event system and its raycast over all
// active raycasters. Ordering the hits (topmost first) is left to SortRaycastResults, written with the UI geometry.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public partial class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;

        // The one set, else the first enabled event system in the scene.
        public static EventSystem current
        {
            get
            {
                if (s_Current == null || !s_Current.isActiveAndEnabled)
                {
                    s_Current = null;
                    foreach (EventSystem system in FindObjectsOfType<EventSystem>())
                    {
                        if (system.isActiveAndEnabled)
                        {
                            s_Current = system;
                            break;
                        }
                    }
                }
                return s_Current;
            }
            set { s_Current = value; }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster raycaster in FindObjectsOfType<BaseRaycaster>())
            {
                if (raycaster.isActiveAndEnabled)
                {
                    raycaster.Raycast(eventData, raycastResults);
                }
            }
            // With no body for it, this call vanishes and hits stay unsorted; Unity always sorts
            // them.
            SortRaycastResults(raycastResults);
        }

        partial void SortRaycastResults(List<RaycastResult> raycastResults);
    }
}
