/*
 * Component holding a serialized frame-delay count and exposing a parameterless public QuitRequest
 * method, which can be wired to a UnityEvent in the Inspector.
 */
using UnityEngine;

namespace NordaVan.TCore.TPlatform.TWebGL
{
  public class WebGLNotifyBrowser : MonoBehaviour
  {
    #region Fields

    //
    // Fields
    // ---------------------------------------------------------------------//
    //

    [SerializeField] int _iApplicationReadyFrameDelay;

    #endregion //Fields

    #region Methods (Functions)

    //
    // Methods (Functions)
    // ---------------------------------------------------------------------//
    //

    public void QuitRequest()
    {
    }

    #endregion //Methods (Functions)
  }
}
