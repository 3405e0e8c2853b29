/*
 * Persists the chosen localisation language ID in PlayerPrefs and keeps it current by handling
 * LocalisationManager.LanguageChanged. The handler is attached permanently when AlwaysListen is
 * True; otherwise it stays attached only while at least one MonoBehaviour listener is registered.
 * Each language change stores the new ID immediately.
 */
using UnityEngine;
using System.Collections.Generic;
using NordaVan.TCoreContent.TUtilities.TLocalisation;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;

namespace NordaVan.TCoreContent.TPreferences
{
  public class PreferenceModuleLocalisation : PreferenceModule
  {
    private const string PlayerPrefsLocalisationLanguageSet = "dorroZoLocalisationLanguageSet";

    public string LanguageID { get; private set; }

    private List<MonoBehaviour> _listener = new List<MonoBehaviour>();
    private BoolEnum _alwaysListen = BoolEnum.Unset;

    public BoolEnum AlwaysListen
    {
      set
      {
        // Any change first unsubscribes, and only True subscribes again. Switching to False or
        // Unset therefore drops the subscription even while listeners remain.
        if( value == _alwaysListen )
        {
          return;
        }

        _alwaysListen = value;
        UnregisterLanguageChanged();
        if( _alwaysListen == BoolEnum.True )
        {
          RegisterLanguageChanged();
        }
      }
    }

    public void RegisterLanguageChanged()
    {
      // Removing the handler first keeps it from being attached twice when this runs repeatedly.
      UnregisterLanguageChanged();
      if( LocalisationManager.Instance != null )
      {
        LocalisationManager.Instance.LanguageChanged += HandleLanguageChanged;
      }
    }

    public void UnregisterLanguageChanged()
    {
      if( LocalisationManager.Instance != null )
      {
        LocalisationManager.Instance.LanguageChanged -= HandleLanguageChanged;
      }
    }

    public void RegisterListener( MonoBehaviour listener )
    {
      if( listener == null )
      {
        return;
      }

      UnregisterListener( listener );
      _listener.Add( listener );
      // Unity's overloaded equality treats destroyed listeners as null, so they are pruned here.
      // Example: registering A subscribes (count 1), registering B changes nothing (count 2), and
      // unregistering both unsubscribes at count 0.
      _listener.RemoveAll( x => x == null );

      if ( _alwaysListen != BoolEnum.True && _listener.Count == 1 )
      {
        RegisterLanguageChanged();
      }
    }

    public void UnregisterListener( MonoBehaviour listener )
    {
      if( listener == null )
      {
        return;
      }

      _listener.Remove( listener );
      _listener.RemoveAll( x => x == null );

      if ( _alwaysListen != BoolEnum.True && _listener.Count == 0 )
      {
        UnregisterLanguageChanged();
      }
    }

    private void HandleLanguageChanged( LocalisationLanguage language )
    {
      if( language == null )
      {
        return;
      }

      LanguageID = language.ID;

      StorePreferences();
    }

    public override void ClearPreferences()
    {
      if( !CanClear )
      {
        return;
      }
      PlayerPrefs.DeleteKey( PlayerPrefsLocalisationLanguageSet );
      base.ClearPreferences();
    }

    public override void LoadPreferences()
    {
      if( !CanLoad )
      {
        return;
      }

      // Only a stored key changes LanguageID and raises OnValuesChanged. Without one, the previous
      // ID stays, which is null on a new module.
      var languageID = "";
      if( PreferenceHelper.FetchString( PlayerPrefsLocalisationLanguageSet, out languageID ) )
      {
        LanguageID = languageID;
        OnValuesChanged();
      }
    }

    public override void StorePreferences()
    {
      if( !CanStore )
      {
        return;
      }

      if( !string.IsNullOrEmpty( LanguageID ) )
      {
        PreferenceHelper.PutString( PlayerPrefsLocalisationLanguageSet, LanguageID );
      }
    }
  }
}
