/*
 * Coordinates preference modules. Each PreferenceModule subclass stores, loads and clears its own
 * values, and PreferenceManager, a C# singleton, keeps a list of them and runs those operations
 * across the list. The manager also compares an application hash with one saved in PlayerPrefs to
 * detect a new build. It can wipe PlayerPrefs, the download cache and the modules, recording what
 * it cleared so that modules added later can be cleared too. PreferenceManagerInterface is a
 * MonoBehaviour that forwards calls to the singleton for scene wiring and startup checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.TCoreContent.TPreferences
{
  /// <summary>
  /// Ops gates what a module may do and starts as All. The base class checks only CanClear; whether
  /// StorePreferences and LoadPreferences honor CanStore and CanLoad is up to each subclass.
  /// </summary>
  public abstract class PreferenceModule
  {
    public event Action<PreferenceModule> ValuesChanged;

    public Type Type
    {
      get => GetType ();
    }

    public PreferenceOp Ops {
      get;
      set;
    }

    public bool CanLoad
    {
      get => (Ops & PreferenceOp.Load) != PreferenceOp.None;
    }

    public bool CanStore
    {
      get => (Ops & PreferenceOp.Store) != PreferenceOp.None;
    }

    public bool CanClear
    {
      get => (Ops & PreferenceOp.Clear) != PreferenceOp.None;
    }

    public PreferenceModule()
    {
      Ops = PreferenceOp.All;
    }

    public abstract void StorePreferences();
    public abstract void LoadPreferences();

    /// <summary>
    /// Clearing removes the Clear flag, so a module clears once until the flag is added back.
    /// </summary>
    public virtual void ClearPreferences()
    {
      if (CanClear == false)
      {
        return;
      }
      
      Ops &= ~PreferenceOp.Clear;
    }

    /// <summary>
    /// Subclasses call this after changing values, to raise ValuesChanged with themselves as the
    /// argument.
    /// </summary>
    protected void OnValuesChanged()
    {
      if (ValuesChanged != null)
      {
        ValuesChanged.Invoke (this);
      }
    }
  }

  public class PreferenceManager : SingletonCSharp<PreferenceManager>
  {
    /// <summary>
    /// Marks "no stored hash". A stored value equal to Int32.MaxValue can't be told apart from a
    /// missing one.
    /// </summary>
    public static int AppHashDefault = Int32.MaxValue;
    private int? _isNewBuildCached = null;

    private List<PreferenceModule> _preferenceModules = new List<PreferenceModule>();

    #region Properties

    public int AppHash
    {
      get => ApplicationHelper.GetApplicationHashInt();
    }

    public int AppHashStored
    {
      get
      {
        int intValue = AppHashDefault;

        if (PreferenceHelper.FetchInt ("dorroZoApplicationHash", out intValue) == false)
        {
          intValue = AppHashDefault;
        }

        return intValue;
      }
      set => PreferenceHelper.PutInt ("dorroZoApplicationHash", value);
    }

    /// <summary>
    /// Computed once per manager and cached, so storing a new hash later doesn't change the answer.
    /// With no stored hash the build counts as new. With a hash of 0 and a stored value it counts
    /// as old. Otherwise the hashes are compared: 12345 against a stored 12345 gives false, and
    /// against 999 gives true.
    /// </summary>
    public bool IsNewBuild
    {
      get
      {
        if (_isNewBuildCached == null)
        {
          int hash = AppHash;
          int hashStored = AppHashStored;
          bool checkSame = AppHashStored != AppHashDefault;

          if (hash == 0)
          {
            if (checkSame == false)
            {
              _isNewBuildCached = 1; // Don't know, just assume its new
            }
            else
            {
              _isNewBuildCached = 0;
            }
          }
          else
          {
            if (checkSame == false)
            {
              _isNewBuildCached = 1; // Don't know, just assume its new
            }
            else
            {
              _isNewBuildCached = (hash == hashStored) ? 0 : 1;
            }
          }
        }

        return _isNewBuildCached.Value == 1;
      }
    }
    
    public bool StorePreferencesOnCleanup {
      get;
      set;
    }

    public PreferenceClear ClearFlagsApplied {
      get;
      private set;
    }

    public bool ClearModuleOnAdd {
      get;
      set;
    }

    public PreferenceOp AddFlagsOnAdd {
      get;
      set;
    }

    private List<PreferenceModule> PreferenceModules {
      get => _preferenceModules;
    }

    public PreferenceManager()
    {
      
    }
    #endregion

    #region Methods

    /// <summary>
    /// Matches the exact runtime type, so GetModules&lt;Base&gt; skips instances of subclasses of
    /// Base. Returns null after Cleanup.
    /// </summary>
    public List<T> GetModules<T>() where T : PreferenceModule
    {
      if (PreferenceModules == null)
      {
        return null;
      }
      
      Type type = typeof (T);
      List<T> result = new List<T>();
      
      foreach (PreferenceModule module in PreferenceModules)
      {
        if (module.Type == type)
        {
          result.Add ((T)module);
        }
      }

      return result;
    }
    
    public void AddModule(PreferenceModule module)
    {
      if (PreferenceModules == null || module == null)
      {
        return;
      }
      
       PreferenceModules.Add (module);
       // Runs after the add, so a module added after a modules clear is cleared too and receives
       // the extra flags.
       ApplyModifications (module);
    }
    
    public void RemoveModule(PreferenceModule module)
    {
      if (module == null || PreferenceModules == null)
      {
        return;
      }

      PreferenceModules.Remove (module);
    }
    
    public void StorePreferences()
    {
      if (PreferenceModules == null)
      {
        return;
      }
      
      foreach (PreferenceModule module in PreferenceModules)
      {
        if (module != null)
        {
          module.StorePreferences();
        }
      }
    }
    
    public void LoadPreferences()
    {
      if (PreferenceModules == null)
      {
        return;
      }
      
      foreach (PreferenceModule module in PreferenceModules)
      {
        if (module != null)
        {
          module.LoadPreferences();
        }
      }
    }
    
    public void ClearPreferences()
    {
      if (PreferenceModules == null)
      {
        return;
      }
      
      foreach (PreferenceModule module in PreferenceModules)
      {
        if (module != null)
        {
          module.ClearPreferences();
        }
      }

      // Recorded so ApplyModifications can clear modules added later when ClearModuleOnAdd is set.
      ClearFlagsApplied |= PreferenceClear.Modules;
    }

    #region Global Clears
    
    /// <summary>
    /// Stores first if asked, while the modules still exist. Afterwards the list is null, and
    /// GetModules, AddModule, RemoveModule and the Store, Load and Clear loops return early.
    /// </summary>
    protected override void Cleanup ()
    {
      if (StorePreferencesOnCleanup)
      {
        StorePreferences();
      }
      
      _preferenceModules.Clear();
      _preferenceModules = null;
      
      base.Cleanup();
    }

    public void DeleteDownloadCache()
    {
      GlobalClear (PreferenceClear.DownloadCache);
    }
    
    public void DeletePlayerPrefs()
    {
      GlobalClear (PreferenceClear.PlayerPrefs);
    }
    
    public void GlobalClear(PreferenceClear clearFlags)
    {
      string debugString = "";

      // Steps run in order: PlayerPrefs, then the download cache, then the modules.
      // Caching.ClearCache reports whether the cache was cleared.
      if ((clearFlags & PreferenceClear.PlayerPrefs) != PreferenceClear.None)
      {
        PlayerPrefs.DeleteAll();
        debugString += "PlayerPrefs\n";
      }
      
      if ((clearFlags & PreferenceClear.DownloadCache) != PreferenceClear.None)
      {
        bool cacheCleanResult = false;
        cacheCleanResult = Caching.ClearCache();

        debugString += "DownloadCache: " + (cacheCleanResult ? "Success" : "Fail") + "\n";
      }
      
      if ((clearFlags & PreferenceClear.Modules) != PreferenceClear.None)
      {
        ClearPreferences();
        debugString += "Modules\n";
      }

      // Records all requested flags, including a DownloadCache clear that reported failure.
      ClearFlagsApplied |= clearFlags;

      Debug.LogWarning ("[PreferenceManager.GlobalClear]\n" + debugString);
    }

    #endregion

    /// <summary>
    /// Store is added to AddFlagsOnAdd for modules added later, and with applyToExisting it is also
    /// added to every current module.
    /// </summary>
    public void AddFlagsAddStore(bool applyToExisting)
    {
      AddFlagsOnAdd |= PreferenceOp.Store;

      if (applyToExisting)
      {
        AddFlagsToModules (AddFlagsOnAdd);
      }
    }

    private void AddFlagsToModules(PreferenceOp flags)
    {
      foreach (PreferenceModule module in PreferenceModules)
      {
        module.Ops |= flags;
      }
    }

    private void ApplyModifications(PreferenceModule module)
    {
      if (module == null)
      {
        return;
      }

      // Clears the module only when ClearModuleOnAdd is on and a modules clear has already
      // happened.
      if (ClearModuleOnAdd && (ClearFlagsApplied & PreferenceClear.Modules) != PreferenceClear.None)
      {
        module.ClearPreferences();
      }

      module.Ops |= AddFlagsOnAdd;
    }
    #endregion
  }

  /// <summary>
  /// Inspector-facing wrapper; each method fetches PreferenceManager.Instance and does nothing when
  /// it is null.
  /// </summary>
  public class PreferenceManagerInterface : MonoBehaviour
	{
    [SerializeField]
    private bool _clearInEditor = true;

    [SerializeField]
    [EnumFlags]
    private PreferenceClear _newBuildClearFlags;

    /// <summary>
    /// Write-only properties that set the manager's options.
    /// </summary>
    public bool StorePreferencesOnCleanup
    {
      set
      {
        PreferenceManager pm = PreferenceManager.Instance;
        if (pm != null)
        {
          pm.StorePreferencesOnCleanup = value;
        }
      }
    }

    public bool ClearModuleOnAdd
    {
      set
      {
        PreferenceManager pm = PreferenceManager.Instance;
        if (pm != null)
        {
          pm.ClearModuleOnAdd = value;
        }
      }
    }

    public void CheckCommandLineClear(bool quitAfterClean)
    {
      if (CmdLineHelper.HasArgument ("-clean"))
      {
        // The -clean argument wipes PlayerPrefs, the download cache and the modules, and the app
        // can quit right after.
        GlobalClear (PreferenceClear.All);

        if (quitAfterClean)
        {
          Application.Quit();
        }
      }
    }

    public void CheckNewAppBuild()
    {
      CheckNewAppBuild (_newBuildClearFlags);
    }

    public void CheckNewAppBuild(PreferenceClear clearFlags)
    {
      PreferenceManager pm = PreferenceManager.Instance;
      if (pm == null)
      {
        return;
      }
      
      // On a new build the chosen flags are cleared and every module gets Store enabled. The
      // current hash is stored either way, so the next launch compares against this build.
      if (pm.IsNewBuild)
      {
        GlobalClear (clearFlags);
        pm.AddFlagsAddStore (true);
      }

      StoreAppHash();
    }

    public void DeleteDownloadCache()
    {
      PreferenceManager pm = PreferenceManager.Instance;
      if (pm == null)
      {
        return;
      }

      pm.DeleteDownloadCache();
    }

    public void DeletePlayerPrefs()
    {
      PreferenceManager pm = PreferenceManager.Instance;
      if (pm == null)
      {
        return;
      }

      pm.DeletePlayerPrefs();
    }

    public void GlobalClear(PreferenceClear clearFlags)
    {
      PreferenceManager pm = PreferenceManager.Instance;
      if (pm == null)
      {
        return;
      }

      pm.GlobalClear (clearFlags);
    }

    public void StorePreferences()
    {
      PreferenceManager pm = PreferenceManager.Instance;
      if (pm == null)
      {
        return;
      }

      pm.StorePreferences();
    }

    public void LoadPreferences()
    {
      PreferenceManager pm = PreferenceManager.Instance;
      if (pm == null)
      {
        return;
      }

      pm.LoadPreferences();
    }

    public void ClearPreferences()
    {
      PreferenceManager pm = PreferenceManager.Instance;
      if (pm == null)
      {
        return;
      }

      pm.ClearPreferences();
    }

    public void StoreAppHash()
    {
      PreferenceManager pm = PreferenceManager.Instance;
      
      if (pm == null)
      {
        return;
      }

      // Writes the hash to PlayerPrefs; IsNewBuild keeps its cached answer for this run.
      pm.AppHashStored = pm.AppHash;

      Debug.Log("[PreferenceManagerInterface.StoreAppHash] pm.AppHashStored: " + pm.AppHashStored);
    }
  }
}
