/*
 * Keeps a selected region ID in memory and in PlayerPrefs. While subscribed to
 * RegionManager.RegionChanged, each non-null region reported is copied into RegionID and stored at
 * once. A list of MonoBehaviour listeners records who uses the module. By default, removing the
 * last listener also drops the region subscription. LoadPreferences reads the stored ID and calls
 * OnValuesChanged when one is found. StorePreferences writes the ID only when it is non-empty.
 */
using System.Collections.Generic;
using NordaVan.TCoreContent.TPreferences;
using NordaVan.TCore.TUtilities;
using UnityEngine;

public class PreferenceModuleRegion : PreferenceModule
{
    private const string PlayerPrefsLocalisationRegionSet = "dorroZoRegionSet";

    public string RegionID { get; private set; }

    public void RegisterRegionChanged()
    {
        // Removes the handler before adding it, because C# events accept duplicate handlers.
        // Calling this twice therefore still leaves a single subscription.
        UnregisterRegionChanged();
        if (RegionManager.Instance != null)
        {
            RegionManager.Instance.RegionChanged += HandleRegionChanged;
        }
    }

    public void UnregisterRegionChanged()
    {
        if (RegionManager.Instance != null)
        {
            RegionManager.Instance.RegionChanged -= HandleRegionChanged;
        }
    }

    /// <summary>
    /// Each listener appears at most once, because RegisterListener removes an entry before adding
    /// it.
    /// </summary>
    private List<MonoBehaviour> _listener = new List<MonoBehaviour>();
    public void RegisterListener(MonoBehaviour listener)
    {
        if(listener == null)
        {
            return;
        }
        // False keeps the region subscription even if the list is briefly empty. Example:
        // re-registering the only listener drops Count to 0 without unsubscribing.
        UnregisterListener(listener, false);
        _listener.Add(listener);
    }

    public void UnregisterListener(MonoBehaviour listener, bool unregisterRegionChange = true)
    {
        if (listener == null)
        {
            return;
        }
        _listener.Remove(listener);
        // Only the removal that empties the list unsubscribes. With two listeners, the first
        // removal leaves Count at 1 and the subscription stays.
        if(unregisterRegionChange && _listener.Count == 0)
        {
            UnregisterRegionChanged();
        }
    }

    private void HandleRegionChanged(Region region)
    {
        if(region == null)
        {
            return;
        }
        RegionID = region.ID;
        // Each region change is written immediately, provided CanStore allows it.
        StorePreferences();
    }

    public override void ClearPreferences()
    {
        if (CanClear == false)
        {
            return;
        }
        PlayerPrefs.DeleteKey(PlayerPrefsLocalisationRegionSet);
        base.ClearPreferences();
    }

    public override void LoadPreferences()
    {
        if (CanLoad == false)
        {
            return;
        }

        string stringValue = "";
        if (PreferenceHelper.FetchString(PlayerPrefsLocalisationRegionSet, out stringValue))
        {
            RegionID = stringValue;
            OnValuesChanged();
        }
    }

    public override void StorePreferences()
    {
        if (CanStore == false)
        {
            return;
        }

        // A null or empty ID writes nothing, so a previously stored region stays in PlayerPrefs.
        if (string.IsNullOrEmpty(RegionID) == false)
        {
            PreferenceHelper.PutString(PlayerPrefsLocalisationRegionSet, RegionID);
        }
    }
}
