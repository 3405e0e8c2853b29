/*
 * String constants for the event parameter keys, which match the notification names the event data
 * classes switch on, plus the two user mode values.
 */
namespace NordaVan.Albevex.Tracking
{
    public class TrackingParameters
    {
        public const string Category = "category";
        public const string Action = "action";
        public const string Label = "label";
        public const string Value = "value";
        public const string Title = "title";
        public const string Location = "location";
        public const string Page = "page";
        public const string AppRelease = "app_release";
        public const string AppDevice = "app_device";
        public const string AppLastSuccessfulUpdate = "app_last_successful_update";
        public const string AppVersion = "app_version";
        public const string ContentVersion = "content_version";
        public const string UserBranding = "user_branding";
        public const string UserLanguage = "user_language";
        public const string UserMode = "user_mode";

        public const string UserMode_Normal = "Normal";
        /// <summary>
        /// FairModeChangeEventSender compares UserMode against this value to decide when to send
        /// fair_mode_activated.
        /// </summary>
        public const string UserMode_Fair = "Fair";
    }
}
