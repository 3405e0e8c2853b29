/*
 * Extends the app event data with user_branding, user_language and user_mode, so one dictionary
 * carries all seven keys.
 */
namespace NordaVan.Albevex.Tracking
{
    using System.ComponentModel;

    public class UserEventData : AppEventData
    {
        public UserEventData(ITrackingData data)
            : base(data)
        {
            // By now the base constructor has added the app keys and subscribed
            // HandlePropertyChanged. Since that method is virtual, the one subscription reaches
            // this override.
            this.dict.Add("user_branding", data.UserBranding);
            this.dict.Add("user_language", data.UserLanguage);
            this.dict.Add("user_mode", data.UserMode);
        }

        protected override void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler runs first for the app_* names; the two switches never match the
            // same name.
            base.HandlePropertyChanged(sender, e);

            var data = sender as ITrackingData;
            switch (e.PropertyName)
            {
                case "user_branding":
                    this.dict["user_branding"] = data.UserBranding;
                    break;
                case "user_language":
                    this.dict["user_language"] = data.UserLanguage;
                    break;
                case "user_mode":
                    this.dict["user_mode"] = data.UserMode;
                    break;
            }
        }
    }
}
