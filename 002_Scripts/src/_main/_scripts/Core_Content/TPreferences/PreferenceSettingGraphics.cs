/*
 * Ensures one shared PreferenceModuleGraphics exists. Initialize does nothing once a module is
 * held; without a PreferenceManager, this component hands itself to ComponentHelper for removal.
 */
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using UnityEngine;

namespace NordaVan.TCoreContent.TPreferences
{
  public class PreferenceSettingGraphics : PreferenceSetting
  {
    private PreferenceModuleGraphics _module;

    public override void Initialize()
    {
      if( _module != null )
      {
        return;
      }

      _module = AddModuleSingle<PreferenceModuleGraphics>();
      if( _module == null )
      {
        ComponentHelper.ComponentDestroyDeleteEmptyGameObject( this );
        return;
      }
    }
  }
}
