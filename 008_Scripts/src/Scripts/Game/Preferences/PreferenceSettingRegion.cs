/*
 * Creates the region preference module once and subscribes it to region changes, with this
 * component as a listener. It then loads the stored region ID and hands it to the RegionSet as the
 * preferred region. OnDestroy removes this listener, which ends the region subscription if no
 * other listener remains.
 */
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCoreContent.TPreferences;
using UnityEngine;

public class PreferenceSettingRegion : PreferenceSetting
{
    [SerializeField]
    private RegionSet _regionSet;

    private PreferenceModuleRegion _module;

    private void OnDestroy()
    {
        if(_module != null)
        {
            _module.UnregisterListener(this);
        }
    }

    public override void Initialize()
    {
        // Guards against a second Initialize creating another module or duplicate registrations.
        if(_module != null)
        {
            return;
        }
        _module = AddModuleSingle<PreferenceModuleRegion>();
        if (_module == null)
        {
            ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this);
            return;
        }
        _module.RegisterRegionChanged();
        _module.RegisterListener(this);
        _module.LoadPreferences();
        if(_regionSet != null)
        {
            // RegionID is still null here when nothing was stored, and it is passed on unchanged.
            _regionSet.SetPreferredRegionID(_module.RegionID);
            _regionSet.SetPreferredRegion(false);
        }
    }
}
