/*
 * Shared notification names; PageChanged is also the name TrackingData.PageName raises.
 */
namespace NordaVan.Albevex.Tracking
{
    using UnityEngine;

    public class CustomEventNames : MonoBehaviour
    {
        public const string PageChanged = "page_changed";
        public const string ButtonClick = "button_click";
    }
}
