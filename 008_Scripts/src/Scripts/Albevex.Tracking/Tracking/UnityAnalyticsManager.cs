/*
 * Keeps Unity Analytics and performance reporting switched off until the agreement is accepted.
 * Before the first scene loads, it turns off automatic initialization, disables everything and
 * subscribes SetEnabled to EULAAcceptance.IsAcceptedChanged. The first store load and every later
 * acceptance change then toggle the services.
 */
namespace NordaVan.Albevex.Tracking
{
    using NordaVan.Albevex.Tracking.Eula;
    using NordaVan.TCore.TUtilities;
    using NordaVan.TCore.TUtilities.TStatic;
    using UnityEngine;
    using UnityEngine.Analytics;

    public class UnityAnalyticsManager
    {
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize()
        {
            Analytics.initializeOnStartup = false;
            SetEnabled(false);

            if (EULAAcceptance.Instance != null)
            {
                EULAAcceptance.Instance.IsAcceptedChanged += SetEnabled;
            }
        }

        public static void SetEnabled(bool value)
        {
            // -trackalways makes every call do nothing, including the initial disable, so Unity's
            // own settings stay in place.
            if (CmdLineHelper.HasArgument("-trackalways"))
            {
                Debug.LogWarning("[UnityAnalyticsManager.SetEnabled] -trackalways set. Ignoring request.\n" + PrintDebug());
                return;
            }

            Debug.LogWarning("[UnityAnalyticsManager.SetEnabled] value: " + value + "\n" + PrintDebug());

            // When no change is requested, the dependent flags are left as they are.
            if (value == Analytics.enabled)
            {
                return;
            }

            Analytics.enabled = value;
            Analytics.deviceStatsEnabled = value;
            Analytics.limitUserTracking = !value;

            PerformanceReporting.enabled = value;

            // Because startup initialization was turned off, enabling has to resume it explicitly.
            if (value)
            {
                Analytics.ResumeInitialization();
                Debug.LogWarning("[UnityAnalyticsManager.SetEnabled] Initialization resumed");
            }
        }

        public static string PrintDebug()
        {
            return "enabled: " + Analytics.enabled +
                " initializeOnStartup: " + Analytics.initializeOnStartup +
                " deviceStatsEnabled: " + Analytics.deviceStatsEnabled +
                " limitUserTracking: " + Analytics.limitUserTracking +
                " PerformanceReporting.enabled: " + PerformanceReporting.enabled;
        }
    }
}
