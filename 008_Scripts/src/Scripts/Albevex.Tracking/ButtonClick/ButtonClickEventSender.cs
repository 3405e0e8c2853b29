/*
 * Sends a button-click analytics event each time the bound ButtonClickModel reports a "label"
 * change. The event is named by the model's HitType and carries the ButtonClickEventData
 * dictionary.
 */
namespace NordaVan.Albevex.Tracking
{
    using UnityEngine;
    using UnityEngine.Analytics;

    public class ButtonClickEventSender : MonoBehaviour
    {
        ButtonClickModel Model { get; set; }

        ButtonClickEventData Data { get; set; }

        public void Initialize(ButtonClickModel model)
        {
            this.Model = model;
            this.Data = new ButtonClickEventData(model);

            // This is subscribed after the event data object, so that handler runs first and the
            // dictionary already holds the new label when the event is sent.
            this.Model.PropertyChanged += this.HandlePropertyChanged;
        }

        private void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "label":
                    this.SendButtonClickEvent();
                    break;
            }
        }

        private void SendButtonClickEvent()
        {
            Debug.Log("SendButtonClickEvent " + this.Model.HitType + " " + this.Data.ToString());
            AnalyticsEvent.Custom(this.Model.HitType, this.Data.GetEventData());
        }
    }
}
