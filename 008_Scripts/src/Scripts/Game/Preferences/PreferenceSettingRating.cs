/*
 * Connects MainResources' in-memory rating state with a PreferenceModuleRating. Initialize creates
 * the module and subscribes to MainResources' change events so the module's properties follow
 * them. It then registers the module with PreferenceManager and loads the stored values.
 * ValuesChanged from that load pushes the stored values into MainResources through SetRatingActive
 * and SetTime. Those two methods set fields directly without raising events, so restoring does not
 * echo back into the module. OnDestroy undoes the subscriptions and removes the module.
 */
using System;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCoreContent.TPreferences;
using UnityEngine;

public class PreferenceSettingRating : PreferenceSetting
{
    [SerializeField]
    private MainResources _ratingsManager;

    PreferenceModuleRating _module;

    private void OnDestroy()
    {
        if (_ratingsManager != null)
        {
            _ratingsManager.RatingActiveStateChanged -= HandleRatingActiveStateChanged;
            _ratingsManager.RatingTimeValueChanged -= HandleRatingTimeValueChanged;
        }
        if (PreferenceManager.Instance != null)
        {
            PreferenceManager.Instance.RemoveModule(_module);
        }
    }

    public override void Initialize()
    {
        _module = AddModuleSingle<PreferenceModuleRating>();
        // Without a manager or a module there is nothing to connect. The component is passed to
        // ComponentDestroyDeleteEmptyGameObject and no subscriptions are made.
        if (_ratingsManager == null || _module == null)
        {
            ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this);
            return;
        }
        _ratingsManager.RatingActiveStateChanged += HandleRatingActiveStateChanged;
        _ratingsManager.RatingTimeValueChanged += HandleRatingTimeValueChanged;
        PreferenceManager.Instance.AddModule(_module);
        // Removing before adding leaves one handler even if Initialize runs more than once.
        _module.ValuesChanged -= HandleModuleValuesChanged;
        _module.ValuesChanged += HandleModuleValuesChanged;
        // Must come after the ValuesChanged subscription, otherwise the values loaded here would
        // not reach MainResources.
        _module.LoadPreferences();
    }

    private void HandleModuleValuesChanged(PreferenceModule module)
    {
        PreferenceModuleRating moduleRating = module as PreferenceModuleRating;
        if(moduleRating == null || _ratingsManager == null)
        {
            return;
        }
        if(moduleRating.RatingActive != null)
        {
            _ratingsManager.SetRatingActive(moduleRating.RatingActive.Value);
        }
        if (moduleRating.RatingTime != null)
        {
            _ratingsManager.SetTime(moduleRating.RatingTime.Value);
        }
    }

    public void HandleRatingActiveStateChanged(bool value)
    {
        // Comparing bool to bool? never matches while the module holds null, so the first event
        // always assigns. These handlers change only the module's properties; writing them to
        // PlayerPrefs happens wherever StorePreferences is called.
        if(value == _module.RatingActive)
        {
            return;
        }
        _module.RatingActive = value;
    }

    public void HandleRatingTimeValueChanged(DateTime value)
    {
        if (value == _module.RatingTime)
        {
            return;
        }
        _module.RatingTime = value;
    }
}
