/*
 * Keeps the time of the last update as a string preference and reads it back. Each save raises
 * LastUpdateTimeSaved afterwards, so listeners can react once the value is stored.
 */
namespace NordaVan.Albevex
{
    using System;
    using TCore.TUtilities;
    using TCoreContent.TPreferences;
    using UnityEngine;
    using UnityEngine.Events;

    public class LastUpdateInfo : MonoBehaviour
    {
        static string sLastUpdatePreferenceString = "LastUpdate";

        public UnityEvent LastUpdateTimeSaved;

        public static DateTime GetLastUpdateTime()
        {
            PreferenceHelper.FetchString(sLastUpdatePreferenceString, out string lastTimeChecked);

            // A missing or unparsable stored string yields DateTime.MinValue, so callers can treat
            // that as "never updated".
            return DateTime.TryParse(lastTimeChecked, out DateTime lastupdate) ? lastupdate : DateTime.MinValue;
        }

        public void SaveLastUpdateTime()
        {
            // The default ToString format depends on the current culture, and TryParse in
            // GetLastUpdateTime reads with the current culture as well.
            string curTimeChecked = DateTime.Now.ToString();
            PreferenceHelper.PutString(sLastUpdatePreferenceString, curTimeChecked);
            PlayerPrefs.Save();

            LastUpdateTimeSaved?.Invoke();
        }
    }
}
