/*
 * A MonoBehaviour holding the app and user values that tracking events report. Each setter calls
 * SetProperty with the parameter key as the notification name, not the C# property name.
 * AppEventData, UserEventData and FairModeChangeEventSender switch on those keys, so a key here
 * and the matching case there must change together.
 */
namespace NordaVan.Albevex.Tracking
{
    using NordaVan.TCore.TUtilities;
    using UnityEngine;

    public class TrackingData : BindableBaseBehaviour, ITrackingData
    {
        /// <summary>
        /// The page name has no default and starts null.
        /// </summary>
        [SerializeField]
        private string pageName;

        /// <summary>
        /// The serialized defaults equal the key strings, so an event built before any assignment
        /// reports, for example, app_release=app_release.
        /// </summary>
        [SerializeField]
        private string appRelease = "app_release";

        [SerializeField]
        private string appDevice = "app_device";

        [SerializeField]
        private string appLastUpdate = "app_last_successful_update";

        [SerializeField]
        private string appVersion = "app_version";

        [SerializeField]
        private string contentVersion = "content_version";

        [SerializeField]
        private string userBranding = "user_branding";

        [SerializeField]
        private string userLanguage = "user_language";

        [SerializeField]
        private string userMode = "user_mode";

        public string AppRelease
        {
            get
            {
                return this.appRelease;
            }

            set
            {
                // The third argument is the notification name that handlers receive; keep it equal
                // to the TrackingParameters key.
                this.SetProperty(ref this.appRelease, value, "app_release");
            }
        }

        public string AppDevice
        {
            get
            {
                return this.appDevice;
            }

            set
            {
                this.SetProperty(ref this.appDevice, value, "app_device");
            }
        }

        public string AppLastSuccessfulUpdate
        {
            get
            {
                return this.appLastUpdate;
            }

            set
            {
                this.SetProperty(ref this.appLastUpdate, value, "app_last_successful_update");
            }
        }

        public string AppVersion
        {
            get
            {
                return this.appVersion;
            }

            set
            {
                this.SetProperty(ref this.appVersion, value, "app_version");
            }
        }

        public string ContentVersion
        {
            get
            {
                return this.contentVersion;
            }

            set
            {
                // A null content version is stored as "0".
                this.SetProperty(ref this.contentVersion, value ?? "0", "content_version");
            }
        }

        public string UserBranding
        {
            get
            {
                return this.userBranding;
            }

            set
            {
                this.SetProperty(ref this.userBranding, value, "user_branding");
            }
        }

        public string UserLanguage
        {
            get
            {
                return this.userLanguage;
            }

            set
            {
                this.SetProperty(ref this.userLanguage, value, "user_language");
            }
        }

        public string UserMode
        {
            get
            {
                return this.userMode;
            }

            set
            {
                // FairModeChangeEventSender reacts to this name and sends when the new value is
                // Fair.
                this.SetProperty(ref this.userMode, value, "user_mode");
            }
        }

        public string PageName
        {
            get
            {
                return this.pageName;
            }

            set
            {
                // Notifies under the page_changed name rather than a parameter key.
                this.SetProperty(ref this.pageName, value, CustomEventNames.PageChanged);
            }
        }
    }
}
