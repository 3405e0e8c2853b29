/*
 * Base for MonoBehaviour tools that register themselves with ToolManager on Awake and unregister
 * on destroy. State tracks two bits: whether InitializeOverride has succeeded, and whether the
 * tool is active. SetActive initializes the tool on first use, then passes the change to
 * SetActiveOverride, which by default toggles the Behaviour's enabled flag.
 */
using System;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCoreContent.TTools
{
  public abstract class Tool : MonoBehaviour
  {
    /// <summary>
    /// Bits combined in State: a tool that is both initialized and active holds 3 (1 | 2).
    /// </summary>
    [Flags]
    public enum ToolState
    {
      Initialized = 1,
      Active = 2,
    }

    public enum ToolStateInitial
    {
      Unset, // Automatic based on Awake (~= inactive), set via code (~= active)
      Active,
      Inactive,
    }

    [SerializeField]
    private ToolStateInitial _stateOnAwake;
    public ToolState State { get; private set; }
    public bool IsActive { get { return ( State & ToolState.Active ) != 0; } private set { if( value ) { State |= ToolState.Active; } else { State &= ~ToolState.Active; } } }
    public bool IsInitialized { get { return ( State & ToolState.Initialized ) != 0; } private set { if( value ) { State |= ToolState.Initialized; } else { State &= ~ToolState.Initialized; } } }
    /// <summary>
    /// Returns the runtime type, so a derived tool reports its own class rather than Tool.
    /// </summary>
    public Type Type
    {
      get
      {
        return GetType();
      }
    }

    private void Awake()
    {
      if( ToolManager.Instance != null )
      {
        ToolManager.Instance.AddTool( this );
      }
      // With Unset the state stays untouched until code calls SetActive.
      switch( _stateOnAwake )
      {
        case ToolStateInitial.Active:
          SetActive( true );
          break;
        case ToolStateInitial.Inactive:
          SetActive( false );
          break;
        case ToolStateInitial.Unset:
          break;
      }

      // Might have been toggled before initialized: convert Behaviour enabled to our state
      if( IsInitialized )
      {
        if( !IsActive )
        {
          SetActive( false );
        }
      }
    }

    private void OnDestroy()
    {
      // Deactivating first makes SetActiveOverride run while the tool is still registered with
      // ToolManager; the derived hook runs last.
      SetActive( false );

      if( ToolManager.Instance != null )
      {
        ToolManager.Instance.RemoveTool( this );
      }

      OnDestroyOverride();
    }

    protected virtual void OnDestroyOverride()
    {
    }

    public void Initialize()
    {
      if( IsInitialized )
      {
        return;
      }

      // If InitializeOverride returns false, the flag stays clear and the next Initialize or
      // SetActive call tries again.
      IsInitialized = InitializeOverride();
    }

    protected abstract bool InitializeOverride();

    public void SetActive( bool value )
    {
      // On the first call the duplicate check is skipped, so SetActive(false) on a fresh tool
      // still reaches SetActiveOverride and sets enabled to false.
      if( !IsInitialized )
      {
        Initialize();
      }
      else
      {
        if( value && IsActive )
        {
          return;
        }
        else if( !value && !IsActive )
        {
          return;
        }
      }

      // If initialization failed, the requested state is dropped.
      if( IsInitialized )
      {
        SetActiveOverride( value );
        IsActive = value;
      }
    }

    protected virtual void SetActiveOverride( bool value )
    {
      enabled = value;
    }
  }
}
