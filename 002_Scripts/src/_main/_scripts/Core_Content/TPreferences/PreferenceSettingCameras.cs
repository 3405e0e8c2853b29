/*
 * Connects a set of CameraControllers to a PreferenceModuleCamera owned by this component.
 * Initialize creates and registers the module, subscribes to each controller's sensitivity-changed
 * event and to the module's ValuesChanged, then loads stored values, which flow back into the
 * controllers. A user change on a controller is copied into the module data and stored after a
 * delay that restarts with each change. OnDestroy reverses the subscriptions and removes the
 * module from PreferenceManager.
 */
using System.Collections;
using System.Collections.Generic;
using NordaVan.TCore.TCamera;
using TPropertyAttribute = NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCoreContent.TPreferences
{
  public class PreferenceSettingCameras : PreferenceSetting
  {
    [SerializeField, TPropertyAttribute.HelpAttribute("Changed values are not instantly stored. Instead, a small delay is used.\nPrevents instant store when user changes sensitivity via slider.", TPropertyAttribute.HelpAttribute.EHelpAttributeColor.White)]
    private float _storeDelaySeconds = 1f;

    [SerializeField]
    private CameraController[] _cameraControllers;

    private Coroutine _coroutine;
    private PreferenceModuleCamera _module;
    private bool _bApplyingModuleValues; // loaded values applied to the controllers raise their change events: no user change to store

    private void OnDestroy()
    {
      // _module is set only after Initialize passes its empty check, so if it is null nothing was
      // subscribed.
      if( _module == null )
      {
        return;
      }

      _module.ValuesChanged -= HandleModuleValuesChanged;
      if( _cameraControllers != null )
      {
        foreach( var cc in _cameraControllers )
        {
          if( cc == null )
          {
            continue;
          }

          cc._onCameraInputSensitivityChanged -= HandleCameraInputSensitivityChanged;
        }
      }
      _module.Unregister( this );
      if( PreferenceManager.Instance != null )
      {
        PreferenceManager.Instance.RemoveModule( _module );
      }
    }

    /// <summary>
    /// Warns when a camera module owned by a different source already has an entry for one of these
    /// controllers, matched by reference or by name. Both modules would then write the same
    /// PlayerPrefs keys.
    /// </summary>
    private void CheckModifySame()
    {
      if( PreferenceManager.Instance == null || _cameraControllers == null )
      {
        return;
      }

      var ms = PreferenceManager.Instance.GetModules<PreferenceModuleCamera>();
      if( DotNetHelper.NullOrEmptyGeneric( ms ) )
      {
        return;
      }

      foreach( var m in ms )
      {
        if( m.Source == this )
        {
          continue;
        }

        foreach( var cc in _cameraControllers )
        {
          if( cc == null )
          {
            continue;
          }

          var dataExisting = m.Data.Find( x => x.Controller == cc || x.ControllerID == cc.name );
          if( dataExisting != null )
          {
            Debug.LogWarning( $"[PreferenceSettingCameras.CheckModifySame] Modifying same value as {m.Source} for {cc.name}" );
          }
        }
      }
    }

    public override void Initialize()
    {
      // With no controllers, this component hands itself to
      // ComponentHelper.ComponentDestroyDeleteEmptyGameObject and no module is created.
      if( DotNetHelper.NullOrEmpty( _cameraControllers ) )
      {
        ComponentHelper.ComponentDestroyDeleteEmptyGameObject( this );
        return;
      }

      // Unlike AddModuleSingle, each camera setting adds its own module and owns it through
      // Register.
      _module = new PreferenceModuleCamera();
      PreferenceManager.Instance.AddModule( _module );

      _module.Register( this, _cameraControllers );
      if( _cameraControllers != null )
      {
        foreach( var cc in _cameraControllers )
        {
          if( cc == null )
          {
            continue;
          }

          // Removing before adding keeps a repeated Initialize from attaching the handler twice.
          cc._onCameraInputSensitivityChanged -= HandleCameraInputSensitivityChanged;
          cc._onCameraInputSensitivityChanged += HandleCameraInputSensitivityChanged;
        }
      }
      _module.ValuesChanged -= HandleModuleValuesChanged;
      _module.ValuesChanged += HandleModuleValuesChanged;
      // The ValuesChanged subscription must come before loading; otherwise loaded values would
      // never reach the controllers.
      _module.LoadPreferences();
      CheckModifySame();
    }

    private void HandleModuleValuesChanged( PreferenceModule module )
    {
      var m = module as PreferenceModuleCamera;
      if( m == null )
      {
        return;
      }
      if( m.Source != this )
      {
        return;
      }

      _bApplyingModuleValues = true;
      foreach( var d in m.Data )
      {
        if( d.Controller == null )
        {
          continue;
        }

        var t = d.Controller;

        if( d.PanMouseValid )
        {
          t.InputSensitivityProfileMouse.PanModify = d.PanMouse;
        }
        if( d.RotateMouseValid )
        {
          t.InputSensitivityProfileMouse.RotateModify = d.RotateMouse;
        }
        if( d.ZoomMouseValid )
        {
          t.InputSensitivityProfileMouse.ZoomModify = d.ZoomMouse;
        }

        if( d.PanTouchValid )
        {
          t.InputSensitivityProfileTouch.PanModify = d.PanTouch;
        }
        if( d.RotateTouchValid )
        {
          t.InputSensitivityProfileTouch.RotateModify = d.RotateTouch;
        }
        if( d.ZoomTouchValid )
        {
          t.InputSensitivityProfileTouch.ZoomModify = d.ZoomTouch;
        }
      }
      _bApplyingModuleValues = false;
    }

    private void HandleCameraInputSensitivityChanged( object sender, CameraInputSensitivity cameraInputSensitivity )
    {
      if( sender == null || _bApplyingModuleValues )
      {
        return;
      }

      var cc = sender as CameraController;
      if( cc == null )
      {
        return;
      }

      if( _module.Source != this )
      {
        return;
      }

      // Matches by reference only. All six values are copied even if only one changed.
      var cd = _module.Data.Find( x => x.Controller == cc );
      if( cd == null )
      {
        return;
      }

      cd.PanMouse = cc.InputSensitivityProfileMouse.PanModify;
      cd.RotateMouse = cc.InputSensitivityProfileMouse.RotateModify;
      cd.ZoomMouse = cc.InputSensitivityProfileMouse.ZoomModify;
      cd.PanTouch = cc.InputSensitivityProfileTouch.PanModify;
      cd.RotateTouch = cc.InputSensitivityProfileTouch.RotateModify;
      cd.ZoomTouch = cc.InputSensitivityProfileTouch.ZoomModify;

      // Example: with the default 1 second delay, changes at 0.0, 0.4 and 0.9 s cancel the earlier
      // waits, and a single store runs at about 1.9 s.
      StoreDelayed( _storeDelaySeconds );
    }

    private void StoreDelayed( float delay )
    {
      if( _coroutine != null )
      {
        StopCoroutine( _coroutine );
      }
      // StartCoroutine fails on an inactive GameObject, so the GameObject is activated first.
      gameObject.SetActive( true );
      _coroutine = StartCoroutine( StoreDelayedCoroutine( delay, _module ) );
    }

    /// <summary>
    /// The module is captured when the coroutine starts. Clearing _coroutine at the end marks that
    /// no store is pending.
    /// </summary>
    private IEnumerator StoreDelayedCoroutine( float delay, PreferenceModuleCamera module )
    {
      yield return new WaitForSeconds( delay );
      if( module != null )
      {
        module.StorePreferences();
      }
      _coroutine = null;
    }
  }
}
