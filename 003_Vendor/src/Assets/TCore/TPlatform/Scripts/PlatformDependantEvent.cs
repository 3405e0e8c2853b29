/*
 * In Awake, runs Inspector-configured UnityEvents for the platforms selected by the _mode flags,
 * then removes this component through ComponentHelper. Each item pairs a description, a trigger
 * made of platforms and define strings, and an event. Apply tests every item against one platform
 * and define list, invokes the events that match and logs a checklist of which fired. Awake passes
 * null defines, so only the platform lists decide there.
 */
using System;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVan.TCore.TPlatform
{
  public class PlatformDependantEvent : MonoBehaviour
  {
    #region Nested Types, Enums, Constants

    //
    // Nested Types, Enums, Constants
    // ---------------------------------------------------------------------//
    //

    [Flags]
    public enum EPlatformDependantDestroyMode
    {
      /// <summary>
      /// Bit flags that combine: Runtime | EditorTime is 5, which makes Awake run both of its
      /// blocks.
      /// </summary>
      Runtime = 1 << 0,
      CompileTime = 1 << 1,
      EditorTime = 1 << 2
    }

    [Serializable]
    public class PlatformDependantDestroyTrigger
    {
      public RuntimePlatform[] _platforms;
      public string[] _defines;

      public bool Match(RuntimePlatform platform)
      {
        // A missing list matches no platform.
        if (_platforms == null)
          return false;

        foreach (RuntimePlatform platformTemp in _platforms)
        {
          if (platform == platformTemp)
            return true;
        }

        return false;
      }

      /// <summary>
      /// True when the two lists share at least one string, compared with ordinal, case-sensitive
      /// equality; a null or empty list on either side never matches.
      /// </summary>
      public bool Match(string[] defines)
      {
        if (
          (defines == null) ||
          (_defines == null) ||
          (defines.Length == 0) ||
          (_defines.Length == 0)
        )
          return false;

        foreach (string definesTemp in defines)
        {
          foreach (string _definesTemp in _defines)
          {
            if (string.Equals(definesTemp, _definesTemp))
              return true;
          }
        }

        return false;
      }

      public bool Match(RuntimePlatform platform, string[] defines)
      {
        // Either a platform hit or a define hit is enough.
        return (Match(platform) || Match(defines));
      }
    }

    [Serializable]
    public class PlatformDependantDestroyItem
    {
      [SerializeField, Multiline] string _sDescription;
      [SerializeField] PlatformDependantDestroyTrigger _trigger;
      [SerializeField] UnityEvent _onInvoke;

      public string Description
      {
        get
        {
          return _sDescription;
        }
      }

      public bool Apply(RuntimePlatform platform, string[] defines)
      {
        // An item without an event reports that it did not apply, and its trigger is not
        // evaluated.
        if (_onInvoke == null)
        {
          return false;
        }

        if (_trigger.Match(platform, defines))
        {
          _onInvoke.Invoke();

          return true;
        }

        return false;
      }
    }

    #endregion //Nested Types, Enums, Constants

    #region Properties

    //
    // Properties
    // ---------------------------------------------------------------------//
    //

    public EPlatformDependantDestroyMode Mode
    {
      get
      {
        return _mode;
      }
    }

    #endregion //Properties

    #region Fields

    //
    // Fields
    // ---------------------------------------------------------------------//
    //

    [SerializeField]
    [EnumFlags]
    [Help("Compile time requires on invoke event type to be set to \"Editor and Runtime\".", HelpAttribute.EHelpAttributeColor.LightGreen)]
    EPlatformDependantDestroyMode _mode;
    [SerializeField]
    PlatformDependantDestroyItem[] _items;

    #endregion //Fields

    #region Methods (Unity)

    //
    // Methods (Unity)
    // ---------------------------------------------------------------------//
    //

    void Awake()
    {
      // Tests the three editor platforms in turn, so an item listing both WindowsEditor and
      // OSXEditor fires twice, once for each matching call.
      if ((_mode & EPlatformDependantDestroyMode.EditorTime) != 0)
      {
        Apply(RuntimePlatform.WindowsEditor, null);
        Apply(RuntimePlatform.OSXEditor, null);
        Apply(RuntimePlatform.LinuxEditor, null);
      }

      if ((_mode & EPlatformDependantDestroyMode.Runtime) != 0)
      {
        RuntimePlatform platform = ApplicationHelper.GetRuntimePlatform();
        Apply(platform, null);
      }

      // Runs whatever the flags and after all events, so the component is removed even when
      // nothing matched.
      ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this, true, false);
    }

    #endregion //Methods (Unity)

    #region Methods (Functions)

    //
    // Methods (Functions)
    // ---------------------------------------------------------------------//
    //

    public void Apply(RuntimePlatform platform, string[] defines)
    {
      string sLog = "[PlatformDependantComponentDestroy]\n";
      sLog += "Platform: " + platform.ToString() + "\n";
      sLog += "Defines: ";
      if (defines != null)
      {
        foreach (string define in defines)
        {
          sLog += " | " + define;
        }
      }
      else
      {
        sLog += "null";
      }
      sLog += "\nActions:\n";

      foreach (PlatformDependantDestroyItem item in _items)
      {
        bool bDidApply = item.Apply(platform, defines);

        // "x" marks items whose event was invoked during this call.
        string sHasApplied = bDidApply ? "x" : " ";
        sLog += "\t[" + sHasApplied + "] " + item.Description + "\n";
      }

      Debug.Log(sLog);
    }

    #endregion //Methods (Functions)
  }
}
