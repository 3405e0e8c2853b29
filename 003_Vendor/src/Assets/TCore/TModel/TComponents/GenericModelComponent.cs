/*
 * Base for a component that owns one model of type S, created lazily by the subclass's CreateModel
 * on the first read of Model; views and controls fetch the model from here.
 */
using UnityEngine;
using UnityEngine.Events;
using NordaVan.TCore.TDebug;

namespace NordaVan.TCore.TModel
{
  public abstract class GenericModelComponent<S> : MonoBehaviour
  {
    #region Fields

    //
    // Fields
    // ---------------------------------------------------------------------//
    //

    S _model;

    #endregion //Fields

    #region Properties

    //
    // Properties
    // ---------------------------------------------------------------------//
    //

    public S Model
    {
      get
      {
        // The result of CreateModel is cached; if it returns null, the next read calls it again.
        if (_model == null)
        {
          _model = CreateModel();
        }
        return _model;
      }
    }

    #endregion //Properties

    #region Methods (Protected/Internal)

    //
    // Methods (Protected/Internal)
    // ---------------------------------------------------------------------//
    //

    protected abstract S CreateModel();

    #endregion //Methods (Protected/Internal)
  }
}
