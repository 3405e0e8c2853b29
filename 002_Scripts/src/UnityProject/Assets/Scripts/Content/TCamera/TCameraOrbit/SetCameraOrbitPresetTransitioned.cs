/*
 * Moves a CameraOrbit toward the values of a CameraOrbitPreset, animating each selected property
 * with a linear, curve-driven or smooth-damp interpolation. The transition settings come from an
 * active Preset. That is either a copy of one named entry in _presets, picked by SetPresetActive,
 * or a default built lazily from this component's own serialized fields.
 * SetCameraOrbitPresetValues resolves the camera through the lazy CameraOrbit lookup and applies
 * the interrupt flag. For each flag set in the value mask it builds an interpolation and hands it
 * to the matching camera setter, then raises OnSet with a SetData describing the call.
 */
using System;

using UnityEngine;
using UnityEngine.Events;

using NordaVan.TCore.TCamera;
using NordaVan.TCore.TCamera.TCameraOrbit;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TInterpolation;
using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended;
using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.TCoreContent.TCamera.TCameraOrbit
{ 
  /// <summary>
  /// The component-level transition fields below are read only once, when PresetDefault is first
  /// built; afterwards every call works through the PresetActive copy.
  /// </summary>
  public class SetCameraOrbitPresetTransitioned : MonoBehaviour
  {
    /// <summary>
    /// One named bundle of transition settings, serializable so it can be edited as an element of
    /// the _presets array.
    /// </summary>
    [System.Serializable]
    public class Preset
    {
      /// <summary>
      /// Matched with exact string equality by SetPresetActive.
      /// </summary>
      [SerializeField] private string _sID;

      [SerializeField] private ETransitionMode _mode;
      /// <summary>
      /// Unset leaves the camera's own InputInterruptsTransition untouched; True or False
      /// overwrites it at the start of each set call.
      /// </summary>
      [SerializeField] private BoolEnum _inputInterruptsTransition = BoolEnum.Unset;

      /// <summary>
      /// Read only by the Linear and LinearCurve modes, as the transition length passed to the
      /// interpolation helpers.
      /// </summary>
      [Header( "Linear + Linear Curve" )]
      [SerializeField] private float _fDuration = 1.0f;

      /// <summary>
      /// LinearCurve mode needs this to be non-null, otherwise SetCameraOrbitPresetValues returns
      /// before changing anything.
      /// </summary>
      [Header( "Linear Curve" )]
      [SerializeField] private AnimationCurve _curve;

      /// <summary>
      /// Only the SmoothDamp mode reads these two values; the other modes ignore them.
      /// </summary>
      [Header( "Smooth Damp" )]
      [SerializeField] private float _fSmoothTime = 0.25f;
      [SerializeField] private float _fMaxSpeed = 100.0f;

      /// <summary>
      /// Bitmask of EOrbitPresetValues choosing which camera properties a set call moves.
      /// </summary>
      [Header( "Set Mode" )]
      [SerializeField, EnumFlags] private EOrbitPresetValues _presetValuesSet;

      public string ID { get { return _sID; } }

      /// <summary>
      /// Gives a new preset an ease-in-out curve from (0,0) to (1,1), so LinearCurve mode works
      /// without further setup.
      /// </summary>
      public Preset( )
      {
        _curve = AnimationCurve.EaseInOut( 0.0f, 0.0f, 1.0f, 1.0f );
      }

      /// <summary>
      /// Copy constructor used by PresetActive; a null source yields field defaults plus the
      /// ease-in-out curve. The curve is copied by reference, so the copy and the source share one
      /// AnimationCurve object.
      /// </summary>
      public Preset( Preset preset )
      {
        if ( preset == null )
        {
          _curve = AnimationCurve.EaseInOut( 0.0f, 0.0f, 1.0f, 1.0f );
          return;
        }
        
        _sID = preset.ID;

        _mode = preset.Mode;
        _inputInterruptsTransition = preset.InputInterruptsTransition;

        _fDuration = preset.Duration;

        _curve = preset.Curve;

        _fSmoothTime = preset.SmoothTime;
        _fMaxSpeed = preset.MaxSpeed;

        _presetValuesSet = preset.PresetValuesSet;
      }

      public ETransitionMode Mode
      {
        get { return _mode; }
        set { _mode = value; }
      }

      /// <summary>
      /// Write-only integer form of Mode; the cast is unchecked, so a number outside
      /// ETransitionMode matches no case in the mode switches and no interpolation is built.
      /// </summary>
      public int ModeInt
      {
        set { _mode = ( ETransitionMode )value; }
      }

      public BoolEnum InputInterruptsTransition
      {
        get { return _inputInterruptsTransition; }
        set { _inputInterruptsTransition = value; }
      }

      public float Duration
      {
        get { return _fDuration; }
        set { _fDuration = value; }
      }

      public AnimationCurve Curve
      {
        get { return _curve; }
        set { _curve = value; }
      }

      public float SmoothTime
      {
        get { return _fSmoothTime; }
        set { _fSmoothTime = value; }
      }

      public float MaxSpeed
      {
        get { return _fMaxSpeed; }
        set { _fMaxSpeed = value; }
      }

      public EOrbitPresetValues PresetValuesSet
      {
        get { return _presetValuesSet; }
        set { _presetValuesSet = value; }
      }

    } /* end of class Preset */

    // ------------------------------------------------------------------
    [SerializeField] BoolEnum _inputInterruptsTransition = BoolEnum.Unset;

    /// <summary>
    /// Like _mode and _presetValuesSet, these values seed PresetDefault on its first access; later
    /// changes to them do not reach an already built default.
    /// </summary>
    [Header( "Linear + Linear Curve" )]
    [SerializeField] private float _fDuration = 1.0f;

    [Header( "Linear Curve" )]
    [SerializeField] private AnimationCurve _curve = AnimationCurve.EaseInOut( 0.0f, 0.0f, 1.0f, 1.0f );

    [Header( "Smooth Damp" )]
    [SerializeField] private float _fSmoothTime = 0.25f;
    [SerializeField] private float _fMaxSpeed = 100.0f;

    /// <summary>
    /// Snapshot of one set call (camera, target preset, value mask and timing) passed to OnSet
    /// listeners.
    /// </summary>
    [Serializable]
    public class SetData
    {
      public CameraOrbit CameraController { get; set; }
      public CameraOrbitPreset Preset { get; set; }
      public EOrbitPresetValues SetValues { get; set; }

      public ETransitionMode Mode { get; set; }

      public float Duration { get; set; }
      public AnimationCurve Curve { get; set; }

      public float SmoothTime { get; set; }
      public float MaxSpeed { get; set; }
    }

    /// <summary>
    /// Non-generic UnityEvent subclass so the event can be serialized and wired in the inspector.
    /// </summary>
    [Serializable]
    public class SetDataArgumentEvent : UnityEvent<SetData> { }

    // ------------------------------------------------------------------
    public enum ECameraOrbitFind
    {
      /// <summary>
      /// With Null, or any value the switch below does not handle, the getter never searches and
      /// returns null unless _co was assigned.
      /// </summary>
      Null = 0,

      CurrentCameraController = 1,
      FindObjectOfType = 2,
      FindObjectByTag = 3
    };

    /// <summary>
    /// Cache for the resolved camera; once found it is kept and the find mode is no longer
    /// consulted.
    /// </summary>
    [SerializeField] private CameraOrbit _co;
    [SerializeField] private ECameraOrbitFind _findMode;
    /// <summary>
    /// Lazy lookup, retried on every read while _co is still null, so a camera that appears later
    /// is picked up on the next set call.
    /// </summary>
    public CameraOrbit CameraOrbit
    {
      get
      {
        if ( _co == null )
        {
          switch ( _findMode )
          {
            case ECameraOrbitFind.CurrentCameraController:
              {
                // Needs the CameraManager singleton to exist; the 'as' cast gives null when the
                // current controller is not a CameraOrbit.
                _co = SingletonCSharp< CameraManager >.Instance != null ? CameraManager.CurrentCameraController as CameraOrbit : default( CameraOrbit );
              }
              break;
            case ECameraOrbitFind.FindObjectOfType:
              {
                _co = FindObjectOfType< CameraOrbit >();
              }
              break;
            case ECameraOrbitFind.FindObjectByTag:
              {
                // Takes one object with the tag "CameraOrbit"; if it has no CameraOrbit component,
                // _co stays null and the next read searches again.
                GameObject cameraOrbitGo = GameObject.FindGameObjectWithTag( "CameraOrbit" );
                if ( cameraOrbitGo != null )
                {
                  _co = cameraOrbitGo.GetComponent< CameraOrbit >();
                }
              }
              break;
          } /* end of switch ( _findMode ) */
        }  /* end of if ( _co == null ) */

        return _co;
      }
      set { _co = value; }
    }

    // ------------------------------------------------------------------
    // Set Method.
    [Header( "Set Mode" )]
    [SerializeField, EnumFlags] private EOrbitPresetValues _presetValuesSet;

    [SerializeField] private SetDataArgumentEvent _onSet;
    /// <summary>
    /// Created on demand, so this getter never returns null even when nothing was serialized.
    /// </summary>
    public SetDataArgumentEvent OnSet
    {
      get
      {
        if ( _onSet == null )
        {
          _onSet = new SetDataArgumentEvent();
        }
        return _onSet;
      }
    }

    // ------------------------------------------------------------------
    [SerializeField] private Preset[] _presets;

    /// <summary>
    /// Built once and then reused by every fallback in SetPresetActive and PresetActive.
    /// </summary>
    private Preset _presetDefault;
    /// <summary>
    /// Mirrors the component-level fields at the moment of first access and leaves ID unset.
    /// </summary>
    private Preset PresetDefault
    {
      get
      {
        if ( _presetDefault == null )
        {
          _presetDefault = new Preset()
          {
            Mode = _mode,

            InputInterruptsTransition = _inputInterruptsTransition,

            Duration = _fDuration,
            Curve = _curve,
            SmoothTime = _fSmoothTime,
            MaxSpeed = _fMaxSpeed,

            PresetValuesSet = _presetValuesSet
          };
        }
        return _presetDefault;
      } /* end of get */
    } /* end of property PresetDefault */

    private Preset _presetActive;
    /// <summary>
    /// Always holds a private copy: the setter clones its value, so edits through Mode, Duration
    /// and the like change only this copy, not the entry in _presets or PresetDefault. Setting null
    /// stores a fresh default-constructed preset rather than PresetDefault. The getter never
    /// returns null, so the null checks in the forwarding properties below always pass.
    /// </summary>
    public Preset PresetActive
    {
      get
      {
        if ( _presetActive == null )
        {
          _presetActive = new Preset( PresetDefault );
        }
        return _presetActive;
      }
      set { _presetActive = new Preset( value ); }
    }

    // -------------------------------------------------------------------------
    // Mode...
    public enum ETransitionMode
    {
      Null = 0,

      Linear = 1,
      LinearCurve = 2,
      SmoothDamp = 3
    };

    /// <summary>
    /// Serialized mode that seeds PresetDefault only.
    /// </summary>
    [SerializeField] private ETransitionMode _mode;

    /// <summary>
    /// These properties read and write the active preset copy; the literal fallbacks apply only if
    /// PresetActive were null.
    /// </summary>
    public ETransitionMode Mode
    {
      get { return PresetActive != null ? PresetActive.Mode : ETransitionMode.Null; }
      set { if ( PresetActive != null ) PresetActive.Mode = value; }
    }

    public int ModeInt
    {
      set { if ( PresetActive != null ) PresetActive.Mode = ( ETransitionMode )value; }
    }

    public BoolEnum InputInterruptsTransition
    {
      get { return PresetActive != null ? PresetActive.InputInterruptsTransition : BoolEnum.Unset; }
      set { if ( PresetActive != null ) PresetActive.InputInterruptsTransition = value; }
    } 

    public float Duration
    {
      get { return PresetActive != null ? PresetActive.Duration : 1.0f; }
      set { if ( PresetActive != null ) PresetActive.Duration = value; }
    }

    public AnimationCurve Curve
    {
      get { return PresetActive != null ? PresetActive.Curve : null; }
      set { if ( PresetActive != null ) PresetActive.Curve = value; }
    }

    public float SmoothTime
    {
      get { return PresetActive != null ? PresetActive.SmoothTime : 1.0f; }
      set { if ( PresetActive != null ) PresetActive.SmoothTime = value; }
    }

    public float MaxSpeed
    {
      get { return PresetActive != null ? PresetActive.MaxSpeed : 100.0f; }
      set { if ( PresetActive != null ) PresetActive.MaxSpeed = value; }
    }

    public EOrbitPresetValues PresetValuesSet
    {
      get { return PresetActive != null ? PresetActive.PresetValuesSet : EOrbitPresetValues.OrbitPreset; }
      set { if ( PresetActive != null ) PresetActive.PresetValuesSet = value; }
    }

    /// <summary>
    /// Cast without a check, so any bit combination, including bits outside the named flags, can be
    /// stored.
    /// </summary>
    public int PresetValuesSetInt
    {
      set { if ( PresetActive != null ) PresetActive.PresetValuesSet = ( EOrbitPresetValues )value; }
    }

    // -------------------------------------------------------------------------
    public void SetPresetActive( string id )
    {
      // A missing or empty preset list, or an empty id, selects the default without a warning.
      if ( DotNetHelper.NullOrEmpty( _presets ) || String.IsNullOrEmpty( id ) )
      {
        PresetActive = PresetDefault;
        return;
      }

      // Array.Find returns the first match, so with duplicate IDs the earlier array entry wins.
      Preset preset = Array.Find( _presets, x => x.ID == id );
      if ( preset == null )
      {
        Debug.LogWarning( "[SetCameraOrbitPresetTransitioned.SetPresetActive] Preset id: " + id + " not found" );
      }
      // An unknown id logs a warning and then still falls back to the default, so the active
      // preset is always replaced.
      PresetActive = preset != null ? preset : PresetDefault;
    }

    /// <summary>
    /// Powers of two so flags combine in a mask; for example Azimut | Elevation = 4 + 8 = 12, and
    /// OrbitPreset is 0x40 = 64.
    /// </summary>
    public enum EOrbitPresetValues
    {
      Target = 1,
      Position = 2,
      Azimut = 4,
      Elevation = 8,
      Distance = 16,

      FieldOfView = 32,

      OrbitPreset = 0x40,
    }

    // -------------------------------------------------------------------------
    public void SetCameraOrbitPreset( CameraOrbitPreset preset )
    {
      // Ignores the active preset's mask and applies only the whole-preset transition, with the
      // active preset's timing.
      SetCameraOrbitPresetValues( preset, EOrbitPresetValues.OrbitPreset, PresetActive );
    }

    public void SetCameraOrbitPresetValues( CameraOrbitPreset preset )
    {
      // Uses the active preset's mask and timing.
      SetCameraOrbitPresetValues( preset, PresetValuesSet, PresetActive );
    }

    public void SetCameraOrbitPresetValues( CameraOrbitPreset preset, EOrbitPresetValues setValues, Preset setPreset )
    {
      // These early returns all come before the camera is touched, so a skipped call changes
      // nothing and raises no OnSet.
      if ( setPreset == null ) return;

      CameraOrbit co = CameraOrbit;
      if ( co == null ) return;

      if ( setPreset.Mode == ETransitionMode.LinearCurve && setPreset.Curve == null ) return;

      if ( setPreset.InputInterruptsTransition != BoolEnum.Unset )
      {
        // Applied to the camera before any interpolation is created, so it governs the transitions
        // started below.
        co.InputInterruptsTransition = setPreset.InputInterruptsTransition == BoolEnum.True ? true : false;
      }

      // Shared by the property blocks below; each matched mode overwrites it. It stays null only
      // when the mode matches no case, and the setters then get null.
      PropertyInterpolation interpolation = null;

      // Angles use the Angle value type. Linear and curve modes start from the camera's current
      // value; smooth damp takes only the target.
      if ( ( setValues & EOrbitPresetValues.Azimut ) != 0 )
      {
        switch ( setPreset.Mode )
        {
          case ETransitionMode.Linear:
            {
              interpolation = PropertyInterpolationHelper.GetLinearTimeInterpolation( co, "Azimut", setPreset.Duration,
                co.Azimut, preset.RotateAzimut, InterpolationInterpolator.InterpolationValueType.Angle );
            }
            break;
          case ETransitionMode.LinearCurve:
            {
              interpolation = PropertyInterpolationHelper.GetLinearCurveInterpolation( co, "Azimut", setPreset.Duration, setPreset.Curve,
                co.Azimut, preset.RotateAzimut, InterpolationInterpolator.InterpolationValueType.Angle );
            }
            break;
          case ETransitionMode.SmoothDamp:
            {
              interpolation = PropertyInterpolationHelper.GetSmoothDampInterpolation( co, "Azimut", setPreset.SmoothTime, setPreset.MaxSpeed,
                preset.RotateAzimut, InterpolationInterpolator.InterpolationValueType.Angle );
            }
            break;
        } /* end of switch ( setPreset.Mode ) */

        co.SetAzimut( preset.RotateAzimut, interpolation );
      } /* end of if ( ( setValues & EOrbitPresetValues.Azimut ) != 0 ) */

      if ( ( setValues & EOrbitPresetValues.Elevation ) != 0 )
      {
        switch ( setPreset.Mode )
        {
          case ETransitionMode.Linear:
            {
              interpolation = PropertyInterpolationHelper.GetLinearTimeInterpolation( co, "Elevation", setPreset.Duration,
                co.Elevation, preset.RotateElevation, InterpolationInterpolator.InterpolationValueType.Angle );
            }
            break;
          case ETransitionMode.LinearCurve:
            {
              interpolation = PropertyInterpolationHelper.GetLinearCurveInterpolation( co, "Elevation", setPreset.Duration, setPreset.Curve,
                co.Elevation, preset.RotateElevation, InterpolationInterpolator.InterpolationValueType.Angle );
            }
            break;
          case ETransitionMode.SmoothDamp:
            {
              interpolation = PropertyInterpolationHelper.GetSmoothDampInterpolation( co, "Elevation", setPreset.SmoothTime, setPreset.MaxSpeed,
                preset.RotateElevation, InterpolationInterpolator.InterpolationValueType.Angle );
            }
            break;
        } /* end of switch ( setPreset.Mode ) */

        // Same pattern as the azimuth block, using the preset's elevation.
        co.SetElevation( preset.RotateElevation, interpolation );
      } /* end if if ( ( setValues & EOrbitPresetValues.Elevation ) != 0 ) */

      if ( ( setValues & EOrbitPresetValues.Distance ) != 0 )
      {
        switch ( setPreset.Mode )
        {
          case ETransitionMode.Linear:
            {
              interpolation = PropertyInterpolationHelper.GetLinearTimeInterpolation( co, "Distance", setPreset.Duration,
                co.Distance, preset.Distance, InterpolationInterpolator.InterpolationValueType.Default );
            }
            break;
          case ETransitionMode.LinearCurve:
            {
              interpolation = PropertyInterpolationHelper.GetLinearCurveInterpolation( co, "Distance", setPreset.Duration, setPreset.Curve,
                co.Distance, preset.Distance, InterpolationInterpolator.InterpolationValueType.Default );
            }
            break;
          case ETransitionMode.SmoothDamp:
            {
              interpolation = PropertyInterpolationHelper.GetSmoothDampInterpolation( co, "Distance", setPreset.SmoothTime, setPreset.MaxSpeed,
                preset.Distance, InterpolationInterpolator.InterpolationValueType.Default );
            }
            break;
        } /* end of switch ( setPreset.Mode ) */

        // Distance is a plain value, so the Default value type is used instead of Angle.
        co.SetDistance( preset.Distance, interpolation );
      } /* end if if ( ( setValues & EOrbitPresetValues.Distance ) != 0 ) */

      if ( ( setValues & EOrbitPresetValues.Target ) != 0 )
      {
        switch ( setPreset.Mode )
        {
          case ETransitionMode.Linear:
            {
              interpolation = PropertyInterpolationHelper.GetLinearTimeInterpolation( co, "Target", setPreset.Duration,
                co.Target, preset.PositionCenter, InterpolationInterpolator.InterpolationValueType.Default );
            }
            break;
          case ETransitionMode.LinearCurve:
            {
              interpolation = PropertyInterpolationHelper.GetLinearCurveInterpolation( co, "Target", setPreset.Duration, setPreset.Curve,
                co.Target, preset.PositionCenter, InterpolationInterpolator.InterpolationValueType.Default );
            }
            break;
          case ETransitionMode.SmoothDamp:
            {
              interpolation = PropertyInterpolationHelper.GetSmoothDampInterpolation( co, "Target", setPreset.SmoothTime, setPreset.MaxSpeed,
                preset.PositionCenter, InterpolationInterpolator.InterpolationValueType.Default );
            }
            break;
        } /* end of switch ( setPreset.Mode ) */

        // The camera target moves to the preset's center point.
        co.SetTarget( preset.PositionCenter, interpolation );
      } /* end if if ( ( setValues & EOrbitPresetValues.Target ) != 0 ) */

      if ( ( setValues & EOrbitPresetValues.Position ) != 0 )
      {
        // Rotates (0,0,-distance) by elevation about X and azimuth about Y, then offsets by the
        // center. With center (0,0,0) and distance 10, elevation 0 and azimuth 0 give (0,0,-10),
        // while elevation 90 gives (0,10,0). It uses only preset values, whether or not the Azimut
        // or Elevation flags are set.
        Vector3 endPosition = Quaternion.Euler( preset.RotateElevation, preset.RotateAzimut, 0.0f )
          * new Vector3( 0.0f, 0.0f, -preset.Distance ) + preset.PositionCenter;

        switch ( setPreset.Mode )
        {
          case ETransitionMode.Linear:
            {
              interpolation = PropertyInterpolationHelper.GetLinearTimeInterpolation( co, "Position", setPreset.Duration,
                co.Position, endPosition, InterpolationInterpolator.InterpolationValueType.Default );
            }
            break;
          case ETransitionMode.LinearCurve:
            {
              interpolation = PropertyInterpolationHelper.GetLinearCurveInterpolation( co, "Position", setPreset.Duration, setPreset.Curve,
                co.Position, endPosition, InterpolationInterpolator.InterpolationValueType.Default );
            }
            break;
          case ETransitionMode.SmoothDamp:
            {
              interpolation = PropertyInterpolationHelper.GetSmoothDampInterpolation( co, "Position", setPreset.SmoothTime, setPreset.MaxSpeed,
                endPosition, InterpolationInterpolator.InterpolationValueType.Default );
            }
            break;
        } /* end of switch ( setPreset.Mode ) */

        co.SetPosition( endPosition, interpolation );
      } /* end if ((setValues & EOrbitPresetValues.Position) != 0 ) */


      if ( (setValues & EOrbitPresetValues.FieldOfView) != 0 )
      {
        switch ( setPreset.Mode )
        {
          case ETransitionMode.Linear:
            {
              interpolation = PropertyInterpolationHelper.GetLinearTimeInterpolation( co, "FieldOfView", setPreset.Duration,
                co.FieldOfView, preset.FOV, InterpolationInterpolator.InterpolationValueType.Default );
            }
            break;
          case ETransitionMode.LinearCurve:
            {
              interpolation = PropertyInterpolationHelper.GetLinearCurveInterpolation( co, "FieldOfView", setPreset.Duration, setPreset.Curve,
                co.FieldOfView, preset.FOV, InterpolationInterpolator.InterpolationValueType.Default );
            }
            break;
          case ETransitionMode.SmoothDamp:
            {
              interpolation = PropertyInterpolationHelper.GetSmoothDampInterpolation( co, "FieldOfView", setPreset.SmoothTime, setPreset.MaxSpeed,
                preset.FOV, InterpolationInterpolator.InterpolationValueType.Default );
            }
            break;
        } /* end of switch ( setPreset.Mode ) */

        // Field of view has no dedicated setter here; the interpolation is added with
        // replaceExisting so it supersedes one already running, and without one the value is
        // assigned directly.
        if ( interpolation != null )
          co.AddValueInterpolation( interpolation, replaceExisting: true );
        else
          co.FieldOfView = preset.FOV;
      } /* end if ( (setValues & EOrbitPresetValues.FieldOfView) != 0 ) */

      if ( (setValues & EOrbitPresetValues.OrbitPreset) != 0 )
      {
        // Drives no property itself: it runs a progress value from 0 to 1 (smooth damp gets only
        // the target 1) and is handed with the whole preset to SetOrbitPreset.
        NullInterpolation nullInterpolation = null;

        switch ( setPreset.Mode )
        {
          case ETransitionMode.Linear:
            {
              nullInterpolation = NullInterpolationHelper.GetLinearTimeInterpolation( setPreset.Duration, 0.0f, 1.0f,
                InterpolationInterpolator.InterpolationValueType.Default );
            }
            break;
          case ETransitionMode.LinearCurve:
            {
              nullInterpolation = NullInterpolationHelper.GetLinearCurveInterpolation( setPreset.Duration, setPreset.Curve,
                0.0f, 1.0f, InterpolationInterpolator.InterpolationValueType.Default );
            }
            break;
          case ETransitionMode.SmoothDamp:
            {
              nullInterpolation = NullInterpolationHelper.GetSmoothDampInterpolation( setPreset.SmoothTime, setPreset.MaxSpeed,
                1.0f, InterpolationInterpolator.InterpolationValueType.Default );
            }
            break;
        } /* end of switch ( setPreset.Mode ) */

        co.SetOrbitPreset( preset, nullInterpolation );
      } /* end if ( (setValues & EOrbitPresetValues.OrbitPreset) != 0 ) */

      // OnSet never returns null, so this fires after every call that passed the early returns.
      // SetData copies the timing from setPreset and shares its curve reference.
      if ( OnSet != null )
      { 
        OnSet.Invoke( new SetData() { CameraController = co, Preset = preset, SetValues = setValues, 
          Mode = setPreset.Mode, Duration = setPreset.Duration, Curve = setPreset.Curve, SmoothTime = setPreset.SmoothTime, MaxSpeed = setPreset.MaxSpeed} );
      }

    } /* end of method SetCameraOrbitPresetValues */

  } /* end of class SetCameraOrbitPresetTransitioned */

} /* end of namespace NordaVan.TCoreContent.TCamera.TCameraOrbit */
