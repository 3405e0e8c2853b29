/*
 * Same flow as GenericView, but with the T component assigned in the Inspector instead of found by
 * scene search. Start checks it and its model, stores the model and calls Register if
 * InitializeCustom agrees. OnDestroy always calls Unregister.
 */
using UnityEngine;
using UnityEngine.Events;
using NordaVan.TCore.TDebug;

namespace NordaVan.TCore.TModel
{
  /*
    ReferenceTypes : GenericViewDirectReference<ReferenceState, MyStateComponent>
    ValueTypes     : GenericViewDirectReference<ValueState, MyStateComponent>
  */
  public abstract class GenericViewDirectReference<S, T> : MonoBehaviour where T : GenericModelComponent<S>
  {
    #region Fields
    /// <summary>
    /// Set in the Inspector; a missing reference fails the first assertion in Initialize and leaves
    /// Model unset.
    /// </summary>
    [SerializeField] T _modelComponent;
    #endregion //Fields

    #region Properties

    //
    // Properties
    // ---------------------------------------------------------------------//
    //

    protected S Model { get; private set; }

    #endregion //Properties

    #region Methods (Unity)

    //
    // Methods (Unity)
    // ---------------------------------------------------------------------//
    //

    void Start()
    {
      Initialize();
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
      if (!DebugHelper.AssertNonNull(_modelComponent, "[" + GetType() + ".Initialize] " + typeof(T) + " not found", this))
        return;

      if (!DebugHelper.AssertNonNull(_modelComponent.Model, "[" + GetType() + ".Initialize] Model not set", this))
        return;

      Model = _modelComponent.Model;
      // Returning false from InitializeCustom keeps Model but skips Register.
      if (InitializeCustom(Model))
      {
        Register(Model);
      }
    }

    //Called in Unity OnDestroy()
    void OnDestroy()
    {
      // Also runs when initialization failed, so Unregister may receive a null or default model
      // and must handle it.
      Unregister(Model);
    }

    //
    // --------------
    //

    protected virtual bool InitializeCustom(S model)
    {
      return true;
    }

    protected virtual void Register(S model)
    {
      // Unregistering first means an override that calls the base before subscribing never
      // subscribes twice to the same model.
      Unregister(model);
    }

    protected abstract void Unregister(S model);

    #endregion Methods (Functions)
  }
}
