/*
 * On WebGL builds, sets a CanvasScaler's reference resolution from strings of the form
 * "WIDTHxHEIGHT" passed to ResolutionChanged, then raises _onScaleChanged. On any other platform,
 * the component removes itself in Start.
 */
using NordaVan.TCore.TPlatform.TWebGL;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace NordaVan.TCore.TPlatform.TWebGL
{
  public class WebGLCanvasScale : MonoBehaviour
  {
    #region Fields

    //
    // Fields
    // ---------------------------------------------------------------------//
    //

    public CanvasScaler _canvasScaler;
    public UnityEvent _onScaleChanged;

    #endregion //Fields

    #region Methods (Unity)

    //
    // Methods (Unity)
    // ---------------------------------------------------------------------//
    //

    void Start()
    {
      if (Application.platform != RuntimePlatform.WebGLPlayer)
        ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this, true, false);
    }

    #endregion //Methods (Unity)

    #region Event (Listener)

    //
    // Event (Listener)
    // ---------------------------------------------------------------------//
    //

    public void ResolutionChanged(string resolution)
    {
      // "1280x720" splits into two parts and becomes a reference resolution of (1280, 720); input
      // without exactly one lowercase 'x', such as "1280x720x1", is ignored.
      string[] aResolution = resolution.Split('x');
      if (aResolution.Length != 2)
        return;

      // Convert.ToInt32 throws on a part that is not an integer, such as "12.5", and the scaler
      // and event are then left untouched.
      float fResoultionWidth = System.Convert.ToInt32(aResolution[0]);
      float fResoultionHeight = System.Convert.ToInt32(aResolution[1]);

      _canvasScaler.referenceResolution = new Vector2(fResoultionWidth, fResoultionHeight);
      if (_onScaleChanged != null)
        _onScaleChanged.Invoke();
    }

    #endregion //Event (Listener)
  }
}
