/*
 * Persists a nullable rating-enabled flag and a nullable rating timestamp in PlayerPrefs, together
 * with a hash of the running application. StorePreferences always writes the current hash, but
 * writes each rating value only when it is set. LoadPreferences reads the values back only when no
 * hash is stored or the stored hash matches the current one, so values saved under a different
 * hash are ignored. If at least one value was read, it calls OnValuesChanged. Clear, load and
 * store each do nothing while the base class's CanClear, CanLoad or CanStore is false.
 */
using System;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCoreContent.TPreferences;
using UnityEngine;

public class PreferenceModuleRating : PreferenceModule
{
    private const string PlayerPrefsRatingAppInfo = "dorroZoRatingAppInfo";
    private const string PlayerPrefsRatingState = "dorroZoRatingActive";
    private const string PlayerPrefsRatingTime = "dorroZoRatingTime";

    /// <summary>
    /// Minute precision: seconds are dropped on store, so a time read back can be up to a minute
    /// earlier than the one written. Store and load must use the same pattern.
    /// </summary>
    private const string TimeFormat = "yyyy-MM-dd HH:mm";

    /// <summary>
    /// Null means nothing was loaded or set. StorePreferences then skips this key and leaves any
    /// earlier stored value in place.
    /// </summary>
    public bool? RatingActive { get; set; }

    public DateTime? RatingTime { get; set; }

    public override void ClearPreferences()
    {
        if (CanClear == false)
        {
            return;
        }
        PlayerPrefs.DeleteKey(PlayerPrefsRatingAppInfo);
        PlayerPrefs.DeleteKey(PlayerPrefsRatingState);
        PlayerPrefs.DeleteKey(PlayerPrefsRatingTime);
        base.ClearPreferences();
    }

    public override void LoadPreferences()
    {
        if (CanLoad == false)
        {
            return;
        }

        bool anyChanged = false;
        string appInfo;
        if (PreferenceHelper.FetchString(PlayerPrefsRatingAppInfo, out appInfo))
        {
            // On a hash mismatch it returns before reading either value, so the properties keep
            // their current contents and OnValuesChanged is not called.
            if(ApplicationHelper.GetApplicationHash() != appInfo)
            {
                return;
            }
		}

        bool boolValue;
        if (PreferenceHelper.FetchBool(PlayerPrefsRatingState, out boolValue))
        {
            RatingActive = boolValue;
            anyChanged = true;
        }

        string timeValue;
        if (PreferenceHelper.FetchString(PlayerPrefsRatingTime, out timeValue))
        {
            // A null provider means the current culture is used. A stored string that does not
            // match TimeFormat makes ParseExact throw a FormatException.
            DateTime dateTime = DateTime.ParseExact(timeValue, TimeFormat, null);
            RatingTime = dateTime;
            anyChanged = true;
        }
        if(anyChanged)
        {
            OnValuesChanged();
        }
    }

    public override void StorePreferences()
    {
        if (CanStore == false)
        {
            return;
        }


        // The hash is written on every store so that the next LoadPreferences accepts the values
        // written here.
        PreferenceHelper.PutString(PlayerPrefsRatingAppInfo, ApplicationHelper.GetApplicationHash());

        if (RatingActive != null)
        {
            PreferenceHelper.PutBool(PlayerPrefsRatingState, RatingActive.Value);
        }

        if (RatingTime != null)
        {
            string timeValueString = RatingTime.Value.ToString(TimeFormat);
            PreferenceHelper.PutString(PlayerPrefsRatingTime, timeValueString);
        }
    }
}
