/*
 * Base control that locates the scene's T component with FindObjectOfType, copies its model into
 * _model and hands it to InitializeCustom. Initialization runs from Start, or earlier on the first
 * read of Model, whichever comes first.
 */
using UnityEngine;
using UnityEngine.Events;
using NordaVan.TCore.TDebug;

namespace NordaVan.TCore.TModel
{
  /*
    ReferenceTypes : GenericControl<ReferenceState, MyStateComponent>
    ValueTypes     : GenericControl<ValueState, MyStateComponent>
   */
  public class GenericControl<S, T>: MonoBehaviour where T : GenericModelComponent<S>
  {
    #region Fields
    /// <summary>
    /// Stays null until Initialize succeeds; both Start and the Model getter test it to decide
    /// whether to initialize.
    /// </summary>
    protected S _model;
    #endregion //Fields

    #region Properties

    //
    // Properties
    // ---------------------------------------------------------------------//
    //

    protected S Model
    {
      get
      {
        if(_model == null)
        {
          // Lets subclasses read Model before Start has run; if the lookup fails, _model stays
          // null and every later read searches the scene again.
          Initialize();
        }
        return _model;
      }
      private set
      {
        _model = value;
      }
    }

    #endregion //Properties

    #region Methods (Unity)

    //
    // Methods (Unity)
    // ---------------------------------------------------------------------//
    //

    void Start()
    {
      if(_model == null)
      {
        Initialize();
      }
    }

    #endregion //Methods (Unity)

    #region Methods (Functions)

    //
    // Methods (Functions)
    // ---------------------------------------------------------------------//
    //

    //Called in Unity Start()
    protected virtual void Initialize()
    {
      // FindObjectOfType returns only an active object and, when there are several, whichever
      // Unity finds first.
      T modelComponent = FindObjectOfType<T>();
      if (!DebugHelper.AssertNonNull(modelComponent, "[" + GetType() + ".Initialize] " + typeof(T) + " not found", this))
        return;

      if (!DebugHelper.AssertNonNull(modelComponent.Model, "[" + GetType() + ".Initialize] Model not set", this))
        return;

      Model = modelComponent.Model;
      // The bool returned by InitializeCustom is ignored here.
      InitializeCustom(Model);
    }

    //
    // --------------
    //

    protected virtual bool InitializeCustom(S model)
    {
      // The default accepts every model; override it to set up bindings once the model is known.
      return true;
    }
    #endregion Methods (Functions)
  }

}
