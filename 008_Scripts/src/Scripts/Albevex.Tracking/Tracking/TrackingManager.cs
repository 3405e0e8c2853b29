/*
 * Sets up tracking once per run and sends analytics events. Initialize moves its GameObject to the
 * root, keeps it across scene loads and adds a TrackingData component. It then wires the page-view
 * and fair-mode listeners and senders to shared models, fills in device, version and language
 * values, and sends app_start. The static SendEvent is the common exit for events: it drops
 * unnamed events, returns unless EULAAcceptance reports acceptance, optionally tags values for
 * debugging, logs the payload and hands it to Unity Analytics.
 */
namespace NordaVan.Albevex.Tracking
{
    using System.Collections.Generic;
    using System.Text;
    using NordaVan.Albevex.Tracking.Eula;
    using NordaVan.TCore.TInput;
    using NordaVan.TCore.TUI;
    using NordaVan.TCore.TUtilities;
    using NordaVan.TCore.TUtilities.TStatic;
    using NordaVan.TCoreContent.TUtilities.TLocalisation;
    using UnityEngine;
    using UnityEngine.Analytics;

    public class TrackingManager : MonoBehaviour
    {
        private bool _initialised;
        private bool _debug;

        private void Start()
        {
            this.Initialize();
        }

        public void Initialize()
        {
            // Start calls this too, so the flag keeps a second call from adding duplicate
            // components and subscriptions.
            if (this._initialised)
            {
                return;
            }

            this.SetDontDestroyOnLoad();

            var inputProcessor = InputProcessor.Instance;
            var uiRaycaster = UIRaycaster.Instance;
            var localisationManager = LocalisationManager.Instance;

            var data = this.gameObject.AddComponent<TrackingData>();

            var pageViewModel = new PageViewModel();
            var pageViewListener = this.gameObject.AddComponent<PageViewListener>();
            pageViewListener.Initialize(pageViewModel, inputProcessor, uiRaycaster);

            // This component is fetched, not added, so FairModeChangeListener must already be on
            // this GameObject or the next line throws.
            var fairModeChangeListener = this.GetComponent<FairModeChangeListener>();
            fairModeChangeListener.Initialize(data);

            var pageViewEventSender = this.gameObject.AddComponent<PageViewEventSender>();
            pageViewEventSender.Initialize(pageViewModel);

            var fairModeChangeEventSender = this.gameObject.AddComponent<FairModeChangeEventSender>();
            fairModeChangeEventSender.Initialize(data);

            // -analyticsdebug only affects the app_start send made below; the other senders call
            // SendEvent without the flag.
            if (CmdLineHelper.HasArgument("-analyticsdebug"))
            {
                this._debug = true;
            }

            // The language is set before the app start event so that its user_language value is
            // included.
            this.TryToSetUserLanguage(data, localisationManager);

            // App Start Event
            this.SendAppStartEvent(data);

            this._initialised = true;
        }

        private void SetDontDestroyOnLoad()
        {
            // Unity keeps only root objects across scene loads, so the parent is cleared first.
            this.transform.parent = null;
            GameObject.DontDestroyOnLoad(this.gameObject);
        }

        private void SendAppStartEvent(TrackingData model)
        {
            model.AppDevice = SystemInfo.deviceModel;
            model.AppVersion = UpdateHelper.AppVersion;
            model.ContentVersion = UpdateHelper.ContentVersion;

            // Built after the assignments above, so the dictionary starts with the new device and
            // version values.
            var data = new UserEventData(model);
            SendEvent("app_start", data.GetEventData(), this._debug);
        }

        private void TryToSetUserLanguage(TrackingData model, LocalisationManager localisationManager)
        {
            LocalisationLanguage language = localisationManager.Language;
            if (null == language)
            {
                // Fallback text used when no language is set.
                model.UserLanguage = "Unknown ISO";
            }
            else
            {
                model.UserLanguage = language.Name;
            }
        }

        public static void SendEvent(string eventName, Dictionary<string, object> data, bool debug = false)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }

            var eulaAcceptance = EULAAcceptance.Instance;

            // Events are dropped, with a warning, until the agreement is accepted.
            if (null == eulaAcceptance || !eulaAcceptance.IsAccepted)
            {
                Debug.LogWarning("[TrackingManager.SendEvent] Tracking is disabled");
                return;
            }

            // In debug mode, string app_device and location values get a _DEBUG suffix, so Tablet
            // becomes Tablet_DEBUG. The dictionary is changed in place.
            if (debug && !DotNetHelper.NullOrEmptyGeneric(data))
            {
                object value;

                if (data.TryGetValue("app_device", out value) && value is string)
                {
                    data["app_device"] = (string)value + "_DEBUG";
                }

                if (data.TryGetValue("location", out value) && value is string)
                {
                    data["location"] = (string)value + "_DEBUG";
                }
            }

            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("[TrackingManager.SendEvent] " + eventName);
            if (!DotNetHelper.NullOrEmptyGeneric(data))
            {
                foreach (KeyValuePair<string, object> item in data)
                {
                    stringBuilder.AppendLine("\t" + item.Key + ": " + item.Value);
                }
            }

            stringBuilder.Append("\n\n" + UnityAnalyticsManager.PrintDebug());

            Debug.Log(stringBuilder.ToString());

            // The returned AnalyticsResult is only logged.
            var result = Analytics.CustomEvent(eventName, data);
            Debug.Log("[TrackingManager.SendEvent] Result is " + result);
        }
    }
}
