/*
 * Sends a fair_mode_activated event through TrackingManager whenever the bound ITrackingData
 * reports a user_mode change to the Fair value. The event carries the UserEventData dictionary as
 * its parameters.
 */
namespace NordaVan.Albevex.Tracking
{
    using UnityEngine;

    public class FairModeChangeEventSender : MonoBehaviour
    {
        ITrackingData Model { get; set; }

        UserEventData Data { get; set; }

        public void Initialize(ITrackingData model)
        {
            this.Model = model;
            this.Data = new UserEventData(model);

            // This is subscribed after UserEventData is built, so that handler has already stored
            // the new user_mode when this one sends.
            this.Model.PropertyChanged += this.HandlePropertyChanged;
        }

        private void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "user_mode":
                    // Switching to Normal or to any other mode sends nothing.
                    if (this.Model.UserMode == TrackingParameters.UserMode_Fair)
                    {
                        this.SendFairModeActivatedEvent();
                    }
                    
                    break;
            }
        }

        private void SendFairModeActivatedEvent()
        {
            TrackingManager.SendEvent("fair_mode_activated", this.Data.GetEventData());
        }
    }
}
