/*
 * Base for scene components that create or find their preference modules in PreferenceManager when
 * Initialize is called.
 */
using System;
using System.Collections.Generic;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCoreContent.TPreferences
{
  [Serializable]
  public abstract class PreferenceSetting : MonoBehaviour
  {
    public abstract void Initialize();

    protected T AddModuleSingle<T>() where T : PreferenceModule, new()
    {
      bool isNew = false;
      return AddModuleSingle<T>(out isNew);
    }

    /// <summary>
    /// Returns null when no PreferenceManager exists. Otherwise it creates and adds a new T (isNew
    /// true) if none is registered, or reuses the first registered T and logs a warning when there
    /// are several. Settings of the same kind therefore share one module.
    /// </summary>
    protected T AddModuleSingle<T>( out bool isNew ) where T : PreferenceModule, new()
    {
      isNew = false;

      if( PreferenceManager.Instance == null )
      {
        return default(T);
      }

      T result = default(T);
      List<T> modules = PreferenceManager.Instance.GetModules<T>();
      if( DotNetHelper.NullOrEmptyGeneric( modules ) )
      {
        result = new T();
        PreferenceManager.Instance.AddModule( result );
        isNew = true;
      }
      else
      {
        if( modules.Count > 1 )
        {
          Debug.LogWarning( $"[PreferenceSettingLocalisation.Initialize] More than 1 module of type {typeof(T)}" );
        }
        result = modules[0];
      }
      return result;
    }
  }
}
