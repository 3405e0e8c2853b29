// Stand-in for UnityEngine.Analytics (Unity Analytics package): nothing is sent; each event is recorded to the log as
// "[Analytics] <name> <key>=<value>, ..." while analytics is enabled (disabled analytics records nothing, as Unity sends nothing).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok = 0,
        NotInitialized = 1,
        AnalyticsDisabled = 2,
        TooManyItems = 3,
        SizeLimitReached = 4,
        TooManyRequests = 5,
        InvalidData = 6,
        UnsupportedPlatform = 7
    }

    public static partial class Analytics
    {
        static int s_Generation;
        static bool s_Enabled;
        static bool s_InitializeOnStartup;
        static bool s_DeviceStatsEnabled;
        static bool s_LimitUserTracking;

        // Unity's defaults, again after each EngineHost.Reset.
        static void Fresh()
        {
            if (s_Generation == Object.s_Generation)
            {
                return;
            }
            s_Generation = Object.s_Generation;
            s_Enabled = true;
            s_InitializeOnStartup = true;
            s_DeviceStatsEnabled = true;
            s_LimitUserTracking = false;
            PerformanceReporting.s_Enabled = true;
        }

        public static bool enabled
        {
            get { Fresh(); return s_Enabled; }
            set { Fresh(); s_Enabled = value; }
        }

        public static bool initializeOnStartup
        {
            get { Fresh(); return s_InitializeOnStartup; }
            set { Fresh(); s_InitializeOnStartup = value; }
        }

        public static bool deviceStatsEnabled
        {
            get { Fresh(); return s_DeviceStatsEnabled; }
            set { Fresh(); s_DeviceStatsEnabled = value; }
        }

        public static bool limitUserTracking
        {
            get { Fresh(); return s_LimitUserTracking; }
            set { Fresh(); s_LimitUserTracking = value; }
        }

        /// <summary>
        /// Only restores the defaults after a reset; Unity's call starts the initialization that a
        /// false initializeOnStartup held back.
        /// </summary>
        public static void ResumeInitialization()
        {
            Fresh();
        }

        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, null);
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            // An empty or null name returns InvalidData here, whereas Unity's CustomEvent throws
            // an ArgumentException for it.
            if (string.IsNullOrEmpty(customEventName))
            {
                return AnalyticsResult.InvalidData;
            }
            if (!enabled)
            {
                return AnalyticsResult.AnalyticsDisabled;
            }
            string parameters = eventData == null ? "" : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Debug.Log("[Analytics] " + customEventName + " " + parameters);
            return AnalyticsResult.Ok;
        }

        internal static void FreshPerformanceReporting()
        {
            Fresh();
        }
    }

    public static partial class AnalyticsEvent
    {
        public static AnalyticsResult Custom(string eventName, IDictionary<string, object> eventData = null)
        {
            return Analytics.CustomEvent(eventName, eventData);
        }
    }

    public static partial class PerformanceReporting
    {
        internal static bool s_Enabled = true;

        public static bool enabled
        {
            get { Analytics.FreshPerformanceReporting(); return s_Enabled; }
            set { Analytics.FreshPerformanceReporting(); s_Enabled = value; }
        }
    }
}
