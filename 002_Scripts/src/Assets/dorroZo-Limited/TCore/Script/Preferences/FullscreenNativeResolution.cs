/*
 * Creates itself before the first scene loads and stays for the whole run, forcing a fullscreen
 * game to the pixel size of the monitor showing the active window. Each fullscreen resolution
 * reported by ScreenManager is compared with that monitor's rectangle. On a mismatch, the monitor
 * size is applied one frame later through a coroutine.
 */
using System.Collections;
using UnityEngine;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes.TUnityExtended;

namespace NordaVan.TCoreContent.TPreferences
{
  public class FullscreenNativeResolution : MonoBehaviour
  {
    private Coroutine _coroutine;
    
    [RuntimeInitializeOnLoadMethod (RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void AutoInject()
    {
      Debug.Log ("[FullscreenNativeResolution.AutoInject]");
      
      System.Type type = typeof (FullscreenNativeResolution);
      // Passing the type to the GameObject constructor adds the component, so Awake runs right
      // away.
      GameObject go = new GameObject (type.ToString(), type);
    }

    void Awake ()
    {
      // Guards run in order: the -noresolutionforce argument opts out, a missing ScreenManager
      // leaves nothing to listen to, and a second instance destroys itself so only one remains.
      if (CmdLineHelper.HasArgument ("-noresolutionforce"))
      {
        DestroyImmediate (this.gameObject);
        return;
      }
      
      ScreenManager sm = ScreenManager.Instance;
      if (sm == null)
      {
        DestroyImmediate (this.gameObject);
        return;
      }

      if (GameObject.FindObjectsOfType <FullscreenNativeResolution>().Length > 1)
      {
        DestroyImmediate (this.gameObject);
        return;
      }

      // DontDestroyOnLoad works only on root objects, hence the unparenting.
      transform.parent = null;
      DontDestroyOnLoad (this.gameObject);
      
      sm.ResolutionChanged += HandleResolutionChanged;
      // Checks the current resolution at once instead of waiting for the first change.
      HandleResolutionChanged (null, sm.GetResolution());
    }

    void OnDestroy ()
    {
      if (ScreenManager.Instance != null)
      {
        ScreenManager.Instance.ResolutionChanged -= HandleResolutionChanged;
      }
    }

    void HandleResolutionChanged(object sender, ResolutionExtended resolution)
    {
      if (resolution.Fullscreen == false)
      {
        return;
      }

      WindowHelper.MonitorRectInfo info = WindowHelper.GetMonitorRectInfo(WindowHelper.GetMonitorForActiveWindow());
      if (info == null)
      {
        return;
      }
      
      // Abs keeps sizes positive whatever the corner order; a monitor from X1 1920 to X2 4480 is
      // 2560 wide.
      int width = Mathf.Abs (info.X2 - info.X1);
      int height = Mathf.Abs (info.Y2 - info.Y1);

      if (width == resolution.Width && height == resolution.Height)
      {
        return;
      }

      // A pending change is stopped so only the latest size gets applied.
      if (_coroutine != null)
      {
        StopCoroutine (_coroutine);
      }
      
      _coroutine = StartCoroutine (SetResolution (width, height));
    }

    IEnumerator SetResolution (int width, int height)
    {
      // Waits one frame so the resolution is set outside the change callback.
      yield return null;
      
      GraphicsHelper.SetResolution (width, height, true);
    }
  }
}
