/*
 * Keeps a dictionary of the four app_* tracking values read from an ITrackingData. The values are
 * copied when the object is built and kept current by listening to the source's PropertyChanged
 * notifications. UserEventData derives from it to add keys and extend the handler.
 */
namespace NordaVan.Albevex.Tracking
{
    using System.ComponentModel;

    public class AppEventData : EventDataBase
    {
        public AppEventData(ITrackingData data)
        {
            this.dict.Add("app_release", data.AppRelease);
            this.dict.Add("app_device", data.AppDevice);
            this.dict.Add("app_last_successful_update", data.AppLastSuccessfulUpdate);
            this.dict.Add("app_version", data.AppVersion);

            // Subscribing after the Adds means later changes overwrite existing keys through the
            // indexer. Notification names not matched below are ignored, and the handler assumes
            // sender is the ITrackingData that raised the change.
            data.PropertyChanged += this.HandlePropertyChanged;
        }

        protected override void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var data = sender as ITrackingData;
            switch (e.PropertyName)
            {
                case "app_release":
                    this.dict["app_release"] = data.AppRelease;
                    break;
                case "app_device":
                    this.dict["app_device"] = data.AppDevice;
                    break;
                case "app_last_successful_update":
                    this.dict["app_last_successful_update"] = data.AppLastSuccessfulUpdate;
                    break;
                case "app_version":
                    this.dict["app_version"] = data.AppVersion;
                    break;
            }
        }
    }
}
