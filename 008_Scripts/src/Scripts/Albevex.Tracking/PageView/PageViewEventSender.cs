/*
 * Sends a page-view event through TrackingManager each time the bound PageViewModel reports
 * page_changed. The event is named by the model's HitType and carries the PageViewEventData
 * dictionary.
 */
namespace NordaVan.Albevex.Tracking
{
    using UnityEngine;

    public class PageViewEventSender : MonoBehaviour
    {
        PageViewModel Model { get; set; }

        PageViewEventData Data { get; set; }

        public void Initialize(PageViewModel model)
        {
            this.Model = model;
            this.Data = new PageViewEventData(model);

            // Registered after PageViewEventData, so title, location or page updates reach the
            // dictionary before this handler runs.
            this.Model.PropertyChanged += this.HandlePropertyChanged;
        }

        private void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case CustomEventNames.PageChanged:
                    this.SendPageViewEvent();
                    break;
            }
        }

        private void SendPageViewEvent()
        {
            TrackingManager.SendEvent(this.Model.HitType, this.Data.GetEventData());
        }
    }
}
