/*
 * Sets up the shared localisation module and applies its stored language ID to a language set.
 */
using UnityEngine;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using NordaVan.TCore.TEditor.TUtility;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.TCoreContent.TPreferences
{
  public class PreferenceSettingLocalisation : PreferenceSetting
  {
    [Header( "Language set" )]
    [SerializeField]
    private LocalisationLanguageSet _localisationLanguageSet;

    [Header( "Listener registration" )]
    [SerializeField]
    private BoolEnum _alwaysListen = BoolEnum.True;

    private PreferenceModuleLocalisation _module;

    private void OnDestroy()
    {
      if( _module != null )
      {
        _module.UnregisterListener( this );
      }
    }

    public override void Initialize()
    {
      if( _module != null )
      {
        return;
      }

      _module = AddModuleSingle<PreferenceModuleLocalisation>();
      if( _module == null )
      {
        ComponentHelper.ComponentDestroyDeleteEmptyGameObject( this );
        return;
      }

      // With Unset, the shared module keeps whatever AlwaysListen another setting already gave it.
      if( _alwaysListen != BoolEnum.Unset )
      {
        _module.AlwaysListen = _alwaysListen;
      }
      // Registering as a listener keeps the module subscribed even when AlwaysListen is not True.
      // OnDestroy undoes the registration, so the last listener to leave unsubscribes.
      _module.RegisterListener( this );
      _module.LoadPreferences();
      if( _localisationLanguageSet != null )
      {
        // LanguageID is passed as it stands. If nothing was stored, it is whatever the module held
        // before, which is null on a new module.
        _localisationLanguageSet.SetPreferredLanguageID( _module.LanguageID, true );
        _localisationLanguageSet.SetPreferredLanguage( false );
      }
    }
  }
}
