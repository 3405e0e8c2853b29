/*
 * Lets the preference system reset Unity's own saved graphics settings. ClearPreferences deletes
 * the PlayerPrefs keys Unity uses for quality level, screen resolution and fullscreen mode, then
 * calls the base class, when CanClear allows it. Loading and storing are left empty.
 */
using UnityEngine;

namespace NordaVan.TCoreContent.TPreferences
{
  public class PreferenceModuleGraphics : PreferenceModule
  {
    private const string _sPlayerPrefsUnityQualityLevel = @"UnityGraphicsQuality";
    private const string _sPlayerPrefsUnityResolutionWidth = "Screenmanager Resolution Width";
    private const string _sPlayerPrefsUnityResolutionHeight = "Screenmanager Resolution Height";
    private const string _sPlayerPrefsUnityResolutionFullscreen = "Screenmanager Is Fullscreen mode";

    public override void ClearPreferences()
    {
      if( !CanClear )
      {
        return;
      }
      PlayerPrefs.DeleteKey( _sPlayerPrefsUnityQualityLevel );
      PlayerPrefs.DeleteKey( _sPlayerPrefsUnityResolutionWidth );
      PlayerPrefs.DeleteKey( _sPlayerPrefsUnityResolutionHeight );
      PlayerPrefs.DeleteKey( _sPlayerPrefsUnityResolutionFullscreen );
      base.ClearPreferences();
    }

    public override void LoadPreferences()
    {
      // NOT handled by game but unity
    }

    public override void StorePreferences()
    {
      // NOT handled by game but unity
    }
  }
}
