/*
 * Persists per-controller camera input sensitivities in PlayerPrefs: pan, rotate and zoom, each
 * for mouse and for touch. PreferenceModuleCameraData holds the six values for one controller.
 * Register builds one entry per controller for a single owning source. LoadPreferences fills the
 * entries from stored keys and raises OnValuesChanged once if anything differed; StorePreferences
 * writes usable values back, and ClearPreferences deletes them. Until Register has run, Data is
 * null and load, store and clear do nothing.
 */
using System.Collections.Generic;
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCoreContent.TPreferences
{
  public class PreferenceModuleCameraData
  {
    /// <summary>
    /// Sentinel for "no value". A value equal to this or to 0 makes the matching Valid property
    /// false, so it is never stored or applied.
    /// </summary>
    public const float ValueInvalid = float.MaxValue;

    public CameraController Controller { get; set; }

    public string ControllerID { get; set; }

    public float PanMouse { get; set; }
    public float RotateMouse { get; set; }
    public float ZoomMouse { get; set; }
    public float PanTouch { get; set; }
    public float RotateTouch { get; set; }
    public float ZoomTouch { get; set; }

    public bool PanMouseValid { get { return PanMouse != 0f && PanMouse != ValueInvalid; } }
    public bool RotateMouseValid { get { return RotateMouse != 0f && RotateMouse != ValueInvalid; } }
    public bool ZoomMouseValid { get { return ZoomMouse != 0f && ZoomMouse != ValueInvalid; } }
    public bool PanTouchValid { get { return PanTouch != 0f && PanTouch != ValueInvalid; } }
    public bool RotateTouchValid { get { return RotateTouch != 0f && RotateTouch != ValueInvalid; } }
    public bool ZoomTouchValid { get { return ZoomTouch != 0f && ZoomTouch != ValueInvalid; } }

    public PreferenceModuleCameraData()
    {
      // Every value starts at the sentinel, so a value with no stored key stays invalid after
      // loading.
      PanMouse = RotateMouse = ZoomMouse = PanTouch = RotateTouch = ZoomTouch = ValueInvalid;
    }

    /// <summary>
    /// Returns null for a null collection and skips null controllers. The ID is the controller's
    /// GameObject name, so two controllers with the same name read and write the same keys.
    /// </summary>
    public static List<PreferenceModuleCameraData> ToData( ICollection<CameraController> ccs )
    {
      if( ccs == null )
      {
        return null;
      }
      var data = new List<PreferenceModuleCameraData>();
      foreach( var cc in ccs )
      {
        if( cc == null )
        {
          continue;
        }
        data.Add( new PreferenceModuleCameraData()
        {
          Controller = cc,
          ControllerID = cc.name
        } );
      }
      return data;
    }
  }

  public class PreferenceModuleCamera : PreferenceModule
  {
    private const string PanPlayerPrefsKey = "dorroZoCameraPan";
    private const string RotatePlayerPrefsKey = "dorroZoCameraRotate";
    private const string ZoomPlayerPrefsKey = "dorroZoCameraZoom";
    /// <summary>
    /// Keys are built as prefix + input marker + ControllerID. For example, mouse pan for a
    /// controller named Main is stored under dorroZoCameraPan_M_Main.
    /// </summary>
    private const string IDMouse = "_M_";
    private const string IDTouch = "_T_";
    public Behaviour Source { get; set; }
    public List<PreferenceModuleCameraData> Data { get; set; }

    public override void ClearPreferences()
    {
      if( !CanClear || Data == null )
      {
        return;
      }

      foreach( var d in Data )
      {
        if( d == null )
        {
          continue;
        }

        PlayerPrefs.DeleteKey( PanPlayerPrefsKey + IDMouse + d.ControllerID );
        PlayerPrefs.DeleteKey( RotatePlayerPrefsKey + IDMouse + d.ControllerID );
        PlayerPrefs.DeleteKey( ZoomPlayerPrefsKey + IDMouse + d.ControllerID );

        PlayerPrefs.DeleteKey( PanPlayerPrefsKey + IDTouch + d.ControllerID );
        PlayerPrefs.DeleteKey( RotatePlayerPrefsKey + IDTouch + d.ControllerID );
        PlayerPrefs.DeleteKey( ZoomPlayerPrefsKey + IDTouch + d.ControllerID );
      }

      base.ClearPreferences();
    }

    public override void LoadPreferences()
    {
      if( !CanLoad || Data == null )
      {
        return;
      }

      // Records whether any fetched value differs from what the entry held, so listeners are
      // notified once after the loop rather than once per value.
      var changed = false;
      foreach( var d in Data )
      {
        if( d == null )
        {
          continue;
        }

        var f = 0f;
        if( PreferenceHelper.FetchFloat( PanPlayerPrefsKey + IDMouse + d.ControllerID, out f ) )
        {
          changed |= f != d.PanMouse;
          d.PanMouse = f;
        }
        if( PreferenceHelper.FetchFloat( RotatePlayerPrefsKey + IDMouse + d.ControllerID, out f ) )
        {
          changed |= f != d.RotateMouse;
          d.RotateMouse = f;
        }
        if( PreferenceHelper.FetchFloat( ZoomPlayerPrefsKey + IDMouse + d.ControllerID, out f ) )
        {
          changed |= f != d.ZoomMouse;
          d.ZoomMouse = f;
        }

        if( PreferenceHelper.FetchFloat( PanPlayerPrefsKey + IDTouch + d.ControllerID, out f ) )
        {
          changed |= f != d.PanTouch;
          d.PanTouch = f;
        }
        if( PreferenceHelper.FetchFloat( RotatePlayerPrefsKey + IDTouch + d.ControllerID, out f ) )
        {
          changed |= f != d.RotateTouch;
          d.RotateTouch = f;
        }
        if( PreferenceHelper.FetchFloat( ZoomPlayerPrefsKey + IDTouch + d.ControllerID, out f ) )
        {
          changed |= f != d.ZoomTouch;
          d.ZoomTouch = f;
        }
      }

      if( changed )
      {
        OnValuesChanged();
      }
    }

    public override void StorePreferences()
    {
      if( !CanStore || Data == null )
      {
        return;
      }
      foreach( var d in Data )
      {
        if( d == null )
        {
          continue;
        }

        // Values that are 0 or still the sentinel are skipped, which leaves any existing stored
        // key unchanged.
        if( d.PanMouseValid )
        {
          PreferenceHelper.PutFloat( PanPlayerPrefsKey + IDMouse + d.ControllerID, d.PanMouse );
        }
        if( d.RotateMouseValid )
        {
          PreferenceHelper.PutFloat( RotatePlayerPrefsKey + IDMouse + d.ControllerID, d.RotateMouse );
        }
        if( d.ZoomMouseValid )
        {
          PreferenceHelper.PutFloat( ZoomPlayerPrefsKey + IDMouse + d.ControllerID, d.ZoomMouse );
        }

        if( d.PanTouchValid )
        {
          PreferenceHelper.PutFloat( PanPlayerPrefsKey + IDTouch + d.ControllerID, d.PanTouch );
        }
        if( d.RotateTouchValid )
        {
          PreferenceHelper.PutFloat( RotatePlayerPrefsKey + IDTouch + d.ControllerID, d.RotateTouch );
        }
        if( d.ZoomTouchValid )
        {
          PreferenceHelper.PutFloat( ZoomPlayerPrefsKey + IDTouch + d.ControllerID, d.ZoomTouch );
        }
      }
    }

    /// <summary>
    /// Ignores a null source or an empty controller collection. A repeat call from the current
    /// source keeps its existing entries; a different source replaces both Source and Data.
    /// </summary>
    public void Register( Behaviour source, ICollection<CameraController> cameraControllers )
    {
      if( source == null || DotNetHelper.NullOrEmptyGeneric( cameraControllers ) )
      {
        return;
      }

      if( Data != null && Source == source )
      {
        return;
      }

      Source = source;
      Data = PreferenceModuleCameraData.ToData( cameraControllers );
    }

    /// <summary>
    /// Only the current source can unregister. After that, load, store and clear return early until
    /// Register runs again.
    /// </summary>
    public void Unregister( Behaviour source )
    {
      if( Source != source )
      {
        return;
      }

      Source = null;
      Data.Clear();
      Data = null;
    }
  }
}
